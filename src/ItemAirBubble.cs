/*
 * Runs an air bubble that rises at a fixed speed, refills the player's air when touched, and pops
 * after five seconds, on hitting ground, or on leaving water. Broken hides and stops it and moves
 * it back to m_spawnPos. With isAutoRespawn set, Update then counts spawnRate seconds and brings
 * it back through Spwan; other bubbles wait broken until another script calls Spawn with a
 * position.
 */
using UnityEngine;

public class ItemAirBubble : MonoBehaviour 
{
    #region Value
    #region Ins

    [Header("Basic Reference")]
    [SerializeField] private Rigidbody2D m_rigidbody2D;
    [SerializeField] private Collider2D m_collider2D;
    [SerializeField] private SpriteRenderer m_spriteRenderer;

    [Header("Basic Attribute")]
    public bool isAutoRespawn;
    public bool isBroken;
    /// <summary>
    /// Seconds an auto-respawn bubble stays broken before it reappears.
    /// </summary>
    [SerializeField] private float spawnRate = 2f;
    #endregion

    #region ClassVariable
    private float m_existTimer;
    private float m_spwanTimer;
    private Vector2 m_spawnPos;
    private PlayerMainController m_player;
    #endregion

    #endregion

    #region UnityMethod
    private void Start()
    {
        if(isAutoRespawn)
        {
            // Only auto-respawn bubbles record a position; others keep m_spawnPos at (0, 0), where
            // Broken parks them.
            m_spawnPos = new Vector2(transform.position.x, transform.position.y);
        }
        m_spwanTimer = 0f;
        m_spriteRenderer.enabled = false;
        m_collider2D.enabled = false;
        // Starting broken means an auto-respawn bubble first appears after one spawnRate period.
        isBroken = true;
        m_player = PlayDataCenter.instance.player;
    }

    private void Update()
    {
        if (isBroken)
        {
            if (isAutoRespawn)
            {
                if (m_spwanTimer < spawnRate)
                {
                    m_spwanTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    isBroken = false;
                    Spwan();
                }
            }
        }
        else
        {
            // 存續狀態滿5秒自動消滅狀態
            if (m_existTimer < 5f)
            {
                m_existTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_existTimer = 0f;
                Broken();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // 當主角碰到， 使主角氣窒時間歸零
        if (other.CompareTag("Player"))
        {
            // The isBroken check stops one bubble from refilling air twice.
            if (!isBroken)
            {
                Broken();
                m_player.ResetWaterTimer();
                m_player.GetAirBubble();
                AudioManager.instance.PlaySound(SoundType.CANO_WaterBubble);
            }
        }
        else if (other.gameObject.layer == Layer.Ground)
        {
            Broken();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // 離開水面時消滅泡泡
        if (other.CompareTag("Water"))
        {
            Broken();
        }
    }
    #endregion

    #region ClassMethod
    /// <summary>從水中噴出氣泡</summary>
    public void Spawn(Vector2 position) 
    {
        // Used by other scripts to emit a bubble at a given point; the private Spwan reappears at
        // the current position instead.
        isBroken = false;
        transform.position = position;
        m_existTimer = 0f;
        m_spriteRenderer.enabled = true;
        m_collider2D.enabled = true;
        m_rigidbody2D.WakeUp();
        m_rigidbody2D.velocity = new Vector2(0f, 48f);
    }

    /// <summary>產生</summary>
    private void Spwan()
    {
        isBroken = false;
        m_collider2D.enabled = true;
        m_spriteRenderer.enabled = true;
        m_existTimer = 0f;
        m_rigidbody2D.WakeUp();
        m_rigidbody2D.velocity = new Vector2(0f, 48f);
    }

    /// <summary>破裂</summary>
    private void Broken()
    {
        EffectManager.instance.PlayEffect(EffectType.DestroyBubble, transform.position);
        isBroken = true;
        m_collider2D.enabled = false;
        m_spriteRenderer.enabled = false;
        m_rigidbody2D.Sleep();
        m_rigidbody2D.velocity = Vector2.zero;
        // Returning to the spawn point here is what makes Spwan reappear there.
        transform.position = new Vector2(m_spawnPos.x, m_spawnPos.y);
        m_spwanTimer = 0f;
    }
    #endregion

}// class_end

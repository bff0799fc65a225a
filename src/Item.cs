/*
 * Controls a pickup that pops upward when enabled, falls, stops when it touches ground, and is
 * collected on contact with the player. Non-fixed items blink during the last 1.5 seconds of
 * destroyTime and deactivate when it runs out, when they leave the main camera trigger, or when
 * they are enabled inside ground. Fixed items skip all of these. Deactivation is the only end
 * state, so other scripts such as EmaController tell an item is gone by checking
 * activeInHierarchy. A tornado trigger pushes the vertical speed upward, bounded by m_risingSpeed.
 */
using UnityEngine;

/// <summary>道具</summary>
public sealed class Item : MonoBehaviour 
{
    #region Value
    #region Inspector
    [Header("Basic Attribute")]
    [SerializeField] private ItemType type;
    /// <summary>
    /// Initialize forces destroyTime to 0 for fixed items, which turns off their timeout.
    /// </summary>
    [SerializeField] private bool fixedItem;
    [Tooltip("How long item will be to disappearing in screen, if value is 0 mean will not disappearing.")]
    [SerializeField] private float destroyTime = 6f;

    [Header("Reference Objects")]
    [SerializeField] private Rigidbody2D m_rigidbody2D;
    [SerializeField] private Collider2D m_collider2D;
    [SerializeField] private SpriteRenderer m_spriteRenderer;
    #endregion

    #region ClassVariable
    /// <summary>目前的Y軸速度</summary>
    private float velocityY;
    /// <summary>
    /// Game time of the last enable; the blink and timeout thresholds are measured from it.
    /// </summary>
    private float m_destroyTimer;
    /// <summary>
    /// Accumulates time between blink toggles.
    /// </summary>
    private float m_bufferTimer;
    private PlayerMainController m_player;
    /// <summary>被龍捲風吹起時的速度上限</summary>
    private float m_risingSpeed = 220f;
    #endregion
    #endregion

    #region Properties
    public bool isFixedItem { get { return fixedItem; } set { fixedItem = value; } }
    public bool isInScreen { get; private set; }
    #endregion

    #region UnityMethod
    private void Awake()
    {
        Initialize();
    }

    private void Update()
    {
        if(!isFixedItem)
        { 
            velocityY = m_rigidbody2D.velocity.y;

            // 時間快到時閃爍，時間到後消失
            if (destroyTime != 0f)
            {
                // Example: with destroyTime 6 and an enable at time 10, blinking starts after
                // 14.5, the sprite toggles about every 0.15 seconds, and the item deactivates
                // after 16.
                if (GameDataCenter.time > m_destroyTimer + destroyTime - 1.5f)
                {
                    if(m_bufferTimer < 0.15f)
                    {
                        m_bufferTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_spriteRenderer.enabled = !m_spriteRenderer.enabled;
                        m_bufferTimer = 0f;
                    }
                }

                if (GameDataCenter.time > m_destroyTimer + destroyTime)
                {
                    m_rigidbody2D.Sleep();
                    m_spriteRenderer.enabled = false;
                    m_collider2D.enabled = false;

                    if (!fixedItem)
                        gameObject.SetActive(false);
                }
            }
        }

        // 離開畫面關閉物件
        if (!isInScreen && !fixedItem)
        {
            m_rigidbody2D.Sleep();
            m_spriteRenderer.enabled = false;
            m_collider2D.enabled = false;
            if (!fixedItem)
                gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // 道具在牆中SetActive的防呆機制
        bool isStuck = Physics2D.Linecast(transform.position, transform.position, (1 << Layer.Ground));
        if (isStuck && !fixedItem) 
        { 
            gameObject.SetActive(false);
            return;
        }

        // Restarting the timers here gives each reuse of a pooled item a full lifetime.
        m_bufferTimer = 0f;
        m_destroyTimer = GameDataCenter.time;
        m_rigidbody2D.gravityScale = 1f;
        isInScreen = true;
        m_spriteRenderer.enabled = true;
        m_collider2D.enabled = true;
        // Every enable starts with an upward pop; callers such as EmaController override it
        // afterwards with SetVelocity.
        m_rigidbody2D.velocity = new Vector2(0f, 200f);      
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if(isInScreen)
        { 
            if (other.CompareTag("Tornado"))
            {
                // 加速度越接近最大（向下）時，使用更高的加速度套用上去
                if (velocityY < -80f)
                {
                    velocityY += (m_risingSpeed * GameDataCenter.deltaTime * 1.45f);
                }
                else
                {
                    velocityY += (m_risingSpeed * GameDataCenter.deltaTime * 1.15f); 
                }
                // Keeps the vertical speed between -220 and 220.
                velocityY = Mathf.Clamp(velocityY, -m_risingSpeed, m_risingSpeed);
                m_rigidbody2D.velocity = new Vector2(m_rigidbody2D.velocity.x, velocityY);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // 進入畫面
        if (other.CompareTag("MainCamera"))
        {
            isInScreen = true;
        }

        // 撿到道具
        if (other.CompareTag("Player"))
        {
            // The no-drop achievement flag is cleared only by the small and medium recover items,
            // and only when they are not fixed.
            switch (type)
            {
                // 回復
                // 回復特例成就條件限定敵人寶物
                case ItemType.LittleRecover:
                    m_player.RecoverDamage(2);
                    CheckAchievement_NoTakeItem(); break;
                case ItemType.MoreRecover:
                    m_player.RecoverDamage(7);
                    CheckAchievement_NoTakeItem(); break;
                case ItemType.FullRecover:
                    m_player.RecoverDamage(28);  break;
                // 命
                case ItemType.Life:
                    AudioManager.instance.PlaySound(SoundType.UI_Zon);
                    GameDataCenter.AddLife(1);
                    break;
                // 龍珠
                case ItemType.Zon:
                    AudioManager.instance.PlaySound(SoundType.UI_Zon);
                    GameDataCenter.AddZon(1);
                    break;  
            }
            // Every collected item deactivates, including types with no case here.
            gameObject.SetActive(false);
        }

        // 碰到地板以及牆壁停留
        if(other.gameObject.layer == Layer.Ground)
        {
            // With zero gravity and zero velocity, the item stays where it landed.
            m_rigidbody2D.gravityScale = 0f;
            m_collider2D.isTrigger = true;
            m_rigidbody2D.velocity = Vector2.zero;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("MainCamera"))
        {
            if (!fixedItem)
            {
                isInScreen = false;
                gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region ClassMethod
    /// <summary>給外部的施放速度</summary>
    public void SetVelocity(Vector2 velocity)
    {
        m_rigidbody2D.velocity = velocity;
    }

    /// <summary>初期化</summary>
    private void Initialize()
    {
        gameObject.layer = Layer.Item;
        m_player = PlayDataCenter.instance.player;
        destroyTime = fixedItem ? 0f : destroyTime;
    }

    /// <summary>重生</summary>
    public void Reset()
    {
        // Deactivating is enough, because OnEnable restores all per-use state.
        gameObject.SetActive(false);
    }

    /// <summary>【成就】當不取得任何敵人掉落的道具</summary>
    private void CheckAchievement_NoTakeItem()
    {
        if(!isFixedItem)
            PlayDataCenter.instance.hasNotTakeItemFromEnemyDrop = false;
    }

    #endregion

}// class_end

/*
 * Ice brick that breaks shortly after the player lands on it. OnUpdate detects a landing through a
 * linecast across its top and shows the crash sprite. After m_crashTime it hides the sprite,
 * disables the collider and shadow, and plays the break effect. Initialize caches the top corners
 * and makes the brick solid; Reset and Spawn restore it only when m_isCanReset is set.
 */
using UnityEngine;

public class PlatformIce : Mechanism
{
    [Header("Main Attribute")]
    [SerializeField] private bool m_isCanReset;
    [SerializeField] private float m_crashTime = 0.5f;

    [Header("Reference Object")]
    [SerializeField] private Transform m_TopLeftTrans;
    [SerializeField] private Transform m_TopRightTrans;
    [SerializeField] private SpriteRenderer m_spriteRenderer;
    [SerializeField]
    [Header("Reference Object")]
    private Sprite m_brickSplit;
    [SerializeField]
    private Sprite m_brickCrash;
    [SerializeField]
    GameObject m_shadownGameObject;
    private float m_crashTimer;
    private bool m_isCrash;
    private bool m_isPlayerOnJump;
    Vector2 m_topLeftPosition;
    Vector2 m_topRightPosition;

    /// <summary>
    /// 當每次切換場景初始化 
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        // The top corners are cached once as 2D points, so the detection line stays fixed even if
        // the corner transforms later move.
        m_topLeftPosition = new Vector2(m_TopLeftTrans.position.x, m_TopLeftTrans.position.y);
        m_topRightPosition = new Vector2(m_TopRightTrans.position.x, m_TopRightTrans.position.y);

        this.collider2D.enabled = true;
        m_isCrash = false;
        m_crashTimer = 0;
        m_spriteRenderer.enabled = true;
        isEnable = true;
    }

    public override void Reset()
    {
        // Bricks without m_isCanReset stay broken across resets.
        if (m_isCanReset)
        {
            m_spriteRenderer.sprite = m_brickSplit;
            this.collider2D.enabled = true;
            // Reset leaves the brick solid and visible with the split sprite, but inactive until
            // Spawn re-enables it.
            isEnable = false;
            m_isCrash = false;
            m_crashTimer = 0f;
            m_spriteRenderer.enabled = true;
        }
    }

	public override void Spawn ()
	{
        isInArea = CheckIsInCurrentArea();
        if (m_isCanReset)
        {
            m_spriteRenderer.enabled = true;
            isEnable = true;
            if (m_shadownGameObject != null)
            {
                m_shadownGameObject.SetActive(true);
            }
        }
	}

    /// <summary>
    /// 更新執行序
    /// </summary>
    protected override void OnUpdate()
    {
        // While the player climbs, both landing detection and the crash countdown are paused.
        if (m_player.isOnClimb == true)         //攀爬時 return;
            return;
        // This fires again on each frame the player stands on top while landing, replaying the
        // sound. The timer is not cleared, so the break still happens m_crashTime after the first
        // hit.
        if(Physics2D.Linecast(m_topLeftPosition, m_topRightPosition, 1 << Layer.Player) == true 
            && m_player.isOnLanding == true)
        {
            m_isCrash = true;
            m_spriteRenderer.sprite = m_brickCrash;
            AudioManager.instance.PlaySound(62);
        }
        if (m_isCrash == true)
        {
            // With m_crashTime 0.5 and deltaTime 0.02, about 25 frames pass before the brick
            // breaks.
            if (m_crashTimer < m_crashTime)
                m_crashTimer += GameDataCenter.deltaTime;
            else
            {
                m_crashTimer = 0;
                m_spriteRenderer.enabled = false;
                this.collider2D.enabled = false;
                m_isCrash = false;
                isEnable = false;
                if (m_shadownGameObject != null)
                {
                    m_shadownGameObject.SetActive(false);
                }
                EffectManager.instance.PlayEffect(EffectType.IceBroken, transform.position);
                AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
            }
        }
    }
}

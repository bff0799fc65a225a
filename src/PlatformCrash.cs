/*
 * Breaks an ice platform a short time after the player lands on it. OnUpdate checks for a landed
 * player across the top edge, counts m_delayTime, then plays a break effect and hides the sprite
 * and collider. Reset and Spawn bring the platform back only when m_isCanReset is set.
 */
using UnityEngine;

/// <summary>
/// 冰塊平台功能
/// </summary>
public class PlatformCrash : Mechanism {
    [SerializeField]
    private float m_delayTime = 0.5f;
    private float m_delayTimer;
    private bool m_isCrash = false;
    [SerializeField]
    [Header("Main Attribute")]
    private bool m_isCanReset;

    [Header("Reference Object")]
    [SerializeField]
    private Transform m_TopLeftTrans;
    [SerializeField]
    private Transform m_TopRightTrans;
    [SerializeField]
    private SpriteRenderer m_spriteRenderer;
    [SerializeField]
    private Collider2D m_collider2D;

    protected override void Initialize() {
        base.Initialize();
        if (m_spriteRenderer == null) {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }
    public override void Reset() {
        // With m_isCanReset, Reset hides the sprite and turns the collider back on; Spawn then
        // shows the sprite. Otherwise the platform keeps its current state.
        if (m_isCanReset) {
            m_collider2D.enabled = true;
            m_spriteRenderer.enabled = false;
            isEnable = false;
        }
        // The crash flag and timer are cleared even when the platform is not resettable, so a
        // countdown cut short by Reset does not carry over.
        m_isCrash = false;
        m_delayTimer = 0;
    }
    public override void Spawn() {
        if (m_isCanReset) {
            base.Spawn();
            m_spriteRenderer.enabled = true;
            isEnable = true;
        }
    }
    protected override void OnUpdate() {
        if (!m_isCrash) {
            // The linecast across the top markers and the player's landing flag must both hold, so
            // touching the line while not landed does not start the countdown.
            if (Physics2D.Linecast(m_TopLeftTrans.position, m_TopRightTrans.position, 1 << Layer.Player) && m_player.isOnLanding) {
                m_isCrash = true;
            }
        }
        // Once started, the countdown runs to the end even if the player leaves. With the default
        // 0.5, the platform breaks half a second after landing.
        if (m_isCrash) {
            if (m_delayTimer < m_delayTime) {
                m_delayTimer += GameDataCenter.deltaTime;
            }
            else {
                m_delayTimer = 0;
                EffectManager.instance.PlayEffect(EffectType.DestroyIce, transform.position);
                m_spriteRenderer.enabled = false;
                m_collider2D.enabled = false;
                m_isCrash = false;
                isEnable = false;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
    }
}

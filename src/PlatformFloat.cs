/*
 * Moves a floating platform: while a player stands on top it sinks at m_sinkSpeed toward
 * m_bottomLimitPos, and otherwise it rises at m_upSpeed toward m_topLimitPos. OnTriggerEnter2D
 * sets m_isAbove and parents the player when the linecast across the top finds them, and
 * OnTriggerExit2D clears both, so OnUpdate's direction follows the rider.
 */
using UnityEngine;

/// <summary>
/// 平台上下浮功能
/// </summary>
public class PlatformFloat : Mechanism {
    [Header("Basic Attribute")]
    [SerializeField]
    private float m_upSpeed = 30;
    [SerializeField]
    private float m_sinkSpeed = 220;
    private bool m_isAbove;

    [Header("Reference Objects")]
    [SerializeField]
    private Transform m_topLeftPos;
    [SerializeField]
    private Transform m_topRightPos;
    [SerializeField]
    private Transform m_topLimitPos;
    [SerializeField]
    private Transform m_bottomLimitPos;
    [SerializeField]
    private SpriteRenderer m_spriteRenderer;

    protected override void OnUpdate() {
        if (m_isAbove) {
            // Movement stops once the remaining distance is less than one frame's step, so the
            // platform does not pass the marker. With a sink speed of 220 and a 0.02 s frame, it
            // stops within 4.4 units of the bottom.
            if (Vector3.Distance(transform.position, m_bottomLimitPos.position) < m_sinkSpeed * GameDataCenter.deltaTime) {
                rigidbody2D.velocity = Vector2.zero;
            }
            else {
                transform.Translate(new Vector2(0, -m_sinkSpeed * GameDataCenter.deltaTime));
            }
        }
        else {
            // The same one-step stopping rule applies on the way up. With the default 30, the
            // platform stops within 0.6 units of the top marker at a 0.02 s frame.
            if (Vector3.Distance(transform.position, m_topLimitPos.position) < m_upSpeed * GameDataCenter.deltaTime) {
                rigidbody2D.velocity = Vector2.zero;
            }
            else {
                transform.Translate(new Vector2(0, m_upSpeed * GameDataCenter.deltaTime));
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        if (!m_isAbove) {
            if (col.CompareTag("Player")) {
                // A player who enters while not lying across the top markers fails the linecast,
                // so only a player landing on top makes the platform sink and carries the player
                // down with it.
                if (Physics2D.Linecast(m_topLeftPos.position, m_topRightPos.position, 1 << Layer.Player)) {
                    m_isAbove = true;
                    col.transform.parent = gameObject.transform;
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D col) {
        if (col.CompareTag("Player")) {
            // Any player exit clears the flag and the parent, so the platform starts rising again
            // on the next update.
            m_isAbove = false;
            col.transform.parent = null;
        }
    }

    protected override void Initialize() {
        base.Initialize();
        m_isAbove = false;
        rigidbody2D.isKinematic = true;
    }

    public override void Reset() {
        base.Reset();
        m_isAbove = false;
        // Disabling and hiding the sprite here pairs with Spawn, which enables and shows it again.
        isEnable = false;
        m_spriteRenderer.enabled = false;
    }

    public override void Spawn() {
        base.Spawn();
        isEnable = true;
        m_spriteRenderer.enabled = true;
    }
}

/*
 * Drops a platform after the player has stood on it for m_delayTime. OnUpdate finds the rider with
 * a linecast and counts down, then switches the body from kinematic to dynamic and the collider to
 * trigger so the platform falls. Leaving the camera trigger puts the body to sleep. Reset puts it
 * back at its start and makes it kinematic, and Spawn wakes it and shows it again.
 */
using UnityEngine;

/// <summary>
/// 可掉落的平台功能
/// </summary>
public class PlatformDrop : Mechanism {
    [Header("Main Attribute")]
    [SerializeField]
    private float m_delayTime = 0.5f;
    private bool m_isAbove;
    private float m_delayTimer;
    private Vector2 m_startPos;
    private Vector2 m_topLeftPosition;
    private Vector2 m_topRightPosition;

    [Header("Reference Object")]
    [SerializeField]
    private SpriteRenderer m_spriteRenderer;
    [SerializeField]
    private Collider2D m_collider2D;
    [SerializeField]
    private Rigidbody2D m_rigidbody2D;

    protected override void OnUpdate() {
        if (m_isAbove) {
            if (m_delayTimer < m_delayTime) {
                m_delayTimer += GameDataCenter.deltaTime;
            }
            else {
                m_delayTimer = 0;
                // Gravity takes over from here. Because the collider is now a trigger, the falling
                // platform passes through other colliders.
                m_rigidbody2D.isKinematic = false;
                m_collider2D.isTrigger = true;
                m_isAbove = false;
            }
        }
        else {
            if (Physics2D.Linecast(m_topLeftPosition, m_topRightPosition, 1 << Layer.Player)) {
                m_isAbove = true;
            }
        }
    }

    void OnTriggerExit2D(Collider2D col) {
        if (col.CompareTag("MainCamera")) {
            m_rigidbody2D.Sleep();
        }
    }

    protected override void Initialize() {
        base.Initialize();
        m_startPos = transform.position;
        // fixedAngle keeps the body from rotating once it turns dynamic and falls.
        m_rigidbody2D.fixedAngle = true;
        m_rigidbody2D.isKinematic = true;
        m_isAbove = false;
        m_collider2D.isTrigger = false;
        // The probe line is fixed from the start position, 1 to 15 units right and 2 units up, and
        // is never recomputed, so it stays where the platform began.
        m_topLeftPosition = new Vector2(transform.position.x + 1, transform.position.y + 2);
        m_topRightPosition = new Vector2(transform.position.x + 15, transform.position.y + 2);
    }

    public override void Reset() {
        m_spriteRenderer.enabled = false;
        transform.position = m_startPos;
        m_rigidbody2D.isKinematic = true;
        // Sleeping after going back to kinematic stops any leftover motion until Spawn wakes the
        // body.
        m_rigidbody2D.Sleep();
        m_isAbove = false;
        m_collider2D.isTrigger = false;
        isEnable = false;
        m_delayTimer = 0;
    }

    public override void Spawn() {
        isInArea = CheckIsInCurrentArea();
        m_rigidbody2D.WakeUp();
        m_spriteRenderer.enabled = true;
        isEnable = true;
    }
}

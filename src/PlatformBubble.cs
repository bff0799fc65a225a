/*
 * Runs a platform that waits after the player gets on, then rises at a steady speed until it
 * leaves the camera's trigger, then waits again and snaps back to where it began. OnTriggerStay2D
 * finds the rider and parents it. OnUpdate moves through three phases set by the flags m_isAbove
 * (start countdown), m_isMove (rising) and m_isDelay (return countdown), and OnTriggerExit2D ends
 * the rise. Initialize records the start position that OnUpdate and Reset both return to.
 */
using UnityEngine;

/// <summary>
/// 泡水平台功能
/// </summary>
public class PlatformBubble : Mechanism {
    [SerializeField]
    [Header("Main Attribute")]
    private float m_speed = 50;
    [SerializeField]
    private float m_startDelayTime = 1;
    [SerializeField]
    private float m_delayTime = 1;

    [Header("Reference Position")]
    [SerializeField]
    private Transform m_topPosLeft;
    [SerializeField]
    private Transform m_topPosRight;

    private bool m_isMove = false;
    private bool m_isDelay = false;
    /// <summary>
    /// Set when a player is found on top and cleared when the start countdown ends, so each
    /// boarding starts one countdown.
    /// </summary>
    private bool m_isAbove = false;
    private float m_delayTimer = 0;
    private float m_startDelayTimer = 0;
    private Vector2 m_startPos;
    private BoxCollider2D m_boxCollider2D;

    protected override void OnUpdate() {
        if (m_isAbove) {
            if (m_startDelayTimer < m_startDelayTime) {
                m_startDelayTimer += GameDataCenter.deltaTime;
            }
            else {
                m_startDelayTimer = 0;
                m_isMove = true;
                m_isAbove = false;
            }
        }
        if (m_isMove) {
            transform.Translate(0, m_speed * GameDataCenter.deltaTime, 0);
        }
        if (m_isDelay) {
            if (m_delayTimer < m_delayTime) {
                m_delayTimer += GameDataCenter.deltaTime;
            }
            else {
                m_delayTimer = 0;
                m_isDelay = false;
                // m_isMove is already false here, so after snapping back the platform stays put
                // until a player boards again.
                transform.position = m_startPos;
            }
        }
        else {
            // Outside the return countdown the collider is made solid again every frame, which
            // undoes the trigger mode set when the platform left the camera.
            m_boxCollider2D.isTrigger = false;
        }
    }

    /// <summary>
    /// 重回
    /// </summary>
    public override void Reset() {
        // Reset clears the flags and timers and puts the platform back at its start position,
        // letting go of a player still riding it.
        isEnable = false;
        m_isAbove = false;
        m_isDelay = false;
        m_isMove = false;
        m_delayTimer = 0;
        m_startDelayTimer = 0;
        if (m_player.transform.parent == transform) m_player.transform.parent = null;
        transform.position = m_startPos;
    }

    /// <summary>
    /// 重生
    /// </summary>
    public override void Spawn() {
        isInArea = CheckIsInCurrentArea();
        isEnable = true;
    }

    /// <summary>
    /// trigger轉移到父物件下
    /// </summary>
    /// <param name="col"></param>
    void OnTriggerStay2D(Collider2D col) {
        if (!m_isAbove) {
            if (col.CompareTag("Player")) {
                // The linecast between the two top markers hits only when the player lies across
                // the top, so touching the side does not start the rise, though the player is
                // still parented below.
                if (Physics2D.Linecast(m_topPosLeft.position, m_topPosRight.position, 1 << Layer.Player)) {
                    m_isAbove = true;
                }
                col.transform.parent = gameObject.transform;
            }
        }
    }

    /// <summary>
    /// trigger離開父物件轉移
    /// </summary>
    /// <param name="col"></param>
    void OnTriggerExit2D(Collider2D col) {
        if (col.CompareTag("Player")) {
            if (col.transform.parent == transform) col.transform.parent = null;
        }
        if (col.CompareTag("MainCamera")) {
            m_isMove = false;
            m_isDelay = true;
            // Setting the collider to trigger means it stops blocking bodies while it waits for
            // the return countdown to finish.
            m_boxCollider2D.isTrigger = true;
        }
    }

    protected override void Initialize() {
        base.Initialize();
        m_startPos = transform.position;
        m_boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
        rigidbody2D.isKinematic = true;
    }
}

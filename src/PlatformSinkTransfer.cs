/*
 * A platform that sinks while the player stands on it and rises back when the player leaves. It
 * carries the player by making the player's transform its child. Each OnUpdate first clears the
 * standing flag if the player is dead, then runs the optional one-time horizontal slide, then
 * moves toward the bottom or top limit. The trigger callbacks set and clear the standing flag.
 * Reset puts the platform at its top limit and re-arms the one-time slide, and Spawn makes it
 * visible and active again.
 */
using UnityEngine;

public class PlatformSinkTransfer : Mechanism
{
    [Header("Reference Objects")]
    [SerializeField] private Transform m_topLeftPos;
    [SerializeField] private Transform m_topRightPos;
    [SerializeField] private Transform m_topLimitPos;
    [SerializeField] private Transform m_bottomLimitPos;
    [SerializeField] private Transform m_moveLimitPos;
    [SerializeField] private SpriteRenderer m_spriteRenderer;

    /// <summary>
    /// True while the player stands on top; OnUpdate sinks the platform while it is set and raises
    /// it otherwise.
    /// </summary>
    private bool m_isAbove;
    private bool m_isMove;
    /// <summary>
    /// Set by Reset so that only the first landing after a reset starts the slide toward
    /// m_moveLimitPos.
    /// </summary>
    private bool m_isOnceMove;

    [Header("Basic Sink Attribute")]
    [SerializeField] private float m_upSpeed = 30;
    [SerializeField] private float m_sinkSpeed = 30;

    [Header("Basic Move Attribute")]
    [SerializeField] private float m_moveSpeed = 30;

    protected override void OnUpdate()
    {
        if (m_player.isDead)
        {
            m_isAbove = false;
        }

        if (m_isMove)
        {
            // The slide only increases x while m_moveSpeed is positive. Once x reaches the limit
            // it is snapped onto it and the slide stays off until the next Reset re-arms it.
            if (this.transform.position.x < m_moveLimitPos.position.x)
            {
                this.transform.Translate(new Vector2(m_moveSpeed * GameDataCenter.deltaTime, 0));
            }
            else
            {
                this.transform.position = new Vector2(m_moveLimitPos.position.x, this.transform.position.y);
                m_isMove = false;
            }
        }

        if (m_isAbove)
        {
            // A step can overshoot the limit; the following frame fails this test, and the else
            // branch snaps y exactly onto the limit.
            if (this.transform.position.y > m_bottomLimitPos.position.y)
            {
                this.transform.Translate(new Vector2(0, -m_sinkSpeed * GameDataCenter.deltaTime));
            }
            else
            {
                this.transform.position = new Vector2(this.transform.position.x, m_bottomLimitPos.position.y);
            }
        }
        else
        {
            if (this.transform.position.y < m_topLimitPos.position.y)
            {
                this.transform.Translate(new Vector2(0, m_upSpeed * GameDataCenter.deltaTime));
            }
            else
            {
                this.transform.position = new Vector2(this.transform.position.x, m_topLimitPos.position.y);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!m_isAbove)
        {
            if (col.CompareTag("Player"))
            {
                // The linecast across the top edge confirms the player is on the surface, so
                // touching the side of the trigger does not count as standing.
                if (Physics2D.Linecast(m_topLeftPos.position, m_topRightPos.position, 1 << Layer.Player))
                {
                    m_isAbove = true;
                    col.transform.parent = this.transform;

                    if (m_isOnceMove)
                    {
                        m_isOnceMove = false;
                        m_isMove = true;
                    }
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            // Clearing the flag makes the platform rise again, and unparenting stops it carrying
            // the player.
            m_isAbove = false;
            col.transform.parent = null;
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        m_isAbove = false;
        this.rigidbody2D.isKinematic = true;
    }

    public override void Reset()
    {
        base.Reset();
        this.transform.position = m_topLimitPos.position;
        m_isAbove = false;
        m_isMove = false;
        m_isOnceMove = true;
        this.isEnable = false;
    }

    public override void Spawn()
    {
        base.Spawn();
        this.isEnable = true;
        m_spriteRenderer.enabled = true;
    }
}

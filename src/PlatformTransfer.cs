/*
 * A platform that shuttles between two marked points, pausing at each end and optionally shaking
 * the camera with a sound on arrival. Initialize caches both points and places the platform at the
 * start. If a start delay is set, OnUpdate counts it down before any movement begins. Movement
 * then alternates two phases kept by m_isDelay: travel toward the current target until within one
 * frame's step of it, then wait m_delayTime and flip m_isForward. A player detected on the top
 * edge is parented to the platform so it rides along, and is released on exit.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PlatformTransfer : Mechanism {
    /// <summary>
    /// Seconds to wait after Initialize before the first move; zero or less starts movement at
    /// once.
    /// </summary>
    [SerializeField] private float m_startDelayTime;

    [Header("Main Attribute")]
    [SerializeField] private float m_speed = 10;
    [SerializeField] private float m_delayTime = 1.0f;

    [Header("Reference Object")]
    [SerializeField] private Transform m_topLeftPos = null;
    [SerializeField] private Transform m_topRightPos = null;
    [SerializeField] private Transform m_startPositionTrans = null;
    [SerializeField] private Transform m_endPositionTrans = null;
    [SerializeField] private SpriteRenderer m_spriteRenderer = null;

    [Header("Additional Effect Attribute")]
    [SerializeField] private bool m_shakeCameraEffect = false;

    /// <summary>
    /// True while heading from the start point to the end point; toggled each time an end pause
    /// finishes.
    /// </summary>
    private bool m_isForward = true;

    private Vector3 m_startPos;
    private Vector3 m_endPos;
    private Vector3 m_deltaVec = Vector3.zero;

    private bool m_isDelay = false;
    private float m_delayTimer = 0;

    private bool m_isStart = false;
    private float m_startDelayTimer = 0;

    protected override void OnUpdate()
    {
        if (m_isStart)
        {
            if (!m_isDelay)
            {
                if (m_isForward)
                {
                    // Normalising the direction makes the platform move m_speed units per second
                    // regardless of how far apart the points are.
                    m_deltaVec = Vector3.Normalize(m_endPos - m_startPos);
                    this.transform.Translate(new Vector3(m_speed * m_deltaVec.x, m_speed * m_deltaVec.y, 0) * GameDataCenter.deltaTime);

                    // Arrival means being within one frame's step of the target, so the next step
                    // would pass it. For example, speed 10 and delta time 0.02 give 0.2 units. The
                    // position is then snapped exactly onto the target.
                    if (Vector3.Distance(this.transform.position, m_endPos) < m_speed * GameDataCenter.deltaTime)
                    {
                        this.transform.position = m_endPos;
                        m_isDelay = true;
                        if (m_shakeCameraEffect)
                        {
                            AudioManager.instance.PlaySound(99);
                            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 2.0f, true, 30f, 0.2f);
                        }
                    }
                }
                else
                {
                    m_deltaVec = Vector3.Normalize(m_startPos - m_endPos);
                    this.transform.Translate(new Vector3(m_speed * m_deltaVec.x, m_speed * m_deltaVec.y, 0) * GameDataCenter.deltaTime);

                    if (Vector3.Distance(this.transform.position, m_startPos) < m_speed * GameDataCenter.deltaTime)
                    {
                        this.transform.position = m_startPos;
                        m_isDelay = true;
                        if (m_shakeCameraEffect)
                        {
                            AudioManager.instance.PlaySound(99);
                            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 2.0f, true, 30f, 0.2f);
                        }
                    }
                }
            }

            // Checked after the travel block, so the pause starts counting on the same frame the
            // platform arrives.
            if (m_isDelay)
            {
                if (m_delayTimer < m_delayTime)
                {
                    m_delayTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    // The timer grows until it reaches m_delayTime. On the frame after that, it is
                    // zeroed, the direction flips and travel resumes.
                    m_delayTimer = 0.0f;
                    m_isForward = !m_isForward;
                    m_isDelay = false;
                }
            }
        }
        else
        {
            // Runs only until the first start; nothing here clears m_isStart again.
            if (m_startDelayTimer < m_startDelayTime)
            {
                m_startDelayTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_startDelayTimer = 0;
                m_isStart = true;
            }
        }
    }

    private void Forward()
    {
        m_deltaVec = Vector3.Normalize(m_endPos - m_startPos);
        this.transform.Translate(new Vector3(m_speed * m_deltaVec.x, m_speed * m_deltaVec.y, 0) * GameDataCenter.deltaTime);

        if (Vector3.Distance(this.transform.position, m_endPos) < m_speed * GameDataCenter.deltaTime)
        {
            this.transform.position = m_startPos;
        }
    }

    private void PingPong()
    {
        if (!m_isDelay)
        {
            if (m_isForward)
            {
                m_deltaVec = Vector3.Normalize(m_endPos - m_startPos);
                this.transform.Translate(new Vector3(m_speed * m_deltaVec.x, m_speed * m_deltaVec.y, 0) * GameDataCenter.deltaTime);

                if (Vector3.Distance(this.transform.position, m_endPos) < m_speed * GameDataCenter.deltaTime)
                {
                    this.transform.position = m_endPos;
                    m_isDelay = true;
                }
            }
            else
            {
                if (!m_isForward)
                {
                    m_deltaVec = Vector3.Normalize(m_startPos - m_endPos);
                    this.transform.Translate(new Vector3(m_speed * m_deltaVec.x, m_speed * m_deltaVec.y, 0) * GameDataCenter.deltaTime);

                    if (Vector3.Distance(this.transform.position, m_startPos) < m_speed * GameDataCenter.deltaTime)
                    {
                        this.transform.position = m_startPos;
                        m_isDelay = true;
                    }
                }
            }
        }

        if (m_isDelay)
        {
            if (m_delayTimer < m_delayTime)
            {
                m_delayTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_delayTimer = 0.0f;
                m_isForward = !m_isForward;
                m_isDelay = false;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Attaching depends on the player lying on the linecast along the top edge, not on which
        // collider entered, so a side touch does not attach the player.
        if (Physics2D.Linecast(m_topLeftPos.position, m_topRightPos.position, 1 << Layer.Player))
        {
            // Only an unparented player is attached, so a player already riding another platform
            // keeps that parent.
            if (m_player.transform.parent == null)
            {
                m_player.transform.parent = this.transform;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player")) {
            // Releases the player only if this platform is its parent, so leaving this trigger
            // cannot detach it from another platform it has since joined.
            if (col.transform.parent == this.transform) {
                col.transform.parent = null;
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        m_isForward = true;

        // The marker positions are cached here once; OnUpdate travels between these stored points.
        m_startPos = m_startPositionTrans.position;
        m_endPos = m_endPositionTrans.position;

        this.transform.position = m_startPos;

        if (m_startDelayTime > 0)
        {
            m_isStart = false;
        }
        else
        {
            m_isStart = true;
        }
    }

    /// <summary>
    /// Puts the platform back at its start point facing forward, with no pause pending, and hides
    /// and disables it; Spawn shows and enables it again.
    /// </summary>
    public override void Reset()
    {
        m_spriteRenderer.enabled = false;
        this.isEnable = false;

        this.transform.position = m_startPos;
        m_delayTimer = 0.0f;
        m_isDelay = false;
        m_isForward = true;
        m_deltaVec = Vector3.zero;
    }

    public override void Spawn()
    {
        base.Spawn();
        m_spriteRenderer.enabled = true;
        this.isEnable = true;
    }
}

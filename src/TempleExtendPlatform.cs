/*
 * A platform that repeatedly extends from one 16-unit tile to the full length of its sprite list
 * and then retracts, toward the right or the left. After an optional start delay, OnUpdate calls
 * the movement method for the chosen side. That method grows or shrinks m_c2dSize, resizes and
 * recentres the box collider to match, and slides each sprite toward its slot. At full length, and
 * again at one tile, the movement sets m_isDelay. OnUpdate then waits m_delayTime before movement
 * resumes in the other direction. Players touching the platform are parented to it so they move
 * with the extension.
 */
using UnityEngine;

public class TempleExtendPlatform : Mechanism
{
    [Header("Main Attribute"),SerializeField]
    private bool m_isExtendToRight;

    [SerializeField]
    private float m_startDelayTime;
    
    [SerializeField]
    private float m_speed = 1;
    [SerializeField]
    private float m_delayTime = 1;

    [Header("Reference Object"), SerializeField]
    private BoxCollider2D m_platformlCollider2D;
    [Header("Reference Object"), SerializeField]
    private SpriteRenderer[] m_spriteRendererList = new SpriteRenderer[5];

    private bool m_isForward = true;

    /// <summary>
    /// Current collider width in units: 16 for one tile, up to 16 times the number of sprites, for
    /// example 80 for five.
    /// </summary>
    private float m_c2dSize = 16;

    /// <summary>
    /// Pause flag set at either end. The movement methods do nothing while it is set, and OnUpdate
    /// clears it after m_delayTime.
    /// </summary>
    private bool m_isDelay;
    private float m_delayTimer;

    private bool m_isStart = false;
    private float m_startDelayTimer=0;

    protected override void OnUpdate()
    {
        if (m_isStart)
        {
            if (m_isExtendToRight)
            {
                RightMovement();
            }
            else
            {
                LeftMovement();
            }

            // Checked after the movement call, so the pause timer starts on the same frame an end
            // is reached.
            if (m_isDelay)
            {
                if (m_delayTimer < m_delayTime)
                {
                    m_delayTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_delayTimer = 0.0f;
                    m_isDelay = false;
                }
            }
        }
        else
        {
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

    private void RightMovement()
    {
        if (!m_isDelay)
        {
            if (m_isForward)
            {
                // A step may overshoot the maximum, and then the equality test below fails. On the
                // next frame this else branch snaps the width to exactly the maximum, so the test
                // passes.
                if (m_c2dSize < (16 * m_spriteRendererList.Length))
                {
                    m_c2dSize += (m_speed * GameDataCenter.deltaTime);
                }
                else
                {
                    m_c2dSize = 16 * m_spriteRendererList.Length;
                }

                m_platformlCollider2D.size = new Vector2(m_c2dSize, 16);
                // Centring at half the width keeps the collider's left edge at local x 0, so it
                // grows only rightward. For example, width 48 gives centre 24 and spans 0 to 48.
                m_platformlCollider2D.center = new Vector2(m_c2dSize * 0.5f, -8);

                for (int a = 0; a < m_spriteRendererList.Length; a++)
                {
                    m_spriteRendererList[a].transform.Translate(m_speed * GameDataCenter.deltaTime, 0, 0);
                    // All sprites move at the same rate, but sprite a is clamped to the range 0 to
                    // a*16, so each stops at its own slot. This keeps pace with the collider's
                    // growing edge.
                    m_spriteRendererList[a].transform.localPosition = new Vector3(Mathf.Clamp(m_spriteRendererList[a].transform.localPosition.x, 0, a * 16), 0, 0);
                }

                if (m_c2dSize == (16 * m_spriteRendererList.Length))
                {
                    m_isForward = false;
                    m_isDelay = true;
                }
                else
                {
                    m_isForward = true;
                }
            }
            else
            {
                // The retract mirrors the extend: an undershoot below 16 is snapped back to
                // exactly 16 on the next frame so the equality test can pass.
                if (m_c2dSize > 16)
                {
                    m_c2dSize -= m_speed * GameDataCenter.deltaTime;
                }
                else
                {
                    m_c2dSize = 16;
                }

                m_platformlCollider2D.size = new Vector2(m_c2dSize, 16);
                m_platformlCollider2D.center = new Vector2(m_c2dSize * 0.5f, -8);

                for (int b = 0; b < m_spriteRendererList.Length; b++)
                {
                    m_spriteRendererList[b].transform.Translate(-m_speed * GameDataCenter.deltaTime, 0, 0);
                    m_spriteRendererList[b].transform.localPosition = new Vector3(Mathf.Clamp(m_spriteRendererList[b].transform.localPosition.x, 0, b * 16), 0, 0);
                }

                if (m_c2dSize == 16)
                {
                    // Back at one tile: pause again and face forward so the next cycle extends.
                    m_isDelay = m_isForward = true;
                }
                else
                {
                    m_isForward = false;
                }
            }
        }
    }

    private void LeftMovement()
    {
        if (!m_isDelay)
        {
            if (m_isForward)
            {
                if (m_c2dSize < (16 * m_spriteRendererList.Length))
                {
                    m_c2dSize += (m_speed * GameDataCenter.deltaTime);
                }
                else
                {
                    m_c2dSize = 16 * m_spriteRendererList.Length;
                }

                m_platformlCollider2D.size = new Vector2(m_c2dSize, 16);
                // Centring at 16 minus half the width keeps the right edge fixed at local x 16, so
                // the collider grows leftward. For example, width 48 gives centre -8 and spans -32
                // to 16.
                m_platformlCollider2D.center = new Vector2(16 - (m_c2dSize * 0.5f), -8);

                for (int a = 0; a < m_spriteRendererList.Length; a++)
                {
                    m_spriteRendererList[a].transform.Translate(-m_speed * GameDataCenter.deltaTime, 0, 0);
                    // Mirror of the right-hand case: sprite a is clamped to the range -a*16 to 0,
                    // so each stops at its own slot to the left.
                    m_spriteRendererList[a].transform.localPosition = new Vector3(Mathf.Clamp(m_spriteRendererList[a].transform.localPosition.x, a * -16, 0), 0, 0);
                }

                if (m_c2dSize == (16 * m_spriteRendererList.Length))
                {
                    m_isForward = false;
                    m_isDelay = true;
                }
                else
                {
                    m_isForward = true;
                }
            }
            else
            {
                if (m_c2dSize > 16)
                {
                    m_c2dSize -= m_speed * GameDataCenter.deltaTime;
                }
                else
                {
                    m_c2dSize = 16;
                }

                m_platformlCollider2D.size = new Vector2(m_c2dSize, 16);
                m_platformlCollider2D.center = new Vector2(16 - (m_c2dSize * 0.5f), -8);

                for (int b = 0; b < m_spriteRendererList.Length; b++)
                {
                    m_spriteRendererList[b].transform.Translate(m_speed * GameDataCenter.deltaTime, 0, 0);
                    m_spriteRendererList[b].transform.localPosition = new Vector3(Mathf.Clamp(m_spriteRendererList[b].transform.localPosition.x, b * -16, 0), 0, 0);
                }

                if (m_c2dSize == 16)
                {
                    m_isDelay = m_isForward = true;
                }
                else
                {
                    m_isForward = false;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            // Only an unparented player is attached, so one already riding another platform keeps
            // that parent.
            if (col.transform.parent == null)
            {
                col.transform.parent = this.transform;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            // Unparents only if this platform is the parent, leaving riders of other platforms
            // alone.
            if (col.transform.parent == this.transform)
            {
                col.transform.parent = null;
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        for (int a = 0; a < m_spriteRendererList.Length; a++)
        {
            m_spriteRendererList[a].transform.localPosition = Vector2.zero;
        }

        // A positive start delay makes OnUpdate count it down before the first extension.
        if (m_startDelayTime > 0)
        {
            m_isStart = false;
        }
        else
        {
            m_isStart = true;
        }
    }

    public override void Reset()
    {
        for (int a = 0; a < m_spriteRendererList.Length; a++)
        {
            m_spriteRendererList[a].transform.localPosition = Vector2.zero;
        }

        // Back to a single tile, with every sprite stacked at the origin and hidden; Spawn shows
        // the sprites again.
        m_c2dSize = 16;

        for (int a = 0; a < m_spriteRendererList.Length; a++)
        {
            m_spriteRendererList[a].enabled = false;
        }

        if (m_startDelayTime > 0)
        {
            m_isStart = false;
        }
        else
        {
            m_isStart = true;
        }

        // The collider width is set to match the single-tile m_c2dSize.
        m_platformlCollider2D.size = new Vector2(16, 16);
        m_isForward = true;
        m_delayTimer = 0;
        this.isEnable = false;
    }

    public override void Spawn()
    {
        base.Spawn();

        for (int a = 0; a < m_spriteRendererList.Length; a++)
        {
            m_spriteRendererList[a].enabled = true;
        }

        this.isEnable = true;
    }
}

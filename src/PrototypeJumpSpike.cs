/*
 * A spike that waits a start delay, then repeatedly launches upward from its resting point and
 * falls back, hurting the player only while airborne. m_behaviourIndex drives a small state
 * machine. State 0 counts the start delay, state 1 waits m_jumpRate seconds and launches, and
 * state 2 waits for the fall back below the resting point and freezes the body. Reset returns it
 * to state 0 with gravity off and the body asleep.
 */
using UnityEngine;

public class PrototypeJumpSpike : Mechanism
{
    [Header("Reference")]
    [SerializeField] Rigidbody2D m_rigidbody2D;

    [Header("Attribute")]
    [SerializeField] int damage = 28;
    [SerializeField] private float m_jumpForce = 520;
    [SerializeField] private float m_jumpRate = 3.0f;
    [SerializeField] private float m_startDelay = 1.0f;

    private bool m_isCanAttackToPlayer;
    /// <summary>
    /// Resting position captured in Initialize; both the landing test and the splash effect
    /// position are based on it.
    /// </summary>
    private Vector2 m_bottomPosition;
    private float m_jumpTimer;

    private float m_startDelayTimer;

    private int m_behaviourIndex;

    protected override void OnUpdate()
    {
        switch (m_behaviourIndex)
        {
            case 0:
                Behaviour0();
                break;
            case 1:
                Behaviour1();
                break;
            case 2:
                Behaviour2();
                break;
        }
    }

    private void Behaviour0()
    {
        if (m_startDelayTimer < m_startDelay)
        {
            m_startDelayTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_behaviourIndex = 1;
        }
    }

    private void Behaviour1()
    {
        if (m_jumpTimer < m_jumpRate)
        {
            m_jumpTimer += GameDataCenter.deltaTime;
            // Cleared on every waiting frame, so damage is possible only from the launch until the
            // first frame back in state 1.
            m_isCanAttackToPlayer = false;
        }
        else
        {
            m_jumpTimer = 0;
            m_isCanAttackToPlayer = true;
            m_rigidbody2D.gravityScale = 1.0f;
            m_rigidbody2D.WakeUp();
            // m_jumpForce is applied directly as the upward velocity, and gravity is switched on
            // so the body comes back down.
            m_rigidbody2D.velocity = new Vector2(0, m_jumpForce);
            EffectManager.instance.PlayEffect(EffectType.SandSplash, new Vector2(m_bottomPosition.x + 8f, m_bottomPosition.y + 8f));
            m_behaviourIndex = 2;
        }
    }

    private void Behaviour2()
    {
        // Requiring downward velocity keeps the landing test from firing right after launch, while
        // the spike is still at its resting height.
        if (m_rigidbody2D.velocity.y < 0)
        {
            if (this.transform.position.y < m_bottomPosition.y)
            {
                m_rigidbody2D.gravityScale = 0.0f;
                m_rigidbody2D.velocity = Vector2.zero;
                m_rigidbody2D.Sleep();
                m_behaviourIndex = 1;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (m_isCanAttackToPlayer)
        {
            if (col.CompareTag("Player"))
            {
                // Setting isOnBuffer here makes later contacts skip the damage for as long as it
                // stays set.
                if (!m_player.isOnBuffer)
                {
                    m_player.isOnHurt = true;
                    m_player.isOnBuffer = true;
                    m_player.ApplyDamage(damage);
                }
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        m_bottomPosition = this.transform.position;
    }

    public override void Reset()
    {
        base.Reset();
        m_isCanAttackToPlayer = false;
        m_rigidbody2D.gravityScale = 0.0f;
        m_startDelayTimer = 0;
        m_rigidbody2D.Sleep();
        m_behaviourIndex = 0;
    }
}

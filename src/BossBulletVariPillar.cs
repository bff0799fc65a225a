/*
 * A pillar that hurts the player for m_pillarExistTime seconds, then plays its End animation,
 * drops the Shield tag and stops dealing damage. While active it carries the Shield tag, which
 * EnemyBulletBone, EnemyBulletMussel and EnemyBulletRise test for in their trigger handlers. If
 * ground is found ahead of m_frontHitPos, the pillar resets at once.
 */
using UnityEngine;

public class BossBulletVariPillar : EnemyBullet
{
    [SerializeField]
    private Animator m_animator;

    [SerializeField]
    private float m_pillarExistTime = 1.0f;

    [SerializeField]
    private Transform m_frontHitPos;

    private float m_pillarExistTimer;

    private bool m_isCanAttack;

    // Animator Parameter
    private readonly int m_animatorParameterID_End = Animator.StringToHash("End");

    // Property
    private bool isHitFront
    {
        get
        {
            // Casts a vertical segment 12 units tall centred on m_frontHitPos, from y-6 to y+6, so
            // ground anywhere in that band in front ends the pillar.
            return Physics2D.Linecast(new Vector2(m_frontHitPos.position.x, m_frontHitPos.position.y - 6.0f), new Vector2(m_frontHitPos.position.x, m_frontHitPos.position.y + 6.0f), 1 << Layer.Ground);
        }
    }

    // Event
    protected override void OnEnable()
    {
        base.OnEnable();
        m_isCanAttack = true;
        tag = "Shield";
        m_pillarExistTimer = 0.0f;
    }

    protected override void Update()
    {
        if (isHitFront)
        {
            Reset();
            return;
        }

        if (m_pillarExistTimer < m_pillarExistTime)
        {
            m_pillarExistTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_pillarExistTimer = 0.0f;
            m_animator.SetTrigger(m_animatorParameterID_End);
            tag = "Untagged";
            m_isCanAttack = false;
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player") && m_isCanAttack && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
        }
    }
}

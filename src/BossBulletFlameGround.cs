/*
 * Runs a burning ground patch with a small state index: 0 counts 1.25 seconds, 1 fires the End
 * trigger once, and 2 idles. It damages a player standing in it unless acid has extinguished it,
 * and rebounding is disabled.
 */
using UnityEngine;

public class BossBulletFlameGround : EnemyBullet
{
    //Self-Reference Component
    [SerializeField] private Animator m_animator;

    //Base Component
    private float m_existTimer;
    private int m_stateIndex;
    private bool m_isExtinguishing;

    //Unity Function
    protected override void OnEnable()
    {
        m_isExtinguishing = false;
        m_existTimer = 0;
        m_stateIndex = 0;
    }

    protected override void Update()
    {
        switch (m_stateIndex)
        {
            case 0:
                if (m_existTimer < 1.25f)
                {
                    m_existTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    // The frame that reaches 1.25 seconds only advances the state; End fires on
                    // the next frame, and state 2 leaves the object as it is.
                    m_existTimer = 0;
                    m_stateIndex++;
                }
                break;
            case 1:
                m_animator.SetTrigger("End");
                m_stateIndex++;
                break;
            case 2:
                break;
        }
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (m_isExtinguishing)
        {
            return;
        }
        if (other.CompareTag("Player"))
        {
            if (!m_playerMainController.isOnBuffer)
            {
                ApplyDamageToPlayer(attackPoint);
            }
        }
    }

    /// <summary>
    /// Empty override, so a rebound leaves the patch untouched.
    /// </summary>
    protected override void ReboundBullet()
    {
    }

    public override void ApplyDamage(int damage, WeaponType weaponType)
    {
        // Unlike BossBulletFlame nothing else is stopped; the flag ends contact damage while Out
        // plays.
        if (weaponType == WeaponType.Acid)
        {
            EffectManager.instance.PlayEffect(EffectType.Smoke, new Vector2(transform.position.x, transform.position.y + 8));
            m_isExtinguishing = true;
            m_animator.SetTrigger("Out");
        }
    }
}

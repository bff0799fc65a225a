/*
 * Makes a boss light attack that damages the player while they overlap it, until _DisableAttack
 * turns damage off. _DisableBullet hands it to Reset, and OnEnable turns damage back on.
 */
using UnityEngine;

public class BossBulletLight : EnemyBullet
{
    //Base Component
    private bool m_isCanAttack;

    //Unity Function
    protected override void OnEnable()
    {
        base.OnEnable();
        m_isCanAttack = true;
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (m_isCanAttack)
        {
            if (other.CompareTag("Player"))
            {
                if (!m_playerMainController.isOnBuffer)
                {
                    ApplyDamageToPlayer(attackPoint);
                }
            }
        }
    }

    private void _DisableBullet()
    {
        Reset();
    }

    private void _DisableAttack()
    {
        m_isCanAttack = false;
    }
}

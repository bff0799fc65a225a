/*
 * Its only override damages an overlapping Player on every physics step unless the player's
 * isOnBuffer is set.
 */
using UnityEngine;

/// <summary>
/// Boss影-集中
/// </summary>
public class BossBulletShadowCharge : EnemyBullet {
    protected override void OnTriggerStay2D(Collider2D other) {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer) {
            ApplyDamageToPlayer(attackPoint);
        }
    }
}

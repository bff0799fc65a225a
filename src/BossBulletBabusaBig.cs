/*
 * Damages the player on every trigger-stay callback unless isOnBuffer is set.
 */
using UnityEngine;

public class BossBulletBabusaBig : EnemyBullet
{
	protected override void OnTriggerStay2D(Collider2D other)
	{
		if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
		{
			ApplyDamageToPlayer(attackPoint);
		}
	}
}

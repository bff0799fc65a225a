/*
 * Deals contact damage on each trigger-stay step while the player's isOnBuffer flag is false.
 */
using UnityEngine;

public class BossBulletBabusaLittle : EnemyBullet
{
	protected override void OnTriggerStay2D(Collider2D other)
	{
		if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
		{
			ApplyDamageToPlayer(attackPoint);
		}
	}
}

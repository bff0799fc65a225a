/*
 * Drives a falling air bullet. While its animator is in the Spawn state, Update runs a ground
 * linecast between two foot points. On contact it plays Crash, stops its motion and plays the
 * impact sound. It damages the player on every trigger-stay step. _DisableCollider2D ends the
 * hits, and _ResetBullet re-enables the collider, zeroes motion and position, and deactivates the
 * bullet for reuse.
 */
using UnityEngine;

public class BossBulletBabusaAir : EnemyBullet
{
	[SerializeField]
	[Header("Refer Pos")]
	private Transform m_bottomPosL;

	[SerializeField]
	private Transform m_bottomPosR;

	[SerializeField]
	private Animator m_animator;

	private AnimatorStateInfo m_animatorStateInfo;

	private bool isOnGround => Physics2D.Linecast(m_bottomPosL.position, m_bottomPosR.position, 1 << Layer.Ground);

	protected override void Update()
	{
		m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
		if (m_animatorStateInfo.IsName("Spawn") && isOnGround)
		{
			m_animator.SetTrigger("Crash");
			m_rigidbody2D.velocity = Vector2.zero;
			AudioManager.instance.PlaySound(SoundType.BOSS_BabusaBulletHitGround);
		}
	}

	protected override void OnTriggerStay2D(Collider2D other)
	{
		if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
		{
			ApplyDamageToPlayer(attackPoint);
		}
	}

	private void _DisableCollider2D()
	{
		m_collider2D.enabled = false;
	}

	private void _ResetBullet()
	{
		m_collider2D.enabled = true;
		m_rigidbody2D.velocity = Vector2.zero;
		base.transform.position = Vector2.zero;
		base.gameObject.SetActive(false);
	}
}

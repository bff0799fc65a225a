/*
 * Runs a wasp that waits until the player is within horizontal detection range and notes which
 * side the player is on. It dives once the player has moved more than 64 units past it to the
 * other side. It drops until within 16 units vertically of the player, hovers for half a second,
 * then flies off horizontally. Until the dive, it sits on the Default layer with m_isAttack false,
 * so contact deals no damage.
 */
using UnityEngine;

public class EnemyWasp : Enemy
{
	[SerializeField]
	private float m_moveSpeed = 128f;

	private int m_behaviourIndex;

	private float m_stayTimer;

	private bool m_isReadyMoveToRight;

	private bool m_isAttack;

	protected override void OnNoneState()
	{
		switch (m_behaviourIndex)
		{
		case 0:
			Behaviour_0();
			break;
		case 1:
			Behaviour_1();
			break;
		case 2:
			Behaviour_2();
			break;
		case 3:
			Behaviour_3();
			break;
		}
	}

	private void Behaviour_0()
	{
		if (distanceWithTargetByHorizontal < m_detectionRange)
		{
			// If the player is on the left, the dive waits for the player to move more than 64
			// units to the right of the wasp, and the reverse for the right.
			m_isReadyMoveToRight = !isTargetInRightside;
			m_behaviourIndex++;
		}
	}

	private void Behaviour_1()
	{
		if (m_isReadyMoveToRight)
		{
			if (!(m_playerMainController.centerPosition.x > centerPosition.x + 64f))
			{
				return;
			}
		}
		else if (!(m_playerMainController.centerPosition.x < centerPosition.x - 64f))
		{
			return;
		}
		LookToTarget();
		m_rigidbody2D.velocity = new Vector2(0f, -m_moveSpeed);
		m_behaviourIndex++;
		base.gameObject.layer = Layer.Enemy;
		m_isAttack = true;
		AudioManager.instance.PlaySound(104);
	}

	private void Behaviour_2()
	{
		if (distanceWithTargetByVertical < 16f)
		{
			m_rigidbody2D.velocity = Vector2.zero;
			m_stayTimer = 0f;
			m_behaviourIndex++;
		}
	}

	private void Behaviour_3()
	{
		if (m_stayTimer < 0.5f)
		{
			m_stayTimer += GameDataCenter.deltaTime;
			return;
		}
		m_stayTimer = 0f;
		// Direction comes from the facing set by LookToTarget at the start of the dive. Step 4 has
		// no case, so the wasp keeps this velocity.
		m_rigidbody2D.velocity = new Vector2(isFaceRight ? m_moveSpeed : -m_moveSpeed, 0f);
		AudioManager.instance.PlaySound(36);
		m_behaviourIndex++;
	}

	protected override void AttackPlayer(int damage)
	{
		// Before the dive, contact does nothing. After it, isOnHurt and isOnBuffer are set before
		// damage is applied.
		if (m_isAttack)
		{
			m_playerMainController.isOnHurt = true;
			m_playerMainController.isOnBuffer = true;
			m_playerMainController.ApplyDamage(damage);
		}
	}

	public override void Reset()
	{
		base.Reset();
		m_behaviourIndex = 0;
		m_stayTimer = 0f;
		base.gameObject.layer = Layer.Default;
		m_isAttack = false;
	}

	public override void Spawn()
	{
		base.Spawn();
		base.gameObject.layer = Layer.Default;
		m_isAttack = false;
	}

	protected override void SpawnInvisible()
	{
		base.SpawnInvisible();
		base.gameObject.layer = Layer.Default;
		m_isAttack = false;
	}

	protected override void InitializeAchievementDefeatStats()
	{
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyWasp;
	}

	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.achievementStats.isDefeatEnemyWasp = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}
}

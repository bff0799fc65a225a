/*
 * A falling seed enemy driven by m_behaviourIndex. It hides when it reaches the screen, drops once
 * the target is horizontally near, sways from side to side while falling, and stops on landing. In
 * storm mode it animates faster and drifts left at a fixed speed instead of swaying. Reset rewinds
 * the stages and restores the collider radius captured in Initialize.
 */
using UnityEngine;

public class EnemyDandelion : Enemy
{
	[SerializeField]
	private CircleCollider2D m_circleCollider2D;

	[SerializeField]
	[Header("Basic Attribute")]
	private bool m_isStormMode;

	private float m_initialCircleColliderRidus;

	private float m_moveScaleTimer;

	private float m_moveScale;

	private float m_moveVelocitySccale;

	private int m_behaviourIndex;

	private bool m_isInGround;

	[SerializeField]
	private float m_fallSpeed = 20f;

	protected override void OnNoneState()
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
		case 3:
			Behaviour3();
			break;
		case 4:
			break;
		}
	}

	private void Behaviour0()
	{
		if (isInScreen)
		{
			isVisible = false;
			// Each stage advances the index by one; indices 3 and 4 do nothing further.
			m_behaviourIndex++;
			if (m_isStormMode)
			{
				m_animator.speed = 1.5f;
			}
			else
			{
				m_animator.speed = 1f;
			}
		}
	}

	private void Behaviour1()
	{
		if (distanceWithTargetByHorizontal < m_detectionRange)
		{
			isVisible = true;
			m_rigidbody2D.velocity = new Vector2(m_rigidbody2D.velocity.x, -m_fallSpeed);
			m_behaviourIndex++;
		}
	}

	private void Behaviour2()
	{
		if (m_isStormMode)
		{
			// Storm mode returns before the ground check, so this stage never advances.
			m_rigidbody2D.velocity = new Vector2(-64f, -m_fallSpeed);
			return;
		}
		// Sway: over 0.35 s the velocity scale falls from 1 by deltaTime to about 0.65, so the
		// side speed eases from 100 to about 65. Then the scale returns to 1 and the direction
		// flips.
		if (m_moveScaleTimer < 0.35f)
		{
			m_moveScaleTimer += GameDataCenter.deltaTime;
			m_moveVelocitySccale -= GameDataCenter.deltaTime;
		}
		else
		{
			m_moveScaleTimer = 0f;
			m_moveVelocitySccale = 1f;
			m_moveScale *= -1f;
		}
		m_rigidbody2D.velocity = new Vector2(m_moveScale * 100f * m_moveVelocitySccale, -m_fallSpeed);
		// A horizontal 16-unit line through m_bottomPos, tested against the Ground layer, detects
		// the landing.
		m_isInGround = Physics2D.Linecast(new Vector2(m_bottomPos.position.x + 8f, m_bottomPos.position.y), new Vector2(m_bottomPos.position.x - 8f, m_bottomPos.position.y), 1 << Layer.Ground);
		if (m_isInGround)
		{
			m_animator.SetTrigger("Landing");
			m_rigidbody2D.velocity = Vector2.zero;
			m_behaviourIndex++;
		}
	}

	private void Behaviour3()
	{
	}

	public override void Initialize()
	{
		base.Initialize();
		m_initialCircleColliderRidus = m_circleCollider2D.radius;
	}

	public override void Reset()
	{
		base.Reset();
		m_behaviourIndex = 0;
		m_moveScaleTimer = 0f;
		m_moveScale = 1f;
		m_moveVelocitySccale = 1f;
		m_animator.Rebind();
		m_circleCollider2D.radius = m_initialCircleColliderRidus;
	}

	protected override void InitializeAchievementDefeatStats()
	{
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyDandelion;
	}

	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.achievementStats.isDefeatEnemyDandelion = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}

	protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
	{
		// Ice, Thunder, Soundwave and Light deal 1, Acid always deals 2, Flame triples the damage
		// (2 becomes 6), and other weapons keep it.
		int result = 0;
		result += damage;
		switch (weaponType)
		{
		case WeaponType.Ice:
			result = 1;
			break;
		case WeaponType.Acid:
			result = 2;
			break;
		case WeaponType.Flame:
			result = damage * 3;
			break;
		case WeaponType.Thunder:
			result = 1;
			break;
		case WeaponType.Soundwave:
			result = 1;
			break;
		case WeaponType.Light:
			result = 1;
			break;
		}
		return result;
	}
}

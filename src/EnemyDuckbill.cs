/*
 * A hopping enemy: in stage 1 it waits for isTargetDetect, then jumps toward the target. It keeps
 * jumping on each landing while the target stays within range, and returns to waiting otherwise.
 * Walls flip it and cut its side speed to a quarter, and touching a Magma trigger applies 28 Stand
 * damage. Reset sets the stage to 1, since stage 0 has no behaviour.
 */
using UnityEngine;

public class EnemyDuckbill : Enemy
{
	private int m_behaviourIndex;

	[SerializeField]
	[Header("Behaviour Attribute")]
	private float m_jumpSpeed = 300f;

	[SerializeField]
	private float m_moveSpeed = 150f;

	private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");

	/// <summary>
	/// A vertical 4-unit line at m_shotPos detects walls; isOnGround below is a horizontal 8-unit
	/// line at m_bottomPos. Both test only the Ground layer.
	/// </summary>
	private bool isHitFront => Physics2D.Linecast(new Vector2(m_shotPos.position.x, m_shotPos.position.y - 2f), new Vector2(m_shotPos.position.x, m_shotPos.position.y + 2f), 1 << Layer.Ground);

	protected bool isOnGround => Physics2D.Linecast(new Vector2(m_bottomPos.position.x - 4f, m_bottomPos.position.y), new Vector2(m_bottomPos.position.x + 4f, m_bottomPos.position.y), 1 << Layer.Ground);

	protected override void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Magma"))
		{
			ApplyDamage(28, WeaponType.Stand);
		}
	}

	protected override void OnNoneState()
	{
		UpdateBehaviour();
	}

	private void UpdateBehaviour()
	{
		switch (m_behaviourIndex)
		{
		case 1:
			Behaviour1();
			break;
		case 2:
			Behaviour2();
			break;
		}
	}

	private void Behaviour1()
	{
		if (isTargetDetect)
		{
			m_animator.SetBool(m_animatorParameterID_Attack, true);
			LookToTarget();
			// The body is lifted 4 units before the jump velocity is set, here and on each
			// re-jump.
			base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y + 4f);
			if (isFaceRight)
			{
				m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_jumpSpeed);
			}
			else
			{
				m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_jumpSpeed);
			}
			m_behaviourIndex = 2;
		}
	}

	private void Behaviour2()
	{
		// The wall check runs first, so touching a wall flips the duck even while it is on the
		// ground.
		if (isHitFront)
		{
			FlipHorizontal();
			if (isFaceRight)
			{
				// Quarter speed after a wall: 150 becomes 37.5, with the vertical velocity kept.
				m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.25f, m_rigidbody2D.velocity.y);
			}
			else
			{
				m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.25f, m_rigidbody2D.velocity.y);
			}
		}
		else if (isOnGround)
		{
			EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, bottomPosition);
			AudioManager.instance.PlaySound(SoundType.DUBIRD_LandingDust);
			// Leaving range on landing stops it and returns it to stage 1, which waits for
			// isTargetDetect again.
			if (distanceWithTargetByRange > m_detectionRange)
			{
				m_animator.SetBool(m_animatorParameterID_Attack, false);
				m_rigidbody2D.velocity = Vector2.zero;
				m_behaviourIndex = 1;
			}
			else
			{
				LookToTarget();
				base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y + 4f);
				if (isFaceRight)
				{
					m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_jumpSpeed);
				}
				else
				{
					m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_jumpSpeed);
				}
			}
		}
		else if (isFaceRight)
		{
			m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
		}
		else
		{
			m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
		}
	}

	public override void Reset()
	{
		base.Reset();
		m_animator.SetBool(m_animatorParameterID_Attack, false);
		m_behaviourIndex = 1;
	}

	protected override void InitializeAchievementDefeatStats()
	{
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyDuckbill;
	}

	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.achievementStats.isDefeatEnemyDuckbill = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}

	protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
	{
		// Ice and Light deal 1, Acid adds 1 (4 becomes 5), Soundwave doubles the damage, and other
		// weapons keep it.
		int result = 0;
		result += damage;
		switch (weaponType)
		{
		case WeaponType.Ice:
			result = 1;
			break;
		case WeaponType.Acid:
			result = damage + 1;
			break;
		case WeaponType.Soundwave:
			result = damage * 2;
			break;
		case WeaponType.Light:
			result = 1;
			break;
		}
		return result;
	}
}

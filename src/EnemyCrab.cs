/*
 * A shelled walker: once on screen it paces along its facing and turns at walls. Its Shield tag
 * and ApplyDamage keep it immune until a Stand hit above 1 damage, or a Light hit, breaks the
 * shell. Breaking speeds it up and fires its one bullet from its center. From then on, hits
 * subtract life directly, and the weapon type chooses a status effect or destruction. The bullet
 * is created from a Resources prefab in Initialize and reused.
 */
using UnityEngine;

public class EnemyCrab : Enemy
{
	[SerializeField]
	[Header("Bullet Reference Object")]
	private EnemyBullet m_enemybullet;

	private float m_speedScale;

	private bool m_isShellBroken;

	private bool m_isDetectWall;

	private bool m_isMove;

	[Header("Extra Attribute")]
	[SerializeField]
	private float m_moveSpeed = 100f;

	private readonly int m_animatorParameterID_Break = Animator.StringToHash("Break");

	protected override void OnNoneState()
	{
		if (m_isMove)
		{
			if (isFaceRight)
			{
				// Speed is m_moveSpeed times m_speedScale: 100 with the shell and 150 after it
				// breaks, with the defaults.
				m_rigidbody2D.velocity = new Vector2(m_moveSpeed * m_speedScale, m_rigidbody2D.velocity.y);
			}
			else
			{
				m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * m_speedScale, m_rigidbody2D.velocity.y);
			}
			// A vertical 6-unit ground line at m_shotPos; any ground touching it flips the facing.
			m_isDetectWall = Physics2D.Linecast(new Vector2(m_shotPos.position.x, m_shotPos.position.y + 3f), new Vector2(m_shotPos.position.x, m_shotPos.position.y - 3f), 1 << Layer.Ground);
			if (m_isDetectWall)
			{
				LookToRightSide(!isFaceRight);
			}
		}
		else if (isInScreen)
		{
			m_isMove = true;
		}
	}

	public override void ApplyDamage(int damage, WeaponType weapon)
	{
		if (!isInScreen || isDead)
		{
			return;
		}
		// On an intact shell only these breaking hits get through; every other hit is dropped
		// below without damage.
		if (!m_isShellBroken && ((weapon == WeaponType.Stand && damage > 1) || weapon == WeaponType.Light))
		{
			ShowDamageNumberEffect(damage);
			base.tag = "Untagged";
			m_isShellBroken = true;
			m_speedScale = 1.5f;
			m_animator.speed = 2f;
			m_animator.SetTrigger(m_animatorParameterID_Break);
			m_enemybullet.gameObject.SetActive(true);
			m_enemybullet.transform.position = centerPosition;
			m_enemybullet.SetBullet(isFaceRight, 0f, 300f);
		}
		else
		{
			if (!m_isShellBroken)
			{
				return;
			}
			AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
			// Damage below 1 becomes 1; higher values are kept.
			damage = Mathf.Clamp(damage, 1, damage);
			life -= damage;
			// The first death is recorded for the achievement, guarded by m_hasDefeated.
			if (life <= 0)
			{
				life = 0;
				isDead = true;
				if (!m_hasDefeated)
				{
					m_hasDefeated = true;
					CheckAchievement_HasDefeated();
				}
			}
			else
			{
				isDead = false;
				StartCoroutine(HitEffectCoroutine());
			}
			switch (weapon)
			{
			case WeaponType.Ice:
				// Ice checks the freeze condition before death, while Flame and Thunder check
				// death first.
				if (m_freezeTime > 0f && state == EnemyStateType.None)
				{
					StartFreezeState();
				}
				else if (isDead)
				{
					Destroy();
				}
				break;
			case WeaponType.Acid:
				if (isDead)
				{
					Destroy();
				}
				break;
			case WeaponType.Flame:
				if (isDead)
				{
					Destroy();
				}
				else if (m_burnTime > 0f && state == EnemyStateType.None)
				{
					StartBurnState();
				}
				break;
			case WeaponType.Storm:
				if (isDead)
				{
					Destroy();
				}
				break;
			case WeaponType.Thunder:
				if (isDead)
				{
					Destroy();
				}
				else if (m_palsyTime > 0f && state == EnemyStateType.None)
				{
					StartPalsyState();
				}
				break;
			case WeaponType.Earth:
				if (isDead)
				{
					Destroy();
				}
				break;
			case WeaponType.Soundwave:
				if (isDead)
				{
					Destroy();
				}
				break;
			case WeaponType.Light:
				if (isDead)
				{
					Destroy();
				}
				break;
			default:
				if (!isDead)
				{
					break;
				}
				// Weapons without a case, such as Stand, destroy the crab with the small stand
				// effect if it is burning.
				if (m_isOnBurn)
				{
					Destroy(EffectType.DestroyStandSmall);
					break;
				}
				Destroy();
				break;
			}
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		GameObject prefab = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Crab") as GameObject;
		GameObject clone = Object.Instantiate(prefab) as GameObject;
		m_enemybullet = clone.GetComponent<EnemyBullet>();
		// The bullet is parented to the crab's parent rather than the crab, so the crab's movement
		// does not carry it.
		m_enemybullet.transform.parent = base.transform.parent;
		m_enemybullet.transform.position = Vector2.zero;
		m_enemybullet.gameObject.SetActive(false);
	}

	public override void Spawn()
	{
		base.Spawn();
		base.tag = "Shield";
	}

	protected override void SpawnInvisible()
	{
		base.SpawnInvisible();
		base.tag = "Shield";
	}

	public override void Reset()
	{
		base.Reset();
		// Restores the intact shell with base speeds, and stops walking until it is on screen
		// again.
		m_isShellBroken = false;
		m_animator.Rebind();
		m_speedScale = 1f;
		m_animator.speed = 1f;
		m_isMove = false;
	}

	protected override void InitializeAchievementDefeatStats()
	{
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyCrab;
	}

	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.achievementStats.isDefeatEnemyCrab = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}
}

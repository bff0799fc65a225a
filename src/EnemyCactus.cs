/*
 * A stationary enemy that fires a single reusable bullet. OnNoneState starts the Shot animation
 * when the target comes near, and _Shot places the bullet. After three seconds in Standby, the
 * bullet is parked at the origin and hidden so the cycle can repeat. Being hit while standing also
 * starts a shot.
 */
using UnityEngine;

public class EnemyCactus : Enemy
{
	[SerializeField]
	[Header("Bullet Reference Object")]
	private EnemyBullet m_enemybullet;

	private float m_shotTimer;

	private AnimatorStateInfo m_animatorStateInfo;

	private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");

	private readonly string m_animatorStateInfoName_Stand = "Stand";

	private readonly string m_animatorStateInfoName_Standby = "Standby";

	protected override void OnNoneState()
	{
		if (!isInScreen)
		{
			return;
		}
		m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
		// Shooting only starts from the Stand state, and only while the target's horizontal
		// distance is under m_detectionRange.
		if (m_animatorStateInfo.IsName(m_animatorStateInfoName_Stand) && distanceWithTargetByHorizontal < m_detectionRange)
		{
			m_animator.SetBool(m_animatorParameterID_Shot, true);
		}
		if (m_animatorStateInfo.IsName(m_animatorStateInfoName_Standby))
		{
			// Standby waits for 3 seconds of GameDataCenter.deltaTime before it clears Shot and
			// hides the bullet. The timer is zeroed here and in Reset.
			if (m_shotTimer < 3f)
			{
				m_shotTimer += GameDataCenter.deltaTime;
				return;
			}
			m_shotTimer = 0f;
			m_enemybullet.transform.position = Vector2.zero;
			m_animator.SetBool(m_animatorParameterID_Shot, false);
			m_enemybullet.gameObject.SetActive(false);
		}
	}

	public override void ApplyDamage(int damage, WeaponType weapon)
	{
		base.ApplyDamage(damage, weapon);
		m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
		// A hit while in Stand starts a shot even when the target is outside the detection range.
		if (m_animatorStateInfo.IsName(m_animatorStateInfoName_Stand))
		{
			m_animator.SetBool(m_animatorParameterID_Shot, true);
		}
	}

	public void _Shot()
	{
		AudioManager.instance.PlaySound(106);
		// Activates the bullet and moves it to shotPosition. _ResetShot, the Standby timeout,
		// Initialize and Reset all undo this by parking it at the origin, inactive.
		m_enemybullet.gameObject.SetActive(true);
		m_enemybullet.transform.position = shotPosition;
	}

	public void _ResetShot()
	{
		m_enemybullet.transform.position = Vector2.zero;
		m_enemybullet.gameObject.SetActive(false);
	}

	public override void Initialize()
	{
		base.Initialize();
		m_enemybullet.transform.position = Vector2.zero;
		m_enemybullet.gameObject.SetActive(false);
	}

	public override void Reset()
	{
		base.Reset();
		m_shotTimer = 0f;
		m_animator.Rebind();
		m_enemybullet.transform.position = Vector2.zero;
		m_enemybullet.gameObject.SetActive(false);
	}

	protected override void InitializeAchievementDefeatStats()
	{
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyCactus;
	}

	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.achievementStats.isDefeatEnemyCactus = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}

	protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
	{
		// Ice and Acid keep the damage, Flame doubles it (3 becomes 6), Soundwave and Light drop
		// it to 1, and any other weapon keeps it.
		int result = 0;
		result += damage;
		switch (weaponType)
		{
		case WeaponType.Ice:
			break;
		case WeaponType.Acid:
			result = damage;
			break;
		case WeaponType.Flame:
			result = damage * 2;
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

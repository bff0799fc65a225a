/*
 * Controls a squirrel that, while on screen, throws a bullet every m_shotRate seconds from a ring
 * of three pooled instances, each on a random arc. The shot timer keeps running off screen, but a
 * shot is made only when an interval ends while the squirrel is on screen.
 */
using UnityEngine;

public class EnemySquirrel : Enemy {

	[SerializeField]
	[Header("Extra")]
	private float m_shotRate = 0.3f;

	private int m_bulletIndex;

	private float m_shotTimer;

	[SerializeField]
	[Header("Bullet Reference Object")]
	private EnemyBullet[] m_enemybulletList = new EnemyBullet[3];

	protected override void OnNoneState()
	{
		if (m_shotTimer < m_shotRate)
		{
			m_shotTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_shotTimer = 0f;

			if (isInScreen)
			{
				ShotBullet();
			}
		}
	}

	private void ShotBullet()
	{
		// A bullet that is still active is skipped, but the index advances anyway, so a busy slot
		// costs one interval.
		if (!m_enemybulletList[m_bulletIndex].gameObject.activeInHierarchy)
		{
			// x speed is 80 to 120, negated when facing right; y speed is 100 to 150.
			float xSpeed = Random.Range(80f, 120f);
			if (isFaceRight) xSpeed = -xSpeed;
			float ySpeed = Random.Range(100f, 150f);
			EffectManager.instance.PlayEffect(EffectType.Smoke, shotPosition);
			m_enemybulletList[m_bulletIndex].gameObject.SetActive(true);
			m_enemybulletList[m_bulletIndex].transform.position = shotPosition;
			m_enemybulletList[m_bulletIndex].SetBullet(xSpeed, ySpeed);
		}

		m_bulletIndex++;
		// Wraps 0, 1, 2, 0 for the default array of three.
		if (m_bulletIndex == m_enemybulletList.Length) m_bulletIndex = 0;
	}

	public override void Initialize()
	{
		base.Initialize();

		GameObject newObject = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Squirrel") as GameObject;
		GameObject newBullet;

		for (int i = 0; i < m_enemybulletList.Length; i++)
		{
			newBullet = Instantiate(newObject) as GameObject;
			m_enemybulletList[i] = newBullet.GetComponent<EnemyBullet>();
			// Parented to the squirrel's parent so live bullets do not follow it.
			m_enemybulletList[i].transform.parent = transform.parent;
			m_enemybulletList[i].transform.position = Vector2.zero;
			m_enemybulletList[i].gameObject.SetActive(false);
		}
	}
	
	public override void Reset()
	{
		base.Reset();
	}

	protected override void InitializeAchievementDefeatStats()
	{
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemySquirrel;
	}

	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.achievementStats.isDefeatEnemySquirrel = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}

	protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
	{
		// With damage 3: Ice gives 1, Acid 2, Flame 6, and any other weapon 3.
		int weaknessDamage = 0;
		weaknessDamage += damage;
		switch (weaponType)
		{
			case WeaponType.Ice: weaknessDamage = 1; break;
			case WeaponType.Acid: weaknessDamage = 2; break;
			case WeaponType.Flame: weaknessDamage = damage * 2; break;
			case WeaponType.Storm: break;
			case WeaponType.Thunder: break;
			case WeaponType.Earth: break;
			case WeaponType.Soundwave: break;
			case WeaponType.Light: break;
			default: break;
		}
		return weaknessDamage;
	}
}

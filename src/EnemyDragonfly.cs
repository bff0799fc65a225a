/*
 * A flying enemy that carries an egg, drops it near the target, and releases five baby dragonflies
 * when the egg breaks. m_behaviourIndex steps from approaching, to carrying the egg pinned at
 * bottomPosition, to waiting for it to break; stages 3 and 4 do nothing. The five babies are
 * created once in Initialize, registered in PlayDataCenter's enemy list, and placed at the egg's
 * spawn points on the break. Spawn and SpawnInvisible re-arm the egg with zero gravity.
 */
using UnityEngine;

public class EnemyDragonfly : Enemy
{
	[SerializeField]
	[Header("Reference Object")]
	private EnemyBulletDragonflyEgg m_enemybulletDragonflyEgg;

	private bool m_isHoldEgg;

	private int m_behaviourIndex;

	[Header("Extra Attribute")]
	[SerializeField]
	private float m_moveSpeed = 50f;

	[SerializeField]
	private float m_dropEggDistance = 64f;

	private EnemyBabyDragonfly[] m_enemyBabyDragonflyList = new EnemyBabyDragonfly[5];

	private Vector2[] m_spawnBabyDragonflyPositionList = new Vector2[5];

	/// <summary>
	/// Outside the current area the body is put to sleep. Inside it, leaving the screen after
	/// having entered it resets the enemy, and re-entering makes it visible if it is enabled.
	/// </summary>
	protected override void Update()
	{
		if (isInArea)
		{
			if (m_isOnceExitScreen)
			{
				if (!isInScreen)
				{
					m_isOnceExitScreen = false;
					m_isOnceEnterScreen = true;
					Reset();
				}
			}
			else if (m_isOnceEnterScreen && isInScreen)
			{
				m_isOnceEnterScreen = false;
				m_isOnceExitScreen = true;
				if (!isVisible && isEnable)
				{
					isVisible = true;
				}
			}
			// A dead dragonfly respawns invisibly once isSpawnLineCastToCamera and isInTransition
			// are both false.
			if (isDead && !isSpawnLineCastToCamera && !isInTransition)
			{
				SpawnInvisible();
			}
			if (isEnable)
			{
				UpdateState();
			}
		}
		else if (!m_rigidbody2D.IsSleeping())
		{
			m_rigidbody2D.Sleep();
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
			Behaviour4();
			break;
		}
	}

	private void Behaviour0()
	{
		if (distanceWithTargetByHorizontal < m_detectionRange)
		{
			LookToTarget();
			if (isFaceRight)
			{
				// Flight is purely horizontal at m_moveSpeed; the vertical part is zeroed.
				m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0f);
			}
			else
			{
				m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0f);
			}
			m_behaviourIndex++;
			if (m_enemybulletDragonflyEgg.gameObject.activeInHierarchy)
			{
				m_enemybulletDragonflyEgg.transform.position = bottomPosition;
				m_enemybulletDragonflyEgg.SetRigidbodyGravityScale(0f);
			}
		}
	}

	private void Behaviour1()
	{
		if (m_enemybulletDragonflyEgg.gameObject.activeInHierarchy)
		{
			// The egg is repositioned every frame so it follows the dragonfly while carried.
			m_enemybulletDragonflyEgg.transform.position = bottomPosition;
		}
		if (distanceWithTargetByHorizontal < m_dropEggDistance)
		{
			m_isHoldEgg = false;
			// Restoring gravity scale 1 lets the egg fall once the horizontal distance is under
			// m_dropEggDistance (64 by default).
			m_enemybulletDragonflyEgg.SetRigidbodyGravityScale(1f);
			m_behaviourIndex++;
		}
	}

	private void Behaviour2()
	{
		if (m_enemybulletDragonflyEgg.gameObject.activeInHierarchy)
		{
			for (int i = 0; i < 5; i++)
			{
				// Positions are copied each frame before the egg's Reset below, so the babies
				// appear where the egg last was. Five entries are read from the egg's list.
				m_spawnBabyDragonflyPositionList[i] = m_enemybulletDragonflyEgg.spawnBabyDragonflyPosList[i].position;
			}
		}
		if (!m_enemybulletDragonflyEgg.isBroken)
		{
			return;
		}
		AudioManager.instance.PlaySound(SoundType.DRAGONEGG_Break);
		m_enemybulletDragonflyEgg.Reset();
		m_behaviourIndex++;
		for (int j = 0; j < 5; j++)
		{
			m_enemyBabyDragonflyList[j].transform.position = m_spawnBabyDragonflyPositionList[j];
			m_enemyBabyDragonflyList[j].SpawnByParent();
		}
	}

	private void Behaviour3()
	{
	}

	private void Behaviour4()
	{
	}

	public override void Initialize()
	{
		base.Initialize();
		GameObject prefab = Resources.Load("Prefabs/Enemy/EnemyBabyDragonfly") as GameObject;
		// Five babies are instantiated once and share this enemy's areaIndex; they wait at the
		// origin until the egg breaks.
		for (int i = 0; i < m_enemyBabyDragonflyList.Length; i++)
		{
			GameObject clone = Object.Instantiate(prefab) as GameObject;
			if (base.transform.parent != null)
			{
				clone.transform.parent = base.transform.parent;
			}
			// GetComponentInChildren finds the component whether it is on the prefab root or on a
			// child.
			m_enemyBabyDragonflyList[i] = clone.GetComponentInChildren<EnemyBabyDragonfly>();
			m_enemyBabyDragonflyList[i].areaIndex = areaIndex;
			m_enemyBabyDragonflyList[i].transform.position = Vector2.zero;
			PlayDataCenter.instance.enemyList.Add(m_enemyBabyDragonflyList[i]);
		}
	}

	public override void Reset()
	{
		base.Reset();
		m_behaviourIndex = 0;
		m_enemybulletDragonflyEgg.Reset();
		m_rigidbody2D.velocity = Vector2.zero;
	}

	public override void Spawn()
	{
		isInArea = CheckIsInCurrentArea();
		// Spawn needs both the current area and the screen. SpawnInvisible below needs only the
		// area and leaves isVisible alone.
		if (isInArea && isInScreen)
		{
			m_rigidbody2D.WakeUp();
			base.gameObject.layer = Layer.Enemy;
			isVisible = true;
			isEnable = true;
			isDead = false;
			m_isHoldEgg = true;
			m_enemybulletDragonflyEgg.gameObject.SetActive(true);
			m_enemybulletDragonflyEgg.SetRigidbodyGravityScale(0f);
			m_enemybulletDragonflyEgg.transform.position = bottomPosition;
		}
	}

	protected override void SpawnInvisible()
	{
		isInArea = CheckIsInCurrentArea();
		if (isInArea)
		{
			m_rigidbody2D.WakeUp();
			base.gameObject.layer = Layer.Enemy;
			isEnable = true;
			isDead = false;
			m_isHoldEgg = true;
			m_enemybulletDragonflyEgg.gameObject.SetActive(true);
			m_enemybulletDragonflyEgg.SetRigidbodyGravityScale(0f);
			m_enemybulletDragonflyEgg.transform.position = bottomPosition;
		}
	}

	protected override void InitializeAchievementDefeatStats()
	{
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyDragonfly;
	}

	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.achievementStats.isDefeatEnemyDragonfly = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}

	protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
	{
		// Ice doubles the damage, Acid always deals 2, Flame deals 1, and other weapons keep it.
		int result = 0;
		result += damage;
		switch (weaponType)
		{
		case WeaponType.Ice:
			result = damage * 2;
			break;
		case WeaponType.Acid:
			result = 2;
			break;
		case WeaponType.Flame:
			result = 1;
			break;
		}
		return result;
	}
}

/*
 * An enemy with no movement of its own that hurts the player on contact and stays gone once
 * destroyed. Destroy sets m_isBeDefeated, which blocks both Spawn and the invisible respawn in
 * Update until Initialize clears it.
 */
using UnityEngine;

public class EnemyEgg : Enemy
{
	private bool m_isBeDefeated;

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
					// Leaving the screen resets the egg only when it is dead.
					if (isDead)
					{
						Reset();
					}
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
			if (isDead && !isSpawnLineCastToCamera && !isInTransition && !m_isBeDefeated)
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

	protected override void OnTriggerStay2D(Collider2D other)
	{
		// Contact damage needs a living egg, a Player-tagged collider, no freeze, and a player not
		// on buffer. It repeats for as long as the contact lasts.
		if (!isDead && other.CompareTag("Player") && state != EnemyStateType.Freeze && !m_playerMainController.isOnBuffer)
		{
			AttackPlayer(m_attackPoint);
		}
	}

	protected override void OnNoneState()
	{
	}

	public override void Initialize()
	{
		base.Initialize();
		m_isBeDefeated = false;
	}

	protected override void Destroy()
	{
		base.Destroy();
		m_isBeDefeated = true;
	}

	public override void Spawn()
	{
		if (!m_isBeDefeated)
		{
			base.Spawn();
		}
	}

	/// <summary>
	/// Reset adds nothing to the base reset, so it leaves m_isBeDefeated as it is.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
	}

	protected override void InitializeAchievementDefeatStats()
	{
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyEgg;
	}

	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.achievementStats.isDefeatEnemyEgg = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}
}

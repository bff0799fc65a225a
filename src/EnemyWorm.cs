/*
 * Runs a worm that stays idle until the player comes within horizontal detection range; m_isMove
 * then stays set until a reset. Step 0 waits for ground under its foot and then faces the player.
 * Step 1 walks at m_moveSpeed every frame and turns around when a short vertical probe at
 * m_shotPos touches ground.
 */
using UnityEngine;

public class EnemyWorm : Enemy
{
	[SerializeField]
	[Header("Extra")]
	private float m_moveSpeed = 10f;

	private int m_behaviourIndex;

	private bool m_isMove;

	private bool m_isDetectWall;

	protected override void OnNoneState()
	{
		if (distanceWithTargetByHorizontal < m_detectionRange)
		{
			m_isMove = true;
		}
		if (!m_isMove)
		{
			return;
		}
		switch (m_behaviourIndex)
		{
		case 0:
			Behaviour0();
			break;
		case 1:
			Behaviour1();
			break;
		case 2:
			break;
		}
	}

	private void Behaviour0()
	{
		// A 1-unit linecast to the right from m_bottomPos counts as ground contact. Horizontal
		// velocity is zeroed, but falling speed is kept.
		isOnGround = Physics2D.Linecast(m_bottomPos.position, new Vector2(m_bottomPos.position.x + 1f, m_bottomPos.position.y), 1 << Layer.Ground);
		if (isOnGround)
		{
			m_rigidbody2D.velocity = new Vector2(0f, m_rigidbody2D.velocity.y);
			LookToTarget();
			m_behaviourIndex++;
		}
	}

	private void Behaviour1()
	{
		if (isFaceRight)
		{
			m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
		}
		else
		{
			m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
		}
		m_isDetectWall = Physics2D.Linecast(new Vector2(m_shotPos.position.x, m_shotPos.position.y + 1f), new Vector2(m_shotPos.position.x, m_shotPos.position.y - 1f), 1 << Layer.Ground);
		if (m_isDetectWall)
		{
			// Flips the facing, and the next frame's velocity follows the new side.
			LookToRightSide(!isFaceRight);
		}
	}

	public override void Initialize()
	{
		base.Initialize();
	}

	protected override void Destroy()
	{
		EffectManager.instance.PlayEffect(EffectType.DestroyStandSmall, centerPosition);
		EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
		EffectManager.instance.PlayEffect(EffectType.DieSoul, centerPosition);
		m_animator.StopPlayback();
		GetItemByRandomType();
		Reset();
	}

	public void SetVelocity(Vector2 velocity)
	{
		m_rigidbody2D.velocity = velocity;
	}

	/// <summary>
	/// Reset, which Destroy also runs, resumes at step 1 and skips the ground wait. The
	/// parent-driven reset and spawn start from step 0.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		m_behaviourIndex = 1;
		m_isMove = false;
	}

	public void ResetByParent()
	{
		base.Reset();
		m_behaviourIndex = 0;
		m_isMove = false;
	}

	public void SpawnByParent()
	{
		base.Spawn();
		m_isMove = false;
		m_behaviourIndex = 0;
	}

	protected override void InitializeAchievementDefeatStats()
	{
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyWorm;
	}

	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.achievementStats.isDefeatEnemyWorm = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}
}

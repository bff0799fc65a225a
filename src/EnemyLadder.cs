/*
 * An enemy that waits until the player is climbing within 16 units horizontally, then moves
 * straight down to a bottom limit and back up to a top limit before waiting again. Update tracks
 * screen exit and re-entry with two alternating flags, resets a dead enemy once it is off screen,
 * and sleeps the rigidbody outside its area. The step index picks each frame's behaviour and is
 * cleared by Reset.
 */
using UnityEngine;

public class EnemyLadder : Enemy
{
    /// <summary>
    /// Vertical speed for both legs; velocity is written every frame of a leg, replacing whatever
    /// the physics left.
    /// </summary>
    [Header("Additional Attribute")]
    [SerializeField] private float m_moveSpeed = 0.0f;
    [Header("Additional Reference Object")]
    [SerializeField] private Transform m_topLimitPos = null;
    /// <summary>
    /// Limits are compared with the center each frame, so the body can pass a limit by up to one
    /// frame's travel before it stops.
    /// </summary>
    [SerializeField] private Transform m_bottomLimitPos = null;
    private int m_behaviourIndex = 0;
    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");

    #region MonoBehaviour

    protected override void Update()
    {
        if (isInArea)
        {
            if (m_isOnceExitScreen)
            {
                if (isInScreen == false)
                {
                    m_isOnceExitScreen = false;
                    m_isOnceEnterScreen = true;
                    // Dead enemies are reset only after leaving the screen.
                    if (isDead)
                    {
                        Reset();
                    }
                }
            }
            else if (m_isOnceEnterScreen)
            {
                if (isInScreen)
                {
                    m_isOnceEnterScreen = false;
                    m_isOnceExitScreen = true;
                    if (isVisible == false && isEnable)
                    {
                        isVisible = true;
                    }
                }
            }
            if (isDead && isSpawnLineCastToCamera == false && isInTransition == false)
            {
                SpawnInvisible();
            }
            if (isEnable)
            {
                UpdateState();
            }
        }
        else if (m_rigidbody2D.IsSleeping() == false)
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
                break;
        }
    }

    #endregion

    #region CustomMethod

    private void Behaviour0()
    {
        // Both conditions must hold in the same frame; a player standing close but not climbing
        // does not start it.
        if (distanceWithTargetByHorizontal < 16.0f)
        {
            if (m_playerMainController.isOnClimb)
            {
                // Move stays true for the whole round trip and is cleared only at the top.
                m_animator.SetBool(m_animatorParameterID_Move, true);
                m_behaviourIndex++;
            }
        }
    }

    private void Behaviour1()
    {
        if (centerPosition.y > m_bottomLimitPos.position.y)
        {
            m_rigidbody2D.velocity = new Vector2(0.0f, -m_moveSpeed);
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(0.0f, 0.0f);
            m_behaviourIndex++;
        }
    }

    private void Behaviour2()
    {
        if (centerPosition.y < m_topLimitPos.position.y)
        {
            m_rigidbody2D.velocity = new Vector2(0.0f, m_moveSpeed);
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(0.0f, 0.0f);
            m_animator.SetBool(m_animatorParameterID_Move, false);
            // Back to waiting; it starts again at once if the player is still climbing nearby.
            m_behaviourIndex = 0;
        }
    }

    public override void Reset()
    {
        base.Reset();
        // The index is cleared after the base reset so the enemy waits for the player again.
        m_behaviourIndex = 0;
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyLadder;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyLadder = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    #endregion
}

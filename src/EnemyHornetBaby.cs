/*
 * A small enemy that homes on its target: while more than 64 units away it bends its heading 20%
 * toward the target each frame and moves at m_moveSpeed, and within that range it keeps its last
 * velocity. Destroy and PowerDestroy play the same effects, drop an item and reset it.
 */
using UnityEngine;

public class EnemyHornetBaby : Enemy
{
    [Header("Extra")]
    [SerializeField] private float m_moveSpeed;
    private Vector2 m_forwardVec;
    private Vector2 m_trackingVec;
    private Vector2 m_currentVec;

    #region MonoBehaviour

    /// <summary>
    /// Lets the spawner set where the child appears.
    /// </summary>
    public Vector2 spawnPosition
    {
        get { return m_spawnPos; }
        set { m_spawnPos = value; }
    }

    protected override void OnNoneState()
    {
        if (distanceWithTargetByRange > 16.0f * 4.0f)
        {
            m_currentVec = m_rigidbody2D.velocity.normalized;
            m_trackingVec = (targetPosition - centerPosition).normalized;
            // Example: heading right (1,0) with the target straight up gives (1,0.2), about
            // (0.98,0.20) once normalized; a still body has a zero heading, so it turns straight
            // at the target.
            m_forwardVec = (m_currentVec + 0.2f * m_trackingVec).normalized;
            m_rigidbody2D.velocity = m_forwardVec * m_moveSpeed;
            LookToTarget();
        }
    }

    #endregion

    #region

    protected override void Destroy()
    {
        EffectManager.instance.PlayEffect(EffectType.DestroyStandSmall, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
        m_animator.StopPlayback();

        GetItemByRandomType();

        Reset();
    }

    public void PowerDestroy()
    {
        EffectManager.instance.PlayEffect(EffectType.DestroyStandSmall, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
        m_animator.StopPlayback();

        GetItemByRandomType();

        Reset();
    }

    public override void Initialize()
    {
        base.Initialize();
        LookToTarget();
    }

    public override void Reset()
    {
        base.Reset();
        LookToTarget();
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyHornetBaby;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyHornetBaby = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    #endregion
}

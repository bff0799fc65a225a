/*
 * Controls a bird that waits unseen until the target lines up, then dashes once in a straight
 * horizontal line. OnNoneState steps m_behaviourIndex from waiting to launching. After the launch
 * the velocity is left as set, and Reset returns the bird to waiting.
 */
using UnityEngine;


public class EnemyBird : Enemy
{
    [SerializeField]
    private float m_moveSpeed = 400;

    [SerializeField]
    [Header("Attribtue")]
    private bool m_isVerticalMode;

    /// <summary>
    /// 0 waits, 1 launches for a single frame, and 2 keeps the dash going.
    /// </summary>
    private int m_behaviourIndex;

    /// <summary>
    /// 【 override OnNoneState 】
    /// </summary>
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
            default:
                break;
        }
    }

    /// <summary>
    /// 行為0 等待玩家接近才出現
    /// </summary>
    private void Behaviour0()
    {
        // The bird is kept hidden on every frame while it waits.
        isVisible = false;

        if (m_isVerticalMode)
        {
            // In vertical mode the bird triggers when the target is within 64 units vertically,
            // with no on-screen check. Otherwise it must be on screen and within m_detectionRange
            // horizontally.
            if (distanceWithTargetByVertical < 64)
            {
                m_behaviourIndex += 1;
            }
        }
        else
        {
            if (isInScreen)
            {
                if (distanceWithTargetByHorizontal < m_detectionRange)
                {
                    m_behaviourIndex += 1;
                }
            }
        }
    }

    /// <summary>
    /// 行為1 衝撞
    /// </summary>
    private void Behaviour1()
    {
        // Advances the index first, so the launch, sound and velocity happen only once.
        m_behaviourIndex += 1;
        isVisible = true;
        AudioManager.instance.PlaySound(SoundType.BOSS_TalalukiDash);
        if (isFaceRight)
        {
            // The velocity is purely horizontal toward the facing side, for example 400 or -400 at
            // the default speed.
            m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0.0f);
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0.0f);
        }
    }

    /// <summary>
    /// 行為2 retrun
    /// </summary>
    private void Behaviour2()
    {

    }

    /// <summary>
    /// 【 override Reset 】
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_behaviourIndex = 0;
    }

    /// <summary>
    /// 初始化擊敗此敵人創建紀錄
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        // 創建紀錄: 初始化 擊敗此敵人
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyBird;
    }

    /// <summary>
    /// 檢查成就: 擊敗此敵人
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        // 創建紀錄: 紀錄擊敗過 此敵人
        AchievementHandler.instance.achievementStats.isDefeatEnemyBird = true;
        AchievementHandler.instance.SaveAchievementStats();

        // 檢查成就: 解鎖成就23 擊敗所有種類敵人
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
}

using UnityEngine;

/// <summary>
/// ENEMY TYPE : PUFFER.
/// </summary>
/// <remarks>
/// 이 적은 처음 활동을 시작하면 자동으로 좌우로 이동하며 이동 제한 지점에 도달하면 방향을 바꿉니다.
/// </remarks>
public class EnemyPuffer : Enemy
{
    #region Reference Position
    [SerializeField] [Header("Reference Position")]
    Transform m_leftLimitPos;                                   // 왼쪽 이동 제한 지점
    [SerializeField] Transform m_rightLimitPos;                 // 오른쪽 이동 제한 지점
    #endregion

    #region Extra Attribute
    [SerializeField] [Header("Extra Attribute")]
    float m_moveSpeed = 100;                                    // 적 이동 속도
    #endregion

    #region Override
    /// <summary>
    /// Vertical speed is forced to 0 every frame, so the puffer holds its height. Past a limit it
    /// stops for one frame, flips, and moves back on the next frame.
    /// </summary>
    protected override void OnNoneState()   // 적 행동 방침
    {
        //적이 바라보는 방향에따라 이동하며 제한 구간 끝에서 방향을 바꿈
        if (isFaceRight == true)
        {
            m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0);   // 오른쪽으로 이동
            if (centerPosition.x > m_rightLimitPos.position.x)      // 만약 오른쪽 이동 제한 지점 도달 시
            {
                m_rigidbody2D.velocity = Vector2.zero;              // 정지 후
                LookToRightSide(false);                             // 왼쪽 바라보기
            }
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0);  // 왼쪽으로 이동
            if (centerPosition.x < m_leftLimitPos.position.x)       // 만약 왼쪽 이동 제한 지점 도달 시
            {
                m_rigidbody2D.velocity = Vector2.zero;              // 정지 후
                LookToRightSide(true);                              // 오른쪽 바라보기
            }
        }
    }

    public override void Reset()
    {
        base.Reset();
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyPuffer;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyPuffer = true;
        AchievementHandler.instance.SaveAchievementStats();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    /// <summary>
    /// Ice and Soundwave double the hit, Acid always deals 2, Flame always deals 1, and other
    /// weapons deal the hit unchanged. For example, Ice 3 deals 6 and Flame 3 deals 1.
    /// </summary>
    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        int weaknessDamage = 0;

        weaknessDamage += damage;

        switch (weaponType)
        {
            case WeaponType.Ice:
                weaknessDamage = damage * 2;
                break;
            case WeaponType.Acid:
                weaknessDamage = 2;
                break;
            case WeaponType.Flame:
                weaknessDamage = 1;
                break;
            case WeaponType.Storm:
                break;
            case WeaponType.Thunder:
                break;
            case WeaponType.Earth:
                break;
            case WeaponType.Soundwave:
                weaknessDamage = damage * 2;
                break;
            case WeaponType.Light:
                break;
            default:
                break;
        }

        return weaknessDamage;
    }
    #endregion
}

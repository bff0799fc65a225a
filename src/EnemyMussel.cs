using UnityEngine;

/// <summary>
/// ENEMY TYPE : MUSSEL.
/// </summary>
/// <remarks>
/// 이 적은 평소에 조개 껍데기를 밀폐하여 몸을 숨기고 있지만 일정 시간이 지나면 껍데기를 열고 미사일을 발사합니다.
/// </remarks>
public class EnemyMussel : Enemy
{
    #region Reference Object
    [Header("Reference Object")]
    [SerializeField] EnemyBullet m_enemybullet;                 // 조개가 발사하는 적 투사체
    #endregion

    #region Extra Attribute
    [Header("Extra Attribute")]
    [SerializeField] float m_openRate = 1;                      // 조개가 껍데기를 펼치는 주기
    Vector2 m_openColliderSize = new Vector2(24, 28);           // 조개가 껍데기를 펼쳤을 때 boxCollider size값
    Vector2 m_openCliiderCenter = new Vector2(0, 14);           // 조개가 껍데기를 펼쳤을 때 boxCollider center값
    Vector2 m_closeColliderSize = new Vector2(24, 10);          // 조개가 껍데기를 닫았을 때 boxCollider size값
    Vector2 m_closeColliderCenter = new Vector2(0, 5);          // 조개가 껍데기를 닫았을 때 boxCollider center값
    #endregion

    #region Private
    /// <summary>
    /// Arms the next shot. It is cleared when the shell opens and set again by CloseShell,
    /// EndFreezeState and Reset.
    /// </summary>
    bool m_isOnceShot;                                          // 발사 여부
    float m_openTimer;                                          // 껍데기를 열고 닫는 타이머
    int m_initialDefendPoint;                                   // 처음에 적이 가지고있던 방어력
    BoxCollider2D m_boxCollider2D;                              // 조개의 BoxCollider2D 컴포넌트
    #endregion

    #region Animator Parameter ID
    readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
    #endregion

    #region Enemy Abstract Method
    /// <summary>
    /// Shot cycle: the timer counts up to m_openRate, then the shell opens once the shared bullet
    /// is inactive, the mussel is on screen and a shot is armed.
    /// </summary>
    protected override void OnNoneState()
    {
        if(m_openTimer < m_openRate) // DEFAULT
        {
            m_openTimer += GameDataCenter.deltaTime;    // 껍데기를 여는 타이머 증가
        }
        else if (m_enemybullet.gameObject.activeInHierarchy == false && m_isOnceShot && isInScreen)    // 투사체가 비활성 상태이고 화면 안에 있고 발사 가능 상태일 때
        {
            // The collider grows before the trigger fires, so the open shell can be hit for the
            // whole opening animation.
            m_boxCollider2D.size = m_openColliderSize;  // BoxCollider size를 껍데기가 열린상태의 크기로 전환
            m_boxCollider2D.center = m_openCliiderCenter;// BoxCollider center를 껍데기가 열린 상태의 중앙값으로 전환
            // Disarmed so the trigger fires once per cycle even while the timer stays past the
            // rate.
            m_isOnceShot = false;                       // 발사여부 해제

            m_animator.SetTrigger(m_animatorParameterID_Shot);
        }

        if(distanceWithTargetByRange < m_detectionRange)
        {
        }
    }

    /// <summary>
    /// Ending a freeze always closes the shell and restarts the full closed wait, whatever stage
    /// the shot was at.
    /// </summary>
    protected override void EndFreezeState()
    {
        base.EndFreezeState();
        m_boxCollider2D.size = m_closeColliderSize;
        m_boxCollider2D.center = m_closeColliderCenter;
        m_isOnceShot = true;
        m_openTimer = 0;
    }
    #endregion

    #region Method

    #region Animation Event
    /// <summary>
    /// Called by an animation event. It activates the bullet, moves it to the shot point and sends
    /// it at 120 in the facing direction.
    /// </summary>
    void ShotBullet()
    {
        m_enemybullet.gameObject.SetActive(true);
        m_enemybullet.transform.position = shotPosition;

        if (isFaceRight == true)
            m_enemybullet.SetBullet(120, 0);
        else
            m_enemybullet.SetBullet(-120, 0);
    }

    /// <summary>
    /// Called by an animation event at the end of the shot animation. It closes the shell and
    /// starts the next full wait.
    /// </summary>
    void CloseShell()
    {
        m_boxCollider2D.size = m_closeColliderSize;
        m_boxCollider2D.center = m_closeColliderCenter;
        m_openTimer = 0;
        m_isOnceShot = true;
    }
    #endregion
    #endregion

    #region Override
    public override void Initialize()
    {
        base.Initialize();
        m_boxCollider2D = GetComponent<BoxCollider2D>();
    }

    public override void Reset()
    {
        // The bullet is reset only while the mussel is alive.
        if(isDead == false)
            m_enemybullet.Reset();
        base.Reset();
        m_boxCollider2D.size = m_closeColliderSize;
        m_boxCollider2D.center = m_closeColliderCenter;
        m_isOnceShot = true;
        // The timer starts half full, so the first shot comes sooner. For example, with m_openRate
        // 1 it opens after 0.5 s instead of 1 s.
        m_openTimer = m_openRate * 0.5f;
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyMussel;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyMussel = true;
        AchievementHandler.instance.SaveAchievementStats();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    /// <summary>
    /// Acid doubles the hit, Soundwave and Light always deal 1, and other weapons deal the hit
    /// unchanged. For example, an Acid hit of 5 deals 10 and a Light hit of 5 deals 1.
    /// </summary>
    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        int weaknessDamage = 0;

        weaknessDamage += damage;

        switch (weaponType)
        {
            case WeaponType.Ice:
                break;
            case WeaponType.Acid:
                weaknessDamage = damage * 2;
                break;
            case WeaponType.Flame:
                break;
            case WeaponType.Storm:
                break;
            case WeaponType.Thunder:
                break;
            case WeaponType.Earth:
                break;
            case WeaponType.Soundwave:
                weaknessDamage = 1;
                break;
            case WeaponType.Light:
                weaknessDamage = 1;
                break;
            default:
                break;
        }

        return weaknessDamage;
    }
    #endregion
}

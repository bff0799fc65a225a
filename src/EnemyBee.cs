/*
 * Controls a shielded bee that patrols horizontally between two limit transforms, pausing at each
 * end to turn. OnNoneState alternates a moving phase and a delay phase. Crossing a limit starts
 * the delay, fires the Turn trigger and flips both facing and speed sign. The Update override
 * resets the bee on leaving the screen only if it is dead, and shows an enabled but invisible bee
 * when it comes back on screen. Spawn and SpawnInvisible enable the shield collider, and Reset
 * disables it. Reset also restores the start position and direction recorded by Initialize.
 */
using UnityEngine;


public sealed class EnemyBee : Enemy
{
    [SerializeField]
    [Header("Extra Attribute")]
    private float m_moveSpeed = 100f;

    [SerializeField]
    [Header("Reference Object")]
    private Collider2D m_shieldCollider;
    [SerializeField]
    private float m_delayTime = 1.0f;

    [SerializeField]
    [Header("Reference Object")]
    private Transform m_leftLimitPos;
    [SerializeField]
    private Transform m_rightLimitPos;

    private float m_delayTimer;
    private bool m_isDelay;
    private Vector2 m_initialPos;
    /// <summary>
    /// Direction multiplier for speed: +1 when moving right and -1 when moving left. It is kept
    /// equal to the local x scale.
    /// </summary>
    private float m_scaleSpeed = 1;

    private readonly int m_animatorParameterID_Turn = Animator.StringToHash("Turn");

    /// <summary>
    /// 【 override Update 】
    /// </summary>
    protected override void Update()
    {
        if (isInArea)
        {
            // Leaving the screen after having entered it resets only a dead bee, so a live bee
            // keeps patrolling off screen.
            if (m_isOnceExitScreen)
            {
                if (!isInScreen)
                {
                    m_isOnceExitScreen = false;
                    m_isOnceEnterScreen = true;
                    if (isDead)
                    {
                        Reset();
                    }
                }
            }
            else
            {
                if (m_isOnceEnterScreen)
                {
                    if (isInScreen)
                    {
                        m_isOnceEnterScreen = false;
                        m_isOnceExitScreen = true;
                        // Shows a bee that was respawned invisibly as soon as it comes on screen.
                        if (!isVisible && isEnable) isVisible = true;
                    }
                }
            }

            if (isDead && !isSpawnLineCastToCamera)
            {
                if (!isInTransition) SpawnInvisible();
            }

            if (isEnable) UpdateState();
        }
        else
        {
            if (!m_rigidbody2D.IsSleeping()) m_rigidbody2D.Sleep();
        }
    }

    /// <summary>
    /// 【 override OnNoneState 】
    /// </summary>
    protected override void OnNoneState()
    {
        // While delayed, the bee is held still every frame until m_delayTimer reaches m_delayTime,
        // about one second at the default.
        if (m_isDelay)
        {
            m_rigidbody2D.velocity = Vector2.zero;
            if (m_delayTimer < m_delayTime)
            {
                m_delayTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_rigidbody2D.velocity = Vector2.zero;
                m_delayTimer = 0;
                m_isDelay = false;
            }
        }
        else
        {
            // The patrol velocity is purely horizontal, so any vertical velocity is overwritten
            // with 0 every frame.
            m_rigidbody2D.velocity = new Vector2(m_scaleSpeed * m_moveSpeed, 0);
            if (isFaceRight)
            {
                if (centerPosition.x > m_rightLimitPos.position.x)
                {
                    m_isDelay = true;
                    m_animator.SetTrigger(m_animatorParameterID_Turn);
                    isFaceRight = !isFaceRight;
                    // Turning writes the x scale directly as -1 or 1, so the sprite flips and the
                    // next moving phase heads toward the other limit.
                    m_scaleSpeed = m_theScale.x = -1;
                    transform.localScale = m_theScale;
                }

            }
            else
            {
                // The limits are compared with centerPosition, so the bee turns once its centre
                // passes a limit.
                if (centerPosition.x < m_leftLimitPos.position.x)
                {
                    m_isDelay = true;
                    m_animator.SetTrigger(m_animatorParameterID_Turn);
                    isFaceRight = !isFaceRight;
                    m_scaleSpeed = m_theScale.x = 1;
                    transform.localScale = m_theScale;
                }
            }

        }
    }

    /// <summary>
    /// 【 override Reset 】
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        // The shield stays off after a reset and comes back only through Spawn or SpawnInvisible.
        m_shieldCollider.enabled = false;
        transform.position = m_initialPos;
        // Facing and speed sign return to their initial values, so the patrol starts the same way
        // in each life.
        m_scaleSpeed = m_isInitialFaceRight ? 1 : -1;
        LookToRightSide(m_isInitialFaceRight);
        m_delayTimer = 0;
    }

    /// <summary>
    /// 【 override Spawn】
    /// </summary>
    public override void Spawn()
    {
        base.Spawn();
        m_shieldCollider.enabled = true;
    }

    /// <summary>
    /// The invisible respawn turns the shield back on too.
    /// </summary>
    protected override void SpawnInvisible()
    {
        base.SpawnInvisible();
        m_shieldCollider.enabled = true;
    }

    /// <summary>
    /// 【 override Initialize 】
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        m_scaleSpeed = m_isInitialFaceRight ? 1 : -1;
        // The start position is captured here, so Initialize must run before Reset can place the
        // bee correctly.
        m_initialPos = transform.position;
    }

    /// <summary>
    /// 初始化擊敗此敵人創建紀錄
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        // 創建紀錄: 初始化 擊敗此敵人
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyBee;
    }

    /// <summary>
    /// 檢查成就: 擊敗此敵人
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        // 創建紀錄: 紀錄擊敗過 此敵人
        AchievementHandler.instance.achievementStats.isDefeatEnemyBee = true;
        AchievementHandler.instance.SaveAchievementStats();

        // 檢查成就: 解鎖成就23 擊敗所有種類敵人
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    /// <summary>
    /// 取得弱點可能被增幅的數值 
    /// </summary>
    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // Flame doubles the damage, so 3 becomes 6. Ice and Light are cut to 1, and Soundwave to
        // 0. Every other type passes the damage through unchanged.
        int retDamage = 0;
        retDamage += damage;
        switch (weaponType)
        {
            // 弱點
            case WeaponType.Ice:
                retDamage = 1;
                break;
            case WeaponType.Acid:
                break;
            case WeaponType.Flame:
                retDamage = damage * 2;
                break;
            case WeaponType.Storm:
                break;
            case WeaponType.Thunder:
                break;
            case WeaponType.Earth:
                break;
            case WeaponType.Soundwave:
                retDamage = 0;
                break;
            case WeaponType.Light:
                retDamage = 1;
                break;
            default:
                break;
        }

        return retDamage;
    }
}

using UnityEngine;

/// <summary>
/// This class will have an animtion to attack player
/// </summary>
public class EnemySand : Enemy
{
    /// <summary>
    /// Left position limit of where this enemy could roam around
    /// </summary>
    [SerializeField]
    [Header("Reference Object")]
    private Transform m_limitPosLeft;
    /// <summary>
    /// Right position limit of where this enemy could roam around
    /// </summary>
    [SerializeField]
    private Transform m_limitPosRight;
    /// <summary>
    /// The amount of speed it have when moving
    /// </summary>
    [SerializeField]
    [Header("Extra")]
    private float m_speed = 100;
    /// <summary>
    /// The amount of scale applied to movement and animation speed
    /// </summary>
    private float m_speedScale;
    /// <summary>
    /// Does player in side on enemy range
    /// </summary>
    private bool m_isPlayerInSideOnRange;

    /// <summary>
    /// Called every frame
    /// </summary>
    protected override void Update()
    {
        // Outside its area the body is put to sleep, and no state update runs.
        if (isInArea)
        {
            if (m_isOnceExitScreen)
            {
                if (!isInScreen)
                {
                    m_isOnceExitScreen = false;
                    m_isOnceEnterScreen = true;
                    if (isDead)
                    {
                        // A dead crawler is reset only once it has left the screen.
                        Reset ();
                    }
                }
            }
            else if (m_isOnceEnterScreen && isInScreen)
            {
                m_isOnceEnterScreen = false;
                m_isOnceExitScreen = true;

                // Visibility is only turned on here, on an enabled enemy entering the screen.
                if (!isVisible && isEnable)
                {
                    isVisible = true;
                }
            }

            if (isDead && !isSpawnLineCastToCamera && !isInTransition)
            {
                SpawnInvisible ();
            }

            if (isEnable)
            {
                UpdateState ();
            }
        }
        else if (!m_rigidbody2D.IsSleeping ())
        {
            m_rigidbody2D.Sleep ();
        }
    }
    /// <summary>
    /// Called when behaviour type is none
    /// </summary>
    protected override void OnNoneState()
    {
        // The player counts as in range only when grounded and crossing the line between the two
        // limit points on layer mask 16384.
        if (m_playerMainController.isOnGround)
        {
            m_isPlayerInSideOnRange = Physics2D.Linecast(new Vector2(m_limitPosLeft.position.x, m_limitPosLeft.position.y), new Vector2(m_limitPosRight.position.x, m_limitPosRight.position.y), 1 << Layer.Player);
        }
        else
        {
            m_isPlayerInSideOnRange = false;
        }

        // In range, both speed and animation run 2.3 times faster; e.g. the default 100 becomes
        // 230.
        m_speedScale = m_isPlayerInSideOnRange ? 2.3f : 1f;
        m_animator.speed = m_speedScale;

        // The crawler patrols between the limits and turns around when its center passes one; at
        // the limit it is flipped but velocity is not set that frame.
        if (isFaceRight)
        {
            if (centerPosition.x < m_limitPosRight.position.x)
            {
                m_rigidbody2D.velocity = new Vector2(m_speed * m_speedScale, m_rigidbody2D.velocity.y);
            }
            else
            {
                FlipHorizontal ();
            }
        }
        else
        {
            if (centerPosition.x > m_limitPosLeft.position.x)
            {
                m_rigidbody2D.velocity = new Vector2(-m_speed * m_speedScale, m_rigidbody2D.velocity.y);
            }
            else
            {
                FlipHorizontal ();
            }
        }
    }
    /// <summary>
    /// Initialize this object on it's first appereance
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
    }
    /// <summary>
    /// Reset this object when it's dead, it will repooled back to enemy manager
    /// so it can be spawn again when player arrive the spawn pos of the enemy
    /// </summary>
    public override void Reset()
    {
        base.Reset();
    }
    /// <summary>
    /// Spawn this object on invisible position
    /// </summary>
    protected override void SpawnInvisible()
    {
        base.SpawnInvisible();
    }
    /// <summary>
    /// Initialize the value of m_hasDefeated
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemySand;
    }
    /// <summary>
    /// Check this achievemnet and tell the achievement that we completed thyis sectio
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemySand = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
    /// <summary>
    /// Get total weakness damage based on weapon type the player use
    /// </summary>
    /// <param name="damage">The damage of the projectile send to enemy</param>
    /// <param name="weaponType">The element of the weapon</param>
    /// <returns>Total damage</returns>
    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        int returnValue = 0;
        returnValue += damage;
        switch (weaponType)
        {
            case WeaponType.Ice:
                break;
            case WeaponType.Acid:
                break;
            case WeaponType.Flame:
                returnValue = damage * 2;
                break;
            case WeaponType.Storm:
                break;
            case WeaponType.Thunder:
                break;
            case WeaponType.Earth:
                break;
            case WeaponType.Soundwave:
                break;
            case WeaponType.Light:
                break;
            default:
                break;
        }
        return returnValue;
    }
}

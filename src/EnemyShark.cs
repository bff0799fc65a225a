using UnityEngine;

/// <summary>
/// Usually this enemy work on swiming level, and it needs spawn invisible to spawn back this enemy
/// </summary>
public class EnemyShark : Enemy
{
    /// <summary>
    /// Left position limit of where this enemy could roam around
    /// </summary>
    [SerializeField]
    [Header("Reference Object")]
    private Transform m_leftLimitPos;
    /// <summary>
    /// Right position limit of where this enemy could roam around
    /// </summary>
    [SerializeField]
    private Transform m_rightLimitPos;
    /// <summary>
    /// The amount of speed when swimming
    /// </summary>
    [SerializeField]
    [Header("Additional Attribute")]
    private float m_speed = 100f;
    /// <summary>
    /// Will this enemy on swiming
    /// </summary>
    private bool m_isOnSwiming;
    /// <summary>
    /// The left limit position
    /// </summary>
    private float m_leftLimit;
    /// <summary>
    /// The right limit position
    /// </summary>
    private float m_rightLimit;
    /// <summary>
    /// The cold down timer to attack player
    /// </summary>
    private float m_coldDownTimer;
    /// <summary>
    /// The animator id for attack transition parameter
    /// </summary>
    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");

    /// <summary>
    /// Called when behaviour type is none
    /// </summary>
    protected override void OnNoneState()
    {
        // The shark swims along the quicksand between the limits and leaps when the cooldown is
        // over and the player is ahead within range.
        if (m_isOnSwiming)
        {
            if (isFaceRight)
            {
                // Limits are checked against m_shotPos, not the center, so the front point turns
                // the shark.
                if (m_shotPos.position.x > m_rightLimit)
                {
                    LookToRightSide (false);
                    m_rigidbody2D.velocity = Vector2.zero;
                }
                else
                {
                    m_rigidbody2D.velocity = new Vector2(m_speed, 0);
                }
            }
            else
            {
                if (m_shotPos.position.x < m_leftLimit)
                {
                    LookToRightSide (true);
                    m_rigidbody2D.velocity = Vector2.zero;
                }
                else
                {
                    m_rigidbody2D.velocity = new Vector2(-m_speed, 0);
                }
            }
            // After surfacing the shark must swim 1.5 seconds before the next leap.
            if (m_coldDownTimer < 1.5f)
            {
                m_coldDownTimer += GameDataCenter.deltaTime;
            }
            else
            {
                if (distanceWithTargetByHorizontal < m_detectionRange)
                {
                    if (isFaceRight)
                    {
                        // The leap starts only if the player is on the facing side and still
                        // inside the swim limits.
                        if (m_playerMainController.centerPosition.x < m_rightLimit && isTargetInRightside)
                        {
                            m_animator.SetBool (m_animatorParameterID_Attack, true);
                            // Lifting the shark by 4 before turning on gravity gives the leap a
                            // start above the sand.
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4f);
                            m_rigidbody2D.gravityScale = 1f;
                            m_rigidbody2D.velocity = new Vector2(m_speed, 300);
                            m_isOnSwiming = false;
                        }
                    }
                    else
                    {
                        if (m_playerMainController.centerPosition.x > m_leftLimit && !isTargetInRightside)
                        {
                            m_animator.SetBool (m_animatorParameterID_Attack, true);
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4f);
                            m_rigidbody2D.gravityScale = 1f;
                            m_rigidbody2D.velocity = new Vector2(-m_speed, 300);
                            m_isOnSwiming = false;
                        }
                    }
                }
            }
        }
        else
        {
            // The swim state returns only while falling and after sinking below the spawn height.
            if (m_rigidbody2D.velocity.y < 0)
            {
                if (centerPosition.y < m_spawnPos.y)
                {
                    m_animator.SetBool (m_animatorParameterID_Attack, false);
                    m_rigidbody2D.gravityScale = 0f;
                    m_rigidbody2D.velocity = Vector2.zero;
                    m_isOnSwiming = true;
                    m_coldDownTimer = 0;
                }
            }
        }
    }
    /// <summary>
    /// When this object exit trigger with another collider2D
    /// </summary>
    /// <param name="other">The collider2D we came from</param>
    protected override void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Quicksand"))
        {
            // A splash plays only on leaving the quicksand upward, at the spawn height below the
            // shark.
            if (m_rigidbody2D.velocity.y > 0)
            {
                Vector2 position = new Vector2(centerPosition.x, m_spawnPos.y);
                EffectManager.instance.PlayEffect (EffectType.SandSplash, position);
            }
        }
    }
    /// <summary>
    /// Initialize this object on it's first appereance
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        // The limits are read once here, so moving the limit objects later has no effect.
        m_leftLimit = m_leftLimitPos.position.x;
        m_rightLimit = m_rightLimitPos.position.x;
    }
    /// <summary>
    /// Reset this object when it's dead, it will repooled back to enemy manager
    /// so it can be spawn again when player arrive the spawn pos of the enemy
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_animator.Rebind();
        m_rigidbody2D.velocity = Vector2.zero;
        m_rigidbody2D.gravityScale = 0;
        m_isOnSwiming = true;
        // Starting the cooldown at 1.5 lets a reset shark leap as soon as the player qualifies.
        m_coldDownTimer = 1.5f;
    }
    /// <summary>
    /// Spawn the object on screen
    /// </summary>
    public override void Spawn()
    {
        base.Spawn();
    }
    /// <summary>
    /// Initialize the value of m_hasDefeated
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyShark;
    }
    /// <summary>
    /// Check this achievemnet and tell the achievement that we completed thyis sectio
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyShark = true;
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
                returnValue = damage + 1;
                break;
            case WeaponType.Flame:
                returnValue = damage * 2;
                break;
            case WeaponType.Storm:
                break;
            case WeaponType.Thunder:
                returnValue = damage * 2;
                break;
            case WeaponType.Earth:
                break;
            case WeaponType.Soundwave:
                // Soundwave and Light always deal 1; e.g. a 4 damage shot deals 4 + 1 = 5 with
                // Acid and 8 with Thunder.
                returnValue = 1;
                break;
            case WeaponType.Light:
                returnValue = 1;
                break;
            default:
                break;
        }
        return returnValue;
    }
}

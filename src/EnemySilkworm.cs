using UnityEngine;

/// <summary>
/// You can find this enemy was hanging around ceiling, this enemy will drop straight from the ceiling to attack player,
/// this enemy need stunned to unhang the ceiling
/// </summary>
public class EnemySilkworm : Enemy
{
    /// <summary>
    /// Is this enemy is moving
    /// </summary>
    private bool m_isMove;
    /// <summary>
    /// Is this enemy detected the wall
    /// </summary>
    private bool m_isDetectWall;
    /// <summary>
    /// The move speed
    /// </summary>
    [SerializeField]
    [Header("Extra")]
    private float m_moveSpeed = 100f;
    /// <summary>
    /// The animator id for "Move" parameter
    /// </summary>
    private int m_animatorParameterID_Move = Animator.StringToHash("Move");
    /// <summary>
    /// Called every frame
    /// </summary>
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
                    // Unlike the other enemies, the worm resets on every exit from the screen,
                    // dead or alive, so it hangs again when seen next.
                    Reset();
                }
            }
            else if (m_isOnceEnterScreen && isInScreen)
            {
                m_isOnceEnterScreen = false;
                m_isOnceExitScreen = true;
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
        if (!m_isMove)
        {
            // It drops only when the player is below it, within 160 vertically and within
            // m_detectionRange horizontally; gravity goes on from 0 to 1.
            if (distanceWithTargetByVertical < 160f && distanceWithTargetByHorizontal < m_detectionRange)
            {
                if (m_playerMainController.centerPosition.y < centerPosition.y)
                {
                    LookToTarget ();
                    m_rigidbody2D.gravityScale = 1f;
                    isVisible = true;
                }
            }
            // This ground check runs every frame while hanging; the line spans 12 units across the
            // bottom point on layer mask 256.
            isOnGround = Physics2D.Linecast(new Vector2(m_bottomPos.position.x + 6, m_bottomPos.position.y), new Vector2(m_bottomPos.position.x - 6, m_bottomPos.position.y), 1 << Layer.Ground);
            if (isOnGround)
            {
                // Once m_isMove is true the hanging branch is skipped until Reset clears it.
                m_isMove = true;
                AudioManager.instance.PlaySound (104);
                LookToTarget ();
                m_animator.SetTrigger (m_animatorParameterID_Move);
            }
        }

        if (m_isMove)
        {
            if (isFaceRight)
            {
                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
            }
            else
            {
                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
            }
            // A vertical 6 unit line at the front point on mask 256 finds walls; on a hit the worm
            // turns around.
            m_isDetectWall = Physics2D.Linecast(new Vector2(m_shotPos.position.x, m_shotPos.position.y + 3f), new Vector2(m_shotPos.position.x, m_shotPos.position.y - 3f), 1 << Layer.Ground);
            if (m_isDetectWall)
            {
                LookToRightSide (!isFaceRight);
            }
        }
    }
    /// <summary>
    /// Reset this object when it's dead, it will repooled back to enemy manager
    /// so it can be spawn again when player arrive the spawn pos of the enemy
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_animator.Rebind();
        // Gravity 0 keeps a reset worm hanging until it detects the player again.
        m_rigidbody2D.gravityScale = 0;
        m_isMove = false;
    }
    /// <summary>
    /// Spawn the object on screen
    /// </summary>
    public override void Spawn()
    {
        base.Spawn();
        // The worm stays hidden after spawning until it starts to drop.
        isVisible = false;
    }
    /// <summary>
    /// Initialize the value of m_hasDefeated
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemySilkworm;
    }
    /// <summary>
    /// Check this achievemnet and tell the achievement that we completed thyis sectio
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemySilkworm = true;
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
                // Acid adds 1 and Light doubles; e.g. 3 damage becomes 4 or 6.
                returnValue = damage + 1;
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
                break;
            case WeaponType.Light:
                returnValue = damage * 2;
                break;
            default:
                break;
        }
        return returnValue;
    }
}

using UnityEngine;

/// <summary>
/// Enemy rabbit is the enemy behaviour to attack player, it behaves like an attacking rabbit
/// </summary>
public class EnemyRabbit : Enemy
{
    /// <summary>
    /// The move speed when attacking player
    /// </summary>
    [Header("Extra Attribute")]
    [SerializeField]
    private float m_moveSpeed = 50f;
    /// <summary>
    /// The speed to jump when attacking player
    /// </summary>
    [SerializeField]
    private float m_jumpSpeed = 250f;
    /// <summary>
    /// The total time how long before rabbit decide to attack player
    /// </summary>
    [SerializeField]
    private float m_moveTime = 1f;
    /// <summary>
    /// The movement timer
    /// </summary>
    private float m_moveTimer;
    /// <summary>
    /// The delay timer
    /// </summary>
    private float m_delayTimer;
    /// <summary>
    /// The index of behaviour on attack player movement
    /// </summary>
    private int m_behaviourIndex;
    /// <summary>
    /// The behaviour timer on attack player movement
    /// </summary>
    private float m_behaviourTimer;
    /// <summary>
    /// The scale speed when enemy rabbit changing look to target
    /// </summary>
    private float m_scaleSpeed = 1f;
    /// <summary>
    /// The timer to generate a small snow when enemy rabbit move
    /// </summary>
    private float m_snowMoveSplashTimer;
    /// <summary>
    /// Will this enemy just jump or decided to attack player
    /// </summary>
    private bool m_isOnceMove = true;
    /// <summary>
    /// Will this enemy move or stop
    /// </summary>
    private bool m_isMove = true;
    /// <summary>
    /// Will this enemy delay before move
    /// </summary>
    private bool m_isDelay = true;

    /// <summary>
    /// The animator id for attacking transition parameter
    /// </summary>
    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");

    #region ENEMY METHOD

    /// <summary>
    /// Called when behaviour type is none
    /// </summary>
    protected override void OnNoneState()
    {
        // While delaying the rabbit is held still for half a second, then flips to face the other
        // way and starts a wander of m_moveTime seconds.
        if (m_isDelay)
        {
            m_isMove = false;
            m_rigidbody2D.velocity = Vector2.zero;

            if (m_delayTimer < 0.5f)
            {
                m_delayTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_delayTimer = 0;
                m_isMove = true;
                m_isDelay = false;

                // Each delay flips facing, so with no player in range the rabbit paces back and
                // forth.
                isFaceRight = !isFaceRight;
                if (isFaceRight)
                {
                    // m_scaleSpeed keeps the facing sign (1 or -1) so stage 1 can reuse it through
                    // Mathf.Abs.
                    m_theScale.x = m_scaleSpeed = 1f;
                }
                else
                {
                    m_theScale.x = m_scaleSpeed = -1f;
                }
                transform.localScale = m_theScale;
            }
        }
        else if (m_isMove)
        {
            if (m_moveTimer < m_moveTime)
            {
                m_moveTimer += GameDataCenter.deltaTime;
            }
            else
            {
                // When the wander ends, m_isMove goes false and m_isDelay goes true, so the next
                // frame enters the delay branch again rather than the attack branch.
                m_moveTimer = 0;
                m_isMove = false;
                m_isDelay = true;
            }
        }
        else
        {
            // This branch runs only after detection has cleared both m_isDelay and m_isMove.
            UpdateAttackMovement();
        }

        // This check runs after the state branches every frame, so it overrides any delay or
        // wander set above while the player is in range.
        if (distanceWithTargetByRange < m_detectionRange)
        {
            m_isDelay = m_isMove = false;

            // m_isOnceMove makes the sound and the jump start happen once per attack; stage 3 sets
            // it again after landing.
            if (m_isOnceMove)
            {
                m_isOnceMove = false;

                AudioManager.instance.PlaySound(98);

                // Starting at 1 (not 0) is needed because the switch in UpdateAttackMovement does
                // nothing for index 0.
                m_behaviourIndex = 1;
            }
        }
    }
    /// <summary>
    /// Update attack behaviour, match behaviour index to do
    /// </summary>
    private void UpdateAttackMovement()
    {
        switch (m_behaviourIndex)
        {
            case 1:
                AttackMovementStage1();
                break;
            case 2:
                AttackMovementStage2();
                break;
            case 3:
                AttackMovementStage3();
                break;
        }
    }
    /// <summary>
    /// Attack movement stage 1
    /// </summary>
    private void AttackMovementStage1()
    {
        LookToTarget();
        m_animator.SetBool(m_animatorParameterID_Attack, true);
        if (isTargetInRightside)
        {
            // Horizontal speed is 4.5 times m_moveSpeed, so with the default 50 the leap is 225
            // sideways and 250 upward.
            m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 4.5f, m_jumpSpeed);
            m_scaleSpeed = Mathf.Abs(m_scaleSpeed);
            m_isInitialFaceRight = true;
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 4.5f, m_jumpSpeed);
            m_scaleSpeed = -Mathf.Abs(m_scaleSpeed);
            m_isInitialFaceRight = false;
        }
        EffectManager.instance.PlayEffect(EffectType.SnowSplash, centerPosition);
        // Stage 1 runs for one frame only; the velocity set here is left to physics during stage
        // 2.
        m_behaviourIndex++;
    }
    /// <summary>
    /// Attack movement stage 2
    /// </summary>
    private void AttackMovementStage2()
    {
        // Stage 2 and stage 3 each wait 0.5 seconds, so a full leap lasts about one second before
        // the rabbit stops.
        if (m_behaviourTimer < .5f)
        {
            m_behaviourTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_behaviourTimer = 0;
            m_behaviourIndex++;
        }
    }
    /// <summary>
    /// Attack movement stage 3
    /// </summary>
    private void AttackMovementStage3()
    {
        if (m_behaviourTimer < .5f)
        {
            m_behaviourTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_rigidbody2D.velocity = Vector2.zero;
            m_behaviourTimer = 0;
            // While dead the index stays at 3 and the flags stay cleared; Reset restores them
            // instead.
            if (!isDead)
            {
                m_animator.SetBool(m_animatorParameterID_Attack, false);
                m_isDelay = m_isMove = m_isOnceMove = true;
                m_behaviourIndex = 0;
            }
        }
    }
    /// <summary>
    /// Attach damage when enemy attack player
    /// </summary>
    /// <param name="damage">The amount of damage enemy attack to player</param>
    protected override void AttackPlayer(int damage)
    {
        // isOnBuffer is set before damage, so OnTriggerStay2D skips further hits on following
        // frames while the flag stays set.
        m_playerMainController.isOnHurt = true;
        m_playerMainController.isOnBuffer = true;
        m_playerMainController.ApplyDamage(damage);
    }
    /// <summary>
    /// Initialize this object on it's first appereance
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        m_scaleSpeed = m_isInitialFaceRight ? 1f : -1f;
    }
    /// <summary>
    /// When this object being triggered by another collider2D
    /// </summary>
    /// <param name="other">The object we had touched</param>
    protected override void OnTriggerStay2D(Collider2D other)
    {
        // OnTriggerStay2D fires every physics step during contact, and the isOnBuffer check keeps
        // it from dealing damage each step.
        if (other.CompareTag("Player") && state != EnemyStateType.Freeze && !isDead && !m_playerMainController.isOnBuffer)
        {
            AttackPlayer(m_attackPoint);
        }

        if (other.CompareTag("Snow"))
        {
            // The splash timer only advances while the rabbit moves sideways, spacing run splashes
            // 0.15 seconds apart.
            if (m_rigidbody2D.velocity.x != 0)
            {
                if (m_snowMoveSplashTimer < .15f)
                {
                    m_snowMoveSplashTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_snowMoveSplashTimer = 0;
                    EffectManager.instance.PlayEffect(EffectType.SnowRunSplash, centerPosition);
                }
            }
            else
            {
                // Setting 0.5 when standing still, above the 0.15 threshold, makes the first
                // moving frame on snow spawn a splash at once.
                m_snowMoveSplashTimer = .5f;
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

        // All attack flags and timers must return to their start values so a pooled rabbit starts
        // again in the delay phase.
        m_isDelay = m_isMove = m_isOnceMove = true;
        m_moveTimer = 0;
        m_behaviourTimer = 0;
        m_delayTimer = 0;
        m_behaviourIndex = 0;
        m_animator.Rebind();
        // The facing sign is taken from m_isInitialFaceRight, which the last leap in stage 1 may
        // have changed.
        m_scaleSpeed = m_isInitialFaceRight ? 1f : -1f;
        m_animator.SetBool(m_animatorParameterID_Attack, false);
    }
    /// <summary>
    /// Initialize the value of m_hasDefeated
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyRabbit;
    }
    /// <summary>
    /// Check this achievemnet and tell the achievement that we completed thyis sectio
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyRabbit = true;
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
        // Ice and Acid give fixed damage whatever the input; e.g. a 5 damage Ice shot deals 1,
        // Acid deals 2, Flame deals 10.
        int returnValue = 0;
        returnValue += damage;
        switch (weaponType)
        {
            case WeaponType.Ice:
                returnValue = 1;
                break;
            case WeaponType.Acid:
                returnValue = 2;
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

    #endregion
}

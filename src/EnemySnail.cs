/*
 * Runs a snail enemy through a four-step behaviour index. While on screen it patrols vertically
 * between two marker transforms as a shield that only Thunder and Earth can damage. Once the
 * target is detected more than 16 units below it, it drops the shield, launches toward the target,
 * waits to land, and rolls along the ground. While rolling it turns back after the target has
 * spent half a second on the other side. Reset and Initialize restore the patrol setup, and a
 * Rapid trigger adds splash effects while it moves sideways.
 */
using UnityEngine;

public sealed class EnemySnail : Enemy
{
    [SerializeField]
    [Header("Additional Reference Object")]
    private Transform m_topLimitPos;
    [SerializeField]
    private Transform m_bottomLimitPos;

    [SerializeField]
    [Header("Extra")]
    private float m_moveSpeed = 50f;
    [SerializeField]
    private float m_moveTime = 1f;

    /// <summary>
    /// Counts the 0.5 second pause between vertical patrol legs.
    /// </summary>
    private float m_delayTimer;
    /// <summary>
    /// Patrol phase flags: m_isDelay holds the snail still while the pause is counted, and m_isMove
    /// drives it. Reset sets both true, so a patrol always starts with a pause.
    /// </summary>
    private bool m_isMove = true;
    private bool m_isDelay = true;
    /// <summary>
    /// Direction of the current patrol leg. The end of each pause flips it, so starting from false
    /// the first leg goes up.
    /// </summary>
    private bool m_isFaceUp;
    /// <summary>
    /// Sign of movement, +1 or -1: the vertical direction during the patrol, then set to match the
    /// horizontal launch side in Behaviour1.
    /// </summary>
    private float m_speedScale = 1f;
    
    /// <summary>
    /// 0 patrol, 1 launch, 2 airborne until ground, 3 rolling; the index only increases, and Reset
    /// returns it to 0.
    /// </summary>
    private int m_behaviourIndex;
    private float m_behaviourTimer;
    private float m_splashTimer;

    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");

    protected override void OnTriggerStay2D(Collider2D other)
    {
        base.OnTriggerStay2D(other);

        if (other.CompareTag("Rapid"))
        {
            // Splashes only while moving sideways: the timer climbs by deltaTime and, once it
            // reaches 0.15, plays a splash and restarts at 0.
            if( m_rigidbody2D.velocity.x != 0 )
            {
                if (m_splashTimer < 0.15f) m_splashTimer += GameDataCenter.deltaTime;
                else
                {
                    m_splashTimer = 0f;
                    EffectManager.instance.PlayEffect(EffectType.LandingSplashSmall, centerPosition);
                }
            }
            else
            {
                // 0.5 is already past the 0.15 threshold, so the first frame of sideways movement
                // after standing still splashes at once.
                m_splashTimer = 0.5f;
            }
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
            case 0: Behaviour0(); break;
            case 1: Behaviour1(); break;
            case 2: Behaviour2(); break;
            case 3: Behaviour3(); break;
        }
    }

    private void Behaviour0()
    {
        if (isInScreen)
        {
            // The Shield tag is what makes ApplyDamage reject every weapon but Thunder and Earth.
            tag = "Shield";

            if (m_isDelay)
            {
                m_isMove = false;
                m_rigidbody2D.velocity = Vector2.zero;
                // The pause lasts 0.5. At its end the leg direction flips, and both the y scale
                // and m_speedScale take the new sign, so the sprite mirrors vertically and the
                // velocity below points the same way.
                if (m_delayTimer < 0.5f) m_delayTimer += GameDataCenter.deltaTime;
                else
                {
                    m_delayTimer = 0f;
                    m_isMove = true;
                    m_isDelay = false;
                    m_isFaceUp = !m_isFaceUp;

                    if (m_isFaceUp)
                    {
                        m_theScale.y = m_speedScale = 1f;
                    }
                    else
                    {
                        m_theScale.y = m_speedScale = -1f;
                    }

                    transform.localScale = m_theScale;
                }
            }
            else
            {
                if (m_isMove)
                {
                    // Velocity is reapplied every frame; with m_moveSpeed 50 a face-up leg moves
                    // at (0, 50) and a face-down leg at (0, -50).
                    m_rigidbody2D.velocity = new Vector2(0f, m_moveSpeed * m_speedScale);
                    if (m_isFaceUp)
                    {
                        if (centerPosition.y > m_topLimitPos.position.y)
                        {
                            m_isMove = false;
                            m_isDelay = true;
                        }
                    }
                    else
                    {
                        if (centerPosition.y < m_bottomLimitPos.position.y)
                        {
                            m_isMove = false;
                            m_isDelay = true;
                        }
                    }
                }
            }

            if (isTargetDetect)
            {
                // Launches only when the snail's center is more than 16 units above the target
                // position; both patrol flags are cleared so the patrol stops during the attack.
                if (centerPosition.y > targetPosition.y + 16)
                {
                    m_isDelay = m_isMove = false;
                    AudioManager.instance.PlaySound(SoundType.LaunchSnailProtectiveShell);
                    m_behaviourIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Runs for a single frame: turns the patrolling body into a falling projectile and hands over
    /// to Behaviour2.
    /// </summary>
    private void Behaviour1()
    {
        // Clearing the Shield tag lets every weapon damage the snail from here on.
        tag = "Untagged";
        m_theScale.y = 1f;
        transform.localScale = m_theScale;
        LookToTarget();

        // Zero drag and normal gravity turn the 100 upward kick below into an arc; Reset restores
        // drag 1 and gravity 0 for the patrol.
        m_rigidbody2D.drag = 0f;
        m_rigidbody2D.gravityScale = 1f;
        m_animator.SetBool(m_animatorParameterID_Attack, true);
        if( isTargetInRightside )
        {
            m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 2.5f, 100f);
            // Keeps the magnitude of m_speedScale but gives it the sign of the launch side.
            m_speedScale = Mathf.Abs(m_speedScale);

            isFaceRight = true;
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 2.5f, 100f);
            m_speedScale = -Mathf.Abs(m_speedScale);

            isFaceRight = false;
        }
        
        m_behaviourIndex++;
    }

    private void Behaviour2()
    {
        // Ground test: a 12-unit horizontal line through m_bottomPos, checked against the Ground
        // layer only.
        isOnGround = Physics2D.Linecast(new Vector2(m_bottomPos.position.x + 6f, m_bottomPos.position.y), new Vector2(m_bottomPos.position.x - 6f, m_bottomPos.position.y), 1 << Layer.Ground);

        if (isOnGround)
        {
            // Clears the turn timer so Behaviour3 starts counting from zero.
            m_behaviourTimer = 0f;
            m_behaviourIndex++;
        }
    }

    /// <summary>
    /// Rolls at 2.5 times m_moveSpeed every frame. While the target is on the opposite side the
    /// turn timer grows, and after 0.5 the snail turns, replays the launch sound and hops with a
    /// 100 upward kick.
    /// </summary>
    private void Behaviour3()
    {
        if( isFaceRight )
        {
            if( !isTargetInRightside )
            {
                // The timer is only cleared after a turn, so time spent on the opposite side adds
                // up across separate moments.
                if (m_behaviourTimer < 0.5f)
                {
                    m_behaviourTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_behaviourTimer = 0f;
                    LookToRightSide(false);
                    AudioManager.instance.PlaySound(SoundType.LaunchSnailProtectiveShell);
                    m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 2.5f, 100f);
                }
            }
        }
        else
        {
            if( isTargetInRightside )
            {
                if (m_behaviourTimer < 0.5f)
                {
                    m_behaviourTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_behaviourTimer = 0f;
                    LookToRightSide(true);
                    AudioManager.instance.PlaySound(SoundType.LaunchSnailProtectiveShell);
                    m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 2.5f, 100f);
                }
            }
        }

        // Rewrites only the x velocity and keeps y, so a hop's upward kick and gravity still act.
        // With m_moveSpeed 50 the roll speed is 125 in the facing direction.
        var speed = isFaceRight ? m_moveSpeed : -m_moveSpeed;
        m_rigidbody2D.velocity = new Vector2(speed * 2.5f, m_rigidbody2D.velocity.y);
    }

    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        // While tagged Shield, that is during the on-screen patrol, damage from any weapon but
        // Thunder and Earth is dropped before it reaches the base class.
        if (CompareTag("Shield"))
        {
            if (weapon != WeaponType.Thunder
                && weapon != WeaponType.Earth)
            {
                return;
            }
        }

        base.ApplyDamage(damage, weapon);
    }

    public override void Initialize ()
    {
        base.Initialize ();

        // +1 when initially facing right, -1 otherwise.
        m_speedScale = m_isInitialFaceRight ? 1f : -1f;
    }

    public override void Reset ()
    {
        base.Reset ();

        // Puts the snail back into its patrol setup: untagged until Behaviour0 runs on screen, no
        // gravity, drag 1, pause first, behaviour index 0.
        tag = "Untagged";
        m_isMove = m_isDelay = true;
        m_rigidbody2D.gravityScale = 0f;
        m_rigidbody2D.drag = 1f;

        m_behaviourTimer = m_delayTimer = 0f;
        m_behaviourIndex = 0;

        m_animator.Rebind();
        
        m_speedScale = m_isInitialFaceRight ? 1f : -1f;
        isFaceRight = m_isInitialFaceRight;
        // The x scale keeps its size but takes the sign of the initial facing, and m_theScale is
        // kept in step so later y flips start from it.
        if( m_isInitialFaceRight ) m_theScale = transform.localScale = new Vector2( Mathf.Abs(transform.localScale.x), transform.localScale.y );
        else m_theScale = transform.localScale = new Vector2( -Mathf.Abs(transform.localScale.x), transform.localScale.y );
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemySnail;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        // Marks the snail as defeated, saves the stats, then runs the all-enemy-types achievement
        // check.
        AchievementHandler.instance.achievementStats.isDefeatEnemySnail = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    /// <summary>
    /// Thunder and Earth double the damage, so 3 becomes 6; every other weapon returns it
    /// unchanged.
    /// </summary>
    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        int weaknessDamage = 0;
        weaknessDamage += damage;
        switch (weaponType)
        {
            case WeaponType.Ice: break;
            case WeaponType.Acid: break;
            case WeaponType.Flame: break;
            case WeaponType.Storm: break;
            case WeaponType.Thunder: weaknessDamage = damage * 2; break;
            case WeaponType.Earth: weaknessDamage = damage * 2; break;
            case WeaponType.Soundwave: break;
            case WeaponType.Light: break;
            default: break;
        }

        return weaknessDamage;
    }
}

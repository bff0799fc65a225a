/*
 * Runs one boss enemy as a frame-by-frame state machine on top of the Boss base class. Each frame
 * Update feeds the animator and, while enabled, UpdateState runs the current state delegate. In
 * the normal state, OnNoneState runs CurrentBehaviour, one of the Behaviour methods. Each
 * behaviour steps a phase counter (m_behaviourStateIndex) until it raises m_isInAwait, and
 * AwaitToNextBehaviour then waits for the animator to reach "Stand", installs the next entry of
 * m_behaviourList and advances the index cyclically. Attacks reuse bullet pools built once in
 * Initialize, several moves switch to a stronger variant once life is below 14, and ApplyDamage
 * can cut Move or Shot short with a hurt pause that returns through the same await path.
 */
using UnityEngine;

/// <summary>
/// Timers, flags, status effects, the behaviour list and the Behaviour delegates are inherited from
/// Boss; this class supplies the behaviour bodies, damage handling and bullet pools.
/// </summary>
public class BossBabusa : Boss
{
    /// <summary>
    /// Scene markers assigned in the Inspector; the properties below read each marker's world
    /// position as a Vector2, dropping z, at the moment they are read.
    /// </summary>
    [Header("Room Reference Object")]
    [SerializeField]
    private Transform m_runDustPos;
    [SerializeField]
    [Header("Room Reference Object")]
    private Transform m_roomLeftPos;
    [SerializeField]
    private Transform m_roomCenterPos;

    [SerializeField]
    private Transform m_roomRightPos;

    private Vector2 runDustPosition
    {
        get
        {
            return m_runDustPos.position;
        }
    }

    /// <summary>
    /// BehaviourAttack compares the boss's x against the left and right markers to choose which
    /// wall to leap toward.
    /// </summary>
    private Vector2 roomLeftPosition
    {
        get
        {
            return m_roomLeftPos.position;
        }
    }

    private Vector2 roomRightPosition
    {
        get
        {
            return m_roomRightPos.position;
        }
    }

    private Vector2 roomCenterPosition
    {
        get
        {
            return m_roomCenterPos.position;
        }
    }

    /// <summary>
    /// Bullet pools of m_bulletAmount entries, filled in Initialize and null before it, so no
    /// firing behaviour may run until Initialize has been called.
    /// </summary>
    private EnemyBullet[] m_enemybulletAirList;
    private EnemyBullet[] m_enemybulletLittleList;
    private EnemyBullet[] m_enemybulletBigList;

    /// <summary>
    /// Fetched from the animator's GameObject in Initialize; its events call back into this boss
    /// during the intro.
    /// </summary>
    private AnimatorHandler m_animatorHandler;

    /// <summary>
    /// Speeds are Rigidbody2D velocities in world units per second; m_moveSpeed and m_dashSpeed set
    /// horizontal speed, m_jumpSpeed the upward launch speed of BehaviourJump.
    /// </summary>
    [Header("Boss Attribute")]
    [SerializeField]
    private float m_moveSpeed = 130.0f;
    [SerializeField]
    private float m_jumpSpeed = 300.0f;
    [SerializeField]
    private float m_dashSpeed = 300.0f;
    [SerializeField]
    private float m_moveTime = 1.5f;
    /// <summary>
    /// Seconds of scaled time between shots in BehaviourShot; at 0.5 the three little bullets leave
    /// at 0, 0.5 and 1.0 seconds into the behaviour.
    /// </summary>
    [SerializeField]
    private float m_shotRate = 0.5f;
    /// <summary>
    /// Target markers for the air bullets, read by index alongside m_enemybulletAirList, so it
    /// needs at least m_bulletAmount entries.
    /// </summary>
    [SerializeField]
    private Transform[] m_airBulletPosList = new Transform[5];
    /// <summary>
    /// Length of all three pools; BehaviourShot reads little indices 0 to 2 and big index 3, so
    /// this must stay at least 4.
    /// </summary>
    private int m_bulletAmount = 5;

    /// <summary>
    /// Lets the die trigger fire only on the first frame isDead is seen; Initialize sets it back to
    /// true.
    /// </summary>
    private bool m_isOncePlayDieAnimation = true;

    /// <summary>
    /// Hashed once here so each animator call uses the integer ID instead of hashing the string
    /// again.
    /// </summary>
    private readonly int m_animatorParameterID_Ground = Animator.StringToHash("Ground");
    private readonly int m_animatorParameterID_Landing = Animator.StringToHash("Landing");
    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    private readonly int m_animatorParameterID_Slide = Animator.StringToHash("Slide");
    private readonly int m_animatorParameterID_Hurt = Animator.StringToHash("Hurt");
    private readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");
    private readonly int m_animatorParameterID_Dash = Animator.StringToHash("Dash");
    private readonly int m_animatorParameterID_ShotAir = Animator.StringToHash("ShotAir");
    private readonly int m_animatorParameterID_Shot1 = Animator.StringToHash("Shot1");
    private readonly int m_animatorParameterID_Shot2 = Animator.StringToHash("Shot2");

    /// <summary>
    /// Layer-0 state name that AwaitToNextBehaviour waits for before starting the next behaviour.
    /// </summary>
    private readonly string m_animatorStateName_Stand = "Stand";

    protected override void Update()
    {
        // Ground is fed every frame, even after Destroy turns isEnable off.
        m_animator.SetBool(m_animatorParameterID_Ground, isOnGround);

        if (isDead && m_isOncePlayDieAnimation)
        {
            m_isOncePlayDieAnimation = false;
            // m_animatorParameterID_Die is not declared here; it comes from the base class.
            m_animator.SetTrigger(m_animatorParameterID_Die);
		}

        // With isEnable false no state, timer or behaviour advances, though the animator lines
        // above still run.
        if (isEnable)
        {
            UpdateState();
        }
    }

    protected override void UpdateState()
    {
        // Target and buffer are refreshed before the state delegate, so the running behaviour acts
        // on this frame's values.
        UpdateTarget();
        UpdateBuffer();
        CurrentState.Invoke();
    }

    protected override void OnNoneState()
    {
        // The hurt overlay sprite is visible only while the post-hit buffer set by ApplyDamage is
        // active.
        m_hurtSpriteRenderer.enabled = isBuffer;
        CurrentBehaviour.Invoke();
    }

    /// <summary>
    /// Called every frame by whichever behaviour is not in its active phases; it either counts down
    /// a hurt pause or, once the animator is standing, switches CurrentBehaviour to the requested
    /// type and resets the phase bookkeeping.
    /// </summary>
    protected override void AwaitToNextBehaviour(Behaviour type)
    {
        // A hurt pause blocks any selection; it counts unscaled deltaTime, unlike the behaviour
        // timers, so m_actionTimeScale does not change its length.
        if (m_isOnHurt)
        {
            if (m_behaviourTimer < m_hurtTime)
            {
                m_behaviourTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_behaviourTimer = 0.0f;
                m_rigidbody2D.velocity = Vector2.zero;
                // Rebind returns the animator to its default state and parameters, dropping Move,
                // Slide, Shot and other bools the interrupted behaviour left set.
                m_animator.Rebind();
                m_isOnHurt = false;
            }

            // Returns even on the frame the pause ends, so the earliest a new behaviour is picked
            // is the following frame.
            return;
        }

        if (m_isInAwait)
        {
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

            // Until layer 0 is in Stand nothing changes, and the waiting behaviour calls this
            // again next frame.
            if (m_animatorStateInfo.IsName(m_animatorStateName_Stand))
            {
                switch (type)
                {
                    case Behaviour.Move:
                        CurrentBehaviour = BehaviourMove;
                        break;

                    case Behaviour.Jump:
                        CurrentBehaviour = BehaviourJump;
                        break;

                    case Behaviour.Attack:
                        CurrentBehaviour = BehaviourAttack;
                        break;

                    case Behaviour.Shot:
                        CurrentBehaviour = BehaviourShot;
                        break;

                    case Behaviour.Skill:
                        CurrentBehaviour = BehaviourSkill;
                        break;

                    // Any type without a case falls back to the idle behaviour.
                    default:
                        CurrentBehaviour = BehaviourNone;
                        break;
                }

                // Set to 1 when the target is on the right and -1 otherwise, at the moment the
                // behaviour starts.
                m_speedScale = isTargetInRightside ? 1 : -1;
                m_behaviourTimer = 0.0f;
                // Every new behaviour begins at phase 0 with a zeroed timer and a fresh one-shot
                // flag.
                m_behaviourStateIndex = 0;
                m_isInAwait = false;
                m_isInBehaviour = true;
                m_isOnceBehaviour = true;
                // The index moves past the entry just chosen, so later await calls already name
                // the following entry; with a list of 4 entries, index 3 becomes 4 and wraps to 0.
                m_behaviourIndex++;

                if (m_behaviourIndex == m_behaviourList.Length)
                {
                    m_behaviourIndex = 0;
                }
            }
        }
    }

    /// <summary>
    /// Idles for m_idleTime of scaled time, stops the body, then hands over to the await path.
    /// </summary>
    protected override void BehaviourNone()
    {
        if (m_isInBehaviour)
        {
            if (m_behaviourTimer < m_idleTime)
            {
                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
            }
            else
            {
                m_behaviourTimer = 0.0f;
                m_rigidbody2D.velocity = Vector2.zero;
                m_isInBehaviour = false;
                m_isInAwait = true;
            }
        }
        else
        {
            // Outside its active phase the behaviour only polls for the next one, which
            // m_behaviourIndex already names.
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Runs toward the target until something is hit in front, then returns to await; the run has
    /// no time limit.
    /// </summary>
    protected override void BehaviourMove()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    // Phase 0 waits for ground contact, so a run never starts in mid-air.
                    if (isOnGround)
                    {
                        // start moving state
                        LookToTarget();

                        // With life 13 the boss slides at m_dashSpeed (300 by default); with 14 or
                        // more it walks at m_moveSpeed (130), the sign taken from the facing set
                        // by LookToTarget.
                        if (life < 14)
                        {
                            m_animator.SetBool(m_animatorParameterID_Slide, true);
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_dashSpeed, m_rigidbody2D.velocity.y);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_dashSpeed, m_rigidbody2D.velocity.y);
                            }
                        }
                        else
                        {
                            m_animator.SetBool(m_animatorParameterID_Move, true);
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                        }
                        
                        m_behaviourStateIndex++;
                    }
                    break;

                case 1:
                    // Only isHitFrontGround ends the run.
                    if (isHitFrontGround)
                    {
                        // end moving state
                        // start to idle
                        m_rigidbody2D.velocity = Vector2.zero;
                        // Both bools are cleared because either one may have been set in phase 0.
                        m_animator.SetBool(m_animatorParameterID_Move, false);
                        m_animator.SetBool(m_animatorParameterID_Slide, false);
                        m_behaviourStateIndex++;
                    }
                    break;

                // Phase 2 leaves the behaviour without advancing the index, so phases 3 to 5 are
                // never reached here.
                case 2:
                    // start to idle
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                case 3:
                    // none
                    break;

                case 4:
                    // none
                    break;

                case 5:
                    // none
                    break;

                default:
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Jumps toward the facing side, dashes, then lands; below 14 life the dash starts at the top
    /// of the arc, otherwise on landing.
    /// </summary>
    protected override void BehaviourJump()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    if (isOnGround)
                    {
                        // start jumping to upside state
                        LookToTarget();
                        m_animator.SetBool(m_animatorParameterID_Jump, true);

                        // The body is raised 4 units before the launch velocity is applied,
                        // placing it above the floor that phase 1's isOnGround check watches for.
                        transform.position = new Vector2(transform.position.x, transform.position.y + 4.0f);
                        m_rigidbody2D.velocity = new Vector2(0.0f, 300.0f);
                        // Launch velocity is 100 units per second horizontally toward the facing
                        // side and m_jumpSpeed upward.
                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(100.0f, m_jumpSpeed);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-100.0f, m_jumpSpeed);
                        }

                        
                        m_behaviourStateIndex++;
                    }
                    break;

                case 1:
                    // Below 14 life, once vertical velocity turns negative gravity is switched
                    // off, so the boss keeps its current downward speed and glides at a fixed
                    // slope with horizontal speed m_dashSpeed.
                    if (life < 14)
                    {
                        if (m_rigidbody2D.velocity.y < 0.0f)
                        {
                            AudioManager.instance.PlaySound(SoundType.BOSS_BabusaDash);
                            m_animator.SetBool(m_animatorParameterID_Dash, true);
                            m_rigidbody2D.gravityScale = 0.0f;
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_dashSpeed, m_rigidbody2D.velocity.y);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_dashSpeed, m_rigidbody2D.velocity.y);
                            }

                           
                            m_behaviourStateIndex++;
                            // Breaking here skips the ground check below for this frame.
                            break;
                        }
                    }

                    // With 14 or more life the dash begins on landing and runs along the ground.
                    if (isOnGround)
                    {
                        AudioManager.instance.PlaySound(SoundType.BOSS_BabusaDash);
                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_Dash, true);
                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(m_dashSpeed, m_rigidbody2D.velocity.y);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-m_dashSpeed, m_rigidbody2D.velocity.y);
                        }


                        m_behaviourStateIndex++;
                    }
                    break;

                case 2:
                    // Phase 2 ends on a front hit or after 1 second of scaled time, whichever
                    // comes first; both paths restore gravityScale to 1, but only the front-hit
                    // path clears Dash, leaving the timeout path to clear it in phase 3.
                    if (isHitFrontGround)
                    {
                        // start falling state
                        m_behaviourTimer = 0.0f;
                        m_animator.SetBool(m_animatorParameterID_Dash, false);
                        m_rigidbody2D.gravityScale = 1.0f;
                        m_behaviourStateIndex++;
                    }
                    else
                    {
                        if (m_behaviourTimer < 1.0f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;
                            m_rigidbody2D.gravityScale = 1.0f;
                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 3:
                    // on ground
                    if (isOnGround)
                    {
                        AudioManager.instance.PlaySound(SoundType.DEV_ShipHitGround);
                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_Dash, false);
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_behaviourStateIndex++;
                    }
                    break;

                // Phase 4 leaves the behaviour without advancing, so phase 5 is never reached.
                case 4:
                    // start to idle
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                case 5:
                    // none
                    break;

                default:
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Leaps toward the farther wall, drops air bullets at the top of the arc, lands and holds for
    /// one second before returning to await.
    /// </summary>
    protected override void BehaviourAttack()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    if (isOnGround)
                    {
                        LookToTarget();

                        bool isLeft;
                        // With boss x 10, left wall 0 and right wall 30, distanceLeft 10 is less
                        // than 20, so isLeft is false and the boss jumps right; equal distances
                        // choose left.
                        float distanceLeft = Mathf.Abs(centerPosition.x - roomLeftPosition.x);
                        float distanceRight = Mathf.Abs(centerPosition.x - roomRightPosition.x);
                        if (distanceLeft < distanceRight)
                        {
                            isLeft = false;
                        }
                        else
                        {
                            isLeft = true;
                        }

                        m_animator.SetBool(m_animatorParameterID_Jump, true);

                        // As in BehaviourJump, the body is lifted 4 units before launch.
                        transform.position = new Vector2(transform.position.x, transform.position.y + 4.0f);

                        float distance;
                        if (isLeft)
                        {
                            distance = Mathf.Abs(centerPosition.x - roomLeftPosition.x);
                            // Horizontal speed equals the distance itself, so a distance of 20
                            // gives 20 units per second, paired with a fixed 500 upward.
                            m_rigidbody2D.velocity = new Vector2(-distance, 500.0f);
                        }
                        else
                        {
                            distance = Mathf.Abs(centerPosition.x - roomRightPosition.x);
                            m_rigidbody2D.velocity = new Vector2(distance, 500.0f);
                        }

                        // start to jump state
                        m_behaviourStateIndex++;
                    }
                    break;

                case 1:
                    // Bullets are released once, on the first frame vertical velocity turns
                    // negative.
                    if (m_rigidbody2D.velocity.y < 0.0f)
                    {
                        m_animator.SetBool(m_animatorParameterID_ShotAir, true);

                        // Below 14 life every air bullet fires; otherwise the loop skips the first
                        // and last, firing indices 1 to 3 with the default five.
                        if (life < 14)
                        {
                            for (int i = 0; i < m_enemybulletAirList.Length; i++)
                            {
                                // Deactivating then reactivating restarts a pooled bullet even if
                                // it is still in flight, running its OnDisable and OnEnable.
                                m_enemybulletAirList[i].gameObject.SetActive(false);
                                m_enemybulletAirList[i].gameObject.SetActive(true);
                                m_enemybulletAirList[i].transform.position = bottomPosition;
                                // Each bullet's horizontal value is 2.5 times the offset from the
                                // boss's bottom to its marker: bottom x 100 and marker x 80 give
                                // 20, so SetBullet receives 50 and -16.
                                float distanceX = bottomPosition.x - m_airBulletPosList[i].position.x;
                                m_enemybulletAirList[i].SetBullet(distanceX * 2.5f, -16.0f);
                            }
                        }
                        else
                        {
                            for (int i = 1; i < m_enemybulletAirList.Length - 1; i++)
                            {
                                m_enemybulletAirList[i].gameObject.SetActive(false);
                                m_enemybulletAirList[i].gameObject.SetActive(true);
                                m_enemybulletAirList[i].transform.position = bottomPosition;
                                float distanceX = bottomPosition.x - m_airBulletPosList[i].position.x;
                                m_enemybulletAirList[i].SetBullet(distanceX * 2.5f, -16.0f);
                            }
                        }

                        

                        m_behaviourStateIndex++;
                    }
                    break;

                case 2:
                    if (isOnGround)
                    {
                        // end jump attack state
                        m_animator.SetBool(m_animatorParameterID_Landing, true);
                        m_rigidbody2D.velocity = Vector2.zero;
                        // Landing stays set through phase 3's 1-second hold and is cleared with
                        // the other bools when it ends.
                        m_behaviourStateIndex = 3;
                    }
                    break;

                case 3:
                    if (m_behaviourTimer < 1.0f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_ShotAir, false);
                        m_animator.SetBool(m_animatorParameterID_Landing, false);
                        m_behaviourTimer = 0.0f;
                        m_behaviourStateIndex = 4;
                    }
                    break;

                case 4:
                    // start to idle
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                case 5:
                    // none
                    break;

                default:
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Fires three little bullets spaced by m_shotRate, adds one big bullet when life is below 14,
    /// then holds 1.5 seconds before returning to await.
    /// </summary>
    protected override void BehaviourShot()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    if (isOnGround)
                    {
                        LookToTarget();
                        m_animator.SetBool(m_animatorParameterID_Shot2, true);

                        m_enemybulletLittleList[0].gameObject.SetActive(false);
                        m_enemybulletLittleList[0].gameObject.SetActive(true);
                        m_enemybulletLittleList[0].transform.position = shotPosition;
                        // The first shot passes speed 280 with no third argument; the next two
                        // pass 30 and -30 as a third argument.
                        m_enemybulletLittleList[0].SetBullet(isFaceRight, 280.0f);

                        AudioManager.instance.PlaySound(SoundType.BOSS_BabusaShot);

                        m_behaviourStateIndex++;
                    }
                    break;

                case 1:
                    // start to shot state
                    if (m_behaviourTimer < m_shotRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0.0f;

                        m_animator.SetBool(m_animatorParameterID_Shot1, true);
                        m_animator.SetBool(m_animatorParameterID_Shot2, false);
                        // Velocity is zeroed on every shot so the boss stays put while firing.
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_enemybulletLittleList[1].gameObject.SetActive(false);
                        m_enemybulletLittleList[1].gameObject.SetActive(true);
                        m_enemybulletLittleList[1].transform.position = shotPosition;
                        m_enemybulletLittleList[1].SetBullet(isFaceRight, 280.0f, 30.0f);

                        AudioManager.instance.PlaySound(SoundType.BOSS_BabusaShot);

                        m_behaviourStateIndex++;
                    }
                    break;

                case 2:
                    // start to shot state
                    if (m_behaviourTimer < m_shotRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0.0f;

                        m_animator.SetBool(m_animatorParameterID_Shot1, false);
                        m_animator.SetBool(m_animatorParameterID_Shot2, true);
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_enemybulletLittleList[2].gameObject.SetActive(false);
                        m_enemybulletLittleList[2].gameObject.SetActive(true);
                        m_enemybulletLittleList[2].transform.position = shotPosition;
                        m_enemybulletLittleList[2].SetBullet(isFaceRight, 280.0f, -30.0f);

                        AudioManager.instance.PlaySound(SoundType.BOSS_BabusaShot);

                        m_behaviourStateIndex++;

                        // The increment above is overwritten: below 14 life phase 3 fires the big
                        // bullet, otherwise the behaviour jumps straight to phase 4's closing
                        // hold.
                        if (life < 14)
                        {
                            m_behaviourStateIndex = 3;
                        }
                        else
                        {
                            m_behaviourStateIndex = 4;
                        }
                    }
                    break;

                case 3:
                    if (m_behaviourTimer < m_shotRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0.0f;

                        m_animator.SetBool(m_animatorParameterID_Shot1, true);
                        m_animator.SetBool(m_animatorParameterID_Shot2, false);
                        m_rigidbody2D.velocity = Vector2.zero;

                        // Only index 3 of the big pool is ever fired.
                        m_enemybulletBigList[3].gameObject.SetActive(false);
                        m_enemybulletBigList[3].gameObject.SetActive(true);
                        m_enemybulletBigList[3].transform.position = shotPosition;
                        m_enemybulletBigList[3].SetBullet(isFaceRight, 280.0f);

                        AudioManager.instance.PlaySound(SoundType.BOSS_BabusaShot);

                        m_behaviourStateIndex++;
                    }
                    break;

                case 4:
                    // start to idle
                    if (m_behaviourTimer < 1.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0.0f;
                        m_animator.SetBool(m_animatorParameterID_Shot1, false);
                        m_animator.SetBool(m_animatorParameterID_Shot2, false);
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_behaviourStateIndex++;
                    }
                    break;

                case 5:
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                default:
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Every phase of this behaviour is empty; only the await branch below does any work.
    /// </summary>
    protected override void BehaviourSkill()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    break;

                case 1:
                    break;

                case 2:
                    break;

                case 3:
                    break;

                case 4:
                    break;

                case 5:
                    break;

                default:
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Applies a hit only while alive: works out the damage, subtracts it unless the buffer is
    /// active, handles death or a status effect per weapon, checks the all-force achievement, and
    /// lets a Light hit interrupt Move or Shot.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        if (!isDead)
        {
            if (weapon == WeaponType.Stand)
            {
                // Stand hits are clamped, so 5 becomes 2 and 0 becomes 1; every other weapon
                // ignores the passed damage and uses CalculateDamage instead.
                damage = Mathf.Clamp(damage, 1, 2);
            }
            else
            {
                damage = CalculateDamage(weapon);
            }

            // While the buffer is active a hit deals nothing, yet the achievement check and the
            // Light interrupt below still run.
            if (!isBuffer)
            {
                life -= damage;
                ShowDamageNumberEffect(damage);

                // Life is floored at 1 instead of reaching 0: a hit taking 3 to -2 stores 1 and
                // marks the boss dead.
                if (life <= 1)
                {
                    life = 1;
                    isDead = true;

                    CheckAchievement_HasDefeated();
                }
                else
                {
                    isDead = false;
                    StartCoroutine(HitEffectCoroutine());
                }

                // Each landed hit restarts the buffer timer.
                isBuffer = true;
                m_bufferTimer = 0.0f;

                // Every branch flags its weapon and plays the same hit sound, and a killing hit
                // calls Destroy from inside the switch; Ice, Flame and Thunder also start freeze,
                // burn or palsy, but only when their duration is positive and no other state is
                // running.
                switch (weapon)
                {
                    case WeaponType.Ice:
                        m_isDamagedByIceForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            Destroy();
                        }
                        else if (m_freezeTime > 0.0f && state == EnemyStateType.None)
                        {
                            StartFreezeState();
                        }
                        break;

                    case WeaponType.Acid:
                        m_isDamagedByAcidForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            Destroy();
                        }

                        break;

                    case WeaponType.Flame:
                        m_isDamagedByFlameForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            Destroy();
                        }
                        else if (m_burnTime > 0.0f && state == EnemyStateType.None)
                        {
                            StartBurnState();
                        }

                        break;

                    case WeaponType.Storm:
                        m_isDamagedByStormForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            Destroy();
                        }

                        break;

                    case WeaponType.Thunder:
                        m_isDamagedByThunderForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            Destroy();
                        }
                        else if (m_palsyTime > 0.0f && state == EnemyStateType.None)
                        {
                            StartPalsyState();
                        }

                        break;

                    case WeaponType.Earth:
                        m_isDamagedByEarthForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            Destroy();
                        }

                        break;

                    case WeaponType.Soundwave:
                        m_isDamagedBySoundwaveForce = true;
                        // Soundwave is the only weapon that also clears
                        // m_wasNotDamagedByWeaknessForce.
                        m_wasNotDamagedByWeaknessForce = false;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            Destroy();
                        }

                        break;

                    case WeaponType.Light:
                        m_isDamagedByLightForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            Destroy();
                        }

                        break;

                    default:
                        m_isDamagedByStandForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            Destroy();
                        }

                        break;
                }
            }

            CheckAchievement_AttackBossWithUseAllForce();

            // A Light hit knocks the boss back only during Shot or Move; other behaviours keep
            // running untouched.
            if (!isDead && weapon == WeaponType.Light)
            {
                if ((CurrentBehaviour == BehaviourShot
                    || CurrentBehaviour == BehaviourMove))
                {
                    LookToTarget();
                    m_animator.SetTrigger(m_animatorParameterID_Hurt);
                    if (isFaceRight)
                    {
                        // Knockback is 30 units per second opposite to the facing that
                        // LookToTarget just set.
                        m_rigidbody2D.velocity = new Vector2(-30.0f, 0.0f);

                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(30.0f, 0.0f);
                    }

                    // The interrupted behaviour is abandoned: the flags move straight to await
                    // with m_isOnHurt set, and the immediate call starts the hurt timer this
                    // frame; after m_hurtTime the next list entry is chosen, not the interrupted
                    // one.
                    m_behaviourTimer = 0.0f;
                    m_isOnHurt = true;
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
                }
            }
        }
    }

    /// <summary>
    /// Adds the ice-break effect at the boss's center and its sound after the base ends the freeze.
    /// </summary>
    protected override void EndFreezeState()
    {
        base.EndFreezeState();

        EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }

    /// <summary>
    /// Disables rather than removes the boss: ends any active burn, palsy or freeze through their
    /// End methods, returns to the none state, clears lock and buffer, restores the initial tag and
    /// freeze time, zeroes the status timers, turns off the collider and isEnable, and marks the
    /// boss dead; Update keeps running, so the die trigger can still fire once.
    /// </summary>
    protected override void Destroy()
    {
        m_rigidbody2D.velocity = Vector2.zero;
        StopCoroutine(HitEffectCoroutine());

        if (m_isOnBurn)
        {
            EndBurnState();
        }

        if (m_isOnPalsy)
        {
            EndPalsyState();
        }

        if (m_isOnFreeze)
        {
            // Ending a freeze here also plays the ice-break effect and sound from the
            // EndFreezeState override.
            EndFreezeState();
        }

        CurrentState = OnNoneState;
        state = EnemyStateType.None;
        isLocked = false;
        isBuffer = false;
        tag = m_initialTag;
        m_palsyTimer = m_freezeTimer = m_burnTimer = 0.0f;
        isEnable = false;
        m_collider2D.enabled = false;
        // The sprite renderer is switched back on in case a status effect left it hidden.
        m_spriteRenderer.enabled = true;
        m_freezeTime = m_initialFreezeTime;
        isDead = true;
        m_animator.StopPlayback();
    }

    /// <summary>
    /// Adds nothing to the base reset; m_isOncePlayDieAnimation is restored in Initialize, not
    /// here.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
    }
    /// <summary>
    /// Sets up the die flag, the animator event hooks and the three bullet pools; each call adds
    /// the handlers again with += and instantiates new pools, so calling it twice would run each
    /// handler twice.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        m_isOncePlayDieAnimation = true;
        m_animatorHandler = m_animator.GetComponent<AnimatorHandler>();
        // AnimatorHandler relays animator events; event A starts the base life fill and event E
        // plays the intro effect.
        m_animatorHandler.EventMethodA += _StartAddBossLife;
        m_animatorHandler.EventMethodE += _PlayIntroEffectAndVibrate;
        m_enemybulletAirList = new EnemyBullet[m_bulletAmount];
        m_enemybulletLittleList = new EnemyBullet[m_bulletAmount];
        m_enemybulletBigList = new EnemyBullet[m_bulletAmount];
        // Each pool is instantiated from a Resources prefab, parented to the boss's parent rather
        // than the boss so shots do not move with it, parked at the origin and left inactive until
        // fired.
        GameObject prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletBabusaAir") as GameObject;
        GameObject go;
        for (int i = 0; i < m_bulletAmount; i++)
        {
            go = Instantiate(prefab) as GameObject;
            m_enemybulletAirList[i] = go.GetComponent<EnemyBullet>();
            m_enemybulletAirList[i].transform.parent = transform.parent;
            m_enemybulletAirList[i].transform.position = Vector2.zero;
            m_enemybulletAirList[i].gameObject.SetActive(false);
        }

        prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletBabusaLittle") as GameObject;
        for (int i = 0; i < m_bulletAmount; i++)
        {
            go = Instantiate(prefab) as GameObject;
            m_enemybulletLittleList[i] = go.GetComponent<EnemyBullet>();
            m_enemybulletLittleList[i].transform.parent = transform.parent;
            m_enemybulletLittleList[i].transform.position = Vector2.zero;
            m_enemybulletLittleList[i].gameObject.SetActive(false);
        }
        prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletBabusaBig") as GameObject;
        for (int i = 0; i < m_bulletAmount; i++)
        {
            go = Instantiate(prefab) as GameObject;
            m_enemybulletBigList[i] = go.GetComponent<EnemyBullet>();
            m_enemybulletBigList[i].transform.parent = transform.parent;
            m_enemybulletBigList[i].transform.position = Vector2.zero;
            m_enemybulletBigList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs on animator event E: landing dust 2 units above the bottom marker, a one-shot
    /// controller vibration and a vertical camera shake.
    /// </summary>
    private void _PlayIntroEffectAndVibrate()
    {
        EffectManager.instance.PlayEffect(EffectType.LandingDust, new Vector2(m_bottomPos.position.x, m_bottomPos.position.y + 2.0f));
        VibrationController.instance.SetVibrationOneShot(0.5f, 0.5f);
        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 4.0f, true, 8.0f, 0.1f);
    }

    /// <summary>
    /// Reports this boss's defeat achievement; ApplyDamage calls it on the killing hit, before
    /// Destroy runs.
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.HandleAchievement_11_DefeatBabusa();
    }
}

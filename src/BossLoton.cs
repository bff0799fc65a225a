/*
 * Runs a boss enemy as a per-frame state machine. Update calls UpdateState while the boss is
 * enabled; UpdateState refreshes the animator, target and damage buffer, then runs CurrentState.
 * OnNoneState runs the CurrentBehaviour delegate, which points at one Behaviour method at a time.
 * Each behaviour steps m_behaviourStateIndex through numbered phases timed by m_behaviourTimer,
 * then sets m_isInAwait so AwaitToNextBehaviour picks the next entry of m_behaviourList once the
 * animator is back in Stand. Jump, Shot and Skill follow other sequences once life falls below 14.
 * One light clone and two bullets, made in Initialize, are reused by toggling them active, and a
 * coroutine fades a full-screen flash sprite.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Fills in the base Boss hooks for this boss: behaviour methods, damage handling, reset and
/// initialisation.
/// </summary>
public class BossLoton : Boss {
   
    [SerializeField]
    private float m_blindTime;

    /// <summary>
    /// The top-left and top-right x values are the two wall positions where the boss and its clone
    /// perch. The top-left y is the height at which a jump turns into a climb. The climb y is the
    /// height they slide down to. The bottom x splits the room into halves for the ClimbLook
    /// animation.
    /// </summary>
    [Header ("Room Reference Position")]
    [SerializeField]
    private Transform m_roomTopLeftPos;
    [SerializeField]
    private Transform m_roomTopRightPos;
    [SerializeField]
    private Transform m_roomTopClimbPos;
    [SerializeField]
    private Transform m_roomBottomPos;

    [Header("Flash Screen Reference")]
    [SerializeField]
    private SpriteRenderer m_screenFlashSpriteRenderer;

    [Header("Boss Attribute")]
    [SerializeField]
    private float m_moveSpeed = 130f;
    [SerializeField]
    private float m_jumpSpeed = 400f;
    [SerializeField]
    private float m_moveTime = 1.5f;

    /// <summary>
    /// Hashes are computed once per instance so animator calls skip string lookups. The clone's
    /// animator is driven with the same Climb, Move, Jump, PrepareSkill and Skill hashes, so its
    /// controller needs parameters with those names.
    /// </summary>
    private readonly int m_animatorParameterID_Climb = Animator.StringToHash("Climb");
    private readonly int m_animatorParameterID_ClimbLook = Animator.StringToHash("ClimbLook");
    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    private readonly int m_animatorParameterID_Hurt = Animator.StringToHash("Hurt");
    private readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");
    private readonly int m_animatorParameterID_PrepareAttack = Animator.StringToHash("PrepareAttack");
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
    private readonly int m_animatorParameterID_MegaShot = Animator.StringToHash("MegaShot");
    private readonly int m_animatorParameterID_PrepareSkill = Animator.StringToHash("PrepareSkill");
    private readonly int m_animatorParameterID_Skill = Animator.StringToHash("Skill");

    /// <summary>
    /// Names compared with AnimatorStateInfo.IsName on layer 0 to learn which animation is
    /// currently playing.
    /// </summary>
    private readonly string m_animatorStateName_Stand = "Stand";
    private readonly string m_animatorStateName_Move = "Move";
    private readonly string m_animatorStateName_Jump = "Jump";

    /// <summary>
    /// Shared by every flash call. Only the alpha is written, so the flash keeps the RGB it starts
    /// with.
    /// </summary>
    private Color m_screenColor = Color.white;

    /// <summary>
    /// Cleared by Reset and checked at the start of each BehaviourJump frame.
    /// </summary>
    private bool m_isRoomLeftHasBurned = false;

    /// <summary>
    /// One instance of each, created in Initialize. Every use deactivates and reactivates the same
    /// object, so at most one of each can be in play at a time.
    /// </summary>
    private EnemyBullet m_enemybulletLight;
    private EnemyBullet m_enemybulletLightMega;
    private BossBulletLightClone m_bossBulletLightClone;

    /// <summary>
    /// Alpha lost per second during a fade. It is set to 30/9, about 3.33, so a fade from full
    /// opacity lasts about 0.3 s.
    /// </summary>
    private float m_fadeSpeed;

    /// <summary>
    /// Reading .position into Vector2 drops z, so these positions compare only x and y.
    /// </summary>
    private Vector2 roomTopLeftPosition
    {
        get { return m_roomTopLeftPos.position; }
    }
    private Vector2 roomTopRightPosition
    {
        get { return m_roomTopRightPos.position; }
    }
    private Vector2 roomTopClimbPosition
    {
        get{ return m_roomTopClimbPos.position; }
    }
    private Vector2 topPosition
    {
        get { return m_topPos.position; }
    }


    /// <summary>
    /// All per-frame work is skipped while isEnable is false.
    /// </summary>
    protected override void Update()
    {
        if (isEnable)
        {
            UpdateState();
        }
    }

    /// <summary>
    /// The animator state is read first so the Jump check sees this frame's state. While the Jump
    /// animation plays, the Jump bool tracks !isOnGround, so touching ground clears it and the
    /// animator can leave Jump.
    /// </summary>
    protected override void UpdateState()
    {
        m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

        if (m_animatorStateInfo.IsName(m_animatorStateName_Jump))
        {
            m_animator.SetBool(m_animatorParameterID_Jump, !isOnGround);
        }

        UpdateTarget();
        UpdateBuffer();
        CurrentState();
    }

    protected override void OnNoneState()
    {
        // The hurt sprite shows exactly while the post-hit buffer is on; ApplyDamage takes no life
        // during that time.
        m_hurtSpriteRenderer.enabled = isBuffer;

        CurrentBehaviour();
    }

    /// <summary>
    /// Serves two roles. During a hurt stun it counts m_hurtTime and then clears the stun.
    /// Otherwise, while awaiting and once the animator is in Stand, it installs the behaviour for
    /// type and resets the per-behaviour fields. Callers pass m_behaviourList[m_behaviourIndex], so
    /// the current entry starts and the index moves to the next. With a list of 3, index 2 starts
    /// entry 2 and wraps to 0.
    /// </summary>
    protected override void AwaitToNextBehaviour(Behaviour type)
    {
        if (m_isOnHurt)
        {
            if (m_behaviourTimer < m_hurtTime)
            {
                // The hurt timer adds plain deltaTime, so m_actionTimeScale does not shorten or
                // lengthen the stun.
                m_behaviourTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_behaviourTimer = 0;
                m_rigidbody2D.velocity = Vector2.zero;
                // Rebind restarts the animator from its default state, dropping the animation set
                // off by the Hurt trigger.
                m_animator.Rebind();
                m_isOnHurt = false;
            }
        }
        else
        {
            if (m_isInAwait)
            {
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                // A new behaviour starts only once the previous animation has returned to Stand.
                // If Stand is never reached, the boss keeps waiting here.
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
                        default:
                            CurrentBehaviour = BehaviourNone;
                            break;
                    }

                    // The boss faces the target before the behaviour's first step, which reads
                    // isFaceRight. m_speedScale becomes 1 for a target on the right and -1 for one
                    // on the left.
                    LookToTarget();
                    m_behaviourStateIndex = 0;
                    m_speedScale = isTargetInRightside ? 1 : -1;
                    m_behaviourTimer = 0;
                    m_isInAwait = false;
                    m_isInBehaviour = true;
                    // Resetting m_isOnceBehaviour lets one-shot effects inside the new behaviour
                    // fire again.
                    m_isOnceBehaviour = true;

                    m_behaviourIndex++;
                    if (m_behaviourIndex == m_behaviourList.Length)
                    {
                        m_behaviourIndex = 0;
                    }
                }
            }
        }
    }
        

    /// <summary>
    /// Idles for m_idleTime scaled by m_actionTimeScale, then stops the body and awaits the next
    /// behaviour. For example, m_idleTime 2 and scale 0.5 give 4 seconds of idling.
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
                m_behaviourTimer = 0;
                m_rigidbody2D.velocity = Vector2.zero;
                m_isInBehaviour = false;
                m_isInAwait = true;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Has no timer. Step 0 waits for ground and sets the walking velocity from the facing, keeping
    /// vertical speed. Step 1 keeps walking until isHitFrontGround, then stops. Step 2 hands
    /// control to the await logic.
    /// </summary>
    protected override void BehaviourMove()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:

                    if (isOnGround)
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

                        m_behaviourStateIndex++;
                    }
                    break;

                case 1:

                    if (isHitFrontGround)
                    {
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Move, false);

                        m_behaviourStateIndex++;
                    }
                    break;

                case 2:

                    m_isInBehaviour = false;
                    m_isInAwait = true;

                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Jumps to the ceiling, then perches on one wall while the clone appears on the opposite wall.
    /// Both slide down to the climb height before dropping. Below 14 life, the sequence ends with a
    /// Skill flash that blinds and damages a player facing the boss. Otherwise the boss drops
    /// toward the player instead.
    /// </summary>
    protected override void BehaviourJump()
    {
        if (m_isInBehaviour)
        {
            if (m_isRoomLeftHasBurned)
            {
                m_isInBehaviour = false;
                m_isInAwait = true;
            }

            if (life < 14)
            {
                switch (m_behaviourStateIndex)
                {
                    case 0:

                        // Waits until the clone is inactive, so the clone is not reused while an
                        // earlier attack still has it in play.
                        if (isOnGround && !m_bossBulletLightClone.gameObject.activeInHierarchy)
                        {
                            m_animator.SetBool(m_animatorParameterID_Jump, true);
                            // The boss is lifted 4 units before the launch velocity is set.
                            transform.position = new Vector2(transform.position.x, transform.position.y +4);
                            m_rigidbody2D.velocity = new Vector2(0, m_jumpSpeed);

                            m_behaviourStateIndex++;
                        }
                        break;

                    case 1:

                        if (m_isOnceBehaviour)
                        {
                            // m_isOnceBehaviour limits the falling-debris effect and boom sound to
                            // the first frame the boss rises past the climb height.
                            if (centerPosition.y > roomTopClimbPosition.y)
                            {
                                m_isOnceBehaviour = false;

                                EffectManager.instance.PlayEffect(EffectType.Deciduous, centerPosition);
                                AudioManager.instance.PlaySound(SoundType.ALL_Boom3);
                            }
                        }

                        // Once the boss's top passes the top-left marker, gravity is switched off
                        // so the boss hangs where it stopped.
                        if (topPosition.y > roomTopLeftPosition.y)
                        {
                            m_rigidbody2D.gravityScale = 0;
                            m_rigidbody2D.velocity = Vector2.zero;
                            m_animator.SetBool(m_animatorParameterID_Climb, true);

                            // Random.Range on floats can return 1 inclusive. Values above 0.5 put
                            // the boss on the right wall, which happens about half the time.
                            bool randomSide = Random.Range(0F, 1F) > 0.5F ? true : false;

                            m_bossBulletLightClone.gameObject.SetActive(false);
                            // Turning the clone off and on again restarts it through OnEnable,
                            // even if it was still active.
                            m_bossBulletLightClone.gameObject.SetActive(true);
                            m_bossBulletLightClone.rigidbody2D.gravityScale = 0;
                            m_bossBulletLightClone.rigidbody2D.velocity = Vector2.zero;
                            m_bossBulletLightClone.animator.SetBool(m_animatorParameterID_Climb, true);

                            if (randomSide)
                            {
                                transform.position = new Vector2(roomTopRightPosition.x, transform.position.y);
                                // The clone's y is read from the boss after the boss has moved, so
                                // both perch at the same height.
                                m_bossBulletLightClone.transform.position = new Vector2(roomTopLeftPosition.x, transform.position.y);
                                m_bossBulletLightClone.isFaceRight = true;
                                // The x scale sign mirrors the clone's sprite to match its
                                // isFaceRight: 1 for right, -1 for left.
                                m_bossBulletLightClone.transform.localScale = new Vector2(1, 1);
                            }
                            else
                            {
                                transform.position = new Vector2(roomTopLeftPosition.x, transform.position.y);
                                m_bossBulletLightClone.transform.position = new Vector2(roomTopRightPosition.x, transform.position.y);
                                m_bossBulletLightClone.isFaceRight = false;
                                m_bossBulletLightClone.transform.localScale = new Vector2(-1, 1);
                            }

                            m_behaviourStateIndex++;
                        }

                        break;

                    case 2:

                        if (m_behaviourTimer < 1.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;

                            EffectManager.instance.PlayEffect(EffectType.Deciduous, centerPosition);
                            LookToTarget();

                            m_behaviourStateIndex++;
                        }

                        break;

                    case 3:

                        // Both slide down at 50 units per second until the boss's top is below the
                        // climb height. On a frame where it is exactly equal, neither branch runs
                        // and the earlier velocity carries on.
                        if (topPosition.y > roomTopClimbPosition.y)
                        {
                            m_rigidbody2D.velocity = new Vector2(0, -50);
                            m_bossBulletLightClone.rigidbody2D.velocity = new Vector2(0, -50);
                            LookToTarget();
                        }
                        else if (topPosition.y < roomTopClimbPosition.y)
                        {
                            m_rigidbody2D.velocity = Vector2.zero;
                            m_bossBulletLightClone.rigidbody2D.velocity = Vector2.zero;

                            m_animator.SetTrigger(m_animatorParameterID_PrepareSkill);
                            m_bossBulletLightClone.animator.SetTrigger(m_animatorParameterID_PrepareSkill);

                            m_behaviourStateIndex++;
                        }
                        break;

                    case 4:

                        if (m_behaviourTimer < 1.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;

                            // ClimbLook is true when the player is farther toward the wall than
                            // the boss. With the bottom x at 0 and the boss at x 100, a player at
                            // 120 sets it true and a player at 50 sets it false. The mirrored test
                            // covers the left half.
                            if (centerPosition.x > m_roomBottomPos.position.x)
                            {
                                if (centerPosition.x < m_playerMainController.centerPosition.x)
                                {
                                    m_animator.SetBool(m_animatorParameterID_ClimbLook, true);
                                }
                                else
                                {
                                    m_animator.SetBool(m_animatorParameterID_ClimbLook, false);
                                }
                            }
                            else
                            {
                                if (centerPosition.x > m_playerMainController.centerPosition.x)
                                {
                                    m_animator.SetBool(m_animatorParameterID_ClimbLook, true);
                                }
                                else
                                {
                                    m_animator.SetBool(m_animatorParameterID_ClimbLook, false);
                                }
                            }
                        }
                        else
                        {
                            m_behaviourTimer = 0;
                            m_behaviourStateIndex++;

                            m_animator.SetBool(m_animatorParameterID_Skill, true);
                            m_bossBulletLightClone.animator.SetBool(m_animatorParameterID_Skill, true);

                            AudioManager.instance.PlaySound(SoundType.ALL_Thunder04);

                            // This holds when the player stands on one side of the boss and faces
                            // back toward it. A hit also needs the boss neither frozen nor dead
                            // and the player not buffered; then the flash holds for m_blindTime
                            // and deals 2. A player facing away gets only a 0.25 s flash. If the
                            // player faces the boss but one of the other conditions fails, no
                            // flash plays at all.
                            if ((isPlayerInRightside && !m_playerMainController.isFaceRight) || (!isPlayerInRightside && m_playerMainController.isFaceRight))
                            {
                                if (state != EnemyStateType.Freeze && !isDead && !m_playerMainController.isOnBuffer)
                                {
                                    FlashFadeOut(m_blindTime);
                                    AttackPlayer(2);
                                }
                            }
                            else
                            {
                                FlashFadeOut(0.25f);

                            }
                        }


                        break;

                    case 5:

                        if (m_behaviourTimer < 1F)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;
                            m_behaviourStateIndex++;

                            // Gravity is restored for both bodies and the climb and skill
                            // animations are cleared. The clone is put into its jump animation so
                            // it falls with the boss.
                            m_rigidbody2D.gravityScale = 1;
                            m_rigidbody2D.velocity = Vector2.zero;
                            m_animator.SetBool(m_animatorParameterID_Climb, false);
                            m_animator.SetBool(m_animatorParameterID_Skill, false);

                            m_bossBulletLightClone.animator.SetBool(m_animatorParameterID_Jump, true);
                            m_bossBulletLightClone.animator.SetBool(m_animatorParameterID_Climb, false);
                            m_bossBulletLightClone.rigidbody2D.velocity = Vector2.zero;
                            m_bossBulletLightClone.rigidbody2D.gravityScale = 1;
                        }
                        break;

                    case 6:

                        // Landing ends the sequence: dust, sound, Jump cleared and velocity zeroed
                        // before awaiting.
                        if (isOnGround)
                        {
                            AudioManager.instance.PlaySound(SoundType.DeathPS);
                            EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, bottomPosition);
                            m_animator.SetBool(m_animatorParameterID_Jump, false);
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_isInBehaviour = false;
                            m_isInAwait = true;
                        }

                        break;

                    case 7:


                        break;
                }
            }
            else
            {
                // Uses the same climb as the low-life branch but without a flash. After sliding
                // down, the boss keeps turning to face the player for 1.5 s, then drops with
                // horizontal speed toward the player.
                switch (m_behaviourStateIndex)
                {
                    case 0:

                        // Same launch as the low-life branch: wait for ground and a free clone,
                        // lift 4 units, then jump.
                        if (isOnGround && !m_bossBulletLightClone.gameObject.activeInHierarchy)
                        {
                            m_animator.SetBool(m_animatorParameterID_Jump, true);
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                            m_rigidbody2D.velocity = new Vector2(0, m_jumpSpeed);

                            m_behaviourStateIndex++;
                        }
                        break;

                    case 1:

                        if (m_isOnceBehaviour)
                        {
                            if (centerPosition.y > roomTopClimbPosition.y)
                            {
                                m_isOnceBehaviour = false;

                                AudioManager.instance.PlaySound(SoundType.ALL_Boom3);
                                EffectManager.instance.PlayEffect(EffectType.Deciduous, centerPosition);
                            }
                        }

                        if (topPosition.y > roomTopLeftPosition.y)
                        {
                            m_rigidbody2D.gravityScale = 0;
                            m_rigidbody2D.velocity = Vector2.zero;
                            m_animator.SetBool(m_animatorParameterID_Climb, true);

                            bool randomSide = Random.Range(0F, 1F) > 0.5F ? true : false;

                            m_bossBulletLightClone.gameObject.SetActive(false);
                            m_bossBulletLightClone.gameObject.SetActive(true);
                            m_bossBulletLightClone.rigidbody2D.gravityScale = 0;
                            m_bossBulletLightClone.rigidbody2D.velocity = Vector2.zero;
                            m_bossBulletLightClone.animator.SetBool(m_animatorParameterID_Climb, true);

                            if (randomSide)
                            {
                                transform.position = new Vector2(roomTopRightPosition.x, transform.position.y);
                                m_bossBulletLightClone.transform.position = new Vector2(roomTopLeftPosition.x, transform.position.y);
                                m_bossBulletLightClone.isFaceRight = true;
                                m_bossBulletLightClone.transform.localScale = new Vector2(1, 1);
                            }
                            else
                            {
                                transform.position = new Vector2(roomTopLeftPosition.x, transform.position.y);
                                m_bossBulletLightClone.transform.position = new Vector2(roomTopRightPosition.x, transform.position.y);
                                m_bossBulletLightClone.isFaceRight = false;
                                m_bossBulletLightClone.transform.localScale = new Vector2(-1, 1);
                            }

                            m_behaviourStateIndex++;
                        }

                        break;

                    case 2:

                        // Waits 1.5 s on the wall, then faces the target and plays debris before
                        // sliding down.
                        if (m_behaviourTimer < 1.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;

                            LookToTarget();
                            EffectManager.instance.PlayEffect(EffectType.Deciduous, centerPosition);
                            m_behaviourStateIndex++;
                        }

                        break;

                    case 3:

                        if (topPosition.y > roomTopClimbPosition.y)
                        {

                            m_rigidbody2D.velocity = new Vector2(0, -50);
                            m_bossBulletLightClone.rigidbody2D.velocity = new Vector2(0, -50);
                            LookToTarget();
                        }
                        else if (topPosition.y < roomTopClimbPosition.y)
                        {
                            m_rigidbody2D.velocity = Vector2.zero;
                            m_bossBulletLightClone.rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex++;
                        }

                        break;

                    case 4:

                        if (m_behaviourTimer < 1.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                            // LookToTarget runs every frame of the wait, so isFaceRight is current
                            // when the drop velocity is chosen.
                            LookToTarget();
                        }
                        else
                        {
                            m_behaviourTimer = 0;

                            m_animator.SetBool(m_animatorParameterID_Climb, false);

                            m_rigidbody2D.gravityScale = 1;
                            m_rigidbody2D.velocity = Vector2.zero;
                            if (isFaceRight)
                            {
                                // Horizontal speed is 2.5 times the horizontal distance to the
                                // target, so a target 80 units away gives 200 units per second,
                                // signed by the facing.
                                m_rigidbody2D.velocity = new Vector2(distanceWithTargetByHorizontal * 2.5f, m_rigidbody2D.velocity.y);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-distanceWithTargetByHorizontal * 2.5f, m_rigidbody2D.velocity.y);
                            }

                            m_bossBulletLightClone.animator.SetBool(m_animatorParameterID_Jump, true);
                            m_bossBulletLightClone.animator.SetBool(m_animatorParameterID_Climb, false);
                            m_bossBulletLightClone.rigidbody2D.velocity = Vector2.zero;
                            m_bossBulletLightClone.rigidbody2D.gravityScale = 1;

                            m_behaviourStateIndex++;
                        }


                        break;

                    case 5:

                        // The sequence ends when the boss touches ground again.
                        if (isOnGround)
                        {
                            AudioManager.instance.PlaySound(SoundType.DeathPS);
                            EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, bottomPosition);
                            m_animator.SetBool(m_animatorParameterID_Jump, false);
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_isInBehaviour = false;
                            m_isInAwait = true;
                        }

                        break;

                    case 6:


                        break;

                    case 7:


                        break;
                }
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// After a wind-up, the clone spawns on the boss, and one of the two jumps toward the target
    /// while the other runs. Which role each takes is picked at random. The behaviour ends when the
    /// boss's own movement finishes.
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
                        // PrepareAttack is a trigger, so it fires once; the next step waits 0.5 s
                        // before releasing the clone.
                        m_animator.SetTrigger(m_animatorParameterID_PrepareAttack);

                        m_behaviourStateIndex = 1;
                    }
                    break;

                case 1:

                    if (m_behaviourTimer < 0.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;

                        m_bossBulletLightClone.gameObject.SetActive(false);
                        m_bossBulletLightClone.gameObject.SetActive(true);
                        // The clone is moved onto the boss after being reactivated, so it starts
                        // from the boss's position with no leftover velocity.
                        m_bossBulletLightClone.transform.position = transform.position;
                        m_bossBulletLightClone.rigidbody2D.velocity = Vector2.zero;

                        bool radnomJump = Random.Range(0F, 1F) > 0.5F ? true : false;

                        if (radnomJump)
                        {
                            m_animator.SetBool(m_animatorParameterID_Jump, true);

                            transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                            if (isFaceRight)
                            {
                                // Horizontal speed equals the horizontal distance to the target. A
                                // target 120 units away with the default jump speed gives velocity
                                // (120, 280).
                                m_rigidbody2D.velocity = new Vector2(distanceWithTargetByHorizontal, m_jumpSpeed * 0.7f);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-distanceWithTargetByHorizontal, m_jumpSpeed * 0.7f);
                            }

                            m_bossBulletLightClone.animator.SetBool(m_animatorParameterID_Move, true);
                            m_bossBulletLightClone.SetBullet(isFaceRight, m_moveSpeed);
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

                            m_bossBulletLightClone.transform.position = new Vector2(m_bossBulletLightClone.transform.position.x, m_bossBulletLightClone.transform.position.y + 4);
                            m_bossBulletLightClone.animator.SetBool(m_animatorParameterID_Move, false);
                            m_bossBulletLightClone.animator.SetBool(m_animatorParameterID_Jump, true);
                            // The clone is lifted 4 units and given the facing, the horizontal
                            // distance and 0.8 of the jump speed (320 by default) for its jump.
                            m_bossBulletLightClone.SetBullet(isFaceRight, distanceWithTargetByHorizontal, m_jumpSpeed * 0.8f);
                        }

                        m_behaviourStateIndex = 2;
                    }

                    break;

                case 2:
                    if (m_behaviourTimer < 0.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        // The end test follows the boss's animator state. In Move the boss walks
                        // until it hits a wall; in Jump it flies until it lands. In any other
                        // state it keeps checking each frame.
                        m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                        if (m_animatorStateInfo.IsName(m_animatorStateName_Move))
                        {
                            if (isHitFrontGround)
                            {
                                m_animator.SetBool(m_animatorParameterID_Move, false);
                                m_rigidbody2D.velocity = Vector2.zero;

                                m_isInBehaviour = false;
                                m_isInAwait = true;
                            }
                        }
                        else if (m_animatorStateInfo.IsName(m_animatorStateName_Jump))
                        {
                            if (isOnGround)
                            {
                                AudioManager.instance.PlaySound(SoundType.DeathPS);
                                EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, bottomPosition);
                                m_animator.SetBool(m_animatorParameterID_Move, false);
                                m_animator.SetBool(m_animatorParameterID_Jump, false);
                                m_rigidbody2D.velocity = Vector2.zero;

                                m_isInBehaviour = false;
                                m_isInAwait = true;
                            }
                        }
                    }
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Only the animator bools and timing are set here: MegaShot for 2.5 s below 14 life, otherwise
    /// Shot for 1.5 s. Projectiles come from _ShotBullet and _ShotMegaBullet, which fire the pooled
    /// bullets.
    /// </summary>
    protected override void BehaviourShot()
    {
        if (m_isInBehaviour)
        {
            if (life < 14)
            {
                switch (m_behaviourStateIndex)
                {
                    case 0:
                        if (isOnGround)
                        {
                            LookToTarget();
                            m_animator.SetBool(m_animatorParameterID_MegaShot, true);
                            m_behaviourStateIndex++;
                        }
                        break;

                    case 1:
                        if (m_behaviourTimer < 2.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;

                            // Both bools are cleared in either branch, so neither shot animation
                            // stays on into the next behaviour.
                            m_animator.SetBool(m_animatorParameterID_Shot, false);
                            m_animator.SetBool(m_animatorParameterID_MegaShot, false);
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex++;
                        }

                        break;

                    case 2:

                        m_isInBehaviour = false;
                        m_isInAwait = true;

                        break;

                    case 3:


                        break;

                    case 4:

                        break;

                }
            }
            else
            {
                switch (m_behaviourStateIndex)
                {
                    case 0:
                        if (isOnGround)
                        {
                            LookToTarget();
                            m_animator.SetBool(m_animatorParameterID_Shot, true);

                            m_behaviourStateIndex++;
                        }
                        break;

                    case 1:
                        if (m_behaviourTimer < 1.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;

                            m_animator.SetBool(m_animatorParameterID_Shot, false);
                            m_animator.SetBool(m_animatorParameterID_MegaShot, false);
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex++;
                        }

                        break;

                    case 2:

                        m_isInBehaviour = false;
                        m_isInAwait = true;

                        break;

                    case 3:


                        break;

                    case 4:

                        break;

                }
            }

        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Runs only at 14 life or more; below that, step 0 ends it at once. Step 1 fires Skill after a
    /// 1 s wind-up. Step 2 runs for a single frame to flash and possibly damage the player. Step 3
    /// holds 1 s before returning to await.
    /// </summary>
    protected override void BehaviourSkill()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:

                    if (life < 14)
                    {
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                    }
                    else
                    {
                        if (isOnGround)
                        {
                            LookToTarget();
                            m_animator.SetTrigger(m_animatorParameterID_PrepareSkill);

                            m_behaviourStateIndex++;
                        }
                    }

                    break;

                case 1:

                    if (m_behaviourTimer < 1F)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        m_animator.SetBool(m_animatorParameterID_Skill, true);
                        m_rigidbody2D.velocity = Vector2.zero;

                        // The flash sprite is set to transparent before the skill's flash starts.
                        ResetFlashScreen();

                        m_behaviourStateIndex++;
                    }

                    break;

                    case 2:

                        m_behaviourStateIndex++;

                        AudioManager.instance.PlaySound(SoundType.ALL_Thunder04);

                        // This holds when the player stands on one side of the boss and faces back
                        // toward it. A hit also needs the boss neither frozen nor dead and the
                        // player not buffered; then the flash holds for m_blindTime and deals 4,
                        // twice the jump flash. A player facing away gets only a 0.2 s flash. If
                        // the other conditions fail, no flash plays.
                        if ( (isPlayerInRightside && !m_playerMainController.isFaceRight) || (!isPlayerInRightside && m_playerMainController.isFaceRight))
                        {
                            if (state != EnemyStateType.Freeze && !isDead && !m_playerMainController.isOnBuffer)
                            {
                                FlashFadeOut(m_blindTime);
                                AttackPlayer(4);
                            }
                        }
                        else
                        {
                            FlashFadeOut(0.2f);

                        }

                    break;

                case 3:

                    if (m_behaviourTimer < 1F)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        m_animator.SetBool(m_animatorParameterID_Skill, false);
                        m_rigidbody2D.velocity = Vector2.zero;

                        m_isInBehaviour = false;
                        m_isInAwait = true;
                    }

                    break;

                case 4:

                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// The damage argument counts only for Stand hits, where it is clamped to 1..2, so 5 becomes 2
    /// and 0 becomes 1. Other weapons use CalculateDamage. While the buffer is on, life, effects
    /// and weapon flags are untouched. The all-force achievement check and the Soundwave stagger
    /// still run.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        if (!isDead)
        {
            if (weapon == WeaponType.Stand)
            {
                damage = Mathf.Clamp(damage, 1, 2);
            }
            else
            {
                damage = CalculateDamage(weapon);
            }

            if (!isBuffer)
            {
                life -= damage;
                ShowDamageNumberEffect(damage);
                CheckAchievement_DefeatedByOneShot();

                // Life is clamped at 0 so it never reads negative once the boss is dead.
                if (life <= 0)
                {
                    life = 0;
                    isDead = true;
                }
                else
                {
                    isDead = false;
                    StartCoroutine(HitEffectCoroutine());
                }

                // Each landed hit restarts the buffer window, blocking life loss until the buffer
                // ends.
                isBuffer = true;
                m_bufferTimer = 0.0f;

                switch (weapon)
                {
                    // Each weapon case records that its force hit the boss, plays the hit sound
                    // and calls Destroy if the hit was fatal. Some cases also start a status
                    // effect.
                    case WeaponType.Ice:
                        m_isDamagedByIceForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            Destroy();
                        }
                        else if (m_freezeTime > 0 && state == EnemyStateType.None && m_isOnceFreeze)
                        {
                            m_isOnceFreeze = false;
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
                        else if (m_burnTime > 0 && state == EnemyStateType.None)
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
                        else if (m_palsyTime > 0 && state == EnemyStateType.None)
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
                        // Soundwave is marked as a weakness hit. A killing Soundwave hit also
                        // records the weakness-force defeat achievement.
                        m_wasNotDamagedByWeaknessForce = false;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            CheckAchievement_HasDefeatByWeaknessForce();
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

                    // Every other weapon, Stand included, counts as stand force. A kill by it
                    // records the stream-force achievement.
                    default:
                        m_isDamagedByStandForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            CheckAchievement_HasDefeatByStreamForce();
                            Destroy();
                        }

                        break;
                }
            }

            CheckAchievement_AttackBossWithUseAllForce();

            // A living boss hit by Soundwave is staggered, but only during Move, Shot or Attack.
            // It turns to the target, slides 30 units per second away from its facing and starts
            // the hurt stun. The interrupted behaviour is dropped, and the next list entry follows
            // after the stun.
            if (!isDead && weapon == WeaponType.Soundwave)
            {
                if (CurrentBehaviour == BehaviourMove || CurrentBehaviour == BehaviourShot || CurrentBehaviour == BehaviourAttack)
                {
                    LookToTarget();

                    m_animator.SetTrigger(m_animatorParameterID_Hurt);
                    if (isFaceRight)
                    {
                        m_rigidbody2D.velocity = new Vector2(-30, 0);
                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(30, 0);
                    }
                    m_behaviourTimer = 0;
                    m_isOnHurt = true;
                    m_isInBehaviour = false;
                    m_isInAwait = true;

                    // Called once right away to start the stun count. Later frames reach it
                    // through the current behaviour, because m_isInBehaviour is now false.
                    AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
                }
            }

        }
    }
        
    protected override void EndFreezeState()
    {
        // The base logic runs first, then the ice-breaking effect and sound play at the boss's
        // centre.
        base.EndFreezeState();

        EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }

    public override void Reset()
    {
        // Besides the base reset, the flag checked in BehaviourJump is cleared and the flash
        // sprite is made transparent.
        base.Reset();

        m_isRoomLeftHasBurned = false;

        ResetFlashScreen();
    }

    /// <summary>
    /// Must run before any behaviour or shot method, since they all use the objects created here.
    /// Each prefab is instantiated once, parented to the boss's parent so it does not follow the
    /// boss's transform, parked at the origin and deactivated.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        GameObject prefab;
        GameObject go = null;

        prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletLight") as GameObject;
        go = Instantiate(prefab) as GameObject;
        m_enemybulletLight = go.GetComponent<EnemyBullet>();
        m_enemybulletLight.transform.parent = transform.parent;
        m_enemybulletLight.transform.position = Vector2.zero;
        m_enemybulletLight.gameObject.SetActive(false);

        prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletLightMega") as GameObject;
        go = Instantiate(prefab) as GameObject;
        m_enemybulletLightMega = go.GetComponent<EnemyBullet>();
        m_enemybulletLightMega.transform.parent = transform.parent;
        m_enemybulletLightMega.transform.position = Vector2.zero;
        m_enemybulletLightMega.gameObject.SetActive(false);

        prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletLightClone") as GameObject;
        go = Instantiate(prefab) as GameObject;
        m_bossBulletLightClone = go.GetComponent<BossBulletLightClone>();
        m_bossBulletLightClone.transform.parent = transform.parent;
        m_bossBulletLightClone.transform.position = Vector2.zero;
        m_bossBulletLightClone.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restarts the single pooled light bullet at shotPosition with the boss's facing; its position
    /// is set after reactivation.
    /// </summary>
    public void _ShotBullet()
    {
        AudioManager.instance.PlaySound(SoundType.ALL_Thunder04);

        m_enemybulletLight.gameObject.SetActive(false);
        m_enemybulletLight.gameObject.SetActive(true);
        m_enemybulletLight.transform.position = shotPosition;
        m_enemybulletLight.SetBullet(isFaceRight, 0);
    }

    /// <summary>
    /// Same as _ShotBullet, but uses the mega bullet instance.
    /// </summary>
    public void _ShotMegaBullet()
    {
        AudioManager.instance.PlaySound(SoundType.ALL_Thunder04);

        m_enemybulletLightMega.gameObject.SetActive(false);
        m_enemybulletLightMega.gameObject.SetActive(true);
        m_enemybulletLightMega.transform.position = shotPosition;
        m_enemybulletLightMega.SetBullet(isFaceRight, 0);
    }

    /// <summary>
    /// Makes the flash sprite transparent by writing alpha 0 back to the renderer.
    /// </summary>
    void ResetFlashScreen()
    {
        m_screenColor.a = 0;
        m_screenFlashSpriteRenderer.color = m_screenColor;
    }

    /// <summary>
    /// Each call starts its own coroutine, and all of them write the shared m_screenColor.
    /// </summary>
    void FlashFadeOut(float second)
    {
        StartCoroutine(FlashFadeOutCoroutine(second));
    }

    /// <summary>
    /// A negative hold time is treated as positive. The alpha jumps to 1, holds for the given
    /// seconds, then drops by m_fadeSpeed per second using Time.deltaTime, not
    /// GameDataCenter.deltaTime. At 60 fps each frame drops about 0.056, so the fade takes about 18
    /// frames. The last step can overshoot below zero, so alpha is finally set to exactly 0.
    /// </summary>
    IEnumerator FlashFadeOutCoroutine(float second)
    {
        second = Mathf.Abs(second);
        m_fadeSpeed = 30f / 9f;
        m_screenColor.a = 1;
        m_screenFlashSpriteRenderer.color = m_screenColor;

        yield return new WaitForSeconds(second);

        while (m_screenColor.a > 0)
        {
            m_screenColor.a -= m_fadeSpeed * Time.deltaTime;
            m_screenFlashSpriteRenderer.color = m_screenColor;
            yield return null;
        }

        m_screenColor.a = 0;
        m_screenFlashSpriteRenderer.color = m_screenColor;
    }

    /// <summary>
    /// Called for this boss's defeat achievement.
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.HandleAchievement_08_DefeatLoton();
    }

    /// <summary>
    /// The saved stat is written and saved only on the first stream-force defeat. The shared
    /// eight-boss achievement handler runs on every such defeat.
    /// </summary>
    protected override void CheckAchievement_HasDefeatByStreamForce()
    {
        if (!AchievementHandler.instance.achievementStats.isDefeatBossLotonByStreamForce)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossLotonByStreamForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }
        AchievementHandler.instance.HandleAchievement_18_Defeat8BossWithUsingStreamForce();
    }

    /// <summary>
    /// Same pattern for the weakness-force defeat: save the flag once, then run the shared
    /// eight-boss handler each time.
    /// </summary>
    protected override void CheckAchievement_HasDefeatByWeaknessForce()
    {
        if (!AchievementHandler.instance.achievementStats.isDefeatBossLotonByWeaknessForce)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossLotonByWeaknessForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }
        AchievementHandler.instance.HandleAchievement_22_Defeat8BossWithUsingWeaknessForceOfThem();
    }
}

/*
 * Runs a boss as a set of per-frame step machines, with the current step held in
 * m_behaviourStateIndex. Update refreshes target and buffer, then runs the current state handler;
 * in the None state that handler drives CurrentBehaviour. When a behaviour finishes,
 * AwaitToNextBehaviour waits until the animator is back in "Stand", then picks the next behaviour
 * from the cyclic m_behaviourList. Life below or above 14 changes routes, speeds and volley sizes.
 * ApplyDamage changes damage by weapon, then starts status states, destroys the boss and checks
 * achievements. Projectiles are created in Initialize and fired either directly from steps or when
 * an animation event sets m_isShotByAnimation.
 */
using UnityEngine;



/// <summary>
/// Every behaviour shares m_behaviourStateIndex and m_behaviourTimer from Boss, and
/// AwaitToNextBehaviour zeroes both before a behaviour starts. A behaviour hands control back by
/// clearing m_isInBehaviour and setting m_isInAwait. From the next frame its else branch calls
/// AwaitToNextBehaviour every frame until a new behaviour is chosen.
/// </summary>
public class BossPali : Boss
{
    // 參數相關
    #region Boss Attribute Field

    [SerializeField]
    [Tooltip("移動速度")]
    [Header("Boss Attribute")]
    private float m_moveSpeed = 180f;

    [SerializeField]
    private float m_jumpSpeed = 300f;

    #endregion

    #region Boss Additional Refer Position Field

    [SerializeField]
    private Transform m_hitWallFront;

    [SerializeField]
    private Transform m_runDustPos;

    [SerializeField]
    [Header("Boss Additional Refer Position")]
    private Transform[] m_shotPosList = new Transform[3];

    [SerializeField]
    [Header("Room Refer Position")]
    private Transform m_roomLeftPos;

    [SerializeField]
    private Transform m_roomRightPos;

    [SerializeField]
    private Transform m_roomCenterPos;

    [SerializeField]
    private Transform m_roomTopPos;

    #endregion

    #region Bullet Reference Object Field

    [SerializeField]
    [Header("Bullet Reference Object")]
    private EnemyBullet m_featherBullet_0;

    [SerializeField]
    private EnemyBullet m_featherBullet_30;

    [SerializeField]
    private EnemyBullet m_featherBullet_45;

    [SerializeField]
    private EnemyBullet m_featherBullet_60;

    [SerializeField]
    private EnemyBullet m_featherBullet_90;

    #endregion

    // 資料相關
    private int m_bulletAmount = 3;
    /// <summary>
    /// Pool of storm bullets created in Initialize with m_bulletAmount slots. BehaviourShot indexes
    /// slots 0, 1 and 2 directly, and ShotBullet cycles through them with m_bulletIndex.
    /// </summary>
    private EnemyBullet[] m_enemybulletList;
    /// <summary>
    /// Single tornado bullet created in Initialize. _ShotTornadoBullet restarts it each time it
    /// fires.
    /// </summary>
    private EnemyBullet m_enemyBulletStormTornedo;
    private float m_shotTimer;
    /// <summary>
    /// Set by the _ShotStormBullet animation event and cleared by the shot step that fires. It
    /// stays set until a step reads it, so an event that arrives late is handled by the next shot
    /// step.
    /// </summary>
    private bool m_isShotByAnimation;
    /// <summary>
    /// True only while the burn tick's ApplyDamage call runs. This lets the default damage branch
    /// credit that kill through CheckAchievement_HasDefeatByWeaknessForce instead of the
    /// stream-force check.
    /// </summary>
    private bool m_isOnBurnDamage;

    /// <summary>
    /// Parameter hashes are computed once per instance, so SetBool and SetTrigger do not hash
    /// strings every frame. The strings must match the Animator Controller's parameter names.
    /// </summary>
    private readonly int m_animatorParameterID_Climb = Animator.StringToHash("Climb");
    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");
    private readonly int m_animatorParameterID_Brake = Animator.StringToHash("Brake");
    private readonly int m_animatorParameterID_Hurt = Animator.StringToHash("Hurt");
    private readonly int m_animatorParameterID_Wall = Animator.StringToHash("Wall");
    private readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
    private readonly int m_animatorParameterID_Skill = Animator.StringToHash("Skill");

    /// <summary>
    /// State names are checked with AnimatorStateInfo.IsName on layer 0. A step gated on one of
    /// them waits until the animator has really entered that state, so a transition still in
    /// progress holds the step for extra frames.
    /// </summary>
    private readonly string m_animatorStateName_Stand = "Stand";
    private readonly string m_animatorStateName_Climb = "Climb";
    private readonly string m_animatorStateName_Brake = "Brake";
    private readonly string m_animatorStateName_Jump = "Jump";
    private readonly string m_animatorStateName_Move = "Move";
    private readonly string m_animatorStateName_MoveUp = "MoveUp";
    private readonly string m_animatorStateName_MoveDown = "MoveDown";

    #region Biss Property

    // Real-time Update Info

    private Vector2 bottomPositionL
    {
        get
        {
            // Together with bottomPositionR it forms a 20-unit horizontal segment centred under
            // the feet, 10 units to each side of m_bottomPos.
            return new Vector2(m_bottomPos.position.x - 10, m_bottomPos.position.y);
        }
    }

    private Vector2 bottomPositionR
    {
        get
        {
            return new Vector2(m_bottomPos.position.x + 10, m_bottomPos.position.y);
        }
    }

    private bool isOnGround
    {
        get
        {
            // The linecast is masked to the Ground layer alone with 1 << Layer.Ground. It is true
            // when any ground collider crosses the segment under the feet.
            return Physics2D.Linecast(bottomPositionL, bottomPositionR, 1 << Layer.Ground);
        }
    }

    private bool isHitFrontBefore
    {
        get
        {
            // Casts from the front probe back to the body centre. It reports a wall just ahead
            // before the body reaches it, which is when the run starts braking.
            return Physics2D.Linecast(new Vector2(m_hitWallFront.position.x, m_hitWallFront.position.y), new Vector2(m_centerPos.position.x, m_centerPos.position.y), 1 << Layer.Ground);
        }
    }

    private bool isHitBack
    {
        get
        {
            // A vertical 6-unit segment at the run-dust x, starting at the front probe's height
            // and going up. The backward jump uses it to detect the wall it has reached.
            return Physics2D.Linecast(new Vector2(m_runDustPos.position.x, m_hitWallFront.position.y), new Vector2(m_runDustPos.position.x, m_hitWallFront.position.y + 6f), 1 << Layer.Ground);
        }
    }

    private Vector2 runDustPosition
    {
        get
        {
            return m_runDustPos.position;
        }
    }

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

    #endregion

    #region Boss Main Function

    /// <summary>
    /// While isEnable is false nothing runs: no target update, buffer countdown, state handler or
    /// behaviour.
    /// </summary>
    protected override void Update()
    {
        if (isEnable)
        {
            UpdateState();
        }
    }

    protected override void UpdateState()
    {
        // Target and invulnerability buffer are refreshed before the state handler, so behaviours
        // and damage checks in this frame see current values.
        UpdateTarget();
        UpdateBuffer();

        CurrentState();
    }

    protected override void OnNoneState()
    {
        // The hurt sprite is switched every frame to match isBuffer, so it shows exactly while the
        // invulnerability buffer is active.
        m_hurtSpriteRenderer.enabled = isBuffer;

        // The behaviour step machine advances only here. OnBurnState does not call
        // CurrentBehaviour, so the current behaviour pauses at its step while the boss burns.
        CurrentBehaviour();
    }

    protected override void OnBurnState()
    {
        // The fire effect follows the body centre every frame during the burn.
        m_onFireEffect.transform.position = centerPosition;

        // The burn lasts m_burnTime scaled by m_stateTimeScale. For example, a burn time of 3 at a
        // scale of 0.5 ends after 1.5 s of deltaTime.
        if (m_burnTimer < m_burnTime * m_stateTimeScale)
        {
            // Count Boss In 燃燒狀態時間
            m_burnTimer += GameDataCenter.deltaTime;

            // Damage ticks come once per burnRate. The frame that resets the tick timer adds no
            // time, so for example a burnRate of 0.5 over 1.5 s gives two or three ticks.
            if (m_burnDamageTimer < burnRate)
            {
                // Count 燃燒傷害率時間
                m_burnDamageTimer += GameDataCenter.deltaTime;
            }
            else
            {
                // Reset 燃燒傷害率時間
                m_burnDamageTimer = 0f;

                // A burn tick that kills destroys the boss at once, counted as a weakness-force
                // defeat; a boss already dead here is destroyed on this tick.
                if (isDead)
                {
                    // 測試成就
                    CheckAchievement_HasDefeatByWeaknessForce();

                    // 確認 Boss 死亡後，執行 Boos 消滅流程
                    Destroy();
                }
                else
                {
                    // 當 Boss 尚未死亡，對 Boss 疊加弱點傷害
                    m_isOnBurnDamage = true;
                    // The tick goes through ApplyDamage as Stand, whose 1..2 clamp keeps it at 1.
                    // A tick that arrives while isBuffer is still set removes no life.
                    ApplyDamage(1, WeaponType.Stand);
                    m_isOnBurnDamage = false;
                }
            }
        }
        else
        {
            // End 燃燒狀態
            EndBurnState();
        }
    }

    #endregion

    #region Boss Behaviour

    /// <summary>
    /// Does two jobs. While m_isOnHurt is set it counts down the hurt pause. Otherwise, once
    /// awaiting, it starts the given behaviour, but only while the animator is in "Stand". Every
    /// behaviour must therefore clear the animator bools it set, or the next behaviour never
    /// begins.
    /// </summary>
    protected override void AwaitToNextBehaviour(Behaviour type)
    {
        if (m_isOnHurt)
        {
            // The hurt pause counts unscaled GameDataCenter.deltaTime, unlike the idle timer,
            // which uses m_actionTimeScale.
            if (m_behaviourTimer < m_hurtTime)
            {
                // Count 受擊狀態時間
                m_behaviourTimer += GameDataCenter.deltaTime;
            }
            else
            {
                // Reset 受擊狀態時間
                m_behaviourTimer = 0f;

                // At the end of the hurt pause the knockback stops and Rebind returns the animator
                // to its default state. The next behaviour is chosen on a later call, once "Stand"
                // is reported.
                m_rigidbody2D.velocity = Vector2.zero;

                // Boss 切換 Idle 狀態
                m_animator.Rebind();

                // Reset 受擊狀態
                m_isOnHurt = false;
            }
        }
        else
        {
            if (m_isInAwait)
            {
                // Reads layer 0 of the animator, the same layer every behaviour step checks.
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                // 檢測動畫狀態是否為休息
                if (m_animatorStateInfo.IsName(m_animatorStateName_Stand))
                {
                    // A value with no matching case, including Behaviour.None, starts the idle
                    // behaviour.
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

                    // Set to +1 when the target is to the right and -1 otherwise, fixed when each
                    // behaviour starts.
                    m_speedScale = isTargetInRightside ? 1 : -1;

                    // Each behaviour starts at step 0 with a zero timer; the steps rely on this.
                    m_behaviourStateIndex = 0;
                    m_behaviourTimer = 0f;

                    m_isInAwait = false;
                    m_isInBehaviour = true;
                    m_isOnceBehaviour = true;

                    // The list index advances whether or not the chosen behaviour does anything.
                    // For example, with four entries the index runs 0, 1, 2, 3, then back to 0.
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
    /// Idles for m_idleTime, counted in time scaled by m_actionTimeScale. For example, an idle time
    /// of 1 at a scale of 0.5 lasts 2 s. Velocity is then zeroed and control returns to
    /// AwaitToNextBehaviour.
    /// </summary>
    protected override void BehaviourNone()
    {
        if (m_isInBehaviour)
        {
            if (m_behaviourTimer < m_idleTime)
            {
                // Count 時間軸時間
                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
            }
            else
            {
                // Reset 時間軸時間
                m_behaviourTimer = 0f;

                // Reset 速度
                m_rigidbody2D.velocity = Vector2.zero;

                // Switch 行動判斷狀態
                m_isInBehaviour = false;
                m_isInAwait = true;
            }
        }
        else
        {
            // After the idle ends, the next list entry is polled every frame until the animator is
            // in "Stand".
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// A backward leap onto the wall behind, a cling, then a drop. It runs only at 14 life or less;
    /// at 15 or more it gives control back on its first frame and does nothing.
    /// </summary>
    protected override void BehaviourJump()
    {
        if (m_isInBehaviour)
        {
            // PALI 2 -70%

            if (life > 14)
            {
                // 血量高於 14 時，略過跳躍行為
                m_isInBehaviour = false;
                m_isInAwait = true;
                return;
            }

            switch (m_behaviourStateIndex)
            {
                case 0:

                    // 確認地板狀態是否為着地
                    if (isOnGround)
                    {
                        // The facing flips first, then horizontal velocity is set against the new
                        // facing. A boss facing left turns right and moves at (-400, m_jumpSpeed),
                        // so it travels backwards toward the side it faced before.
                        LookToRightSide(!isFaceRight);

                        // 展示 Effect
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);

                        // Key 幀
                        m_animator.SetBool(m_animatorParameterID_Jump, true);

                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(-400f, m_jumpSpeed);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(400f, m_jumpSpeed);
                        }

                        // The step waits on isOnGround, so a boss still in the air stays at step 0
                        // until it lands.
                        m_behaviourStateIndex++;
                    }

                    break;

                case 1:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Jump))
                    {
                        // Checked only once the animator is in "Jump", so the probe cannot trigger
                        // on the take-off frame.
                        if (isHitBack)
                        {
                            // Sound
                            AudioManager.instance.PlaySound(SoundType.CANO_TalalukiClimb);

                            // Key幀
                            m_animator.SetBool(m_animatorParameterID_Climb, true);

                            // Ready 附壁
                            m_rigidbody2D.gravityScale = 0;
                            // Zero gravity plus zero velocity holds the boss fixed on the wall
                            // during the cling.
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex++;
                        }
                    }

                    break;

                case 2:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Climb))
                    {
                        // Boss做附壁動作

                        if (m_behaviourTimer < 1f)
                        {
                            // The cling lasts 1 s of unscaled deltaTime, counted only while the
                            // animator is in "Climb".
                            m_behaviourTimer += GameDataCenter.deltaTime;
                        }
                        else
                        {
                            // Switch 下一個狀態
                            m_behaviourTimer = 0f;
                            m_behaviourStateIndex++;

                            // Ready 下地
                            m_rigidbody2D.gravityScale = 1f;
                            // Restoring gravity and setting Jump lets the boss fall from the wall;
                            // step 3 waits for the ground.
                            m_animator.SetBool(m_animatorParameterID_Climb, false);
                            m_animator.SetBool(m_animatorParameterID_Jump, true);
                        }
                    }

                    break;

                case 3:

                    // On landing the step clears Jump and Climb, so the animator can return to
                    // "Stand" for the next behaviour.
                    if (isOnGround)
                    {
                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_Landing);

                        // 展示 Effect
                        EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, bottomPosition);

                        // Reset
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_Climb, false);

                        m_behaviourStateIndex++;
                    }

                    break;

                case 4:

                    // Ends the behaviour; the else branch takes over from the next frame.
                    m_isInBehaviour = false;
                    m_isInAwait = true;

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
    /// A dash with two routes chosen at step 0. At 14 life or more, steps 1–3 run to the wall ahead
    /// and brake. Below 14, steps 10–16 run up the wall, leap across the room, slide down the far
    /// wall, run back and brake.
    /// </summary>
    protected override void BehaviourMove()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:

                    // 確認地板狀態是否為着地
                    if (isOnGround)
                    {
                        // Dust appears 8 units above the feet, mirrored by facing.
                        EffectManager.instance.PlayEffect(EffectType.DashDust, new Vector2(m_bottomPos.position.x, m_bottomPos.position.y + 8f), isFaceRight);

                        m_animator.SetBool(m_animatorParameterID_Move, true);

                        // For example, m_moveSpeed 180 gives 216 at 13 life or less and 180 at 14
                        // or more.
                        var m_moveSpeedTemp = life < 14 ? m_moveSpeed * 1.2f : m_moveSpeed;

                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeedTemp, 0f);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeedTemp, 0f);
                        }

                        // The route follows the same threshold: life 13 goes to step 10
                        // (wall-run), and life 14 goes to step 1 (plain run).
                        if (life < 14)
                        {
                            m_behaviourStateIndex = 10;
                        }
                        else
                        {
                            m_behaviourStateIndex = 1;
                        }
                    }

                    break;

                case 1:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Move))
                    {

                    }

                    // Braking starts when the wall is detected ahead of the body, not on contact,
                    // so the slowdown has room to finish.
                    if (isHitFrontBefore)
                    {
                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_TornadoRising);

                        // Key幀
                        m_animator.SetBool(m_animatorParameterID_Brake, true);

                        m_behaviourStateIndex++;
                    }

                    break;

                case 2:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Brake))
                    {
                        // Each frame in "Brake" subtracts m_moveSpeed × deltaTime × 2.25 from the
                        // speed. At 60 fps with m_moveSpeed 180 that is 6.75 per frame: from 180
                        // the speed falls below 5 after 26 frames (about 0.44 s), and from 216
                        // after 32 frames. Before the animator enters "Brake" the speed is kept.
                        var tempVelocityX = Mathf.Abs(m_rigidbody2D.velocity.x);
                        tempVelocityX -= m_moveSpeed * GameDataCenter.deltaTime * 2.25f;

                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(tempVelocityX, 0f);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-tempVelocityX, 0f);
                        }
                    }

                    // Below 5 units per second the boss is stopped outright, and Move and Brake
                    // are cleared so the animator can go back to "Stand".
                    if (Mathf.Abs(m_rigidbody2D.velocity.x) < 5f)
                    {
                        // Reset
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Move, false);
                        m_animator.SetBool(m_animatorParameterID_Brake, false);

                        m_behaviourStateIndex++;
                    }

                    break;

                case 3:

                    // Turning to the target here means the next behaviour starts facing the
                    // player.
                    LookToTarget();

                    m_isInBehaviour = false;
                    m_isInAwait = true;

                    break;

                case 4:

                    break;

                case 5:

                    break;

                // Wall-run start: once the running boss meets the wall in front (isHitFrontGround
                // from Boss), gravity is switched off and it rises at 200 with Wall set.
                case 10:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Move))
                    {
                        if (isHitFrontGround)
                        {
                            // Reset 
                            m_rigidbody2D.gravityScale = 0f;

                            m_animator.SetBool(m_animatorParameterID_Wall, true);
                            m_rigidbody2D.velocity = new Vector2(0f, 200f);

                            m_behaviourStateIndex++;
                        }
                    }

                    break;

                case 11:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    // While in "MoveUp", the boss climbs at the run speed until its centre reaches
                    // m_roomTopPos.
                    if (m_animatorStateInfo.IsName(m_animatorStateName_MoveUp))
                    {
                        var m_moveSpeedTemp = life < 14 ? m_moveSpeed * 1.2f : m_moveSpeed;

                        m_rigidbody2D.velocity = new Vector2(0f, m_moveSpeedTemp);

                        if (centerPosition.y < m_roomTopPos.position.y)
                        {
                            m_rigidbody2D.velocity = new Vector2(0f, m_moveSpeedTemp);
                        }
                        else
                        {
                            // At the top, gravity returns and the facing flips away from the wall.
                            // The body is nudged 4 units that way so it clears the wall, then it
                            // leaps 400 sideways and 0.75 × m_jumpSpeed upward (225 at 300).
                            m_rigidbody2D.gravityScale = 1f;

                            m_animator.SetBool(m_animatorParameterID_Jump, true);

                            LookToRightSide(!isFaceRight);

                            if (isFaceRight)
                            {
                                transform.position = new Vector2(centerPosition.x + 4f, transform.position.y);

                                m_rigidbody2D.velocity = new Vector2(400f, m_jumpSpeed * 0.75f);
                            }
                            else
                            {
                                transform.position = new Vector2(centerPosition.x - 4f, transform.position.y);

                                m_rigidbody2D.velocity = new Vector2(-400f, m_jumpSpeed * 0.75f);
                            }

                            m_behaviourStateIndex++;
                        }
                    }

                    break;

                case 12:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Jump))
                    {
                        // When the leap meets the opposite wall, gravity is switched off again and
                        // the boss slides straight down at the run speed.
                        if (isHitFrontGround)
                        {
                            var m_moveSpeedTemp = life < 14 ? m_moveSpeed * 1.2f : m_moveSpeed;

                            // Reset 
                            m_rigidbody2D.gravityScale = 0f;

                            m_animator.SetBool(m_animatorParameterID_Jump, false);
                            m_animator.SetBool(m_animatorParameterID_Wall, true);
                            m_rigidbody2D.velocity = new Vector2(0f, -m_moveSpeedTemp);

                            m_behaviourStateIndex++;
                        }
                    }

                    break;

                case 13:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_MoveDown))
                    {
                        // At the floor, the facing flips away from the wall and the boss runs back
                        // across the room at the same speed before braking in steps 14–15.
                        if (isOnGround)
                        {
                            // Reset 
                            m_rigidbody2D.gravityScale = 1f;

                            m_animator.SetBool(m_animatorParameterID_Move, true);
                            m_animator.SetBool(m_animatorParameterID_Jump, false);
                            m_animator.SetBool(m_animatorParameterID_Wall, false);

                            LookToRightSide(!isFaceRight);

                            var m_moveSpeedTemp = life < 14 ? m_moveSpeed * 1.2f : m_moveSpeed;

                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeedTemp, 0f);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeedTemp, 0f);
                            }

                            m_behaviourStateIndex++;

                        }
                    }

                    break;

                case 14:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Move))
                    {


                    }

                    // Same braking trigger as step 1, for the return run.
                    if (isHitFrontBefore)
                    {
                        // Key幀
                        m_animator.SetBool(m_animatorParameterID_Brake, true);

                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_TornadoRising);

                        m_behaviourStateIndex++;
                    }

                    break;

                case 15:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Brake))
                    {
                        // Same deceleration as step 2: speed falls by m_moveSpeed × deltaTime ×
                        // 2.25 each frame until it is below 5.
                        var tempVelocityX = Mathf.Abs(m_rigidbody2D.velocity.x);
                        tempVelocityX -= m_moveSpeed * GameDataCenter.deltaTime * 2.25f;

                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(tempVelocityX, 0f);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-tempVelocityX, 0f);
                        }
                    }

                    if (Mathf.Abs(m_rigidbody2D.velocity.x) < 5f)
                    {
                        // Reset
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Move, false);
                        m_animator.SetBool(m_animatorParameterID_Brake, false);

                        m_behaviourStateIndex++;
                    }

                    break;

                case 16:

                    // The facing resets toward the player before control returns.
                    LookToTarget();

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
    /// Leaps at the player, clings to the wall hit, and leaps back with a feather volley. It then
    /// clings to the other wall, and either dashes down at the player or drops, depending on
    /// horizontal distance.
    /// </summary>
    protected override void BehaviourAttack()
    {
        // PALI 1 - 100%
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:

                    // 確認地板狀態是否為着地
                    if (isOnGround)
                    {
                        // The boss faces the player, then leaps at 400 sideways and 0.8 ×
                        // m_jumpSpeed up. Gravity 0.6 gives a longer, flatter arc.
                        LookToTarget();

                        // 展示 Effect
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);

                        // Key 幀
                        m_animator.SetBool(m_animatorParameterID_Jump, true);

                        m_rigidbody2D.gravityScale = 0.6f;

                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(400f, m_jumpSpeed * 0.8f);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-400f, m_jumpSpeed * 0.8f);
                        }

                        m_behaviourStateIndex++;
                    }

                    break;

                case 1:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Jump))
                    {
                        // FlipHorizontal turns the boss away from the wall it hit, so the next
                        // leap heads back across the room.
                        if (isHitFrontGround)
                        {
                            // Sound
                            AudioManager.instance.PlaySound(SoundType.CANO_TalalukiClimb);

                            // Key幀
                            m_animator.SetBool(m_animatorParameterID_Climb, true);
                            FlipHorizontal();

                            // Ready 附壁
                            m_rigidbody2D.gravityScale = 0;
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex++;
                        }
                    }

                    break;

                case 2:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Climb))
                    {
                        // Boss做附壁動作

                        if (m_behaviourTimer < 0.25f)
                        {
                            // A 0.25 s cling. The timer is not reset when this step ends, so it
                            // carries into step 4.
                            m_behaviourTimer += GameDataCenter.deltaTime;
                        }
                        else
                        {
                            // Ready 跳攻擊
                            m_animator.SetBool(m_animatorParameterID_Climb, false);
                            m_rigidbody2D.gravityScale = 0.6f;

                            // 方向判定
                            if (isFaceRight)
                            {
                                // The leap off the wall goes in the new facing at 400, with 0.6 ×
                                // m_jumpSpeed (180 at 300) up.
                                m_rigidbody2D.velocity = new Vector2(400f, m_jumpSpeed * 0.6f);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-400f, m_jumpSpeed * 0.6f);
                            }

                            m_behaviourStateIndex++;

                            // Sound
                            AudioManager.instance.PlaySound(SoundType.CANO_ShotFeather);

                            // 發射子彈
                            if (life < 14)
                            {
                                // Life 13 or less fires all five feathers; life 14 or more fires
                                // only three.
                                ShotFeatherBulletOnWall();
                            }
                            else
                            {
                                ShotFeatherBulletLessOnWall();
                            }

                        }
                    }

                    break;

                case 3:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Jump))
                    {
                        // Second wall contact: the boss clings again and turns away from this
                        // wall.
                        if (isHitFrontGround)
                        {
                            // Sound
                            AudioManager.instance.PlaySound(SoundType.CANO_TalalukiClimb);

                            // Key幀
                            m_animator.SetBool(m_animatorParameterID_Climb, true);
                            FlipHorizontal();

                            // Ready 附壁
                            m_rigidbody2D.gravityScale = 0;
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex++;
                        }
                    }

                    break;

                case 4:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Climb))
                    {
                        // Boss做附壁動作

                        if (m_behaviourTimer < 1f)
                        {
                            // Because the timer carried over about 0.25 s from step 2, this 1 s
                            // threshold is reached after roughly 0.75 s more on the wall.
                            m_behaviourTimer += GameDataCenter.deltaTime;
                        }
                        else
                        {
                            // Ready 下地
                            m_rigidbody2D.gravityScale = 1f;

                            // Switch 下一個狀態
                            m_behaviourTimer = 0f;
                            m_behaviourStateIndex++;

                            // A horizontal gap above 32 units leads to a dash; a closer player
                            // gets a plain drop.
                            if (distanceWithTargetByHorizontal > 32f)
                            {
                                // Ready 衝撞
                                AudioManager.instance.PlaySound(SoundType.BOSS_TalalukiDash);

                                m_animator.SetBool(m_animatorParameterID_Attack, true);
                                m_animator.SetBool(m_animatorParameterID_Climb, false);

                                // The dash aims at the player's x at the room centre's height. The
                                // x of the unit direction is stretched by 1.65 and the result
                                // scaled by 1.5 × m_moveSpeed. For example, (0.6, -0.8) becomes
                                // (0.99, -0.8) × 270 = (267.3, -216).
                                Vector2 targetDirection = new Vector2(m_playerMainController.centerPosition.x, m_roomCenterPos.position.y) - centerPosition;
                                Vector2 normalizedDirection = targetDirection.normalized;
                                normalizedDirection.x *= 1.65f;

                                m_rigidbody2D.velocity = normalizedDirection * m_moveSpeed * 1.5f;

                            }
                            else
                            {
                                // Ready 下地
                                m_animator.SetBool(m_animatorParameterID_Jump, true);
                                // The drop path only swaps Climb for Jump; gravity 1 (set above)
                                // brings the boss down.
                                m_animator.SetBool(m_animatorParameterID_Climb, false);
                            }
                        }
                    }

                    break;

                case 5:

                    // Both the dash and the drop end here on landing. Jump, Attack and Climb are
                    // all cleared so "Stand" can be reached.
                    if (isOnGround)
                    {
                        m_rigidbody2D.velocity = Vector2.zero;
                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_Landing);

                        // 展示 Effect
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);

                        // Reset
                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_Attack, false);
                        m_animator.SetBool(m_animatorParameterID_Climb, false);

                        m_behaviourStateIndex++;
                    }

                    break;

                case 6:

                    // Ends the behaviour after the landing step.
                    m_isInBehaviour = false;
                    m_isInAwait = true;

                    break;

                case 7:

                    break;

                case 8:

                    break;

                case 9:

                    if (isOnGround)
                    {
                        // Reset
                        m_rigidbody2D.velocity = Vector2.zero;

                        m_animator.SetBool(m_animatorParameterID_Jump, false);

                        m_behaviourStateIndex++;
                    }

                    break;

                case 10:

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
    /// Three storm shots, each released by the _ShotStormBullet animation event and given a 0.75 s
    /// window. Step 1 uses slot 0 and aim point 0, step 2 uses slot 1 and step 3 uses slot 2.
    /// </summary>
    protected override void BehaviourShot()
    {
        // PALI 0 - 100%
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:

                    // The step advances on the first grounded frame. Shot starts the animation
                    // whose event sets m_isShotByAnimation.
                    if (isOnGround)
                    {
                        m_behaviourStateIndex++;

                        LookToTarget();
                        m_animator.SetBool(m_animatorParameterID_Shot, true);
                    }

                    break;

                case 1:

                    // The flag is cleared as it is consumed, so one event fires exactly one
                    // bullet.
                    if (m_isShotByAnimation)
                    {
                        m_isShotByAnimation = false;

                        // 發射子彈

                        // 重置
                        m_enemybulletList[0].gameObject.SetActive(false);

                        // Deactivating and reactivating restarts the bullet even if it is still in
                        // flight, so it takes the new position and aim.
                        m_enemybulletList[0].gameObject.SetActive(true);

                        m_enemybulletList[0].transform.position = shotPosition;

                        // The aim vector runs from m_shotPos to this shot's aim point; its x and y
                        // go to SetBullet with the facing.
                        var direction = m_shotPosList[0].transform.position - m_shotPos.position;

                        m_enemybulletList[0].SetBullet(isFaceRight, direction.x, direction.y);
                    }

                    // The window counts time scaled by m_actionTimeScale. For example, at a scale
                    // of 0.5 each shot holds for 1.5 s.
                    if (m_behaviourTimer < 0.75f)
                    {
                        // Count 射擊時間
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        // Reset 射擊時間
                        m_behaviourTimer = 0f;

                        m_behaviourStateIndex++;

                        // Replays the state from normalized time 0 so its animation event fires
                        // again for the next shot.
                        m_animator.Play(m_animatorParameterID_Shot, 0, 0f);

                    }

                    break;

                case 2:

                    if (m_isShotByAnimation)
                    {
                        m_isShotByAnimation = false;

                        // 發射子彈

                        // 重置
                        m_enemybulletList[1].gameObject.SetActive(false);

                        m_enemybulletList[1].gameObject.SetActive(true);

                        m_enemybulletList[1].transform.position = shotPosition;

                        var direction = m_shotPosList[1].transform.position - m_shotPos.position;

                        // Second shot, identical to step 1 but with slot 1 and aim point 1.
                        m_enemybulletList[1].SetBullet(isFaceRight, direction.x, direction.y);
                    }

                    if (m_behaviourTimer < 0.75f)
                    {
                        // Count 射擊時間
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        // Reset 射擊時間
                        m_behaviourTimer = 0f;

                        m_behaviourStateIndex++;

                        m_animator.Play(m_animatorParameterID_Shot, 0, 0f);

                    }

                    break;

                case 3:

                    if (m_isShotByAnimation)
                    {
                        m_isShotByAnimation = false;

                        // 發射子彈

                        // 重置
                        m_enemybulletList[2].gameObject.SetActive(false);

                        m_enemybulletList[2].gameObject.SetActive(true);

                        m_enemybulletList[2].transform.position = shotPosition;

                        var direction = m_shotPosList[2].transform.position - m_shotPos.position;

                        // Third shot, with slot 2 and aim point 2.
                        m_enemybulletList[2].SetBullet(isFaceRight, direction.x, direction.y);
                    }

                    if (m_behaviourTimer < 0.75f)
                    {
                        // Count 射擊時間
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        // Reset 射擊時間
                        m_behaviourTimer = 0f;

                        // Reset
                        m_animator.SetBool(m_animatorParameterID_Shot, false);

                        // After the third window the Shot bool is cleared so the animator can
                        // return to "Stand".
                        m_behaviourStateIndex++;
                    }

                    break;

                case 4:

                    // Ends the behaviour after three shots.
                    m_isInBehaviour = false;
                    m_isInAwait = true;

                    break;

                case 5:



                    break;

                case 6:



                    break;

                case 7:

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
    /// Two routes chosen at step 0. Below 14 life: a 1 s wind-up, a leap to the wall, a volley
    /// while leaping off, a second wall, another volley, then a drop. At 14 or more: a 2.5 s
    /// wind-up, a leap to one wall, a 0.5 s cling and a drop, with no volley fired from these
    /// steps.
    /// </summary>
    protected override void BehaviourSkill()
    {
        // PALI 3 -30%
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:

                    // 確認地板狀態是否為着地
                    if (isOnGround)
                    {
                        m_animator.SetBool(m_animatorParameterID_Skill, true);
                        m_behaviourTimer = 0f;

                        // Life 13 takes steps 1–8; life 14 or more jumps to step 10.
                        if (life < 14)
                        {
                            m_behaviourStateIndex++;
                        }
                        else
                        {
                            m_behaviourStateIndex = 10;
                        }
                    }

                    break;

                case 1:

                    // The wind-up counts 1 s of unscaled deltaTime, with Skill held set.
                    if (m_behaviourTimer < 1f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;

                        LookToTarget();

                        // 展示 Effect
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);

                        // Key 幀
                        m_animator.SetBool(m_animatorParameterID_Skill, false);
                        // Jump replaces Skill, and the boss leaps at the player at 400 sideways
                        // and 0.8 × m_jumpSpeed up, with gravity 0.6.
                        m_animator.SetBool(m_animatorParameterID_Jump, true);
                        m_rigidbody2D.gravityScale = 0.6f;

                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(400f, m_jumpSpeed * 0.8f);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-400f, m_jumpSpeed * 0.8f);
                        }

                        m_behaviourStateIndex++;
                    }

                    break;

                case 2:

                    {
                        // Unlike the attack behaviour, this wall check does not wait for the
                        // "Jump" state.
                        if (isHitFrontGround)
                        {
                            // Key幀
                            m_animator.SetBool(m_animatorParameterID_Climb, true);
                            FlipHorizontal();

                            // Ready 附壁
                            m_rigidbody2D.gravityScale = 0;
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex++;
                        }
                    }

                    break;

                case 3:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Climb))
                    {
                        // Boss做附壁動作

                        if (m_behaviourTimer < 0.25f)
                        {
                            // A 0.25 s cling. The timer is not reset here, so step 5's 1 s count
                            // starts from about 0.25.
                            m_behaviourTimer += GameDataCenter.deltaTime;
                        }
                        else
                        {
                            // Ready 跳攻擊
                            m_animator.SetBool(m_animatorParameterID_Climb, false);
                            m_rigidbody2D.gravityScale = 0.6f;

                            // 方向判定
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(400f, m_jumpSpeed * 0.6f);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-400f, m_jumpSpeed * 0.6f);
                            }

                            // The boss leaps off at 0.6 × m_jumpSpeed and always fires the full
                            // five-feather volley on this route.
                            m_behaviourStateIndex++;

                            // 發射子彈
                            ShotFeatherBulletOnWall();
                        }
                    }

                    break;

                case 4:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Jump))
                    {
                        if (isHitFrontGround)
                        {
                            // Key幀
                            m_animator.SetBool(m_animatorParameterID_Climb, true);
                            // Reaching the second wall, the boss clings and turns away from it.
                            FlipHorizontal();

                            // Ready 附壁
                            m_rigidbody2D.gravityScale = 0;
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex++;
                        }
                    }

                    break;

                case 5:

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    if (m_animatorStateInfo.IsName(m_animatorStateName_Climb))
                    {
                        // Boss做附壁動作

                        if (m_behaviourTimer < 1f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime;
                        }
                        else
                        {
                            m_behaviourTimer = 0f;
                            m_behaviourStateIndex++;

                            // After about 0.75 s more, Shot is set and a second full volley is
                            // fired from the wall.
                            m_animator.SetBool(m_animatorParameterID_Shot, true);

                            // 發射子彈
                            ShotFeatherBulletOnWall();
                        }
                    }

                    break;

                case 6:

                    // The boss holds on the wall for 0.5 s after the second volley, then drops
                    // with Climb and Shot cleared.
                    if (m_behaviourTimer < 0.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex++;

                        // Ready 下地
                        m_rigidbody2D.gravityScale = 1f;

                        m_animator.SetBool(m_animatorParameterID_Climb, false);
                        m_animator.SetBool(m_animatorParameterID_Shot, false);
                    }

                    break;

                case 7:

                    // On landing, Jump and Climb are cleared before step 8 ends the behaviour.
                    if (isOnGround)
                    {
                        // 展示 Effect
                        EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, bottomPosition);

                        // Reset
                        m_rigidbody2D.velocity = Vector2.zero;

                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_Climb, false);

                        m_behaviourStateIndex++;
                    }

                    break;

                case 8:

                    // Shared end step for both routes; step 13 also jumps here.
                    m_isInBehaviour = false;
                    m_isInAwait = true;

                    break;

                case 9:

                    break;

                case 10:

                    // The long route's wind-up lasts 2.5 s of unscaled time before the leap.
                    if (m_behaviourTimer < 2.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;

                        LookToTarget();

                        // 展示 Effect
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);

                        // Key 幀
                        m_animator.SetBool(m_animatorParameterID_Skill, false);
                        m_animator.SetBool(m_animatorParameterID_Jump, true);
                        m_rigidbody2D.gravityScale = 0.6f;

                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(400f, m_jumpSpeed * 0.8f);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-400f, m_jumpSpeed * 0.8f);
                        }

                        m_behaviourStateIndex++;
                    }

                    break;

                case 11:

                    {
                        // First wall contact on the long route; the boss clings and turns away.
                        if (isHitFrontGround)
                        {
                            // Key幀
                            m_animator.SetBool(m_animatorParameterID_Climb, true);
                            FlipHorizontal();

                            // Ready 附壁
                            m_rigidbody2D.gravityScale = 0;
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex++;
                        }
                    }

                    break;

                case 12:

                    // A 0.5 s cling, counted without a "Climb" state check. Then gravity returns
                    // and Climb is cleared.
                    if (m_behaviourTimer < 0.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex++;

                        // Ready 下地
                        m_rigidbody2D.gravityScale = 1f;

                        m_animator.SetBool(m_animatorParameterID_Climb, false);
                    }

                    break;

                case 13:

                    if (isOnGround)
                    {
                        // Reset
                        m_rigidbody2D.velocity = Vector2.zero;

                        // 展示 Effect
                        EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, bottomPosition);

                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_Climb, false);

                        // After landing, the step goes straight to 8 to finish, skipping the short
                        // route's other steps.
                        m_behaviourStateIndex = 8;
                    }

                    break;

                case 14:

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
    /// Fires the pool slot at m_bulletIndex from pos, but only if that slot is inactive.
    /// </summary>
    private void ShotBullet(Vector2 pos)
    {
        if (!m_enemybulletList[m_bulletIndex].gameObject.activeInHierarchy)
        {
            m_enemybulletList[m_bulletIndex].gameObject.SetActive(true);
            m_enemybulletList[m_bulletIndex].transform.position = pos;

            m_enemybulletList[m_bulletIndex].SetBullet(isFaceRight, 0f);
        }

        // The index advances even when the slot was busy and nothing fired. For example, with
        // three slots and slot 1 in flight, a call at index 1 fires nothing and the next call uses
        // slot 2.
        m_bulletIndex++;

        if (m_bulletIndex == m_bulletAmount)
        {
            m_bulletIndex = 0;
        }
    }

    /// <summary>
    /// Fires all five feathers at once: two from the body centre and three from shotPosition.
    /// </summary>
    private void ShotFeatherBulletOnWall()
    {
        var tempBias = 0.5f;
        // The first value of 0.5 is replaced at once, so tempBias is +1 facing right and -1 facing
        // left. It mirrors every x velocity.
        tempBias = isFaceRight ? 1 : -1;

        // This feather falls straight down at 280 from the centre, so its x needs no mirroring.
        m_featherBullet_0.gameObject.SetActive(true);
        m_featherBullet_0.transform.position = centerPosition;
        m_featherBullet_0.SetBullet(isFaceRight, 0f, -280f);

        // The other four all move downward, spread from nearly level (280, -10) to steep (160,
        // -200). The first x value is multiplied by tempBias.
        m_featherBullet_90.gameObject.SetActive(true);
        m_featherBullet_90.transform.position = shotPosition;
        m_featherBullet_90.SetBullet(isFaceRight, 280f * tempBias, -10f);

        m_featherBullet_45.gameObject.SetActive(true);
        m_featherBullet_45.transform.position = shotPosition;
        m_featherBullet_45.SetBullet(isFaceRight, 200f * tempBias, -160f);

        m_featherBullet_60.gameObject.SetActive(true);
        m_featherBullet_60.transform.position = shotPosition;
        m_featherBullet_60.SetBullet(isFaceRight, 240f * tempBias, -90f);

        m_featherBullet_30.gameObject.SetActive(true);
        m_featherBullet_30.transform.position = centerPosition;
        m_featherBullet_30.SetBullet(isFaceRight, 160f * tempBias, -200f);
    }

    /// <summary>
    /// Fires the three middle feathers. Their angles are a little steeper than in the full volley
    /// (-180 and -240 instead of -160 and -200). Because each feather is one object, it is moved
    /// and re-aimed if still in flight.
    /// </summary>
    private void ShotFeatherBulletLessOnWall()
    {
        var tempBias = 0.5f;
        tempBias = isFaceRight ? 1 : -1;

        m_featherBullet_45.gameObject.SetActive(true);
        m_featherBullet_45.transform.position = shotPosition;
        m_featherBullet_45.SetBullet(isFaceRight, 200f * tempBias, -180f);

        m_featherBullet_60.gameObject.SetActive(true);
        m_featherBullet_60.transform.position = shotPosition;
        m_featherBullet_60.SetBullet(isFaceRight, 240f * tempBias, -90f);

        m_featherBullet_30.gameObject.SetActive(true);
        m_featherBullet_30.transform.position = centerPosition;
        m_featherBullet_30.SetBullet(isFaceRight, 160f * tempBias, -240f);
    }

    #endregion

    #region Boss State

    /// <summary>
    /// Ignored once isDead is set. Damage is first changed by weapon. Life, death and the buffer
    /// change only when not buffered, but the all-force achievement check and the flame hurt
    /// reaction run even while buffered.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        if (!isDead)
        {
            // 共通參數
            if (weapon == WeaponType.Stand)
            {
                // Stand hits always deal 1 or 2. For example, 5 becomes 2 and 0 becomes 1.
                damage = Mathf.Clamp(damage, 1, 2);
            }
            else if (weapon == WeaponType.Flame && damage > m_flameDamage)
            {
                // A flame hit above m_flameDamage deals 28; a flame hit at or below it goes to
                // CalculateDamage.
                damage = 28;
            }
            else
            {
                // The damage passed in is discarded here; CalculateDamage(weapon) decides the
                // amount.
                damage = CalculateDamage(weapon);
            }

            // 確認是否在無敵時間
            if (!isBuffer)
            {
                // 扣除血量
                life -= damage;

                // 展示 受傷效果
                ShowDamageNumberEffect(damage);

                // Runs after life is reduced, whatever the outcome.
                CheckAchievement_DefeatedByOneShot();

                // Life is clamped at 0 and isDead set. A later call then returns at once through
                // the !isDead guard.
                if (life <= 0)
                {
                    life = 0;
                    isDead = true;
                }
                else
                {
                    // A surviving hit plays the hit-flash coroutine; a fatal one does not.
                    isDead = false;

                    // HIT特效燈號
                    StartCoroutine(HitEffectCoroutine());
                }

                // 啟動 Buffer
                isBuffer = true;

                // Reset Buffer Timer
                m_bufferTimer = 0f;

                // Each case marks which force has hit the boss, plays the hit sound and calls
                // Destroy on death. Some cases also start a status state while the boss is alive
                // and in the None state.
                switch (weapon)
                {
                    case WeaponType.Ice:

                        m_isDamagedByIceForce = true;

                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            // 確認 Boss 死亡後，執行 Boos 消滅流程
                            Destroy();
                        }
                        else
                        {
                            // 當 Boss 尚未死亡，施放效果
                            if (m_freezeTime > 0f && state == EnemyStateType.None)
                            {
                                // The freeze can start only once, because m_isOnceFreeze is
                                // cleared the first time it triggers.
                                if (m_isOnceFreeze)
                                {
                                    m_isOnceFreeze = false;

                                    StartFreezeState();
                                }
                            }
                        }

                        break;

                    case WeaponType.Acid:

                        m_isDamagedByAcidForce = true;

                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            // 確認 Boss 死亡後，執行 Boos 消滅流程
                            Destroy();
                        }

                        break;

                    case WeaponType.Flame:

                        m_isDamagedByFlameForce = true;
                        // Any flame hit sets m_wasNotDamagedByWeaknessForce to false.
                        m_wasNotDamagedByWeaknessForce = false;

                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            // 測試成就
                            CheckAchievement_HasDefeatByWeaknessForce();

                            // 確認 Boss 死亡後，執行 Boos 消滅流程
                            Destroy();
                        }
                        else
                        {
                            // 當 Boss 尚未死亡，施放效果
                            if (m_burnTime > 0f && state == EnemyStateType.None)
                            {
                                // The burn starts only when m_burnTime is positive and no other
                                // state is running, so a flame hit during a freeze or burn does
                                // not restart it.
                                StartBurnState();
                            }
                        }

                        break;

                    case WeaponType.Storm:

                        m_isDamagedByStormForce = true;

                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            // 確認 Boss 死亡後，執行 Boos 消滅流程
                            Destroy();
                        }

                        break;

                    case WeaponType.Thunder:

                        m_isDamagedByThunderForce = true;

                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            // 確認 Boss 死亡後，執行 Boos 消滅流程
                            Destroy();
                        }
                        else
                        {
                            // 當 Boss 尚未死亡，施放效果
                            if (m_palsyTime > 0f && state == EnemyStateType.None)
                            {
                                // The same rule as for burn applies to the palsy state.
                                StartPalsyState();
                            }
                        }

                        break;

                    case WeaponType.Earth:

                        m_isDamagedByEarthForce = true;

                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            // 確認 Boss 死亡後，執行 Boos 消滅流程
                            Destroy();
                        }

                        break;

                    case WeaponType.Soundwave:

                        m_isDamagedBySoundwaveForce = true;

                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            // 確認 Boss 死亡後，執行 Boos 消滅流程
                            Destroy();
                        }

                        break;

                    case WeaponType.Light:

                        m_isDamagedByLightForce = true;

                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            // 確認 Boss 死亡後，執行 Boos 消滅流程
                            Destroy();
                        }

                        break;

                    default:

                        // Stand and any other weapon without a case land here.
                        m_isDamagedByStandForce = true;

                        // Sound
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            // 測試成就
                            if (m_isOnBurnDamage)
                            {
                                // A death caused by a burn tick is credited through the burn flag.
                                CheckAchievement_HasDefeatByWeaknessForce();
                            }
                            else
                            {
                                CheckAchievement_HasDefeatByStreamForce();
                            }

                            // 確認 Boss 死亡後，執行 Boos 消滅流程
                            Destroy();
                        }

                        break;
                }
            }

            // 測試成就
            CheckAchievement_AttackBossWithUseAllForce();

            // Hurt
            if (!isDead)
            {
                // CheckAchievement_AttackBossWithUseAllForce has just run for every call that got
                // past the isDead guard. The hurt reaction below runs only for a living boss.
                switch (weapon)
                {
                    case WeaponType.Flame:

                        // Only a flame hit during Shot, None or Move interrupts the boss; during
                        // Jump, Attack or Skill the behaviour continues.
                        if (CurrentBehaviour == BehaviourShot || CurrentBehaviour == BehaviourNone || CurrentBehaviour == BehaviourMove)
                        {
                            LookToTarget();

                            m_animator.SetTrigger(m_animatorParameterID_Hurt);

                            m_rigidbody2D.gravityScale = 1f;

                            if (isFaceRight)
                            {
                                // A 30-unit knockback pushes the boss opposite to its facing,
                                // after it has turned to the target.
                                m_rigidbody2D.velocity = new Vector2(-30f, 0f);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(30f, 0f);
                            }

                            // The behaviour list restarts from entry 0 after the hurt pause.
                            m_behaviourIndex = 0;

                            m_behaviourTimer = 0f;
                            m_isOnHurt = true;

                            m_isInBehaviour = false;
                            m_isInAwait = true;

                            // Called at once so the hurt countdown begins this frame.
                            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// The base ending runs first, then the ice-break effect and sound play at the body centre.
    /// </summary>
    protected override void EndFreezeState()
    {
        base.EndFreezeState();

        // Effect
        EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);

        // Sound
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }

    #endregion

    #region Boss Stage Life Cycle Function

    public override void Reset()
    {
        // Base Call
        base.Reset();
    }

    /// <summary>
    /// Must run before any behaviour fires, because it creates the storm pool and tornado that
    /// BehaviourShot and _ShotTornadoBullet use.
    /// </summary>
    public override void Initialize()
    {
        // Base Call
        base.Initialize();

        // The pool is sized from m_bulletAmount (3), matching the three direct slot indexes in
        // BehaviourShot.
        m_enemybulletList = new EnemyBullet[m_bulletAmount];

        {
            // The tornado comes from a Resources prefab, so the prefab must exist under that
            // Resources path.
            var enemybulletReference = Resources.Load("Prefabs/EnemyBullet/BossBulletStormTornedo") as GameObject;

            var enemybulletGameObject = Instantiate(enemybulletReference) as GameObject;

            m_enemyBulletStormTornedo = enemybulletGameObject.GetComponent<EnemyBullet>();
            // Bullets are parented to the boss's parent, not the boss, so they do not move or flip
            // with it. Each starts inactive at the origin.
            m_enemyBulletStormTornedo.transform.parent = transform.parent;
            m_enemyBulletStormTornedo.transform.position = Vector2.zero;
            m_enemyBulletStormTornedo.gameObject.SetActive(false);
        }

        {
            var enemybulletReference = Resources.Load("Prefabs/EnemyBullet/BossBulletStorm") as GameObject;

            // One storm bullet is instantiated per pool slot from the same prefab.
            for (int i = 0; i < m_bulletAmount; i++)
            {
                var enemybulletGameObject = Instantiate(enemybulletReference) as GameObject;

                m_enemybulletList[i] = enemybulletGameObject.GetComponent<EnemyBullet>();
                m_enemybulletList[i].transform.parent = transform.parent;
                m_enemybulletList[i].transform.position = Vector2.zero;
                m_enemybulletList[i].gameObject.SetActive(false);
            }
        }


        // 重置五個 Feather 攻擊球
        m_featherBullet_0.transform.position = Vector2.zero;
        // The five feathers are existing scene objects, not instantiated here; they are only
        // parked at the origin and hidden.
        m_featherBullet_0.gameObject.SetActive(false);

        m_featherBullet_30.transform.position = Vector2.zero;
        m_featherBullet_30.gameObject.SetActive(false);

        m_featherBullet_45.transform.position = Vector2.zero;
        m_featherBullet_45.gameObject.SetActive(false);

        m_featherBullet_60.transform.position = Vector2.zero;
        m_featherBullet_60.gameObject.SetActive(false);

        m_featherBullet_90.transform.position = Vector2.zero;
        m_featherBullet_90.gameObject.SetActive(false);
    }

    #endregion

    #region Animator Event

    /// <summary>
    /// Animation event: plays the sound and raises the flag that the current shot step consumes on
    /// its next frame.
    /// </summary>
    private void _ShotStormBullet()
    {
        // Sound
        AudioManager.instance.PlaySound(SoundType.CANO_ShotStormTornado);

        m_isShotByAnimation = true;
    }

    /// <summary>
    /// Animation event that fires the tornado immediately, rather than through a flag.
    /// </summary>
    private void _ShotTornadoBullet()
    {
        LookToTarget();

        // Sound
        AudioManager.instance.PlaySound(SoundType.CANO_ShotStormTornado);

        // The tornado spawns at the shot x but at the camera's y, not the boss's height.
        Vector2 tempPositionAdjustment = new Vector2(shotPosition.x, m_cameraTrans.position.y);
        // Deactivating first restarts the tornado even if it is still active.
        m_enemyBulletStormTornedo.gameObject.SetActive(false);

        m_enemyBulletStormTornedo.gameObject.SetActive(true);

        m_enemyBulletStormTornedo.transform.position = tempPositionAdjustment;

        // At 13 life or less the tornado gets 95, otherwise 80.
        if (life < 14)
        {
            m_enemyBulletStormTornedo.SetBullet(isFaceRight, 95f);
        }
        else
        {
            m_enemyBulletStormTornedo.SetBullet(isFaceRight, 80f);
        }
    }

    #endregion

    #region Test Achievement Function Override

    protected override void CheckAchievement_HasDefeated()
    {
        // Every defeat is passed straight to the achievement handler.
        AchievementHandler.instance.HandleAchievement_04_DefeatPali();
    }

    protected override void CheckAchievement_HasDefeatByStreamForce()
    {
        // The per-boss flag is written and saved only the first time. A repeat defeat skips the
        // save.
        if (!AchievementHandler.instance.achievementStats.isDefeatBossPaliByStreamForce)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossPaliByStreamForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }

        // The eight-boss check runs on every call, whether or not the flag was already set.
        AchievementHandler.instance.HandleAchievement_18_Defeat8BossWithUsingStreamForce();
    }

    protected override void CheckAchievement_HasDefeatByWeaknessForce()
    {
        // Same save-once pattern as the stream-force check, using the matching flag.
        if (!AchievementHandler.instance.achievementStats.isDefeatBossPaliByWeaknessForce)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossPaliByWeaknessForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }

        // The eight-boss check runs on every call, as in the stream-force version.
        AchievementHandler.instance.HandleAchievement_22_Defeat8BossWithUsingWeaknessForceOfThem();
    }

    #endregion
}

/*
 * Runs a boss enemy as a frame-driven state machine: while enabled, Update calls UpdateState,
 * which refreshes the target and the hit buffer and then invokes the CurrentState delegate. In the
 * normal state, OnNoneState calls the CurrentBehaviour delegate, which is one of the Behaviour
 * methods. Each behaviour steps through m_behaviourStateIndex using ground checks, timers and
 * rigidbody velocities. When a behaviour finishes it sets m_isInAwait, and AwaitToNextBehaviour
 * picks the next entry of m_behaviourList once the animator is back in Stand. Comparing life
 * against 14 switches jump, shot, attack and skill between variants, and while the tag is "Shield"
 * ApplyDamage ignores hits. Acid bullets and splashes are pooled once in Initialize and re-fired
 * by index.
 */
using UnityEngine;

public class BossDagula : Boss
{
    [Header("Room Refer Position")]
    [SerializeField] private Transform m_roomLeftPos;
    /// <summary>
    /// Reads the marker Transform and converts its position to a Vector2, dropping z. The
    /// serialized Transform must be assigned, or reading this property throws.
    /// </summary>
    private Vector2 roomLeftPosition
    {
        get { return m_roomLeftPos.position; }
    }
    [SerializeField] private Transform m_roomRightPos;
    /// <summary>
    /// Same Vector2 conversion as the left marker, applied to the right-hand room marker.
    /// </summary>
    private Vector2 roomRightPosition
    {
        get { return m_roomRightPos.position; }
    }
    [SerializeField] private Transform m_roomCenterPos;
    /// <summary>
    /// BehaviourSkill uses this x coordinate twice: to choose which way to leap, and to decide when
    /// the leap has reached the middle of the room.
    /// </summary>
    private Vector2 roomCenterPosition
    {
        get { return m_roomCenterPos.position; }
    }

    /// <summary>
    /// The left and right splash markers share one pooled array, m_enemybulletSplashList. The left
    /// splash for marker i sits in slot i. The right splash for marker i sits in slot i plus the
    /// left list's length.
    /// </summary>
    [Header("Splash Position")]
    [SerializeField] private Transform[] m_splashPosLeftList;
    /// <summary>
    /// Needs to be assigned together with the left list, because Initialize sizes the splash pool
    /// from the sum of both list lengths.
    /// </summary>
    [SerializeField] private Transform[] m_splashPosRightList;
    /// <summary>
    /// Pool of m_bulletAmount acid bullets created in Initialize. Jump indexes slots 0 to 4
    /// directly, and Shot indexes slots 0 to 3, so the pool must hold at least five bullets.
    /// </summary>
    private EnemyBullet[] m_enemybulletList;
    /// <summary>
    /// Splash objects created in Initialize, one per left or right marker. They are only ever
    /// activated here and never deactivated.
    /// </summary>
    private GameObject[] m_enemybulletSplashList;
    /// <summary>
    /// Cursor into the left markers during a skill splash wave. Landing in skill state 4 sets it to
    /// 0, and it is set back to 0 again when each wave ends.
    /// </summary>
    private int m_splashIndexLeft;
    /// <summary>
    /// Cursor into the right markers. It advances in step with the left cursor, but the end of a
    /// wave is decided by the left cursor alone.
    /// </summary>
    private int m_splashIndexRight;

    [Header("Boss Attribute")]
    [SerializeField]
    private float m_moveSpeed = 250;
    [SerializeField]
    private float m_littleJumpSpeed = 300;
    [SerializeField]
    private float m_bigJumpSpeed = 500;

    [Header("Boss Time Attribute")]
    [SerializeField]
    private float m_shotRate = 0.3f;
    [SerializeField]
    private float m_skillTime = 2;
    /// <summary>
    /// Not serialized, so it always starts at 5. It is the size of the bullet pool and the wrap
    /// point for ShotBullet's index.
    /// </summary>
    private int m_bulletAmount = 5;

    /// <summary>
    /// Hashes are computed once so the Animator calls don't hash strings every frame. Each name
    /// must match a parameter on the Animator controller.
    /// </summary>
    private readonly int m_animatorParameterID_Stand = Animator.StringToHash("Stand");
    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");
    private readonly int m_animatorParameterID_Hurt = Animator.StringToHash("Hurt");
    private readonly int m_animatorParameterID_PrepareJump = Animator.StringToHash("PrepareJump");
    private readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");
    private readonly int m_animatorParameterID_PrepareShot = Animator.StringToHash("PrepareShot");
    /// <summary>
    /// This hash is also passed to Animator.Play in BehaviourShot. Play takes a state hash, so the
    /// controller needs a state named "Shot" as well as the parameter.
    /// </summary>
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
    private readonly int m_animatorParameterID_PrepareSkill = Animator.StringToHash("PrepareSkill");
    private readonly int m_animatorParameterID_Skill = Animator.StringToHash("Skill");
    private readonly int m_animatorParameterID_SkillJump = Animator.StringToHash("SkillJump");
    /// <summary>
    /// State names rather than parameters. AwaitToNextBehaviour matches the current state against
    /// "Stand", and skill state 6 plays "Move" directly.
    /// </summary>
    private readonly string m_animatorStateName_Stand = "Stand";
    private readonly string m_animatorStateName_Move = "Move";

    /// <summary>
    /// Nothing runs while isEnable is false: no target update, no buffer countdown, no behaviour.
    /// </summary>
    protected override void Update()
    {
        if (isEnable)
        {
            UpdateState();
        }
    }

    /// <summary>
    /// Target and buffer are updated before the state delegate runs, so behaviours in this frame
    /// see fresh facing and invulnerability data.
    /// </summary>
    protected override void UpdateState()
    {
        UpdateTarget();
        UpdateBuffer();
        CurrentState();
    }

    /// <summary>
    /// The body is empty and base is not called, so no trigger-exit handling runs for this boss.
    /// </summary>
    protected override void OnTriggerExit2D(Collider2D other)
    {
    }

    /// <summary>
    /// The hurt sprite is shown exactly while the post-hit buffer is active. The current behaviour
    /// then advances by one step.
    /// </summary>
    protected override void OnNoneState()
    {
        m_hurtSpriteRenderer.enabled = isBuffer;
        CurrentBehaviour();
    }

    /// <summary>
    /// Runs the base gravity handling first and then also raises the Jump animator flag.
    /// </summary>
    public override void OnGravityState()
    {
        base.OnGravityState();
        m_animator.SetBool(m_animatorParameterID_Jump, true);
    }

    /// <summary>
    /// Called every frame while a behaviour is not running. The argument is the entry at
    /// m_behaviourIndex, read before the index is advanced below.
    /// </summary>
    protected override void AwaitToNextBehaviour(Behaviour type)
    {
        // A pending hurt pause takes priority over everything else. Its timer counts unscaled
        // deltaTime up to m_hurtTime.
        if (m_isOnHurt)
        {
            if (m_behaviourTimer < m_hurtTime)
            {
                m_behaviourTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_behaviourTimer = 0;
                // Rebind resets the Animator, which drops the Hurt animation so it can reach Stand
                // again.
                m_animator.Rebind();
                m_isOnHurt = false;
            }
            return;
        }
        // The next behaviour is only chosen once the animator reports Stand on layer 0. Until then
        // the check repeats every frame, so a finishing animation delays the switch.
        if (m_isInAwait)
        {
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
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

                // A new behaviour always starts at state 0 with a cleared timer.
                m_behaviourStateIndex = 0;
                m_behaviourTimer = 0;
                m_isInAwait = false;
                m_isInBehaviour = true;
                // Set here on every switch; no method in this class reads it.
                m_isOnceBehaviour = true;
                // Advances round-robin through the list. For example, with 3 entries and index 2,
                // this switch uses entry 2 and the index then wraps to 0.
                m_behaviourIndex++;
                if (m_behaviourIndex == m_behaviourList.Length)
                {
                    m_behaviourIndex = 0;
                }
            }
        }
    }

    /// <summary>
    /// Idle behaviour: waits m_idleTime in scaled time, stops the body, and then hands over to the
    /// await logic.
    /// </summary>
    protected override void BehaviourNone()
    {
        if (m_isInBehaviour)
        {
            // The timer counts deltaTime scaled by m_actionTimeScale, so a reduced action scale
            // stretches the idle wait.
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
    /// A single hop toward the target. State 0 launches, state 1 handles either a wall hit or the
    /// landing, and state 2 waits for the landing after a wall rebound. Cases 3 to 5 do nothing.
    /// </summary>
    protected override void BehaviourMove()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    if (isOnGround) // 在地面上 <=> 起跳
                    {
                        LookToTarget();
                        m_animator.SetBool(m_animatorParameterID_Move, true);
                        // Lifts the body 4 units before launching. The landing test in state 1 is
                        // isOnGround, so without the lift that state could read the boss as still
                        // grounded and end the hop at once.
                        transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                        if (isFaceRight)
                        {
                            // With the defaults, the launch velocity is (±125, 300): half of
                            // m_moveSpeed horizontally and the little-jump speed vertically.
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.5f, m_littleJumpSpeed);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.5f, m_littleJumpSpeed);
                        }
                        m_behaviourStateIndex++;
                    }
                    break;
                case 1:
                    if (isHitFrontGround) // 碰到墙壁 <=> 理论上受伤会碰到地面，导致吃不到动画事件
                    {
                        FlipHorizontal();
                        if (isFaceRight)
                        {
                            // After flipping, the boss drifts away from the wall at a quarter
                            // speed (62.5) and keeps its current vertical velocity.
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.25f, m_rigidbody2D.velocity.y);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.25f, m_rigidbody2D.velocity.y);
                        }
                        // State 2 only waits for the ground, so one hop rebounds off a wall at
                        // most once.
                        m_behaviourStateIndex++;
                    }
                    else if (isOnGround) // 落地 <=> 结束
                    {
                        AudioManager.instance.PlaySound(SoundType.CANO_Landing);
                        EffectManager.instance.PlayEffect(EffectType.LandingSplashSmall, bottomPosition);
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Move, false);
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                    }
                    break;
                case 2:
                    // The landing code is the same as in state 1: sound, small splash, stop, clear
                    // Move, then hand back to await.
                    if (isOnGround) // 落地 <=> 结束
                    {
                        AudioManager.instance.PlaySound(SoundType.CANO_Landing);
                        EffectManager.instance.PlayEffect(EffectType.LandingSplashSmall, bottomPosition);
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Move, false);
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                    }
                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 5:
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Large jump toward the target. When life is below 14 it adds a one-second wind-up and
    /// releases a five-bullet acid spray at take-off.
    /// </summary>
    protected override void BehaviourJump()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    if (isOnGround) // 在地面上 <=> 更改播放动画
                    {
                        LookToTarget();
                        // Life 14 or more skips the wind-up and goes straight to the launch in
                        // state 2. For example, life 13 takes state 1 and life 14 takes state 2.
                        if (life < 14)
                        {
                            m_animator.SetTrigger(m_animatorParameterID_PrepareJump);
                            m_behaviourStateIndex = 1;
                        }
                        else
                        {
                            m_behaviourStateIndex = 2;
                        }
                    }
                    break;
                case 1:// 跳跃前预备
                    // The wind-up lasts one second of scaled time before the launch.
                    if (m_behaviourTimer < 1.0f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        m_behaviourStateIndex++;
                    }
                    break;
                case 2:
                    // Lifts 4 units first, so the landing check in state 3 does not end the jump
                    // on the frame it starts.
                    transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                    m_animator.SetBool(m_animatorParameterID_Jump, true);
                    if (isFaceRight)
                    {
                        // The horizontal speed grows with the horizontal distance to the target. A
                        // target 100 units away gives 148 toward the facing side, combined with
                        // 500 upward.
                        m_rigidbody2D.velocity = new Vector2(distanceWithTargetByHorizontal + 48, m_bigJumpSpeed);
                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(-distanceWithTargetByHorizontal - 48, m_bigJumpSpeed);
                    }
                    // The spray is only released in the low-life variant, at the same moment as
                    // the launch.
                    if (life < 14)
                    {
                        AudioManager.instance.PlaySound(SoundType.CANO_ShotAcidBullet);
                        EffectManager.instance.PlayEffect(EffectType.LandingSplash, new Vector2(m_bottomPos.position.x, m_bottomPos.position.y - 4));
                        // Each bullet is switched off and on again so its enable logic reruns even
                        // if it was still in flight. It then restarts from shotPosition.
                        for (int i = 0; i < m_enemybulletList.Length; i++)
                        {
                            m_enemybulletList[i].gameObject.SetActive(false);
                            m_enemybulletList[i].gameObject.SetActive(true);
                            m_enemybulletList[i].transform.position = shotPosition;
                        }
                        // Bullets 1, 3 and 4 are aimed opposite to the facing, so the spray covers
                        // both sides. The index use here needs all five pool slots.
                        m_enemybulletList[0].SetBullet(isFaceRight, 100, 200);
                        m_enemybulletList[1].SetBullet(!isFaceRight, 75, 270);
                        m_enemybulletList[2].SetBullet(isFaceRight, 150, 350);
                        m_enemybulletList[3].SetBullet(!isFaceRight, 90, 320);
                        m_enemybulletList[4].SetBullet(!isFaceRight, 20, 450);
                    }
                    m_behaviourStateIndex++;
                    break;
                case 3:
                    // Unlike in Move, the landing test below is not an else branch, so a frame
                    // that both hits a wall and lands still ends the jump.
                    if (isHitFrontGround)
                    {
                        FlipHorizontal();
                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.5f, m_rigidbody2D.velocity.y);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.5f, m_rigidbody2D.velocity.y);
                        }
                        m_behaviourStateIndex++;
                    }
                    // Ending the jump clears the Jump flag, which OnGravityState and state 2 had
                    // raised.
                    if (isOnGround) // 落地 <=> 结束
                    {
                        AudioManager.instance.PlaySound(SoundType.CANO_Landing);
                        EffectManager.instance.PlayEffect(EffectType.LandingSplash, bottomPosition);
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                    }
                    break;
                case 4:
                    if (isOnGround) // 落地 <=> 结束
                    {
                        AudioManager.instance.PlaySound(SoundType.CANO_Landing);
                        EffectManager.instance.PlayEffect(EffectType.LandingSplash, bottomPosition);
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                    }
                    break;
                case 5:
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Life above 14 gives a plain hop identical to Move. Life 14 or below gives the shielded
    /// bouncing charge instead.
    /// </summary>
    protected override void BehaviourAttack()
    {
        if (m_isInBehaviour)
        {
            // At exactly 14 this is false, so the shielded charge is used.
            if (life > 14)
            {
                switch (m_behaviourStateIndex)
                {
                    case 0:
                        if (isOnGround) // 在地面上 <=> 起跳
                        {
                            LookToTarget();
                            m_animator.SetBool(m_animatorParameterID_Move, true);
                            // The same 4-unit lift as in Move, so state 1's landing test does not
                            // fire on the launch frame.
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.5f, m_littleJumpSpeed);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.5f, m_littleJumpSpeed);
                            }
                            m_behaviourStateIndex++;
                        }
                        break;
                    case 1:
                        if (isHitFrontGround) // 碰到墙壁 <=> 理论上受伤会碰到地面，导致吃不到动画事件
                        {
                            FlipHorizontal();
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.25f, m_rigidbody2D.velocity.y);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.25f, m_rigidbody2D.velocity.y);
                            }
                            m_behaviourStateIndex++;
                        }
                        else if (isOnGround) // 落地 <=> 结束
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_Landing);
                            EffectManager.instance.PlayEffect(EffectType.LandingSplashSmall, bottomPosition);
                            m_rigidbody2D.velocity = Vector2.zero;
                            m_animator.SetBool(m_animatorParameterID_Move, false);
                            m_isInBehaviour = false;
                            m_isInAwait = true;
                        }
                        break;
                    case 2:
                        if (isOnGround) // 落地 <=> 结束
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_Landing);
                            EffectManager.instance.PlayEffect(EffectType.LandingSplashSmall, bottomPosition);
                            m_rigidbody2D.velocity = Vector2.zero;
                            m_animator.SetBool(m_animatorParameterID_Move, false);
                            m_isInBehaviour = false;
                            m_isInAwait = true;
                        }
                        break;
                    case 3:
                        break;
                    case 4:
                        break;
                    case 5:
                        break;
                }
            }
            else // Shield
            {
                // Shield charge: hop straight up, dash sideways on the way down, and bounce four
                // times on landing. A final low hop drops the shield, then there is a half-second
                // pause.
                switch (m_behaviourStateIndex)
                {
                    case 0:
                        if (isOnGround) // 在地面上 <=> 起跳
                        {
                            LookToTarget();
                            m_animator.SetBool(m_animatorParameterID_Move, true);
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                            // Zero horizontal speed, so the dash only begins once the boss starts
                            // falling in state 1.
                            m_rigidbody2D.velocity = new Vector2(0, m_littleJumpSpeed);
                            m_behaviourStateIndex++;
                        }
                        break;
                    case 1:
                        // A negative vertical velocity marks the apex as passed. From here on the
                        // boss is tagged Shield and ApplyDamage ignores every hit until state 6.
                        if (m_rigidbody2D.velocity.y < 0) // 向下降落时执行攻击
                        {
                            m_behaviourStateIndex++;
                            // Vertical speed is set to 0 so the dash starts level, with gravity
                            // taking over from there.
                            tag = "Shield";
                            m_animator.SetBool(m_animatorParameterID_Attack, true);
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0);
                            }
                        }
                        break;
                    case 2:
                        // Wall hits flip the boss and keep full dash speed without advancing the
                        // state, so any number of wall rebounds can happen before the next
                        // landing.
                        if (isHitFrontGround) // 碰到墙壁 <=> 理论上受伤会碰到地面，导致吃不到动画事件
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            FlipHorizontal();
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                        }
                        else if (isOnGround) // 落地 <=> 进入跳跃
                        {
                            // Each landing in states 2 to 5 bounces the boss back up at full dash
                            // speed and advances one state, giving four bounces in total.
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            EffectManager.instance.PlayEffect(EffectType.LandingSplash, bottomPosition, isFaceRight);
                            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8, true, 10, 0.1f);

                            // The 4-unit lift keeps the next state's landing test from firing on
                            // the frame of the bounce.
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_littleJumpSpeed);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_littleJumpSpeed);
                            }
                            m_behaviourStateIndex++;
                        }
                        break;
                    case 3:
                        if (isHitFrontGround) // 碰到墙壁 <=> 理论上受伤会碰到地面，导致吃不到动画事件
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            FlipHorizontal();
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                        }
                        else if (isOnGround) // 落地 <=> 进入跳跃
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            EffectManager.instance.PlayEffect(EffectType.LandingSplash, bottomPosition, isFaceRight);
                            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8, true, 10, 0.1f);
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_littleJumpSpeed);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_littleJumpSpeed);
                            }
                            m_behaviourStateIndex++;
                        }
                        break;
                    // States 3 to 5 repeat state 2's handling of a wall or a landing. Only the
                    // state index they advance to differs.
                    case 4:
                        if (isHitFrontGround) // 碰到墙壁 <=> 理论上受伤会碰到地面，导致吃不到动画事件
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            FlipHorizontal();
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                        }
                        else if (isOnGround) // 落地 <=> 进入跳跃
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            EffectManager.instance.PlayEffect(EffectType.LandingSplash, bottomPosition, isFaceRight);
                            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8, true, 10, 0.1f);
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_littleJumpSpeed);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_littleJumpSpeed);
                            }
                            m_behaviourStateIndex++;
                        }
                        break;
                    case 5:
                        if (isHitFrontGround) // 碰到墙壁 <=> 理论上受伤会碰到地面，导致吃不到动画事件
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            FlipHorizontal();
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                        }
                        else if (isOnGround) // 落地 <=> 进入跳跃
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            EffectManager.instance.PlayEffect(EffectType.LandingSplash, bottomPosition, isFaceRight);
                            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8, true, 10, 0.1f);
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_littleJumpSpeed);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_littleJumpSpeed);
                            }
                            m_behaviourStateIndex++;
                        }
                        break;
                    // The fifth landing ends the shielded phase. The tag goes back to m_initialTag
                    // so damage is accepted again, and the boss makes a half-height hop of 150.
                    case 6:
                        if (isHitFrontGround) // 碰到墙壁 <=> 理论上受伤会碰到地面，导致吃不到动画事件
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            FlipHorizontal();
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
                            }
                        }
                        else if (isOnGround) // 落地 <=> 结束
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            // The state advances before the landing effects; nothing else in this
                            // branch depends on that order.
                            m_behaviourStateIndex++;
                            tag = m_initialTag;
                            EffectManager.instance.PlayEffect(EffectType.LandingSplash, bottomPosition, isFaceRight);
                            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8, true, 10, 0.1f);
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                            m_animator.SetBool(m_animatorParameterID_Attack, false);
                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_littleJumpSpeed * 0.5f);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_littleJumpSpeed * 0.5f);
                            }
                        }
                        break;
                    // Landing after the final hop clears the Move flag that state 0 set and stops
                    // the body.
                    case 7:
                        if (isOnGround) // 落地 <=> 结束
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_ShieldBounce);
                            EffectManager.instance.PlayEffect(EffectType.LandingSplash, bottomPosition);
                            m_animator.SetBool(m_animatorParameterID_Move, false);
                            m_rigidbody2D.velocity = Vector2.zero;
                            m_behaviourStateIndex++;
                        }
                        break;
                    case 8:
                        if (m_behaviourTimer < 0.5f)
                        {
                            // This pause counts unscaled deltaTime, so m_actionTimeScale does not
                            // stretch it, unlike most other timers here.
                            m_behaviourTimer += GameDataCenter.deltaTime;
                        }
                        else
                        {
                            m_behaviourTimer = 0;
                            m_behaviourStateIndex++;
                        }
                        break;
                    // The behaviour only finishes here; AwaitToNextBehaviour then waits for Stand
                    // before starting the next one.
                    case 9:
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                        break;
                    case 10:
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
    /// Acid shooting. Life 14 or more fires four bullets one at a time, m_shotRate apart. Life
    /// below 14 fires all four at once after the same one-second shielded wind-up.
    /// </summary>
    protected override void BehaviourShot()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    if (isOnGround) // 在地面上 <=> 更改播放动画
                    {
                        LookToTarget();
                        m_animator.SetTrigger(m_animatorParameterID_PrepareShot);
                        // The boss stays shielded from the wind-up until the first shot in state 1
                        // or state 11 resets the tag.
                        tag = "Shield";
                        // Jumps straight to state 11, skipping cases 1 to 6 of the staggered
                        // sequence.
                        if (life < 14)
                        {
                            m_behaviourStateIndex = 11;
                        }
                        else
                        {
                            m_behaviourStateIndex = 1;
                        }
                    }
                    break;
                // With the defaults, the bullets leave at about 1.0, 1.3, 1.6 and 1.9 seconds of
                // scaled time after the wind-up starts. Each timer drops its overshoot when reset,
                // so every gap rounds up to whole frames.
                case 1:
                    if (m_behaviourTimer < 1.0f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        tag = m_initialTag;
                        AudioManager.instance.PlaySound(SoundType.CANO_ShotAcidBullet);
                        // The first shot uses the Shot trigger. Later shots call Play from time 0
                        // so the animation restarts for each bullet.
                        m_animator.SetTrigger(m_animatorParameterID_Shot);

                        // Each slot is toggled off and on before it is placed, so a bullet still
                        // flying from an earlier volley is restarted rather than skipped.
                        m_enemybulletList[0].gameObject.SetActive(false);
                        m_enemybulletList[0].gameObject.SetActive(true);
                        m_enemybulletList[0].transform.position = shotPosition;
                        m_enemybulletList[0].SetBullet(isFaceRight, 100, 200);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 2:
                    if (m_behaviourTimer < m_shotRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        AudioManager.instance.PlaySound(SoundType.CANO_ShotAcidBullet);
                        // Restarts the Shot animation state from its beginning on layer 0, using
                        // the hash as a state name.
                        m_animator.Play(m_animatorParameterID_Shot, 0, 0);
                        m_enemybulletList[1].gameObject.SetActive(false);
                        m_enemybulletList[1].gameObject.SetActive(true);
                        m_enemybulletList[1].transform.position = shotPosition;
                        m_enemybulletList[1].SetBullet(isFaceRight, 200, 250);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 3:
                    if (m_behaviourTimer < m_shotRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        AudioManager.instance.PlaySound(SoundType.CANO_ShotAcidBullet);
                        m_animator.Play(m_animatorParameterID_Shot, 0, 0);
                        m_enemybulletList[2].gameObject.SetActive(false);
                        m_enemybulletList[2].gameObject.SetActive(true);
                        m_enemybulletList[2].transform.position = shotPosition;
                        m_enemybulletList[2].SetBullet(isFaceRight, 250, 350);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 4:
                    if (m_behaviourTimer < m_shotRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        AudioManager.instance.PlaySound(SoundType.CANO_ShotAcidBullet);
                        m_animator.Play(m_animatorParameterID_Shot, 0, 0);
                        m_enemybulletList[3].gameObject.SetActive(false);
                        m_enemybulletList[3].gameObject.SetActive(true);
                        m_enemybulletList[3].transform.position = shotPosition;
                        m_enemybulletList[3].SetBullet(isFaceRight, 150, 300);
                        m_behaviourStateIndex++;
                    }
                    break;
                // Holds the pose for 0.75 seconds after the last bullet, then triggers Stand,
                // which is the state AwaitToNextBehaviour waits for.
                case 5:
                    if (m_behaviourTimer < 0.75f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        m_animator.SetTrigger(m_animatorParameterID_Stand);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 6:
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;
                // The low-life volley: after one second the boss re-aims at the target, then all
                // four slots fire on the same frame with the same SetBullet arguments the
                // staggered sequence uses.
                case 11:
                    if (m_behaviourTimer < 1.0f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        tag = m_initialTag;
                        AudioManager.instance.PlaySound(SoundType.CANO_ShotAcidBullet);
                        // The boss re-aims here because the target may have moved during the
                        // one-second wind-up.
                        LookToTarget();
                        m_animator.SetTrigger(m_animatorParameterID_Shot);
                        for (int i = 0; i < 4; i++)
                        {
                            m_enemybulletList[i].gameObject.SetActive(false);
                            m_enemybulletList[i].gameObject.SetActive(true);
                            m_enemybulletList[i].transform.position = shotPosition;
                        }
                        m_enemybulletList[0].SetBullet(isFaceRight, 100, 200);
                        m_enemybulletList[1].SetBullet(isFaceRight, 200, 250);
                        m_enemybulletList[2].SetBullet(isFaceRight, 250, 350);
                        m_enemybulletList[3].SetBullet(isFaceRight, 150, 300);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 12:
                    if (m_behaviourTimer < 0.75f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        m_animator.SetTrigger(m_animatorParameterID_Stand);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 13:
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
    /// Room-wide splash skill, used only when life is 14 or below. The boss winds up shielded,
    /// leaps to the room center, and slams down. Each of its two landings releases a timed wave of
    /// splashes at the marker positions.
    /// </summary>
    protected override void BehaviourSkill()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    // Above 14 the skill ends on its first frame and control passes back to await,
                    // so the behaviour list entry is simply skipped.
                    if (life > 14)
                    {
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                        return;
                    }
                    if (isOnGround) // 在地面上
                    {
                        // Shielded from this point until the wind-up in state 1 ends.
                        tag = "Shield";
                        LookToTarget();
                        m_animator.SetTrigger(m_animatorParameterID_PrepareSkill);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 1: // 跳跃前预备
                    if (m_behaviourTimer < m_skillTime)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        // The tag is set to "Untagged" here, not to m_initialTag as the other
                        // behaviours do.
                        tag = "Untagged";
                        m_behaviourStateIndex++;
                    }
                    break;
                case 2: // 起跳
                    if (isOnGround) // 在地面上 <=> 起跳
                    {
                        LookToTarget();
                        m_animator.SetTrigger(m_animatorParameterID_SkillJump);
                        // The leap heads toward the room center. A boss left of center shifts 8
                        // units right and 4 up and leaps with (250, 500), facing right; otherwise
                        // the mirror image applies.
                        if (centerPosition.x < roomCenterPosition.x)
                        {
                            transform.position = new Vector2(transform.position.x + 8, transform.position.y + 4);
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_bigJumpSpeed);
                            if (!isFaceRight)
                            {
                                FlipHorizontal();
                            }
                        }
                        else
                        {
                            transform.position = new Vector2(transform.position.x - 8, transform.position.y + 4);
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_bigJumpSpeed);
                            if (isFaceRight)
                            {
                                FlipHorizontal();
                            }
                        }
                        m_behaviourStateIndex++;
                    }
                    break;
                case 3: // 跳跃过程中
                    // The threshold is two frames of horizontal travel. At 60 fps it is 250 / 60 ×
                    // 2 ≈ 8.3 units, wide enough that a single frame's step cannot carry the boss
                    // past the center unnoticed.
                    if (Mathf.Abs(roomCenterPosition.x - centerPosition.x) < m_moveSpeed * GameDataCenter.deltaTime * 2)
                    {
                        // Horizontal motion stops and gravity is multiplied by 5, so the boss
                        // drops quickly onto the center. State 4 restores gravity to 1 on landing.
                        m_rigidbody2D.gravityScale = 5;
                        m_rigidbody2D.velocity = new Vector2(0, m_rigidbody2D.velocity.y);
                        m_animator.SetBool(m_animatorParameterID_Move, true);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 4:
                    if (isOnGround) // 落地 <=> 播放动画
                    {
                        // Gravity is restored before anything else on landing, because later
                        // states rely on normal falling.
                        m_rigidbody2D.gravityScale = 1;
                        AudioManager.instance.PlaySound(SoundType.CANO_SkillSwing);
                        EffectManager.instance.PlayEffect(EffectType.LandingSplash, bottomPosition);
                        // A long vertical shake covers both splash waves. State 11 stops it
                        // explicitly.
                        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 4, false, 30, 1.0f);
                        m_animator.SetBool(m_animatorParameterID_Skill, true);
                        m_rigidbody2D.velocity = Vector2.zero;
                        // Both cursors are set to 0 before the first wave starts.
                        m_splashIndexLeft = 0;
                        m_splashIndexRight = 0;
                        m_behaviourStateIndex++;
                    }
                    break;
                // One splash per side every 0.08 seconds of unscaled time. With 5 left and 3 right
                // markers, the right side finishes after 3 ticks and the wave ends after the fifth
                // tick, about 0.4 seconds.
                case 5:
                    if (m_behaviourTimer < 0.08f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        // The splash is only set active and not toggled off first, so a splash
                        // still active from an earlier wave is just moved.
                        if (m_splashIndexLeft < m_splashPosLeftList.Length)
                        {
                            m_enemybulletSplashList[m_splashIndexLeft].SetActive(true);
                            m_enemybulletSplashList[m_splashIndexLeft].transform.position = m_splashPosLeftList[m_splashIndexLeft].position;
                            m_splashIndexLeft++;
                        }
                        if (m_splashIndexRight < m_splashPosRightList.Length)
                        {
                            // Right-side splashes live after an offset equal to the left list's
                            // length. Their index is the right cursor plus that length.
                            m_enemybulletSplashList[m_splashIndexRight + m_splashPosLeftList.Length].SetActive(true);
                            m_enemybulletSplashList[m_splashIndexRight + m_splashPosLeftList.Length].transform.position = m_splashPosRightList[m_splashIndexRight].position;
                            m_splashIndexRight++;
                        }

                        // The wave ends when the left list is exhausted. Right markers beyond the
                        // left count are not reached in that wave.
                        if (m_splashIndexLeft == m_splashPosLeftList.Length)
                        {
                            m_splashIndexLeft = 0;
                            m_splashIndexRight = 0;
                            m_behaviourStateIndex++;
                        }
                    }
                    break;
                // Resets the animation to Move and hops straight up to get height for the slam.
                case 6:
                    m_animator.SetBool(m_animatorParameterID_Skill, false);
                    // Plays the Move state by name from time 0 on layer 0, instead of going
                    // through the Move parameter.
                    m_animator.Play(m_animatorStateName_Move, 0, 0);
                    transform.position = new Vector2(transform.position.x, transform.position.y + 4);
                    m_rigidbody2D.velocity = new Vector2(0, m_littleJumpSpeed);
                    m_behaviourStateIndex++;
                    break;
                case 7:
                    // The slam begins once the boss is 48 units above the first left marker. This
                    // reads index 0, so the left list must not be empty.
                    if (centerPosition.y > m_splashPosLeftList[0].position.y + 48)
                    {
                        // Replaces the remaining upward velocity with a downward one of the
                        // big-jump speed.
                        m_rigidbody2D.velocity = new Vector2(0, -m_bigJumpSpeed);
                        m_behaviourStateIndex++;
                    }
                    break;
                // The second landing raises Skill again and restarts the shake for the second
                // wave.
                case 8:
                    if (isOnGround) // 落地 <=> 播放动画
                    {
                        m_animator.SetBool(m_animatorParameterID_Skill, true);
                        AudioManager.instance.PlaySound(SoundType.CANO_SkillSwing);
                        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 4, false, 30, 1.0f);
                        m_behaviourStateIndex++;
                    }
                    break;
                // The second wave repeats state 5 on the same markers, using the cursors that
                // state 5 reset.
                case 9:
                    if (m_behaviourTimer < 0.08f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        if (m_splashIndexLeft < m_splashPosLeftList.Length)
                        {
                            m_enemybulletSplashList[m_splashIndexLeft].SetActive(true);
                            m_enemybulletSplashList[m_splashIndexLeft].transform.position = m_splashPosLeftList[m_splashIndexLeft].position;
                            m_splashIndexLeft++;
                        }
                        if (m_splashIndexRight < m_splashPosRightList.Length)
                        {
                            m_enemybulletSplashList[m_splashIndexRight + m_splashPosLeftList.Length].SetActive(true);
                            m_enemybulletSplashList[m_splashIndexRight + m_splashPosLeftList.Length].transform.position = m_splashPosRightList[m_splashIndexRight].position;
                            m_splashIndexRight++;
                        }

                        if (m_splashIndexLeft == m_splashPosLeftList.Length)
                        {
                            m_splashIndexLeft = 0;
                            m_splashIndexRight = 0;
                            m_behaviourStateIndex++;
                        }
                    }
                    break;
                // A one-second scaled pause after the second wave, before cleanup.
                case 10:
                    if (m_behaviourTimer < 1.0f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0;
                        m_behaviourStateIndex++;
                    }
                    break;
                case 11:
                    // Ends the shake that was started with a duration in states 4 and 8, rather
                    // than waiting for it to run out.
                    CameraController.instance.StopShakeCamera();
                    m_animator.SetBool(m_animatorParameterID_Move, false);
                    m_animator.SetBool(m_animatorParameterID_Skill, false);
                    m_behaviourStateIndex++;
                    break;
                case 12:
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
    /// Fires the next pooled bullet at the given speed, cycling m_bulletIndex through the pool. If
    /// that bullet is still active it is not restarted, but the index moves on anyway, so a busy
    /// slot is skipped rather than waited for. For example, with index 4 the call handles slot 4
    /// and the index wraps to 0.
    /// </summary>
    private void ShotBullet(float bulletspeed)
    {
        if (!m_enemybulletList[m_bulletIndex].gameObject.activeInHierarchy)
        {
            m_enemybulletList[m_bulletIndex].gameObject.SetActive(true);
            m_enemybulletList[m_bulletIndex].transform.position = shotPosition;
            m_enemybulletList[m_bulletIndex].SetBullet(isFaceRight, bulletspeed);
        }
        m_bulletIndex++;
        if (m_bulletIndex == m_bulletAmount)
        {
            m_bulletIndex = 0;
        }
    }

    /// <summary>
    /// Hit handling: shielded hits are dropped, weapon damage is computed, and life is reduced
    /// unless the post-hit buffer is active. Each weapon then sets its flag and may end the fight
    /// or start a status effect. The all-forces achievement check runs for every hit that is not
    /// blocked by the shield or by death.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        // Returns before anything else, so a shielded hit changes no flags and triggers no
        // achievement checks.
        if (tag == "Shield")
        {
            return;
        }
        if (!isDead)
        {
            if (weapon == WeaponType.Stand)
            {
                // The Stand weapon's damage is kept within 1 to 2. For example, 5 becomes 2 and 0
                // becomes 1.
                damage = Mathf.Clamp(damage, 1, 2);
            }
            else
            {
                // For any other weapon, the incoming damage value is discarded and replaced by
                // CalculateDamage's result.
                damage = CalculateDamage(weapon);
            }
            // During the buffer window a hit neither removes life nor sets weapon flags.
            if (!isBuffer)
            {
                life -= damage;
                ShowDamageNumberEffect(damage);
                // The one-shot check runs after life is reduced but before it is clamped at 0.
                CheckAchievement_DefeatedByOneShot();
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

                // Starts the invulnerability window. m_bufferTimer restarts from 0, and
                // OnNoneState shows the hurt sprite while isBuffer is true.
                isBuffer = true;
                m_bufferTimer = 0;
                switch (weapon)
                {
                    // Ice is the one weapon here that clears m_wasNotDamagedByWeaknessForce and
                    // reports the weakness-force defeat when it kills the boss.
                    case WeaponType.Ice:
                        m_isDamagedByIceForce = true;
                        m_wasNotDamagedByWeaknessForce = false;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                        {
                            CheckAchievement_HasDefeatByWeaknessForce();
                            Destroy();
                        }
                        else if (m_freezeTime > 0 && state == EnemyStateType.None)
                        {
                            // Freezing only starts from the normal state and only when
                            // m_freezeTime is positive. A frozen, burning or paralysed boss is not
                            // frozen again.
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
                    // Stand and any weapon not listed above land here. A kill here reports the
                    // stream-force defeat.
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
            // Runs for every hit that passed the shield and death checks, including hits absorbed
            // by the buffer.
            CheckAchievement_AttackBossWithUseAllForce();
        }
    }

    /// <summary>
    /// Overrides the base method without calling it. It turns the boss into a solid, sleeping
    /// kinematic body on the Ground layer and routes CurrentState to OnFreezeState, so OnNoneState
    /// stops driving behaviours.
    /// </summary>
    protected override void StartFreezeState()
    {
        m_animator.SetBool(m_animatorParameterID_Freeze, true);
        m_isOnFreeze = true;
        // The layer change and the switch to a non-trigger collider make the frozen body collide
        // as solid ground.
        gameObject.layer = Layer.Ground;
        m_collider2D.isTrigger = false;
        state = EnemyStateType.Freeze;
        CurrentState = OnFreezeState;
        // The velocity is saved before the body is put to sleep and made kinematic.
        m_lastVelocity = m_rigidbody2D.velocity;
        m_rigidbody2D.Sleep();
        m_rigidbody2D.isKinematic = true;
    }

    /// <summary>
    /// Counts unscaled time up to m_freezeTime and then ends the freeze. While frozen, no behaviour
    /// step runs.
    /// </summary>
    protected override void OnFreezeState()
    {
        if (m_freezeTimer < m_freezeTime)
        {
            m_freezeTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_freezeTimer = 0;
            EndFreezeState();
        }
    }

    /// <summary>
    /// After the base unfreeze, plays the ice-break effect and sound. A living boss that was in
    /// Move or Shot is knocked back and sent into a hurt pause. Jump, Attack and Skill resume their
    /// state machines where they stopped.
    /// </summary>
    protected override void EndFreezeState()
    {
        base.EndFreezeState();
        EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
        if (!isDead)
        {
            // The delegate is compared against the method groups to find which behaviour was
            // running when the freeze hit.
            if (CurrentBehaviour == BehaviourMove || CurrentBehaviour == BehaviourShot)
            {
                LookToTarget();
                m_animator.SetTrigger(m_animatorParameterID_Hurt);
                if (isFaceRight)
                {
                    // LookToTarget runs first, so this 30-unit push always points away from the
                    // target.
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
                // Called once now so the hurt timer starts on this frame. Afterwards the aborted
                // behaviour's else branch keeps calling this every frame until the hurt pause and
                // the wait for Stand are over.
                AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
            }
        }
    }

    /// <summary>
    /// Runs the base reset, then puts the state time scale back to 1.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_stateTimeScale = 1.0f;
    }

    /// <summary>
    /// Needs to run before any behaviour fires, since Jump, Shot and Skill index the two pools
    /// directly.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        // One splash slot per marker: left markers take the first slots and right markers the
        // rest.
        m_enemybulletSplashList = new GameObject[m_splashPosLeftList.Length + m_splashPosRightList.Length];
        var prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletAcidSplash") as GameObject;
        for (int i = 0; i < m_enemybulletSplashList.Length; i++)
        {
            m_enemybulletSplashList[i] = Instantiate(prefab) as GameObject;
            // The pooled objects are parented to the boss's parent rather than the boss, so they
            // do not follow the boss's movement.
            m_enemybulletSplashList[i].transform.parent = transform.parent;
            m_enemybulletSplashList[i].transform.position = Vector2.zero;
            m_enemybulletSplashList[i].gameObject.SetActive(false);
        }

        // The bullets are created inactive at the origin. Each behaviour positions and activates
        // its bullets when it fires them.
        m_enemybulletList = new EnemyBullet[m_bulletAmount];
        prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletAcid") as GameObject;
        GameObject prefab_enemybullet;
        for (int i = 0; i < m_bulletAmount; i++)
        {
            prefab_enemybullet = Instantiate(prefab) as GameObject;
            m_enemybulletList[i] = prefab_enemybullet.GetComponent<EnemyBullet>();
            m_enemybulletList[i].transform.parent = transform.parent;
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plays one fixed sound and changes no boss state.
    /// </summary>
    private void _PlaySound()
    {
        AudioManager.instance.PlaySound(SoundType.CANO_SummonIll);
    }

    /// <summary>
    /// Reports this boss's defeat to the achievement handler.
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.HandleAchievement_02_DefeatDagula();
    }

    /// <summary>
    /// The per-boss flag is written and saved only the first time. The cross-boss stream-force
    /// handler is called on every such defeat.
    /// </summary>
    protected override void CheckAchievement_HasDefeatByStreamForce()
    {
        if (!AchievementHandler.instance.achievementStats.isDefeatBossDagulaByStreamForce)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossDagulaByStreamForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }
        AchievementHandler.instance.HandleAchievement_18_Defeat8BossWithUsingStreamForce();
    }

    /// <summary>
    /// Same pattern for the weakness-force defeat: the flag is saved once, and the aggregate
    /// handler is called every time.
    /// </summary>
    protected override void CheckAchievement_HasDefeatByWeaknessForce()
    {
        if (!AchievementHandler.instance.achievementStats.isDefeatBossDagulaByWeaknessForce)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossDagulaByWeaknessForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }
        AchievementHandler.instance.HandleAchievement_22_Defeat8BossWithUsingWeaknessForceOfThem();
    }
}

/*
 * Runs one boss enemy as a frame-driven state machine: Update calls UpdateState while the boss is
 * enabled, and UpdateState refreshes the target and hit buffer before invoking CurrentState, which
 * Destroy sets back to OnNoneState. OnNoneState runs the CurrentBehaviour delegate, and
 * AwaitToNextBehaviour swaps that delegate to the next entry of m_behaviourList, cycling through
 * it. Each behaviour steps through m_behaviourStateIndex on ground checks and on timers built from
 * GameDataCenter.deltaTime, then sets m_isInAwait so the next frame picks the next behaviour.
 * Initialize must run before the shot or skill behaviours, because it fills the pooled bullet
 * arrays they index. ApplyDamage reads m_isOnAttack, which the charge attack sets, and can slow
 * the charge.
 */
using UnityEngine;

public class BossVari : Boss
{
    [SerializeField]
    private Transform m_bottomShotPos    = null;

    [SerializeField]
    private Transform  m_runDustPos    = null;

    [Header("Room Refers Position")]

    [SerializeField]
    private Transform m_roomLeftWallPos   = null;
    [SerializeField]
    private Transform m_roomRightWallPos  = null;

    [SerializeField]
    private Transform m_roomLeftPos       = null;

    [SerializeField]
    private Transform m_roomRightPos      = null;

    [SerializeField]
    private Transform m_roomCenterPos     = null;


    /*Bullet*/
    private BossBulletVariStand[] m_bossBulletVariStandList = null;
    /// <summary>
    /// Pool of falling bullets for the second half of the shot behaviour, fired in order from index
    /// 4 down to index 0.
    /// </summary>
    private EnemyBullet[] m_enemybulletDropList = null;
    /// <summary>
    /// Pool of ground pillar bullets for the shot behaviour, fired in order from index 0 up to
    /// index 4.
    /// </summary>
    private EnemyBullet[] m_enemybulletPillarList = null;

    /// <summary>
    /// True only while the charge is running (attack steps 1 to 2); ApplyDamage returns early while
    /// it is set, so the boss takes no damage during a charge.
    /// </summary>
    private bool m_isOnAttack = false;


    /// <summary>
    /// Set by a Stand hit during the charge; while true the charge speed drops to 15 percent, and
    /// it clears itself after 0.5 seconds.
    /// </summary>
    private bool m_isStopByPlayerShot              = false;
    /// <summary>
    /// Counts the slowdown window with plain deltaTime, without m_actionTimeScale, so the 0.5
    /// second window ignores the boss's action time scale.
    /// </summary>
    private float m_stopByPlayerShotTimer = 0f;

    /// <summary>
    /// Spaces out dust puffs during the charge. It is not reset when a charge ends, so leftover
    /// time carries into the next charge.
    /// </summary>
    private float m_attackDustTimer = 0f;

    #region _Readonly
    /// <summary>
    /// Converts the Transform's world position to Vector2 on every read, dropping z.
    /// </summary>
    private Vector2 bottomShotPosition
    {
        get
        {
            return m_bottomShotPos.position;
        }
    }

    private Vector2 runDustPosition
    {
        get
        {
            return m_runDustPos.position;
        }
    }

    /// <summary>
    /// Strictly greater-than: when the boss's center x equals the room center x, this is false and
    /// the boss is treated as standing on the left, so jumps head right.
    /// </summary>
    private bool isRightSideInRoomCenter
    {
        get
        {
            return m_centerPos.position.x > m_roomCenterPos.position.x;
        }
    }

    #endregion



    #region _AnimationParameterID
    /// <summary>
    /// Hashing the parameter names once avoids a string lookup on every Animator call. The "Die"
    /// trigger elsewhere is still set by name.
    /// </summary>
    private readonly int m_animatorParameterID_Landing = Animator.StringToHash("Landing");
    private readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");

    private readonly int m_animatorParameterID_PrepareAttack = Animator.StringToHash("PrepareAttack");
    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");

    private readonly int m_animatorParameterID_PrepareShot = Animator.StringToHash("PrepareShot");
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");

    private readonly int m_animatorParameterID_PrepareSkill = Animator.StringToHash("PrepareSkill");
    private readonly int m_animatorParameterID_Skill = Animator.StringToHash("Skill");

    #endregion

    #region _Attribute
    [Header("Boss Attribute")]
    [SerializeField]
    private float m_moveSpeed   = 130f;

    [SerializeField]
    private float m_attackMoveSpeed = 200f;

    [SerializeField]
    private float m_highJumpSpeed   = 420f;

    [SerializeField]
    private float m_moveTime        = 1.5f;

    [SerializeField]
    private Transform[] m_skillShotPosList = new Transform[3];

    /// <summary>
    /// Size of each of the three pools. The shot behaviour uses fixed indices 0 to 4, so a value
    /// below 5 makes those steps index out of range.
    /// </summary>
    private int m_bulletAmount   = 5;
    #endregion


    #region _Drop
    /// <summary>
    /// Lets Update fire the Die trigger only once per life. Initialize sets it back to true.
    /// </summary>
    private bool m_isOncePlayDieAnimation = true;

    /// <summary>
    /// Scaled seconds between successive pillar spawns, and also between successive drop spawns.
    /// </summary>
    private float m_spawnPillarRate      = 0.25f;
    /// <summary>
    /// Horizontal gap between pillars. With the boss facing right and bottomShotPosition.x = 100,
    /// the pillars appear at 100, 148, 196, 244 and 292.
    /// </summary>
    private float m_spawnPillarEachSpace = 48f;
    /// <summary>
    /// Extra horizontal offset for drops. With x = 100 facing right, drop 4 spawns at 100 + 192 +
    /// 40 = 332 and drop 0 spawns at 140, each 40 past its pillar.
    /// </summary>
    private float m_spawnDropEachSpace = 40;
    /// <summary>
    /// Downward speed passed to each drop bullet as a negative y value.
    /// </summary>
    private float m_dropBulletSpeed    = 100f;

    #endregion

    #region _Methods

    /// <summary>
    /// Behaviour runs only while isEnable is true, but the death check runs regardless. Destroy
    /// clears isEnable, and this check waits until the boss is on the ground, so a boss killed in
    /// mid-air plays Die after landing.
    /// </summary>
    protected override void Update()
    {
        if (isEnable == true)
        {
            this.UpdateState();
        }

        if (isDead == true && m_isOncePlayDieAnimation == true)
        {
            if (isOnGround == true)
            {
                // Clearing the flag first stops the trigger from being set again on later grounded
                // frames.
                m_isOncePlayDieAnimation = false;
                m_animator.SetTrigger("Die");
            }
        }
    }

    /// <summary>
    /// 更新狀態
    /// </summary>
    protected override void UpdateState()
    {
        // Target is refreshed first so LookToTarget and isTargetInRightside use this frame's
        // target position.
        this.UpdateTarget();

        // Buffer update runs before the state delegate so isBuffer is current when OnNoneState
        // shows or hides the hurt sprite.
        UpdateBuffer();
        CurrentState();
    }

    /// <summary>
    /// 更新行為方式
    /// </summary>
    protected override void OnNoneState()
    {
        // Hurt overlay is visible exactly while isBuffer is true; ApplyDamage sets isBuffer after
        // a damaging hit.
        m_hurtSpriteRenderer.enabled = isBuffer;

        // Runs whichever behaviour AwaitToNextBehaviour last assigned.
        CurrentBehaviour();
    }

    /// <summary>
    /// 行為模式轉換
    /// </summary>
    /// <param name="type">行為類型</param>
    protected override void AwaitToNextBehaviour(Behaviour type)
    {
        // Does nothing unless a behaviour has finished and set m_isInAwait. Otherwise the current
        // behaviour keeps running, and its else branch calls back here each frame.
        if (m_isInAwait == true)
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

            // Speed sign is chosen from the target side when the behaviour starts: 1 when the
            // target is to the right, -1 when it is not.
            m_speedScale = (isTargetInRightside == true) ? 1f : -1f;
            // Resetting the step index, timer and once flag lets each behaviour start again from
            // step 0 on every use.
            m_behaviourStateIndex = 0;
            m_behaviourTimer = 0f;
            m_isInAwait = false;
            m_isInBehaviour = true;
            m_isOnceBehaviour = true;

            // Advances to the next list entry, wrapping to 0 after the last: with a list of 4,
            // index 3 becomes 4 and is then reset to 0. The type used above was read before this
            // increment.
            m_behaviourIndex++;

            if (m_behaviourIndex == m_behaviourList.Length)
            {
                m_behaviourIndex = 0;
            }
        }

    }

    /// <summary>
    /// 無行為
    /// </summary>
    protected override void BehaviourNone()
    {
        // Idles for m_idleTime scaled seconds, then stops the body and marks itself finished so
        // the else branch hands control to the next behaviour.
        if (m_isInBehaviour == true)
        {
            if (m_behaviourTimer < m_idleTime)
            {
                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
            }
            else
            {
                m_behaviourTimer = 0f;
                m_rigidbody2D.velocity = Vector2.zero;
                m_isInBehaviour = false;
                m_isInAwait = true;
            }
        }
        else
        {
            this.AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// 行為：移動
    /// </summary>
    protected override void BehaviourMove()
    {
        // Jumps from the boss's half of the room to the far landing point, lands, holds for 0.2
        // scaled seconds, then finishes.
        if (m_isInBehaviour == true)
        {
            switch(m_behaviourStateIndex)
            {
                case 0:
                    // Waits until grounded before launching, so a move that starts in mid-air is
                    // delayed until the boss lands.
                    if (isOnGround == true)
                    {
                        // Facing toward the target is set first, then overridden below by the
                        // facing toward the landing side.
                        LookToTarget();

                        m_animator.SetBool(m_animatorParameterID_Jump, true);
                        // Raising the boss 4 units lifts it off the ground at launch, so the
                        // landing check in the next step does not see it as grounded straight
                        // away.
                        transform.position = new Vector2(transform.position.x, transform.position.y + 4f);
                        float distance;
                        if (isRightSideInRoomCenter == true)
                        {
                            LookToRightSide(false);
                            // Horizontal speed equals the x distance to the landing point. For
                            // example, from x = 300 with the left point at x = 60, the velocity
                            // becomes (-240, 420).
                            distance = Mathf.Abs(m_roomLeftPos.position.x - transform.position.x);
                            m_rigidbody2D.velocity = new Vector2(-distance, m_highJumpSpeed);
                        }
                        else
                        {
                            LookToRightSide(true);
                            distance = Mathf.Abs(m_roomRightPos.position.x - transform.position.x);
                            m_rigidbody2D.velocity = new Vector2(distance, m_highJumpSpeed);
                        }
                        m_behaviourStateIndex++;
                    }

                    break;

                case 1:
                    // Landing is detected only when grounded again; the body is then stopped so it
                    // does not slide.
                    if(isOnGround == true)
                    {
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Landing, true);
                        m_behaviourStateIndex++;
                    }
                    break;

                case 2:
                    // Short landing hold, then both jump animation flags are cleared together so
                    // the animator returns to its grounded state.
                    if(m_behaviourTimer < 0.2f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex++;

                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_Landing, false);
                    }

                    break;

                case 3:
                    m_isInBehaviour = false;
                    m_isInAwait = true;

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
            this.AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// 行為：跳躍
    /// </summary>
    protected override void BehaviourJump()
    {
        // Same launch and landing sequence as the move behaviour, except that it plays a grounding
        // sound on landing and holds for 0.25 seconds instead of 0.2.
        if (m_isInBehaviour == true)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    if (isOnGround == true)
                    {
                        LookToTarget();

                        m_animator.SetBool(m_animatorParameterID_Jump, true);
                        transform.position = new Vector2(transform.position.x, transform.position.y + 4f);
                        float distance;
                        if (isRightSideInRoomCenter == true)
                        {
                            LookToRightSide(false);
                            distance = Mathf.Abs(m_roomLeftPos.position.x - transform.position.x);
                            m_rigidbody2D.velocity = new Vector2(-distance, m_highJumpSpeed);
                        }
                        else
                        {
                            LookToRightSide(true);
                            distance = Mathf.Abs(m_roomRightPos.position.x - transform.position.x);
                            m_rigidbody2D.velocity = new Vector2(distance, m_highJumpSpeed);
                        }
                        m_behaviourStateIndex++;
                    }

                    break;

                case 1:
                    if (isOnGround == true)
                    {
                        AudioManager.instance.PlaySound(SoundType.FX_SoftGrounding);
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Landing, true);
                        m_behaviourStateIndex++;
                    }
                    break;

                case 2:
                    if (m_behaviourTimer < 0.25f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex++;

                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_Landing, false);
                    }

                    break;

                case 3:
                    m_isInBehaviour = false;
                    m_isInAwait = true;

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
            this.AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// 行為：攻擊
    /// </summary>
    protected override void BehaviourAttack()
    {
        // Charge attack. It faces across the room, winds up for 1 second, charges for 3 seconds
        // with a shield tag and camera shake, pauses 0.5 seconds, jumps back across the room,
        // lands and finishes. Steps 11 to 15 hold the recovery.
        if(m_isInBehaviour == true)
        {
            switch(m_behaviourStateIndex)
            {
                case 0:
                    if(isOnGround == true)
                    {
                        // Faces away from the boss's own half: a boss on the right half faces
                        // left, toward the rest of the room.
                        LookToRightSide(!isRightSideInRoomCenter);

                        m_animator.SetTrigger(m_animatorParameterID_PrepareAttack);
                        // Damage immunity stays off during the windup; only the charge itself
                        // turns it on.
                        m_isOnAttack = false;
                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 1:
                    if(m_behaviourTimer < 1f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        // Damage immunity and the "Shield" tag start together and are cleared
                        // together at the end of the charge. The tag is restored from
                        // m_initialTag.
                        m_isOnAttack = true;
                        this.tag = "Shield";

                        m_animator.SetBool(m_animatorParameterID_Attack, true);
                        AudioManager.instance.PlaySound(SoundType.BOSS_VariBabusaChargeCrash);
                        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 6f, false, 30f, 5f);

                        m_behaviourStateIndex += 1;
                    }

                    break;

                case 2:
                    // Runs the slowdown window that ApplyDamage opens when a Stand hit lands
                    // during the charge; it closes after 0.5 unscaled seconds.
                    if(m_isStopByPlayerShot == true)
                    {
                        if (m_stopByPlayerShotTimer < .5f)
                        {
                            m_stopByPlayerShotTimer += GameDataCenter.deltaTime;
                        }
                        else
                        {
                            m_stopByPlayerShotTimer = 0f;
                            m_isStopByPlayerShot = false;
                        }
                    }

                    // Velocity is rewritten every frame, so collisions or other forces cannot
                    // change the charge speed or direction, and a slowdown takes effect on the
                    // very next frame.
                    float scale = (m_isStopByPlayerShot == true) ? .15f : 1f;

                    /* 衝撞 */
                    if (isFaceRight == true)
                    {
                        m_rigidbody2D.velocity = new Vector2(m_attackMoveSpeed * scale, 0f);
                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(-m_attackMoveSpeed * scale , 0f);
                    }

                    // Spawns one dust puff each time 0.1 scaled seconds have built up, mirrored to
                    // the facing direction.
                    if (m_attackDustTimer < .1f)
                    {
                        m_attackDustTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_attackDustTimer = 0f;

                        EffectManager.instance.PlayEffect(EffectType.SlideDust , runDustPosition , isFaceRight);
                    }

                    // The charge ends after 3 scaled seconds whether or not the boss has reached a
                    // wall. The velocity is then zeroed, and the step jumps to 11 to begin
                    // recovery.
                    if (m_behaviourTimer < 3f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;

                        CameraController.instance.StopShakeCamera();
                        m_isOnAttack = false;
                        this.tag = m_initialTag;

                        m_animator.SetBool(m_animatorParameterID_Attack, false);
                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourStateIndex = 11;
                    }

                    break;

                case 3:
                    if (m_behaviourTimer < 0.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;

                        m_behaviourStateIndex = 15;
                    }
                    break;

                case 4:
                    break;

                case 5:
                    break;

                case 10:
                    break;

                case 11:
                    if(m_behaviourTimer < 0.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                    }

                    break;
                case 12:
                    if(isOnGround == true)
                    {
                        // Same cross-room jump as the move behaviour, chosen from the boss's
                        // position after the charge, so it carries the boss back across the room.
                        m_animator.SetBool(m_animatorParameterID_Jump, true);
                        transform.position = new Vector2(transform.position.x, transform.position.y + 4f);
                        float distance;

                        if (isRightSideInRoomCenter == true)
                        {
                            LookToRightSide(false);
                            distance = Mathf.Abs(m_roomLeftPos.position.x - transform.position.x);
                            m_rigidbody2D.velocity = new Vector2(-distance, m_highJumpSpeed);
                        }
                        else
                        {
                            LookToRightSide(true);
                            distance = Mathf.Abs(m_roomRightPos.position.x - transform.position.x);
                            m_rigidbody2D.velocity = new Vector2(distance, m_highJumpSpeed);
                        }

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 13:
                    if(isOnGround == true)
                    {
                        m_rigidbody2D.velocity = Vector2.zero;
                        AudioManager.instance.PlaySound(SoundType.FX_SoftGrounding);
                        m_animator.SetBool(m_animatorParameterID_Landing, true);
                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 14:
                    if(m_behaviourTimer < .5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex = 15;

                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_Landing, false);
                    }
                    break;


                // Final step: marks the behaviour finished so the next frame hands over to
                // AwaitToNextBehaviour.
                case 15:
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                default:
                    break;
            }
        }
        else
        {
            this.AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// 行為：射擊
    /// </summary>
    protected override void BehaviourShot()
    {
        // Pillar volley: five pillars rise one by one, moving outward from the shot origin in the
        // facing direction. After a 1 second hold, a boss with life below 14 also drops five
        // bullets from above, walking back toward itself.
        if (m_isInBehaviour == true)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    {
                        // Unlike the attack, this step does not wait for the ground, so the volley
                        // can start while the boss is airborne.
                        LookToRightSide(!isRightSideInRoomCenter);

                        m_animator.SetTrigger(m_animatorParameterID_PrepareShot);
                        m_behaviourStateIndex += 1;
                        break;
                    }
                case 1:
                    if (m_behaviourTimer < 0.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;

                        m_animator.SetBool(m_animatorParameterID_Shot, true);
                        AudioManager.instance.PlaySound(SoundType.BOSS_VariBabusaPillar);
                        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8f, true, 30f, .15f);
                        // Turning the pooled object off and then on restarts it even if it is
                        // still active from an earlier volley, so any enable-time logic on the
                        // bullet runs again.
                        m_enemybulletPillarList[0].gameObject.SetActive(false);
                        m_enemybulletPillarList[0].gameObject.SetActive(true);
                        m_enemybulletPillarList[0].transform.position = bottomShotPosition;

                        // The first pillar sits at the origin with no offset; each later step adds
                        // one more m_spawnPillarEachSpace.
                        m_enemybulletPillarList[0].SetBullet(isFaceRight, 0f, 0f);
                    }
                    break;
                
                case 2:
                    if (m_behaviourTimer < m_spawnPillarRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                        AudioManager.instance.PlaySound(SoundType.BOSS_VariBabusaPillar);
                        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8f, true, 30f, 0.15f);

                        m_enemybulletPillarList[1].gameObject.SetActive(false);
                        m_enemybulletPillarList[1].gameObject.SetActive(true);
                        m_enemybulletPillarList[1].SetBullet(isFaceRight, 0f, 0f);
                        if (isFaceRight == true)
                        {
                            // Offset grows with the pillar index: pillar 1 is one gap out, and
                            // pillars 2, 3 and 4 use 2, 3 and 4 gaps, on the side the boss faces.
                            m_enemybulletPillarList[1].transform.position = new Vector2(bottomShotPosition.x + m_spawnPillarEachSpace, bottomShotPosition.y);
                        }
                        else
                        {
                            m_enemybulletPillarList[1].transform.position = new Vector2(bottomShotPosition.x -m_spawnPillarEachSpace, bottomShotPosition.y);
                        }
                    }
                    break;

                case 3:
                    if (m_behaviourTimer < m_spawnPillarRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                        AudioManager.instance.PlaySound(SoundType.BOSS_VariBabusaPillar);
                        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8f, true, 30f, 0.15f);

                        m_enemybulletPillarList[2].gameObject.SetActive(false);
                        m_enemybulletPillarList[2].gameObject.SetActive(true);
                        m_enemybulletPillarList[2].SetBullet(isFaceRight, 0f, 0f);
                        if (isFaceRight == true)
                        {
                            m_enemybulletPillarList[2].transform.position = new Vector2(bottomShotPosition.x + m_spawnPillarEachSpace * 2f, bottomShotPosition.y);
                        }
                        else
                        {
                            m_enemybulletPillarList[2].transform.position = new Vector2(bottomShotPosition.x - m_spawnPillarEachSpace * 2f, bottomShotPosition.y);
                        }
                    }
                    break;

                case 4:
                    if (m_behaviourTimer < m_spawnPillarRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                        AudioManager.instance.PlaySound(SoundType.BOSS_VariBabusaPillar);
                        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8f, true, 30f, 0.15f);

                        m_enemybulletPillarList[3].gameObject.SetActive(false);
                        m_enemybulletPillarList[3].gameObject.SetActive(true);
                        m_enemybulletPillarList[3].SetBullet(isFaceRight, 0f, 0f);
                        if (isFaceRight == true)
                        {
                            m_enemybulletPillarList[3].transform.position = new Vector2(bottomShotPosition.x + m_spawnPillarEachSpace * 3f, bottomShotPosition.y);
                        }
                        else
                        {
                            m_enemybulletPillarList[3].transform.position = new Vector2(bottomShotPosition.x - m_spawnPillarEachSpace * 3f, bottomShotPosition.y);
                        }
                    }
                    break;

                case 5:
                    if (m_behaviourTimer < m_spawnPillarRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                        AudioManager.instance.PlaySound(SoundType.BOSS_VariBabusaPillar);
                        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8f, true, 30f, 0.15f);

                        m_enemybulletPillarList[4].gameObject.SetActive(false);
                        m_enemybulletPillarList[4].gameObject.SetActive(true);
                        m_enemybulletPillarList[4].SetBullet(isFaceRight, 0f, 0f);
                        if (isFaceRight == true)
                        {
                            m_enemybulletPillarList[4].transform.position = new Vector2(bottomShotPosition.x + m_spawnPillarEachSpace * 4f, bottomShotPosition.y);
                        }
                        else
                        {
                            m_enemybulletPillarList[4].transform.position = new Vector2(bottomShotPosition.x - m_spawnPillarEachSpace * 4f, bottomShotPosition.y);
                        }
                    }
                    break;

                case 6:
                    if (m_behaviourTimer < 1f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_animator.SetBool(m_animatorParameterID_Shot, false);

                        // Life decides whether the drop follow-up runs: below 14 it goes to step
                        // 8, otherwise step 7 ends the behaviour.
                        if (life < 14)
                        {
                            m_behaviourStateIndex = 8;

                        }
                        else
                        {
                            m_behaviourStateIndex = 7;
                        }


                    }
                    break;

                case 7:
                    m_animator.SetBool(m_animatorParameterID_Shot, false);

                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                case 8:
                    if (m_behaviourTimer < m_spawnPillarRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;

                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;

                        m_enemybulletDropList[4].gameObject.SetActive(false);
                        m_enemybulletDropList[4].gameObject.SetActive(true);
                        if(isFaceRight == true)
                        {
                            // Drops start at the farthest pillar slot plus m_spawnDropEachSpace
                            // and 200 units above the origin, then fall at m_dropBulletSpeed.
                            m_enemybulletDropList[4].transform.position = new Vector2(bottomShotPosition.x + m_spawnPillarEachSpace * 4f + m_spawnDropEachSpace
                                , bottomShotPosition.y + 200f);
                        }
                        else
                        {
                            m_enemybulletDropList[4].transform.position = new Vector2(bottomShotPosition.x - m_spawnPillarEachSpace * 4f - m_spawnDropEachSpace
                                , bottomShotPosition.y + 200f);
                        }

                        m_enemybulletDropList[4].SetBullet(isFaceRight, 0f, -m_dropBulletSpeed);
                    }
                    break;

                case 9:
                    if(m_behaviourTimer < m_spawnPillarRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;

                        m_enemybulletDropList[3].gameObject.SetActive(false);
                        m_enemybulletDropList[3].gameObject.SetActive(true);
                        if (isFaceRight == true)
                        {
                            m_enemybulletDropList[3].transform.position = new Vector2(bottomShotPosition.x + m_spawnPillarEachSpace * 3f + m_spawnDropEachSpace
                                , bottomShotPosition.y + 200f);
                        }
                        else
                        {
                            m_enemybulletDropList[3].transform.position = new Vector2(bottomShotPosition.x - m_spawnPillarEachSpace * 3f - m_spawnDropEachSpace
                                , bottomShotPosition.y + 200f);
                        }

                        m_enemybulletDropList[3].SetBullet(isFaceRight, 0f, -m_dropBulletSpeed);
                    }
                    break;

                case 10:
                    if (m_behaviourTimer < m_spawnPillarRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;

                        m_enemybulletDropList[2].gameObject.SetActive(false);
                        m_enemybulletDropList[2].gameObject.SetActive(true);
                        if (isFaceRight == true)
                        {
                            m_enemybulletDropList[2].transform.position = new Vector2(bottomShotPosition.x + m_spawnPillarEachSpace * 2f + m_spawnDropEachSpace
                                , bottomShotPosition.y + 200f);
                        }
                        else
                        {
                            m_enemybulletDropList[2].transform.position = new Vector2(bottomShotPosition.x - m_spawnPillarEachSpace * 2f - m_spawnDropEachSpace
                                , bottomShotPosition.y + 200f);
                        }

                        m_enemybulletDropList[2].SetBullet(isFaceRight, 0f, -m_dropBulletSpeed);
                    }
                    break;

                case 11:
                    if (m_behaviourTimer < m_spawnPillarRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;

                        m_enemybulletDropList[1].gameObject.SetActive(false);
                        m_enemybulletDropList[1].gameObject.SetActive(true);
                        if (isFaceRight == true)
                        {
                            // Index 1 uses a single pillar gap, matching the ×1 slot of pillar 1.
                            m_enemybulletDropList[1].transform.position = new Vector2(bottomShotPosition.x + m_spawnPillarEachSpace + m_spawnDropEachSpace
                                , bottomShotPosition.y + 200f);
                        }
                        else
                        {
                            m_enemybulletDropList[1].transform.position = new Vector2(bottomShotPosition.x - m_spawnPillarEachSpace - m_spawnDropEachSpace
                                , bottomShotPosition.y + 200f);
                        }

                        m_enemybulletDropList[1].SetBullet(isFaceRight, 0f, -m_dropBulletSpeed);
                    }
                    break;

                case 12:
                    if (m_behaviourTimer < m_spawnPillarRate)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;

                        m_enemybulletDropList[0].gameObject.SetActive(false);
                        m_enemybulletDropList[0].gameObject.SetActive(true);
                        if (isFaceRight == true)
                        {
                            // Drop 0 has no pillar gap, so it lands m_spawnDropEachSpace from the
                            // origin, just past the first pillar.
                            m_enemybulletDropList[0].transform.position = new Vector2(bottomShotPosition.x + m_spawnDropEachSpace
                                , bottomShotPosition.y + 200f);
                        }
                        else
                        {
                            m_enemybulletDropList[0].transform.position = new Vector2(bottomShotPosition.x - m_spawnDropEachSpace
                                , bottomShotPosition.y + 200f);
                        }

                        m_enemybulletDropList[0].SetBullet(isFaceRight, 0f, -m_dropBulletSpeed);
                    }
                    break;

                // After a 0.5 second pause the index reaches 14, which the default case treats as
                // the end of the behaviour.
                case 13:
                    if (m_behaviourTimer < .5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                    }
                    break;

                default:
                    // Catch-all end step for this behaviour: clears the shot flag and releases
                    // control.
                    m_animator.SetBool(m_animatorParameterID_Shot, false);
                    m_isInBehaviour = false;
                    m_isInAwait = true;

                    break;
            }
        }
        else
        {
            this.AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// 行為：技能
    /// </summary>
    protected override void BehaviourSkill()
    {
        // Skill: places each skill bullet at its shot point aimed from the boss's center, halts
        // them, then launches them all horizontally and holds the skill animation for 1.5 seconds.
        // These timers use plain deltaTime, so m_actionTimeScale does not affect them.
        if (m_isInBehaviour == true)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    // m_isOnceBehaviour is set by AwaitToNextBehaviour, so this setup runs once
                    // per use of the skill.
                    if (m_isOnceBehaviour == true)
                    {
                        m_isOnceBehaviour = false;

                        LookToRightSide(!isRightSideInRoomCenter);

                        m_animator.SetTrigger(m_animatorParameterID_PrepareSkill);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 1:
                    if (m_behaviourTimer < 0.2f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;

                        AudioManager.instance.PlaySound(SoundType.BOSS_BabusaShot);

                        for (int i = 0; i < m_skillShotPosList.Length; i++)
                        {
                            Vector2 targetPosition = new Vector2(m_skillShotPosList[i].position.x
                                , m_skillShotPosList[i].position.y);
                            // Direction is the raw offset from the boss's center to the shot
                            // point, passed unnormalised as the bullet's x and y values.
                            Vector2 direction = targetPosition - centerPosition;

                            m_bossBulletVariStandList[i].gameObject.SetActive(false);

                            m_bossBulletVariStandList[i].gameObject.SetActive(true);
                            m_bossBulletVariStandList[i].transform.position = m_skillShotPosList[i].position;
                            m_bossBulletVariStandList[i].SetBullet(isFaceRight, direction.x, direction.y);
                        }
                    }

                    break;

                case 2:
                    if (m_behaviourTimer < 0.2f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;

                        for (int i = 0; i < m_skillShotPosList.Length; i++)
                        {
                            // Same bullets are called with zero values 0.2 seconds after launch.
                            m_bossBulletVariStandList[i].SetBullet(0f, 0f);
                        }
                    }
                    break;

                case 3:
                    if (m_behaviourTimer < 0.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;

                        m_animator.SetBool(m_animatorParameterID_Skill, true);
                        AudioManager.instance.PlaySound(SoundType.BOSS_BabusaBulletHitGround);

                        for (int i = 0; i < m_skillShotPosList.Length; i++)
                        {
                            // isAttack is set only now, just before the horizontal launch with x
                            // value 200 in the facing direction.
                            m_bossBulletVariStandList[i].isAttack = true;
                            m_bossBulletVariStandList[i].SetBullet(isFaceRight, 200f, 0f);
                        }
                    }
                    break;

                case 4:
                    if (m_behaviourTimer < 1.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                        m_animator.SetBool(m_animatorParameterID_Skill, false);
                    }
                    break;

                case 5:
                    m_isInBehaviour = false;
                    m_isInAwait = true;

                break;
            case 11:
                    if (m_behaviourTimer < 1.5f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                        m_animator.SetBool(m_animatorParameterID_Skill, false);
                    }
                    break;

                case 12:
                    if(m_behaviourTimer < 2f)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else
                    {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 13:
                    m_isInBehaviour = false;
                    m_isInAwait = true;

                    break;

                default:
                    break;
            }
        }
        else
        {
            this.AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }


    /// <summary>
    /// 遭受攻擊
    /// </summary>
    public override void ApplyDamage(int damage , WeaponType weapon)
    {
        // Dead bosses ignore all hits, including the achievement check at the end.
        if (isDead == false)
        {
            // During the charge, the hit is discarded before any damage or buffer logic runs, and
            // the early return also skips the achievement check. A Stand hit only opens the
            // slowdown window.
            if(m_isOnAttack == true)
            {
                if(weapon == WeaponType.Stand)
                {
                    m_isStopByPlayerShot = true;

                }
                return;
            }
            if (weapon == WeaponType.Stand)
            {
                // Stand damage is limited to 1 to 2: an incoming 5 becomes 2 and an incoming 0
                // becomes 1. Every other weapon ignores the passed damage and uses CalculateDamage
                // instead.
                damage = Mathf.Clamp(damage, 1, 2);
            }
            else
            {
                damage = CalculateDamage(weapon);
            }

            // While isBuffer is true the hit deals no damage and sets no weapon flag, but the
            // achievement check below still runs.
            if (isBuffer == false)
            {
                
                /* 損傷 */
                life -= damage;
                ShowDamageNumberEffect(damage);

                // Life never goes below 0: with life 3 and damage 5, life becomes 0 and the boss
                // is marked dead.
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

                // Any damaging hit, fatal or not, starts a fresh buffer window by resetting
                // m_bufferTimer.
                isBuffer = true;
                m_bufferTimer = 0f;

                // Each case records which weapon force hit the boss, for the achievement check,
                // and calls Destroy on a fatal hit. Ice, Flame and Thunder also start a status
                // effect when its duration is positive and the boss is in the None state.
                switch(weapon)
                {
                    case WeaponType.Ice:
                        m_isDamagedByIceForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true)
                        {
                            Destroy();
                        }
                        else if (m_freezeTime > 0f && state == EnemyStateType.None)
                        {
                            this.StartFreezeState();
                        }

                        break;

                    case WeaponType.Acid:
                        m_isDamagedByAcidForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true)
                        {
                            Destroy();
                        }
                        break;

                    case WeaponType.Flame:
                        m_isDamagedByFlameForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true)
                        {
                            this.Destroy();
                        }
                        else if (m_burnTime > 0f && state == EnemyStateType.None)
                        {
                            this.StartBurnState();
                        }

                        break;

                    case WeaponType.Storm:
                        m_isDamagedByStormForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true)
                        {
                            Destroy();
                        }

                        break;

                    case WeaponType.Thunder:
                        m_isDamagedByThunderForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true)
                        {
                            Destroy();
                        }
                        else if (m_palsyTime > 0f && state == EnemyStateType.None)
                        {
                            this.StartPalsyState();
                        }

                        break;

                    case WeaponType.Earth:
                        m_isDamagedByEarthForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true)
                        {
                            Destroy();
                        }

                        break;

                    case WeaponType.Soundwave:
                        m_isDamagedBySoundwaveForce = true;
                        // Soundwave is the only case that also clears
                        // m_wasNotDamagedByWeaknessForce.
                        m_wasNotDamagedByWeaknessForce = false;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true)
                        {
                            Destroy();
                        }

                        break;

                    case WeaponType.Light:
                        m_isDamagedByLightForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true)
                        {
                            Destroy();
                        }

                        break;

                    default:
                        // Stand hits and any weapon without its own case fall through here and
                        // count as Stand force.
                        m_isDamagedByStandForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true)
                        {
                            Destroy();
                        }

                        break;
                }
            }

            CheckAchievement_AttackBossWithUseAllForce();

        }
    }

    protected override void EndFreezeState()
    {
        // Base logic ends the freeze first, then an ice-break effect and sound play at the boss's
        // center.
        base.EndFreezeState();

        EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }

    /// <summary>
    /// 角色摧毀
    /// </summary>
    protected override void Destroy()
    {
        // Stops movement, ends any running burn, palsy or freeze so their end logic runs, and
        // resets state, tag and status timers before playing the death animation.
        m_rigidbody2D.velocity = Vector2.zero;
        StopCoroutine(HitEffectCoroutine());

        if (m_isOnBurn == true)
        {
            EndBurnState();
        }

        if (m_isOnPalsy == true)
        {
            EndPalsyState();
        }

        if (m_isOnFreeze == true)
        {
            EndFreezeState();
        }

        // Sets the state delegate back to OnNoneState and the state back to None, so a later
        // Initialize starts from a neutral state.
        CurrentState = OnNoneState;
        state = EnemyStateType.None;

        isLocked = false;
        isBuffer = false;

        this.tag = m_initialTag;
        m_palsyTimer  = m_freezeTimer = m_burnTimer = 0f;

        // Clearing isEnable stops Update from running UpdateState, which halts all behaviours.
        // Disabling the collider stops further collisions.
        isEnable = false;

        //遊戲物件開關
        m_collider2D.enabled = false;

        m_spriteRenderer.enabled = true;

        //重置冰凍
        m_freezeTime = m_initialFreezeTime;

        isDead = true;
        // Death animation starts right away here. Update can also set the Die trigger once, when
        // the boss is dead and grounded.
        m_animator.StopPlayback();
        m_animator.SetTrigger("Die");
    }

    /// <summary>
    /// 重置角色
    /// </summary>
    public override void Reset()
    {
        base.Reset();
    }

    /// <summary>
    /// 初始設定
    /// </summary>
    public override void Initialize()
    {
        // Base setup runs first, then the die flag is re-armed and the three bullet pools are
        // rebuilt.
        base.Initialize();

        m_isOncePlayDieAnimation = true;

        // Each pool has m_bulletAmount slots. The shot and skill behaviours index these arrays
        // directly, so they must not run before this method.
        m_bossBulletVariStandList = new BossBulletVariStand[m_bulletAmount];
        m_enemybulletDropList     = new EnemyBullet[m_bulletAmount];
        m_enemybulletPillarList   = new EnemyBullet[m_bulletAmount];

        // Loads the prefab by path from a Resources folder. Each instance is parented to the
        // boss's parent rather than the boss, so bullets do not move with the boss once fired.
        GameObject prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletVariStand") as GameObject;
        GameObject obj;
        
        for(int i = 0; i < m_bulletAmount; i++)
        {
            obj = Instantiate(prefab) as GameObject;

            m_bossBulletVariStandList[i] = obj.GetComponent<BossBulletVariStand>();
            m_bossBulletVariStandList[i].transform.parent = transform.parent;
            m_bossBulletVariStandList[i].transform.position = Vector2.zero;
            // Pooled bullets start inactive at the origin; the behaviours activate and place them
            // when they fire.
            m_bossBulletVariStandList[i].gameObject.SetActive(false);
        }

        prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletVariDrop") as GameObject;
        for (int i = 0; i < m_bulletAmount; i++)
        {
            obj = Instantiate(prefab) as GameObject;

            m_enemybulletDropList[i] = obj.GetComponent<EnemyBullet>();
            m_enemybulletDropList[i].transform.parent = transform.parent;
            m_enemybulletDropList[i].transform.position = Vector2.zero;
            m_enemybulletDropList[i].gameObject.SetActive(false);
        }

        prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletVariPillar") as GameObject;
        for (int i = 0; i < m_bulletAmount; i++)
        {
            obj = Instantiate(prefab) as GameObject;

            m_enemybulletPillarList[i] = obj.GetComponent<EnemyBullet>();
            m_enemybulletPillarList[i].transform.parent = transform.parent;
            m_enemybulletPillarList[i].transform.position = Vector2.zero;
            m_enemybulletPillarList[i].gameObject.SetActive(false);
        }
    }

    
    /// <summary>
    /// Sets both VibrationController values to zero.
    /// </summary>
    void _StopVibration()
    {
        VibrationController.instance.SetVibration(0f, 0f);
    }

    #endregion
}

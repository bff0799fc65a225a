/*
 * Runs one boss as a frame-driven state machine. Update feeds UpdateState, which refreshes the
 * target and the damage buffer before calling the base state delegate; in the none state the
 * current behaviour delegate runs every frame. Each behaviour method steps through its
 * m_behaviourStateIndex cases, then hands control to AwaitToNextBehaviour. That method waits for
 * the animator's Stand state and picks the next entry of m_behaviourList in a wrapping cycle.
 * Attacks share the behaviour timer, the rigidbody's gravity and velocity, and the GameObject tag,
 * which is set to Shield during charges so ApplyDamage ignores hits. Initialize must run before
 * any attack, since it creates the pooled thunder and rope bullets and records the collider's
 * original box.
 */
using System;
using UnityEngine;

public class BossMikado : Boss {

    //=======================================
    // Components
    //=======================================

    [Header("Boss Reference Object")]
    [SerializeField] private Transform m_skillShotPos;

    /// <summary>
    /// Move and Skill take the horizontal distance between a side marker and the center marker and
    /// use it directly as the leap's x velocity, so moving these markers also changes leap speed.
    /// </summary>
    [SerializeField]
    [Header("Room Reference Object")]
    private Transform m_roomLeftPos;
    /// <summary>
    /// Reference x for both side tests below and the shared end of both leap distances.
    /// </summary>
    [SerializeField] private Transform m_roomCenterPos;
    [SerializeField] private Transform m_roomRightPos;

    //=======================================
    // Attributes
    //=======================================

    [SerializeField]
    [Header("Boss Attribute")]
    private float m_moveSpeed = 130f;
    /// <summary>
    /// Vertical launch speed for Move's short hop; Jump, Shot and Skill use m_highJumpSpeed
    /// instead.
    /// </summary>
    [SerializeField] private float m_lowJumpSpeed = 240f;
    [SerializeField] private float m_highJumpSpeed = 420f;

    /// <summary>
    /// Seconds between the staggered thunder shots in Shot states 11 to 13, scaled through
    /// m_actionTimeScale; at scale 1 the four shots leave over 1.0 + 3 × 0.30 = 1.9 seconds.
    /// </summary>
    [SerializeField] private float m_shotRate = 0.30f;

    /// <summary>
    /// Fixed at two entries: Skill state 4 gives entry 0 a positive x value and entry 1 a negative
    /// one, and Initialize creates both objects.
    /// </summary>
    private EnemyBullet[] m_enemybulletRopeList = new EnemyBullet[2];
    /// <summary>
    /// Sizes the thunder pool in Initialize; Shot addresses entries 0 through 3 directly, so the
    /// pool needs at least four.
    /// </summary>
    private int m_bulletAmount = 4;

    /// <summary>
    /// Zero until Initialize copies the collider's own center and size here;
    /// SetBodyColliderByOriginalType puts these back after a dash.
    /// </summary>
    private Vector2 m_originalBodyCenter = new Vector2(0f, 0f);
    private Vector2 m_originalBodySize = new Vector2(0f, 0f);

    /// <summary>
    /// Box used only during the Attack dash, applied in Attack state 1 and replaced by the original
    /// box in state 2.
    /// </summary>
    private Vector2 m_attackBodyCenter = new Vector2(0f, 16f);
    private Vector2 m_attackBodySize = new Vector2(48f, 16f);

    //=======================================
    // Animation
    //=======================================

    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    /// <summary>
    /// The hashes are computed once per instance, so animator calls avoid string lookups each
    /// frame.
    /// </summary>
    private readonly int m_animatorParameterID_Hurt = Animator.StringToHash("Hurt");
    private readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");
    private readonly int m_animatorParameterID_PrepareAttack = Animator.StringToHash("PrepareAttack");
    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
    private readonly int m_animatorParameterID_PrepareSkill = Animator.StringToHash("PrepareSkill");
    private readonly int m_animatorParameterID_Skill = Animator.StringToHash("Skill");
    /// <summary>
    /// AwaitToNextBehaviour starts the next behaviour only while animator layer 0 is in a state
    /// with this name; until the animation returns to it, the boss stays in await.
    /// </summary>
    private readonly string m_animatorStateName_Stand = "Stand";

    private bool isOnWeaknessDamaged;
    /// <summary>
    /// Null until Initialize fills it, so Initialize has to run before the first Shot.
    /// </summary>
    private BossBulletThunder[] m_enemybulletThunderList;

    /// <summary>
    /// Both side tests use strict comparisons: exactly at the center marker's x both are false,
    /// which Move handles with its own fallback and Skill treats as the left side.
    /// </summary>
    private bool isRightSideInRoomCenter {
    get { return m_centerPos.position.x > m_roomCenterPos.position.x; }
    }

    private bool isLeftSideInRoomCenter {
    get { return m_centerPos.position.x < m_roomCenterPos.position.x; }
    }

    /// <summary>
    /// Cached in Initialize and used only by the two collider swap helpers.
    /// </summary>
    private BoxCollider2D m_boxCollider2D;

    /// <summary>
    /// While isEnable is false nothing advances, including the hurt and buffer timers.
    /// </summary>
    protected override void Update() {
        if ( isEnable ) UpdateState();
    }

    /// <summary>
    /// Target and buffer are refreshed first, so the state and behaviour code that runs afterward
    /// in the same frame sees this frame's values.
    /// </summary>
    protected override void UpdateState() {
        UpdateTarget();
        UpdateBuffer();
        CurrentState();
    }

    /// <summary>
    /// Counts the post-hit invulnerability window on unscaled deltaTime. It clears on the first
    /// tick after the timer reaches m_bufferTime: with m_bufferTime 1 and steps of 0.4 the timer
    /// reads 0.4, 0.8, 1.2, and the fourth tick clears isBuffer. With m_bufferTime at zero or
    /// below, this method never clears isBuffer.
    /// </summary>
    protected override void UpdateBuffer() {
        if ( m_bufferTime > 0f && isBuffer ) {
            if ( m_bufferTimer < m_bufferTime ) {
            m_bufferTimer += GameDataCenter.deltaTime;
            } else {
                m_bufferTimer = 0f;
                isBuffer = false;
            }
        }
    }

    /// <summary>
    /// The hurt overlay sprite is visible exactly while the buffer is active, then whichever
    /// behaviour delegate is current runs.
    /// </summary>
    protected override void OnNoneState() {
        m_hurtSpriteRenderer.enabled = isBuffer;
        CurrentBehaviour ();
    }

    /// <summary>
    /// Picks and starts the next behaviour. A pending hurt comes first: it runs a full m_hurtTime
    /// on unscaled time, then stops the body, resets the animator and returns, so the choice waits
    /// at least one more frame.
    /// </summary>
    protected override void AwaitToNextBehaviour(Behaviour type) {
        if ( m_isOnHurt ) {
            if ( m_behaviourTimer < m_hurtTime ) {
            m_behaviourTimer += GameDataCenter.deltaTime;
            } else {
                m_behaviourTimer = 0f;
                m_rigidbody2D.velocity = Vector2.zero;
                // Rebind returns the animator to its default state, which ends the hurt animation
                // before Stand is checked.
                m_animator.Rebind();
                m_isOnHurt = false;
            }
            return;
        }
        // Starting only from the Stand animation keeps a new behaviour from cutting off the
        // previous animation; until then this retries every frame, because each behaviour calls
        // back here while m_isInBehaviour is false.
        if ( m_isInAwait ) {
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo (0);
            if ( m_animatorStateInfo.IsName (m_animatorStateName_Stand) ) {
                // Values without a case fall back to BehaviourNone, which idles for m_idleTime and
                // then awaits again.
                switch (type) {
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

                    // Fixed once per behaviour: 1 when the target is on the right, -1 otherwise.
                    m_speedScale = isTargetInRightside ? 1f : -1f;

                    // Resetting the index and timer here is what lets every behaviour begin at
                    // case 0 with a fresh clock.
                    m_behaviourTimer = 0f;
                    m_behaviourStateIndex = 0;
                    m_isInAwait = false;
                    m_isInBehaviour = true;
                    m_isOnceBehaviour = true;
                    // The index advances as soon as a behaviour is chosen, so m_behaviourIndex
                    // already points at the following entry while this one runs; with a
                    // three-entry list the order is 0, 1, 2, 0.
                    m_behaviourIndex++;
                    if ( m_behaviourIndex == m_behaviourList.Length ) {
                        m_behaviourIndex = 0;
                    }
                }
        }
    }

    /// <summary>
    /// Idle behaviour: waits m_idleTime on scaled time (an idle time of 2 at m_actionTimeScale 0.5
    /// takes 4 seconds of deltaTime), stops the body and enters await.
    /// </summary>
    protected override void BehaviourNone() {
        if ( m_isInBehaviour ) {
            if ( m_behaviourTimer < m_idleTime ) {
            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
            } else {
                m_behaviourTimer = 0f;
                m_rigidbody2D.velocity = Vector2.zero;
                m_isInBehaviour = false;
                m_isInAwait = true;
            }
        } else {
            AwaitToNextBehaviour (m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Short hop toward the other side of the room. The horizontal speed is the distance from the
    /// center marker to the marker on the boss's current side, not m_moveSpeed: with center x 0 and
    /// right marker x 160, a boss right of center turns with LookToRightSide(false), and with
    /// isFaceRight false the launch is (-160, 240).
    /// </summary>
    protected override void BehaviourMove() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0 :
                    m_animator.SetBool (m_animatorParameterID_Move, true);

                    float moveX;
                    // Exactly at the center neither side test holds, so the hop uses m_moveSpeed
                    // and keeps the current facing.
                    if ( isRightSideInRoomCenter ) { moveX = Mathf.Abs (m_roomRightPos.position.x - m_roomCenterPos.position.x); LookToRightSide (false); }
                    else if ( isLeftSideInRoomCenter ) { moveX = Mathf.Abs (m_roomLeftPos.position.x - m_roomCenterPos.position.x); LookToRightSide (true); }
                    else { moveX = m_moveSpeed; }
                    // The 4-unit lift raises the body before launch, so the isOnGround check in
                    // state 1 starts from above the floor.
                    transform.position = new Vector2 (transform.position.x, transform.position.y + 4f);

                    if (isFaceRight) {
                        m_rigidbody2D.velocity = new Vector2 (moveX, m_lowJumpSpeed);
                    } else {
                        m_rigidbody2D.velocity = new Vector2 (-moveX, m_lowJumpSpeed);
                    }

                    m_behaviourStateIndex ++;
                    break;

                // Landing ends the hop with a full stop; the state stays here for as long as the
                // boss is airborne.
                case 1 :
                    if (isOnGround) {
                        AudioManager.instance.PlaySound (SoundType.CANO_Landing);
                        EffectManager.instance.PlayEffect (EffectType.LandingDustSmall, bottomPosition);

                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool (m_animatorParameterID_Move, false);

                        m_behaviourStateIndex ++;
                    }
                    break;

                case 2 :
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                case 3 : break;
                case 4 : break;
                case 5 : break;
                default: break;
            }
        } else {
            AwaitToNextBehaviour (m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// High jump at m_moveSpeed horizontally, launched only once the boss stands on ground; after
    /// landing it calls LookToRightSide with the opposite of isFaceRight, so consecutive Jumps
    /// alternate direction.
    /// </summary>
    protected override void BehaviourJump() {
        if ( m_isInBehaviour ) {
        switch (m_behaviourStateIndex) {
            case 0 :
                if ( isOnGround ) {
                    m_animator.SetBool (m_animatorParameterID_Jump, true);
                    transform.position = new Vector2 (transform.position.x, transform.position.y + 4f);
                    // Direction comes from the facing left by earlier code; Jump itself does not
                    // turn toward the target before launching.
                    if (isFaceRight) {
                        m_rigidbody2D.velocity = new Vector2 (m_moveSpeed, m_highJumpSpeed);
                    } else {
                        m_rigidbody2D.velocity = new Vector2 (-m_moveSpeed, m_highJumpSpeed);
                    }

                    m_behaviourStateIndex ++;
                }
                break;

            case 1 :
                if ( isOnGround ) { AudioManager.instance.PlaySound (SoundType.CANO_Landing);
                    EffectManager.instance.PlayEffect (EffectType.LandingDustSmall, bottomPosition);

                    m_rigidbody2D.velocity = Vector2.zero;
                    m_animator.SetBool (m_animatorParameterID_Jump, false);

                    m_behaviourStateIndex ++;
                }
                break;

            case 2 :
                LookToRightSide (!isFaceRight);

                m_isInBehaviour = false;
                m_isInAwait = true;
                break;

            case 3 : break;
            case 4 : break;
            case 5 : break;
            default: break;
            }
        } else {
            AwaitToNextBehaviour (m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Charge-and-dash attack. Gravity is off and the tag is Shield from the start of the charge,
    /// so ApplyDamage ignores every hit until the dash ends in state 2.
    /// </summary>
    protected override void BehaviourAttack() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0 :
                    m_rigidbody2D.gravityScale = 0f;

                    m_animator.SetTrigger (m_animatorParameterID_PrepareAttack);

                    tag = "Shield";
                    AudioManager.instance.PlaySound (SoundType.BOSS_MikadoCharge);

                    m_behaviourStateIndex ++;
                    break;

                case 1 :
                    // The charge lasts one second of scaled time before the dash starts.
                    if (m_behaviourTimer < 1f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_animator.SetBool (m_animatorParameterID_Attack, true);

                        m_behaviourStateIndex ++;

                        // Below 14 life the dash is faster: with m_moveSpeed 130 that is 260
                        // instead of 195.
                        float speed = this.life < 14 ? m_moveSpeed * 2 : m_moveSpeed * 1.5f;
                        if (isFaceRight) {
                            m_rigidbody2D.velocity = new Vector2 (speed, 0f);
                        } else {
                            m_rigidbody2D.velocity = new Vector2 (-speed, 0f);
                        }

                        // The dash uses the attack box, which state 2 swaps back.
                        SetBodyColliderByAttackType ();
                        AudioManager.instance.PlaySound (SoundType.BOSS_MikadoSkill);
                    }
                    break;

                case 2 :
                    // The dash has no time limit and ends only when isHitFrontGround is true; the
                    // tag becomes Untagged here, whereas Shot and Skill restore m_initialTag.
                    if (isHitFrontGround) {
                        tag = "Untagged";
                        SetBodyColliderByOriginalType ();
                        m_rigidbody2D.gravityScale = 1f;

                        m_animator.SetBool (m_animatorParameterID_Attack, false);

                        m_behaviourStateIndex ++;
                    }
                    break;

                case 3 :
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                case 4 : break;
                default: break;
            }
        } else {
            AwaitToNextBehaviour (m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Airborne thunder volley. The boss jumps straight up and hovers at the apex with gravity off
    /// and the Shield tag. It bursts four thunder bullets out diagonally, halts them, then fires
    /// them all at once (life above 14, states 4 to 8) or one by one (life 14 or below, states 10
    /// to 17).
    /// </summary>
    protected override void BehaviourShot( ) {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0 :
                    m_animator.SetBool (m_animatorParameterID_Jump, true);
                    m_rigidbody2D.velocity = new Vector2 (0f, m_highJumpSpeed);

                    m_behaviourStateIndex ++;
                    break;

                case 1 :
                    // The first frame with downward velocity marks the apex; zeroing both velocity
                    // and gravity makes the boss hang there.
                    if (m_rigidbody2D.velocity.y < 0f) {
                        m_rigidbody2D.gravityScale = 0f;
                        m_rigidbody2D.velocity = Vector2.zero;

                        tag = "Shield";
                        m_animator.SetBool (m_animatorParameterID_Shot, true);
                        AudioManager.instance.PlaySound (SoundType.BOSS_MikadoCharge);

                        m_behaviourStateIndex ++;
                    }
                    break;

                case 2 :
                    if (m_behaviourTimer < 0.50f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_behaviourStateIndex ++;

                        // Toggling each object off and back on puts it through disable and enable
                        // again, even if it is still active from an earlier volley, before it is
                        // moved to the boss.
                        for (int i = 0; i < m_enemybulletThunderList.Length; i ++) {
                            m_enemybulletThunderList[i].gameObject.SetActive (false);

                            m_enemybulletThunderList[i].gameObject.SetActive (true);
                            m_enemybulletThunderList[i].transform.position = centerPosition;
                        }

                        // Each bullet gets one diagonal pair of 80s: index 0 (+80, +80), 1 (-80,
                        // +80), 2 (-80, -80), 3 (+80, -80).
                        float bulletSpeed = 80f;
                        m_enemybulletThunderList[0].SetBullet (bulletSpeed, bulletSpeed);
                        m_enemybulletThunderList[1].SetBullet (-bulletSpeed, bulletSpeed);
                        m_enemybulletThunderList[2].SetBullet (-bulletSpeed, -bulletSpeed);
                        m_enemybulletThunderList[3].SetBullet (bulletSpeed, -bulletSpeed);
                    }
                    break;

                case 3 :
                    if (m_behaviourTimer < 0.25f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        // After 0.25 seconds the spread stops. The branch depends on life: at
                        // exactly 14 the staggered path (state 10) runs, while Attack's faster
                        // dash and Skill's rope need life below 14.
                        for (int i = 0; i < m_enemybulletThunderList.Length; i ++) {
                            m_enemybulletThunderList[i].SetBullet (0f, 0f);

                            if (this.life > 14) m_behaviourStateIndex = 4;
                            else m_behaviourStateIndex = 10;
                        }
                    }
                    break;

                case 4 :
                    if (m_behaviourTimer < 1.00f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_behaviourStateIndex ++;

                        // All four bullets switch to tracking and are handed isFaceRight and 200
                        // through the bool overload of SetBullet in the same frame.
                        for (int i = 0; i < m_enemybulletThunderList.Length; i ++) {
                            m_enemybulletThunderList[i].isEnableTracking = true;
                            m_enemybulletThunderList[i].SetBullet (isFaceRight, 200f);
                        }

                        AudioManager.instance.PlaySound (SoundType.CANO_ShotThunderBullet);
                    }
                    break;

                case 5 :
                    // The boss keeps hovering for another 1.5 seconds after the release.
                    if (m_behaviourTimer < 1.50f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_behaviourStateIndex ++;
                    }
                    break;

                // Ends the hover: gravity and the starting tag come back, so hits count again
                // while the boss falls.
                case 6 :
                    m_animator.SetBool (m_animatorParameterID_Shot, false);
                    m_rigidbody2D.velocity = Vector2.zero;
                    m_rigidbody2D.gravityScale = 1f;

                    tag = m_initialTag;

                    m_behaviourStateIndex ++;
                    break;

                // Clearing the timer on landing leaves the next behaviour with a fresh clock.
                case 7 : // wait to land
                    if (isOnGround) {
                        AudioManager.instance.PlaySound (SoundType.CANO_Landing);
                        EffectManager.instance.PlayEffect (EffectType.LandingDustSmall, bottomPosition);

                        m_animator.SetBool (m_animatorParameterID_Jump, false);
                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourTimer = 0;
                        m_behaviourStateIndex ++;
                    }
                    break;

                case 8 :
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                // Staggered path: the first bullet leaves after 1 second, then states 11 to 13
                // each wait m_shotRate before releasing the next index, in order 0, 1, 2, 3.
                case 10 :
                if (m_behaviourTimer < 1.0f) {
                    m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                } else {
                    m_behaviourTimer = 0f;

                    m_behaviourStateIndex ++;

                    m_enemybulletThunderList[0].isEnableTracking = true;
                    m_enemybulletThunderList[0].SetBullet (isFaceRight, 200f);

                    AudioManager.instance.PlaySound (SoundType.CANO_ShotThunderBullet);
                }
                break;

                case 11 :
                if (m_behaviourTimer < m_shotRate) {
                    m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                } else {
                    m_behaviourTimer = 0f;

                    m_behaviourStateIndex ++;

                    m_enemybulletThunderList[1].isEnableTracking = true;
                    m_enemybulletThunderList[1].SetBullet (isFaceRight, 200f);

                    AudioManager.instance.PlaySound (SoundType.CANO_ShotThunderBullet);
                }
                break;

                case 12 :
                if (m_behaviourTimer < m_shotRate) {
                    m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                } else {
                    m_behaviourTimer = 0f;

                    m_behaviourStateIndex ++;

                    m_enemybulletThunderList[2].isEnableTracking = true;
                    m_enemybulletThunderList[2].SetBullet (isFaceRight, 200f);

                    AudioManager.instance.PlaySound (SoundType.CANO_ShotThunderBullet);
                }
                break;

                case 13 :
                if (m_behaviourTimer < m_shotRate) {
                    m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                } else {
                    m_behaviourTimer = 0f;

                    m_behaviourStateIndex ++;

                    m_enemybulletThunderList[3].isEnableTracking = true;
                    m_enemybulletThunderList[3].SetBullet (isFaceRight, 200f);

                    AudioManager.instance.PlaySound (SoundType.CANO_ShotThunderBullet);
                }
                break;

                // Holds one more second after the fourth shot before the hover ends in state 15.
                case 14 :
                    if (m_behaviourTimer < 1.00f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_behaviourStateIndex ++;
                    }
                    break;

                case 15 :
                    m_animator.SetBool (m_animatorParameterID_Shot, false);
                    m_rigidbody2D.velocity = Vector2.zero;
                    m_rigidbody2D.gravityScale = 1f;

                    tag = m_initialTag;

                    m_behaviourStateIndex ++;
                    break;

                case 16 : // wait land
                    if (isOnGround) {
                        AudioManager.instance.PlaySound (SoundType.CANO_Landing);
                        EffectManager.instance.PlayEffect (EffectType.LandingDustSmall, bottomPosition);

                        m_animator.SetBool (m_animatorParameterID_Jump, false);
                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourTimer = 0;
                        m_behaviourStateIndex ++;
                    }
                    break;

                case 17 :
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                default: break;
            }
        } else {
            AwaitToNextBehaviour (m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Leap to the other side and, at low life, a rope attack after landing. Unlike Move there is
    /// no center fallback: anything not right of center counts as left, so the boss turns with
    /// LookToRightSide(true) and uses the left marker's distance.
    /// </summary>
    protected override void BehaviourSkill() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0 :
                    m_animator.SetBool (m_animatorParameterID_Move, true);

                    float moveX;
                    if ( isRightSideInRoomCenter ) { moveX = Mathf.Abs (m_roomRightPos.position.x - m_roomCenterPos.position.x); LookToRightSide (false); }
                    else { moveX = Mathf.Abs (m_roomLeftPos.position.x - m_roomCenterPos.position.x); LookToRightSide (true); }
                    transform.position = new Vector2 (transform.position.x, transform.position.y + 4f);

                    if (isFaceRight) {
                        m_rigidbody2D.velocity = new Vector2 (moveX, m_highJumpSpeed);
                    } else {
                        m_rigidbody2D.velocity = new Vector2 (-moveX, m_highJumpSpeed);
                    }

                    m_behaviourStateIndex ++;
                    break;

                case 1 :
                    if (isOnGround) {
                        AudioManager.instance.PlaySound (SoundType.CANO_Landing);
                        EffectManager.instance.PlayEffect (EffectType.LandingDustSmall, bottomPosition);

                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool (m_animatorParameterID_Move, false);

                        // With life 14 or more the skill ends on landing; below 14 it goes on to
                        // charge and throw the ropes.
                        if (this.life < 14) {
                            m_behaviourStateIndex ++;
                        } else {
                            m_isInBehaviour = false;
                            m_isInAwait = true;
                        }
                    }
                break;

                case 2 :
                    // The Shield tag is set only here, after a 0.25-second pause, so the boss can
                    // be hit during the leap itself.
                    if (m_behaviourTimer < 0.25f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_behaviourStateIndex ++;

                        m_animator.SetTrigger (m_animatorParameterID_PrepareSkill);
                        AudioManager.instance.PlaySound (SoundType.BOSS_MikadoCharge);

                        tag = "Shield";
                    }
                    break;

                case 3 :
                    // A 1.5-second wind-up passes before the ropes appear.
                    if (m_behaviourTimer < 1.50f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        AudioManager.instance.PlaySound (SoundType.CANO_ShotThunderRope);

                        m_animator.SetBool (m_animatorParameterID_Skill, true);
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_behaviourStateIndex ++;
                    }
                    break;

                case 4 :
                    // Both ropes are toggled off and on, placed at m_skillShotPos, and then given
                    // (200, 0) and (-200, 0).
                    for (int i = 0; i < m_enemybulletRopeList.Length; i ++) {
                        m_enemybulletRopeList[i].gameObject.SetActive (false);

                        m_enemybulletRopeList[i].gameObject.SetActive (true);
                        m_enemybulletRopeList[i].transform.position = new Vector2 (m_skillShotPos.position.x, m_skillShotPos.position.y);
                    }

                    m_enemybulletRopeList[0].SetBullet (200f, 0f);
                    m_enemybulletRopeList[1].SetBullet (-200f, 0f);

                    m_behaviourStateIndex ++;
                    break;

                // The shield lasts one more second after the throw, then the starting tag returns
                // while the skill animation is still on.
                case 5 :
                    if (m_behaviourTimer < 1.00f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_behaviourStateIndex ++;

                        tag = m_initialTag;
                    }
                    break;

                case 6 :
                    m_animator.SetBool (m_animatorParameterID_Skill, false);
                    m_rigidbody2D.velocity = Vector2.zero;

                    m_behaviourStateIndex ++;
                    break;

                case 7 :
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                default: break;
            }
        } else {
            AwaitToNextBehaviour (m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// The swap edits the existing BoxCollider2D's center and size, so both boxes share every other
    /// collider setting.
    /// </summary>
    private void SetBodyColliderByOriginalType() {
        m_boxCollider2D.center = m_originalBodyCenter;
        m_boxCollider2D.size = m_originalBodySize;
    }

    private void SetBodyColliderByAttackType() {
        m_boxCollider2D.center = m_attackBodyCenter;
        m_boxCollider2D.size = m_attackBodySize;
    }

    /// <summary>
    /// Damage entry point. Shielded charges ignore every hit. Otherwise Stand hits are limited to 1
    /// or 2 (a 5 becomes 2, a 0 becomes 1), and every other weapon's amount comes from
    /// CalculateDamage, ignoring the damage argument. A hit outside the buffer window lowers life,
    /// opens the window, then sets weapon flags, plays the hit sound, may start a status effect and
    /// calls Destroy on death.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon) {
        if ( tag == "Shield" )
            return;

        if ( ! isDead ) {
            if ( weapon == WeaponType.Stand )
                damage = Mathf.Clamp (damage, 1, 2);
            else
                damage = CalculateDamage (weapon);

            if ( ! isBuffer ) {
                life -= damage;

                ShowDamageNumberEffect (damage);
                CheckAchievement_DefeatedByOneShot ();

                // Life is floored at 0, so a 5-damage hit on 3 life leaves 0, not -2.
                if (life <= 0) {
                    life = 0;
                    isDead = true;
                } else {
                    isDead = false;
                    StartCoroutine (HitEffectCoroutine ());
                }
                // Each accepted hit restarts the invulnerability window from zero.
                isBuffer = true;
                m_bufferTimer = 0f;

                switch (weapon) {
                    // Ice freezes only if m_freezeTime is positive, the state is None and
                    // m_isOnceFreeze is still true; the flag is cleared on that freeze, so later
                    // Ice hits only deal damage.
                    case WeaponType.Ice : m_isDamagedByIceForce = true;
                        AudioManager.instance.PlaySound (SoundType.CANO_HitStand);
                        if ( isDead ) { Destroy (); }
                        else {
                            if ( m_freezeTime > 0f && state == EnemyStateType.None)
                            { if ( m_isOnceFreeze == true ) { m_isOnceFreeze = false; StartFreezeState (); } } } break;
                    case WeaponType.Acid : m_isDamagedByAcidForce = true;
                        AudioManager.instance.PlaySound (SoundType.CANO_HitStand);
                        if ( isDead ) { Destroy (); } break;
                    case WeaponType.Flame: m_isDamagedByFlameForce = true;
                        AudioManager.instance.PlaySound (SoundType.CANO_HitStand);
                        if ( isDead ) { Destroy (); }
                        else { if ( m_burnTime > 0f && state == EnemyStateType.None) { StartBurnState(); } } break;
                    // Any accepted Storm hit clears m_wasNotDamagedByWeaknessForce, and a Storm
                    // kill counts toward the weakness achievement.
                    case WeaponType.Storm: m_isDamagedByStormForce = true;
                                           m_wasNotDamagedByWeaknessForce = false;
                        AudioManager.instance.PlaySound (SoundType.CANO_HitStand);
                        if (isDead) { CheckAchievement_HasDefeatByWeaknessForce(); Destroy(); }
                        break;
                    case WeaponType.Thunder : m_isDamagedByThunderForce = true;
                        AudioManager.instance.PlaySound (SoundType.CANO_HitStand);
                        if ( isDead ) { Destroy (); }
                        else { if ( m_palsyTime > 0f && state == EnemyStateType.None) { StartPalsyState(); } } break;
                    case WeaponType.Earth : m_isDamagedByEarthForce = true;
                        AudioManager.instance.PlaySound (SoundType.CANO_HitStand);
                        if ( isDead ) { Destroy (); } break;
                    case WeaponType.Soundwave : m_isDamagedBySoundwaveForce = true;
                        AudioManager.instance.PlaySound (SoundType.CANO_HitStand);
                        if ( isDead ) { Destroy (); } break;
                    case WeaponType.Light : m_isDamagedByLightForce = true;
                        AudioManager.instance.PlaySound (SoundType.CANO_HitStand);
                        if ( isDead ) { Destroy (); } break;
                    // Stand and every weapon without its own case land here and count as stream
                    // force for the defeat achievement.
                    default : m_isDamagedByStandForce = true;
                        AudioManager.instance.PlaySound (SoundType.CANO_HitStand);
                        if (isDead) { CheckAchievement_HasDefeatByStreamForce(); Destroy(); }
                    break;
                }
            }

            // Storm damage also lands while the buffer is active. Only a Storm hit that the block
            // above skipped is applied here, with a fresh CalculateDamage value.
            else if ( isBuffer && ! isDead && weapon == WeaponType.Storm ) {
                // The buffer timer is not restarted here, so repeated Storm hits do not extend the
                // window.
                damage = CalculateDamage (weapon);
                life -= damage;

                ShowDamageNumberEffect (damage);
                CheckAchievement_DefeatedByOneShot();

                if (life <= 0) {
                    life = 0;
                    isDead = true;
                } else {
                    isDead = false;
                    StartCoroutine (HitEffectCoroutine());
                }

                AudioManager.instance.PlaySound (SoundType.CANO_HitStand);
                if ( isDead ) { CheckAchievement_HasDefeatByWeaknessForce(); Destroy(); }
            }

            // Runs for every hit on a living, unshielded boss, whether or not the buffer let
            // damage through.
            CheckAchievement_AttackBossWithUseAllForce();

            // A surviving Storm hit staggers the boss only while it is idling or hopping; Jump,
            // Attack, Shot and Skill keep running.
            if ( ! isDead && weapon == WeaponType.Storm ) {
                if ( CurrentBehaviour == BehaviourMove || CurrentBehaviour == BehaviourNone ) {
                    LookToTarget();
                    m_animator.SetTrigger (m_animatorParameterID_Hurt);
                    // The knockback of 30 is opposite to the facing just set by LookToTarget.
                    if ( isFaceRight ) { m_rigidbody2D.velocity = new Vector2 (-30f, 0f); }
                    else               { m_rigidbody2D.velocity = new Vector2 (30f, 0f); }

                    tag = "Untagged";
                    SetBodyColliderByOriginalType ();

                    m_rigidbody2D.gravityScale = 1f;


                    m_behaviourTimer = 0f;

                    // Dropping out mid-behaviour discards the rest of its cases; after m_hurtTime
                    // the following list entry is chosen once the animator is back in Stand.
                    m_isOnHurt = true;
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    // This first call already adds one frame of deltaTime to the hurt timer.
                    AwaitToNextBehaviour (m_behaviourList[m_behaviourIndex]);
                }
            }
        }
    }

    /// <summary>
    /// Adds the ice-break effect and sound to the base thaw.
    /// </summary>
    protected override void EndFreezeState() {
        base.EndFreezeState();
        EffectManager.instance.PlayEffect (EffectType.IceBroken, centerPosition);
        AudioManager.instance.PlaySound (SoundType.FX_IceBroken);
    }

    public override void Reset () {
        base.Reset();
    }

    /// <summary>
    /// Builds the bullet pools. Each bullet is instantiated from a Resources prefab, parented to
    /// the boss's own parent so it does not follow the boss, parked at the origin and deactivated
    /// until an attack enables it. The collider's starting box is captured last, which is why the
    /// original body fields stay zero before this runs.
    /// </summary>
    public override void Initialize() {
        base.Initialize();

        m_enemybulletThunderList = new BossBulletThunder[m_bulletAmount];

        GameObject thunder = Resources.Load ("Prefabs/EnemyBullet/BossBulletThunder") as GameObject;
        GameObject thunderObject = null;

        for (int i = 0; i < m_bulletAmount; i++) {
            thunderObject = Instantiate (thunder) as GameObject;

            m_enemybulletThunderList[i] = thunderObject.GetComponent <BossBulletThunder> ();
            m_enemybulletThunderList[i].transform.parent = transform.parent;
            m_enemybulletThunderList[i].transform.position = Vector2.zero;
            m_enemybulletThunderList[i].gameObject.SetActive (false);
        }

        thunder = Resources.Load ("Prefabs/EnemyBullet/BossBulletThunderRope") as GameObject;

        for (int i = 0; i < m_enemybulletRopeList.Length; i++) {
            thunderObject = Instantiate (thunder) as GameObject;

            // Rope bullets are read as plain EnemyBullet, while the thunder pool needs
            // BossBulletThunder for isEnableTracking.
            m_enemybulletRopeList[i] = thunderObject.GetComponent <EnemyBullet> ();
            m_enemybulletRopeList[i].transform.parent = transform.parent;
            m_enemybulletRopeList[i].transform.position = Vector2.zero;
            m_enemybulletRopeList[i].gameObject.SetActive (false);
        }

        m_boxCollider2D = GetComponent <BoxCollider2D> ();

        m_originalBodyCenter = m_boxCollider2D.center;
        m_originalBodySize = m_boxCollider2D.size;
    }

    /// <summary>
    /// Reports this boss's own defeat achievement.
    /// </summary>
    protected override void CheckAchievement_HasDefeated() {
        AchievementHandler.instance.HandleAchievement_05_DefeatMikado();
    }

    /// <summary>
    /// The per-boss flag is written and saved only the first time, while the cross-boss achievement
    /// handler is called on every such kill.
    /// </summary>
    protected override void CheckAchievement_HasDefeatByStreamForce() {
        if ( ! AchievementHandler.instance.achievementStats.isDefeatBossMikadoByStreamForce ) {
            AchievementHandler.instance.achievementStats.isDefeatBossMikadoByStreamForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }
        AchievementHandler.instance.HandleAchievement_18_Defeat8BossWithUsingStreamForce();
    }

    /// <summary>
    /// Follows the same once-only save pattern as the stream variant, for the weakness flag.
    /// </summary>
    protected override void CheckAchievement_HasDefeatByWeaknessForce() {
        if ( ! AchievementHandler.instance.achievementStats.isDefeatBossMikadoByWeaknessForce ) {
            AchievementHandler.instance.achievementStats.isDefeatBossMikadoByWeaknessForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }
        AchievementHandler.instance.HandleAchievement_22_Defeat8BossWithUsingWeaknessForceOfThem();
    }
}

/*
 * Runs a boss enemy as a frame-driven state machine. When enabled, Update calls UpdateState, which
 * refreshes the target and damage buffer and then runs the CurrentState delegate; OnNoneState runs
 * the CurrentBehaviour delegate. Each behaviour steps through a shared m_behaviourStateIndex until
 * it sets m_isInAwait. AwaitToNextBehaviour then waits for the Stand animation and picks the next
 * entry of m_behaviourList, wrapping around. Bullet and field steps wait on m_isShotByAnimation,
 * which _ShotBullet sets. Once life drops below 14, Attack and Shot take longer branches starting
 * at step 10. Initialize must run before any shot, because it builds the bullet pools those steps
 * index.
 */
using System;
using UnityEngine;

public class BossTalaluki : Boss {
    [Header("Room Reference Position")]
    [SerializeField]
    private Transform m_roomTopPos;
    [SerializeField]
    private Transform m_roomBottomPos;
    [SerializeField]
    private Transform m_roomBottomMovePos;

    [SerializeField]
    [Header("Bullet Reference Object")]
    private BossBulletSoundwaveField m_bossBulletSoundwaveField;

    private float m_moveTimer;

    /// <summary>
    /// Pool of m_bulletAmount horizontal bullets. The phase-one shot fires indexes 0 and 1, and the
    /// phase-two shot fires indexes 0 to 2.
    /// </summary>
    private EnemyBullet[] m_enemybulletHorizonList;
    /// <summary>
    /// Initialize creates four skew bullets, but only indexes 0 and 1 are fired, in Attack step 14.
    /// </summary>
    private EnemyBullet[] m_enemybulletSkewList;

    /// <summary>
    /// Decided once at the start of each Jump and then fixes its direction for the whole jump.
    /// </summary>
    private bool m_isOnRoomTop;
    /// <summary>
    /// Set by _ShotBullet and cleared by the step that consumes it, so each call releases exactly
    /// one waiting step.
    /// </summary>
    private bool m_isShotByAnimation;

    [Header("Boss Attribute")]
    [SerializeField]
    private float m_moveSpeed = 130f;
    [SerializeField]
    private float m_moveTime = 1.5f;
    /// <summary>
    /// Sizes the horizontal pool. Shot step 12 reads index 2, so a value below 3 would index past
    /// the array.
    /// </summary>
    private int m_bulletAmount = 3;

    /// <summary>
    /// Hashing the parameter names once lets every SetBool/SetTrigger call skip a string lookup.
    /// </summary>
    private readonly int m_animatorParameterID_Hurt = Animator.StringToHash("Hurt");
    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");
    private readonly int m_animatorParameterID_ShotTop = Animator.StringToHash("ShotTop");
    private readonly int m_animatorParameterID_ShotBottom = Animator.StringToHash("ShotBottom");
    private readonly int m_animatorParameterID_Skill = Animator.StringToHash("Skill");

    /// <summary>
    /// AwaitToNextBehaviour starts a new behaviour only while layer 0 is in this state.
    /// </summary>
    private readonly string m_animatorStateName_Stand = "Stand";

    /// <summary>
    /// Reads the Transform position each call and drops z by converting to Vector2.
    /// </summary>
    private Vector2 roomTopPosition {
        get {
            return m_roomTopPos.position;
        }
    }

    private Vector2 roomBottomPosition {
        get {
            return m_roomBottomPos.position;
        }
    }

    /// <summary>
    /// Does nothing while isEnable is false, so neither behaviours nor timers advance.
    /// </summary>
    protected override void Update() {
        if (isEnable) {
            UpdateState();
        }
    }

    /// <summary>
    /// Target and buffer are refreshed first, so the behaviour run through CurrentState sees this
    /// frame's distance to the player and this frame's buffer flag.
    /// </summary>
    protected override void UpdateState() {
        UpdateTarget();
        UpdateBuffer();
        CurrentState();
    }

    protected override void OnNoneState() {
        // The hurt overlay shows exactly while the damage buffer is active.
        m_hurtSpriteRenderer.enabled = isBuffer;
        CurrentBehaviour();
    }

    /// <summary>
    /// Two gates run before a new behaviour starts: a pending hurt stagger must finish, then the
    /// animator must be back in Stand. Only then is the next behaviour chosen and the shared step
    /// counters reset. The type passed in is the behaviour at the current index; the index advances
    /// afterwards.
    /// </summary>
    protected override void AwaitToNextBehaviour(Behaviour type) {
        // The hurt stagger counts in unscaled delta time, without m_actionTimeScale, up to
        // m_hurtTime. It then stops the body and rebinds the animator. The return means no
        // behaviour is chosen on the same frame the hurt ends.
        if (m_isOnHurt) {
            if (m_behaviourTimer < m_hurtTime) {
                m_behaviourTimer += GameDataCenter.deltaTime;
            } else {
                m_behaviourTimer = 0f;
                m_rigidbody2D.velocity = Vector2.zero;
                m_animator.Rebind();
                m_isOnHurt = false;
            }

            return;
        }

        if (m_isInAwait) {
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

            // If Stand is never reached, the boss stays in await and keeps polling each frame.
            if (m_animatorStateInfo.IsName(m_animatorStateName_Stand)) {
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

                    // Any value without a case falls back to idling.
                    default:
                        CurrentBehaviour = BehaviourNone;
                        break;
                }

                // Each new behaviour starts at step 0 with its once-only block armed; Jump relies
                // on that block.
                m_behaviourTimer = 0f;
                m_isInAwait = false;
                m_isInBehaviour = true;
                m_isOnceBehaviour = true;
                m_behaviourStateIndex = 0;

                // Wraps the index. With a list length of 4, index 3 becomes 4 and is reset to 0.
                m_behaviourIndex += 1;

                if (m_behaviourIndex == m_behaviourList.Length) {
                    m_behaviourIndex = 0;
                }
            }
        }
    }

    /// <summary>
    /// Idles for m_idleTime scaled by m_actionTimeScale. For example, an idle time of 1 at scale
    /// 0.5 lasts 2 seconds. It then stops the body and hands over to await. The same method also
    /// serves as the await poller once m_isInBehaviour is false.
    /// </summary>
    protected override void BehaviourNone() {
        if (m_isInBehaviour) {
            if (m_behaviourTimer < m_idleTime) {
                // The elapsed time is multiplied by the scale, so a smaller m_actionTimeScale
                // makes the idle last longer.
                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
            } else {
                m_behaviourTimer = 0f;
                m_rigidbody2D.velocity = Vector2.zero;
                m_isInBehaviour = false;
                m_isInAwait = true;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Walks horizontally at m_moveSpeed until the front hits ground. On the next frame it turns
    /// around and ends. While not in the behaviour, it only polls AwaitToNextBehaviour.
    /// </summary>
    protected override void BehaviourMove() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0:
                    m_animator.SetBool(m_animatorParameterID_Move, true);

                    if (isFaceRight == true) {
                        // Velocity is set every frame before the wall check, so a hit in the same
                        // frame overrides it with zero.
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0f);
                    } else {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0f);
                    }

                    if (isHitFrontGround == true) {
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Move, false);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 1:
                    // Turning happens one frame after stopping, so the next behaviour starts
                    // facing away from the wall.
                    LookToRightSide(!isFaceRight);

                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                case 2:
                    break;

                case 3:
                    break;

                case 4:
                    break;

                case 5:
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Moves straight up or down between floor and ceiling, choosing the direction once from the
    /// current height. It descends until on the ground, or climbs until the centre is above the
    /// ceiling reference.
    /// </summary>
    protected override void BehaviourJump() {
        if (m_isInBehaviour) {
            if (m_isOnceBehaviour) {
                m_isOnceBehaviour = false;

                // Example: a centre y of 305 against a top y of 300 gives a distance of 5, which
                // is under 10, so the jump goes down.
                float distance = Mathf.Abs(centerPosition.y - roomTopPosition.y);
                m_isOnRoomTop = distance < 10f ? true : false;

                m_animator.SetBool(m_animatorParameterID_Move, true);
            }

            if (m_isOnRoomTop == true) {
                switch (m_behaviourStateIndex) {
                    case 0:
                        // Below 14 life the speed is 1.5 times higher: 130 becomes 195 units per
                        // second downward.
                        if (life < 14) {
                            m_rigidbody2D.velocity = new Vector2(0f, -m_moveSpeed * 1.5f);
                        } else {
                            m_rigidbody2D.velocity = new Vector2(0f, -m_moveSpeed);
                        }

                        // The downward velocity is set first, then cancelled in the frame ground
                        // contact is reported.
                        if (isOnGround) {
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex += 1;
                        }
                        break;

                    case 1:
                        m_animator.SetBool(m_animatorParameterID_Move, false);

                        m_behaviourTimer = 0f;
                        // Re-arms the once-only block so the next Jump decides its direction
                        // again.
                        m_isOnceBehaviour = true;
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                        break;

                    case 2:
                        break;
                }
            } else {
                switch (m_behaviourStateIndex) {
                    case 0:
                        if (life < 14) {
                            m_rigidbody2D.velocity = new Vector2(0f, m_moveSpeed * 1.5f);
                        } else {
                            m_rigidbody2D.velocity = new Vector2(0f, m_moveSpeed);
                        }

                        // The climb stops only after the centre passes the reference, so it can
                        // end one frame's travel above it.
                        if (centerPosition.y > roomTopPosition.y) {
                            m_rigidbody2D.velocity = Vector2.zero;

                            m_behaviourStateIndex += 1;
                        }
                        break;

                    case 1:
                        m_animator.SetBool(m_animatorParameterID_Move, false);

                        m_behaviourTimer = 0f;
                        m_isOnceBehaviour = true;
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                        break;

                    case 2:
                        break;
                }
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Flies sideways until horizontally close to the player, then dives at them. After landing it
    /// climbs back to the ceiling, pauses, flies to the far wall and turns. Below 14 life it
    /// branches to steps 10-17, which fire two skew bullets, then it rejoins at step 4.
    /// </summary>
    protected override void BehaviourAttack() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0:
                    m_animator.SetBool(m_animatorParameterID_Move, true);

                    if (isFaceRight == true) {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0f);
                    } else {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0f);
                    }

                    // The phase is chosen once per attack from the life at its first frame. Life
                    // exactly 14 takes the phase-one path.
                    m_behaviourStateIndex = life < 14 ? 10 : 1;
                    break;

                case 1:
                    // Phase one starts the dive once within 64 units horizontally; until then the
                    // sideways velocity from step 0 continues.
                    if (distanceWithTargetByHorizontal < 64f) {
                        m_rigidbody2D.velocity = Vector2.zero;

                        LookToTarget();

                        m_animator.SetBool(m_animatorParameterID_Attack, true);

                        AudioManager.instance.PlaySound(SoundType.BOSS_TalalukiDash);

                        // Casts 150 units straight down from the player's centre against the
                        // Ground layer to find the floor under the player.
                        RaycastHit2D raycastHit2D = Physics2D.Linecast(m_playerMainController.centerPosition, new Vector2(m_playerMainController.centerPosition.x, m_playerMainController.centerPosition.y - 150f), 1 << Layer.Ground);

                        // Example: the player is mid-air with no ground within 150 units. The dive
                        // then aims at the player's x at the room-bottom height.
                        Vector2 targetPosition = raycastHit2D.collider != null ? raycastHit2D.point : new Vector2(m_playerMainController.centerPosition.x, m_roomBottomPos.position.y);
                        Vector2 direction = (targetPosition - centerPosition).normalized;

                        // The dive speed is 2.8 times the move speed along the normalised
                        // direction: 130 gives 364 units per second, whatever the distance.
                        m_rigidbody2D.velocity = direction * m_moveSpeed * 2.8f;

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 2:
                    // This step changes no velocity, so the dive continues until the bottom point
                    // crosses the floor reference. The next step then replaces it with a climb.
                    if (m_bottomPos.position.y < m_roomBottomPos.position.y) {
                        m_animator.SetBool(m_animatorParameterID_Attack, false);

                        EffectManager.instance.PlayEffect(EffectType.LandingDust, new Vector2(m_centerPos.position.x, m_roomBottomPos.position.y - 8));

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 3:
                    // Climbs at 1.5 times the move speed (195) and stops once the centre passes
                    // the ceiling reference.
                    m_rigidbody2D.velocity = new Vector2(0f, m_moveSpeed * 1.5f);

                    if (centerPosition.y > roomTopPosition.y) {
                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 4:
                    // The pause counts unscaled delta time, so it lasts 0.35 seconds regardless of
                    // m_actionTimeScale. Phase two also passes through here.
                    if (m_behaviourTimer < 0.35f) {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    } else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 5:
                    m_animator.SetBool(m_animatorParameterID_Move, true);

                    if (isFaceRight == true) {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0f);
                    } else {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0f);
                    }

                    if (isHitFrontGround == true) {
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Move, false);

                        // The boss turns in the same frame it stops, unlike BehaviourMove, which
                        // turns one frame later.
                        LookToRightSide(!isFaceRight);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 6:
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                case 7:
                    break;

                // Phase two uses the same dive but starts it from farther away, at 80 units.
                case 10:
                    if (distanceWithTargetByHorizontal < 80f) {
                        m_rigidbody2D.velocity = Vector2.zero;

                        LookToTarget();

                        m_animator.SetBool(m_animatorParameterID_Attack, true);

                        AudioManager.instance.PlaySound(SoundType.BOSS_TalalukiDash);

                        RaycastHit2D raycastHit2D = Physics2D.Linecast(m_playerMainController.centerPosition, new Vector2(m_playerMainController.centerPosition.x, m_playerMainController.centerPosition.y - 150f), 1 << Layer.Ground);

                        Vector2 targetPosition = raycastHit2D.collider != null ? raycastHit2D.point : new Vector2(m_playerMainController.centerPosition.x, m_roomBottomPos.position.y);
                        Vector2 direction = (targetPosition - centerPosition).normalized;

                        m_rigidbody2D.velocity = direction * m_moveSpeed * 2.8f;

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 11:
                    if (m_bottomPos.position.y < m_roomBottomPos.position.y) {
                        m_animator.SetBool(m_animatorParameterID_Attack, false);
                        // The boss rebounds upward immediately on landing instead of waiting a
                        // frame like phase one.
                        m_rigidbody2D.velocity = Vector2.up * m_moveSpeed * 1.5f;

                        EffectManager.instance.PlayEffect(EffectType.LandingDust, new Vector2(m_centerPos.position.x, m_roomBottomPos.position.y - 8));

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 12:
                    // Stops 64 units below the ceiling reference, so the skew shot fires from a
                    // lower hover.
                    if (centerPosition.y > roomTopPosition.y - 64) {
                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 13:
                    m_rigidbody2D.velocity = Vector2.zero;

                    // Starts the top-shot animation; the bullets wait in the next step for
                    // _ShotBullet.
                    m_animator.SetBool(m_animatorParameterID_ShotTop, true);

                    m_behaviourStateIndex += 1;
                    break;

                case 14:
                    if (m_isShotByAnimation) {
                        m_isShotByAnimation = false;

                        // The bullets are fired from the boss's bottom point diagonally down, one
                        // each side: (160, -160) and (-160, -160). A y scale of -1 flips both
                        // sprites vertically, and an x scale of -1 also mirrors the left one.
                        m_enemybulletSkewList[0].gameObject.SetActive(true);

                        m_enemybulletSkewList[0].isFaceRight = true;
                        m_enemybulletSkewList[0].transform.position = bottomPosition;
                        m_enemybulletSkewList[0].transform.localScale = new Vector2(1f, -1f);

                        m_enemybulletSkewList[0].SetBullet(160f, -160f);

                        m_enemybulletSkewList[1].gameObject.SetActive(true);

                        m_enemybulletSkewList[1].isFaceRight = false;
                        m_enemybulletSkewList[1].transform.position = bottomPosition;
                        m_enemybulletSkewList[1].transform.localScale = new Vector2(-1f, -1f);

                        m_enemybulletSkewList[1].SetBullet(-160f, -160f);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 15:
                    // Holds the pose for 0.5 seconds scaled by m_actionTimeScale, then clears the
                    // animation flag.
                    if (m_behaviourTimer < 0.5f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_animator.SetBool(m_animatorParameterID_ShotTop, false);

                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 16:
                    // Sets the climb velocity once; the next step only watches the height.
                    m_rigidbody2D.velocity = Vector2.up * m_moveSpeed * 1.5f;

                    m_behaviourStateIndex += 1;
                    break;

                case 17:
                    if (centerPosition.y > roomTopPosition.y) {
                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourTimer = 0f;
                        // Rejoins phase one at its pause, so both phases end with the same
                        // fly-to-wall and turn.
                        m_behaviourStateIndex = 4;
                    }
                    break;

                case 18:
                    break;

                case 19:
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Plays the bottom-shot animation and fires one horizontal bullet per _ShotBullet call. Phase
    /// one fires two bullets and then waits 0.75 + 0.75 seconds. Phase two (life under 14) fires
    /// three bullets and then waits 0.75 + 1.2 seconds. Both waits are scaled by m_actionTimeScale.
    /// </summary>
    protected override void BehaviourShot() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0:
                    m_animator.SetBool(m_animatorParameterID_ShotBottom, true);

                    m_behaviourStateIndex = life < 14 ? 10 : 1;
                    break;

                case 1:
                    if (m_isShotByAnimation == true) {
                        m_isShotByAnimation = false;

                        AudioManager.instance.PlaySound(SoundType.CANO_ShotSoundwaveBullet);

                        // Deactivating and then reactivating restarts the pooled bullet's enable
                        // callbacks, even if it is still flying from an earlier shot.
                        m_enemybulletHorizonList[0].gameObject.SetActive(false);
                        m_enemybulletHorizonList[0].gameObject.SetActive(true);
                        m_enemybulletHorizonList[0].transform.position = shotPosition;
                        m_enemybulletHorizonList[0].SetBullet(isFaceRight, 180f);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 2:
                    if (m_isShotByAnimation == true) {
                        m_isShotByAnimation = false;

                        AudioManager.instance.PlaySound(SoundType.CANO_ShotSoundwaveBullet);

                        m_enemybulletHorizonList[1].gameObject.SetActive(false);
                        m_enemybulletHorizonList[1].gameObject.SetActive(true);
                        // The second bullet starts 12 units above the shot point, so the pair is
                        // staggered in height.
                        m_enemybulletHorizonList[1].transform.position = new Vector2(m_shotPos.position.x, m_shotPos.position.y + 12);
                        m_enemybulletHorizonList[1].SetBullet(isFaceRight, 180f);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 3:
                    // The first wait of 0.75 seconds ends the animation. The next step waits
                    // another 0.75, so phase one lingers about 1.5 seconds at scale 1.
                    if (m_behaviourTimer < 0.75f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_animator.SetBool(m_animatorParameterID_ShotBottom, false);

                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 4:
                    if (m_behaviourTimer < 0.75f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_animator.SetBool(m_animatorParameterID_ShotBottom, false);

                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 5:
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                case 6:
                    break;

                case 10:
                    if (m_isShotByAnimation == true) {
                        m_isShotByAnimation = false;

                        AudioManager.instance.PlaySound(SoundType.CANO_ShotSoundwaveBullet);

                        m_enemybulletHorizonList[0].gameObject.SetActive(false);
                        m_enemybulletHorizonList[0].gameObject.SetActive(true);
                        m_enemybulletHorizonList[0].transform.position = shotPosition;
                        m_enemybulletHorizonList[0].SetBullet(isFaceRight, 180f);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 11:
                    if (m_isShotByAnimation == true) {
                        m_isShotByAnimation = false;

                        AudioManager.instance.PlaySound(SoundType.CANO_ShotSoundwaveBullet);

                        m_enemybulletHorizonList[1].gameObject.SetActive(false);
                        m_enemybulletHorizonList[1].gameObject.SetActive(true);
                        m_enemybulletHorizonList[1].transform.position = new Vector2(m_shotPos.position.x, m_shotPos.position.y + 12);
                        m_enemybulletHorizonList[1].SetBullet(isFaceRight, 180f);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 12:
                    if (m_isShotByAnimation == true) {
                        m_isShotByAnimation = false;

                        AudioManager.instance.PlaySound(SoundType.CANO_ShotSoundwaveBullet);

                        m_enemybulletHorizonList[2].gameObject.SetActive(false);
                        m_enemybulletHorizonList[2].gameObject.SetActive(true);
                        m_enemybulletHorizonList[2].transform.position = shotPosition;
                        m_enemybulletHorizonList[2].SetBullet(isFaceRight, 180f);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 13:
                    if (m_behaviourTimer < 0.75f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_animator.SetBool(m_animatorParameterID_ShotBottom, false);

                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 14:
                    // In phase two, 0.75 plus 1.2 gives about 1.95 seconds at scale 1 before the
                    // behaviour ends.
                    if (m_behaviourTimer < 1.2f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 15:
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Runs only when life is at most 14; otherwise it ends at once. When it runs, the boss rises
    /// to the skill height and waits for _ShotBullet to show the field. It then makes three
    /// wall-to-wall passes and breaks the field.
    /// </summary>
    protected override void BehaviourSkill() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0:
                    if (life > 14) {
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                        // The return skips the step increment, so the next call polls
                        // AwaitToNextBehaviour instead.
                        return;
                    }

                    m_behaviourStateIndex += 1;
                    break;

                case 1:
                    // If already at or above the target height, the first frame goes straight to
                    // the stop and starts the animation.
                    if (centerPosition.y < m_roomBottomMovePos.position.y) {
                        m_rigidbody2D.velocity = new Vector2(0f, m_moveSpeed);
                    } else {
                        m_rigidbody2D.velocity = Vector2.zero;

                        m_animator.SetBool(m_animatorParameterID_Skill, true);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 2:
                    if (m_isShotByAnimation == true) {
                        m_isShotByAnimation = false;

                        m_behaviourStateIndex += 1;

                        AudioManager.instance.PlaySound(SoundType.CANO_SoundwaveFieldSpawn);

                        // The field stays active through all three passes, until step 7 breaks it.
                        m_bossBulletSoundwaveField.gameObject.SetActive(true);
                    }
                    break;

                case 3:
                    if (m_behaviourTimer < 0.75f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_animator.SetBool(m_animatorParameterID_Skill, false);

                        m_rigidbody2D.velocity = Vector2.zero;

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 4:
                    m_animator.SetBool(m_animatorParameterID_Move, true);

                    if (isFaceRight == true) {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0f);
                    } else {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0f);
                    }

                    if (isHitFrontGround == true) {
                        m_rigidbody2D.velocity = Vector2.zero;

                        LookToRightSide(!isFaceRight);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 5:
                    if (isFaceRight == true) {
                        // The second pass is 1.25 times faster, 162.5 units per second at the
                        // default speed. The third pass is 1.75 times faster, 227.5 units per
                        // second.
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 1.25f, 0f);
                    } else {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 1.25f, 0f);
                    }

                    if (isHitFrontGround == true) {
                        m_rigidbody2D.velocity = Vector2.zero;
                        LookToRightSide(!isFaceRight);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 6:
                    if (isFaceRight == true) {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 1.75f, 0f);
                    } else {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 1.75f, 0f);
                    }

                    if (isHitFrontGround == true) {
                        m_rigidbody2D.velocity = Vector2.zero;
                        // The move animation is cleared only after the last pass, so it plays
                        // continuously across all three passes.
                        m_animator.SetBool(m_animatorParameterID_Move, false);
                        LookToRightSide(!isFaceRight);

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 7:
                    // After the last wall, waits 0.5 seconds scaled before breaking the field and
                    // finishing.
                    if (m_behaviourTimer < 0.5f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    } else {
                        m_behaviourTimer = 0f;

                        m_rigidbody2D.velocity = Vector2.zero;

                        AudioManager.instance.PlaySound(SoundType.CANO_SoundwaveFieldDisapper);

                        m_bossBulletSoundwaveField.BrokenField();

                        m_behaviourStateIndex += 1;
                    }
                    break;

                case 8:
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;

                case 9:
                    break;

                case 10:
                    break;

                case 11:
                    break;

                case 12:
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Works out the damage per weapon and subtracts it only outside the buffer window. It then
    /// sets per-weapon hit flags, starts status effects and handles death. Stand damage is clamped
    /// to 1..2, so 5 becomes 2 and 0 becomes 1. Light hits always deal 0 but still enter the buffer
    /// and count as a hit.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon) {
        if (isDead == false) {
            if (weapon == WeaponType.Stand) {
                damage = Mathf.Clamp(damage, 1, 2);
            } else {
                damage = CalculateDamage(weapon);

                if (weapon == WeaponType.Light) {
                    damage = 0;
                }
            }

            // While isBuffer is set, no damage, flags or death handling happen; only the
            // achievement check and the Earth stagger below still run.
            if (isBuffer == false) {
                life -= damage;

                ShowDamageNumberEffect(damage);

                CheckAchievement_DefeatedByOneShot();

                // Life is clamped at 0, so an overkill never leaves it negative.
                if (life <= 0) {
                    life = 0;
                    isDead = true;
                } else {
                    isDead = false;

                    StartCoroutine(HitEffectCoroutine());
                }

                // Every hit that gets through restarts the buffer, so hits in quick succession
                // cannot stack damage.
                isBuffer = true;
                m_bufferTimer = 0f;

                switch (weapon) {
                    case WeaponType.Ice:
                        m_isDamagedByIceForce = true;

                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        } else if (m_freezeTime > 0f && state == EnemyStateType.None && m_isOnceFreeze == true) {
                            m_isOnceFreeze = false;

                            StartFreezeState();
                        }
                        break;

                    case WeaponType.Acid:
                        m_isDamagedByAcidForce = true;

                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;

                    case WeaponType.Flame:
                        m_isDamagedByFlameForce = true;

                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        } else if (m_burnTime > 0f && state == EnemyStateType.None) {
                            StartBurnState();
                        }
                        break;

                    case WeaponType.Storm:
                        m_isDamagedByStormForce = true;

                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;

                    case WeaponType.Thunder:
                        m_isDamagedByThunderForce = true;

                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        } else if (m_palsyTime > 0f && state == EnemyStateType.None) {
                            StartPalsyState();
                        }
                        break;

                    case WeaponType.Earth:
                        m_isDamagedByEarthForce = true;
                        // An Earth hit clears the "never hit by weakness" flag, and a kill by
                        // Earth records the weakness achievement.
                        m_wasNotDamagedByWeaknessForce = false;

                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            CheckAchievement_HasDefeatByWeaknessForce();

                            Destroy();
                        }
                        break;

                    case WeaponType.Soundwave:
                        m_isDamagedBySoundwaveForce = true;

                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;

                    case WeaponType.Light:
                        m_isDamagedByLightForce = true;

                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;

                    // Stand and any other weapon without its own case land here, and a kill here
                    // records the stream achievement.
                    default:
                        m_isDamagedByStandForce = true;

                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            CheckAchievement_HasDefeatByStreamForce();

                            Destroy();
                        }
                        break;
                }
            }

            // Runs on every call while alive, including hits absorbed by the buffer.
            CheckAchievement_AttackBossWithUseAllForce();

            // A surviving Earth hit plays Hurt. It staggers the boss only during Shot or idle: the
            // boss turns to the target and is pushed 30 units per second away from it. Hurt mode
            // then holds behaviour selection for m_hurtTime.
            if (isDead == false && weapon == WeaponType.Earth) {
                m_animator.SetTrigger(m_animatorParameterID_Hurt);

                if (CurrentBehaviour != null) {
                    // Delegate equality compares target and method, so a freshly built Action
                    // matches the stored CurrentBehaviour when both wrap the same method on this
                    // instance.
                    if (CurrentBehaviour == new Action(BehaviourShot) || CurrentBehaviour == new Action(BehaviourNone)) {
                        LookToTarget();

                        m_animator.SetTrigger(m_animatorParameterID_Hurt);

                        if (isFaceRight == true) {
                            m_rigidbody2D.velocity = new Vector2(-30f, 0f);
                        } else {
                            m_rigidbody2D.velocity = new Vector2(30f, 0f);
                        }

                        m_behaviourTimer = 0f;
                        m_isOnHurt = true;
                        m_isInBehaviour = false;
                        m_isInAwait = true;

                        // Called at once so the hurt timer starts this frame. The behaviour that
                        // follows is the next one in the list, not a restart of the interrupted
                        // one.
                        AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
                    }
                }
            }
        }
    }

    protected override void EndFreezeState() {
        base.EndFreezeState();

        // The ice-break effect and sound follow the base end-of-freeze handling.
        EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);

        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }

    protected override void Destroy() {
        // The field is hidden before base destruction, so it does not stay active after the boss
        // dies.
        m_bossBulletSoundwaveField.gameObject.SetActive(false);

        base.Destroy();
    }

    public override void Reset() {
        base.Reset();
    }

    /// <summary>
    /// Puts the boss back in idle at m_spawnPos with a rebound animator, the Enemy layer and a
    /// visible sprite. Facing is normalised through FlipHorizontal when isFaceRight is set.
    /// </summary>
    public override void Spawn() {
        CurrentBehaviour = BehaviourNone;
        m_animator.Rebind();
        m_animator.SetTrigger("Preset");
        transform.position = m_spawnPos;
        gameObject.layer = LayerMask.NameToLayer("Enemy");
        m_spriteRenderer.enabled = true;
        isDead = false;

        if (isFaceRight == true) {
            FlipHorizontal();
        }
    }

    /// <summary>
    /// Builds both bullet pools after base setup. The pools are filled from Resources prefabs,
    /// parented beside the boss rather than under it so they don't follow its movement, and left
    /// inactive at the origin.
    /// </summary>
    public override void Initialize() {
        base.Initialize();

        // The horizontal pool is sized by m_bulletAmount, which must be 3 or more for Shot step
        // 12.
        m_enemybulletHorizonList = new EnemyBullet[m_bulletAmount];
        m_enemybulletSkewList = new EnemyBullet[4];

        GameObject gameObjectHorizon = Resources.Load("Prefabs/EnemyBullet/BossBulletSoundwave") as GameObject;
        GameObject enemyBulletHorizon = null;

        for (int i = 0; i < m_bulletAmount; i += 1) {
            enemyBulletHorizon = Instantiate(gameObjectHorizon) as GameObject;

            m_enemybulletHorizonList[i] = enemyBulletHorizon.GetComponent<EnemyBullet>();
            m_enemybulletHorizonList[i].transform.parent = transform.parent;
            m_enemybulletHorizonList[i].transform.position = Vector2.zero;
            m_enemybulletHorizonList[i].gameObject.SetActive(false);
        }

        GameObject prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletSoundwaveSkew") as GameObject;
        GameObject enemyBullet = null;

        for (int i = 0; i < m_enemybulletSkewList.Length; i += 1) {
            enemyBullet = Instantiate(prefab) as GameObject;

            m_enemybulletSkewList[i] = enemyBullet.GetComponent<EnemyBullet>();
            m_enemybulletSkewList[i].transform.parent = transform.parent;
            m_enemybulletSkewList[i].transform.position = Vector2.zero;
            m_enemybulletSkewList[i].gameObject.SetActive(false);
        }

        m_bossBulletSoundwaveField.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the flag that the waiting shot, top-shot and skill steps consume; each call advances
    /// exactly one such step.
    /// </summary>
    public void _ShotBullet() {
        m_isShotByAnimation = true;
    }

    private void _PlayWingSound() {
        AudioManager.instance.PlaySound(SoundType.CANO_WingSound);
    }

    protected override void CheckAchievement_HasDefeated() {
        AchievementHandler.instance.HandleAchievement_07_DefeatTalaluki();
    }

    /// <summary>
    /// The per-boss flag is saved only the first time. The aggregate handler runs on every
    /// qualifying kill and can then count this boss.
    /// </summary>
    protected override void CheckAchievement_HasDefeatByStreamForce() {
        if (AchievementHandler.instance.achievementStats.isDefeatBossTalalukiByStreamForce == false) {
            AchievementHandler.instance.achievementStats.isDefeatBossTalalukiByStreamForce = true;

            AchievementHandler.instance.SaveAchievementStats();
        }

        AchievementHandler.instance.HandleAchievement_18_Defeat8BossWithUsingStreamForce();
    }

    /// <summary>
    /// As with the stream variant, the stats are saved once and the cross-boss weakness handler is
    /// called every time.
    /// </summary>
    protected override void CheckAchievement_HasDefeatByWeaknessForce() {
        if (AchievementHandler.instance.achievementStats.isDefeatBossTalalukiByWeaknessForce == false) {
            AchievementHandler.instance.achievementStats.isDefeatBossTalalukiByWeaknessForce = true;

            AchievementHandler.instance.SaveAchievementStats();
        }

        AchievementHandler.instance.HandleAchievement_22_Defeat8BossWithUsingWeaknessForceOfThem();
    }
}

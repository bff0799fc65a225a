/*
 * Runs one boss fight as a per-frame state machine built on Boss. Update calls UpdateState, which
 * runs the delegate held in CurrentState; in the none state the eyes follow the player and the
 * delegate in CurrentBehaviour runs. Each behaviour steps through numbered stages in
 * m_behaviourStateIndex, timed by m_behaviourTimer. When it finishes it sets m_isInAwait, and
 * AwaitToNextBehaviour starts the next entry of m_behaviourList once the animator is back in its
 * Stand state. Attacks reuse two side hands, one top hand and a pool of stand bullets, while the
 * skill smashes ground pieces one at a time and records them so air bubbles can spawn over them.
 * Initialize must run before Reset or Spawn, because it creates the index lists, the bullet pool
 * and the air bubble item.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The hands and stand bullets are moved by velocities passed to SetBullet; this class only
/// compares their positions with the room markers to decide when a stage ends.
/// </summary>
public class BossWasan : Boss
{
    /// <summary>
    /// These extra renderers receive the same material property block as m_renderer, so the hit
    /// flash overlay covers every part of the body.
    /// </summary>
    [SerializeField]
    [Header("Additional Render Objects")]
    private Renderer[] m_renderList;

    /// <summary>
    /// These are the ground pieces the skill smashes. m_groundIndexList and m_bubbleIndexList store
    /// indexes into this array, and Reset reactivates every piece.
    /// </summary>
    [SerializeField]
    private GameObject[] m_groundGameObjectList = new GameObject[10];

    /// <summary>
    /// The die coroutine shows this object after the final flash, and Reset hides it again.
    /// </summary>
    [Header("Additional Objects")]
    [SerializeField]
    private GameObject m_deadScreenGameObject;

    /// <summary>
    /// The left side hand is launched with a positive x velocity toward the right edge and then
    /// sent back; the right hand does the mirror image.
    /// </summary>
    [Header("Additional Hand Objects")]
    [SerializeField]
    private BossBulletWasanSideHand m_bossBulletWasanSideHandLeft;

    [SerializeField]
    private BossBulletWasanSideHand m_bossBulletWasanSideHandRight;

    [SerializeField]
    private BossBulletWasanTopHand m_bossBulletWasanTopHand;

    /// <summary>
    /// Only the x or the y of these markers is read. They serve as thresholds for hand travel and
    /// as the top hand's starting height.
    /// </summary>
    [Header("Room Reference Object")]
    [SerializeField]
    private Transform m_roomLeftPos;

    [SerializeField]
    private Transform m_roomCenterPos;

    [SerializeField]
    private Transform m_roomRightPos;

    [SerializeField]
    private Transform m_roomGroundPos;

    [SerializeField]
    private Transform m_roomTopPos;

    /// <summary>
    /// These are the eye renderers and the three sprites OnNoneState swaps between to follow the
    /// player.
    /// </summary>
    [SerializeField]
    [Header("Additional Eye Sprite")]
    private SpriteRenderer m_eyeSpriteRendererLeft;

    [SerializeField]
    private SpriteRenderer m_eyeSpriteRendererRight;

    [SerializeField]
    private Sprite m_eyeSpriteLeft;

    [SerializeField]
    private Sprite m_eyeSpriteCenter;

    [SerializeField]
    private Sprite m_eyeSpriteRight;

    /// <summary>
    /// While the player's center x lies between these two positions, both eyes use the center
    /// sprite.
    /// </summary>
    [Header("Additional Eyeball Position Reference")]
    [SerializeField]
    private Transform m_eyeballLimitPosLeft;

    [SerializeField]
    private Transform m_eyeballLimitPosRight;

    /// <summary>
    /// Destroy stops every animator in this list so their loops halt when the boss dies.
    /// </summary>
    [SerializeField]
    [Header("Sprite Animator Reference")]
    private SpriteAnimator[] m_spriteAnimatorList;

    /// <summary>
    /// This particle system plays 0.1 seconds after the dead screen appears.
    /// </summary>
    [SerializeField]
    [Header("Particle Reference")]
    private ParticleSystem m_particleDieBubbles;

    /// <summary>
    /// Initialize creates one stand bullet per entry, so this array's length (four by default) sets
    /// the pool size. In the shot behaviour, bullet i appears at entry i.
    /// </summary>
    [SerializeField]
    private Transform[] m_enemyBulletPosList = new Transform[4];

    /// <summary>
    /// PlayIntroAirBubbleEffectCoroutine reads indexes 0, 1 and 2, so this array needs at least
    /// three entries.
    /// </summary>
    [SerializeField]
    private Transform[] m_introAirBubblePosList = new Transform[3];

    //Enemy Bullet Stand
    private BossBulletWasanStand[] m_enemybulletList;

    //Item Air Bubble Generator
    private ItemAirBubble m_itemAirBubble;

    /// <summary>
    /// Rolled at random for each hand attack. True launches the right hand leftward and false
    /// launches the left hand rightward; later stages read the flag to keep watching the same hand.
    /// </summary>
    private bool m_isRightHandAttack;
    /// <summary>
    /// Skill stage 2 picks this ground index, and stage 3 reads it to hide that piece and play
    /// effects at its position.
    /// </summary>
    private int m_nextGroundIndex;

    /// <summary>
    /// Indexes of ground pieces not yet smashed. The skill removes one per use and ends at once
    /// when the list is empty.
    /// </summary>
    private List<int> m_groundIndexList;
    /// <summary>
    /// Indexes of ground pieces already smashed. Air bubbles from SpawnBubbleAtRandomGroundPosition
    /// appear only over these.
    /// </summary>
    private List<int> m_bubbleIndexList;

    /// <summary>
    /// Parameter names are hashed once here, so the SetTrigger and SetBool calls in the stages pass
    /// integer IDs instead of strings.
    /// </summary>
    private readonly int m_animatorParameterID_PrepareAttackRightFirst = Animator.StringToHash("PrepareAttackRightFirst");
    private readonly int m_animatorParameterID_PrepareAttackLeftFirst = Animator.StringToHash("PrepareAttackLeftFirst");
    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");
    private readonly int m_animatorParameterID_PrepareShot = Animator.StringToHash("PrepareShot");
    private readonly int m_animatorParameterID_PrepareSkill = Animator.StringToHash("PrepareSkill");
    /// <summary>
    /// AwaitToNextBehaviour waits until layer 0 is in this state before starting the next
    /// behaviour.
    /// </summary>
    private readonly string m_animatorStateName_Stand = "Stand";

    /// <summary>
    /// Spawn uses this flag to choose between the FirstPreset and Preset triggers. Initialize sets
    /// it true, and nothing in this class sets it false.
    /// </summary>
    public bool isFirstIntro
    {
        get;
        set;
    }

    //Left Side Bottom Position from platform
    private Vector2 bottomPositionL
    {
        // Returns a point 10 units left of m_bottomPos at the same height; for example, a bottom
        // at (50, 0) gives (40, 0).
        get
        {
            return new Vector2(m_bottomPos.position.x - 10.0f, m_bottomPos.position.y);
        }
    }

    //Right Side Bottom Position from platform
    private Vector2 bottomPositionR
    {
        // Mirrors bottomPositionL: the point lies 10 units right of m_bottomPos, so a bottom at
        // (50, 0) gives (60, 0).
        get
        {
            return new Vector2(m_bottomPos.position.x + 10.0f, m_bottomPos.position.y);
        }
    }

    private Vector2 roomLeftPosition
    {
        // Each room property converts a marker's Transform position to a Vector2, dropping z. The
        // marker is read on every access, so a marker that moves is followed.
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

    private Vector2 roomGroundPosition
    {
        get
        {
            return m_roomGroundPos.position;
        }
    }

    private Vector2 roomTopPosition
    {
        get
        {
            return m_roomTopPos.position;
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    protected override void Update()
    {
        // While isEnable is false, nothing advances, not even behaviour timers, because they only
        // grow inside the behaviour methods reached from UpdateState.
        if (isEnable)
        {
            UpdateState();
        }
    }

    /// <summary>
    /// Trigger Stay Event
    /// </summary>
    protected override void OnTriggerStay2D(Collider2D other)
    {
    }

    /// <summary>
    /// Update State
    /// </summary>
    protected override void UpdateState()
    {
        // On every enabled frame, target and buffer are updated first, and then the state method
        // that CurrentState points to runs.
        UpdateTarget();
        UpdateBuffer();

        CurrentState();
    }

    /// <summary>
    /// Update None State
    /// </summary>
    protected override void OnNoneState()
    {
        // Left of the left limit, the left eye renderer gets m_eyeSpriteRight and the right eye
        // gets m_eyeSpriteLeft. Right of the right limit, the assignment is reversed. Exactly on a
        // limit or between the two limits, both eyes use the center sprite.
        if (m_playerMainController.centerPosition.x < m_eyeballLimitPosLeft.position.x)
        {
            m_eyeSpriteRendererLeft.sprite = m_eyeSpriteRight;
            m_eyeSpriteRendererRight.sprite = m_eyeSpriteLeft;
        }
        else if (m_playerMainController.centerPosition.x > m_eyeballLimitPosRight.position.x)
        {
            m_eyeSpriteRendererLeft.sprite = m_eyeSpriteLeft;
            m_eyeSpriteRendererRight.sprite = m_eyeSpriteRight;
        }
        else
        {
            m_eyeSpriteRendererLeft.sprite = m_eyeSpriteCenter;
            m_eyeSpriteRendererRight.sprite = m_eyeSpriteCenter;
        }

        // The eyes are updated before the current behaviour runs, on every frame of the none
        // state.
        CurrentBehaviour();
    }

    /// <summary>
    /// Await Next Behaviour
    /// </summary>
    protected override void AwaitToNextBehaviour(Behaviour type)
    {
        // A finished behaviour calls this every frame. Nothing changes until m_isInAwait is set
        // and the base layer has returned to Stand, so a new behaviour never begins partway
        // through another animation.
        if (m_isInAwait)
        {
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

            if (m_animatorStateInfo.IsName(m_animatorStateName_Stand))
            {
                // Any Behaviour value not listed here falls back to the idle behaviour
                // BehaviourNone.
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

                // Each behaviour switch may place an air bubble over a smashed ground piece. This
                // happens only when the previous bubble is broken and at least one piece has been
                // smashed.
                SpawnBubbleAtRandomGroundPosition();

                // Clearing the timer and stage index makes the new behaviour start at stage 0 with
                // a fresh clock. The flags then mark it as running and no longer waiting.
                m_behaviourTimer = 0.0f;
                m_behaviourStateIndex = 0;

                m_isInAwait = false;
                m_isInBehaviour = true;
                m_isOnceBehaviour = true;

                // The index wraps to 0 after the last entry, so the list repeats; with three
                // entries the index runs 0, 1, 2, 0 and so on.
                m_behaviourIndex++;

                if (m_behaviourIndex == m_behaviourList.Length)
                {
                    m_behaviourIndex = 0;
                }
            }
        }
    }

    /// <summary>
    /// Behaviour Standing
    /// </summary>
    protected override void BehaviourNone()
    {
        if (m_isInBehaviour)
        {
            // Counts scaled time up to m_idleTime, then switches to waiting. For example, an
            // m_idleTime of 2 with an m_actionTimeScale of 0.5 takes about 4 seconds of deltaTime.
            if (m_behaviourTimer < m_idleTime)
            {
                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
            }
            else
            {
                m_behaviourTimer = 0.0f;
                m_isInBehaviour = false;
                m_isInAwait = true;
            }
        }
        else
        {
            // Passes the next scheduled type, which AwaitToNextBehaviour holds until the animator
            // reaches Stand.
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Not uesd right now ...
    /// </summary>
    protected override void BehaviourMove()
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
    /// Not uesd right now ...
    /// </summary>
    protected override void BehaviourJump()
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
    /// Behaviour Attack
    /// </summary>
    protected override void BehaviourAttack()
    {
        if (m_isInBehaviour)
        {
            // Stages: 0 picks a hand and triggers the prepare animation, 1 waits 1.5 scaled
            // seconds, 2 launches the hand, 3 waits for the far wall and reverses the hand, 4
            // waits for the hand to return and parks it, 5 holds for 1 second, and 6 finishes.
            switch (m_behaviourStateIndex)
            {
                case 0:
                    {
                        // Random.Range over floats gives a value from 0 to 1, and values above 0.5
                        // pick the right hand, so the odds are about even.
                        m_isRightHandAttack = UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f ? true : false;

                        if (m_isRightHandAttack)
                        {
                            m_animator.SetTrigger(m_animatorParameterID_PrepareAttackRightFirst);
                        }
                        else
                        {
                            m_animator.SetTrigger(m_animatorParameterID_PrepareAttackLeftFirst);
                        }
                    }

                    m_behaviourStateIndex++;
                    break;

                case 1:
                    {
                        // The wind-up runs on the same scaled timer as idling, so
                        // m_actionTimeScale stretches or shortens it.
                        if (m_behaviourTimer < 1.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;
                            m_behaviourStateIndex++;

                            // The Attack bool stays true through the dash and the return and is
                            // cleared only in stage 5.
                            m_animator.SetBool(m_animatorParameterID_Attack, true);
                        }
                    }
                    break;

                case 2:
                    {
                        if (m_isRightHandAttack)
                        {
                            // The right hand gets -400 so it travels left, and the left hand gets
                            // +400 so it travels right. Each keeps moving until a later stage
                            // changes its velocity.
                            m_bossBulletWasanSideHandRight.SetBullet(-400.0f, 0.0f);
                        }
                        else
                        {
                            m_bossBulletWasanSideHandLeft.SetBullet(400.0f, 0.0f);
                        }

                        AudioManager.instance.PlaySound(SoundType.BOSS_TalalukiDash);

                        m_behaviourStateIndex++;
                    }
                    break;

                case 3:
                    {
                        if (m_isRightHandAttack)
                        {
                            // Only the x crossing is tested. Once the right hand passes the left
                            // marker, it is flagged isOverSide and sent back at +400, with an
                            // earthquake sound and a horizontal camera shake.
                            if (m_bossBulletWasanSideHandRight.transform.position.x < roomLeftPosition.x)
                            {
                                AudioManager.instance.PlaySound(SoundType.FX_Earthquake);
                                CameraController.instance.ShakeCamera(CameraShakeType.Horizontal, 8.0f, true, 30.0f);

                                m_bossBulletWasanSideHandRight.isOverSide = true;
                                m_bossBulletWasanSideHandRight.SetBullet(400.0f, 0.0f);

                                m_behaviourStateIndex++;
                            }
                        }
                        else
                        {
                            // Mirror of the right-hand case: the left hand is turned back once it
                            // passes the right marker.
                            if (m_bossBulletWasanSideHandLeft.transform.position.x > roomRightPosition.x)
                            {
                                AudioManager.instance.PlaySound(SoundType.FX_Earthquake);
                                CameraController.instance.ShakeCamera(CameraShakeType.Horizontal, 8.0f, true, 30.0f);

                                m_bossBulletWasanSideHandLeft.isOverSide = true;
                                m_bossBulletWasanSideHandLeft.SetBullet(-400.0f, 0.0f);

                                m_behaviourStateIndex++;
                            }
                        }
                    }
                    break;

                case 4:
                    {
                        if (m_isRightHandAttack)
                        {
                            // The hand counts as returned once it passes the marker on its own
                            // side. Zero velocity parks it there, and isOverSide is cleared.
                            if (m_bossBulletWasanSideHandRight.transform.position.x > roomRightPosition.x)
                            {
                                m_bossBulletWasanSideHandRight.SetBullet(0.0f, 0.0f);
                                m_bossBulletWasanSideHandRight.isOverSide = false;

                                m_behaviourStateIndex++;
                            }
                        }
                        else
                        {
                            if (m_bossBulletWasanSideHandLeft.transform.position.x < roomLeftPosition.x)
                            {
                                m_bossBulletWasanSideHandLeft.SetBullet(0.0f, 0.0f);
                                m_bossBulletWasanSideHandLeft.isOverSide = false;

                                m_behaviourStateIndex++;
                            }
                        }
                    }
                    break;

                case 5:
                    {
                        // After the hand is parked, a 1 second hold passes before the Attack bool
                        // is cleared.
                        if (m_behaviourTimer < 1.0f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;
                            m_animator.SetBool(m_animatorParameterID_Attack, false);

                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 6:
                    {
                        // Ends the behaviour. From the next frame the outer else branch calls
                        // AwaitToNextBehaviour instead of running this switch.
                        m_isInBehaviour = false;
                        m_isInAwait = true;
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
    /// Behaviour Shot
    /// </summary>
    protected override void BehaviourShot()
    {
        if (m_isInBehaviour)
        {
            // Stages 0 to 7 fire the stand bullets and wait for every one of them to vanish. When
            // life is below 14, that wait is cut off after 5 scaled seconds, and stages 10 to 15
            // repeat hand attacks until no stand bullet is active; the behaviour then ends at
            // stage 16.
            switch (m_behaviourStateIndex)
            {
                case 0:
                    {
                        m_animator.SetTrigger(m_animatorParameterID_PrepareShot);
                        m_behaviourStateIndex++;
                    }
                    break;

                case 1:
                    {
                        // A 1 second wind-up runs after the PrepareShot trigger, and then the
                        // Attack bool is set.
                        if (m_behaviourTimer < 1.0f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;
                            m_animator.SetBool(m_animatorParameterID_Attack, true);

                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 2:
                    {
                        for (int i = 0; i < m_enemybulletList.Length; i++)
                        {
                            // Turning each bullet off and then on runs its components' disable and
                            // enable callbacks even if it is still active from an earlier volley.
                            // The bullet is then moved to its matching entry in
                            // m_enemyBulletPosList and held at zero velocity.
                            m_enemybulletList[i].gameObject.SetActive(false);
                            m_enemybulletList[i].gameObject.SetActive(true);
                            m_enemybulletList[i].transform.position = m_enemyBulletPosList[i].position;
                            m_enemybulletList[i].SetBullet(0.0f, 0.0f);
                        }

                        m_behaviourStateIndex++;
                    }
                    break;

                case 3:
                    {
                        for (int i = 0; i < m_enemybulletList.Length; i++)
                        {
                            // The bullets are released one frame after they are placed.
                            m_enemybulletList[i].isMove = true;
                        }

                        m_behaviourStateIndex++;
                    }
                    break;

                case 4:
                    {
                        // Below 14 life, this stage stops waiting after 5 scaled seconds, clears
                        // the Attack bool and jumps to the hand loop at stage 10. The early return
                        // skips this frame's check. During those 5 seconds the check below still
                        // runs, so clearing every stand first moves on to stage 5 instead. At 14
                        // life or more, the stage waits for the stands with no time limit.
                        if (life < 14)
                        {
                            if (m_behaviourTimer < 5.0f)
                            {
                                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                            }
                            else
                            {
                                m_behaviourTimer = 0.0f;
                                m_animator.SetBool(m_animatorParameterID_Attack, false);

                                m_behaviourStateIndex = 10;

                                return;
                            }
                        }

                        // isContinue stays true only if no stand bullet is active in the
                        // hierarchy; the first active one found clears it. An empty pool counts as
                        // all gone.
                        bool isContinue = true;

                        for (int i = 0; i < m_enemybulletList.Length; i++)
                        {
                            if (isContinue && m_enemybulletList[i].gameObject.activeInHierarchy)
                            {
                                isContinue = false;
                            }
                        }

                        if (isContinue)
                        {
                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 5:
                    {
                        // A 1 second pause follows the last stand disappearing.
                        if (m_behaviourTimer < 1.0f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;
                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 6:
                    {
                        // Clears the Attack bool that has stayed true since stage 1.
                        m_behaviourTimer = 0.0f;
                        m_animator.SetBool(m_animatorParameterID_Attack, false);

                        m_behaviourStateIndex++;
                    }
                    break;

                case 7:
                    {
                        m_isInAwait = true;
                        m_isInBehaviour = false;
                    }
                    break;

                case 10:
                    {
                        // This pass repeats the hand attack from BehaviourAttack, preceded by an
                        // extra 1 second pause and without the dash and earthquake sounds.
                        if (m_behaviourTimer < 1.0f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;

                            // The hand is rolled again on every pass, so successive loops can
                            // switch sides.
                            m_isRightHandAttack = UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f ? true : false;

                            if (m_isRightHandAttack)
                            {
                                m_animator.SetTrigger(m_animatorParameterID_PrepareAttackRightFirst);
                            }
                            else
                            {
                                m_animator.SetTrigger(m_animatorParameterID_PrepareAttackLeftFirst);
                            }

                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 11:
                    {
                        // Same 1.5 scaled-second wind-up as the standalone hand attack.
                        if (m_behaviourTimer < 1.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;

                            m_behaviourStateIndex++;
                            m_animator.SetBool(m_animatorParameterID_Attack, true);
                        }
                    }
                    break;

                case 12:
                    {
                        if (m_isRightHandAttack)
                        {
                            m_bossBulletWasanSideHandRight.SetBullet(-400.0f, 0.0f);
                        }
                        else
                        {
                            m_bossBulletWasanSideHandLeft.SetBullet(400.0f, 0.0f);
                        }

                        m_behaviourStateIndex++;
                    }
                    break;

                case 13:
                    {
                        if (m_isRightHandAttack)
                        {
                            // Same bounce test as attack stage 3, with the camera shake but no
                            // sound.
                            if (m_bossBulletWasanSideHandRight.transform.position.x < roomLeftPosition.x)
                            {
                                CameraController.instance.ShakeCamera(CameraShakeType.Horizontal, 8.0f, true, 30.0f);

                                m_bossBulletWasanSideHandRight.isOverSide = true;
                                m_bossBulletWasanSideHandRight.SetBullet(400.0f, 0.0f);

                                m_behaviourStateIndex++;
                            }
                        }
                        else
                        {
                            if (m_bossBulletWasanSideHandLeft.transform.position.x > roomRightPosition.x)
                            {
                                CameraController.instance.ShakeCamera(CameraShakeType.Horizontal, 8.0f, true, 30.0f);

                                m_bossBulletWasanSideHandLeft.isOverSide = true;
                                m_bossBulletWasanSideHandLeft.SetBullet(-400.0f, 0.0f);

                                m_behaviourStateIndex++;
                            }
                        }
                    }
                    break;

                case 14:
                    {
                        if (m_isRightHandAttack)
                        {
                            // Same return test as attack stage 4: the hand is parked past its own
                            // side's marker.
                            if (m_bossBulletWasanSideHandRight.transform.position.x > roomRightPosition.x)
                            {
                                m_bossBulletWasanSideHandRight.SetBullet(0.0f, 0.0f);
                                m_bossBulletWasanSideHandRight.isOverSide = false;

                                m_behaviourStateIndex++;
                            }
                        }
                        else
                        {
                            if (m_bossBulletWasanSideHandLeft.transform.position.x < roomLeftPosition.x)
                            {
                                m_bossBulletWasanSideHandLeft.SetBullet(0.0f, 0.0f);
                                m_bossBulletWasanSideHandLeft.isOverSide = false;

                                m_behaviourStateIndex++;
                            }
                        }
                    }
                    break;

                case 15:
                    {
                        if (m_behaviourTimer < 1.0f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;
                            m_animator.SetBool(m_animatorParameterID_Attack, false);

                            // After each pass, if any stand bullet is still active, the loop
                            // restarts at stage 10 with a new random hand. Only when every stand
                            // is gone does it reach stage 16.
                            bool isContinue = true;

                            for (int i = 0; i < m_enemybulletList.Length; i++)
                            {
                                if (isContinue && m_enemybulletList[i].gameObject.activeInHierarchy)
                                {
                                    isContinue = false;
                                }
                            }

                            if (isContinue)
                            {
                                m_behaviourStateIndex++;
                            }
                            else
                            {
                                m_behaviourStateIndex = 10;
                            }
                        }
                    }
                    break;

                case 16:
                    {
                        m_isInBehaviour = false;
                        m_isInAwait = true;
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
    /// Behaviour Skill
    /// </summary>
    protected override void BehaviourSkill()
    {
        if (m_isInBehaviour)
        {
            // Each use smashes one ground piece. The top hand drops over a random unsmashed piece
            // after a 1.2 second wind-up and a 0.5 second delay. The piece is hidden on impact,
            // and after a 0.5 second pause the hand rises back above the top marker.
            switch (m_behaviourStateIndex)
            {
                case 0:
                    {
                        // When every piece is already smashed, the skill ends on its first frame
                        // without animating. Pieces come back only through Reset.
                        if (m_groundIndexList.Count == 0)
                        {
                            m_isInBehaviour = false;
                            m_isInAwait = true;

                            return;
                        }

                        m_animator.SetTrigger(m_animatorParameterID_PrepareSkill);
                        m_behaviourStateIndex++;
                    }
                    break;

                case 1:
                    {
                        if (m_behaviourTimer < 1.2f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;

                            m_animator.SetBool(m_animatorParameterID_Attack, true);
                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 2:
                    {
                        if (m_behaviourTimer < 0.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;

                            // Integer Range excludes its upper bound. With remaining pieces {0, 3,
                            // 7} it returns 0 to 2; a draw of 1 picks piece 3, leaves {0, 7}, and
                            // adds 3 to m_bubbleIndexList.
                            int randomInt = UnityEngine.Random.Range(0, m_groundIndexList.Count);

                            m_nextGroundIndex = m_groundIndexList[randomInt];

                            m_groundIndexList.RemoveAt(randomInt);
                            m_bubbleIndexList.Add(m_nextGroundIndex);

                            // The top hand is lined up with the chosen piece's x at the top
                            // marker's height, then given a downward velocity of 240.
                            m_bossBulletWasanTopHand.transform.position = new Vector2(m_groundGameObjectList[m_nextGroundIndex].transform.position.x, roomTopPosition.y);
                            m_bossBulletWasanTopHand.SetBullet(0.0f, -240.0f);

                            AudioManager.instance.PlaySound(SoundType.BOSS_TalalukiDash);

                            m_behaviourStateIndex++;
                        }
                    }
                    break;
                case 3:
                    {
                        // Impact happens when the hand drops below the ground marker's y. The hand
                        // then stops, the piece is deactivated, and the camera shakes vertically
                        // while effects and a sound play at the piece's position.
                        if (m_bossBulletWasanTopHand.transform.position.y < roomGroundPosition.y)
                        {
                            m_bossBulletWasanTopHand.SetBullet(0.0f, 0.0f);
                            m_groundGameObjectList[m_nextGroundIndex].gameObject.SetActive(false);

                            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8.0f, true, 30.0f);

                            EffectManager.instance.PlayEffect(EffectType.DestroyBubble, m_groundGameObjectList[m_nextGroundIndex].transform.position);
                            EffectManager.instance.PlayEffect(EffectType.Bubble, m_groundGameObjectList[m_nextGroundIndex].transform.position);
                            EffectManager.instance.PlayEffect(EffectType.DieGlowRing, m_groundGameObjectList[m_nextGroundIndex].transform.position);

                            AudioManager.instance.PlaySound(SoundType.BOSS_WasaHitGround);

                            m_behaviourStateIndex++;
                        }
                    }
                    break;
                case 4:
                    {
                        if (m_behaviourTimer < 0.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0.0f;
                            // The hand rises at +240 from the x where it landed. If the previous
                            // air bubble is broken, a new one spawns 8 units below the hand,
                            // beside the smashed piece.
                            m_bossBulletWasanTopHand.SetBullet(0.0f, 240.0f);

                            if (m_itemAirBubble.isBroken)
                            {
                                m_itemAirBubble.Spawn(new Vector2(m_bossBulletWasanTopHand.transform.position.x, m_bossBulletWasanTopHand.transform.position.y - 8.0f));
                            }

                            m_behaviourStateIndex++;
                        }
                    }
                    break;
                case 5:
                    {
                        // The hand stops once it is above the top marker and stays there until the
                        // next skill moves it.
                        if (m_bossBulletWasanTopHand.transform.position.y > roomTopPosition.y)
                        {
                            m_bossBulletWasanTopHand.SetBullet(0.0f, 0.0f);
                            m_behaviourStateIndex++;
                        }
                    }
                    break;
                case 6:
                    {
                        // Clears the Attack bool set in stage 1 and hands control back to the
                        // await step.
                        m_animator.SetBool(m_animatorParameterID_Attack, false);

                        m_isInBehaviour = false;
                        m_isInAwait = true;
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
    /// Apply Damage
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        // A dead boss ignores further damage and skips the achievement check as well.
        if (isDead)
        {
            return;
        }

        // special case for stand
        if (weapon == WeaponType.Stand)
        {
            // Stand hits keep their own damage, limited to the range 1 to 2, so 5 becomes 2 and 0
            // becomes 1. Every other weapon discards the passed value and uses CalculateDamage
            // instead.
            damage = Mathf.Clamp(damage, 1, 2);
        }
        else
        {
            damage = CalculateDamage(weapon);
        }

        // While isBuffer is set from an earlier hit, new damage is dropped, but the achievement
        // check at the end still runs.
        if (!isBuffer)
        {
            // The number shown is the full damage even if it exceeds the remaining life, and life
            // is floored at 0. For example, 3 life hit for 5 shows 5 and ends at 0, dead.
            life -= damage;

            ShowDamageNumberEffect(damage);

            if (life <= 0)
            {
                life = 0;
                isDead = true;
            }
            else
            {
                // A surviving hit starts the invulnerability window with a reset timer and the
                // blinking hit coroutine.
                isDead = false;
                isBuffer = true;

                m_bufferTimer = 0.0f;

                StartCoroutine(HitEffectCoroutine());
            }

            // Each weapon raises its own m_isDamagedBy flag and plays the same hit sound. Every
            // branch calls Destroy when the hit was fatal.
            switch (weapon)
            {
                case WeaponType.Ice:
                    {
                        m_isDamagedByIceForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            Destroy();
                        }
                        else if (m_freezeTime > 0.0f && state == EnemyStateType.None)
                        {
                            // Freeze starts only when a freeze time is configured and the boss is
                            // in the none state, so it does not begin while another state is
                            // active.
                            StartFreezeState();
                        }
                    }
                    break;

                case WeaponType.Acid:
                    {
                        m_isDamagedByAcidForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            Destroy();
                        }
                    }
                    break;

                case WeaponType.Flame:
                    {
                        m_isDamagedByFlameForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            Destroy();
                        }
                        else if (m_burnTime > 0.0f && state == EnemyStateType.None)
                        {
                            // Burn follows the same rule as freeze: it needs a positive m_burnTime
                            // and the none state.
                            StartBurnState();
                        }
                    }
                    break;

                case WeaponType.Storm:
                    {
                        m_isDamagedByStormForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            Destroy();
                        }
                    }
                    break;

                case WeaponType.Thunder:
                    {
                        m_isDamagedByThunderForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            Destroy();
                        }
                        else if (m_palsyTime > 0.0f && state == EnemyStateType.None)
                        {
                            // Palsy likewise needs a positive m_palsyTime and the none state.
                            StartPalsyState();
                        }
                    }
                    break;

                case WeaponType.Earth:
                    {
                        m_isDamagedByEarthForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            Destroy();
                        }
                    }
                    break;

                case WeaponType.Soundwave:
                    {
                        m_isDamagedBySoundwaveForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            Destroy();
                        }
                    }
                    break;

                case WeaponType.Light:
                    {
                        m_isDamagedByLightForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            Destroy();
                        }
                    }
                    break;

                default:
                    {
                        //Stand Weapon Force, Never set Dizzy...etc
                        m_isDamagedByStandForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead)
                        {
                            Destroy();
                        }
                    }
                    break;
            }
        }

        // Runs after every hit on a live boss, including hits dropped by the buffer.
        CheckAchievement_AttackBossWithUseAllForce();
    }

    /// <summary>
    /// End Freeze State
    /// </summary>
    protected override void EndFreezeState()
    {
        // Runs the base end-of-freeze first, then plays the ice shatter effect at the body's
        // center with its sound.
        base.EndFreezeState();
        EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);

        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }

    /// <summary>
    /// Destroy this instance
    /// </summary>
    protected override void Destroy()
    {
        // Reset restores the ground pieces, hides the stand bullets and the dead screen, and
        // clears the overlay. isDead is set afterwards, so it is true when this method returns.
        Reset();

        isDead = true;

        for (int i = 0; i < m_spriteAnimatorList.Length; i++)
        {
            m_spriteAnimatorList[i].Stop();
        }

        // Besides hiding the stands, ResetAllBullet deactivates all three hands, which Reset alone
        // does not do.
        ResetAllBullet();
        m_animator.StopPlayback();
        m_animator.SetTrigger("Die");

        // The die coroutine runs the flashes and dead screen on its own timeline after the Die
        // trigger is set.
        StartCoroutine(DieEffectCoroutine());
    }

    // 마지막 언덕 위치에 버블을 생성합니다.
    private void SpawnBubbleAtLastGroundPosition()
    {
        // There is a single air bubble, so it is respawned only after it breaks. It appears 8
        // units below the top hand's current position.
        if (m_itemAirBubble.isBroken)
        {
            m_itemAirBubble.Spawn(new Vector2(m_bossBulletWasanTopHand.transform.position.x, m_bossBulletWasanTopHand.transform.position.y - 8.0f));
        }
    }

    // 무작위 언덕 위치에 버블을 생성합니다.
    private void SpawnBubbleAtRandomGroundPosition()
    {
        // Nothing spawns before the first piece is smashed. Otherwise one smashed piece is drawn
        // at random, and the bubble goes at its x, 8 units below the ground marker's y.
        if (m_bubbleIndexList.Count > 0)
        {
            int randomInt = UnityEngine.Random.Range(0, m_bubbleIndexList.Count);
            int index = m_bubbleIndexList[randomInt];

            if (m_itemAirBubble.isBroken)
            {
                m_itemAirBubble.Spawn(new Vector2(m_groundGameObjectList[index].transform.position.x, m_roomGroundPos.position.y - 8.0f));
            }
        }
    }

    /// <summary>
    /// Reset
    /// </summary>
    public override void Reset()
    {
        // After the base reset, the overlay is cleared and the top hand is parked 128 units to the
        // right of the right marker, at top height.
        base.Reset();

        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0.0f);
        SetRendererPropertyBlock();

        m_bossBulletWasanTopHand.transform.position = new Vector2(roomRightPosition.x + 128.0f, roomTopPosition.y);

        // Stand bullets are hidden at the world origin until the next shot behaviour places them.
        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }

        // Rebuilds the index list as 0 to n-1, so ten pieces give 0 to 9, and reactivates every
        // piece. Both lists must already exist from Initialize.
        m_groundIndexList.Clear();
        m_bubbleIndexList.Clear();

        for (int i = 0; i < m_groundGameObjectList.Length; i++)
        {
            m_groundIndexList.Add(i);
            m_groundGameObjectList[i].SetActive(true);
        }

        m_deadScreenGameObject.SetActive(false);
    }

    /// <summary>
    /// Spawn this instance.
    /// </summary>
    public override void Spawn()
    {
        // Resets the behaviour to idle and rebinds the animator before the preset trigger is set.
        CurrentBehaviour = BehaviourNone;
        m_animator.Rebind();

        transform.position = m_spawnPos;
        // Puts the boss on the Enemy layer, shows its sprite, and clears isDead, which Destroy had
        // set.
        gameObject.layer = LayerMask.NameToLayer("Enemy");
        m_spriteRenderer.enabled = true;
        isDead = false;

        if (isFirstIntro)
        {
            // The first appearance uses a separate preset trigger; every later spawn uses Preset.
            m_animator.SetTrigger("FirstPreset");
        }
        else
        {
            m_animator.SetTrigger("Preset");
        }
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public override void Initialize()
    {
        // After the base initialization, the color overlay starts cleared on every renderer.
        base.Initialize();

        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0.0f);
        SetRendererPropertyBlock();

        isFirstIntro = true;

        // The lists are created only here; Reset clears and refills them.
        m_groundIndexList = new List<int>();
        m_bubbleIndexList = new List<int>();

        for (int i = 0; i < m_groundGameObjectList.Length; i++)
        {
            m_groundIndexList.Add(i);
        }

        // The pool size equals the number of bullet positions, so the index pairing in the shot
        // behaviour always lines up.
        m_enemybulletList = new BossBulletWasanStand[m_enemyBulletPosList.Length];

        // The prefab is loaded from Resources by path. Each copy is parented to the boss's parent
        // and starts inactive at the origin.
        GameObject enemyBulletPrefab = Resources.Load("Prefabs/EnemyBullet/BossBulletWasanStand") as GameObject;
        GameObject enemyBulletObject;

        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            enemyBulletObject = Instantiate(enemyBulletPrefab) as GameObject;
            m_enemybulletList[i] = enemyBulletObject.GetComponent<BossBulletWasanStand>();

            m_enemybulletList[i].transform.parent = transform.parent;
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }

        // A single air bubble item is created for the whole fight. Its isAutoRespawn is turned
        // off, and in this class it appears only through the Spawn calls above.
        GameObject prefabItemAirBubble = Resources.Load("Prefabs/Item/ItemAirBubble") as GameObject;

        GameObject itemAirBubbleObject = Instantiate(prefabItemAirBubble) as GameObject;
        m_itemAirBubble = itemAirBubbleObject.GetComponent<ItemAirBubble>();
        m_itemAirBubble.isAutoRespawn = false;

        m_itemAirBubble.transform.parent = transform.parent;
        m_itemAirBubble.transform.position = Vector2.zero;
    }

    // 총알을 모두 리셋합니다.
    private void ResetAllBullet()
    {
        // Hides every stand bullet at the origin, then deactivates both side hands and the top
        // hand.
        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }

        m_bossBulletWasanSideHandLeft.gameObject.SetActive(false);
        m_bossBulletWasanSideHandRight.gameObject.SetActive(false);
        m_bossBulletWasanTopHand.gameObject.SetActive(false);
    }

    // 에어 버블 이펙트를 재생합니다.
    private void _PlayAirBubbleEffect()
    {
        // Starts the intro coroutine so the three bubble bursts are spread over time rather than
        // played in one frame.
        StartCoroutine(PlayIntroAirBubbleEffectCoroutine());
    }

    /// <summary>
    /// Apply Material Property
    /// </summary>
    private void SetRendererPropertyBlock()
    {
        // The same block goes to the main renderer and to every extra renderer. Call this after
        // each change to the block, or the overlay will not update.
        m_renderer.SetPropertyBlock(m_materialPropertyBlock);

        for (int i = 0; i < m_renderList.Length; i++)
        {
            m_renderList[i].SetPropertyBlock(m_materialPropertyBlock);
        }
    }

    /// <summary>
    /// Hit Effect
    /// </summary>
    protected override IEnumerator HitEffectCoroutine()
    {
        // Sets the overlay to full, then after 0.02 seconds blinks it off and on for 0.05 seconds
        // each for as long as isBuffer holds, a 0.1 second cycle. The overlay ends at 0.
        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 1.0f);
        SetRendererPropertyBlock();

        yield return new WaitForSeconds(0.02f);

        while (isBuffer)
        {
            m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0.0f);
            SetRendererPropertyBlock();

            yield return new WaitForSeconds(0.05f);

            m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 1.0f);
            SetRendererPropertyBlock();

            yield return new WaitForSeconds(0.05f);
        }

        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0.0f);
        SetRendererPropertyBlock();
    }

    /// <summary>
    /// Die Effect
    /// </summary>
    protected override IEnumerator DieEffectCoroutine()
    {
        // The achievement is checked first. Four flashes follow at gaps of 1.5, 1.0, 0.5 and 0.3
        // seconds, 3.3 seconds in all. Then come the fade, sound, vibration, a shake of strength
        // 16, and the dead screen; the particles start 0.1 seconds later, about 3.4 seconds in.
        CheckAchievement_HasDefeated();

        FadeController.instance.FlashScreen();

        yield return new WaitForSeconds(1.5f);

        FadeController.instance.FlashScreen();

        yield return new WaitForSeconds(1.0f);

        FadeController.instance.FlashScreen();

        yield return new WaitForSeconds(0.5f);

        FadeController.instance.FlashScreen();

        yield return new WaitForSeconds(0.3f);

        FadeController.instance.FlashFadeOut();

        AudioManager.instance.PlaySound(SoundType.CANO_Die);
        VibrationController.instance.SetVibrationOneShot(1.0f, 1.0f);

        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 16.0f, true, 30.0f);

        m_deadScreenGameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        m_particleDieBubbles.Play();
    }

    // 인트로 에어 버블 이펙트를 재생합니다.
    private IEnumerator PlayIntroAirBubbleEffectCoroutine()
    {
        // Bursts at the three intro positions, 0.1 and then 0.15 seconds apart. The sound plays
        // only with the first burst.
        EffectManager.instance.PlayEffect(EffectType.DestroyBubble, new Vector2(m_introAirBubblePosList[0].position.x, m_introAirBubblePosList[0].position.y));
        EffectManager.instance.PlayEffect(EffectType.Bubble, new Vector2(m_introAirBubblePosList[0].position.x, m_introAirBubblePosList[0].position.y));
        EffectManager.instance.PlayEffect(EffectType.DisappearBubble, new Vector2(m_introAirBubblePosList[0].position.x, m_introAirBubblePosList[0].position.y));
        AudioManager.instance.PlaySound(SoundType.BOSS_WasaBubble);

        yield return new WaitForSeconds(0.1f);

        EffectManager.instance.PlayEffect(EffectType.DestroyBubble, new Vector2(m_introAirBubblePosList[1].position.x, m_introAirBubblePosList[1].position.y));
        EffectManager.instance.PlayEffect(EffectType.Bubble, new Vector2(m_introAirBubblePosList[1].position.x, m_introAirBubblePosList[1].position.y));
        EffectManager.instance.PlayEffect(EffectType.DisappearBubble, new Vector2(m_introAirBubblePosList[1].position.x, m_introAirBubblePosList[1].position.y));

        yield return new WaitForSeconds(0.15f);

        EffectManager.instance.PlayEffect(EffectType.DestroyBubble, new Vector2(m_introAirBubblePosList[2].position.x, m_introAirBubblePosList[2].position.y));
        EffectManager.instance.PlayEffect(EffectType.Bubble, new Vector2(m_introAirBubblePosList[2].position.x, m_introAirBubblePosList[2].position.y));
        EffectManager.instance.PlayEffect(EffectType.DisappearBubble, new Vector2(m_introAirBubblePosList[2].position.x, m_introAirBubblePosList[2].position.y));
    }

    protected override void CheckAchievement_HasDefeated()
    {
        // Reports the defeat achievement; DieEffectCoroutine calls this before the first flash.
        AchievementHandler.instance.HandleAchievement_09_DefeatWasan();
    }
}

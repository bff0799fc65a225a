/*
 * Drives a summonable dog companion as a per-frame state machine. SpawnWithBehaviour places the
 * dog and stores one of the state methods in the CurrentState delegate, and Update calls that
 * delegate every frame while m_isOnCall is set. Each state method steps through the shared
 * m_stateIndex and m_stateTimer, moves the dog with linecast ground snapping, sets Animator
 * parameters, and most finish by firing the Out trigger. The player can ride the dog: trigger
 * callbacks and the states switch the collider and layer, and parent the player's transform to the
 * dog. Reset returns everything to a hidden idle pose, and a cooldown timer limits which
 * behaviours a new spawn may use.
 */
using UnityEngine;

public class DogController : MonoBehaviour
{
    #region 流程控制字段

    /// <summary>
    /// Step number inside whichever state method CurrentState holds. Each state's switch branches
    /// on it, and every place that swaps in a stepped state sets it back to 0 so the new state
    /// starts at its first step.
    /// </summary>
    private int m_stateIndex;               // 角色行为状态索引
    /// <summary>
    /// Instance ID of the Transform of the treasure found in SearchCheckState. It is the key passed
    /// to PlayDataCenter to look up, classify and reveal that treasure, and Reset sets it back to
    /// 0.
    /// </summary>
    private int m_treasureInstanceID;       // 偵測到寶物的 instnace ID
    /// <summary>
    /// Seconds spent in the current step. Waiting steps add GameDataCenter.deltaTime and set it
    /// back to zero when the wait ends.
    /// </summary>
    private float m_stateTimer;             // 角色行为状态计时器
    /// <summary>
    /// Counts toward m_spawnDigDustRate while digging. It is primed to the rate when digging
    /// starts, so the first dust burst plays on the first dig frame.
    /// </summary>
    private float m_spawnDigDustTimer;      // 掘土粒子生成计时器
    /// <summary>
    /// Cooldown clock. Update advances it only while the dog is off call, and SleepState also
    /// advances it. Each successful spawn sets it to zero, and it is compared with
    /// m_spawnFreezeTime to set m_isCanSpawn.
    /// </summary>
    private float m_spawnFreezeTimer;        // 角色生成到可以被提取的计时器
    /// <summary>
    /// Counts toward m_swimSplashRate between swim splashes, or toward 2 seconds between bubbles in
    /// FloatState.
    /// </summary>
    private float m_swimSplashTimer;        // 游泳水波计时器
    /// <summary>
    /// Counts up to m_idleTime while JumpState waits for the player to climb on.
    /// </summary>
    private float m_idleTimer;              // Idle 計時器

    /// <summary>
    /// True from a successful SpawnWithBehaviour until Reset. While it is false, Update only runs
    /// the cooldown and calls no state method.
    /// </summary>
    private bool m_isOnCall;                //是否被召喚
    /// <summary>
    /// Copied from the player at spawn. It picks the sign of movement, which sensor lines are
    /// tested, and where effects and symbols appear.
    /// </summary>
    private bool m_isFaceRight;             // 角色是否面右
    private bool m_isOnGround;              // 角色是否在地面上
    /// <summary>
    /// Result of the cooldown. It stays false until m_spawnFreezeTimer reaches m_spawnFreezeTime,
    /// and while it is false a spawn may only float, swim or sleep.
    /// </summary>
    private bool m_isCanSpawn;              // 角色是否可以重生
    /// <summary>
    /// Set by the magma trigger and cleared by Reset. Update and RunState read it to end the
    /// current action.
    /// </summary>
    private bool m_isEnterMagma;            // 角色是否進入岩漿
    /// <summary>
    /// Set by the quicksand trigger, which also switches to SinkState. Reset clears it.
    /// </summary>
    private bool m_isEnterQuicksand;        // 角色是否進入流沙
    /// <summary>
    /// Armed at the start of JumpState, RunState and SwimState and consumed by OnTriggerEnter2D, so
    /// the player is attached as a rider at most once per arming.
    /// </summary>
    private bool m_isOnceAbove;             // Dog 是否在 Player 上方（單次）
    /// <summary>
    /// True while the player is attached as a rider. OnTriggerEnter2D sets it, and it is cleared
    /// when the player leaves the trigger or when Reset runs.
    /// </summary>
    private bool m_isPlayerAbove;           // Dog 是否在 Player 上方
    /// <summary>
    /// Set once in Initialize and cleared the first time JumpToSitState finishes, so that path
    /// drops the item only once for this component's lifetime.
    /// </summary>
    private bool m_isOnceShit;              // 是否第一次拉屎
    /// <summary>
    /// Re-armed on every spawn, so the Stand pose bleeds on a spike only once per spawn.
    /// </summary>
    private bool m_isOnceBleedOnIntro;      // 是否第一次在出入土時流血

    /// <summary>
    /// Limits how often blood effects repeat while running over spikes. It is compared against
    /// m_onBleedRate.
    /// </summary>
    private float m_onBleedTimer;           // 流血延遲計時器

    #endregion

    #region 動畫狀態字段

    /// <summary>
    /// Holds layer 0's current state. It is refreshed with GetCurrentAnimatorStateInfo right before
    /// each IsName or normalizedTime test that reads it.
    /// </summary>
    private AnimatorStateInfo m_animatorStateInfo;    // 目前動畫狀態

    // bool
    private readonly int m_animatorParameterID_LandingFail = Animator.StringToHash("LandingFail");
    /// <summary>
    /// Parameter IDs are hashed once, so the SetBool and SetTrigger calls avoid a string lookup
    /// each frame. The names must match the Animator Controller's parameters.
    /// </summary>
    private readonly int m_animatorParameterID_Stand = Animator.StringToHash("Stand");
    private readonly int m_animatorParameterID_Intro = Animator.StringToHash("Intro");
    private readonly int m_animatorParameterID_Out = Animator.StringToHash("Out");
    private readonly int m_animatorParameterID_Sleep = Animator.StringToHash("Sleep");
    private readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");
    private readonly int m_animatorParameterID_Run = Animator.StringToHash("Run");
    private readonly int m_animatorParameterID_Swim = Animator.StringToHash("Swim");
    private readonly int m_animatorParameterID_Search = Animator.StringToHash("Search");
    private readonly int m_animatorParameterID_Dig = Animator.StringToHash("Dig");
    private readonly int m_animatorParameterID_Found = Animator.StringToHash("Found");
    private readonly int m_animatorParameterID_Peeing = Animator.StringToHash("Peeing");
    private readonly int m_animatorParameterID_Sit = Animator.StringToHash("Sit");
    private readonly int m_animatorParameterID_Float = Animator.StringToHash("Float");
    // trigger
    private readonly int m_animatorParameterID_Roll = Animator.StringToHash("Roll");
    // animation state name
    private readonly string m_animationStateName_Intro = "Intro";
    /// <summary>
    /// State names compared through AnimatorStateInfo.IsName to detect when a transition has
    /// actually reached a pose. They must match the controller's state names.
    /// </summary>
    private readonly string m_animationStateName_Stand = "Stand";
    private readonly string m_animationStateName_Sit = "Sit";
    private readonly string m_animationStateName_Peeing = "Peeing";
    private readonly string m_animationStateName_Swim = "Swim";
    private readonly string m_animationStateName_Run = "Run";
    private readonly string m_animationStateName_Sleep = "Sleep";
    private readonly string m_animationStateName_Float = "Float";
    private readonly string m_animationStateName_Out = "Out";

    #endregion

    #region Unity 組件

    [Header("Reference Object")]
    [SerializeField] private SpriteRenderer m_spriteRenderer;  // Dog 貼圖組件
    [SerializeField] private Animator m_animator;              // Dog 動畫控制組件
    /// <summary>
    /// Its EventMethodA is bound to ResetAnimatorBoolParameter in Initialize, so raising that event
    /// resets the dog.
    /// </summary>
    [SerializeField] private AnimatorHandler m_animatorHandler;
    /// <summary>
    /// Switched between trigger and solid together with the object's layer. Solid on the Ground
    /// layer lets the player stand on the dog, and trigger on Default lets the player pass through
    /// it.
    /// </summary>
    [SerializeField] private Collider2D m_collider2D;            // dog 碰撞盒

    #endregion

    #region Transform

    /// <summary>
    /// Sensor points for the linecasts. Ground snapping casts from just below the center down past
    /// the bottom corners, wall checks use the front and rear up/down pairs, and head-bump checks
    /// use the roof/top pairs.
    /// </summary>
    [SerializeField]
    [Header("Position Reference Object")]
    private Transform m_centerPos;          // Dog 中心物件

    /// <summary>
    /// The line from top-left to top-right is cast against the Player layer to tell whether the
    /// player is touching the dog's back. FloatState casts the same line against Ground to detect
    /// surfacing.
    /// </summary>
    [SerializeField] private Transform m_topLeftPos;            // 身體左上角物件
    [SerializeField] private Transform m_topRightPos;           // 身體右上角物件
    /// <summary>
    /// Front and rear up/down pairs are short vertical lines tested against Ground to stop running
    /// or swimming at a wall.
    /// </summary>
    [SerializeField] private Transform m_frontUpPos;            // 前緣上方物件
    [SerializeField] private Transform m_frontDownPos;          // 前緣下方物件
    [SerializeField] private Transform m_rearUpPos;             // 後緣上方物件
    [SerializeField] private Transform m_rearDownPos;           // 後緣下方物件
    /// <summary>
    /// Bottom points anchor the ground-snapping lines, the dig dust and the spike blood effects.
    /// </summary>
    [SerializeField] private Transform m_bottomCenterPos;       // 身體底部中心物件
    [SerializeField] private Transform m_bottomLeftPos;         // 身體底部左側物件
    [SerializeField] private Transform m_bottomRightPos;        // 身體底部右側物件
    /// <summary>
    /// Roof-to-top pairs sit above the back. A Ground hit on either one means there is a ceiling
    /// over the rider.
    /// </summary>
    [SerializeField] private Transform m_frontRoofPos;          // 身體前緣頂部物件
    [SerializeField] private Transform m_frontTopPos;           // 身體前緣頂部物件
    [SerializeField] private Transform m_rearRoofPos;           // 身體後緣頂部物件
    [SerializeField] private Transform m_rearTopPos;            // 身體後緣頂部物件

    #endregion

    #region SpriteRenderer

    [SerializeField]
    [Header("Symbol Reference Object")]
    private SpriteRenderer m_symbolSleepSpriteRenderer;         // 睡眠特效圖片

    /// <summary>
    /// Shown on the side the dog faces. SearchCheckState turns on the small symbol for ordinary
    /// finds and the big one for rare finds.
    /// </summary>
    [SerializeField] private SpriteRenderer m_symbolSurpriseSpriteRenderer;     // 寶藏特效圖片
    [SerializeField] private SpriteRenderer m_symbolSurpriseBigSpriteRenderer;  // 寶藏特效圖片

    #endregion

    #region Event Trigger

    /// <summary>
    /// Optional child triggers. When they are assigned, Initialize subscribes their enter events to
    /// the magma and quicksand handlers.
    /// </summary>
    [Header("Event Trigger Reference Object")]
    [SerializeField]
    private EventTrigger2D m_magmaEventTrigger;         // 偵測岩漿

    [SerializeField] private EventTrigger2D m_quicksandEventTrigger;    // 偵測流沙

    #endregion

    #region get/set

    /// <summary>
    /// Read-only view of whether the dog is currently summoned.
    /// </summary>
    public bool isOnCall
    {
        get { return m_isOnCall; }
    }

    #endregion

    #region Main Attribute

    [Header("Main Attribute")]
    [SerializeField] private float m_runSpeed = 220.0f;                  // 跑動 X 軸速度
    /// <summary>
    /// Used for horizontal swimming and upward floating, and at half value for sinking.
    /// </summary>
    [SerializeField] private float m_swimSpeed = 100.0f;                 // 游泳 Y軸速度
    /// <summary>
    /// Also the terminal falling speed, because every Clamp call bounds velocity.y from below by
    /// -m_jumpSpeed.
    /// </summary>
    [SerializeField] private float m_jumpSpeed = 320.0f;                 // 跳動 Y 軸速度
    /// <summary>
    /// Cooldown length compared with m_spawnFreezeTimer. Initialize starts the timer at this value,
    /// so the first spawn is unrestricted.
    /// </summary>
    [SerializeField] private float m_spawnFreezeTime = 3.0f;             // 生成到可以提取的時間
    /// <summary>
    /// Time JumpState waits for a rider before it gives up and sits.
    /// </summary>
    [SerializeField] private float m_idleTime = 6.0f;                    // Idle 時間
    /// <summary>
    /// Added to velocity.y each frame as gravity * deltaTime. One 0.0167 s frame takes away about
    /// 16 units per second.
    /// </summary>
    private readonly float m_gravity = -963f;      // 重力
    private readonly float m_spawnDigDustRate = 0.2f;      // 掘土粒子生成頻率
    private readonly float m_swimSplashRate = 0.25f;     // 游泳水波生成頻率
    /// <summary>
    /// Also copied into m_onBleedTimer when RunState starts running, so the first spike contact
    /// bleeds at once.
    /// </summary>
    private float m_onBleedRate = 0.15f;     // 流血延遲頻率

    /// <summary>
    /// Only the y component is ever changed. x stays zero from spawn, so a deltaMove built from
    /// this vector is purely vertical unless a state overwrites its x.
    /// </summary>
    private Vector3 m_velocityVec = Vector3.zero;         // 速度向量
    /// <summary>
    /// Per-frame displacement handed to transform.Translate. Ground-snapping branches overwrite its
    /// y with the distance to the hit point. When no ground line hits, its y keeps whatever value
    /// it was last given.
    /// </summary>
    private Vector3 m_deltaMoveVec = Vector3.zero;        // 移動資料

    #endregion

    #region Reference Object

    /// <summary>
    /// Cached from PlayDataCenter in Initialize. It is used for facing, riding flags, hurt checks
    /// and parenting.
    /// </summary>
    private PlayerMainController m_playerMainController;  // 角色主控組件
    /// <summary>
    /// Treasure type reported for the found treasure. The default value of TreasureType leads to
    /// the peeing branch, and any other value leads to digging the treasure out.
    /// </summary>
    private TreasureType m_foundTreasureType;             // 偵測出來的寶藏類型

    #endregion

    #region State System

    /// <summary>
    /// Behaviour delegate that Update runs every frame while the dog is on call. NoState is the
    /// idle placeholder, and ApplyDamage compares the delegate against RollState to avoid
    /// restarting a roll.
    /// </summary>
    private System.Action CurrentState;

    #endregion

    #region other object

    /// <summary>
    /// Single item instance created in Initialize and reused. A drop only moves and activates it
    /// when it is not already active.
    /// </summary>
    private GameObject m_shitGameObject;         // 屎的 gameobject

    #endregion

    #region Unity's Methods

    private void Awake()
    {
        Initialize();
    }

    private void Update()
    {
        // Off call, count the cooldown up to m_spawnFreezeTime and keep m_isCanSpawn false
        // meanwhile. For example, with a 3 s freeze and 1 s already counted, the flag turns true
        // after 2 more seconds.
        if (!m_isOnCall)
        {
            if (m_spawnFreezeTimer < m_spawnFreezeTime)
            {
                m_spawnFreezeTimer += GameDataCenter.deltaTime;
                m_isCanSpawn = false;
                return;
            }
            else
            {
                m_isCanSpawn = true;
            }
        }

        if (m_isOnCall)
        {
            // On call, advance the current state by one step for this frame.
            CurrentState();

            // Magma path: once the Intro clip is past 90% while the magma flag is set, the state
            // machine is parked on NoState and Out is fired, so no further movement runs.
            if (m_isEnterMagma)
            {
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (m_animatorStateInfo.IsName(m_animationStateName_Intro) && m_animatorStateInfo.normalizedTime > 0.9f)
                {
                    CurrentState = NoState;
                    SetAnimatorOut();
                }
            }

            // If the player is hurt while riding, drop the rider and make the dog pass-through
            // again.
            if (m_playerMainController.isOnHurt && m_playerMainController.transform.parent == transform)
            {
                m_playerMainController.transform.parent = null;
                m_collider2D.isTrigger = true;
                gameObject.layer = Layer.Default;
            }
        }
    }

    /// <summary>
    /// Attaches the player as a rider only when every condition holds. The collider must be tagged
    /// Player, the player must not already be riding, the back line must touch the player, the dog
    /// must be in Run, Stand or Swim, the once-per-arming flag must be set, and the player must be
    /// more than 4 units above the dog's center.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (m_isPlayerAbove == false)
            {
                if (Physics2D.Linecast(m_topLeftPos.position, m_topRightPos.position, 1 << Layer.Player))
                {
                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                    if (m_animatorStateInfo.IsName(m_animationStateName_Run)
                        || m_animatorStateInfo.IsName(m_animationStateName_Stand)
                        || m_animatorStateInfo.IsName(m_animationStateName_Swim))
                    {
                        if (m_isOnceAbove)
                        {
                            // For example, with the center at y = 100, a player at y = 105
                            // qualifies and a player at y = 103 does not. Parenting makes the
                            // player follow the dog's Translate calls.
                            if (m_playerMainController.transform.position.y > m_centerPos.position.y + 4.0f)
                            {
                                m_isPlayerAbove = true;
                                m_isOnceAbove = false;
                                m_playerMainController.isOnRide = true;
                                m_playerMainController.transform.parent = transform;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays spike blood effects. The animator state is read first for every overlapping collider,
    /// and only colliders tagged Spike produce effects.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
        if (m_animatorStateInfo.IsName(m_animationStateName_Stand))
        {
            // Stand: bleed from both bottom corners once per spawn, with opposite flip flags for
            // the two sides.
            if (m_isOnceBleedOnIntro)
            {
                if (other.CompareTag("Spike"))
                {
                    m_isOnceBleedOnIntro = false;
                    EffectManager.instance.PlayEffect(EffectType.Blood, m_bottomLeftPos.position, !m_isFaceRight);
                    EffectManager.instance.PlayEffect(EffectType.Blood, m_bottomRightPos.position, m_isFaceRight);
                }
            }
        }
        else if (m_animatorStateInfo.IsName(m_animationStateName_Run))
        {
            if (other.CompareTag("Spike"))
            {
                // Run: one blood effect per m_onBleedRate seconds of overlap. At 0.15 s and 60 fps
                // that is about every tenth frame, because nine frames of counting come before the
                // frame that plays it.
                if (m_onBleedTimer < m_onBleedRate)
                {
                    m_onBleedTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_onBleedTimer = 0.0f;
                    EffectManager.instance.PlayEffect(EffectType.Blood, m_bottomLeftPos.position, m_isFaceRight);
                }
            }
        }
    }

    /// <summary>
    /// The player leaving the trigger ends riding. The dog leaving the camera's trigger resets the
    /// dog only when its center is outside a 155 by 105 unit box around the camera.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            m_isPlayerAbove = false;
            m_collider2D.isTrigger = true;
            gameObject.layer = Layer.Default;
            m_playerMainController.isOnRide = false;
            m_playerMainController.transform.parent = null;
        }
        else if (other.CompareTag("MainCamera"))
        {
            float diffX = Mathf.Abs(PlayDataCenter.instance.camera.transform.position.x - m_centerPos.position.x);
            float diffY = Mathf.Abs(PlayDataCenter.instance.camera.transform.position.y - m_centerPos.position.y);
            // For example, with the camera at (0, 0), a center at (160, 20) gives diffX 160 > 155,
            // so the dog resets. A center at (150, 100) stays.
            if (diffX > 155.0f || diffY > 105.0f)
            {
                Reset();
            }
        }
    }

    #endregion

    #region State Behavior

    /// <summary>
    /// 無狀態
    /// </summary>
    private void NoState()
    {
        
    }

    /// <summary>
    /// Stand 狀態
    /// </summary>
    private void StandState()
    {
        // Stand: turn on the Stand pose, wait until the animator is actually in Stand to puff
        // landing dust, hold for 5 seconds, then fire Out. Afterwards m_stateIndex is 4, which
        // matches no case, so the method does nothing more.
        switch (m_stateIndex)
        {
            case 0:
                m_animator.SetBool(m_animatorParameterID_Stand, true);
                m_stateIndex += 1;
                break;

            case 1:
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (m_animatorStateInfo.IsName(m_animationStateName_Stand))
                {
                    EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, m_bottomCenterPos.position);
                    m_stateIndex += 1;
                }
                break;

            case 2:
                if (m_stateTimer < 5.0f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex += 1;
                }
                break;

            case 3:
                m_stateIndex += 1;
                SetAnimatorOut();
                break;
        }
    }

    /// <summary>
    /// 搜尋判斷狀態
    /// </summary>
    private void SearchCheckState()
    {
        m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
        // Ground snapping casts from one unit below the center down to 16 units below each bottom
        // corner. A left hit wins over a right hit, and the y offset moves the dog onto the hit
        // point.
        RaycastHit2D leftHit = Physics2D.Linecast(new Vector2(m_bottomLeftPos.position.x, m_centerPos.position.y - 1), new Vector2(m_bottomLeftPos.position.x, m_bottomLeftPos.position.y - 16.0f), 1 << Layer.Ground);
        RaycastHit2D rightHit = Physics2D.Linecast(new Vector2(m_bottomRightPos.position.x, m_centerPos.position.y - 1), new Vector2(m_bottomRightPos.position.x, m_bottomRightPos.position.y - 16.0f), 1 << Layer.Ground);

        // Horizontal motion is zeroed, so snapping only moves the dog vertically.
        m_deltaMoveVec.x = 0.0f;
        if (leftHit)
        {
            m_deltaMoveVec.y = leftHit.point.y - transform.position.y;
        }
        else if (rightHit)
        {
            m_deltaMoveVec.y = rightHit.point.y - transform.position.y;
        }
        transform.Translate(m_deltaMoveVec);

        switch (m_stateIndex)
        {
            // stand
            case 0:
                m_animator.SetBool(m_animatorParameterID_Stand, true);
                m_stateIndex += 1;
                break;

            // 等待落下
            case 1:
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (m_animatorStateInfo.IsName(m_animationStateName_Stand))
                {
                    EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, m_bottomCenterPos.position);
                    m_stateIndex += 1;
                }
                break;

            // 等待
            case 2:
                // Waits one second in the Stand pose, then hides any surprise symbols left from
                // earlier before the treasure check.
                if (m_stateTimer < 1.0f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex += 1;
                    m_symbolSurpriseSpriteRenderer.enabled = false;
                    m_symbolSurpriseBigSpriteRenderer.enabled = false;
                }
                break;

            // 檢查寶藏
            case 3:
                // Treasure probe: a line from the center down to the bottom center, cast against
                // the Treasure layer. The hit Transform's instance ID is the key PlayDataCenter
                // uses for type, rarity and reveal.
                RaycastHit2D treasureHit = Physics2D.Linecast(m_centerPos.position, m_bottomCenterPos.position, 1 << Layer.Treasure);
                if (treasureHit)
                {
                    m_treasureInstanceID = treasureHit.transform.GetInstanceID();
                    m_foundTreasureType = PlayDataCenter.instance.CheckTreasureType(m_treasureInstanceID);
                    bool isRare = false;
                    isRare = PlayDataCenter.instance.CheckTreasureIsRare(m_treasureInstanceID);
                    // Surprise symbols sit 16 units toward the facing side and 24 units up in
                    // local space. Exactly one of them is shown, chosen by rarity.
                    if (m_isFaceRight)
                    {
                        m_symbolSurpriseSpriteRenderer.transform.localPosition = new Vector2(16.0f, 24.0f);
                        m_symbolSurpriseBigSpriteRenderer.transform.localPosition = new Vector2(16.0f, 24.0f);
                    }
                    else
                    {
                        m_symbolSurpriseSpriteRenderer.transform.localPosition = new Vector2(-16.0f, 24.0f);
                        m_symbolSurpriseBigSpriteRenderer.transform.localPosition = new Vector2(-16.0f, 24.0f);
                    }
                    m_symbolSurpriseSpriteRenderer.enabled = !isRare;
                    m_symbolSurpriseBigSpriteRenderer.enabled = isRare;
                    // The default TreasureType value leads to peeing, any other type leads to
                    // digging, and a miss leads to sitting. Each branch starts the new state at
                    // step 0 with a zeroed timer.
                    switch (m_foundTreasureType)
                    {
                        case default(TreasureType):
                            CurrentState = SearchToPeeingState;
                            m_stateIndex = 0;
                            m_stateTimer = 0.0f;
                            break;

                        default:
                            CurrentState = SearchToGetTreasureState;
                            m_stateIndex = 0;
                            m_stateTimer = 0.0f;
                            break;
                    }
                }
                else
                {
                    CurrentState = SearchToSitState;
                    m_stateIndex = 0;
                    m_stateTimer = 0.0f;
                }
                break;

        }
    }

    /// <summary>
    /// 搜尋並挖出寶藏
    /// </summary>
    private void SearchToGetTreasureState()
    {
        // Dig-out sequence: 3.5 s of Search, then 3.5 s of Dig with dust bursts, then Found plus
        // the reveal call, then 2 s in Stand before Out.
        switch (m_stateIndex)
        {
            // 播放掘土動畫
            case 0:
                m_animator.SetBool(m_animatorParameterID_Search, true);
                if (m_stateTimer < 3.5f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex += 1;
                    // Priming the dust timer to its rate makes the first dust burst play on the
                    // first dig frame instead of after 0.2 s.
                    m_spawnDigDustTimer = m_spawnDigDustRate;
                    m_symbolSurpriseBigSpriteRenderer.enabled = false;
                    m_symbolSurpriseSpriteRenderer.enabled = false;
                    m_animator.SetBool(m_animatorParameterID_Dig, true);
                }
                break;

            // 掘土
            case 1:
                // Every m_spawnDigDustRate seconds, a run dust and a slide dust play at the bottom
                // corner on the side away from the facing direction. Both are 7 units up, and the
                // slide dust is 4 units further out.
                if (m_spawnDigDustTimer < m_spawnDigDustRate)
                {
                    m_spawnDigDustTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_spawnDigDustTimer = 0.0f;
                    if (m_isFaceRight)
                    {
                        EffectManager.instance.PlayEffect(EffectType.RunDust, new Vector2(m_bottomLeftPos.position.x, m_bottomLeftPos.position.y + 7.0f), m_isFaceRight);
                        EffectManager.instance.PlayEffect(EffectType.SlideDust, new Vector2(m_bottomLeftPos.position.x - 4.0f, m_bottomLeftPos.position.y + 7.0f), m_isFaceRight);
                    }
                    else
                    {
                        EffectManager.instance.PlayEffect(EffectType.RunDust, new Vector2(m_bottomRightPos.position.x, m_bottomRightPos.position.y + 7.0f), m_isFaceRight);
                        EffectManager.instance.PlayEffect(EffectType.SlideDust, new Vector2(m_bottomRightPos.position.x + 4.0f, m_bottomRightPos.position.y + 7.0f), m_isFaceRight);
                    }
                }

                // The dig phase has its own 3.5 s clock in m_stateTimer, separate from the dust
                // timer.
                if (m_stateTimer < 3.5f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex += 1;
                    m_animator.SetBool(m_animatorParameterID_Search, false);
                    m_animator.SetBool(m_animatorParameterID_Dig, false);
                    m_animator.SetBool(m_animatorParameterID_Found, true);
                    // The reveal position is 16 units toward the facing side of the center.
                    if (m_isFaceRight)
                        PlayDataCenter.instance.FoundOutTreasure(m_treasureInstanceID, new Vector2(m_centerPos.position.x + 16.0f, m_centerPos.position.y));
                    else
                        PlayDataCenter.instance.FoundOutTreasure(m_treasureInstanceID, new Vector2(m_centerPos.position.x - 16.0f, m_centerPos.position.y));
                }
                break;

            // 等待完成
            case 2:
                {
                    // The 2 s hold only counts once the animator has returned to Stand.
                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                    if (m_animatorStateInfo.IsName(m_animationStateName_Stand))
                    {
                        if (m_stateTimer < 2.0f)
                        {
                            m_stateTimer += GameDataCenter.deltaTime;
                        }
                        else
                        {
                            m_stateTimer = 0.0f;
                            m_stateIndex += 1;
                            SetAnimatorOut();
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Used when the found treasure has the default type. It reveals the treasure at once, shows
    /// the big surprise symbol, searches for 3.5 s, then plays Peeing and fires Out when that clip
    /// is 95% through.
    /// </summary>
    private void SearchToPeeingState()
    {
        switch (m_stateIndex)
        {
            // 播放發現寶藏動畫
            case 0:
                // The reveal happens on the first frame, before any searching.
                PlayDataCenter.instance.FoundOutTreasure(m_treasureInstanceID, new Vector2(m_centerPos.position.x + 16.0f, m_centerPos.position.y));
                if (m_isFaceRight)
                {
                    m_symbolSurpriseBigSpriteRenderer.transform.localPosition = new Vector2(16.0f, 24.0f);
                }
                else
                {
                    m_symbolSurpriseBigSpriteRenderer.transform.localPosition = new Vector2(-16.0f, 24.0f);
                }
                m_symbolSurpriseBigSpriteRenderer.enabled = true;
                m_stateIndex += 1;
                break;

            // 播放搜尋動畫
            case 1:
                m_animator.SetBool(m_animatorParameterID_Search, true);
                if (m_stateTimer < 3.5f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex += 1;
                    m_symbolSurpriseBigSpriteRenderer.enabled = false;
                    m_symbolSurpriseSpriteRenderer.enabled = false;
                }
                break;

            // 播放撒尿
            case 2:
                m_animator.SetBool(m_animatorParameterID_Search, false);
                m_animator.SetBool(m_animatorParameterID_Dig, false);
                m_animator.SetBool(m_animatorParameterID_Peeing, true);
                m_stateIndex += 1;
                break;

            // 等待動畫播放完成
            case 3:
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (m_animatorStateInfo.IsName(m_animationStateName_Peeing))
                {
                    // Waiting until normalizedTime passes 0.95 lets the Peeing clip nearly finish
                    // before Out is fired.
                    if (m_animatorStateInfo.normalizedTime > 0.95f)
                    {
                        m_stateIndex += 1;
                        SetAnimatorOut();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Used when no treasure was found. It snaps to the ground every frame while it searches for
    /// 3.5 s, then sits, and fires Out once Sit is 95% played.
    /// </summary>
    private void SearchToSitState()
    {
        m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
        Vector2 stLeftPos = new Vector2(m_bottomLeftPos.position.x, m_centerPos.position.y - 1.0f);
        Vector2 stRigtPos = new Vector2(m_bottomRightPos.position.x, m_centerPos.position.y - 1.0f);
        Vector2 edLeftPos = new Vector2(m_bottomLeftPos.position.x, m_bottomLeftPos.position.y - 16.0f);
        Vector2 edRightPos = new Vector2(m_bottomRightPos.position.x, m_bottomRightPos.position.y - 16.0f);
        RaycastHit2D leftHit = Physics2D.Linecast(stLeftPos, edLeftPos, 1 << Layer.Ground);
        RaycastHit2D rightHit = Physics2D.Linecast(stRigtPos, edRightPos, 1 << Layer.Ground);

        m_deltaMoveVec.x = 0.0f;
        if (leftHit)
        {
            m_deltaMoveVec.y = leftHit.point.y - transform.position.y;
        }
        else if (rightHit)
        {
            m_deltaMoveVec.y = rightHit.point.y - transform.position.y;
        }
        transform.Translate(m_deltaMoveVec);

        switch (m_stateIndex)
        {
            // 播放搜尋動畫
            case 0:
                m_animator.SetBool(m_animatorParameterID_Search, true);
                if (m_stateTimer < 3.5f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex += 1;
                }
                break;

            // 播放坐下動畫
            case 1:
                m_animator.SetBool(m_animatorParameterID_Search, false);
                m_animator.SetBool(m_animatorParameterID_Dig, false);
                m_animator.SetBool(m_animatorParameterID_Sit, true);
                m_stateIndex += 1;
                break;

            // 等待動畫播放完成
            case 2:
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (m_animatorStateInfo.IsName(m_animationStateName_Sit))
                {
                    if (m_animatorStateInfo.normalizedTime > 0.95f)
                    {
                        m_stateIndex += 1;
                        SetAnimatorOut();
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Spawn behaviour Shit: search for 3.5 s and sit. When Sit is 95% played, drop the shared item
    /// at the dog's position and fire Out. Unlike JumpToSitState, this path is not limited by
    /// m_isOnceShit.
    /// </summary>
    private void SearchToShitState()
    {
        switch (m_stateIndex)
        {
            // 播放搜尋動畫
            case 0:
                m_animator.SetBool(m_animatorParameterID_Search, true);
                if (m_stateTimer < 3.5f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex += 1;
                    m_symbolSurpriseBigSpriteRenderer.enabled = false;
                    m_symbolSurpriseSpriteRenderer.enabled = false;
                }
                break;

            // 播放坐下動畫
            case 1:
                m_animator.SetBool(m_animatorParameterID_Search, false);
                m_animator.SetBool(m_animatorParameterID_Dig, false);
                m_animator.SetBool(m_animatorParameterID_Sit, true);
                m_stateIndex += 1;
                break;

            // 等待動畫播放完成
            case 2:
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (m_animatorStateInfo.IsName(m_animationStateName_Sit))
                {
                    if (m_animatorStateInfo.normalizedTime > 0.95f)
                    {
                        // The active check keeps an item already in the scene from being moved to
                        // the new spot.
                        m_stateIndex += 1;
                        // 確認放置屎物件是否可用
                        if (!m_shitGameObject.activeInHierarchy)
                        {
                            SpawnTheShit();
                        }
                        SetAnimatorOut();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Sleep 状态
    /// </summary>
    private void SleepState()
    {
        // Sleep pose: once the animator is in Sleep, puff dust and show the sleep symbol. After 2
        // s, hide the symbol and fire Out.
        switch (m_stateIndex)
        {
            // sleep
            case 0:
                m_animator.SetBool(m_animatorParameterID_Sleep, true);
                m_stateIndex += 1;
                break;

            case 1:
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (m_animatorStateInfo.IsName(m_animationStateName_Sleep))
                {
                    EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, m_bottomCenterPos.position);
                    m_symbolSleepSpriteRenderer.enabled = true;
                    // The symbol copies the dog's own transform scale, not the flipped sprite
                    // scale.
                    m_symbolSleepSpriteRenderer.transform.localScale = transform.localScale;
                    m_stateTimer = 0.0f;
                    m_stateIndex += 1;
                }
                break;

            case 2:
                if (m_stateTimer < 2.0f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                    // Sleeping also advances the spawn cooldown. With a 3 s freeze time, 2 s of
                    // sleep leaves about 1 s to count after the dog is reset.
                    m_spawnFreezeTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex += 1;
                    m_symbolSleepSpriteRenderer.enabled = false;
                    SetAnimatorOut();
                }
                break;
        }
    }

    /// <summary>
    /// 跳躍狀態
    /// </summary>
    private void JumpState()
    {
        // Ride-and-jump sequence: stand, wait for the player to climb onto the back, jump straight
        // up carrying the rider, land, and fire Out. If nobody climbs on within m_idleTime, it
        // switches to JumpToSitState.
        switch (m_stateIndex)
        {
            // stand
            case 0:
                m_animator.SetBool(m_animatorParameterID_Stand, true);
                m_isOnceAbove = true;
                m_idleTimer = 0.0f;
                m_stateIndex += 1;
                break;

            // 等待落下
            case 1:
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (m_animatorStateInfo.IsName(m_animationStateName_Stand))
                {
                    EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, m_bottomCenterPos.position);
                    m_stateIndex += 1;
                }

                m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
                // Falling speed is clamped only from below. Clamp(v, -m_jumpSpeed, v) leaves any
                // upward speed untouched and caps descent at 320 units per second by default.
                m_velocityVec.y = Mathf.Clamp(m_velocityVec.y, -m_jumpSpeed, m_velocityVec.y);
                RaycastHit2D leftHit = Physics2D.Linecast(
                    new Vector2(m_bottomLeftPos.position.x, m_centerPos.position.y - 1),
                    new Vector2(m_bottomLeftPos.position.x, m_bottomLeftPos.position.y - 16.0f),
                    1 << Layer.Ground);

                RaycastHit2D rightHit = Physics2D.Linecast(
                    new Vector2(m_bottomRightPos.position.x, m_centerPos.position.y - 1),
                    new Vector2(m_bottomRightPos.position.x, m_bottomRightPos.position.y - 16.0f),
                    1 << Layer.Ground);

                if (leftHit)
                {
                    m_deltaMoveVec.y = leftHit.point.y - transform.position.y;
                }
                else if (rightHit)
                {
                    m_deltaMoveVec.y = rightHit.point.y - transform.position.y;
                }
                transform.Translate(m_deltaMoveVec);
                break;

            // 等待跳上 Player
            case 2:
                // For example, with m_idleTime at 6 and 60 fps, about 360 frames pass before the
                // dog gives up and sits.
                if (m_idleTimer < m_idleTime)
                {
                    m_idleTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_idleTimer = 0.0f;
                    m_stateIndex = 0;
                    CurrentState = JumpToSitState;
                    break;
                }

                m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
                m_velocityVec.y = Mathf.Clamp(m_velocityVec.y, -m_jumpSpeed, m_velocityVec.y);
                leftHit = Physics2D.Linecast(
                    new Vector2(m_bottomLeftPos.position.x, m_centerPos.position.y - 1),
                    new Vector2(m_bottomLeftPos.position.x, m_bottomLeftPos.position.y - 16.0f),
                    1 << Layer.Ground);

                rightHit = Physics2D.Linecast(
                    new Vector2(m_bottomRightPos.position.x, m_centerPos.position.y - 1),
                    new Vector2(m_bottomRightPos.position.x, m_bottomRightPos.position.y - 16.0f),
                    1 << Layer.Ground);

                if (leftHit == true)
                {
                    m_deltaMoveVec.y = leftHit.point.y - transform.position.y;
                }
                else if (rightHit == true)
                {
                    m_deltaMoveVec.y = rightHit.point.y - transform.position.y;
                }

                transform.Translate(m_deltaMoveVec);

                // While not ridden, the dog becomes a solid Ground-layer platform only when the
                // player is more than 4 units above its center. A player below or beside it passes
                // through.
                if (m_isPlayerAbove == false)
                {
                    if (m_playerMainController.transform.position.y > m_centerPos.position.y + 4.0f)
                    {
                        m_collider2D.isTrigger = false;
                        gameObject.layer = Layer.Ground;
                    }
                    else
                    {
                        m_collider2D.isTrigger = true;
                        gameObject.layer = Layer.Default;
                    }
                }

                // Once OnTriggerEnter2D has attached the player, move on to the jump. The ground
                // snapping above has still run this frame.
                if (m_isPlayerAbove == true)
                {
                    m_stateIndex += 1;
                }
                break;

            // 跳上 Player
            case 3:
                m_animator.SetBool(m_animatorParameterID_Jump, true);
                // Launch frame: velocity is set to m_jumpSpeed and one gravity step is applied. At
                // 0.0167 s per frame that is 320 - 963 * 0.0167, about 304 units per second, for a
                // first rise of about 5 units.
                m_velocityVec.y = m_jumpSpeed;
                m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
                m_velocityVec.y = Mathf.Clamp(m_velocityVec.y, -m_jumpSpeed, m_velocityVec.y);
                m_deltaMoveVec = m_velocityVec * GameDataCenter.deltaTime;
                transform.Translate(m_deltaMoveVec);
                m_stateIndex += 1;
                break;

            case 4:
                m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
                m_velocityVec.y = Mathf.Clamp(m_velocityVec.y, -m_jumpSpeed, m_velocityVec.y);
                m_deltaMoveVec = m_velocityVec * GameDataCenter.deltaTime;
                // The landing lines stop at the bottom points instead of 16 units below them, so
                // ground only counts once it reaches the dog's feet.
                leftHit = Physics2D.Linecast(
                    new Vector2(m_bottomLeftPos.position.x, m_centerPos.position.y - 1),
                    m_bottomLeftPos.position, 1 << Layer.Ground);

                rightHit = Physics2D.Linecast(
                new Vector2(m_bottomRightPos.position.x, m_centerPos.position.y - 1),
                m_bottomRightPos.position, 1 << Layer.Ground);

                // Snapping only happens while falling, and only on the side the dog faces: the
                // left line when facing left, the right line when facing right.
                if (m_velocityVec.y < 0.0f)
                {
                    if (m_isFaceRight == false && leftHit)
                    {
                        m_deltaMoveVec.y = leftHit.point.y - transform.position.y;
                    }
                    else if (m_isFaceRight == true && rightHit)
                    {
                        m_deltaMoveVec.y = rightHit.point.y - transform.position.y;
                    }
                }

                transform.Translate(m_deltaMoveVec);

                // Landing needs a hit on the facing side while falling. It ends the jump and
                // releases any rider.
                if ((m_isFaceRight == true && rightHit) || (m_isFaceRight == false && leftHit))
                {
                    if (m_velocityVec.y < 0.0f)
                    {
                        m_stateIndex += 1;
                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        if (m_playerMainController.transform.parent == transform)
                        {
                            m_playerMainController.transform.parent = null;
                            m_collider2D.isTrigger = true;
                            gameObject.layer = Layer.Default;
                        }
                    }
                }
                else if (m_isPlayerAbove && m_playerMainController.transform.parent == transform)
                {
                    // Head bump: while a rider is attached and the dog has not landed, either
                    // roof-to-top line touching Ground ends the jump early and releases the rider.
                    RaycastHit2D rearHit = Physics2D.Linecast(m_rearRoofPos.position, m_rearTopPos.position, 1 << Layer.Ground);
                    RaycastHit2D frontHit = Physics2D.Linecast(m_frontRoofPos.position, m_frontTopPos.position, 1 << Layer.Ground);
                    if (rearHit || frontHit)
                    {
                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_playerMainController.transform.parent = null;
                        m_collider2D.isTrigger = true;
                        gameObject.layer = Layer.Default;
                        m_stateIndex += 1;
                    }
                }

                break;

            // Step 6 matches no case, so the method idles after firing Out.
            case 5:
                m_stateIndex += 1;
                SetAnimatorOut();
                break;
        }
    }

    /// <summary>
    /// Reached from JumpState after the idle timeout. It sits while snapping to the ground. When
    /// Sit is 95% played, it drops the item only the first time for this component, then fires Out.
    /// </summary>
    private void JumpToSitState()
    {
        switch (m_stateIndex)
        {
            case 0:
                {
                    m_animator.SetBool(m_animatorParameterID_Sit, true);
                    m_stateIndex += 1;
                }
                break;

            case 1:
                {
                    m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
                    RaycastHit2D leftHit = Physics2D.Linecast(
                        new Vector2(m_bottomLeftPos.position.x, m_centerPos.position.y - 1),
                        new Vector2(m_bottomLeftPos.position.x, m_bottomLeftPos.position.y - 16.0f),
                        1 << Layer.Ground);

                    RaycastHit2D rightHit = Physics2D.Linecast(
                        new Vector2(m_bottomRightPos.position.x, m_centerPos.position.y - 1),
                        new Vector2(m_bottomRightPos.position.x, m_bottomRightPos.position.y - 16.0f),
                        1 << Layer.Ground);

                    if (leftHit)
                    {
                        m_deltaMoveVec.y = leftHit.point.y - transform.position.y;
                    }
                    else if (rightHit)
                    {
                        m_deltaMoveVec.y = rightHit.point.y - transform.position.y;
                    }
                    transform.Translate(m_deltaMoveVec);

                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                    if (m_animatorStateInfo.IsName(m_animationStateName_Sit))
                    {
                        if (m_animatorStateInfo.normalizedTime > 0.95f)
                        {
                            if (m_isOnceShit)
                            {
                                m_isOnceShit = false;
                                // 確認放置屎物件是否可用
                                if (!m_shitGameObject.activeInHierarchy)
                                {
                                    SpawnTheShit();
                                }
                                SetAnimatorOut();
                            }
                            else
                            {
                                SetAnimatorOut();
                            }
                            m_stateIndex += 1;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 跑步狀態
    /// </summary>
    private void RunState()
    {
        // Run sequence: stand and settle, give the player 0.65 s to climb on, then run in the
        // facing direction until water, a wall, magma or a ceiling over the rider stops the dog,
        // then fire Out.
        switch (m_stateIndex)
        {
            // stand
            case 0:
                m_animator.SetBool(m_animatorParameterID_Stand, true);
                m_isOnceAbove = true;
                m_stateIndex += 1;
                break;

            // 等待落下
            case 1:
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                // On the frame the Stand pose is reached, the step ends early and skips the
                // snapping below.
                if (m_animatorStateInfo.IsName(m_animationStateName_Stand))
                {
                    EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, m_bottomCenterPos.position);
                    m_stateIndex += 1;
                    break;
                }

                m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
                m_velocityVec.y = Mathf.Clamp(m_velocityVec.y, -m_jumpSpeed, m_velocityVec.y);
                RaycastHit2D leftHit = Physics2D.Linecast(new Vector2(m_bottomLeftPos.position.x, m_centerPos.position.y - 1), new Vector2(m_bottomLeftPos.position.x, m_bottomLeftPos.position.y - 16.0f), 1 << Layer.Ground);
                RaycastHit2D rightHit = Physics2D.Linecast(new Vector2(m_bottomRightPos.position.x, m_centerPos.position.y - 1), new Vector2(m_bottomRightPos.position.x, m_bottomRightPos.position.y - 16.0f), 1 << Layer.Ground);

                m_deltaMoveVec.x = 0.0f;
                if (leftHit)
                {
                    m_deltaMoveVec.y = leftHit.point.y - transform.position.y;
                }
                else if (rightHit)
                {
                    m_deltaMoveVec.y = rightHit.point.y - transform.position.y;
                }
                transform.Translate(m_deltaMoveVec);

                break;

            case 2:
                // The boarding window lasts 0.65 s. When it ends, the bleed timer is primed so the
                // first spike contact while running bleeds at once.
                if (m_stateTimer < 0.65f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_onBleedTimer = m_onBleedRate;
                    m_stateIndex += 1;
                    break;
                }

                if (m_isPlayerAbove == false)
                {
                    // Unlike JumpState, the platform threshold here is the top-left sensor's
                    // height rather than the center plus 4.
                    if (m_playerMainController.transform.position.y > m_topLeftPos.position.y)
                    {
                        m_collider2D.isTrigger = false;
                        gameObject.layer = Layer.Ground;
                    }
                    else
                    {
                        m_collider2D.isTrigger = true;
                        gameObject.layer = Layer.Default;
                    }
                }

                if (m_isPlayerAbove == true)
                {
                    m_stateIndex += 1;
                }

                // Velocity y starts again from 0 each frame here, so it never builds up: it is
                // always one gravity step, about -16 at 60 fps.
                m_velocityVec.y = 0;
                m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
                m_velocityVec.y = Mathf.Clamp(m_velocityVec.y, -m_jumpSpeed, m_velocityVec.y);
                leftHit = Physics2D.Linecast(
                    new Vector2(m_bottomLeftPos.position.x, m_centerPos.position.y - 1),
                    new Vector2(m_bottomLeftPos.position.x, m_bottomLeftPos.position.y - 16.0f), 1 << Layer.Ground);

                rightHit = Physics2D.Linecast(
                    new Vector2(m_bottomRightPos.position.x, m_centerPos.position.y - 1),
                    new Vector2(m_bottomRightPos.position.x, m_bottomRightPos.position.y - 16.0f),
                    1 << Layer.Ground);

                m_deltaMoveVec.x = 0.0f;
                if (leftHit)
                {
                    m_deltaMoveVec.y = leftHit.point.y - transform.position.y;
                }
                else if (rightHit)
                {
                    m_deltaMoveVec.y = rightHit.point.y - transform.position.y;
                }
                transform.Translate(m_deltaMoveVec);
                break;

            // 播放奔跑動畫
            case 3:
                m_animator.SetBool(m_animatorParameterID_Run, true);
                m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
                m_velocityVec.y = Mathf.Clamp(m_velocityVec.y, -m_jumpSpeed, m_velocityVec.y);
                m_deltaMoveVec = m_velocityVec * GameDataCenter.deltaTime;
                // Horizontal movement replaces the x of the displacement with plus or minus
                // m_runSpeed * deltaTime by facing. A ground hit then replaces the falling y with
                // the snap offset.
                if (m_isFaceRight == true)
                {
                    m_deltaMoveVec.x = m_runSpeed * GameDataCenter.deltaTime;
                }
                else
                {
                    m_deltaMoveVec.x = -m_runSpeed * GameDataCenter.deltaTime;
                }
                leftHit = Physics2D.Linecast(
                    new Vector2(m_bottomLeftPos.position.x, m_centerPos.position.y - 1),
                    new Vector2(m_bottomLeftPos.position.x, m_bottomLeftPos.position.y - 16.0f), 1 << Layer.Ground);

                rightHit = Physics2D.Linecast(
                    new Vector2(m_bottomRightPos.position.x, m_centerPos.position.y - 1),
                    new Vector2(m_bottomRightPos.position.x, m_bottomRightPos.position.y - 16.0f),
                    1 << Layer.Ground);

                if (leftHit)
                {
                    m_deltaMoveVec.y = leftHit.point.y - transform.position.y;
                }
                else if (rightHit)
                {
                    m_deltaMoveVec.y = rightHit.point.y - transform.position.y;
                }
                transform.Translate(m_deltaMoveVec);

                RaycastHit2D rightPreHit;
                RaycastHit2D leftPreHit;
                // Water check: if either bottom line meets the WaterTop layer, the rider is
                // dropped and the run ends.
                rightPreHit = Physics2D.Linecast(
                    new Vector2(m_bottomRightPos.position.x, m_centerPos.position.y - 1),
                    new Vector2(m_bottomRightPos.position.x, m_bottomRightPos.position.y - 16.0f),
                    1 << Layer.WaterTop);

                leftPreHit = Physics2D.Linecast(
                    new Vector2(m_bottomLeftPos.position.x, m_centerPos.position.y - 1),
                    new Vector2(m_bottomLeftPos.position.x, m_bottomLeftPos.position.y - 16.0f),
                    1 << Layer.WaterTop);

                if (rightPreHit || leftPreHit)
                {
                    if (m_playerMainController.transform.parent == transform)
                    {
                        m_playerMainController.transform.parent = null;
                        m_collider2D.isTrigger = true;
                        gameObject.layer = Layer.Default;
                    }
                    m_stateIndex += 1;
                    break;
                }
                else
                {
                    // Quicksand: drop the rider and skip the wall checks for this frame.
                    if (m_isEnterQuicksand)
                    {
                        if (m_playerMainController.transform.parent == transform)
                        {
                            m_playerMainController.transform.parent = null;
                            m_collider2D.isTrigger = true;
                            gameObject.layer = Layer.Default;
                        }
                        break;
                    }
                }

                RaycastHit2D rearHit = Physics2D.Linecast(m_rearUpPos.position, m_rearDownPos.position, 1 << Layer.Ground);
                RaycastHit2D frontHit = Physics2D.Linecast(m_frontUpPos.position, m_frontDownPos.position, 1 << Layer.Ground);

                // The wall stop uses the front up/down line when facing right and the rear line
                // when facing left. Magma stops the run too.
                if ((m_isFaceRight && frontHit) || (!m_isFaceRight && rearHit) || m_isEnterMagma == true)
                {
                    m_animator.SetBool(m_animatorParameterID_Run, false);
                    if (m_playerMainController.transform.parent == transform)
                    {
                        m_playerMainController.transform.parent = null;
                        m_collider2D.isTrigger = true;
                        gameObject.layer = Layer.Default;
                    }
                    m_stateIndex += 1;
                }
                else if (m_isPlayerAbove && m_playerMainController.transform.parent == transform)
                {
                    // A ridden dog also stops when a roof line touches Ground.
                    rearHit = Physics2D.Linecast(m_rearRoofPos.position, m_rearTopPos.position, 1 << Layer.Ground);
                    frontHit = Physics2D.Linecast(m_frontRoofPos.position, m_frontTopPos.position, 1 << Layer.Ground);
                    if (rearHit || frontHit)
                    {
                        m_animator.SetBool(m_animatorParameterID_Run, false);
                        m_playerMainController.transform.parent = null;
                        m_collider2D.isTrigger = true;
                        gameObject.layer = Layer.Default;
                        m_stateIndex += 1;
                    }
                }
                break;

            case 4:
                // Step 5 matches no case, so the method idles after firing Out.
                m_stateIndex += 1;
                SetAnimatorOut();
                break;
        }
    }

    /// <summary>
    /// 游泳狀態
    /// </summary>
    private void SwimState()
    {
        // Swim sequence: after the Swim pose and a splash, wait up to 3 s for a rider while
        // playing small splashes, then swim horizontally at m_swimSpeed until a wall, then fire
        // Out.
        switch (m_stateIndex)
        {
            // 播放游泳動畫
            case 0:
                m_animator.SetBool(m_animatorParameterID_Swim, true);
                m_isOnceAbove = true;
                m_stateTimer = 0.0f;
                m_stateIndex += 1;
                break;

            // 等待游泳
            case 1:
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (m_animatorStateInfo.IsName(m_animationStateName_Swim))
                {
                    EffectManager.instance.PlayEffect(EffectType.LandingSplash, m_centerPos.position);
                    m_stateIndex += 1;
                }
                break;

            case 2:
                if (m_isPlayerAbove == false)
                {
                    if (m_playerMainController.transform.position.y > m_topLeftPos.position.y)
                    {
                        m_collider2D.isTrigger = false;
                        gameObject.layer = Layer.Ground;
                    }
                    else
                    {
                        m_collider2D.isTrigger = true;
                        gameObject.layer = Layer.Default;
                    }
                }

                // A rider boarding cuts the 3 s wait short and starts swimming at once.
                if (m_isPlayerAbove == true)
                {
                    m_stateIndex += 1;
                    break;
                }

                if (m_stateTimer < 3.0f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex += 1;
                    // Priming the splash timer makes the first swimming splash play on the first
                    // swimming frame.
                    m_swimSplashTimer = m_swimSplashRate;
                    break;
                }

                // While waiting, splashes repeat every m_swimSplashRate, which is 0.25 s.
                if (m_swimSplashTimer < m_swimSplashRate)
                {
                    m_swimSplashTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_swimSplashTimer = 0.0f;
                    EffectManager.instance.PlayEffect(EffectType.LandingSplashSmall, m_centerPos.position);
                }
                break;

            case 3:
                // Swimming moves only along x, with no gravity. At 100 units per second and 60
                // fps, that is about 1.7 units per frame.
                if (m_isFaceRight == true)
                {
                    m_deltaMoveVec = new Vector3(m_swimSpeed * GameDataCenter.deltaTime, 0.0f, 0.0f);
                }
                else
                {
                    m_deltaMoveVec = new Vector3(-m_swimSpeed * GameDataCenter.deltaTime, 0.0f, 0.0f);
                }
                transform.Translate(m_deltaMoveVec);
                if (m_swimSplashTimer < m_swimSplashRate)
                {
                    m_swimSplashTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_swimSplashTimer = 0.0f;
                    EffectManager.instance.PlayEffect(EffectType.LandingSplashSmall, m_centerPos.position);
                }
                RaycastHit2D rearHit = Physics2D.Linecast(m_rearUpPos.position, m_rearDownPos.position, 1 << Layer.Ground);
                RaycastHit2D frontHit = Physics2D.Linecast(m_frontUpPos.position, m_frontDownPos.position, 1 << Layer.Ground);
                if ((m_isFaceRight == true && frontHit) || (m_isFaceRight == false && rearHit))
                {
                    m_animator.SetBool(m_animatorParameterID_Swim, false);
                    if (m_playerMainController.transform.parent == transform)
                    {
                        m_playerMainController.transform.parent = null;
                        m_collider2D.isTrigger = true;
                        gameObject.layer = Layer.Default;
                    }
                    m_stateIndex += 1;
                }
                break;

            case 4:
                m_stateIndex += 1;
                SetAnimatorOut();
                break;
        }
    }

    /// <summary>
    /// 浮在泳池水面上的狀態
    /// </summary>
    private void FloatState()
    {
        // Surfacing sequence: switch to a pass-through collider, rise straight up at m_swimSpeed
        // while releasing bubbles until the top sensor line touches Ground, then fire Out.
        switch (m_stateIndex)
        {
            // 播放漂浮動畫
            case 0:
                m_stateTimer = 0.0f;
                m_stateIndex += 1;
                m_animator.SetBool(m_animatorParameterID_Float, true);
                m_collider2D.isTrigger = true;
                gameObject.layer = Layer.Default;
                break;

            // 等待游泳入水面
            case 1:
                // The rise starts when Intro is 95% played, or at once when the animator is
                // already in Float.
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (m_animatorStateInfo.IsName(m_animationStateName_Intro))
                {
                    if (m_animatorStateInfo.normalizedTime > 0.95f)
                    {
                        // Starting the bubble timer at 1.0 against a 2 s period makes the first
                        // bubble appear after one second of rising, and then every two seconds.
                        m_swimSplashTimer = 1.0f;
                        m_stateIndex += 1;
                    }
                }
                else if (m_animatorStateInfo.IsName(m_animationStateName_Float))
                {
                    m_swimSplashTimer = 1.0f;
                    m_stateIndex += 1;
                }
                break;

            // 向上浮起
            case 2:
                m_deltaMoveVec = new Vector3(0.0f, m_swimSpeed * GameDataCenter.deltaTime, 0.0f);
                transform.Translate(m_deltaMoveVec);
                if (m_swimSplashTimer < 2.0f)
                {
                    m_swimSplashTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_swimSplashTimer = 0.0f;
                    // Bubbles appear at the top corner on the facing side, shifted by up to 8
                    // units in x.
                    float offsetX = Random.Range(-8.0f, 8.0f);
                    if (m_isFaceRight == true)
                    {
                        EffectManager.instance.PlayEffect(EffectType.Bubble, new Vector2(m_topRightPos.position.x + offsetX, m_topRightPos.position.y));
                    }
                    else
                    {
                        EffectManager.instance.PlayEffect(EffectType.Bubble, new Vector2(m_topLeftPos.position.x + offsetX, m_topLeftPos.position.y));
                    }
                }

                if (Physics2D.Linecast(m_topLeftPos.position, m_topRightPos.position, 1 << Layer.Ground))
                {
                    m_stateIndex += 1;
                    SetAnimatorOut();
                }
                break;
        }
    }

    /// <summary>
    /// 沉入泳池水面下的狀態
    /// </summary>
    private void SinkState()
    {
        // Quicksand sink: swim pose and a pass-through collider, then descend at half m_swimSpeed,
        // 50 units per second by default, until the center leaves the 155 by 105 box around the
        // camera, then fire Out.
        switch (m_stateIndex)
        {
            // 播放游泳動畫
            case 0:
                m_stateTimer = 0.0f;
                m_stateIndex += 1;
                m_animator.SetBool(m_animatorParameterID_Swim, true);
                m_collider2D.isTrigger = true;
                gameObject.layer = Layer.Default;
                break;

            // 等待游泳入水面
            case 1:
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                // Both tests run on the same frame. Since the animator is in only one named state,
                // at most one of them advances the step.
                if (m_animatorStateInfo.IsName(m_animationStateName_Intro))
                {
                    if (m_animatorStateInfo.normalizedTime > 0.95f)
                    {
                        m_stateIndex += 1;
                    }
                }
                if (m_animatorStateInfo.IsName(m_animationStateName_Swim))
                {
                    m_stateIndex += 1;
                }
                break;

            // 等待沉入水底
            case 2:
                m_deltaMoveVec = new Vector3(0.0f, -m_swimSpeed * 0.5f * GameDataCenter.deltaTime, 0.0f);
                transform.Translate(m_deltaMoveVec);
                float diffX = Mathf.Abs(PlayDataCenter.instance.camera.transform.position.x - m_centerPos.position.x);
                float diffY = Mathf.Abs(PlayDataCenter.instance.camera.transform.position.y - m_centerPos.position.y);
                if (diffX > 155.0f || diffY > 105.0f)
                {
                    m_stateIndex += 1;
                    SetAnimatorOut();
                }
                break;
        }
    }

    /// <summary>
    /// 滾動狀態
    /// </summary>
    private void RollState()
    {
        // Knock-back from ApplyDamage: a pass-through upward launch at 1.5 times m_jumpSpeed, 480
        // by default, followed by a ballistic arc away from the facing direction.
        switch (m_stateIndex)
        {
            case 0:
                m_stateTimer = 0.0f;
                m_stateIndex += 1;
                m_animator.SetTrigger(m_animatorParameterID_Roll);
                m_collider2D.isTrigger = true;
                gameObject.layer = Layer.Default;
                // First frame: 480 - 963 * 0.0167 gives about 464 units per second upward.
                m_velocityVec.y = m_jumpSpeed * 1.5f;
                m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
                m_deltaMoveVec = m_velocityVec * GameDataCenter.deltaTime;
                transform.Translate(m_deltaMoveVec);
                break;

            // This step never advances m_stateIndex and never clamps the falling speed. The dog
            // keeps arcing until CurrentState is replaced or Reset runs.
            case 1:
                m_velocityVec.y += m_gravity * GameDataCenter.deltaTime;
                m_deltaMoveVec = m_velocityVec * GameDataCenter.deltaTime;
                // x is set against the facing: a dog facing right moves left at m_runSpeed.
                if (m_isFaceRight == true)
                {
                    m_deltaMoveVec.x = -m_runSpeed * GameDataCenter.deltaTime;
                }
                else if (m_isFaceRight == false)
                {
                    m_deltaMoveVec.x = m_runSpeed * GameDataCenter.deltaTime;
                }
                transform.Translate(m_deltaMoveVec);
                break;
        }

    }

    #endregion

    #region public Methods

    /// <summary>
    /// 生成 Dog
    /// </summary>
    /// <param name="spawnPos">生成位置</param>
    /// <param name="behaviour">生成動作</param>
    public void SpawnWithBehaviour(Vector2 spawnPos, DogBehaviourType behaviour)
    {
        // Spawning is ignored while the dog is already on call.
        if (!m_isOnCall)
        {
            // Landing test: a short line from 8 to 4 units above the spawn point. If Ground lies
            // there, only LandingFail is set and the dog stays off call.
            Vector2 begPos = new Vector2(spawnPos.x, spawnPos.y + 8.0f);
            Vector2 endPos = new Vector2(spawnPos.x, spawnPos.y + 4.0f);
            bool hitLayer = Physics2D.Linecast(begPos, endPos, 1 << Layer.Ground);
            if (hitLayer)
            { // 目標位置在地底之下，播放不能降落在此
                m_animator.SetBool(m_animatorParameterID_LandingFail, true);
                return;
            }
            // Every per-spawn flag and timer is reset here, and m_spawnFreezeTimer starts the
            // cooldown again from zero.
            m_isOnceBleedOnIntro = true;
            m_isOnCall = true;
            m_isPlayerAbove = false;
            m_collider2D.isTrigger = true;
            m_spriteRenderer.enabled = true;
            gameObject.layer = Layer.Default;
            m_stateIndex = 0;
            m_stateTimer = 0.0f;
            m_spawnFreezeTimer = 0.0f;
            transform.position = spawnPos;
            m_animator.SetTrigger(m_animatorParameterID_Intro);
            // Facing follows the player, and the sprite is flipped through its x scale of +1 or
            // -1.
            m_isFaceRight = m_playerMainController.isFaceRight;
            m_spriteRenderer.transform.localScale = new Vector3((m_isFaceRight) ? 1 : -1, 1.0f, 1.0f);
            m_velocityVec = Vector3.zero;
            m_deltaMoveVec = Vector3.zero;
            // During the cooldown only Float and Swiming are honoured. Every other request, Run
            // and Search included, becomes Sleep.
            if (!m_isCanSpawn)
            {
                switch (behaviour)
                {
                    case DogBehaviourType.Float:
                        CurrentState = FloatState;
                        break;

                    case DogBehaviourType.Swiming:
                        CurrentState = SwimState;
                        break;

                    default:
                        CurrentState = SleepState;
                        break;
                }
            } 
            else
            {
                // Off cooldown, each listed behaviour maps to its own state, and any value not
                // listed falls back to StandState.
                switch (behaviour)
                {
                    case DogBehaviourType.Float:
                        CurrentState = FloatState;
                        break;

                    case DogBehaviourType.Swiming:
                        CurrentState = SwimState;
                        break;

                    case DogBehaviourType.Sleep:
                        CurrentState = SleepState;
                        break;

                    case DogBehaviourType.Shit:
                        CurrentState = SearchToShitState;
                        break;

                    case DogBehaviourType.Run:
                        CurrentState = RunState;
                        break;

                    case DogBehaviourType.Search:
                        CurrentState = SearchCheckState;
                        break;

                    case DogBehaviourType.Jump:
                        CurrentState = JumpState;
                        break;

                    default:
                        CurrentState = StandState;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 受到打擊
    /// </summary>
    public void ApplyDamage()
    {
        // Delegate equality compares target and method, so this detects that RollState is already
        // running and avoids restarting the knock-back. Hits during the Intro or Out clips are
        // ignored.
        if (CurrentState != RollState)
        {
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
            if (m_animatorStateInfo.IsName(m_animationStateName_Intro) || m_animatorStateInfo.IsName(m_animationStateName_Out))
                return;
            CurrentState = RollState;
            m_stateIndex = 0;
        }
    }

    /// <summary>
    /// 產生屎
    /// </summary>
    private void SpawnTheShit()
    {
        // Places the single shared item at the dog's pivot and shows it.
        m_shitGameObject.transform.position = transform.position;
        m_shitGameObject.SetActive(true);
    }
	
    /// <summary>
    /// 回收屎
    /// </summary>
    private void PutShit()
    {
        // Parks the shared item at the origin and deactivates it, so the next active check allows
        // a new drop.
        m_shitGameObject.transform.position = Vector2.zero;
        m_shitGameObject.SetActive(false);
    }

    /// <summary>
    /// 切換動畫狀態
    /// </summary>
    public void SetAnimatorOut()
    {
        // The Out trigger ends most states. After it, the state methods sit on an unmatched step
        // until something replaces CurrentState or calls Reset.
        m_animator.SetTrigger(m_animatorParameterID_Out);
    }

    /// <summary>
    /// 切換動畫狀態
    /// </summary>
    public void SetAnimatorSleep()
    {
        // Also shows the sleep symbol, which SleepState otherwise turns on itself.
        m_symbolSleepSpriteRenderer.enabled = true;
        m_animator.SetBool(m_animatorParameterID_Sleep, true);
    }

    /// <summary>
    /// 切換動畫狀態
    /// </summary>
    public void SetAnimatorSearch()
    {
        m_animator.SetBool(m_animatorParameterID_Search, true);
    }

    /// <summary>
    /// Bound to the AnimatorHandler's EventMethodA in Initialize. It runs the full Reset.
    /// </summary>
    public void ResetAnimatorBoolParameter()
    {
        Reset();
    }

    #endregion

    #region private Methods

    /// <summary>
    /// 落地動畫事件方法
    /// </summary>
    private void _OnAnimatorLandingEvent()
    {

    }

    /// <summary>
    /// 初始化，設定初始狀態
    /// </summary>
    private void Initialize()
    {
        // Needs PlayDataCenter.instance to exist, because both the player reference and the item's
        // parent come from it.
        m_playerMainController = PlayDataCenter.instance.player;
        m_spriteRenderer.enabled = false;
        m_symbolSleepSpriteRenderer.enabled = false;
        m_symbolSurpriseSpriteRenderer.enabled = false;
        m_symbolSurpriseBigSpriteRenderer.enabled = false;
        transform.position = Vector2.zero;
        m_isOnCall = false;
        m_isOnceShit = true;
        // Starting the cooldown full means Update's first off-call frame sets m_isCanSpawn (3 < 3
        // is false), so the first spawn is unrestricted.
        m_spawnFreezeTimer = m_spawnFreezeTime;
        CurrentState = NoState;
        m_animatorHandler.EventMethodA += ResetAnimatorBoolParameter;
        // The Rigidbody2D is put to sleep. This class moves the dog only through transform calls.
        GetComponent<Rigidbody2D>().Sleep();

        // 實例化屎物件
        GameObject prefab = (GameObject)Resources.Load("Prefabs/Item/ItemShit");
        // One instance of the item prefab is made here and reused for every drop. It is parented
        // under PlayDataCenter's transform and kept inactive until needed.
        m_shitGameObject = (GameObject)GameObject.Instantiate(prefab);
        m_shitGameObject.transform.position = Vector2.zero;
        m_shitGameObject.transform.parent = PlayDataCenter.instance.transform;
        m_shitGameObject.SetActive(false);

        // 註冊 EventTrigger2D
        if (m_magmaEventTrigger != null)
        {
            // Magma and quicksand are reported through these child triggers rather than through
            // this object's own trigger callbacks.
            m_magmaEventTrigger.OnTriggerEnter2DEvent += OnMagmaTriggerEnter;
        }
        if (m_quicksandEventTrigger != null)
        {
            m_quicksandEventTrigger.OnTriggerEnter2DEvent += OnQuicksandTriggerEnter;
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Returns the dog to its hidden, off-call idle: the rider is released, the body is parked
        // at the origin, every ride and hazard flag is cleared and the state is set to NoState.
        // m_spawnFreezeTimer is left alone, so the cooldown continues from its current value.
        if (m_playerMainController.transform.parent == transform)
        {
            m_playerMainController.transform.parent = null;
        }
        transform.position = Vector2.zero;
        GetComponent<Rigidbody2D>().Sleep();
        m_spriteRenderer.enabled = false;
        m_symbolSleepSpriteRenderer.enabled = false;
        m_symbolSurpriseSpriteRenderer.enabled = false;
        m_symbolSurpriseBigSpriteRenderer.enabled = false;
        m_collider2D.isTrigger = true;
        m_playerMainController.isOnRide = false;
        m_isPlayerAbove = false;
        m_isEnterMagma = false;
        m_isEnterQuicksand = false;
        gameObject.layer = Layer.Default;
        m_isOnCall = false;
        m_stateTimer = 0.0f;
        m_animator.speed = 1.0f;
        m_stateIndex = 0;
        m_treasureInstanceID = 0;
        CurrentState = NoState;
        // Rebind re-initialises the Animator, returning its state and parameters to their
        // defaults.
        m_animator.Rebind();
    }

    /// <summary>
    /// Magma sets the flag read by Update and RunState and turns on LandingFail. Update then fires
    /// Out once Intro is 90% played.
    /// </summary>
    private void OnMagmaTriggerEnter(Collider2D collider)
    {
        m_isEnterMagma = true;
        m_animator.SetBool(m_animatorParameterID_LandingFail, true);
    }

    /// <summary>
    /// Quicksand at once replaces whatever state was running with SinkState at step 0.
    /// </summary>
    private void OnQuicksandTriggerEnter(Collider2D collider)
    {
        m_isEnterQuicksand = true;
        m_stateIndex = 0;
        m_stateTimer = 0.0f;
        CurrentState = SinkState;
    }

    #endregion
}

/*
 * Runs a 2D platformer character's movement, ladder climbing, sliding, hurt reaction and zone
 * effects. OnUpdate is a public method, not a Unity message, so whatever owns this component must
 * call it each frame. It reads input, probes ground and ladders with line casts, edits a copy of
 * the body's velocity and writes it back once, keeping Animator parameters in step. Private flags
 * such as m_isOnGround, m_isSlide, m_isClimb and m_isJump are shared by the hurt, slide, jump and
 * ladder routines in a fixed order. Zone triggers wired in Initialize change speed scale, gravity,
 * drag and an added horizontal force.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class PlayerMovementController : MonoBehaviour
{
    /// <summary>
    /// Picks which slide effect PlaySlideEffect spawns. The water and wet-ground enter and exit
    /// handlers set it, and anything else falls to the default dust branch.
    /// </summary>
    private enum EnvironmentType
    {
        None = 0,
        Water = 1,
        Wetland = 2,
    }

    [Header("Movement Speed Attribute")]
    [SerializeField] private float m_moveSpeed = 100f;
    /// <summary>
    /// Vertical ladder speed, multiplied by the vertical input in UpdateClimbLadder, so half input
    /// climbs at half speed.
    /// </summary>
    [SerializeField] private float m_climbSpeed = 80;
    /// <summary>
    /// Slide speed magnitude; UpdateSlideState takes the sign from the facing direction, so only
    /// the size of this value matters.
    /// </summary>
    [SerializeField] private float m_slideSpeed = 200;
    /// <summary>
    /// Launch velocity for every jump kind, and also the cap on falling speed. OnUpdate rewrites it
    /// each frame from m_initialJumpSpeed, so changing it at runtime after Initialize lasts at most
    /// one frame.
    /// </summary>
    [SerializeField] private float m_jumpSpeed = 310f;
    /// <summary>
    /// Horizontal knockback speed used while hurt, always pushing away from the facing direction.
    /// </summary>
    [SerializeField] private float m_hurtSpeed = 15f;

    [Header("Movement Time Attribute")]
    [SerializeField] private float m_slideTime = 0.3f;
    /// <summary>
    /// Seconds of hurt knockback before normal control returns.
    /// </summary>
    [SerializeField] private float m_hurtReverTime = 0.7f;
    /// <summary>
    /// Seconds the flashing buffer lasts after a hurt.
    /// </summary>
    [SerializeField] private float m_bufferTime = 2.0f;
    /// <summary>
    /// Length in seconds of the one-step phase at the start of each horizontal press, during which
    /// run velocity is not applied.
    /// </summary>
    [SerializeField] private float m_oneStepTime = 0.1f;

    [Header("State Attribute")]
    [SerializeField] private float m_blindTimeLength = 5.0f;
    /// <summary>
    /// Freeze duration; when it runs out the player takes 3 damage and enters hurt.
    /// </summary>
    [SerializeField] private float m_freezeTimeLength = 3.0f;
    /// <summary>
    /// Read by UpdatePlayerState as the duration of the Blind state.
    /// </summary>
    [SerializeField] private float m_palsyTimeLength = 3.0f;
    /// <summary>
    /// Burn duration, during which fire damage is switched on each frame.
    /// </summary>
    [SerializeField] private float m_onFireTimeLength = 3.0f;

    [Header("Basic Reference")]
    [SerializeField] private Rigidbody2D m_rigidbody2D = null;

    [Header("Reference Colliders")]
    [SerializeField] private BoxCollider2D m_playerTrigger = null;
    /// <summary>
    /// Enabled while standing; SwitchSlideCollider swaps it with m_slideCollider, so exactly one of
    /// them is on after each call.
    /// </summary>
    [SerializeField] private BoxCollider2D m_bodyCollider = null;
    [SerializeField] private BoxCollider2D m_slideCollider = null;
    /// <summary>
    /// Ground contact edges, swapped together with the body and slide boxes.
    /// </summary>
    [SerializeField] private EdgeCollider2D m_bottomBodyEdgeCollider = null;
    [SerializeField] private EdgeCollider2D m_bottomSlideEdgeCollider = null;

    [Header("Reference Triggers")]
    [SerializeField] private LadderTriggerHelper m_ladderTopTriggerHelper = null;
    [SerializeField] private LadderTriggerHelper m_ladderBodyTriggerHelper = null;
    [SerializeField] private LadderTriggerHelper m_ladderBottomTriggerHelper = null;

    [Header("Reference Physics Position")]
    [SerializeField] private Transform m_topCheckLeftTrans = null;
    [SerializeField] private Transform m_topCheckRightTrans = null;
    /// <summary>
    /// Ends of the ground probe line; OnUpdate swaps the left end for the slide point while
    /// sliding.
    /// </summary>
    [SerializeField] private Transform m_bottomCheckLeftTrans = null;
    [SerializeField] private Transform m_bottomCheckRightTrans = null;
    /// <summary>
    /// Lower left probe point used in place of m_bottomCheckLeftTrans while the slide collider is
    /// active.
    /// </summary>
    [SerializeField] private Transform m_slideBottomCheckLeftTrans = null;
    /// <summary>
    /// A line from this top point to the bottom point finds a ladder top while climbing. The zone
    /// handlers reuse it to find surfaces for splash positions.
    /// </summary>
    [SerializeField] private Transform m_ladderCheckTopTrans = null;
    [SerializeField] private Transform m_ladderCheckBottomTrans = null;
    /// <summary>
    /// Ends of a vertical line in front of the player; a hit on it stops the one-step nudge.
    /// </summary>
    [SerializeField] private Transform m_frontWallCheckTopTrans = null;
    [SerializeField] private Transform m_frontWallCheckBottomTrans = null;
    /// <summary>
    /// Centre point for the on-screen test, centerPosition, effect positions and the climb-off line
    /// casts.
    /// </summary>
    [SerializeField] private Transform m_playerCenterTrans = null;
    /// <summary>
    /// Spawn point of the slide dust, bubble or splash effect.
    /// </summary>
    [SerializeField] private Transform m_slideDustTrans = null;

    [Header("Reference Event Triggers")]
    [SerializeField] private EventTrigger2D m_waterEventTrigger = null;
    [SerializeField] private EventTrigger2D m_stormEventTrigger = null;
    [SerializeField] private EventTrigger2D m_snowEventTrigger = null;
    [SerializeField] private EventTrigger2D m_iceEventTrigger = null;
    [SerializeField] private EventTrigger2D m_quicksandEventTrigger = null;
    [SerializeField] private EventTrigger2D m_waterfallEventTrigger = null;
    [SerializeField] private EventTrigger2D m_tornadoEventTrigger = null;
    [SerializeField] private EventTrigger2D m_airflowEventTrigger = null;
    [SerializeField] private EventTrigger2D m_wetEventTrigger = null;
    [SerializeField] private EventTrigger2D m_magmaEventTrigger = null;
    [SerializeField] private EventTrigger2D m_rapidEventTrigger = null;

    [Header("Animator Settings")]
    [SerializeField] private SpriteRenderer m_spriteRenderer = null;
    [SerializeField] private Animator m_animator = null;
    /// <summary>
    /// Raises the two animation events that Initialize routes to the big and small landing effects.
    /// </summary>
    [SerializeField] private AnimatorHandler m_animatorHandler = null;

    [Header("Charge Effect Settings")]
    [SerializeField] private SpriteRenderer m_chargeEffectSpriteRenderer = null;
    /// <summary>
    /// Shows the weapon charge glow, driven each frame by PlayChargeEffect.
    /// </summary>
    [SerializeField] private Animator m_chargeEffectAnimator = null;

    /// <summary>
    /// Gates the zone handlers' effects and is cleared during camera transitions; OnUpdate itself
    /// does not read it.
    /// </summary>
    public bool isEnable { get; set; }
    public bool isPause { get; set; }
    /// <summary>
    /// True only when the player centre lies strictly within 184 units horizontally and 92
    /// vertically of the main camera. OnUpdate tries to grab a ladder only while this holds.
    /// </summary>
    public bool isInScreen
    {
        get
        {
            float tempDisX = Mathf.Abs (m_playerCenterTrans.position.x - m_cameraTrans.position.x);
            float tempDisY = Mathf.Abs (m_playerCenterTrans.position.y - m_cameraTrans.position.y);
            if ((tempDisY < 92f) && (tempDisX < 184f))
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Cleared when the hurt sound plays and set again when the buffer ends or is reset, so the
    /// sound plays once per hurt.
    /// </summary>
    public bool isOnceHurt { get; private set; }
    /// <summary>
    /// Set from outside to start a hurt; while it holds and the player is alive, OnUpdate runs only
    /// UpdateOnHurtState.
    /// </summary>
    public bool isOnHurt { get; set; }
    /// <summary>
    /// Set by UpdateOnHurtState; while true, OnUpdate calls UpdateOnBufferState to flash the
    /// sprite.
    /// </summary>
    public bool isOnBuffer { get; set; }
    public bool isOnGround { get { return m_isOnGround; } }
    public bool isOnRide { get; set; }
    /// <summary>
    /// Running means grounded, not sliding and a nonzero x in m_velocity, the value last computed
    /// in OnUpdate.
    /// </summary>
    public bool isOnRun { get { if (m_isOnGround && !m_isSlide && (m_velocity.x != 0f)) { return true; } return false; } }
    public bool isOnClimb { get { return m_isClimb; } }
    public bool isOnClimbTop { get { return m_isLadderTop; } }
    public bool isOnSlide { get { return m_isSlide; } }
    /// <summary>
    /// Any airborne state that is not climbing counts, including walking off a ledge.
    /// </summary>
    public bool isOnJump { get { if (!m_isOnGround && !m_isClimb) { return true; } return false; } }
    /// <summary>
    /// Reads the rigidbody directly and needs m_isJump, so a walk-off fall reports neither rising
    /// nor falling.
    /// </summary>
    public bool isOnJumpUp { get { if ((m_rigidbody2D.velocity.y > 0) && m_isJump) { return true; } return false; } }
    public bool isOnJumpDown { get { if ((m_rigidbody2D.velocity.y < 0) && m_isJump) { return true; } return false; } }
    /// <summary>
    /// True only during the OnUpdate call that detects the touchdown; cleared at the start of the
    /// next one.
    /// </summary>
    public bool isOnLanding { get; private set; }
    public bool isFaceRight { get { return m_isFaceRight; } }
    /// <summary>
    /// Set by tornado and airflow zones. While true, releasing jump does not cut upward speed, and
    /// OnUpdate clears it once vertical speed is zero or below.
    /// </summary>
    public bool isInMechanismForce { get; set; }
    public bool isInWater { get { return m_isInWater; } }

    private bool isDead { get { return m_playerAttribute.isDead; } }
    /// <summary>
    /// A positive second-player horizontal axis raises jump speed to 1.8 times its base for that
    /// frame, e.g. 310 becomes 558.
    /// </summary>
    private bool isHorizontalInputBy2P { get { return InputController.instance.GetAxis (InputController.Horizontal2P) > 0f; } }
    /// <summary>
    /// Multiplier on run and slide speed, set by zones and status states. The ice and wet handlers
    /// snap it to 0 once it drops below 0.5.
    /// </summary>
    public float speedScale { get { return m_speedScale; } set { m_speedScale = value; } }
    public float horizontalInput { get { return m_horizontalInput; } }
    public float verticalInput { get { return m_verticalInput; } }
    public Vector2 velocity { get { return m_velocity; } }
    public Vector2 centerPosition { get { return m_playerCenterTrans.position; } }
    private bool m_isFaceRight = true;
    private bool m_isOnGround = false;
    private bool m_isWaterTop = false;
    private bool m_isInWater = false;
    private bool m_isInRapid = false;
    private bool m_isJump = false;
    private bool m_isAirJump = false;
    private bool m_isClimb = false;
    private bool m_isShot = false;
    private bool m_isSlide = false;
    private bool m_isUnderSlide = false;
    private bool m_isLadderTop = false;
    private bool m_isIceMove = false;
    private bool m_isWetMove = false;
    private bool m_isForceMove = false;
    private bool m_isInQuicksand = false;
    private bool m_isSuperTayalman = false;
    /// <summary>
    /// Armed whenever the player is airborne and used up by the landing check, so the landing sound
    /// and effect play once per touchdown.
    /// </summary>
    private bool m_isOnceLanding = false;
    private bool m_isOnceState = false;
    /// <summary>
    /// Lets the one-unit nudge happen once per continuous horizontal press; re-armed when input
    /// returns to zero.
    /// </summary>
    private bool m_isOnceOnePixelStep = true;
    /// <summary>
    /// Limits slide dust and sound to once per slide; re-armed whenever the slide ends.
    /// </summary>
    private bool m_isOnceDust = true;
    private bool m_isHitFrontWall = false;

    private float m_initialJumpSpeed;
    /// <summary>
    /// External horizontal velocity added to run, slide and jump speeds; it stays until ApplyForce
    /// replaces it.
    /// </summary>
    private float m_force;
    private float m_horizontalInput;
    private float m_verticalInput;
    /// <summary>
    /// Seconds since the slide began, compared with m_slideTime.
    /// </summary>
    private float m_slideTimer;
    private float m_hurtTimer;
    private float m_runSplashTimer;
    /// <summary>
    /// Time into the current horizontal press; UpdateSlideState also reads it to hold x at m_force
    /// during the one-step phase.
    /// </summary>
    private float m_onePixelStepTimer;
    /// <summary>
    /// Elapsed buffer time and the interval timer for each sprite toggle.
    /// </summary>
    private float m_bufferTimer = 0;
    private float m_bufferRateTimer = 0;
    private float m_bubbleTimer = 0;
    /// <summary>
    /// Shared by every timed state. It resets to 0 when a state runs out, but SetPlayerState does
    /// not reset it.
    /// </summary>
    private float m_stateTimer;
    private float m_snowRunSplashTimer;
    private float m_stayWaterfallTimer;
    /// <summary>
    /// Climb animation phase sent to the ClimbSpeed float; it wraps within 0 to 4 in both
    /// directions.
    /// </summary>
    private float m_climbSum = 0;
    private int m_climbAnimSpeed = 15;
    private float m_speedScale = 1;
    /// <summary>
    /// Scale restored to animator speed every frame outside quicksand, and restored to m_speedScale
    /// while running on wet ground.
    /// </summary>
    private float m_lastSpeedScale;
    private float m_onBleedTimer = 0;
    /// <summary>
    /// Seconds spent airborne outside water; reaching 10 unlocks an achievement once until Reset
    /// re-arms it.
    /// </summary>
    private float m_stayInAirTimer;
    private bool m_isOnceUnlockAchievementOfStayInAir = true;

    private float m_transitionMoveSpeed = 15f;
    /// <summary>
    /// Velocity saved when a three-argument MoveTransition starts and given back when that overload
    /// returns to FollowTarget.
    /// </summary>
    private Vector2 m_velocityBeforeTransition = new Vector2 ();
    private float m_lastGravityScale = 1f;
    /// <summary>
    /// Multiplies horizontal input; -1 while Palsy is active swaps left and right for all movement
    /// code.
    /// </summary>
    private float m_blindScale = 1f;
    /// <summary>
    /// Gravity scale used in water in place of the normal 1.
    /// </summary>
    private float m_gravityScaleOfWater = 0.5f;
    private float m_onBleedRate = 0.8f;
    private EnvironmentType m_environment = EnvironmentType.None;
    private CameraMoveType m_currentCameraMoveType = CameraMoveType.FollowTarget;
    /// <summary>
    /// Current timed status; None makes UpdatePlayerState return at once.
    /// </summary>
    private PlayerStateType playerState = PlayerStateType.None;

    private Transform m_cameraTrans;
    private Vector3 TransitionMoveDirection = new Vector3 ();
    /// <summary>
    /// Cached local scale whose x sign sets facing; Initialize and Reset refresh it from the
    /// transform.
    /// </summary>
    private Vector3 m_transformScale = new Vector3 ();
    private Vector2 m_velocity = new Vector2 ();
    /// <summary>
    /// Left end of the ground probe for this frame, chosen in OnUpdate before the ground and
    /// water-top checks.
    /// </summary>
    private Vector2 m_curBottomCheckLeftPos = new Vector2 ();

    /// <summary>
    /// Standing and sliding trigger shapes; the slide box is wider (18 against 12) and half as tall
    /// (12 against 24).
    /// </summary>
    private readonly Vector2 m_bodyTriggerCenter = new Vector2 (0f, 12f);
    private readonly Vector2 m_bodyTriggerSize = new Vector2 (12f, 24f);
    private readonly Vector2 m_slideTriggerCenter = new Vector2 (0f, 6f);
    private readonly Vector2 m_slideTriggerSize = new Vector2 (18f, 12f);
    /// <summary>
    /// Parameter names hashed once, so animator calls use ints instead of string lookups each
    /// frame.
    /// </summary>
    private readonly int m_animatorParameterID_Run = Animator.StringToHash ("Run");
    private readonly int m_animatorParameterID_Jump = Animator.StringToHash ("Jump");
    private readonly int m_animatorParameterID_Slide = Animator.StringToHash ("Slide");
    private readonly int m_animatorParameterID_Climb = Animator.StringToHash ("Climb");
    private readonly int m_animatorParameterID_ClimbTop = Animator.StringToHash ("ClimbTop");
    private readonly int m_animatorParameterID_ClimbSpeed = Animator.StringToHash ("ClimbSpeed");
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash ("Shot");
    private readonly int m_animatorParameterID_Ground = Animator.StringToHash ("Ground");
    private readonly int m_animatorParameterID_Hurt = Animator.StringToHash ("Hurt");
    private readonly int m_animatorParameterID_Win = Animator.StringToHash ("Win");
    private readonly int m_animatorParameterID_Ready = Animator.StringToHash ("Ready");
    private readonly int m_animatorParameterID_Exit = Animator.StringToHash ("Exit");
    private readonly int m_animatorParameterID_Reset = Animator.StringToHash ("Reset");
    private readonly int m_animatorParameterID_Breathe = Animator.StringToHash ("Breathe");
    private readonly int m_animatorParameterID_Die = Animator.StringToHash ("Die");
    private readonly int m_animatorParameterID_OneStep = Animator.StringToHash ("OneStep");
    private readonly int m_animatorParameterID_In = Animator.StringToHash ("In");
    private readonly int m_animatorParameterID_Out = Animator.StringToHash ("Out");
    /// <summary>
    /// Same hash as the Jump parameter; PlayJumpAnimation uses it with Animator.Play to restart the
    /// jump state.
    /// </summary>
    private readonly int m_animatorAnimationID_JumpStand = Animator.StringToHash ("Jump");
    private readonly int m_animatorAnimationID_Stand = Animator.StringToHash ("Stand");
    private readonly int m_animatorAnimationID_Idle = Animator.StringToHash ("Idle");
    /// <summary>
    /// State names tested by IsName to decide whether the player is moving across spikes.
    /// </summary>
    private readonly string m_animatorStateName_Run = "Run";
    private readonly string m_animatorStateName_RunShot = "RunShot";
    private readonly string m_animatorStateName_Slide = "Slide";

    private readonly int m_chargeEffectAnimatorParameterID_Charged = Animator.StringToHash ("Charged");
    private readonly int m_chargeEffectAnimatorParameterID_Water = Animator.StringToHash ("Water");
    private AnimatorStateInfo m_animatorStateInfo;

    /// <summary>
    /// Last ladder-top line cast; its hit point sets the height when climbing off the top.
    /// </summary>
    private RaycastHit2D m_ladderTopRaycastHit;
    /// <summary>
    /// Ladder edges found by the sensors during the last CheckLadderHasDetected call that had
    /// vertical input.
    /// </summary>
    private EdgeCollider2D ladderTopEdge;
    private EdgeCollider2D ladderGrabEdge;
    private EdgeCollider2D ladderDownEdge;
    private PlayerAttribute m_playerAttribute;

    private static Dictionary<string, int> dp;

    private void Awake ()
    {
        // Initialize subscribes to zone events with +=, so each further call would add another set
        // of handlers.
        Initialize ();
    }

    /// <summary>
    /// While touching a Spike-tagged collider in the Run, Slide or RunShot animation, spawns blood
    /// at the feet each time m_onBleedRate seconds of such contact pile up.
    /// </summary>
    private void OnTriggerStay2D (Collider2D other)
    {
        if (other.CompareTag ("Spike"))
        {
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo (0);
            if (m_animatorStateInfo.IsName (m_animatorStateName_Run) || m_animatorStateInfo.IsName (m_animatorStateName_Slide) ||
                m_animatorStateInfo.IsName (m_animatorStateName_RunShot))
            {
                // Time builds up only in those states. At a rate of 0.8 and steps of 1/60 s, blood
                // appears about every 49 calls.
                if (m_onBleedTimer < m_onBleedRate)
                {
                    m_onBleedTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_onBleedTimer = 0;
                    EffectManager.instance.PlayEffect (EffectType.Blood, m_bottomCheckLeftTrans.position, isFaceRight);
                }
            }
        }
    }

    public void OnUpdate ()
    {
        // Status effects run first; Freeze zeroes velocity and returns before any input is read.
        UpdatePlayerState ();
        if (playerState == PlayerStateType.Freeze)
        { return; }

        // Worked out again from the base value every frame, so the boost ends as soon as the 2P
        // axis is zero or below.
        if (isHorizontalInputBy2P)
        { m_jumpSpeed = m_initialJumpSpeed * 1.8f; }
        else
        { m_jumpSpeed = m_initialJumpSpeed; }

        // Palsy mirrors input here through m_blindScale, so every later step sees the swapped
        // direction.
        m_horizontalInput = InputController.horizontalInput * m_blindScale;
        m_verticalInput = InputController.verticalInput;
        PlayChargeEffect (!isOnHurt);
        // Starts from the physics velocity so gravity and collisions carry over; all steps below
        // edit this copy until it is written back.
        m_velocity = m_rigidbody2D.velocity;
        // Mechanism lift stays set only while moving upward.
        isInMechanismForce = m_velocity.y <= 0 ? false : isInMechanismForce;
        // The slide collider sits lower, so the ground probe starts from the slide point to stay
        // under it.
        if (m_isSlide)
        { m_curBottomCheckLeftPos = new Vector2 (m_slideBottomCheckLeftTrans.position.x, m_slideBottomCheckLeftTrans.position.y); }
        else
        { m_curBottomCheckLeftPos = new Vector2 (m_bottomCheckLeftTrans.position.x, m_bottomCheckLeftTrans.position.y); }
        // Must follow the probe choice above; every later step reads these two flags.
        m_isOnGround = CheckOnGroundOrPlatform ();
        m_isWaterTop = CheckOnWaterTop ();
        // Hurt overrides everything else this frame; buffer, landing, jumps and animator updates
        // below are skipped.
        if (isOnHurt && !isDead)
        { UpdateOnHurtState (); return; }
        // Once knockback ends, the buffer runs alongside normal control.
        if (isOnBuffer)
        { UpdateOnBufferState (); }
        // Leaving the ground clears the surface modes; the zone handlers set them again on
        // contact.
        if (!m_isOnGround)
        {
            m_isOnceLanding = true;
            m_isWetMove = false;
            m_isIceMove = false;
            m_isInQuicksand = false;
        }

        // Outside quicksand and magma, drag is cleared and animator speed restored every frame.
        if (!m_isInQuicksand)
        {
            m_rigidbody2D.drag = 0f;
            m_isInQuicksand = false;
            m_animator.speed = m_lastSpeedScale;
        }

        isOnLanding = false;
        // Landing is grounded with zero vertical speed after being airborne. It plays the sound
        // once, re-arms the air jump and clears the airborne timer.
        if (m_isOnceLanding && m_isOnGround && (m_velocity.y == 0f))
        {
            AudioManager.instance.PlaySound (SoundType.CANO_Landing);
            isOnLanding = true;
            m_isOnceLanding = false;
            m_isAirJump = true;
            m_stayInAirTimer = 0;

            // Splash on wet ground, dust on normal ground, nothing in water or rapids.
            if (m_isWetMove)
            { EffectManager.instance.PlayEffect (EffectType.LandingSplashSmall, CheckLandingPositionOnGround ()); }
            else if (!m_isInWater && !m_isInRapid)
            { EffectManager.instance.PlayEffect (EffectType.LandingDustSmall, CheckLandingPositionOnGround ()); }
        }

        // Run control is skipped while climbing, because the ladder code owns velocity then.
        if (!m_isClimb)
        {
            if (m_isOnGround)
            { m_isJump = false; }
            UpdateMovementHorizontal ();
        }

        // Slide logic runs after horizontal movement and may override the x speed it just set.
        if (!m_isInQuicksand)
        { UpdateSlideState (); }

        // Jumping is blocked while sliding or stuck under a low ceiling.
        if (!m_isUnderSlide && !m_isSlide)
        {
            JumpFromGround ();
            JumpFromWaterTop ();
        }

        // A jumping player gets direct air control with no ice or wet inertia, e.g. full right
        // input, scale 1 and no force gives 100.
        if (m_isJump)
        { m_velocity.x = (m_horizontalInput * m_moveSpeed * m_speedScale) + m_force; }

        // A ladder grab is tried only on screen and only when not already climbing.
        if (!m_isClimb && isInScreen)
        { m_isClimb = CheckLadderHasDetected (); }
        if (m_isClimb)
        {
            m_stayInAirTimer = 0;
            // Drops any parent transform and turns off gravity, so UpdateClimbLadder alone sets
            // the vertical speed.
            transform.parent = null;
            m_rigidbody2D.gravityScale = 0f;
            m_velocity = Vector2.zero;
            UpdateClimbLadder ();
            // Shooting on a ladder freezes both motion and the climb animation phase.
            if (m_isShot)
            {
                m_climbSum = 0;
                m_velocity = Vector2.zero;
            }
        }
        else
        {
            m_isLadderTop = false;
            // gravityScale is written every non-climbing frame, so a value set elsewhere lasts
            // only until the next OnUpdate.
            if (m_isInWater)
            { m_rigidbody2D.gravityScale = m_gravityScaleOfWater; }
            else
            { m_rigidbody2D.gravityScale = 1f; }
        }

        // Zero input keeps the current facing.
        if ((m_horizontalInput > 0f) && !m_isFaceRight)
        { FlipHorizontal (); }
        else if ((m_horizontalInput < 0f) && m_isFaceRight)
        { FlipHorizontal (); }


        // Run needs both input and ground contact; input in the air leaves it false.
        if ((m_horizontalInput != 0f) && m_isOnGround)
        { m_animator.SetBool (m_animatorParameterID_Run, true); }
        else
        { m_animator.SetBool (m_animatorParameterID_Run, false); }

        // Jump shows whenever airborne but never while climbing.
        if (!m_isClimb)
        { m_animator.SetBool (m_animatorParameterID_Jump, !m_isOnGround); }
        else
        { m_animator.SetBool (m_animatorParameterID_Jump, false); }
        m_animator.SetBool (m_animatorParameterID_Slide, m_isSlide);
        m_animator.SetBool (m_animatorParameterID_Climb, m_isClimb);
        m_animator.SetBool (m_animatorParameterID_ClimbTop, m_isLadderTop);
        m_animator.SetBool (m_animatorParameterID_Ground, m_isOnGround);
        m_animator.SetFloat (m_animatorParameterID_ClimbSpeed, m_climbSum);

        // Only falling is capped: with jump speed 310 a fall at -400 becomes -310, while upward
        // speed is left as it is.
        m_velocity.y = Mathf.Clamp (m_velocity.y, -m_jumpSpeed, m_velocity.y);
        // The one point where this frame's computed velocity reaches physics.
        m_rigidbody2D.velocity = m_velocity;

        // Ten seconds airborne unlocks the achievement once; being in water keeps the timer at
        // zero.
        if (isOnJump)
        {
            if (m_stayInAirTimer < 10)
            {
                m_stayInAirTimer += GameDataCenter.deltaTime;
                if (m_isInWater)
                { m_stayInAirTimer = 0; }
            }
            else
            {
                if (m_isOnceUnlockAchievementOfStayInAir)
                {
                    m_isOnceUnlockAchievementOfStayInAir = false;
                    AchievementHandler.instance.HandleAchievement_27_KeepStayInTheAir10Seconds ();
                }
            }
        }
    }

    private void UpdatePlayerState ()
    {
        if (playerState == PlayerStateType.None)
        { return; }

        switch (playerState)
        {
            // Freeze pins velocity to zero for m_freezeTimeLength seconds, then deals 3 damage,
            // starts hurt and plays the ice-break effect.
            case PlayerStateType.Freeze:
                if (m_stateTimer < m_freezeTimeLength)
                {
                    m_rigidbody2D.velocity = m_velocity = Vector2.zero;
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0;
                    playerState = PlayerStateType.None;
                    m_playerAttribute.ApplyDamage (3);
                    isOnHurt = true;
                    EffectManager.instance.PlayEffect (EffectType.DestroyIce, centerPosition);
                }
                break;

            // Burn keeps fire damage switched on while the timer runs, then switches it off once
            // when it ends.
            case PlayerStateType.Burn:
                if (m_stateTimer < m_onFireTimeLength)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                    m_playerAttribute.ApplyDamageOnFire (true);
                    
                }
                else
                {
                    m_playerAttribute.ApplyDamageOnFire (false);
                    m_stateTimer = 0;
                    playerState = PlayerStateType.None;
                }
                break;

            // Blind holds speed scale at 0.5 each frame for m_palsyTimeLength seconds, then sets
            // speed, stored speed and animator speed back to 1.
            case PlayerStateType.Blind:
                if (m_isOnceState)
                {
                    m_isOnceState = false;
                    m_animator.speed = m_lastSpeedScale = m_speedScale = 0.85f;
                }
                m_speedScale = 0.5f;
                if (m_stateTimer < m_palsyTimeLength)
                { m_stateTimer += GameDataCenter.deltaTime; }
                else
                {
                    m_isOnceState = false;
                    m_animator.speed = m_lastSpeedScale = m_speedScale = 1f;
                    m_stateTimer = 0;
                    m_speedScale = m_lastSpeedScale;
                    playerState = PlayerStateType.None;
                }
                break;

            // Palsy keeps m_blindScale at -1 for m_blindTimeLength seconds, which mirrors
            // horizontal input in OnUpdate, then restores 1.
            case PlayerStateType.Palsy:
                if (m_stateTimer < m_blindTimeLength)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                    m_blindScale = -1f;
                }
                else
                {
                    m_stateTimer = 0;
                    m_blindScale = 1f;
                    playerState = PlayerStateType.None;
                }
                break;
        }
    }

    /// <summary>
    /// Knockback lasts m_hurtReverTime seconds. It cancels climb, jump, slide and shot, pushes away
    /// from the facing direction and stops any rise. Afterwards it leaves hurt and keeps the slide
    /// only when still under a ceiling on the ground.
    /// </summary>
    private void UpdateOnHurtState ()
    {
        if (isOnceHurt)
        {
            AudioManager.instance.PlaySound (SoundType.CANO_Hurt);
            isOnceHurt = false;
        }

        // The buffer starts with the hurt, but OnUpdate returns before calling
        // UpdateOnBufferState, so buffer time only counts after knockback ends.
        isOnBuffer = true;
        m_isClimb = false;
        m_animator.SetBool (m_animatorParameterID_Climb, false);
        m_animator.SetBool (m_animatorParameterID_Jump, false);
        m_animator.SetBool (m_animatorParameterID_Slide, false);
        m_animator.SetBool (m_animatorParameterID_Shot, false);
        m_rigidbody2D.gravityScale = m_isInWater ? m_gravityScaleOfWater : 1f;

        if (m_hurtTimer < m_hurtReverTime)
        {
            m_animator.SetBool (m_animatorParameterID_Hurt, true);
            m_hurtTimer += GameDataCenter.deltaTime;

            // Facing right gives -m_hurtSpeed, -15 by default; facing left gives +15.
            m_velocity.x = m_isFaceRight ? -m_hurtSpeed : m_hurtSpeed;
            // Falling goes on under gravity, but any upward speed is removed.
            if (m_velocity.y > 0)
            { m_velocity.y = 0; }
        }
        else
        {
            m_animator.SetBool (m_animatorParameterID_Hurt, false);
            m_hurtTimer = 0f;
            isOnHurt = false;
            m_velocity = Vector2.zero;

            // With a ceiling overhead while sliding on the ground, the slide state and its
            // collider are kept; otherwise the slide is dropped.
            if (Physics2D.Linecast (m_topCheckLeftTrans.position, m_topCheckRightTrans.position, RayCastLayerType.Ground_Indicate_Layer) &&
                m_isSlide && m_isOnGround)
            { m_animator.SetBool (m_animatorParameterID_Slide, m_isSlide); }
            else
            {
                m_isSlide = false;
                m_animator.SetBool (m_animatorParameterID_Slide, m_isSlide);
            }

            if ((m_horizontalInput != 0f) && m_isOnGround)
            { m_animator.SetBool (m_animatorParameterID_Run, true); }
        }
        // Written here because OnUpdate returns straight after this call and never reaches its own
        // write.
        m_rigidbody2D.velocity = m_velocity;
    }

    private void UpdateOnBufferState ()
    {
        // Toggles the sprite every 0.05 s of buffer time, so a 2 s buffer gives about 40 toggles.
        if (!isOnHurt)
        {
            if (m_bufferRateTimer < 0.05f)
            { m_bufferRateTimer += GameDataCenter.deltaTime; }
            else
            {
                m_spriteRenderer.enabled = !(m_spriteRenderer.enabled);
                m_bufferRateTimer = 0;
            }
        }

        // When the buffer ends the sprite is forced visible and isOnceHurt re-arms the hurt sound.
        if (m_bufferTimer < m_bufferTime)
        { m_bufferTimer += GameDataCenter.deltaTime; }
        else
        {
            m_bufferRateTimer = 0;
            m_bufferTimer = 0;
            isOnBuffer = false;
            m_spriteRenderer.enabled = true;
            isOnceHurt = true;
        }
    }

    private void UpdateMovementHorizontal ()
    {
        // Each new press first spends m_oneStepTime seconds in a one-step phase. On its first
        // frame the transform moves one unit toward the input, unless a wall is in front or a jump
        // is under way. This method leaves x speed untouched during that phase.
        if (m_horizontalInput != 0)
        {
            if (m_onePixelStepTimer < m_oneStepTime)
            {
                m_onePixelStepTimer += GameDataCenter.deltaTime;
                if (m_isOnceOnePixelStep)
                {
                    m_isOnceOnePixelStep = false;
                    m_animator.SetBool (m_animatorParameterID_OneStep, true);
                    m_isHitFrontWall = Physics2D.Linecast (m_frontWallCheckTopTrans.position, m_frontWallCheckBottomTrans.position, RayCastLayerType.Ground_Indicate_Layer);
                    if (!m_isHitFrontWall && !m_isJump)
                    {
                        if (m_horizontalInput > 0)
                        {
                            transform.Translate (new Vector3 (1f, 0f, 0f));
                        }
                        else if (m_horizontalInput < 0)
                        {
                            transform.Translate (new Vector3 (-1f, 0f, 0f));
                        }
                    }
                }
                return;
            }
            else
            {
                m_animator.SetBool (m_animatorParameterID_OneStep, false);
                // On wet ground the stored speed scale comes back and a run splash spawns every
                // 0.25 s.
                if (m_isWetMove)
                {
                    m_speedScale = m_lastSpeedScale;
                    if (m_runSplashTimer < 0.25f)
                    { m_runSplashTimer += GameDataCenter.deltaTime; }
                    else
                    {
                        m_runSplashTimer = 0;
                        PlayRunSplashEffect ();
                    }
                }

                // Ice speeds up gradually: each call adds input times moveSpeed times dt times
                // 1.35, clamped to plus or minus moveSpeed. At 100 and 1/60 s that is 2.25 per
                // frame, so full speed takes about 45 frames.
                if (m_isIceMove)
                {
                    m_velocity.x += (m_horizontalInput * m_moveSpeed * GameDataCenter.deltaTime * 1.35f);
                    m_velocity.x = Mathf.Clamp (m_velocity.x, -m_moveSpeed, m_moveSpeed);
                }
                else
                { m_velocity.x = (m_horizontalInput * m_moveSpeed * m_speedScale) + m_force; }
            }
        }
        else
        {
            // With no input the one-step phase re-arms and the splash timer resets.
            m_animator.SetBool (m_animatorParameterID_OneStep, false);
            m_isOnceOnePixelStep = true;
            m_onePixelStepTimer = 0;
            m_runSplashTimer = 0;
            // On ice or wet ground the player coasts: speed is multiplied by m_speedScale, which
            // the zone handlers lower, and m_force is added each frame.
            if (m_isIceMove || m_isWetMove)
            {
                m_velocity.x = (m_velocity.x * m_speedScale) + m_force;
                return;
            }
            else if (m_isForceMove)
            {
                // Input is zero here, so this leaves just m_force as the x speed.
                m_velocity.x = (m_horizontalInput * m_moveSpeed * m_speedScale) + m_force;
                return;
            }
            else
            { m_velocity.x = 0f; }
        }
    }

    private void UpdateClimbLadder ()
    {
        // Climbing ends any jump, so OnUpdate stops applying air control.
        m_isJump = false;
        if (m_verticalInput > 0)
        {
            // Climbing up moves the phase 15 per second and wraps above 4; at 1/60 s steps that is
            // 0.25 per frame, wrapping on the 17th. Climbing down runs it backward and wraps below
            // 0 to 4.
            m_climbSum += m_climbAnimSpeed * GameDataCenter.deltaTime;
            if (m_climbSum > 4)
            { m_climbSum = 0; }
        }
        else if (m_verticalInput < 0)
        {
            m_climbSum -= m_climbAnimSpeed * GameDataCenter.deltaTime;
            if (m_climbSum < 0)
            { m_climbSum = 4; }
        }

        // The ladder-top flag follows whether the top-to-bottom check line hits the ladder layer.
        m_ladderTopRaycastHit = Physics2D.Linecast (m_ladderCheckTopTrans.position, m_ladderCheckBottomTrans.position, RayCastLayerType.Player_Ladder_Layer);
        if (m_ladderTopRaycastHit)
        { m_isLadderTop = true; }
        else
        { m_isLadderTop = false; }
        // Climbing up past the top: when both the check line and the centre-to-bottom line hit the
        // ladder layer, the climb ends and the player is set one unit below the hit point.
        if ((m_verticalInput > 0) && m_ladderTopRaycastHit
            && Physics2D.Linecast (m_playerCenterTrans.position, m_ladderCheckBottomTrans.position, RayCastLayerType.Player_Ladder_Layer))
        {
            m_isClimb = m_isLadderTop = m_isJump = m_isSlide = false;
            Vector3 pos = transform.position;
            pos.y = m_ladderTopRaycastHit.point.y - 1f;
            transform.position = pos;
            return;
        }
        else if (m_verticalInput < 0)
        {
            // Climbing down ends on reaching ground. An indicate-layer hit also snaps the player
            // to one unit below the hit, and being grounded with no hit ends the climb too.
            var hit = Physics2D.Linecast (m_playerCenterTrans.position, m_ladderCheckBottomTrans.position, RayCastLayerType.Ground_Layer);
            if (hit)
            {
                if (Physics2D.Linecast (m_playerCenterTrans.position, m_ladderCheckBottomTrans.position, RayCastLayerType.Ground_Indicate_Layer))
                {
                    Vector3 pos = transform.position;
                    pos.y = hit.point.y - 1f;
                    transform.position = pos;
                    m_isClimb = false;
                    return;
                }
                else if (Physics2D.Linecast (m_playerCenterTrans.position + new Vector3 (0f, -3f, 0f), m_ladderCheckTopTrans.position, RayCastLayerType.Ground_Layer))
                {
                    m_isClimb = false;
                    return;
                }
            }
            else if (m_isOnGround)
            {
                m_isClimb = false;
                return;
            }
        }

        // Vertical input climbs at m_climbSpeed unless shooting. With no vertical input, jump plus
        // horizontal input leaps off, jump or slide alone drops off, and otherwise the player
        // holds still.
        if (m_verticalInput != 0)
        {
            if (!m_isShot)
            { m_velocity.y = m_verticalInput * m_climbSpeed; }
        }
        else
        {
            if (InputController.instance.GetKeyDown (InputController.Jump) ||
                InputController.instance.GetKeyDown (InputController.JumpByButton))
            {
                if (m_horizontalInput != 0)
                {
                    // JumpFromLadder checks m_isClimb and the same key press again, both still
                    // true here, so the leap always fires.
                    JumpFromLadder ();
                    m_isAirJump = true;
                    m_isClimb = false;
                    return;
                }
            }
            if (InputController.instance.GetKeyDown (InputController.Jump) ||
                InputController.instance.GetKeyDown (InputController.JumpByButton) ||
                InputController.instance.GetKeyDown (InputController.Slide) ||
                InputController.instance.GetKeyDown (InputController.SlideByButton))
            {
                // Dropping off sets m_isJump so OnUpdate gives air control from this frame on.
                m_isClimb = false;
                m_isAirJump = m_isJump = true;
                return;
            }
            else
            { m_velocity = Vector2.zero; }
        }
    }

    private void UpdateSlideState ()
    {
        float tempSlideSpeed = m_slideSpeed;
        bool isASC = false;
        // Jump with down held counts as a slide command.
        if (InputController.instance.GetKeyDown (InputController.Jump) ||
            InputController.instance.GetKeyDown (InputController.JumpByButton))
        {
            isASC = m_verticalInput < 0 ? true : false;
        }
        // A slide can start only on the ground, outside quicksand and when not already sliding. It
        // swaps in the slide colliders and plays the effect and sound once.
        if (m_isOnGround && !m_isInQuicksand && !m_isSlide)
        {
            if (isASC || InputController.instance.GetKeyDown (InputController.Slide) ||
                InputController.instance.GetKeyDown (InputController.SlideByButton))
            {
                m_isJump = false;
                m_isSlide = true;
                m_slideTimer = 0;

                SwitchSlideCollider (m_isSlide);
                if (m_isOnceDust)
                {
                    PlaySlideEffect ();
                    AudioManager.instance.PlaySound (SoundType.CANO_Slide);
                    m_isOnceDust = false;
                }
            }
        }
        if (m_isSlide)
        {
            // Direction follows facing: facing left at scale 1 with no force gives -200.
            tempSlideSpeed = m_isFaceRight ? Mathf.Abs (tempSlideSpeed) : -Mathf.Abs (tempSlideSpeed);
            m_velocity.x = (tempSlideSpeed * m_speedScale) + m_force;
        }
        // Under a ceiling the slide has no time limit. Velocity is written at once and the method
        // returns, so the timer still grows but the duration check is never reached.
        if (Physics2D.Linecast (m_topCheckLeftTrans.position, m_topCheckRightTrans.position, RayCastLayerType.Ground_Indicate_Layer) &&
            m_isSlide && m_isOnGround)
        {
            m_rigidbody2D.velocity = m_velocity;
            m_isUnderSlide = true;
            m_slideTimer += GameDataCenter.deltaTime;
            return;
        }
        else if (m_isSlide && (m_slideTimer < m_slideTime) && !m_isClimb)
        {
            if (m_isOnGround)
            {
                m_slideTimer += GameDataCenter.deltaTime;
                if (m_slideTimer > 0.03f && m_verticalInput >= 0)
                { JumpFromGround (); }

                if (m_isFaceRight)
                {
                    if (m_horizontalInput < 0)
                    {
                        m_slideTimer = 0f;
                        // Cancelling here leaves the slide colliders on until the final branch
                        // runs on the next call.
                        m_isSlide = false;
                    }
                }
                else
                {
                    if (m_horizontalInput > 0)
                    {
                        m_slideTimer = 0f;
                        m_isSlide = false;
                    }
                }
            }
            else
            {
                // Leaving the ground mid-slide ends it at once and restores the standing
                // colliders.
                m_isSlide = false;
                m_isOnceDust = true;
                m_slideTimer = 0f;
                SwitchSlideCollider (m_isSlide);
            }
        }
        else
        {
            // This branch runs on every frame without a slide, resetting flags and colliders. On
            // normal ground it recomputes x speed, holding it at m_force during the one-step phase
            // so the nudge is the only motion then.
            m_isSlide = m_isUnderSlide = false;
            m_isOnceDust = true;
            m_slideTimer = 0f;
            SwitchSlideCollider (m_isSlide);

            if (!m_isIceMove && !m_isWetMove)
            {
                if (m_onePixelStepTimer < m_oneStepTime)
                { m_velocity.x = 0f + m_force; }
                else
                { m_velocity.x = (m_moveSpeed * m_horizontalInput * m_speedScale) + m_force; }
            }
        }
    }

    /// <summary>
    /// Puts the player on a ladder: x from the edge's first point, y 18 below its second point, and
    /// velocity cleared.
    /// </summary>
    private void ClimbToLadderTop (EdgeCollider2D ladderSpine)
    {
        Vector3 pos = transform.position;
        var lx = ladderSpine.points[0].x;
        var ly = ladderSpine.points[1].y;
        transform.position = new Vector3 (lx, ly - 18f, pos.z);
        m_velocity = Vector2.zero;
    }

    /// <summary>
    /// Lines the player up with the ladder edge's first point on x, keeps the height and clears
    /// velocity.
    /// </summary>
    private void ClimbToLadderSpine (EdgeCollider2D ladderSpine)
    {
        Vector3 pos = transform.position;
        var lx = ladderSpine.points[0].x;
        transform.position = new Vector3 (lx, pos.y, pos.z);
        m_velocity = Vector2.zero;
    }

    /// <summary>
    /// On the ground, a jump press sets the upward speed and lifts the transform one unit. While
    /// rising, releasing jump cuts upward speed to zero, giving a shorter jump, unless a mechanism
    /// force is lifting the player.
    /// </summary>
    private void JumpFromGround ()
    {
        if (m_isOnGround)
        {
            if (InputController.instance.GetKeyDown (InputController.Jump) ||
                InputController.instance.GetKeyDown (InputController.JumpByButton))
            {
                if (m_isWetMove)
                { PlayRunSplashEffect (); }

                m_velocity.y = m_jumpSpeed;
                transform.Translate (new Vector3 (0f, 1f, 0f));
                m_isJump = true;
                return;
            }
        }
        if (!m_isOnGround && (m_velocity.y > 0))
        {
            if (isInMechanismForce)
            { return; }

            if (InputController.instance.GetKeyUp (InputController.Jump) ||
                InputController.instance.GetKeyUp (InputController.JumpByButton))
            {
                m_velocity.y = 0;
                m_isJump = false;
            }
        }
    }

    /// <summary>
    /// Ladder jump: same launch as the ground jump, gated on still climbing.
    /// </summary>
    private void JumpFromLadder ()
    {
        if (m_isClimb)
        {
            if (InputController.instance.GetKeyDown (InputController.Jump) ||
                InputController.instance.GetKeyDown (InputController.JumpByButton))
            {
                m_velocity.y = m_jumpSpeed;
                transform.Translate (new Vector3 (0f, 1f, 0f));
                m_isJump = true;
            }
        }
    }

    /// <summary>
    /// Jumping from water needs both being in water and standing on the water-top layer; it also
    /// restarts the jump animation.
    /// </summary>
    private void JumpFromWaterTop ()
    {
        if (m_isInWater && m_isWaterTop)
        {
            if (InputController.instance.GetKeyDown (InputController.Jump) ||
             InputController.instance.GetKeyDown (InputController.JumpByButton))
            {
                m_velocity.y = m_jumpSpeed;
                transform.Translate (new Vector3 (0f, 1f, 0f));
                m_isJump = true;
                PlayJumpAnimation ();
            }
        }
    }

    private void JumpFromAir ()
    {
        if (!m_isOnGround && m_isAirJump)
        {
            if ((InputController.instance.GetKeyDown (InputController.Jump) ||
            InputController.instance.GetKeyDown (InputController.JumpByButton)))
            {
                m_velocity.y = m_jumpSpeed;
                m_isAirJump = false;
                m_isJump = true;
                EffectManager.instance.PlayEffect (EffectType.RunDust, transform.position);
                PlayJumpAnimation ();
                return;
            }
        }
        if (!m_isOnGround && (m_velocity.y > 0))
        {
            if (isInMechanismForce)
            { return; }

            if (InputController.instance.GetKeyUp (InputController.Jump) ||
                InputController.instance.GetKeyUp (InputController.JumpByButton))
            {
                m_velocity.y = 0;
                m_isJump = false;
            }
        }
    }

    /// <summary>
    /// Flips by negating the cached scale sign, so it relies on m_transformScale matching the
    /// transform's current scale.
    /// </summary>
    private void FlipHorizontal ()
    {
        m_isFaceRight = !m_isFaceRight;
        m_transformScale.x *= -1;
        transform.localScale = m_transformScale;
    }

    private void FlipVertical ()
    {
        m_transformScale.y *= -1;
        transform.localScale = m_transformScale;
    }

    /// <summary>
    /// Swaps the trigger shape, box colliders and bottom edges together, so exactly one collider
    /// set is on after each call.
    /// </summary>
    private void SwitchSlideCollider (bool state)
    {
        if (state)
        {
            m_playerTrigger.size = m_slideTriggerSize;
            m_playerTrigger.center = m_slideTriggerCenter;
            m_bodyCollider.enabled = false;
            m_slideCollider.enabled = true;
            m_bottomBodyEdgeCollider.enabled = false;
            m_bottomSlideEdgeCollider.enabled = true;
        }
        else
        {
            m_playerTrigger.size = m_bodyTriggerSize;
            m_playerTrigger.center = m_bodyTriggerCenter;
            m_bodyCollider.enabled = true;
            m_slideCollider.enabled = false;
            m_bottomBodyEdgeCollider.enabled = true;
            m_bottomSlideEdgeCollider.enabled = false;
        }
    }

    private bool CheckLadderHasDetected ()
    {
        if (m_verticalInput != 0f)
        {
            ladderTopEdge = m_ladderTopTriggerHelper.GetTriggerCollider<EdgeCollider2D> ();
            ladderGrabEdge = m_ladderBodyTriggerHelper.GetTriggerCollider<EdgeCollider2D> ();
            ladderDownEdge = m_ladderBottomTriggerHelper.GetTriggerCollider<EdgeCollider2D> ();

            Vector2 start = new Vector2 (m_bottomCheckLeftTrans.position.x, m_bottomCheckLeftTrans.position.y + 12f);
            Vector2 end = new Vector2 (m_bottomCheckRightTrans.position.x, m_bottomCheckRightTrans.position.y + 12f);
            bool canStandOnLadders = Physics2D.Linecast (start, end, 2048);

            if (m_verticalInput > 0f)
            {
                if ((ladderGrabEdge != null) && canStandOnLadders)
                {
                    ClimbToLadderSpine (ladderGrabEdge);
                    return true;
                }
                else if ((ladderGrabEdge != null) && m_isOnGround)
                {
                    ClimbToLadderSpine (ladderGrabEdge);
                    return true;
                }
                else if ((ladderGrabEdge != null) && (ladderDownEdge != null))
                {
                    ClimbToLadderSpine (ladderGrabEdge);
                    return true;
                }
            }
            else if ((m_verticalInput < 0f) && !m_isSlide)
            {
                // Grounded with footing and both body and bottom edges present: pressing down does
                // not start a climb.
                if ((ladderGrabEdge != null) && (ladderDownEdge != null) && canStandOnLadders && m_isOnGround)
                {
                    return false;
                }
                else if ((ladderGrabEdge != null) && canStandOnLadders)
                {
                    ClimbToLadderSpine (ladderGrabEdge);
                    return true;
                }
                else if ((ladderGrabEdge != null) && (ladderDownEdge != null))
                {
                    ClimbToLadderSpine (ladderGrabEdge);
                    return true;
                }
                else if ((ladderDownEdge != null) && (ladderTopEdge != null) && m_isOnGround)
                {
                    ClimbToLadderTop (ladderDownEdge);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Grounded when the probe line hits either the indicate layer or the map-platform layer.
    /// </summary>
    private bool CheckOnGroundOrPlatform ()
    {
        if (Physics2D.Linecast (m_curBottomCheckLeftPos, m_bottomCheckRightTrans.position, RayCastLayerType.Ground_Indicate_Layer)
            || Physics2D.Linecast (m_curBottomCheckLeftPos, m_bottomCheckRightTrans.position, RayCastLayerType.Ground_MapPlatform_Layer))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same probe line against the water-top layer; JumpFromWaterTop needs this.
    /// </summary>
    private bool CheckOnWaterTop ()
    {
        if (Physics2D.Linecast (m_curBottomCheckLeftPos, m_bottomCheckRightTrans.position, RayCastLayerType.Ground_MapWaterTopIndicate_Layer))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Casts 16 units down from the centre. It returns one unit below the hit, or 17 below the
    /// centre if nothing is hit, so effects sit near ground level either way.
    /// </summary>
    public Vector2 CheckLandingPositionOnGround ()
    {
        Vector2 start = new Vector2 (centerPosition.x, centerPosition.y - 16);
        var hit = Physics2D.Linecast (centerPosition, start, RayCastLayerType.Ground_Indicate_Layer);
        if (hit)
        {
            return new Vector2 (hit.point.x, hit.point.y - 1f);
        }
        return new Vector2 (centerPosition.x, centerPosition.y - 17f);
    }

    /// <summary>
    /// Sets the x scale to exactly 1 or -1, dropping any other size it had.
    /// </summary>
    public void LookToFaceRight (bool faceright)
    {
        m_isFaceRight = faceright;
        m_transformScale.x = m_isFaceRight ? 1f : -1f;
        transform.localScale = m_transformScale;
    }

    /// <summary>
    /// Ends the buffer at once with the same steps as normal expiry.
    /// </summary>
    public void ResetBufferState ()
    {
        m_bufferRateTimer = 0;
        m_bufferTimer = 0;
        isOnBuffer = false;
        m_spriteRenderer.enabled = true;
        isOnceHurt = true;
    }

    /// <summary>
    /// Stops physics, turns off the trigger, hides the charge glow and fires Die. With showFX the
    /// sprite stays shown and the death effects run 1.5 s later; without it the sprite hides at
    /// once.
    /// </summary>
    public void DestroyPlayer (bool showFX)
    {
        m_rigidbody2D.gravityScale = 0f;
        m_rigidbody2D.velocity = m_velocity = Vector2.zero;
        transform.parent = null;
        m_playerTrigger.enabled = false;
        PlayChargeEffect (false);
        m_animator.SetTrigger (m_animatorParameterID_Die);
        m_spriteRenderer.enabled = showFX;
        if (showFX)
        { StartCoroutine (DieEffectCoroutine ()); }
    }

    /// <summary>
    /// The force stays until replaced, e.g. the storm zone sets -40 each stay call and its exit
    /// sets 0.
    /// </summary>
    public void ApplyForce (float force, bool isforceMove)
    {
        m_force = force;
        m_isForceMove = isforceMove;
    }

    /// <summary>
    /// Sets both the body and the cached copy, so zone handlers that run before the next OnUpdate
    /// read the same value.
    /// </summary>
    public void SetVelocity (float x, float y)
    {
        m_rigidbody2D.velocity = m_velocity = new Vector2 (x, y);
    }

    public void SetVelocity (Vector2 velocity)
    {
        m_velocity = velocity;
        m_rigidbody2D.velocity = velocity;
    }

    /// <summary>
    /// Slows both axes to 35%, e.g. (100, -50) becomes (35, -17.5), then plays the breathe pose and
    /// bubble effect.
    /// </summary>
    public void GetAirBubble ()
    {
        m_velocity.x *= 0.35f;
        m_velocity.y *= 0.35f;
        m_rigidbody2D.velocity = m_velocity;
        m_animator.SetTrigger (m_animatorParameterID_Breathe);
        PlayBubbleEffect (centerPosition);
    }

    /// <summary>
    /// Fires the matching animator trigger; any other string does nothing.
    /// </summary>
    public void SetAnimatorPose (string pose)
    {
        switch (pose)
        {
            case "Win":
                m_animator.SetTrigger (m_animatorParameterID_Win);
                break;

            case "Ready":
                m_animator.SetTrigger (m_animatorParameterID_Ready);
                break;

            case "Exit":
                m_animator.SetTrigger (m_animatorParameterID_Exit);
                break;

            case "Reset":
                m_animator.SetTrigger (m_animatorParameterID_Reset);
                break;

            case "In":
                m_animator.SetTrigger (m_animatorParameterID_In);
                break;

            case "Out":
                m_animator.SetTrigger (m_animatorParameterID_Out);
                break;
        }
    }

    /// <summary>
    /// Also freezes ladder movement in UpdateClimbLadder and OnUpdate while true.
    /// </summary>
    public void SetAnimatorShot (bool shot)
    {
        m_animator.SetBool (m_animatorParameterID_Shot, shot);
        m_isShot = shot;
    }

    public void ShowPlayer (bool isShow)
    {
        m_spriteRenderer.enabled = isShow;
    }

    /// <summary>
    /// Replaces any running state without resetting m_stateTimer, so the new state starts from
    /// whatever time the old one left.
    /// </summary>
    public void SetPlayerState (PlayerStateType statetype)
    {
        playerState = statetype;
    }

    /// <summary>
    /// Restarts the Jump state from time 0 on layer 0.
    /// </summary>
    public void PlayJumpAnimation ()
    {
        m_animator.Play (m_animatorAnimationID_JumpStand, 0, 0f);
    }

    public void PlayStandAnimation ()
    {
        m_animator.Play (m_animatorAnimationID_Stand, 0, 0f);
    }

    /// <summary>
    /// Sets the Idle hash as an animator bool.
    /// </summary>
    public void PlayIdleAnimation (bool isTrue)
    {
        m_animator.SetBool (m_animatorAnimationID_Idle, isTrue);
    }

    /// <summary>
    /// Checks only animator layer 0.
    /// </summary>
    public bool GetCurrentAnimatorStateInfo (string stateName)
    {
        m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo (0);
        return m_animatorStateInfo.IsName (stateName);
    }

    private void PlaySlideEffect ()
    {
        switch (m_environment)
        {
            case EnvironmentType.Water:
                EffectManager.instance.PlayEffect (EffectType.SlideBubble, m_slideDustTrans.position, isFaceRight);
                break;
            case EnvironmentType.Wetland:
                EffectManager.instance.PlayEffect (EffectType.SlideSplash, m_slideDustTrans.position, isFaceRight);
                break;
            default:
                // No slide dust in rapids on normal ground.
                if (!m_isInRapid)
                {
                    EffectManager.instance.PlayEffect (EffectType.SlideDust, m_slideDustTrans.position, isFaceRight);
                }
                break;
        }
    }

    private void PlayWaterSplashEffect (Vector2 position)
    {
        AudioManager.instance.PlaySound (SoundType.SCENE_Splash);
        EffectManager.instance.PlayEffect (EffectType.WaterSplash, position);
    }

    /// <summary>
    /// Sand splash used when leaving quicksand upward.
    /// </summary>
    private void PlaySandSplashEffect (Vector2 position)
    {
        EffectManager.instance.PlayEffect (EffectType.SandSplash, position);
    }

    private void PlayMagmaSplashEffect (Vector2 position)
    {
        EffectManager.instance.PlayEffect (EffectType.MagmaSplash, position);
    }

    private void PlaySnowSplashEffect (Vector2 position)
    {
        EffectManager.instance.PlayEffect (EffectType.SnowSplash, position);
    }

    /// <summary>
    /// Bubble at the player centre, spawned every 2.5 s underwater by StayWaterTrigger.
    /// </summary>
    private void PlayBubbleEffect ()
    {
        EffectManager.instance.PlayEffect (EffectType.Bubble, m_playerCenterTrans.position);
    }

    /// <summary>
    /// Used for an air bubble pickup; spawns both a bubble and its disappear effect at the same
    /// point.
    /// </summary>
    private void PlayBubbleEffect (Vector2 pos)
    {
        EffectManager.instance.PlayEffect (EffectType.Bubble, pos);
        EffectManager.instance.PlayEffect (EffectType.DisappearBubble, pos);
    }

    /// <summary>
    /// Spawns two units above the left foot point.
    /// </summary>
    private void PlayRunSplashEffect ()
    {
        EffectManager.instance.PlayEffect (EffectType.RunSplash, new Vector2 (m_bottomCheckLeftTrans.position.x, m_bottomCheckLeftTrans.position.y + 2f));
    }

    /// <summary>
    /// The glow shows only when show is true and the weapon charge state is not Hide. The Charged
    /// bool is true only at Charged, and the water variant follows isInWater. OnUpdate passes
    /// !isOnHurt, so the glow hides during knockback.
    /// </summary>
    private void PlayChargeEffect (bool show)
    {
        if (show)
        {
            if (PlayerWeaponController.chargeState != WeaponChargeState.Hide)
            {
                m_chargeEffectSpriteRenderer.enabled = true;
                m_chargeEffectAnimator.SetBool (m_chargeEffectAnimatorParameterID_Water, isInWater);
                if (PlayerWeaponController.chargeState != WeaponChargeState.Charged)
                { m_chargeEffectAnimator.SetBool (m_chargeEffectAnimatorParameterID_Charged, false); }
                else
                { m_chargeEffectAnimator.SetBool (m_chargeEffectAnimatorParameterID_Charged, true); }
            }
            else
            {
                m_chargeEffectSpriteRenderer.enabled = false;
            }
        }
        else
        {
            m_chargeEffectSpriteRenderer.enabled = false;
        }
    }

    private void PlayDieEffect ()
    {
        // Water death adds bubble and large burst effects; offsets of 8, 16 and 32 place them
        // above the centre.
        if (isInWater)
        {
            EffectManager.instance.PlayEffect (EffectType.DestroyBubble, new Vector2 (centerPosition.x, centerPosition.y + 16f));
            EffectManager.instance.PlayEffect (EffectType.DestroyStandHuge, new Vector2 (centerPosition.x, centerPosition.y + 8f));
            EffectManager.instance.PlayEffect (EffectType.Die, centerPosition);
            EffectManager.instance.PlayEffect (EffectType.DieDust, new Vector2 (centerPosition.x, centerPosition.y + 32f));
        }
        else
        {
            EffectManager.instance.PlayEffect (EffectType.DieGlowRing, centerPosition);
            EffectManager.instance.PlayEffect (EffectType.Die, centerPosition);
            EffectManager.instance.PlayEffect (EffectType.DieDust, new Vector2 (centerPosition.x, centerPosition.y + 32f));
        }
    }

    /// <summary>
    /// Reached through animator event A, as wired in Initialize; picks splash, bubble or dust by
    /// the current surface.
    /// </summary>
    private void PlayBigLandingEffect ()
    {
        if (m_isWetMove)
        { EffectManager.instance.PlayEffect (EffectType.LandingSplash, transform.position); }
        else if (m_isInWater)
        { EffectManager.instance.PlayEffect (EffectType.LandingBubble, transform.position); }
        else
        { EffectManager.instance.PlayEffect (EffectType.LandingDust, transform.position); }
    }

    /// <summary>
    /// Reached through animator event B; splash on wet ground, dust elsewhere.
    /// </summary>
    private void PlaySmallLandingEffect ()
    {
        if (m_isWetMove)
        { EffectManager.instance.PlayEffect (EffectType.LandingSplashSmall, transform.position); }
        else
        { EffectManager.instance.PlayEffect (EffectType.LandingDustSmall, transform.position); }
    }

    /// <summary>
    /// Hides the sprite for 0.025 s as a damage blink.
    /// </summary>
    private void PlayWaterDamageOnHurtSplash ()
    {
        StartCoroutine (WaterDamageOnHurtSplashEffectCoroutine ());
    }

    /// <summary>
    /// Only MoveTransition does per-frame work here, so the owner must call this each frame during
    /// that transition.
    /// </summary>
    public void UpdateCameraMovement ()
    {
        switch (m_currentCameraMoveType)
        {
            case CameraMoveType.MoveTransition:
                UpdateMoveTransition ();
                break;

            case CameraMoveType.JumpTransition:

                break;

            case CameraMoveType.FollowTarget:

                break;
        }
    }

    /// <summary>
    /// Sleeps or wakes the body and sets isEnable; unlike the three-argument version it leaves
    /// gravity, speed and saved velocity alone.
    /// </summary>
    public void SetCurrentCameraMoveType (CameraMoveType type, Vector3 moveDir)
    {
        m_currentCameraMoveType = type;
        switch (m_currentCameraMoveType)
        {
            case CameraMoveType.MoveTransition:
                isEnable = false;
                m_rigidbody2D.Sleep ();
                TransitionMoveDirection = moveDir;
                break;
            case CameraMoveType.JumpTransition:
                isEnable = false;
                m_rigidbody2D.Sleep ();
                break;
            case CameraMoveType.FollowTarget:
                isEnable = true;
                m_rigidbody2D.WakeUp ();
                break;
        }
    }

    /// <summary>
    /// MoveTransition saves velocity, sets the speed and turns off gravity. FollowTarget gives back
    /// the saved velocity with water-aware gravity, 0.5 in water or 1 outside.
    /// </summary>
    public void SetCurrentCameraMoveType (CameraMoveType type, Vector3 moveDir, float moveSpeed)
    {
        m_currentCameraMoveType = type;
        switch (m_currentCameraMoveType)
        {
            case CameraMoveType.MoveTransition:
                m_transitionMoveSpeed = moveSpeed;
                m_velocityBeforeTransition = m_rigidbody2D.velocity;
                isEnable = false;
                m_rigidbody2D.Sleep ();
                m_rigidbody2D.gravityScale = 0;
                TransitionMoveDirection = moveDir;
                break;

            case CameraMoveType.JumpTransition:
                isEnable = false;
                m_rigidbody2D.gravityScale = 0;
                m_rigidbody2D.Sleep ();
                break;

            case CameraMoveType.FollowTarget:
                m_rigidbody2D.velocity = m_velocityBeforeTransition;
                m_rigidbody2D.gravityScale = m_isInWater ? 0.5f : 1f;
                isEnable = true;
                m_rigidbody2D.WakeUp ();
                break;
        }
    }

    private void UpdateMoveTransition ()
    {
        // Moves the transform directly along the direction and keeps the body asleep so physics
        // does not fight the motion.
        transform.Translate (TransitionMoveDirection * m_transitionMoveSpeed * GameDataCenter.deltaTime);
        m_rigidbody2D.Sleep ();

        // A climbing player keeps cycling the climb phase during the transition, wrapping above 4
        // as in UpdateClimbLadder.
        if (m_isClimb)
        {
            m_climbSum += m_climbAnimSpeed * GameDataCenter.deltaTime;
            if (m_climbSum > 4)
            { m_climbSum = 0; }
            m_animator.SetFloat (m_animatorParameterID_ClimbSpeed, m_climbSum);
        }
    }

    public void Initialize ()
    {
        if (m_waterEventTrigger != null)
        {
            m_waterEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterWaterTrigger);
            m_waterEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StayWaterTrigger);
            m_waterEventTrigger.OnTriggerExit2DEvent += new EventTrigger2D.OnTriggerHandler2D (ExitWaterTrigger);
        }
        if (m_stormEventTrigger != null)
        {
            m_stormEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterStormTrigger);
            m_stormEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StayStormTrigger);
            m_stormEventTrigger.OnTriggerExit2DEvent += new EventTrigger2D.OnTriggerHandler2D (ExitStormTrigger);
        }
        if (m_snowEventTrigger != null)
        {
            m_snowEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterSnowTrigger);
            m_snowEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StaySnowTrigger);
            m_snowEventTrigger.OnTriggerExit2DEvent += new EventTrigger2D.OnTriggerHandler2D (ExitSnowTrigger);
        }
        if (m_iceEventTrigger != null)
        {
            m_iceEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterIceTrigger);
            m_iceEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StayIceTrigger);
            m_iceEventTrigger.OnTriggerExit2DEvent += new EventTrigger2D.OnTriggerHandler2D (ExitIceTrigger);
        }
        if (m_quicksandEventTrigger != null)
        {
            m_quicksandEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterQuicksandTrigger);
            m_quicksandEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StayQuicksandTrigger);
            m_quicksandEventTrigger.OnTriggerExit2DEvent += new EventTrigger2D.OnTriggerHandler2D (ExitQuicksandTrigger);
        }
        if (m_waterfallEventTrigger != null)
        {
            m_waterfallEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterWaterfallTrigger);
            m_waterfallEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StayWaterfallTrigger);
        }
        if (m_tornadoEventTrigger != null)
        {
            m_tornadoEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterTornadoTrigger);
            m_tornadoEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StayTornadoTrigger);
            m_tornadoEventTrigger.OnTriggerExit2DEvent += new EventTrigger2D.OnTriggerHandler2D (ExitTornadoTrigger);
        }
        if (m_airflowEventTrigger != null)
        {
            m_airflowEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterAirflowTrigger);
            m_airflowEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StayAirflowTrigger);
            m_airflowEventTrigger.OnTriggerExit2DEvent += new EventTrigger2D.OnTriggerHandler2D (ExitAirflowTrigger);
        }
        if (m_wetEventTrigger != null)
        {
            m_wetEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterWetTrigger);
            m_wetEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StayWetTrigger);
            m_wetEventTrigger.OnTriggerExit2DEvent += new EventTrigger2D.OnTriggerHandler2D (ExitWetTrigger);
        }
        if (m_magmaEventTrigger != null)
        {
            m_magmaEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterMagmaTrigger);
            m_magmaEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StayMagmaTrigger);
            m_magmaEventTrigger.OnTriggerExit2DEvent += new EventTrigger2D.OnTriggerHandler2D (ExitMagmaTrigger);
        }
        if (m_rapidEventTrigger != null)
        {
            m_rapidEventTrigger.OnTriggerEnter2DEvent += new EventTrigger2D.OnTriggerHandler2D (EnterRapidTrigger);
            m_rapidEventTrigger.OnTriggerStay2DEvent += new EventTrigger2D.OnTriggerHandler2D (StayRapidTrigger);
            m_rapidEventTrigger.OnTriggerExit2DEvent += new EventTrigger2D.OnTriggerHandler2D (ExitRapidTrigger);
        }
        // Both replace inspector values with components found on this object.
        m_playerTrigger = GetComponent<BoxCollider2D> ();
        m_playerAttribute = GetComponent<PlayerAttribute> ();

        // Needs a camera tagged MainCamera to exist when this runs, or Camera.main is null.
        m_cameraTrans = Camera.main.transform;
        m_stateTimer = 0;
        // Stores the inspector jump speed as the base for the per-frame 2P boost.
        m_initialJumpSpeed = m_jumpSpeed;
        ShowPlayer (false);
        m_transformScale = transform.localScale;
        m_velocity = Vector2.zero;
        isOnceHurt = m_isOnceOnePixelStep = true;
        m_isSuperTayalman = GameDataCenter.isSuperTayalmanMode;
        isInMechanismForce = false;
        collider2D.isTrigger = true;
        m_bodyCollider.enabled = true;
        m_slideCollider.enabled = false;
        m_currentCameraMoveType = CameraMoveType.FollowTarget;
        // Stores the starting gravity so the water and airflow exits have a value to restore.
        m_lastGravityScale = m_rigidbody2D.gravityScale;
        m_lastSpeedScale = m_speedScale;
        m_environment = EnvironmentType.None;
        playerState = PlayerStateType.None;

        // Routes the animator handler's two events to the landing effects; like the zone events,
        // += adds more handlers on repeat calls.
        m_animatorHandler.EventMethodA += PlayBigLandingEffect;
        m_animatorHandler.EventMethodB += PlaySmallLandingEffect;

    }

    /// <summary>
    /// Returns the player to a neutral standing state: clears flags, input, force, timers, status
    /// and the airborne achievement latch, and hides the sprite. m_isInWater is kept, so gravity
    /// matches the zone the player is in.
    /// </summary>
    public void Reset ()
    {
        m_transformScale = transform.localScale;
        m_rigidbody2D.WakeUp ();
        m_rigidbody2D.velocity = m_velocity = Vector2.zero;
        m_isOnceOnePixelStep = isOnceHurt = true;
        isOnHurt = isOnBuffer = m_isSlide = m_isClimb = m_isShot = m_isJump = false;
        m_spriteRenderer.enabled = false;
        isInMechanismForce = false;
        m_playerTrigger.enabled = true;
        m_bodyCollider.enabled = true;
        m_slideCollider.enabled = false;
        m_lastSpeedScale = m_speedScale = 1f;
        m_horizontalInput = m_verticalInput = 0f;
        m_force = 0f;
        m_stateTimer = 0;
        m_isAirJump = true;
        m_isOnceLanding = false;
        StopAllAniamtion ();
        m_currentCameraMoveType = CameraMoveType.FollowTarget;
        m_environment = EnvironmentType.None;
        playerState = PlayerStateType.None;
        m_isOnceUnlockAchievementOfStayInAir = true;
        if (m_isInWater)
        { m_rigidbody2D.gravityScale = 0.5f; }
        else
        { m_rigidbody2D.gravityScale = 1f; }
    }

    /// <summary>
    /// Ends hurt and buffer at once and shows the sprite.
    /// </summary>
    public void RebindBuffer ()
    {
        isOnHurt = false;
        isOnceHurt = true;
        isOnBuffer = false;
        m_spriteRenderer.enabled = true;
    }

    /// <summary>
    /// Zeroes velocity, clears motion flags and input, and sets the animator bools to a grounded
    /// stance with no other action.
    /// </summary>
    public void StopAllAniamtion ()
    {
        m_rigidbody2D.velocity = m_velocity = Vector2.zero;
        m_isSlide = m_isClimb = m_isShot = m_isJump = false;
        m_horizontalInput = m_verticalInput = 0f;
        m_animator.SetBool (m_animatorParameterID_Ground, true);
        m_animator.SetBool (m_animatorParameterID_Climb, false);
        m_animator.SetBool (m_animatorParameterID_Jump, false);
        m_animator.SetBool (m_animatorParameterID_Slide, false);
        m_animator.SetBool (m_animatorParameterID_Run, false);
        m_animator.SetBool (m_animatorParameterID_Shot, false);
        m_animator.SetBool (m_animatorParameterID_Hurt, false);
    }

    /// <summary>
    /// Entering water cuts velocity to 25%, sets speed scale to 0.9, saves gravity and applies
    /// water gravity. The splash sits where the check line meets layer mask 16, or at the origin
    /// when the cast misses.
    /// </summary>
    private void EnterWaterTrigger (Collider2D col)
    {
        m_isInWater = true;
        m_environment = EnvironmentType.Water;
        m_bubbleTimer = 0;
        m_velocity.x *= 0.25f;
        m_velocity.y *= 0.25f;
        m_lastSpeedScale = m_speedScale = 0.9f;
        m_lastGravityScale = m_rigidbody2D.gravityScale;
        m_rigidbody2D.gravityScale = m_gravityScaleOfWater;
        m_rigidbody2D.velocity = m_velocity;
        if (isEnable)
        {
            Vector2 point = Vector2.zero;
            Vector2 start = m_ladderCheckTopTrans.position;
            Vector2 end = m_ladderCheckBottomTrans.position;
            var hit = Physics2D.Linecast (start, end, 16);
            if (hit)
            {
                point = new Vector2 (m_playerCenterTrans.position.x, hit.point.y);
            }
            EffectManager.instance.PlayEffect (EffectType.WaterSplash, point);
            EffectManager.instance.PlayEffect (EffectType.LandingSplash, point);
            AudioManager.instance.PlaySound (SoundType.SCENE_Splash);
        }
    }

    /// <summary>
    /// Each stay call sets animator speed from m_speedScale and keeps water damage on. When the
    /// attribute reports water damage and the player is not hurt, buffered or dead, the sprite
    /// blinks; a bubble spawns every 2.5 s.
    /// </summary>
    private void StayWaterTrigger (Collider2D col)
    {
        if (isEnable)
        {
            m_animator.speed = m_speedScale;
            m_playerAttribute.ApplyDamageInWater (true);

            if (m_playerAttribute.isOnceWaterDamage && !isOnHurt && !isOnBuffer && !isDead)
            {
                PlayWaterDamageOnHurtSplash ();
                EffectManager.instance.PlayEffect (EffectType.DisappearBubble, centerPosition);
            }

            if (m_bubbleTimer < 2.5f)
            { m_bubbleTimer += GameDataCenter.deltaTime; }
            else
            {
                m_bubbleTimer = 0;
                PlayBubbleEffect ();
            }
        }
    }

    /// <summary>
    /// Leaving water restores the gravity saved on entry and sets all speeds to 1. An upward exit
    /// faster than half the jump speed (155 by default) is set to 0.8 of it, 248 by default.
    /// </summary>
    private void ExitWaterTrigger (Collider2D col)
    {
        m_isInWater = false;
        m_environment = EnvironmentType.None;
        m_playerAttribute.ApplyDamageInWater (false);
        m_animator.speed = m_lastSpeedScale = m_speedScale = 1f;
        m_rigidbody2D.gravityScale = m_lastGravityScale;
        m_bubbleTimer = 0;
        if (isEnable)
        {
            Vector2 point = Vector2.zero;
            Vector2 start = m_ladderCheckTopTrans.position;
            Vector2 end = m_ladderCheckBottomTrans.position;
            var hit = Physics2D.Linecast (start, end, 16);
            if (hit)
            {
                point = new Vector2 (m_playerCenterTrans.position.x, hit.point.y);
            }
            AudioManager.instance.PlaySound (SoundType.SCENE_Splash);
            EffectManager.instance.PlayEffect (EffectType.WaterSplash, point);
            if (m_velocity.y > m_jumpSpeed * 0.5f)
            {
                m_velocity.y = m_jumpSpeed * 0.8f;
                m_rigidbody2D.velocity = m_velocity;
            }
        }
    }

    private void EnterIceTrigger (Collider2D col)
    {
        m_isIceMove = true;
    }

    /// <summary>
    /// With input, speed scale is held at 1. Without input it drops 0.1 per second and snaps to 0
    /// below 0.5, so coasting ends after about 5 s; sliding forces it back to 1.
    /// </summary>
    private void StayIceTrigger (Collider2D col)
    {
        m_isIceMove = true;
        if (m_isIceMove)
        {
            if (m_horizontalInput != 0f)
            { m_speedScale = 1f; }
            else
            { m_speedScale -= 0.1f * GameDataCenter.deltaTime; }
            m_speedScale = m_isSlide ? 1f : m_speedScale;
            m_speedScale = m_speedScale < 0.5f ? 0f : m_speedScale;
        }
    }

    private void ExitIceTrigger (Collider2D col)
    {
        m_isIceMove = false;
        m_speedScale = 1;
    }

    /// <summary>
    /// Snow slows the player to 0.7 and spawns a splash 8 units below the transform on entry.
    /// </summary>
    private void EnterSnowTrigger (Collider2D col)
    {
        m_lastSpeedScale = m_speedScale = 0.7f;
        m_snowRunSplashTimer = 0.5f;
        EffectManager.instance.PlayEffect (EffectType.SnowRunSplash, new Vector2 (transform.position.x, transform.position.y - 8));
    }

    /// <summary>
    /// While moving, a splash spawns every 0.15 s. Standing still sets the timer to 0.5, so the
    /// first move splashes at once.
    /// </summary>
    private void StaySnowTrigger (Collider2D col)
    {
        m_speedScale = 0.7f;
        if (velocity.x != 0f)
        {
            if (m_snowRunSplashTimer < 0.15f)
            { m_snowRunSplashTimer += GameDataCenter.deltaTime; }
            else
            {
                m_snowRunSplashTimer = 0;
                EffectManager.instance.PlayEffect (EffectType.SnowRunSplash, centerPosition);
            }
        }
        else
        { m_snowRunSplashTimer = 0.5f; }
    }

    /// <summary>
    /// Leaving snow restores speed, and an upward exit spawns a snow splash.
    /// </summary>
    private void ExitSnowTrigger (Collider2D col)
    {
        m_lastSpeedScale = m_speedScale = 1f;
        if (m_velocity.y > 0f)
        { EffectManager.instance.PlayEffect (EffectType.SnowSplash, new Vector2 (transform.position.x, transform.position.y - 8)); }
    }

    private void EnterStormTrigger (Collider2D col)
    {
    }

    /// <summary>
    /// Storm pushes toward negative x at 40 per second while enabled; force-move mode keeps the
    /// push even with no input.
    /// </summary>
    private void StayStormTrigger (Collider2D col)
    {
        if (isEnable)
        {
            ApplyForce (-40, true);
        }
    }

    private void ExitStormTrigger (Collider2D col)
    {
        ApplyForce (0, false);
    }

    /// <summary>
    /// Shares m_isInQuicksand with magma; the flag blocks slides and stops OnUpdate clearing drag.
    /// </summary>
    private void EnterQuicksandTrigger (Collider2D col)
    {
        m_isSlide = false;
        m_isInQuicksand = true;
        m_animator.speed = 0.75f;
    }

    /// <summary>
    /// Drag is 100, drops to 1 while jump is held so the player can climb out, and returns to 100
    /// whenever sinking.
    /// </summary>
    private void StayQuicksandTrigger (Collider2D col)
    {
        m_rigidbody2D.drag = 100f;
        if (InputController.instance.GetKey (InputController.Jump) || InputController.instance.GetKey (InputController.JumpByButton))
        {
            m_rigidbody2D.drag = 1f;
        }
        if (m_rigidbody2D.velocity.y < 0f)
        {
            m_rigidbody2D.drag = 100f;
        }
    }

    private void ExitQuicksandTrigger (Collider2D col)
    {
        m_rigidbody2D.drag = 0f;
        m_animator.speed = 1f;
        m_isInQuicksand = false;

        if (m_rigidbody2D.velocity.y > 0f)
        {
            m_velocity.y = m_jumpSpeed * 0.75f;
            m_rigidbody2D.velocity = m_velocity;

            Vector2 point = Vector2.zero;
            Vector2 start = m_ladderCheckTopTrans.position;
            Vector2 end = new Vector2 (m_ladderCheckBottomTrans.position.x, m_ladderCheckBottomTrans.position.y - 64);
            var hit = Physics2D.Linecast (start, end, RayCastLayerType.Ground_Indicate_Layer);
            if (hit)
            {
                point = new Vector2 (m_playerCenterTrans.position.x, hit.point.y);
                PlaySandSplashEffect (point);
            }
        }
    }

    private void EnterWaterfallTrigger (Collider2D col)
    {
        // Restarts the delay before the waterfall starts pushing down.
        m_stayWaterfallTimer = 0;
    }

    /// <summary>
    /// After 0.15 s, each call pushes vertical speed down by the jump speed and clamps it, so it
    /// sits at -m_jumpSpeed.
    /// </summary>
    private void StayWaterfallTrigger (Collider2D col)
    {
        if (isEnable)
        {
            if (m_stayWaterfallTimer < 0.15f)
            { m_stayWaterfallTimer += GameDataCenter.deltaTime; }
            else
            {
                m_velocity.y -= m_jumpSpeed;
                m_velocity.y = m_velocity.y < -m_jumpSpeed ? -m_jumpSpeed : m_velocity.y;
                m_rigidbody2D.velocity = m_velocity;
            }
        }
    }

    private void ExitWaterfallTrigger (Collider2D col)
    {
        m_stayWaterfallTimer = 0;
    }

    private void EnterTornadoTrigger (Collider2D col)
    {
        // Plays the rising sound unless the player is under a slide ceiling or dead.
        if (!m_isUnderSlide && !isDead)
        { AudioManager.instance.PlaySound (SoundType.CANO_TornadoRising); }
    }

    /// <summary>
    /// Lifts the player: adds jumpSpeed times dt times 1.55 when falling faster than 64, else 1.15,
    /// clamped to plus or minus the jump speed. At 310 and 1/60 s that is about 8.0 or 5.9 per
    /// frame.
    /// </summary>
    private void StayTornadoTrigger (Collider2D col)
    {
        if (!m_isUnderSlide && !isDead)
        {
            isInMechanismForce = true;
            if (m_velocity.y < -64)
            {

                m_velocity.y += (m_jumpSpeed * GameDataCenter.deltaTime * 1.55f);
            }
            else
            {
                m_velocity.y += (m_jumpSpeed * GameDataCenter.deltaTime * 1.15f);
            }
            m_velocity.y = Mathf.Clamp (m_velocity.y, -m_jumpSpeed, m_jumpSpeed);
            m_rigidbody2D.velocity = m_velocity;
        }
    }

    private void ExitTornadoTrigger (Collider2D col)
    {
    }

    /// <summary>
    /// Saves the current gravity and turns it off so the stay handler alone sets the lift.
    /// </summary>
    private void EnterAirflowTrigger (Collider2D col)
    {
        isInMechanismForce = true;
        m_lastGravityScale = m_rigidbody2D.gravityScale;
        m_rigidbody2D.gravityScale = 0;
    }

    /// <summary>
    /// Holds a steady upward speed of 50 unless dead or climbing.
    /// </summary>
    private void StayAirflowTrigger (Collider2D col)
    {
        if (!isDead && !isOnClimb)
        {
            isInMechanismForce = true;
            m_velocity.y = 50;
            m_rigidbody2D.velocity = m_velocity;
        }
    }

    /// <summary>
    /// Restores the gravity saved on entry and ends the mechanism lift.
    /// </summary>
    private void ExitAirflowTrigger (Collider2D col)
    {
        isInMechanismForce = false;
        m_rigidbody2D.gravityScale = m_lastGravityScale;
    }

    /// <summary>
    /// Turns on wet movement and the wetland slide effect.
    /// </summary>
    private void EnterWetTrigger (Collider2D col)
    {
        m_isWetMove = true;
        m_environment = EnvironmentType.Wetland;
    }

    /// <summary>
    /// Like ice but faster decay: 1.05 per second reaches the 0.5 cutoff in about 0.48 s.
    /// </summary>
    private void StayWetTrigger (Collider2D col)
    {
        if (m_isWetMove)
        {
            if (m_horizontalInput != 0f)
            { m_speedScale = 1f; }
            else
            { m_speedScale -= 1.05f * GameDataCenter.deltaTime; }
            m_speedScale = m_isSlide ? 1f : m_speedScale;
            m_speedScale = m_speedScale < 0.5f ? 0f : m_speedScale;
        }
    }

    /// <summary>
    /// Ends wet movement and restores speed and environment.
    /// </summary>
    private void ExitWetTrigger (Collider2D col)
    {
        m_isWetMove = false;
        m_speedScale = 1;
        m_environment = EnvironmentType.None;
    }

    /// <summary>
    /// Magma uses the quicksand flag and drag rules; entering while falling spawns a magma splash
    /// at the ground found 64 units below the check line.
    /// </summary>
    private void EnterMagmaTrigger (Collider2D col)
    {
        m_isSlide = false;
        m_isInQuicksand = true;
        m_animator.speed = 0.75f;
        if (m_rigidbody2D.velocity.y < 0f)
        {
            Vector2 point = Vector2.zero;
            Vector2 start = m_ladderCheckTopTrans.position;
            Vector2 end = new Vector2 (m_ladderCheckBottomTrans.position.x, m_ladderCheckBottomTrans.position.y - 64);
            var hit = Physics2D.Linecast (start, end, RayCastLayerType.Ground_Indicate_Layer);
            if (hit)
            {
                point = new Vector2 (m_playerCenterTrans.position.x, hit.point.y);
                PlayMagmaSplashEffect (point);
            }
        }
    }

    /// <summary>
    /// Same as quicksand, except holding jump lowers drag only to 5.
    /// </summary>
    private void StayMagmaTrigger (Collider2D col)
    {
        m_rigidbody2D.drag = 100f;
        if (InputController.instance.GetKey (InputController.Jump) || InputController.instance.GetKey (InputController.JumpByButton))
        {
            m_rigidbody2D.drag = 5f;
        }
        if (m_rigidbody2D.velocity.y < 0f)
        {
            m_rigidbody2D.drag = 100f;
        }
    }

    /// <summary>
    /// Same exit as quicksand, with a magma splash.
    /// </summary>
    private void ExitMagmaTrigger (Collider2D col)
    {
        m_rigidbody2D.drag = 0f;
        m_animator.speed = 1f;
        m_isInQuicksand = false;

        if (m_rigidbody2D.velocity.y > 0f)
        {
            m_velocity.y = m_jumpSpeed * 0.75f;
            m_rigidbody2D.velocity = m_velocity;

            Vector2 point = Vector2.zero;
            Vector2 start = m_ladderCheckTopTrans.position;
            Vector2 end = new Vector2 (m_ladderCheckBottomTrans.position.x, m_ladderCheckBottomTrans.position.y - 64);
            var hit = Physics2D.Linecast (start, end, RayCastLayerType.Ground_Indicate_Layer);
            if (hit)
            {
                point = new Vector2 (m_playerCenterTrans.position.x, hit.point.y);
                PlayMagmaSplashEffect (point);
            }
        }
    }

    /// <summary>
    /// Entering rapids while airborne and enabled spawns a small splash 18 below the centre.
    /// </summary>
    private void EnterRapidTrigger (Collider2D col)
    {
        m_isInRapid = true;
        if (isOnJump)
        {
            if (isEnable)
            { EffectManager.instance.PlayEffect (EffectType.LandingSplashSmall, new Vector2 (centerPosition.x, centerPosition.y - 18f)); }
        }
    }

    /// <summary>
    /// Reuses the snow splash timer: a splash every 0.15 s while moving, and the first one at once
    /// after standing still.
    /// </summary>
    private void StayRapidTrigger (Collider2D col)
    {
        if (velocity.x != 0f)
        {
            if (m_snowRunSplashTimer < 0.15f)
            { m_snowRunSplashTimer += GameDataCenter.deltaTime; }
            else
            {
                m_snowRunSplashTimer = 0;
                EffectManager.instance.PlayEffect (EffectType.LandingSplashSmall, centerPosition);
            }
        }
        else
        {
            m_snowRunSplashTimer = 0.5f;
        }
    }

    /// <summary>
    /// Leaving rapids while airborne spawns the same small splash, with no isEnable check.
    /// </summary>
    private void ExitRapidTrigger (Collider2D col)
    {
        m_isInRapid = false;
        if (isOnJump)
        {
            EffectManager.instance.PlayEffect (EffectType.LandingSplashSmall, new Vector2 (centerPosition.x, centerPosition.y - 18f));
        }
    }

    /// <summary>
    /// After 1.5 s, flashes the fade, plays the death sound, hides the sprite, vibrates and spawns
    /// the death effects.
    /// </summary>
    private IEnumerator DieEffectCoroutine ()
    {
        yield return new WaitForSeconds (1.5f);
        FadeController.instance.FlashFadeOut ();
        AudioManager.instance.PlaySound (SoundType.CANO_Die);
        m_spriteRenderer.enabled = false;
        VibrationController.instance.SetVibrationOneShot (1f, 1f);
        PlayDieEffect ();
    }

    /// <summary>
    /// Hides the sprite for one short interval, then shows it again.
    /// </summary>
    private IEnumerator WaterDamageOnHurtSplashEffectCoroutine ()
    {
        m_spriteRenderer.enabled = false;
        yield return new WaitForSeconds (0.025f);
        m_spriteRenderer.enabled = true;
    }
}

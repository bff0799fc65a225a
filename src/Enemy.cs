/*
 * Base behaviour for enemies: spawning tied to the camera's area and screen, contact damage,
 * taking hits, timed status effects, and death with kill counting and random recovery drops.
 * Update does work only while the enemy's area is the camera's current area. There it tracks the
 * enemy leaving and re-entering the screen, respawns a dead enemy unseen once its spawn point is
 * off camera, and, when enabled, calls UpdateState, which refreshes the target and buffer timer
 * and then invokes the CurrentState delegate. Freeze, gravity and rise replace that delegate,
 * while burn and palsy add their handlers beside it and remove them when their timers run out.
 * ApplyDamage lowers life and picks a status by weapon type; a lethal hit leads to Destroy, which
 * counts the kill, plays effects, drops an item and ends in Reset, which hides the enemy at its
 * spawn point and marks it dead.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Subclasses supply OnNoneState as the idle handler; the base class runs it through CurrentState
/// and returns to it whenever a status effect ends.
/// </summary>
public abstract class Enemy : MonoBehaviour
{
    /// <summary>
    /// Selects how isTargetDetect tests for the target: a horizontal line cast along the facing
    /// direction, straight-line distance, or horizontal distance only.
    /// </summary>
    protected enum Detection
    {
        Cast,
        Range,
        Distance,
    }
    /// <summary>
    /// Chooses the pull and lift speeds in OnGravityState and OnRiseState; Heavy gets zero pull and
    /// keeps whatever rise speed was last stored.
    /// </summary>
    public enum Weight
    {
        Light,
        Middle,
        Heavy,
    }
    public enum Weakness
    {
        None,
        Ice,
        Acid,
        Flame,
        Storm,
        Thunder,
        Earth,
        Soundwave,
        Light,
    }
    /// <summary>
    /// Only one value is held in state at a time, even when the burn and palsy handlers run side by
    /// side on CurrentState; ApplyDamage starts freeze, burn or palsy only from None.
    /// </summary>
    public enum EnemyStateType
    {
        None,         // 無狀態
        Freeze,       // 冰凍狀態
        Gravity,      // 重力狀態
        Palsy,        // 麻痺狀態
        Burn,         // 灼燒狀態
        Rise,         // 上升狀態
    }

    /// <summary>
    /// Compared with the camera's current area index in CheckIsInCurrentArea; an enemy outside that
    /// area gets no state updates and its body is kept asleep.
    /// </summary>
    [SerializeField]
    [Header("Area")]
    protected int m_areaIndex;

    [Header("Detection")]
    [SerializeField]
    protected Detection detection = Detection.Range;

    /// <summary>
    /// Reach used by all three detection modes: the line length for Cast, the radius for Range, and
    /// the horizontal gap for Distance.
    /// </summary>
    [SerializeField]
    protected float m_detectionRange = 100f;

    /// <summary>
    /// Half-length of the horizontal line that isSpawnLineCastToCamera tests through the centre; a
    /// dead enemy respawns only when this line touches no camera collider.
    /// </summary>
    [SerializeField]
    protected float m_spawnRadius = 0.1f;

    [Header("Behaviour")]
    [SerializeField]
    protected bool m_isInitialFaceRight = true;

    [Tooltip("when enemy exit screen will be respawn")]
    [SerializeField]
    protected bool m_isRespawnable = true;

    /// <summary>
    /// Starting life, copied to life by Initialize and again by every Reset.
    /// </summary>
    [SerializeField]
    protected int m_lifePoint = 1;

    [SerializeField]
    protected int m_attackPoint = 4;

    [Header("Basic Attribute")]
    [Tooltip("This value will affect gravity from earth force")]
    public Weight weight;

    /// <summary>
    /// Zero blocks freezing because ApplyDamage requires a positive value; above 1 second, each
    /// thaw halves m_stateTimeScale, which shortens later freeze, burn and palsy durations.
    /// </summary>
    [Tooltip("The time of frozen, 0 that can not be frozen")]
    [SerializeField]
    [Header("State Attribute")]
    protected float m_freezeTime = 3f;

    [Tooltip("The time of burning, 0 means that can not be burned")]
    [SerializeField]
    protected float m_burnTime = 3f;

    [Tooltip("The time of paralysis, 0 that can not be paralyzed")]
    [SerializeField]
    protected float m_palsyTime = 1f;

    /// <summary>
    /// Length of the isBuffer window counted by UpdateBuffer; at 0, UpdateBuffer never clears
    /// isBuffer.
    /// </summary>
    [SerializeField]
    protected float m_bufferTime = 0f;

    /// <summary>
    /// The three drop ratios act as weights: GetItemByRandomType draws against their sum together
    /// with m_noneItemRatio, so the defaults 0.15 and 0.05, with a remainder of 0.8, give a 15% and
    /// a 5% chance.
    /// </summary>
    [Tooltip("If vaule is 15 than there are 15% will drop item. 0 will no drop.")]
    [SerializeField]
    [Header("Item Probability")]
    protected float m_littleRecoverRatio = 0.15f;

    [Tooltip("If vaule is 15 than there are 15% will drop item. 0 will no drop.")]
    [SerializeField]
    protected float m_moreRecoverRatio = 0.05f;

    [Tooltip("If vaule is 15 than there are 15% will drop item. 0 will no drop.")]
    [SerializeField]
    protected float m_fullRecoverRatio = 0f;

    [SerializeField]
    [Header("Reference Object")]
    protected SpriteRenderer m_spriteRenderer;

    [SerializeField]
    protected Rigidbody2D m_rigidbody2D;

    [SerializeField]
    protected Collider2D m_collider2D;

    [SerializeField]
    protected Animator m_animator;

    /// <summary>
    /// Anchor for floating damage numbers; it must be assigned whenever damage display is on, since
    /// ShowDamageNumberEffect reads it directly.
    /// </summary>
    [SerializeField]
    protected Transform m_topPos;

    /// <summary>
    /// Optional for centerPosition, which falls back to the transform, but the player and target
    /// distance properties read it directly and need it assigned.
    /// </summary>
    [SerializeField]
    protected Transform m_centerPos;

    [SerializeField]
    protected Transform m_bottomPos;

    [SerializeField]
    protected Transform m_shotPos;

    [SerializeField]
    [Header("Render Reference")]
    protected Renderer m_renderer;

    protected bool m_isOnBurn;
    protected bool m_isOnFreeze;
    protected bool m_isOnPalsy;
    protected bool m_isOnceExitScreen;
    protected bool m_isOnceEnterScreen;
    protected bool m_isInScreen;
    /// <summary>
    /// Per-effect timers counted up with GameDataCenter.deltaTime and compared against the matching
    /// duration multiplied by m_stateTimeScale.
    /// </summary>
    protected float m_freezeTimer;
    protected float m_palsyTimer;
    protected float m_bufferTimer;
    protected float m_burnTimer;
    protected float m_burnDamageTimer;
    protected float m_bufferRateTimer;
    protected float m_actionTimeScale = 1f; // 動畫時間縮放倍率
    protected float m_stateTimeScale = 1f; // 狀態時間縮放倍率
    protected float m_noneItemRatio;
    protected float m_riseSpeed;
    /// <summary>
    /// Radius around the gravity target inside which OnGravityState cuts the pull to 5%;
    /// StartGravityState replaces it with the range passed in.
    /// </summary>
    protected float m_gravityRange = 20f;
    /// <summary>
    /// Snapshot taken by Initialize; Reset and EndGravityState restore this scale after a gravity
    /// state has set it to zero.
    /// </summary>
    protected float m_initialGravityScale;
    protected float m_initialBurnTime;
    protected float m_initialFreezeTime;
    protected float m_initialPalsyTime;
    /// <summary>
    /// Seconds between burn damage ticks; with the default 3 second burn, ticks land at about 1.25
    /// s and 2.5 s, so a burn deals 2 damage.
    /// </summary>
    protected readonly float burnRate = 1.25f;
    protected string m_initialTag;
    protected Vector2 m_gravityTarget;
    protected Vector2 m_gravityDeltaVelocity;
    private float[] m_itemRatioList = new float[] { 0f, 0f, 0f, 0f }; // 0.noneItem 1.littleItem 2.moreItem 3.fullItem
    private float m_itemSumRatio;
    protected Transform m_cameraTrans;
    protected Vector2 m_theScale;
    protected Vector2 m_spawnPos;
    protected Vector2 m_lastVelocity;
    /// <summary>
    /// Pooled effect objects held only while burning or paralysed; the End methods return them to
    /// EffectManager and null the field.
    /// </summary>
    protected GameObject m_onFireEffect;
    protected GameObject m_onPalsyEffect;
    protected PlayerMainController m_playerMainController;
    /// <summary>
    /// Reused block for the hit flash; writing the overlay through it changes this renderer only,
    /// not the shared material.
    /// </summary>
    protected MaterialPropertyBlock m_materialPropertyBlock;
    protected int m_propertyID_ColorOverlay;
    protected readonly int m_animatorParameterID_Freeze = Animator.StringToHash("Freeze");
    /// <summary>
    /// Per-frame handler invoked by UpdateState. It is a multicast delegate, so burn and palsy are
    /// appended with +=, while freeze, gravity and rise replace the whole chain with =.
    /// </summary>
    protected Action CurrentState;
    protected Action CurrentBehaviour;
    /// <summary>
    /// Set on the first lethal hit and never cleared here, so CheckAchievement_HasDefeated runs
    /// once per object, even across respawns.
    /// </summary>
    protected bool m_hasDefeated = false;

    public int areaIndex
    {
        get
        {
            return m_areaIndex;
        }
        set
        {
            m_areaIndex = value;
        }
    }

    public int life { get; protected set; }

    /// <summary>
    /// Whatever UpdateTarget last chose: the fake player while it is active in the hierarchy,
    /// otherwise the player.
    /// </summary>
    public GameObject target { get; set; }

    public GameObject player { get; set; }

    public GameObject fakePlayer { get; set; }

    public Vector2 centerPosition
    {
        get
        {
            if (m_centerPos != null)
                return new Vector2(m_centerPos.position.x, m_centerPos.position.y);
            else
                return new Vector2(transform.position.x, transform.position.y);
        }
    }

    public Vector2 bottomPosition
    {
        get
        {
            if (m_bottomPos != null)
                return new Vector2(m_bottomPos.position.x, m_bottomPos.position.y);
            else
                return new Vector2(transform.position.x, transform.position.y);
        }
    }

    protected Vector2 shotPosition
    {
        get
        {
            if (m_shotPos != null)
                return new Vector2(m_shotPos.position.x, m_shotPos.position.y);
            else
                return new Vector2(transform.position.x, transform.position.y);
        }
    }

    /// <summary>
    /// While the fake player is active this reads the target's transform, which UpdateTarget points
    /// at the fake player; otherwise it uses the player controller's centre rather than its
    /// transform.
    /// </summary>
    protected Vector2 targetPosition
    {
        get
        {
            if (fakePlayer.activeInHierarchy)
                return new Vector2(target.transform.position.x, target.transform.position.y);
            else
                return m_playerMainController.centerPosition;
        }
    }

    protected float distanceWithPlayer
    {
        get
        {
            return Vector2.Distance(m_playerMainController.centerPosition, m_centerPos.position);
        }
    }

    /// <summary>
    /// Measures to the player controller's centre when the target is the player, and to the
    /// target's transform otherwise, always from the m_centerPos anchor.
    /// </summary>
    protected float distanceWithTargetByRange
    {
        get
        {
            if (target == player)
                return Vector2.Distance(m_playerMainController.centerPosition, m_centerPos.position);
            else
                return Vector2.Distance(target.transform.position, m_centerPos.position);
        }
    }

    protected float distanceWithTargetByHorizontal
    {
        get
        {
            return Mathf.Abs(target.transform.position.x - transform.position.x);
        }
    }

    protected float distanceWithTargetByVertical
    {
        get
        {
            return Mathf.Abs(target.transform.position.y - transform.position.y);
        }
    }

    public bool isTargetDetect // 用於確認是否鎖定目標
    {
        get
        {
            switch (detection)
            {
                case Detection.Cast:
                    // Cast case: a horizontal segment from the centre, m_detectionRange long,
                    // towards the side the enemy faces, tested only against the Player layer.
                    Vector2 endPos = transform.position;
                    if (isFaceRight)
                        endPos = new Vector2(centerPosition.x + m_detectionRange, centerPosition.y);
                    else
                        endPos = new Vector2(centerPosition.x - m_detectionRange, centerPosition.y);

                    RaycastHit2D hit = Physics2D.Linecast(centerPosition, endPos, 1 << Layer.Player);

                    if (hit.transform != null)
                    {
                        // With the fake player out, a hit on the real player does not count, so
                        // the enemy locks only onto the decoy; any other Player-layer hit still
                        // counts.
                        if (fakePlayer.activeInHierarchy)
                        {
                            if (hit.transform.gameObject == m_playerMainController.gameObject)
                                return false;
                            else if (hit.transform.gameObject == fakePlayer)
                                return true;
                        }

                        return true;
                    }
                    break;

                case Detection.Range:
                    if (distanceWithTargetByRange < m_detectionRange)
                        return true;
                    break;

                // Distance mode ignores the vertical gap, so a target far above or below within
                // the horizontal range is still detected.
                case Detection.Distance:
                    if (distanceWithTargetByHorizontal < m_detectionRange)
                        return true;
                    break;

                default:
                    if (distanceWithTargetByHorizontal < m_detectionRange)
                        return true;
                    break;
            }
            
            return false;
        }
    }

    protected float distanceWithCameraCenter
    {
        get
        {
            return Mathf.Abs(m_cameraTrans.position.x - centerPosition.x);
        }
    }

    protected bool isInTransition // 鏡頭正在移動，需要暫停採檢是否在 Screen 中
    {
        get
        {
            if (CameraAreaManager.instance.TransitionStage != TransitionStage.None)
                return true;
            else
                return false;
        }
    }

    protected bool isTargetInRightside
    {
        get
        {
            return target.transform.position.x > transform.position.x;
        }
    }

    protected bool isPlayerInRightside
    {
        get
        {
            return player.transform.position.x > transform.position.x;
        }
    }

    /// <summary>
    /// True when a segment of 2 × m_spawnRadius through the centre touches any Camera-layer
    /// collider, meaning the spawn point is still on camera; with the default 0.1 the segment is
    /// 0.2 wide.
    /// </summary>
    protected bool isSpawnLineCastToCamera
    {
        get
        {
            return Physics2D.Linecast(new Vector2(centerPosition.x + m_spawnRadius, centerPosition.y), new Vector2(centerPosition.x - m_spawnRadius, centerPosition.y), 1 << Layer.Camera);
        }
    }

    public bool isLocked { get; set; }
    public bool isFaceRight { get; protected set; }
    public bool isOnGround { get; protected set; }
    public bool isBuffer { get; protected set; }
    public bool isDead { get; protected set; }
    public bool isInWater { get; set; }
    public bool isEnable { get; set; }
    public bool isInArea { get; protected set; }

    /// <summary>
    /// Start and end are the same point, so the linecast acts as a point test of the centre against
    /// Camera-layer colliders; each read also caches the result in m_isInScreen.
    /// </summary>
    public bool isInScreen
    {
        get
        {
            m_isInScreen = Physics2D.Linecast(new Vector2(centerPosition.x, centerPosition.y), new Vector2(centerPosition.x, centerPosition.y), 1 << Layer.Camera);
            return m_isInScreen;
        }
    }

    public bool isVisible
    {
        get
        {
            return m_spriteRenderer.enabled;
        }
        set
        {
            m_spriteRenderer.enabled = value;
        }
    }

    public EnemyStateType state { get; protected set; }

    protected virtual void Awake()
    {
        Initialize();
    }

    protected virtual void Start()
    {
        InitializeAchievementDefeatStats();
    }

    protected virtual void Update()
    {
        if (isInArea)
        {
            // The exit and enter flags alternate. Both start true, so the exit check runs first.
            // Leaving the screen resets the enemy and arms the enter check, and coming back arms
            // the exit check again.
            if (m_isOnceExitScreen)
            {
                if (!isInScreen)
                {
                    m_isOnceExitScreen = false;
                    m_isOnceEnterScreen = true;
                    // Reset hides the enemy, moves it to its spawn point and marks it dead, which
                    // feeds the respawn check below.
                    Reset();
                }
            }
            else if (m_isOnceEnterScreen)
            {
                if (isInScreen)
                {
                    m_isOnceEnterScreen = false;
                    m_isOnceExitScreen = true;
                    // Only an enabled enemy is shown on entry, so a dead one that has not
                    // respawned stays hidden.
                    if (!isVisible && isEnable)
                        isVisible = true;
                }
            }

            if (isDead)
            {
                // Respawn waits until the spawn point is off camera and the camera is not moving
                // between areas. SpawnInvisible enables the enemy while hidden, and the enter
                // check above shows it once it reaches the screen.
                if (!isSpawnLineCastToCamera && !isInTransition)
                    SpawnInvisible();
            }

            if (isEnable)
            {
                UpdateState();
            }
        }
        else
        {
            // Outside the current area nothing updates, and the body is put to sleep so physics
            // does not move it.
            if (!m_rigidbody2D.IsSleeping())
                m_rigidbody2D.Sleep();
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Water"))
            isInWater = true;
    }

    protected virtual void OnTriggerStay2D(Collider2D other)
    {
        if (isDead)
            return;

        if (other.CompareTag("Player"))
        {
            // Contact damage is attempted on every stay callback. AttackPlayer sets the player's
            // isOnBuffer, which blocks further hits until the player clears it, and a frozen enemy
            // deals no contact damage.
            if (state != EnemyStateType.Freeze && !m_playerMainController.isOnBuffer)
                AttackPlayer(m_attackPoint);
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Water"))
            isInWater = false;
    }

    protected abstract void OnNoneState();

    protected virtual void UpdateState()
    {
        // Target and buffer are refreshed before the state handlers run, so the handlers read this
        // frame's target.
        UpdateTarget();
        UpdateBuffer();
        CurrentState();
    }

    public virtual void Initialize()
    {
        gameObject.layer = Layer.Enemy;

        CurrentState = OnNoneState;
        state = EnemyStateType.None;

        isFaceRight = m_isInitialFaceRight;
        m_initialTag = tag;
        life = m_lifePoint;

        // The collider starts as a trigger, so contact damage arrives through OnTriggerStay2D;
        // freezing is the only state in this class that makes it solid.
        m_collider2D.isTrigger = true;

        isEnable = false;
        isLocked = false;
        isBuffer = false;
        isDead = false;

        m_isOnceExitScreen = true;
        m_isOnceEnterScreen = true;

        m_spawnPos = transform.position;

        m_initialBurnTime = m_burnTime;
        m_initialFreezeTime = m_freezeTime;
        m_initialPalsyTime = m_palsyTime;
        m_initialGravityScale = m_rigidbody2D.gravityScale;

        m_burnTimer = m_freezeTimer = m_palsyTimer = 0f;

        // Weight of the no-drop outcome, computed once as the absolute gap between 1 and the three
        // drop ratios; for example, ratios of 0.6, 0.5 and 0 give 0.1.
        m_noneItemRatio = Mathf.Abs(1f - m_littleRecoverRatio - m_moreRecoverRatio - m_fullRecoverRatio);

        m_noneItemRatio = m_noneItemRatio < 0f ? 0f : m_noneItemRatio;

        // The sign of the x scale sets the facing direction; the magnitude of the authored x scale
        // is kept here and stored in m_theScale for later flips.
        if (m_isInitialFaceRight)
        {
            m_theScale = transform.localScale = new Vector2(Mathf.Abs(transform.localScale.x), transform.localScale.y);
        }
        else
        {
            m_theScale = transform.localScale = new Vector2(-Mathf.Abs(transform.localScale.x), transform.localScale.y);
        }

        m_cameraTrans = Camera.main.transform;
        m_playerMainController = PlayDataCenter.instance.player;
        player = m_playerMainController.gameObject;
        target = m_playerMainController.gameObject;
        fakePlayer = WeaponDataCenter.instance.fakePlayerGameObject;

        PlayDataCenter.instance.enemyDictionary.Add(transform.GetInstanceID(), this);

        m_materialPropertyBlock = new MaterialPropertyBlock();
        m_propertyID_ColorOverlay = Shader.PropertyToID("_ColorOverlay");
    }

    public virtual void Reset()
    {
        StopCoroutine(HitEffectCoroutine());

        // Burn and palsy are ended first, so their pooled effects go back to EffectManager before
        // CurrentState is overwritten below.
        if (m_isOnBurn)
            EndBurnState();

        if (m_isOnPalsy)
            EndPalsyState();

        // A killed enemy's kill is already counted: its thaw here must not shatter it again.
        if (m_isOnFreeze)
        {
            isDead = false;
            EndFreezeState();
        }

        CurrentState = OnNoneState;
        state = EnemyStateType.None;

        // Physics returns to its spawn settings, including the gravity scale after a gravity
        // state, and the body sleeps until Spawn or SpawnInvisible wakes it.
        m_rigidbody2D.velocity = Vector2.zero;
        m_rigidbody2D.isKinematic = false;
        m_rigidbody2D.gravityScale = m_initialGravityScale;
        m_rigidbody2D.Sleep();
        m_collider2D.isTrigger = true;
        isBuffer = isLocked = false;
        tag = m_initialTag;
        life = m_lifePoint;
        transform.position = m_spawnPos;
        m_palsyTimer = m_freezeTimer = m_burnTimer = 0f;
        m_actionTimeScale = m_stateTimeScale = 1f;

        // The Default layer and isDead = true mark the enemy as despawned: Update's respawn check
        // looks for isDead, and both OnTriggerStay2D and ApplyDamage ignore a dead enemy.
        gameObject.layer = Layer.Default;
        isVisible = false;
        isEnable = false;
        isDead = true;

        LookToRightSide(m_isInitialFaceRight);
    }

    public virtual void Spawn()
    {
        // isInArea is set only here and in SpawnInvisible, so until one of them runs, Update only
        // keeps the body asleep.
        isInArea = CheckIsInCurrentArea();

        // Spawning needs both the current area and the centre on screen; otherwise nothing
        // changes.
        if (isInArea && isInScreen)
        {
            gameObject.layer = Layer.Enemy;
            m_rigidbody2D.WakeUp();
            isVisible = true;
            isEnable = true;
            isDead = false;
        }
    }

    protected virtual void SpawnInvisible()
    {
        // Unlike Spawn, this needs only the area check and leaves the sprite hidden; Update shows
        // it when it next enters the screen.
        isInArea = CheckIsInCurrentArea();

        if (isInArea)
        {
            m_rigidbody2D.WakeUp();
            gameObject.layer = Layer.Enemy;
            isEnable = true;
            isDead = false;
        }
    }

    protected bool CheckIsInCurrentArea()
    {
        return areaIndex == CameraController.instance.currentAreaIndex;
    }

    /// <summary>
    /// Empty here; called once from Start and open to overrides.
    /// </summary>
    protected virtual void InitializeAchievementDefeatStats()
    {

    }

    protected virtual void StartBurnState()
    {
        // A repeat burn only restarts the timer; the effect and the handler are added once, so
        // OnBurnState is not chained twice.
        if (!m_isOnBurn)
        {
            m_onFireEffect = EffectManager.instance.GetEffect(EffectType.OnFire);
            m_onFireEffect.SetActive(true);
            CurrentState += OnBurnState;
        }

        state = EnemyStateType.Burn;
        m_isOnBurn = true;
        m_burnTimer = 0f;
    }

    protected virtual void OnBurnState()
    {
        m_onFireEffect.transform.position = centerPosition;

        // Duration scales with m_stateTimeScale; for example, a 3 s burn after one long thaw
        // (scale 0.5) lasts 1.5 s.
        if (m_burnTimer < m_burnTime * m_stateTimeScale)
        {
            m_burnTimer += GameDataCenter.deltaTime;

            // A tick lands once the tick timer has passed burnRate, and that frame only resets the
            // timer, so ticks fall roughly every 1.25 s plus one frame.
            if (m_burnDamageTimer < burnRate)
            {
                m_burnDamageTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_burnDamageTimer = 0f;
                // An enemy already dead when a tick lands is destroyed directly, because
                // ApplyDamage ignores dead enemies.
                if (isDead)
                    Destroy();
                else
                    ApplyDamage(1, WeaponType.Stand);
            }
        }
        else
        {
            EndBurnState();
        }
    }

    protected virtual void EndBurnState()
    {
        if (m_onFireEffect != null)
        {
            EffectManager.instance.PutEffect(m_onFireEffect, EffectType.OnFire);
            m_onFireEffect.transform.position = Vector2.zero;
            m_onFireEffect.SetActive(false);
            m_onFireEffect = null;
        }

        m_burnTimer = m_burnDamageTimer = 0;
        // Ending a burn also resets the shared m_stateTimeScale to 1, undoing any halving from
        // earlier thaws.
        m_stateTimeScale = 1;

        m_isOnBurn = false;
        state = EnemyStateType.None;
        // Removes only the burn handler and leaves the rest of the chain in place.
        CurrentState -= OnBurnState;
    }

    protected virtual void StartFreezeState()
    {
        m_animator.SetBool(m_animatorParameterID_Freeze, true);

        m_isOnFreeze = true;
        // While frozen the enemy is a solid collider on the Ground layer. CurrentState is replaced
        // outright, which also drops any burn or palsy handler from the chain.
        gameObject.layer = Layer.Ground;
        m_collider2D.isTrigger = false;
        state = EnemyStateType.Freeze;
        CurrentState = OnFreezeState;

        // The velocity is saved so EndFreezeState can restore it; making the body kinematic and
        // putting it to sleep holds it in place.
        m_lastVelocity = m_rigidbody2D.velocity;
        m_rigidbody2D.Sleep();
        m_rigidbody2D.isKinematic = true;
    }

    protected virtual void OnFreezeState()
    {
        if (m_freezeTimer < m_freezeTime * m_stateTimeScale)
        {
            m_freezeTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_freezeTimer = 0f;
            EndFreezeState();
        }
    }

    protected virtual void EndFreezeState()
    {
        m_animator.SetBool(m_animatorParameterID_Freeze, false);

        // Each thaw of a freeze longer than 1 s halves the shared scale: with 3 s, successive
        // freezes last 3, 1.5 and 0.75 s, until a burn ends or Reset restores 1.
        if (m_freezeTime > 1)
            m_stateTimeScale *= 0.5f;

        gameObject.layer = Layer.Enemy;
        m_isOnFreeze = false;
        m_collider2D.isTrigger = true;
        tag = m_initialTag;
        m_rigidbody2D.WakeUp();
        m_rigidbody2D.velocity = m_lastVelocity;
        m_rigidbody2D.isKinematic = false;

        state = EnemyStateType.None;
        CurrentState = OnNoneState;

        // A hit that was lethal during the freeze leaves isDead true, so the thaw shatters the
        // enemy here with the ice effects and counts the kill.
        if (isDead)
        {
            Destroy(EffectType.DestroyIce);
            EffectManager.instance.PlayEffect(EffectType.IceForsty, centerPosition);
            AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
        }
    }

    public virtual void StartGravityState(Vector2 target, float range)
    {
        // Burn and palsy end first, so their effects return to the pool before the handler chain
        // is replaced.
        if (m_isOnBurn)
            EndBurnState();

        if (m_isOnPalsy)
            EndPalsyState();

        CurrentState = OnGravityState;
        state = EnemyStateType.Gravity;

        m_gravityRange = range;
        m_gravityTarget = target;

        // A gravity scale of zero lets OnGravityState set the velocity directly; EndGravityState
        // restores the scale and the saved velocity.
        m_rigidbody2D.gravityScale = 0f;
        m_lastVelocity = m_rigidbody2D.velocity;
    }

    public virtual void OnGravityState()
    {
        float speed = 0;
        float distance = Vector2.Distance(m_gravityTarget, centerPosition);

        switch (weight)
        {
            case Weight.Light:
                speed = 140f;
                break;

            case Weight.Middle:
                speed = 80f;
                break;

            default:
                speed = 0f;
                break;
        }

        // Direction is measured from the transform and distance from the centre anchor. Inside
        // m_gravityRange the pull drops to 5%, so a Light enemy moves at 7 instead of 140, and a
        // Heavy one does not move at all.
        m_gravityDeltaVelocity = (m_gravityTarget - new Vector2(transform.position.x, transform.position.y)).normalized;

        if (distance < m_gravityRange)
            m_rigidbody2D.velocity = m_gravityDeltaVelocity * speed * 0.05f;
        else
            m_rigidbody2D.velocity = m_gravityDeltaVelocity * speed;
    }

    public virtual void EndGravityState()
    {
        CurrentState = OnNoneState;
        state = EnemyStateType.None;

        m_rigidbody2D.gravityScale = m_initialGravityScale;
        m_rigidbody2D.velocity = m_lastVelocity;
    }

    public virtual void StartPalsyState()
    {
        state = EnemyStateType.Palsy;

        // The animator speed follows m_actionTimeScale; at the default of 1 it is unchanged.
        m_animator.speed = m_actionTimeScale;

        // Like burn, the effect and the handler are added only on the first palsy; later calls
        // only set the state.
        if (!m_isOnPalsy)
        {
            m_onPalsyEffect = EffectManager.instance.GetEffect(EffectType.OnPalsy);
            m_onPalsyEffect.SetActive(true);
            CurrentState += OnPalsyState;
        }

        m_isOnPalsy = true;
    }

    public virtual void OnPalsyState()
    {
        m_onPalsyEffect.transform.position = centerPosition;

        // Velocity is multiplied by m_actionTimeScale every frame, so any value below 1 compounds
        // from frame to frame; at the default of 1 it has no effect.
        m_rigidbody2D.velocity = new Vector2(m_rigidbody2D.velocity.x * m_actionTimeScale, m_rigidbody2D.velocity.y * m_actionTimeScale);

        if (m_palsyTimer < m_palsyTime * m_stateTimeScale)
        {
            m_palsyTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_palsyTimer = 0f;
            EndPalsyState();
        }
    }

    public virtual void EndPalsyState()
    {
        CurrentState -= OnPalsyState;
        state = EnemyStateType.None;

        m_isOnPalsy = false;

        if (m_onPalsyEffect != null)
        {
            EffectManager.instance.PutEffect(m_onPalsyEffect, EffectType.OnPalsy);
            m_onPalsyEffect.transform.position = Vector2.zero;
            m_onPalsyEffect.SetActive(false);
            m_onPalsyEffect = null;
        }
    }

    public virtual void StartRiseState()
    {
        if (m_isOnBurn)
            EndBurnState();

        if (m_isOnPalsy)
            EndPalsyState();

        CurrentState = OnRiseState;
        state = EnemyStateType.Rise;
    }

    public virtual void OnRiseState()
    {
        // Heavy sets no speed, so it keeps m_riseSpeed as last stored, which is 0 at first and
        // after EndRiseState; its velocity is then set to zero every frame.
        switch (weight)
        {
            case Weight.Light:
                m_riseSpeed = 160f;
                break;

            case Weight.Middle:
                m_riseSpeed = 120f;
                break;
        }

        m_rigidbody2D.velocity = new Vector2(0f, m_riseSpeed);
    }

    public virtual void EndRiseState()
    {
        m_riseSpeed = 0f;
        CurrentState = OnNoneState;
        state = EnemyStateType.None;
    }

    protected virtual int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // Every case returns the damage unchanged here; overrides can add weakness bonuses per
        // weapon type.
        int totalDamage = 0;

        totalDamage += damage;

        switch (weaponType)
        {
            case WeaponType.Ice:
                break;

            case WeaponType.Acid:
                break;

            case WeaponType.Flame:
                break;

            case WeaponType.Storm:
                break;

            case WeaponType.Thunder:
                break;

            case WeaponType.Earth:
                break;

            case WeaponType.Soundwave:
                break;

            case WeaponType.Light:
                break;

            default:
                break;
        }

        return totalDamage;
    }

    public virtual void ApplyDamage(int damage, WeaponType weapon)
    {
        // Hits are ignored off screen and once the enemy is dead, so a lethal hit counts only
        // once.
        if (isInScreen && !isDead)
        {
            // Mathf.Clamp with the value as its own maximum only raises it: a damage of 0 or less
            // becomes 1, and anything higher stays as it is.
            damage = Mathf.Clamp(damage, 1, damage);
            
            damage = GetWeaknessDamage(damage, weapon);

            life -= damage;
            ShowDamageNumberEffect(damage);

            if (life <= 0)
            {
                life = 0;
                isDead = true;

                if (!m_hasDefeated)
                {
                    m_hasDefeated = true;
                    CheckAchievement_HasDefeated();
                }
            }
            else
            {
                isDead = false;
                // Non-lethal hits flash the sprite briefly through HitEffectCoroutine.
                StartCoroutine(HitEffectCoroutine());
            }

            switch (weapon)
            {
                case WeaponType.Ice:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    // Ice freezes only from state None and only when freezing is allowed. A lethal
                    // ice hit still freezes, and EndFreezeState completes the kill when the ice
                    // breaks; in any other state a lethal ice hit destroys the enemy at once.
                    if (m_freezeTime > 0f && state == EnemyStateType.None)
                    {
                        StartFreezeState();
                    }
                    else if (isDead)
                    {
                        Destroy();
                    }
                    break;

                case WeaponType.Acid:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;

                case WeaponType.Flame:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    // Flame checks for death first, so a lethal flame hit destroys the enemy
                    // rather than setting it on fire.
                    if (isDead)
                    {
                        Destroy();
                    }
                    else if (m_burnTime > 0f && state == EnemyStateType.None)
                    {
                        StartBurnState();
                    }
                    break;

                case WeaponType.Storm:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;

                case WeaponType.Thunder:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    else if (m_palsyTime > 0f && state == EnemyStateType.None)
                    {
                        StartPalsyState();
                    }
                    break;

                case WeaponType.Earth:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;

                case WeaponType.Soundwave:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;

                case WeaponType.Light:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;

                default:
                    // Weapon types without their own case, such as the Stand type used by burn
                    // ticks, only play the hit sound and destroy the enemy on death.
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
            }

        }
    }

    protected virtual void Destroy()
    {
        // The kill count is copied into the achievement stats, and every threshold is checked on
        // every kill, so past 999 kills all three handlers are called each time.
        GameDataCenter.kills++;

        AchievementHandler.instance.achievementStats.enemyKills = GameDataCenter.kills;

        if (AchievementHandler.instance.achievementStats.enemyKills > 999)
            AchievementHandler.instance.HandleAchievement_31_Defeat1000Enemies();

        if (AchievementHandler.instance.achievementStats.enemyKills > 499)
            AchievementHandler.instance.HandleAchievement_30_Defeat500Enemies();

        if (AchievementHandler.instance.achievementStats.enemyKills > 99)
            AchievementHandler.instance.HandleAchievement_29_Defeat100Enemies();

        EffectManager.instance.PlayEffect(EffectType.DestroyStand, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieSoul, centerPosition);
        m_animator.StopPlayback();

        // The drop spawns before Reset moves the enemy back to its spawn point, so the item
        // appears where the enemy died.
        GetItemByRandomType();
        Reset();
    }

    protected virtual void Destroy(EffectType destroyType)
    {
        GameDataCenter.kills++;

        AchievementHandler.instance.achievementStats.enemyKills = GameDataCenter.kills;

        if (AchievementHandler.instance.achievementStats.enemyKills > 999)
            AchievementHandler.instance.HandleAchievement_31_Defeat1000Enemies();

        if (AchievementHandler.instance.achievementStats.enemyKills > 499)
            AchievementHandler.instance.HandleAchievement_30_Defeat500Enemies();

        if (AchievementHandler.instance.achievementStats.enemyKills > 99)
            AchievementHandler.instance.HandleAchievement_29_Defeat100Enemies();

        EffectType effectType = EffectType.DestroyStand;

        // Dust plays only for the stand, small stand and explode types. Ice and bubble skip it,
        // and any other type falls back to the stand effect without dust.
        switch (destroyType)
        {
            case EffectType.DestroyStand:
                EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
                effectType = EffectType.DestroyStand;
                break;

            case EffectType.DestroyStandSmall:
                EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
                effectType = EffectType.DestroyStandSmall;
                break;

            case EffectType.DestroyIce:
                effectType = EffectType.DestroyIce;
                break;

            case EffectType.DestroyBubble:
                effectType = EffectType.DestroyBubble;
                break;

            case EffectType.DestroyExplode:
                effectType = EffectType.DestroyExplode;
                EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
                AudioManager.instance.PlaySound(SoundType.FX_Destroy);
                break;

            default:
                effectType = EffectType.DestroyStand;
                break;
        }
        EffectManager.instance.PlayEffect(EffectType.DieSoul, centerPosition);
        EffectManager.instance.PlayEffect(effectType, centerPosition);
        m_animator.StopPlayback();
        GetItemByRandomType();
        Reset();
    }

    protected void GetItemByType(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.LittleRecover:
                PlayDataCenter.instance.SpawnItem(ItemType.LittleRecover, centerPosition);
                break;

            case ItemType.MoreRecover:
                PlayDataCenter.instance.SpawnItem(ItemType.MoreRecover, centerPosition);
                break;

            case ItemType.FullRecover:
                PlayDataCenter.instance.SpawnItem(ItemType.FullRecover, centerPosition);
                break;

            default:
                break;
        }
    }

    protected void GetItemByRandomType()
    {
        m_itemRatioList[0] = m_noneItemRatio;
        m_itemRatioList[1] = m_littleRecoverRatio;
        m_itemRatioList[2] = m_moreRecoverRatio;
        m_itemRatioList[3] = m_fullRecoverRatio;

        // The weights are summed rather than assumed to total 1, so any mix of ratios gives a
        // valid roll.
        m_itemSumRatio = m_noneItemRatio + m_littleRecoverRatio + m_moreRecoverRatio + m_fullRecoverRatio;

        float minRatio = 0f;
        float sumRatio = 0f;
        float randomWeightResult = UnityEngine.Random.Range(0f, m_itemSumRatio);
        int dropItemIndex = -1;// 0.noneItem 1.littleItem 2.moreItem 3.fullItem

        // Walks the cumulative weights and takes the first bucket whose half-open range holds the
        // roll. With weights 0.8, 0.15, 0.05 and 0, a roll of 0.83 misses [0, 0.8) and lands in
        // [0.8, 0.95), the little item. A zero weight is an empty range, and a roll exactly equal
        // to the inclusive maximum matches nothing and leaves -1.
        for (int i = 0; i < m_itemRatioList.Length; ++i)
        {
            sumRatio += m_itemRatioList[i];
            if (minRatio <= randomWeightResult && randomWeightResult < sumRatio)
            {
                dropItemIndex = i;
                break;
            }
            else
            {
                minRatio = sumRatio;
            }
        }

        // Index 0 and -1 both fall through to default and drop nothing.
        switch (dropItemIndex)
        {
            case 1:
                PlayDataCenter.instance.SpawnItem(ItemType.LittleRecover, centerPosition);
                break;

            case 2:
                PlayDataCenter.instance.SpawnItem(ItemType.MoreRecover, centerPosition);
                break;

            case 3:
                PlayDataCenter.instance.SpawnItem(ItemType.FullRecover, centerPosition);
                break;

            default:
                break;
        }
    }

    protected void ShakeCamera()
    {
        CameraController.instance.ShakeCamera(CameraShakeType.Circle, 12f, true, 30f, 1f);
    }

    protected void ShowDamageNumberEffect(int damage)
    {
        if (GameDataCenter.isDamageDisplay)
        {
            // Random.Range with int arguments excludes the maximum, so the offsets are whole
            // numbers from -4 to 3 and from -3 to 2.
            float randomX = UnityEngine.Random.Range(-4, 4);
            float randomY = UnityEngine.Random.Range(-3, 3);
            EffectManager.instance.PlayNumberEffect(damage, new Vector2(m_topPos.position.x + randomX, m_topPos.position.y + randomY));
        }
    }

    protected bool WithinDistance(Vector2 center, Vector2 target, float distance)
    {
        return Vector2.Distance(center, target) < distance;
    }

    protected virtual IEnumerator HitEffectCoroutine()
    {
        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 1f);
        m_renderer.SetPropertyBlock(m_materialPropertyBlock);
        // WaitForSeconds uses scaled time, so the flash lasts 0.05 s of game time.
        yield return new WaitForSeconds(0.05f);
        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0f);
        m_renderer.SetPropertyBlock(m_materialPropertyBlock);
    }

    protected void UpdateTarget()
    {
        if (fakePlayer.activeInHierarchy)
        {
            target = fakePlayer;
        }
        else
        {
            target = player;
        }
    }

    protected virtual void UpdateBuffer()
    {
        // Counts up while isBuffer is set and clears it once m_bufferTime has passed, resetting
        // the timer to 0 for the next buffer window.
        if (m_bufferTime > 0f && isBuffer)
        {
            if (m_bufferTimer < m_bufferTime)
            {
                m_bufferTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_bufferTimer = 0f;
                isBuffer = false;
            }
        }
    }

    protected void LookToRightSide(bool yes)
    {
        // Writes exactly ±1 into the x scale, so after this call the facing scale has magnitude 1,
        // whatever x value Initialize stored.
        if (yes)
        {
            isFaceRight = true;
            m_theScale.x = 1f;
            transform.localScale = m_theScale;
        }
        else
        {
            isFaceRight = false;
            m_theScale.x = -1f;
            transform.localScale = m_theScale;
        }
    }

    protected void LookToTarget()
    {
        // Flips only when the facing direction and the target's side disagree; a target at the
        // same x counts as being on the left.
        if (isFaceRight && !isTargetInRightside)
        {
            isFaceRight = false;
            m_theScale.x = -1f;
            transform.localScale = m_theScale;
        }
        else if (!isFaceRight && isTargetInRightside)
        {
            isFaceRight = true;
            m_theScale.x = 1f;
            transform.localScale = m_theScale;
        }
    }

    protected void FlipHorizontal()
    {
        // Negates the stored x, so unlike the two methods above it keeps the current magnitude.
        isFaceRight = !isFaceRight;
        m_theScale.x *= -1f;
        transform.localScale = m_theScale;
    }

    protected virtual void AttackPlayer(int damage)
    {
        // Marks the player hurt and buffered before applying damage; the buffer flag is what stops
        // OnTriggerStay2D from repeating the hit.
        m_playerMainController.isOnHurt = true;
        m_playerMainController.isOnBuffer = true;
        m_playerMainController.ApplyDamage(damage);
    }

    protected virtual void CheckAchievement_HasDefeated()
    {
    }
}

/*
 * Runs a stage character that throws an item in the direction it faces and then leaves. It is a
 * small state machine stepped by m_stateIndex in Update. Behaviour0 waits until the player is in
 * the same camera area and inside the detection circle, then fires the Throw trigger. The
 * animation calls back through AnimatorHandler into _ThrowZon and _Hide, so state 1 only makes
 * progress after that event. Once the thrown item goes inactive, the stage's flag in
 * GameDataCenter.isZonGet is set and timed exit states follow, while a fire hit jumps straight to
 * a separate burn-out exit. Spawn and Reset are called from outside to show the character and
 * restart the sequence.
 */
using System;
using UnityEngine;

/// <summary>
/// 控制Ema丟出龍珠與道具的行為
/// </summary>
public sealed class EmaController : MonoBehaviour 
{
    #region Value
    #region Inspector

    #region Basic Attribute
    [Header("Basic Attribute")]
    [SerializeField] private bool m_isFinalSurpport;
    [SerializeField] private StageType scene;
    [SerializeField] private bool m_isFaceRight;
    [SerializeField] private int m_areaIndex;
    [SerializeField] private float m_detectRange = 90f;
    #endregion

    #region ReferenceObject
    [Header("Reference Object")]
    [SerializeField] private Rigidbody2D m_rigidbody2D;
    [SerializeField] private SpriteRenderer m_spriteRenderer;
    [SerializeField] private Animator m_animator;
    [SerializeField] private AnimatorHandler m_animatorHandler;
    [SerializeField] private Transform m_throwTrans;
    [SerializeField] private ParticleSystem m_particleFire;
    #endregion

    #region Symbol
    [Header("Symbol Reference Object")]
    [SerializeField] private SpriteRenderer m_symbolSpriteRenderer;
    #endregion
    #endregion

    #region ClassVariable
    /// <summary>
    /// Fixed at three slots, filled in Initialize; _ThrowZon sets velocities on indexes 0 to 2
    /// directly, so the length must stay at least three.
    /// </summary>
    private Item[] m_itemLifeList = new Item[3];
    private Item m_item;
    private Transform m_playerPos;

    /// <summary>
    /// Shared by states 2 and 4 for their 3-second waits; _ThrowZon, SetOnFire and Reset each zero
    /// it so every wait starts fresh.
    /// </summary>
    private float m_outTimer;
    /// <summary>
    /// Counts the 7 seconds after the throw before the What reaction plays.
    /// </summary>
    private float m_whatTimer;

    private bool m_isAlreadyThrowZon;
    private bool m_isMissionCompleted;
    private bool m_isOnceWhat;
    /// <summary>
    /// A single hit flag shared by SetOnFreeze and SetOnFire, so only the first weapon hit of
    /// either kind has any effect.
    /// </summary>
    private bool m_isOnceHit;
    /// <summary>
    /// Set by SetOnFire and not cleared by Reset, so Behaviour0 stays idle for the rest of this
    /// object's life.
    /// </summary>
    private bool m_isBurnOut;

    private int m_stateIndex = 0;

    /// <summary>
    /// Trigger names are hashed once here so each SetTrigger call avoids a string lookup.
    /// </summary>
    private readonly int m_animatorParameterID_Out = Animator.StringToHash("Out");
    private readonly int m_animatorParameterID_Throw = Animator.StringToHash("Throw");
    private readonly int m_animatorParameterID_What = Animator.StringToHash("What");
    private readonly int m_animatorParameterID_Stand = Animator.StringToHash("Stand");
    private readonly int m_animatorParameterID_Fire = Animator.StringToHash("Fire");
    private readonly int m_animatorParameterID_FireOut = Animator.StringToHash("FireOut");
    /// <summary>
    /// Captured once in Initialize; used as the pivot for facing the player and as the point where
    /// dust effects play.
    /// </summary>
    private Vector2 bottomPosition;
    #endregion

    #region Properties
    /// <summary>偵測Player是否靠近物件</summary>
    private bool isPlayerDetected { get { return Physics2D.CircleCast(transform.position, m_detectRange, Vector2.zero, 0f, 1 << Layer.Player); } }
    /// <summary>是否主角與此人在同一區域</summary>
    private bool isInArea { get { return m_areaIndex == CameraController.instance.currentAreaIndex; } }
    /// <summary>鏡頭邊界是否在移動</summary>
    private bool isInTransition { get { return CameraAreaManager.instance.TransitionStage == TransitionStage.None ? false : true; } }
    #endregion

    #endregion

    #region UnityMethod
    private void Awake() 
    {
        Initialize();
    }

    private void Update()
    {
        // States 3 and 5 have no per-frame work; state 3 is left only when SetOnFire sets 4 or
        // Reset sets 0.
        switch (m_stateIndex)
        {
            case 0:Behaviour0();break;
            case 1: Behaviour1(); break;
            case 2: Behaviour2(); break;
            case 3: Behaviour3(); break;
            case 4: Behaviour4(); break;
            case 5: Behaviour5(); break;
        }
    }
    #endregion

    #region State Method
    private void Behaviour0()
    {
        if (m_isBurnOut) return;
        if (m_isMissionCompleted) return;

        // The character turns to follow the player every frame while they share an area, even
        // before the player comes close enough to be detected.
        if (isInArea && !isInTransition)
        {
            LookAtPlayer();
            if (isPlayerDetected) 
            { 
                ++m_stateIndex; 
                m_animator.SetTrigger(m_animatorParameterID_Throw);
                // Arms the one-shot What reaction that Behaviour1 may play later.
                m_isOnceWhat = true;
            }
        }
    }

    private void Behaviour1()
    {
        // Only _ThrowZon, called from the throw animation event, sets this flag, so nothing in
        // this state runs until the animation reaches its throw frame.
        if (m_isAlreadyThrowZon)
        {
            // If the item is picked up before 7 seconds pass, the completion branch below moves to
            // state 2 in the same frame, so What only plays while the item is still out.
            if (m_whatTimer < 7f)
                m_whatTimer += GameDataCenter.deltaTime;
            else if(m_isOnceWhat)
            {
                m_isOnceWhat = false;
                m_symbolSpriteRenderer.enabled = true;
                m_animator.SetTrigger(m_animatorParameterID_What);
                CheckAchievement_NoPickUpZon();
            }
            
            // Copies the character's scale so the symbol mirrors with its facing.
            if(m_symbolSpriteRenderer.enabled)
                m_symbolSpriteRenderer.transform.localScale = transform.localScale;

            // Any deactivation of the item counts as done, whether from pickup, Item's own timeout
            // or leaving the camera; completion also waits until no camera transition is running.
            if (!isInTransition && !m_item.gameObject.activeInHierarchy) 
            { 
                m_isMissionCompleted = true;
                // Initialize reads this per-stage flag back, so a normal character whose item was
                // taken starts completed and never acts again.
                GameDataCenter.isZonGet[(int)scene] = true;
                CheckAchievement_TakeAllZons();
                m_symbolSpriteRenderer.enabled = false;
                m_animator.SetTrigger(m_animatorParameterID_Stand);
                ++m_stateIndex;
                m_outTimer = 0f;
            }
        }
    }

    private void Behaviour2()
    {
        // Three seconds after the Stand trigger, the exit animation, dust and sound play together.
        if (m_outTimer < 3f)
            m_outTimer += GameDataCenter.deltaTime;
        else
        {
            m_outTimer = 0f;
            m_animator.SetTrigger(m_animatorParameterID_Out);
            EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, bottomPosition);
            AudioManager.instance.PlaySound(SoundType.STAGE_SummonEmagine);
            ++m_stateIndex;
        }
    }

    private void Behaviour3()
    {

    }

    private void Behaviour4()
    {
        // Entered only from SetOnFire, which zeroes m_outTimer, so the fire exit follows the hit
        // by 3 seconds.
        if (m_outTimer < 3f)
            m_outTimer += GameDataCenter.deltaTime;
        else
        {
            m_outTimer = 0f;
            m_animator.SetTrigger(m_animatorParameterID_FireOut);
            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 12f, true, 30f, 1f);
            VibrationController.instance.SetVibrationOneShot(1.0f, 1f);
            EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);
            AudioManager.instance.PlaySound(SoundType.STAGE_EmaSpawn);
            ++m_stateIndex;
        }
    }

    private void Behaviour5()
    {

    }

    #endregion

    #region ClassMethod
    /// <summary>
    /// 正勠勠的看著Player
    /// </summary>
    private void LookAtPlayer()
    {
        // Equal x values change nothing, keeping the previous facing; the sign of the scale's x
        // mirrors the sprite and its children.
        if (m_playerPos.position.x > bottomPosition.x)
        {
            transform.localScale = new Vector3(1, 1, 1); //右
            m_isFaceRight = true;
        }
        else if (m_playerPos.position.x < bottomPosition.x)
        {
            transform.localScale = new Vector3(-1, 1, 1); //左
            m_isFaceRight = false;
        }
    }

    /// <summary>丟出龍珠</summary>
    private void _ThrowZon()
    {
        // Hooked to animator event A in Initialize.
        m_outTimer = 0f;
        m_isAlreadyThrowZon = true;
        // SetActive(true) runs Item.OnEnable, which restarts its timers and sets a (0, 200)
        // velocity; the SetVelocity calls below must come after it to override that. Facing left,
        // the main item leaves at (-80, 160) and the life items at (-100, 300), (-180, 240) and
        // (-300, 180), so they fan out.
        m_item.gameObject.SetActive(true);
        m_item.transform.position = m_throwTrans.position;
        float leftOrRight = m_isFaceRight ? 1f : -1f;
        if(m_isFinalSurpport)
        { 
            for(int i = 0; i < m_itemLifeList.Length; i++)
            {
                m_itemLifeList[i].gameObject.SetActive(true);
                m_itemLifeList[i].transform.position = m_throwTrans.position;
            }
            m_itemLifeList[0].SetVelocity(new Vector2(100f * leftOrRight, 300f));
            m_itemLifeList[1].SetVelocity(new Vector2(180f * leftOrRight, 240f));
            m_itemLifeList[2].SetVelocity(new Vector2(300f * leftOrRight, 180f));
        }
        m_item.SetVelocity(new Vector2(80f * leftOrRight, 160f));
    }

    /// <summary>隱藏</summary>
    private void _Hide()
    {
        // Hooked to animator event B in Initialize.
        m_spriteRenderer.enabled = false;
        m_symbolSpriteRenderer.enabled = false;
    }

    /// <summary>當被冰凍武器碰到</summary>
    public void SetOnFreeze()
    {
        // A freeze hit only uses up the single hit, so a later fire hit does nothing.
        if (m_isOnceHit)
        {
            m_isOnceHit = false;
        }
    }

    /// <summary>當被火焰武器碰到</summary>
    public void SetOnFire()
    {
        // Works from any state, including after the mission is completed, and jumps straight to
        // state 4.
        if (m_isOnceHit)
        {
            m_isOnceHit = false;
            m_isBurnOut = true;
            m_particleFire.Play();
            m_animator.SetTrigger(m_animatorParameterID_Fire);
            m_stateIndex = 4;
            m_outTimer = 0f;
            m_symbolSpriteRenderer.enabled = false;
            CheckAchievement_BrunOffEmaCloth();
        }
    }

    /// <summary>初期化</summary>
    private void Initialize()
    {
        GameObject cont;
        // The prefab depends on final-support mode; the three life items below are created in both
        // modes.
        if (m_isFinalSurpport)
            cont = Resources.Load("Prefabs/Item/ItemRecoverFull") as GameObject;
        else
            cont = Resources.Load("Prefabs/Item/ItemZon") as GameObject;

        GameObject tmp = Instantiate(cont) as GameObject;
        m_item = tmp.GetComponent<Item>();
        // Items are parented here and start inactive; _ThrowZon activates them and moves them to
        // the throw point.
        m_item.transform.parent = transform;
        m_item.gameObject.SetActive(false);

        cont = null;
        tmp = null;
        cont = Resources.Load("Prefabs/Item/ItemLife") as GameObject;
        for (int i = 0; i < m_itemLifeList.Length; i++)
        {
            tmp = Instantiate(cont) as GameObject;
            m_itemLifeList[i] = tmp.GetComponent<Item>();
            m_itemLifeList[i].transform.parent = transform;
            m_itemLifeList[i].gameObject.SetActive(false);
        }

        m_isOnceHit = true;
        m_symbolSpriteRenderer.enabled = false;
        // Final-support characters are available again on every load; normal ones take their state
        // from the saved per-stage flag.
        if (m_isFinalSurpport)
            m_isMissionCompleted = false;
        else
            m_isMissionCompleted = GameDataCenter.isZonGet[(int)scene];

        m_outTimer = 0f;

        // These delegates let animation events call into this class; _ThrowZon and _Hide run only
        // through them.
        m_animatorHandler.EventMethodA = _ThrowZon;
        m_animatorHandler.EventMethodB = _Hide;

        m_playerPos = PlayDataCenter.instance.player.transform;
        // Taken at Awake, so later movement of the character is not reflected in facing or effect
        // positions.
        bottomPosition = new Vector2(transform.position.x, transform.position.y);
    }

    /// <summary>生成</summary>
    public void Spawn()
    {
        // Completed characters stay hidden when spawned.
        if (!m_isMissionCompleted)
        {
            m_spriteRenderer.enabled = true;
            m_symbolSpriteRenderer.enabled = false;
            // The body is kept awake only while the player is in this character's area.
            if (isInArea) m_rigidbody2D.WakeUp();
            else m_rigidbody2D.Sleep();
        }
    }

    /// <summary>重生</summary>
    public void Reset()
    {
        // A completed character keeps its items and animator untouched but is still hidden and
        // returned to state 0, where Behaviour0 returns at once because of m_isMissionCompleted.
        if (!m_isMissionCompleted)
        {
            for (int i = 0; i < m_itemLifeList.Length; i++)
                m_itemLifeList[i].gameObject.SetActive(false);
            m_item.gameObject.SetActive(false);
            m_isAlreadyThrowZon = false;
            m_outTimer = 0f;
            m_whatTimer = 0f;
            // Rebind returns the animator to its default state, which also drops any pending
            // triggers.
            m_animator.Rebind();
        }
        m_rigidbody2D.Sleep();
        m_spriteRenderer.enabled = false;
        m_isOnceWhat = true;
        m_stateIndex = 0;
        m_symbolSpriteRenderer.enabled = false;
    }

    /// <summary>【成就】當取得所有龍珠</summary>
    private void CheckAchievement_TakeAllZons()
    {
        // Checks the eight flags at indexes 1 to 8, not index 0. It runs right after the current
        // stage's flag is set, so taking the last item grants the achievement.
        if (GameDataCenter.isZonGet[1] && GameDataCenter.isZonGet[2] && GameDataCenter.isZonGet[3] && GameDataCenter.isZonGet[4] && GameDataCenter.isZonGet[5] && GameDataCenter.isZonGet[6] && GameDataCenter.isZonGet[7] && GameDataCenter.isZonGet[8])
            AchievementHandler.instance.HandleAchievement_26_Take9Zon();
    }

    private void CheckAchievement_BrunOffEmaCloth()
    {
        AchievementHandler.instance.HandleAchievement_45_BurnOffEmaClothes();
    }
    
    private void CheckAchievement_NoPickUpZon()
    {
        AchievementHandler.instance.HandleAchievement_42_NoPickUpTheZonFromEmaThrowed();
    }
    #endregion

}// class_end

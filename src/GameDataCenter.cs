using UnityEngine;
using System;

/// <summary>
/// Data Manager.
/// </summary>
public sealed class GameDataCenter : MonoBehaviour
{
    /// <summary>
    /// FIELDS
    /// </summary>

    // Options
    [Header("Information")]
    [SerializeField]
    private string  m_version;

    [Header("Options")]
    [SerializeField]
    private Option.Language     m_language;

    [SerializeField]
    private Option.ScreenSize   m_screenSize;

    [SerializeField]
    private bool                m_isDamageDisplay;

    [SerializeField]
    private bool                m_isVibrationEnable;

    // User player.
    [Header("Play Attribute")]
    [SerializeField]
    private bool            m_isSuperTayalman;

    [SerializeField]
    private bool            m_isUnlimitedForceEnergy;

    [SerializeField]
    private bool            m_isIgnoreDamage;

    [SerializeField]
    private bool            m_isIgnoreWaterDamage;

    [Header("Playflow State")]
    [SerializeField]
    private bool            m_isFortnessCutscenePlayed;

    [SerializeField]
    private bool            m_isSelectStageMenuCutscenePlayed;

    [SerializeField]
    private bool            m_hasDefeatShadow;

    // Achievements
    [Header("Achievement State")]
    [SerializeField]
    private bool            m_hasNotGettingDamaged;

    [SerializeField]
    private bool            m_hasNotUseZON;

    [SerializeField]
    private bool            m_hasNotDead;

    [SerializeField]
    private int             m_kills;

    [SerializeField]
    private int             m_deaths;

    // 音樂音量
    [SerializeField]
    [Range(0f, 1f)]
    private float           m_musicVolume = 1f;

    // 音效音量
    [SerializeField]
    [Range(0f, 1f)]
    private float           m_soundVolume = 1f;

    // Temp data for per level.
    private float           m_lastTime;
    private float           m_startTime;
    private float           m_timeLength;
    private bool            m_isTimerStarted   = false;

    // Single achievement checker
    private bool            m_isUnlockDie101Times = false;

    // Stage clear states
    public static bool[]             isStageClear  = new bool[13];

    // Weapons and slates collections.
    public static bool[]             isWeaponGet   = new bool[9];
    public static bool[]             isSlateGet    = new bool[9];

    // Zon collections
    public static bool[]             isZonGet      = new bool[9];


    /// <summary>
    /// PROPERTIES
    /// </summary>

    /// <summary>
    /// The singleton instance.
    /// </summary>
    public static GameDataCenter instance
    {
        get; private set;
    }

    /// <summary>
    /// Language Option.
    /// </summary>
    public static Option.Language language
    {
        get {
            // The getter falls back to English with no instance; the setter has no such guard and
            // needs the instance to exist.
            return instance != null ? instance.m_language : Option.Language.English;
        }

        set {
            instance.m_language = value;
        }
    }

    /// <summary>
    /// ScreenSize Option.
    /// </summary>
    public static Option.ScreenSize screenSize
    {
        get {
            return instance != null ? instance.m_screenSize : Option.ScreenSize.Original;
        }

        set {
            instance.m_screenSize = value;
        }
    }

    public static string version {
        get {
            return instance.m_version;
        }
    }

    /// <summary>
    /// The last played stage.
    /// </summary>
    public static StageType lastPlayedStage {
        get; set;
    }

    /// <summary>
    /// Play the Fortness Cutscene cutscene or not.
    /// </summary>
    public static bool isFortnessCutscenePlayed {
        get {
            return instance.m_isFortnessCutscenePlayed;
        }

        set {
            instance.m_isFortnessCutscenePlayed = value;
        }
    }

    public static bool isSelectStageMenuCutscenePlayed
    {
        get
        {
            return instance.m_isSelectStageMenuCutscenePlayed;
        }

        set
        {
            instance.m_isSelectStageMenuCutscenePlayed = value;
        }
    }

    /// <summary>
    /// isSuperTayalmanMode enable or not.
    /// </summary>
    public static bool isSuperTayalmanMode {
        get {
            return instance.m_isSuperTayalman;
        }
        set {
            instance.m_isSuperTayalman = value;
        }
    }

    /// <summary>
    /// isUnlimitedForceEnergy enable or not.
    /// </summary>
    public static bool isUnlimitedForceEnergy
    {
        get
        {
            return instance.m_isUnlimitedForceEnergy;
        }
        set
        {
            instance.m_isUnlimitedForceEnergy = value;
        }
    }

    /// <summary>
    /// isIgnoreDamage enable or not.
    /// </summary>
    public static bool isIgnoreDamage
    {
        get
        {
            return instance.m_isIgnoreDamage;
        }
        set
        {
            instance.m_isIgnoreDamage = value;
        }
    }

    /// <summary>
    /// isIgnoreWaterDamage enable or not.
    /// </summary>
    public static bool isIgnoreWaterDamage
    {
        get
        {
            return instance.m_isIgnoreWaterDamage;
        }
        set
        {
            instance.m_isIgnoreWaterDamage = value;
        }
    }

    /// <summary>
    /// isDamageDisplay enable or not.
    /// </summary>
    public static bool isDamageDisplay
    {
        get {
            return instance.m_isDamageDisplay;
        }

        set {
            instance.m_isDamageDisplay = value;
        }
    }

    /// <summary>
    /// enable Vibration or not.
    /// </summary>
    public static bool enableVibration
    {
        get
        {
            return instance.m_isVibrationEnable;
        }
        set
        {
            // VibrationController is updated first, so it must exist before this setter is used.
            VibrationController.instance.enableVibration = value;
            instance.m_isVibrationEnable = value;
        }
    }

    /// <summary>
    /// If the input key reset to use the custom key setting.
    /// </summary>
    public static bool isUseBulletSettings
    {
        get; private set;
    }

    /// <summary>
    /// Single times playing time.
    /// </summary>
    public static float playTime {
        get; private set;
    }


    /// <summary>
    /// Time since the last frame (Read Only). 
    /// The same as Time.deltaTime, but different from Time.deltaTime, you'll still get the real delta time in slow motion ignore the time scale.
    /// </summary>
    public static float deltaTimeWithoutTimeScale
    {
        get; private set;
    }

    /// <summary>
    /// The realtime since the game started (Read Only). Different from Time.time, 
    /// you'll still get the real total time in slow motion ignore the time scale.
    /// </summary>
    public static float timeWithoutTimeScale
    {
        get; private set;
    }

    /// <summary>
    /// Time since the last frame (Read Only). This property provides the time between the current and previous frame.
    /// </summary>
    public static float deltaTime
    {
        get; private set;
    }

    /// <summary>
    /// The time at the beginning of this frame (Read Only). This is the time in seconds since the start of the game.
    /// </summary>
    public static float time
    {
        get; private set;
    }

    /// <summary>
    /// Get and set the music volume.
    /// </summary>
    public static float musicVolume
    {
        get {
            return instance.m_musicVolume;
        }
        set {
            instance.m_musicVolume = value;
        }
    }

    /// <summary>
    /// Get and set the sound volume.
    /// </summary>
    public static float soundVolume
    {
        get {
            return instance.m_soundVolume;
        }
        set {
            instance.m_soundVolume = value;
        }
    }


    /// <summary>
    /// Get and set total life.
    /// </summary>
    public static int Life
    {
        get; private set;
    }

    /// <summary>
    /// Get and set the amount of Zon.
    /// </summary>
    public static int Zon
    {
        get; private set;
    }

    /// <summary>
    /// The kill enemies
    /// </summary>
    public static int kills
    {
        get { return instance.m_kills; }
        set { instance.m_kills = value; }
    }

    /// <summary>
    /// The times of dead
    /// </summary>
    public static int deaths
    {
        get { return instance.m_deaths; }
        set { instance.m_deaths = value; }
    }

    /// <summary>
    /// Defeat the shadow boss.
    /// </summary>
    public static bool hasDefeatShadow
    {
        get { return instance.m_hasDefeatShadow; }
        set { instance.m_hasDefeatShadow = value; }
    }


    /// <summary>
    /// Not use Zon.
    /// </summary>
    public static bool hasNotUseZon
    {
        get { return instance.m_hasNotUseZON; }
        set { instance.m_hasNotUseZON = value; }
    }

    /// <summary>
    /// Not getting damaged.
    /// </summary>
    public static bool hasNotGettingDamaged
    {
        get { return instance.m_hasNotGettingDamaged; }
        set { instance.m_hasNotGettingDamaged = value; }
    }

    /// <summary>
    /// Not dead.
    /// </summary>
    public static bool hasNotDead
    {
        get { return instance.m_hasNotDead; }
        set { instance.m_hasNotDead = value; }
    }
    
    /// <summary>
    /// METHODS
    /// </summary>

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            // If the instance is not defind.
            instance = this;

            DontDestroyOnLoad(gameObject);

            // 設定 Zon 與 Life 的初始值
            Life = 3;
            Zon = 1;

            lastPlayedStage = StageType.IceField;
        }
        else if (instance != this)
        {
            // If the instance is defind already, destory self.
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Start is called just before any of the Update methods is called the first time.
    /// </summary>
    private void Start()
    {
        // Other singletons are read in Start rather than Awake, so their Awake has already run.
        InputController.instance.OverrideKeyBySystemSaveData();
        instance.m_isUnlockDie101Times = AchievementHandler.instance.achievementStats.isDeath101Times;
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {
        UpdateSystemTime();

        if (!m_isTimerStarted)
        {
            return;
        }

        // This only logs a warning; the timer is never stopped, so the warning repeats every frame
        // after the time runs out.
        if (Time.time - m_startTime > m_timeLength)
        {
            Debug.LogWarning("the value over TimeLength");
        }
    }

    /// <summary>
    /// Update System time.
    /// </summary>
    private void UpdateSystemTime()
    {
        // On the first frame m_lastTime is 0, so the delta equals the whole time since startup.
        deltaTimeWithoutTimeScale   = Time.realtimeSinceStartup - m_lastTime;
        m_lastTime                  = Time.realtimeSinceStartup;

        // This adds the real delta time, so it keeps running regardless of the time scale.
        timeWithoutTimeScale        += deltaTimeWithoutTimeScale;

        time                        = Time.time;
        deltaTime                   = Time.deltaTime;
    }

    /// <summary>
    /// Starts the timer.
    /// </summary>
    /// <param name="timeLength">Time length.</param>
    private void StartTimer(float timeLength)
    {
        m_timeLength    = timeLength;
        m_startTime     = Time.time;
        m_isTimerStarted = true;
    }

    /// <summary>
    /// Reset the playTime to 0.
    /// </summary>
    public static void ResetPlayTime()
    {
        playTime = 0f;
    }

    /// <summary>
    /// Set the play time.
    /// </summary>
    /// <param name="playtime">Setting the play timer.</param>
    public static void SetPlayTime(float playtime)
    {
        playTime = playtime;
    }

    /// <summary>
    /// Update the playTime.
    /// </summary>
    public static void UpdataPlayTime()
    {
        playTime += deltaTimeWithoutTimeScale;
    }

    /// <summary>
    /// Set the player's life equals to amount.
    /// </summary>
    /// <param name="amount">The ammount.</param>
    public static void SetLife(int amount)
    {
        Life = amount;
        // Life is kept within 0 to 30. For example, SetLife(45) stores 30 and AddLife(-5) from 3
        // stores 0.
        Life = Mathf.Clamp(Life, 0, 30);
    }

    /// <summary>
	/// Add the player's life by amount.
	/// </summary>
	/// <param name="amount">The ammount.</param>
    public static void AddLife(int amount)
    {
        Life += amount;
        Life = Mathf.Clamp(Life, 0, 30);
    }
	
	/// <summary>
	/// Cut the player's life by one.
	/// </summary>
	public static void CutLife()
	{
        // A death is recorded even when Life is already 0.
        hasNotDead = false;
        deaths++;

		if (Life > 0) {
            Life--;
		}
		
		Life = Mathf.Clamp(Life, 0, 30);

        // Update achievement stats.
        AchievementHandler.instance.achievementStats.deaths = deaths;
        AchievementHandler.instance.SaveAchievementStats();

        // The unlock flag is read once in Start, so the handler keeps being called after unlocking
        // until the next session.
        if (!GameDataCenter.instance.m_isUnlockDie101Times)
        {
            AchievementHandler.instance.HandleAchievement_32_Die101Times();
        }
	}

    /// <summary>
    /// Set the amount of Zon equals to amount.
    /// </summary>
    /// <param name="amount">The ammount.</param>
    public static void SetZon(int amount)
    {
        Zon = amount;
        // Zon is kept within 0 to 9. For example, AddZon(20) from 1 stores 9.
        Zon = Mathf.Clamp(Zon, 0, 9);
    }

    /// <summary>
	/// Add the amount of Zon by amount.
	/// </summary>
	/// <param name="amount">The ammount.</param>
    public static void AddZon(int amount)
    {
        Zon += amount;
        Zon = Mathf.Clamp(Zon, 0, 9);
    }

	/// <summary>
	/// Cut the amount of Zon by one.
	/// </summary>
	public static void CutZon()
	{
        hasNotUseZon = false;

		if (Zon > 0) {
            Zon--;
		}

		Zon = Mathf.Clamp(Zon, 0, 9);
	}

    public static void ResetAllGameAttribute()
    {
        hasNotDead              = true;
        hasNotGettingDamaged    = true;
        hasNotUseZon            = true;

        // Reset boss state
        hasDefeatShadow         = false;

        // Reset any player attributes.
        isSuperTayalmanMode     = false;
        // Life and Zon go back to their first-launch values.
        Life                    = 3;
        Zon                     = 1;

        // Reset all collections.
        for (int i = 0; i < isStageClear.Length; i++)
        {
            isStageClear[i]     = false;
        }

        // Index 0 is always left owned, so the starting weapon survives a reset.
        for (int i = 1; i < isWeaponGet.Length; i++)
        {
            isWeaponGet[i]      = false;
        }
        isWeaponGet[0]          = true;

        for (int i = 0; i < isSlateGet.Length; i++)
        {
            isSlateGet[i]       = false;
        }

        // Reset Zon state.
        // 0 => ZON_NONE
        // 1 => ZON_FIRE
        // 2 => ZON_EARTH
        // 3 => ZON_SILVER
        // 4 => ZON_UNICORN
        // 5 => ZON_PIXY
        // 6 => ZON_KING_OCTOPUS
        // 7 => ZON_TURTLE
        // 8 => ZON_PHOENIX

        for (int i = 1; i < isZonGet.Length; i++)
        {
            isZonGet[i] = false;
        }

        // Slot 0 is always marked as owned, so the zero entry stays available.
        isZonGet[0]             = true;
    }
    
    /// <summary>
	/// Updates the super Tayalman mode.
	/// </summary>
	public static void UpdateSuperTayalmanSlateCollection()
    {
        bool isFoundAll = true;

        // Slot 0 is skipped. The result is true only when slates 1 to 8 are all collected, and a
        // single missing slate turns the mode off.
        for (int i = 1; i < isSlateGet.Length; i++)
        {
            if (isFoundAll && isSlateGet[i])
            {
                isFoundAll = true;
            }
            else
            {
                isFoundAll = false;
                break;
            }
        }

        isSuperTayalmanMode = isFoundAll;
    }
}

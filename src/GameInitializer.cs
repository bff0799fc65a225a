/*
 * Runs the first-launch flow, where a marker file in persistent data decides whether this is the
 * first start. On later starts, Start restores the system save, applies the stored screen size and
 * loads the Prologue at once. On the first start, the screen is set to double size and a timed
 * state machine, driven from Update through the CurrentState delegate, waits, fades in and lets
 * the player move a cursor over the language labels. On confirm it saves the choice with default
 * options, then fades out and loads the Prologue. Each timed state counts m_stateTimer up with
 * GameDataCenter.deltaTime and resets it to zero before it switches.
 */
using UnityEngine;
using System.IO;

/// <summary> 游戏首次启动时的初始化与语言选择
/// </summary>
public class GameInitializer : UI
{

    [Header("UI Object")]
    [SerializeField]
    private UI2DSprite m_cursor;
    [SerializeField]
    private Transform m_rootPos;
    [SerializeField]
    private GameObject m_languageMenu;
    [Header("Language Label")]
    [SerializeField]
    private Transform[] m_languageTrans = new Transform[3];

    /// <summary> 当前选中的语言的索引值
    /// </summary>
    private int m_curIndex;
    //状态计时器
    private float m_stateTimer;
    //状态
    private System.Action CurrentState;
    //游戏第一次开始时的标识
    private bool m_isInitialized;


    /// <summary>
    /// 初始化
    /// <para>!!!!Awake内部启动不要用协程!!!!</para>
    /// </summary>
    private void Awake()
    {
        // With this off, the player stops updating while the window is not focused, so the timed
        // states below pause too.
        Application.runInBackground = false;

        //初始状态档
        var path = Application.persistentDataPath + "/initial.sti";
        // Start runs after Awake and branches on this result; an existing marker means an earlier
        // launch already passed through here.
        m_isInitialized = File.Exists(path);
        if (!m_isInitialized)
        {
            // The marker is created before any language is picked, so quitting during the menu
            // still makes the next launch skip it.
            File.Create(path);

            // The first launch always starts at double resolution, and the same value is recorded
            // in GameDataCenter so later code and saves see it.
            ResolutionController.SetDoubleResolution();
            GameDataCenter.screenSize = Option.ScreenSize.Double;
            // The menu is hidden here and shown again in Start, at the same time as the first
            // state is set.
            m_languageMenu.SetActive(false);
            return;
        }

    }

    private void Start()
    {
        if (m_isInitialized)
        {
            //加载系统存档
            if (SaveDataManager.hasSystemSaveFile)
                //重新获得语言设置
                SaveDataManager.instance.LoadSystemSaveData();

            // screenSize holds the loaded value when a system save exists; a value not listed here
            // makes no resolution call.
            switch (GameDataCenter.screenSize)
            {
                case Option.ScreenSize.Original:
                    ResolutionController.SetOriginalResolution();
                    break;
                case Option.ScreenSize.Double:
                    ResolutionController.SetDoubleResolution();
                    break;
                case Option.ScreenSize.Triple:
                    ResolutionController.SetTripleResolution();
                    break;
                case Option.ScreenSize.FullScreen:
                    ResolutionController.SetFullScreenResolution();
                    break;
            }

            // CurrentState stays null on this path, so Update does nothing while the Prologue
            // loads.
            SceneManager.instance.LoadLevel(SceneType.Prologue);
        }
        else
        {
            m_languageMenu.SetActive(true);
            // This starts the chain Ready, FadeIn, CheckLanguage, Check, FadeToPrologue, End.
            CurrentState = ReadyState;
        }
    }

    private void Update()
    {
        if (CurrentState != null)
            CurrentState();
    }

    //==============================================================

    private void ReadyState()
    {
        // This waits about one second of game time; with a deltaTime of 0.02 the timer reaches 1
        // after 50 frames, and the switch happens on the next frame.
        if (m_stateTimer < 1f)
            m_stateTimer += GameDataCenter.deltaTime;
        else
        {
            m_stateTimer = 0;
            FadeController.instance.FadeIn();
            CurrentState = FadeInState;
        }
    }

    private void FadeInState()
    {
        // This waits for the fade's configured duration, so selection input is not read while the
        // screen is still fading in.
        if (m_stateTimer < FadeController.instance.time)
            m_stateTimer += GameDataCenter.deltaTime;
        else
        {
            m_stateTimer = 0;
            CurrentState = CheckLanguageState;
        }
    }


    private void CheckLanguageState()
    {
        // Each up or down press moves m_curIndex one step and plays the select sound. At 0 only
        // down is accepted and at 3 only up, so keyboard or axis input starting from 0 keeps the
        // index within 0 to 3.
        switch (m_curIndex)
        {
            case 0:
                if (isKeyboardKeyDown || InputController.instance.isAxisDownClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 1:
                if (isKeyboardKeyUp || InputController.instance.isAxisUpClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || InputController.instance.isAxisDownClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 2:
                if (isKeyboardKeyUp || InputController.instance.isAxisUpClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || InputController.instance.isAxisDownClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 3:
                if (isKeyboardKeyUp || InputController.instance.isAxisUpClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                break;
            case 4:
                if (InputController.instance.isAxisUpClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (InputController.instance.isAxisDownClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 5:
                if (InputController.instance.isAxisUpClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (InputController.instance.isAxisDownClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 6:
                if (InputController.instance.isAxisUpClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (InputController.instance.isAxisDownClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 7:
                if (InputController.instance.isAxisUpClick)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                break;
        }
        // The cursor keeps the x of m_rootPos and takes the y of the label at the current index,
        // so it follows the selection every frame.
        m_cursor.transform.position = new Vector2(m_rootPos.position.x, m_languageTrans[m_curIndex].position.y);

        // Confirm accepts joystick button 0, joystick button 7 or Return.
        if (InputController.instance.GetKeyDown(KeyCode.JoystickButton0) || InputController.instance.GetKeyDown(KeyCode.JoystickButton7) || InputController.instance.GetKeyDown(KeyCode.Return))
        {
            // The index maps straight onto the Option.Language order, so the order of
            // m_languageTrans must match it; index 2 becomes (Option.Language)2.
            GameDataCenter.language = (Option.Language)m_curIndex;
            // The other first-run options get their defaults here, so they are written in the same
            // system save as the language.
            GameDataCenter.enableVibration = true;
            GameDataCenter.isDamageDisplay = false;
            SaveDataManager.instance.SaveSystemSaveDate();
            AudioManager.instance.PlaySound(SoundType.UI_Confirm);
            // Leaving this state on the same frame stops further confirm presses from saving
            // again.
            CurrentState = CheckState;
        }
    }


    private void CheckState()
    {
        // This gives a one-second pause after confirming before the fade-out starts.
        if (m_stateTimer < 1f)
            m_stateTimer += GameDataCenter.deltaTime;
        else
        {
            m_stateTimer = 0;
            FadeController.instance.FadeOut();
            CurrentState = FadeToPrologueState;
        }
    }

    private void FadeToPrologueState()
    {
        if (m_stateTimer < FadeController.instance.time)
            m_stateTimer += GameDataCenter.deltaTime;
        else
        {
            m_stateTimer = 0;
            // EndState is set before the load, so later frames in this scene do not start another
            // load.
            CurrentState = EndState;
            SceneManager.instance.LoadLevel(SceneType.Prologue);
        }
    }

    /// <summary>
    /// This is the empty final state, which Update keeps calling without effect.
    /// </summary>
    private void EndState() { }
}

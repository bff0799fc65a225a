/*
 * Runs an options screen as a state machine driven once per frame: Update calls whatever method
 * CurrentState holds. Each state method reads navigation input, moves one shared cursor sprite
 * and, on confirm or cancel, swaps the delegate and toggles which menu GameObject is shown. After
 * a short timed delay and a fade-in, the root list leads to sub-menus for language, vibration,
 * gamepad and keyboard bindings, screen size, damage display, audio volume and a reset prompt.
 * Settings go straight into GameDataCenter static fields and bindings into InputController. The
 * row index m_curIndex is reused by each list, so every transition sets it to a row valid for the
 * next state's label array.
 */
using UnityEngine;

/// <summary>
/// Screen controller built on the UI base class, which supplies the isKeyUp, isKeyDown, isKeyLeft,
/// isKeyRight, isKeyConfirm, isKeyCancel and isKeyPause flags that the state methods poll. Only one
/// state method runs per frame, and only one menu panel besides the reset overlay is meant to be
/// visible at a time.
/// </summary>
public class UIOptionMenu : UI
{
    /// <summary>
    /// m_cursor is the single sprite moved to mark the selected row in every list, and m_rootPos
    /// supplies its x coordinate in all the vertical lists, so only the y changes from row to row.
    /// </summary>
    [Header("Basic")]
    [SerializeField] UI2DSprite m_cursor;
    [SerializeField] Transform m_rootPos;
    /// <summary>
    /// Fixed cursor positions used only by the reset dialog: row 0 sends the cursor to
    /// m_checkPosYes and row 1 to m_checkPosNo.
    /// </summary>
    [SerializeField] Transform m_checkPosYes;
    [SerializeField] Transform m_checkPosNo;

    [Header("Root Menu Objects")]
    [SerializeField] GameObject m_rootMenu;
    /// <summary>
    /// One label per root row. Its transform's y places the cursor, and its Length sets the row
    /// that pressing up on row 0 jumps to.
    /// </summary>
    [SerializeField] UILabel[] m_rootLabels = new UILabel[7];

    [Header("Language Menu Objects")]
    [SerializeField] GameObject m_languageMenu;
    /// <summary>
    /// Row index here is cast straight to Option.Language on confirm, so label order must match
    /// that enum's order.
    /// </summary>
    [SerializeField] UILabel[] m_languageLabels = new UILabel[3];

    [Header("Control Menu Objects")]
    [SerializeField] GameObject m_vibrationMenu;
    /// <summary>
    /// Row 0 means vibration off and row 1 means on, matching how VibrationMenuState maps
    /// m_curIndex to enableVibration.
    /// </summary>
    [SerializeField] UILabel[] m_vibrationLabels = new UILabel[2];

    [Header("Button Config Menu Objects")]
    [SerializeField] GameObject m_buttonConfigMenu;
    /// <summary>
    /// Rows in order: shot, jump, slide, call, pause, prev, next; the matching key label list shows
    /// the gamepad button bound to each row.
    /// </summary>
    [SerializeField] UILabel[] m_buttonConfigLabels = new UILabel[7];
    /// <summary>
    /// Filled from InputController when the menu opens, blanked while a row waits for a new button,
    /// then set to the captured key's text.
    /// </summary>
    [SerializeField] UILabel[] m_buttonConfigKeyLabelList = new UILabel[7];

    [Header("Keyboard Config Menu Objects")]
    [SerializeField] GameObject m_keyboardConfigMenu;
    /// <summary>
    /// Same seven actions as the gamepad list, plus up, down, left and right in rows 7 to 10, each
    /// with a key label in the list below.
    /// </summary>
    [SerializeField] UILabel[] m_keyboardConfigLabels = new UILabel[11];
    [SerializeField] UILabel[] m_keyboardConfigKeyLabelList = new UILabel[11];

    [Header("Screen Size Menu Objects")]
    [SerializeField] GameObject m_screenSizeMenu;
    /// <summary>
    /// Rows map to Option.ScreenSize Original, Double, Triple and FullScreen, in that order.
    /// </summary>
    [SerializeField] UILabel[] m_screenSizeLabels = new UILabel[4];

    [Header("Damage Display Menu Objects")]
    [SerializeField] GameObject m_damageDisplayMenu;
    /// <summary>
    /// Row 0 turns the damage display off and row 1 turns it on.
    /// </summary>
    [SerializeField] UILabel[] m_damageDisplayLabelList = new UILabel[2];

    [Header("Audio Menu Objects")]
    [SerializeField] GameObject m_audioMenu;
    /// <summary>
    /// Row 0 is the music volume row and row 1 the sound volume row; left and right change the
    /// level on the current row.
    /// </summary>
    [SerializeField] UILabel[] m_audioMenuLabelList = new UILabel[2];
    /// <summary>
    /// Eleven sprites per bar, one for each level 0 to 10; sprites up to the current level are
    /// drawn white and the rest gray.
    /// </summary>
    [SerializeField] UI2DSprite[] m_musicVolumeSpriteList = new UI2DSprite[11];
    [SerializeField] UI2DSprite[] m_soundVolumeSpriteList = new UI2DSprite[11];

    /// <summary>
    /// Yes/No dialog opened over the root menu; the root panel stays active behind it.
    /// </summary>
    [Header("Check Reset Menu Objects")]
    [SerializeField] GameObject m_checkResetMenu;

    [Header("Check ButtonConfig Menu Objects")]
    [SerializeField] bool m_isShowCheckButtonMenu;
    [SerializeField] GameObject m_checkButtonMenu;

    /// <summary>
    /// Volume levels as whole steps 0 to 10, each step worth 0.1 of volume; GameDataCenter stores
    /// level * 0.1.
    /// </summary>
    int m_musicVolumeIndex;
    int m_soundVolumeIndex;

    /// <summary>
    /// m_curIndex is the selected row in whichever list is active and indexes that list's label
    /// array, so it must stay within that array's bounds. m_lastIndex keeps the root row chosen on
    /// entry so sub-menus can restore it on exit.
    /// </summary>
    int m_curIndex;
    int m_lastIndex;

    /// <summary>
    /// Numeric values of two KeyCode members, used as bounds when capturing a new binding: gamepad
    /// capture rejects anything below Joystick1Button0, keyboard capture rejects anything above
    /// Mouse0.
    /// </summary>
    int m_joystickKeyCodeInteger;
    int m_mouseKeyCodeInteger;

    /// <summary>
    /// Time accumulated from GameDataCenter.deltaTime by the timed states. Each timed state sets it
    /// back to 0 when it finishes so the next one starts counting from zero.
    /// </summary>
    float m_stateTimer;

    /// <summary>
    /// Delegate holding the state method Update calls each frame; assigning it is the only way
    /// states change.
    /// </summary>
    System.Action CurrentState;

    /// <summary>
    /// Text written into a key label while that row waits for a new binding.
    /// </summary>
    readonly string m_blankText = string.Empty;

    /// <summary>
    /// Sets the starting row, caches the KeyCode bounds, shows only the root panel and starts the
    /// state machine in ReadyState.
    /// </summary>
    void Awake()
    {
        m_curIndex = 0;

        m_joystickKeyCodeInteger = (int)KeyCode.Joystick1Button0;
        m_mouseKeyCodeInteger = (int)KeyCode.Mouse0;

        // m_keyboardConfigMenu is not in this list, so its starting visibility comes from the
        // scene setup.
        m_rootMenu.SetActive(true);
        m_languageMenu.SetActive(false);
        m_vibrationMenu.SetActive(false);
        m_buttonConfigMenu.SetActive(false);
        m_screenSizeMenu.SetActive(false);
        m_damageDisplayMenu.SetActive(false);
        m_audioMenu.SetActive(false);
        m_checkResetMenu.SetActive(false);
        m_checkButtonMenu.SetActive(false);

        // The root menu is visible from the first frame but ignores input until ReadyState and
        // FadeInState have run their timers.
        CurrentState = ReadyState;
    }

    /// <summary>
    /// Runs exactly one state per frame, so a state change made this frame takes effect on the next
    /// frame.
    /// </summary>
    void Update()
    {
        CurrentState();
    }

    /// <summary>
    /// Waits until m_stateTimer reaches 1, then starts the fade-in and the menu music and hands off
    /// to FadeInState.
    /// </summary>
    void ReadyState()
    {
        if (m_stateTimer < 1)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            // Resetting here lets FadeInState measure the fade time from zero.
            m_stateTimer = 0;
            FadeController.instance.FadeIn();

            AudioManager.instance.PlayMusic(MusicType.Menu);

            if (SaveDataManager.hasSystemSaveFile)
            {
            }

            CurrentState = FadeInState;
        }
    }

    /// <summary>
    /// Holds for FadeController.instance.time so the root menu only reacts to input once the
    /// fade-in has had that long to play.
    /// </summary>
    void FadeInState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;
            CurrentState = RootMenuState;
        }
    }

    /// <summary>
    /// Moves the root cursor up or down one row. Row 0 going up jumps to the last m_rootLabels
    /// entry, and row 8 going down returns to 0. The cursor is then placed on the selected label,
    /// and confirm, Return or pause opens the sub-menu for that row.
    /// </summary>
    void RootMenuState()
    {
        switch (m_curIndex)
        {
            // Up on the first row wraps to the last label, e.g. with nine labels it goes to row 8.
            case 0:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = m_rootLabels.Length - 1;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 1:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 2:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 3:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 4:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 5:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 6:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 7:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            // Last handled row: pressing down here wraps to row 0, closing the loop with row 0's
            // wrap upward.
            case 8:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                break;
            default:
                break;
        }

        // Keeps the root x and takes the label's y, so the cursor lines up with the chosen row
        // whatever the label spacing.
        m_cursor.transform.position = new Vector2
            (
                m_rootPos.position.x,
                m_rootLabels[m_curIndex].transform.position.y
            );

        // Return, confirm or pause all count as accepting the highlighted row.
        if (InputController.instance.GetKeyDown(KeyCode.Return) || isKeyConfirm || isKeyPause)
        {
            // Saved before m_curIndex is reused by the sub-menu, so leaving the sub-menu can put
            // the root cursor back on this row.
            m_lastIndex = m_curIndex;

            switch (m_curIndex)
            {
                case 0:
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_languageMenu.SetActive(true);
                    m_rootMenu.SetActive(false);
                    // Starts the language cursor on the stored language, e.g. a stored value of 2
                    // highlights row 2.
                    m_curIndex = (int)GameDataCenter.language;
                    CurrentState = LanguageMenuState;
                    break;
                case 1:
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_vibrationMenu.SetActive(true);
                    m_rootMenu.SetActive(false);
                    // Starts on row 1 if vibration is on, else row 0, matching the vibration label
                    // order.
                    m_curIndex = GameDataCenter.enableVibration ? 1 : 0;
                    CurrentState = VibrationMenuState;
                    break;
                case 2:
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_buttonConfigMenu.SetActive(true);
                    m_rootMenu.SetActive(false);
                    // Binding lists open on row 0, and their key labels are refreshed from
                    // InputController each time so they show the current bindings.
                    m_curIndex = 0;
                    CurrentState = ButtonConfigMenuState;
                    m_buttonConfigKeyLabelList[0].text = InputController.KeyCodeToString(InputController.ShotByButton);
                    m_buttonConfigKeyLabelList[1].text = InputController.KeyCodeToString(InputController.JumpByButton);
                    m_buttonConfigKeyLabelList[2].text = InputController.KeyCodeToString(InputController.SlideByButton);
                    m_buttonConfigKeyLabelList[3].text = InputController.KeyCodeToString(InputController.CallByButton);
                    m_buttonConfigKeyLabelList[4].text = InputController.KeyCodeToString(InputController.PauseByButton);
                    m_buttonConfigKeyLabelList[5].text = InputController.KeyCodeToString(InputController.PrevByButton);
                    m_buttonConfigKeyLabelList[6].text = InputController.KeyCodeToString(InputController.NextByButton);
                    break;
                case 3:
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_keyboardConfigMenu.SetActive(true);
                    m_rootMenu.SetActive(false);
                    m_curIndex = 0;
                    CurrentState = KeyboardConfigMenuState;
                    m_keyboardConfigKeyLabelList[0].text = InputController.KeyCodeToString(InputController.Shot);
                    m_keyboardConfigKeyLabelList[1].text = InputController.KeyCodeToString(InputController.Jump);
                    m_keyboardConfigKeyLabelList[2].text = InputController.KeyCodeToString(InputController.Slide);
                    m_keyboardConfigKeyLabelList[3].text = InputController.KeyCodeToString(InputController.Call);
                    m_keyboardConfigKeyLabelList[4].text = InputController.KeyCodeToString(InputController.Pause);
                    m_keyboardConfigKeyLabelList[5].text = InputController.KeyCodeToString(InputController.Prev);
                    m_keyboardConfigKeyLabelList[6].text = InputController.KeyCodeToString(InputController.Next);
                    m_keyboardConfigKeyLabelList[7].text = InputController.KeyCodeToString(InputController.Up);
                    m_keyboardConfigKeyLabelList[8].text = InputController.KeyCodeToString(InputController.Down);
                    m_keyboardConfigKeyLabelList[9].text = InputController.KeyCodeToString(InputController.Left);
                    m_keyboardConfigKeyLabelList[10].text = InputController.KeyCodeToString(InputController.Right);
                    break;
                case 4:
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_screenSizeMenu.SetActive(true);
                    m_rootMenu.SetActive(false);
                    // Starts the cursor on the stored screen size by casting its enum value to a
                    // row.
                    m_curIndex = (int)GameDataCenter.screenSize;
                    CurrentState = ScreenSizeMenuState;
                    break;
                case 5:
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_damageDisplayMenu.SetActive(true);
                    m_rootMenu.SetActive(false);
                    // Row 1 if the damage display is on, else row 0.
                    m_curIndex = GameDataCenter.isDamageDisplay ? 1 : 0;
                    CurrentState = DamageDisplayMenuState;
                    break;
                case 6:
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                    // Converts stored volume to a 0–10 level by truncation, e.g. 0.5 becomes 5 and
                    // 1.0 becomes 10; the bars are coloured before the panel is shown.
                    m_musicVolumeIndex = (int)(GameDataCenter.musicVolume * 10);
                    m_soundVolumeIndex = (int)(GameDataCenter.soundVolume * 10);
                    UpdataMusicVolumeSpriteColor(m_musicVolumeIndex);
                    UpdataSoundVolumeSpriteColor(m_soundVolumeIndex);
                    m_audioMenu.SetActive(true);
                    m_rootMenu.SetActive(false);
                    CurrentState = AudioMenuState;
                    break;
                case 7:
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    // The reset dialog opens over the root panel, which is left active; the cursor
                    // starts on row 0, the Yes position.
                    m_curIndex = 0;
                    m_checkResetMenu.SetActive(true);
                    CurrentState = CheckResetState;
                    break;
                case 8:
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    // Starts the fade-out; FadeToTitleState waits out the fade before saving and
                    // changing scene.
                    FadeController.instance.FadeOut();
                    CurrentState = FadeToTitleState;
                    break;
            }
        }
    }

    /// <summary>
    /// Language list navigation uses only isKeyUp and isKeyDown. Rows 0 to 3 form a loop: up on row
    /// 0 goes to 3 and down on row 3 goes to 0. Confirm stores the row as the language; cancel
    /// leaves it as it was. Both return to the root row saved in m_lastIndex.
    /// </summary>
    void LanguageMenuState()
    {
        switch (m_curIndex)
        {
            case 0:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    // Up on the first row wraps to row 3.
                    m_curIndex = 3;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 1:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 2:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 3:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    // Down on row 3 wraps to row 0, so moving from rows 0 to 3 never reaches rows
                    // 4 to 7.
                    m_curIndex = 0;
                }
                break;
            // Rows 4 to 7 are reached only if m_curIndex starts there from the stored language
            // value; from there down steps upward to row 7, which only accepts up.
            case 4:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 5:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 6:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 7:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                break;
        }

        m_cursor.transform.position = new Vector2
            (
                m_rootPos.position.x,
                m_languageLabels[m_curIndex].transform.position.y
            );

        if (InputController.instance.GetKeyDown(KeyCode.Return) || isKeyConfirm || isKeyPause)
        {
            // The row number becomes the Option.Language value, e.g. row 1 stores the enum member
            // whose value is 1.
            GameDataCenter.language = (Option.Language)m_curIndex;

            AudioManager.instance.PlaySound(SoundType.UI_Confirm);
            CurrentState = RootMenuState;
            m_languageMenu.SetActive(false);
            m_rootMenu.SetActive(true);
            m_curIndex = m_lastIndex;
        }
        else if (InputController.instance.GetKeyDown(KeyCode.Escape) || isKeyCancel)
        {
            // Cancel writes nothing to GameDataCenter, so the previous language stays.
            AudioManager.instance.PlaySound(SoundType.UI_Cancel);
            CurrentState = RootMenuState;
            m_languageMenu.SetActive(false);
            m_rootMenu.SetActive(true);
            m_curIndex = m_lastIndex;
        }
    }

    /// <summary>
    /// Two-row toggle: up or down on either row switches to the other. Confirm turns vibration on
    /// for row 1 and off for row 0, then returns to the root menu; cancel returns without changing
    /// the setting.
    /// </summary>
    void VibrationMenuState()
    {
        switch (m_curIndex)
        {
            case 0:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 1;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 1;
                }
                break;
            case 1:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                break;
        }

        m_cursor.transform.position = new Vector2
            (
                m_rootPos.position.x,
                m_vibrationLabels[m_curIndex].transform.position.y
            );

        if (InputController.instance.GetKeyDown(KeyCode.Return) || isKeyConfirm || isKeyPause)
        {
            // The flag is written here and again in the branch below with the same value; the
            // branch also triggers a one-shot vibration call.
            GameDataCenter.enableVibration = m_curIndex > 0 ? true : false;
            if (m_curIndex > 0)
            {
                GameDataCenter.enableVibration = true;
                // Turning vibration on sends a one-shot call with arguments (1, 1); turning it off
                // sends (0, 0).
                VibrationController.instance.SetVibrationOneShot(1, 1);
            }
            else
            {
                GameDataCenter.enableVibration = false;
                VibrationController.instance.SetVibrationOneShot(0, 0);
            }

            AudioManager.instance.PlaySound(SoundType.UI_Confirm);
            CurrentState = RootMenuState;
            m_vibrationMenu.SetActive(false);
            m_rootMenu.SetActive(true);
            m_curIndex = m_lastIndex;
        }
        else if (InputController.instance.GetKeyDown(KeyCode.Escape) || isKeyCancel)
        {
            AudioManager.instance.PlaySound(SoundType.UI_Cancel);
            CurrentState = RootMenuState;
            m_vibrationMenu.SetActive(false);
            m_rootMenu.SetActive(true);
            m_curIndex = m_lastIndex;
        }
    }

    /// <summary>
    /// Seven rows without wrap-around: row 0 ignores up and row 6 ignores down. Return or pause
    /// picks the row for rebinding and switches to CheckButtonConfigState; Escape or cancel goes
    /// back to the root menu.
    /// </summary>
    void ButtonConfigMenuState()
    {
        switch (m_curIndex)
        {
            case 0:
                if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 1:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 2:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 3:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 4:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 5:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 6:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {

                }
                break;
        }

        m_cursor.transform.position = new Vector2
            (
                m_rootPos.position.x,
                m_buttonConfigLabels[m_curIndex].transform.position.y
            );

        // isKeyConfirm is not checked here; only Return or pause starts rebinding a gamepad row.
        if (InputController.instance.GetKeyDown(KeyCode.Return) || isKeyPause)
        {
            AudioManager.instance.PlaySound(SoundType.UI_Select);

            // Blanks the row's key label while it waits; CheckButtonConfigState writes the new
            // key's text once a button is accepted.
            m_buttonConfigKeyLabelList[m_curIndex].text = m_blankText;
            // m_curIndex is left on the chosen row because the capture state uses it to pick which
            // action to rebind.
            CurrentState = CheckButtonConfigState;

            if (m_isShowCheckButtonMenu)
            {
                m_checkButtonMenu.SetActive(true);
            }
        }
        else if (InputController.instance.GetKeyDown(KeyCode.Escape) || isKeyCancel)
        {
            // Leaving the binding list needs no saving here, since each binding was already handed
            // to InputController when captured.
            AudioManager.instance.PlaySound(SoundType.UI_Cancel);
            CurrentState = RootMenuState;
            m_buttonConfigMenu.SetActive(false);
            m_rootMenu.SetActive(true);
            m_curIndex = m_lastIndex;
        }
    }

    /// <summary>
    /// Eleven rows without wrap-around: row 0 ignores up and row 10 ignores down. Return or Space
    /// picks the row and switches to CheckKeyboardConfigState; Escape, Backspace or cancel goes
    /// back to the root menu.
    /// </summary>
    void KeyboardConfigMenuState()
    {
        switch (m_curIndex)
        {
            case 0:
                if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 1:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 2:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 3:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 4:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 5:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 6:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 7:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 8:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 9:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 10:
                if (isKeyboardKeyUp || isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyboardKeyDown || isKeyDown)
                {

                }
                break;
        }

        m_cursor.transform.position = new Vector2
            (
                m_rootPos.position.x,
                m_keyboardConfigLabels[m_curIndex].transform.position.y
            );

        // Only the fixed Return and Space keys start a capture here, not the remappable confirm or
        // pause flags.
        if (InputController.instance.GetKeyDown(KeyCode.Return) || InputController.instance.GetKeyDown(KeyCode.Space))
        {
            AudioManager.instance.PlaySound(SoundType.UI_Select);

            // The row's key label is blanked until a key is captured; m_curIndex stays on the row
            // so the capture state knows which action to set.
            m_keyboardConfigKeyLabelList[m_curIndex].text = m_blankText;
            CurrentState = CheckKeyboardConfigState;

            if (m_isShowCheckButtonMenu)
            {
                m_checkButtonMenu.SetActive(true);
            }
        }
        else if (InputController.instance.GetKeyDown(KeyCode.Escape) || InputController.instance.GetKeyDown(KeyCode.Backspace) || isKeyCancel)
        {
            // Backspace also leaves this list, alongside Escape and the cancel flag.
            AudioManager.instance.PlaySound(SoundType.UI_Cancel);
            CurrentState = RootMenuState;
            m_keyboardConfigMenu.SetActive(false);
            m_rootMenu.SetActive(true);
            m_curIndex = m_lastIndex;
        }
    }

    /// <summary>
    /// Four rows that loop (up on 0 goes to 3, down on 3 goes to 0). Confirm applies the chosen
    /// resolution at once and stores it but stays in this menu; only Escape or cancel returns to
    /// the root.
    /// </summary>
    void ScreenSizeMenuState()
    {
        switch (m_curIndex)
        {
            case 0:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 3;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 1:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 2:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex++;
                }
                break;
            case 3:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex--;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                break;
        }

        m_cursor.transform.position = new Vector2
            (
                m_rootPos.position.x,
                m_screenSizeLabels[m_curIndex].transform.position.y
            );

        // Confirm applies the chosen size right away by calling Screen.SetResolution through the
        // helpers below, then records it in GameDataCenter.
        if (InputController.instance.GetKeyDown(KeyCode.Return) || isKeyConfirm || isKeyPause)
        {
            // Screen Resolution
            switch (m_curIndex)
            {
                case 0:
                    SetOriginalResolution();
                    GameDataCenter.screenSize = Option.ScreenSize.Original;
                    break;
                case 1:
                    SetDoubleResolution();
                    GameDataCenter.screenSize = Option.ScreenSize.Double;
                    break;
                case 2:
                    SetTripleResolution();
                    GameDataCenter.screenSize = Option.ScreenSize.Triple;
                    break;
                case 3:
                    SetFullResolution();
                    GameDataCenter.screenSize = Option.ScreenSize.FullScreen;
                    break;
            }

            // CurrentState is not changed here, so the player can keep trying sizes until they
            // cancel out.
            AudioManager.instance.PlaySound(SoundType.UI_Confirm);
        }
        else if (InputController.instance.GetKeyDown(KeyCode.Escape) || isKeyCancel)
        {
            AudioManager.instance.PlaySound(SoundType.UI_Cancel);
            CurrentState = RootMenuState;
            m_screenSizeMenu.SetActive(false);
            m_rootMenu.SetActive(true);
            m_curIndex = m_lastIndex;
        }
    }

    /// <summary>
    /// Two-row toggle like the vibration menu. Confirm sets isDamageDisplay from the row (0 off, 1
    /// on) and returns to the root; cancel returns without changing it.
    /// </summary>
    void DamageDisplayMenuState()
    {
        switch (m_curIndex)
        {
            case 0:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 1;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 1;
                }
                break;
            case 1:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                break;
        }

        m_cursor.transform.position = new Vector2
            (
                m_rootPos.position.x,
                m_damageDisplayLabelList[m_curIndex].transform.position.y
            );

        if (InputController.instance.GetKeyDown(KeyCode.Return) || isKeyConfirm || isKeyPause)
        {
            switch (m_curIndex)
            {
                case 0:
                    GameDataCenter.isDamageDisplay = false;
                    break;
                case 1:
                    GameDataCenter.isDamageDisplay = true;
                    break;
            }

            AudioManager.instance.PlaySound(SoundType.UI_Confirm);
            CurrentState = RootMenuState;
            m_damageDisplayMenu.SetActive(false);
            m_rootMenu.SetActive(true);
            m_curIndex = m_lastIndex;
        }
        else if (InputController.instance.GetKeyDown(KeyCode.Escape) || isKeyCancel)
        {
            AudioManager.instance.PlaySound(SoundType.UI_Cancel);
            CurrentState = RootMenuState;
            m_damageDisplayMenu.SetActive(false);
            m_rootMenu.SetActive(true);
            m_curIndex = m_lastIndex;
        }
    }

    /// <summary>
    /// Up or down switches between the music row and the sound row. Left or right changes that
    /// row's level by one step, clamped to 0–10, then redraws its bar, stores the new volume and
    /// applies it to AudioManager at once. Only Escape or cancel leaves, and since changes are
    /// already stored, leaving keeps them.
    /// </summary>
    void AudioMenuState()
    {
        switch (m_curIndex)
        {
            case 0:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 1;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 1;
                }
                else if (isKeyLeft)
                {
                    // Worked step: at level 5, left gives 4, the bar lights sprites 0–4, and
                    // volume becomes 0.4. At level 0, left gives -1, which the clamp brings back
                    // to 0.
                    m_musicVolumeIndex--;
                    m_musicVolumeIndex = Mathf.Clamp(m_musicVolumeIndex, 0, 10);
                    UpdataMusicVolumeSpriteColor(m_musicVolumeIndex);
                    GameDataCenter.musicVolume = m_musicVolumeIndex * 0.1f;
                    AudioManager.instance.SetMusicVolume(m_musicVolumeIndex * 0.1f);
                    // The select sound plays after the new volume is set, so the sound row's
                    // feedback plays at the level just chosen.
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                }
                else if (isKeyRight)
                {
                    // Right at level 10 gives 11, which the clamp brings back to 10, so the volume
                    // never goes above 1.0.
                    m_musicVolumeIndex++;
                    m_musicVolumeIndex = Mathf.Clamp(m_musicVolumeIndex, 0, 10);
                    UpdataMusicVolumeSpriteColor(m_musicVolumeIndex);
                    GameDataCenter.musicVolume = m_musicVolumeIndex * 0.1f;
                    AudioManager.instance.SetMusicVolume(m_musicVolumeIndex * 0.1f);
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                }
                break;
            case 1:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                else if (isKeyLeft)
                {
                    m_soundVolumeIndex--;
                    m_soundVolumeIndex = Mathf.Clamp(m_soundVolumeIndex, 0, 10);
                    UpdataSoundVolumeSpriteColor(m_soundVolumeIndex);
                    GameDataCenter.soundVolume = m_soundVolumeIndex * 0.1f;
                    AudioManager.instance.SetSoundVolume(m_soundVolumeIndex * 0.1f);
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                }
                else if (isKeyRight)
                {
                    m_soundVolumeIndex++;
                    m_soundVolumeIndex = Mathf.Clamp(m_soundVolumeIndex, 0, 10);
                    UpdataSoundVolumeSpriteColor(m_soundVolumeIndex);
                    GameDataCenter.soundVolume = m_soundVolumeIndex * 0.1f;
                    AudioManager.instance.SetSoundVolume(m_soundVolumeIndex * 0.1f);
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                }
                break;
        }

        m_cursor.transform.position = new Vector2
            (
                m_rootPos.position.x,
                m_audioMenuLabelList[m_curIndex].transform.position.y
            );

        // There is no confirm branch: volume changes are stored as they are made, and this only
        // closes the panel and restores the root row.
        if (InputController.instance.GetKeyDown(KeyCode.Escape) || isKeyCancel)
        {
            AudioManager.instance.PlaySound(SoundType.UI_Cancel);
            CurrentState = RootMenuState;
            m_audioMenu.SetActive(false);
            m_rootMenu.SetActive(true);
            m_curIndex = m_lastIndex;
        }
    }

    /// <summary>
    /// Waits for any input, reads the pressed KeyCode from InputController and, if it is a joystick
    /// button, binds it to the action for the current row and shows its name. The state starts on
    /// the frame after the press that opened it, because Update runs one state per frame.
    /// </summary>
    void CheckButtonConfigState()
    {
        if (InputController.anyKeyDown)
        {
            KeyCode key = InputController.ReturnKeyCode();

            int i = (int)key;

            // Any KeyCode below Joystick1Button0, such as keyboard keys or mouse buttons, gets the
            // error sound. The early return keeps this state active with the label still blank, so
            // the player can press another button.
            if (i < m_joystickKeyCodeInteger)
            {
                AudioManager.instance.PlaySound(SoundType.UI_Error);
                return;
            }

            // Row order matches the label rows, e.g. row 3 binds CallByButton and updates label 3.
            switch (m_curIndex)
            {
                case 0:
                    InputController.SetKey(InputController.ActionType.ShotByButton, key);
                    m_buttonConfigKeyLabelList[0].text = InputController.KeyCodeToString(key);
                    break;
                case 1:
                    InputController.SetKey(InputController.ActionType.JumpByButton, key);
                    m_buttonConfigKeyLabelList[1].text = InputController.KeyCodeToString(key);
                    break;
                case 2:
                    InputController.SetKey(InputController.ActionType.SlideByButton, key);
                    m_buttonConfigKeyLabelList[2].text = InputController.KeyCodeToString(key);
                    break;
                case 3:
                    InputController.SetKey(InputController.ActionType.CallByButton, key);
                    m_buttonConfigKeyLabelList[3].text = InputController.KeyCodeToString(key);
                    break;
                case 4:
                    InputController.SetKey(InputController.ActionType.PauseByButton, key);
                    m_buttonConfigKeyLabelList[4].text = InputController.KeyCodeToString(key);
                    break;
                case 5:
                    InputController.SetKey(InputController.ActionType.PrevByButton, key);
                    m_buttonConfigKeyLabelList[5].text = InputController.KeyCodeToString(key);
                    break;
                case 6:
                    InputController.SetKey(InputController.ActionType.NextByButton, key);
                    m_buttonConfigKeyLabelList[6].text = InputController.KeyCodeToString(key);
                    break;
            }

            AudioManager.instance.PlaySound(SoundType.UI_Confirm);

            if (m_isShowCheckButtonMenu)
            {
                m_checkButtonMenu.SetActive(false);
            }

            // Goes back to the list with m_curIndex still on the row just bound.
            CurrentState = ButtonConfigMenuState;
        }
    }

    /// <summary>
    /// Same capture flow as the gamepad version, but for the eleven keyboard actions and with the
    /// opposite range check.
    /// </summary>
    void CheckKeyboardConfigState()
    {
        if (InputController.anyKeyDown)
        {
            KeyCode key = InputController.ReturnKeyCode();

            int i = (int)key;

            // Only values above Mouse0 are rejected, so keyboard keys and Mouse0 itself are
            // accepted while other mouse buttons and joystick codes get the error sound and keep
            // waiting.
            if (i > m_mouseKeyCodeInteger)
            {
                AudioManager.instance.PlaySound(SoundType.UI_Error);
                return;
            }

            // Rows 7 to 10 bind the four directions Up, Down, Left and Right, after the seven
            // action rows.
            switch (m_curIndex)
            {
                case 0:
                    InputController.SetKey(InputController.ActionType.Shot, key);
                    m_keyboardConfigKeyLabelList[0].text = InputController.KeyCodeToString(key);
                    break;
                case 1:
                    InputController.SetKey(InputController.ActionType.Jump, key);
                    m_keyboardConfigKeyLabelList[1].text = InputController.KeyCodeToString(key);
                    break;
                case 2:
                    InputController.SetKey(InputController.ActionType.Slide, key);
                    m_keyboardConfigKeyLabelList[2].text = InputController.KeyCodeToString(key);
                    break;
                case 3:
                    InputController.SetKey(InputController.ActionType.Call, key);
                    m_keyboardConfigKeyLabelList[3].text = InputController.KeyCodeToString(key);
                    break;
                case 4:
                    InputController.SetKey(InputController.ActionType.Pause, key);
                    m_keyboardConfigKeyLabelList[4].text = InputController.KeyCodeToString(key);
                    break;
                case 5:
                    InputController.SetKey(InputController.ActionType.Prev, key);
                    m_keyboardConfigKeyLabelList[5].text = InputController.KeyCodeToString(key);
                    break;
                case 6:
                    InputController.SetKey(InputController.ActionType.Next, key);
                    m_keyboardConfigKeyLabelList[6].text = InputController.KeyCodeToString(key);
                    break;
                case 7:
                    InputController.SetKey(InputController.ActionType.Up, key);
                    m_keyboardConfigKeyLabelList[7].text = InputController.KeyCodeToString(key);
                    break;
                case 8:
                    InputController.SetKey(InputController.ActionType.Down, key);
                    m_keyboardConfigKeyLabelList[8].text = InputController.KeyCodeToString(key);
                    break;
                case 9:
                    InputController.SetKey(InputController.ActionType.Left, key);
                    m_keyboardConfigKeyLabelList[9].text = InputController.KeyCodeToString(key);
                    break;
                case 10:
                    InputController.SetKey(InputController.ActionType.Right, key);
                    m_keyboardConfigKeyLabelList[10].text = InputController.KeyCodeToString(key);
                    break;
            }

            AudioManager.instance.PlaySound(SoundType.UI_Confirm);

            if (m_isShowCheckButtonMenu)
            {
                m_checkButtonMenu.SetActive(false);
            }

            // Returns to the keyboard list with the cursor still on the row just bound.
            CurrentState = KeyboardConfigMenuState;
        }
    }

    /// <summary>
    /// Yes/No prompt over the root menu. Row 0 (Yes) sits at m_checkPosYes and row 1 (No) at
    /// m_checkPosNo, moved with right and left only. On confirm, Yes restores default settings;
    /// either choice closes the dialog and returns to root row 0.
    /// </summary>
    void CheckResetState()
    {
        switch (m_curIndex)
        {
            case 0:
                // The cursor position is reset every frame from the current row, so it follows the
                // row change on the next frame.
                m_cursor.transform.position = new Vector2(m_checkPosYes.position.x, m_checkPosYes.position.y);
                if (isKeyRight)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 1;
                }
                break;
            case 1:
                m_cursor.transform.position = new Vector2(m_checkPosNo.position.x, m_checkPosNo.position.y);
                if (isKeyLeft)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                break;
        }

        // There is no cancel branch; the dialog closes only through confirm, Return or pause on
        // one of the two rows.
        if (InputController.instance.GetKeyDown(KeyCode.Return) || isKeyConfirm || isKeyPause)
        {
            switch (m_curIndex)
            {
                // Row 1 (No) changes nothing but still closes the dialog with the confirm sound.
                case 1:
                    break;
                case 0:
                    // Reset Option
                    GameDataCenter.isDamageDisplay = false;
                    // Defaults written on Yes: damage display off, vibration off, Original screen
                    // size, music 0.5 and sound 1.0. Only GameDataCenter is updated here; no
                    // AudioManager or Screen call is made in this branch.
                    GameDataCenter.enableVibration = false;
                    GameDataCenter.screenSize = Option.ScreenSize.Original;
                    GameDataCenter.musicVolume = 0.5f;
                    GameDataCenter.soundVolume = 1f;

                    // Restores keyboard bindings through InputController; no gamepad binding reset
                    // is called here.
                    InputController.instance.ResetDefaultKeyboardKey();
                    break;
            }

            AudioManager.instance.PlaySound(SoundType.UI_Confirm);
            // Only the overlay is hidden, because the root panel stayed active while the dialog
            // was open.
            m_checkResetMenu.SetActive(false);
            CurrentState = RootMenuState;
            // The root cursor goes back to row 0 rather than to m_lastIndex.
            m_curIndex = 0;
        }
    }

    /// <summary>
    /// Waits for the fade-out to last FadeController.instance.time, then switches to EndState
    /// before saving, stopping the music and loading the title scene.
    /// </summary>
    void FadeToTitleState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;
            // Switching to EndState first means later frames do nothing, so the save and scene
            // load are not repeated while the new scene loads.
            CurrentState = EndState;

            // Saves system data, including the settings changed on this screen, before the scene
            // changes.
            SaveDataManager.instance.SaveSystemSaveDate();

            AudioManager.instance.StopMusic();
            SceneManager.instance.LoadLevel(SceneType.TitleMenu);
        }
    }

    /// <summary>
    /// Final state with no work, left running until the scene load replaces this object.
    /// </summary>
    void EndState()
    {

    }

    /// <summary>
    /// The three fixed sizes are windowed and scale 320x200 by 1, 2 and 3: 320x200, 640x400 and
    /// 960x600.
    /// </summary>
    void SetOriginalResolution()
    {
        Screen.SetResolution(320, 200, false);
    }

    void SetDoubleResolution()
    {
        Screen.SetResolution(640, 400, false);
    }

    void SetTripleResolution()
    {
        Screen.SetResolution(960, 600, false);
    }

    /// <summary>
    /// Full screen uses the monitor's current resolution from Screen.currentResolution with the
    /// fullscreen flag set.
    /// </summary>
    void SetFullResolution()
    {
        Resolution res = Screen.currentResolution;
        Screen.SetResolution(res.width, res.height, true);
    }

    /// <summary>
    /// Redraws the music bar for a level. Each of the 11 sprites is set gray, then white if its
    /// index is at or below the level. Example: level 3 makes sprites 0–3 white and 4–10 gray, and
    /// level 0 still lights sprite 0.
    /// </summary>
    void UpdataMusicVolumeSpriteColor(int index)
    {
        // Reset
        for (int i = 0; i < 11; i++)
        {
            // Gray is set first and then replaced with white when the index is in range, so each
            // sprite gets exactly one final colour per call.
            m_musicVolumeSpriteList[i].color = Color.gray;

            if (i <= index)
            {
                m_musicVolumeSpriteList[i].color = Color.white;
            }
        }
    }

    /// <summary>
    /// Same bar logic as the music version, applied to m_soundVolumeSpriteList, e.g. level 10 makes
    /// all 11 sprites white.
    /// </summary>
    void UpdataSoundVolumeSpriteColor(int index)
    {
        for (int i = 0; i < 11; i++)
        {
            m_soundVolumeSpriteList[i].color = Color.gray;

            if (i <= index)
            {
                m_soundVolumeSpriteList[i].color = Color.white;
            }
        }
    }
}

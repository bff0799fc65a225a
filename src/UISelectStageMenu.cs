/*
 * Drives the stage select screen as a frame-by-frame state machine: Update calls whatever method
 * CurrentState holds, and each state method either waits on m_stateTimer or reads input, then
 * hands off by assigning the next method. The flow starts with a one-second ready wait and a
 * fade-in. It then enters either the normal selection state or, after the eighth clear, the final
 * one, followed by a one-second confirm pause, an optional boss intro, a fade-out and a scene
 * load, after which EndState idles. m_curIndex is shared by every state: during selection it is
 * the highlighted icon (0 leads to the final or prototype route, 1 to 8 are stages), and in the
 * return-to-title dialog it is the yes/no choice. Each state that leaves a timed wait resets
 * m_stateTimer to zero, so the next state counts from zero.
 */
using UnityEngine;
using System.Collections;

public class UISelectStageMenu : UI 
{
    #region Inspector variables

    [Header("Attribute")]
    [SerializeField]
    private bool m_isCanFinalSelect;
    [SerializeField]
    private bool m_isCanEnterPrototypeStage;

    [Header("Attribute")]
    [SerializeField]
    private GameObject m_selectFrame;

    [Header("Sprites")]
    [SerializeField]
    Sprite m_clearSprite;
    [SerializeField]
    Sprite m_shadowSprite;
    [SerializeField]
    Sprite m_babusaSprite;
    [SerializeField]
    private Sprite[] m_initialSprite = new Sprite[9];
    [SerializeField]
    private UI2DSprite m_iconFinal;

    [Header("Other")]
    [SerializeField]
    private Animator m_introAnimator;

    [Header("Icons")]
    [SerializeField]
    private UI2DSprite[] m_icons = new UI2DSprite[9];

    [Header("Check Menu")]
    [SerializeField]
    private GameObject m_checkMenuGameObject;
    [SerializeField]
    private Transform m_checkCursor;
    [SerializeField]
    private Transform m_checkYesPos;
    [SerializeField]
    private Transform m_checkNoPos;

    #endregion Inspector variables End.

    #region private variables

    /// <summary>
    /// Set only in FinalSelectMenuState, and only while the call key is held on index 0; both
    /// selection states read it on confirm.
    /// </summary>
    private bool m_isPrototypeStageReady = false;
    private int m_curIndex = 0;
    private float m_stateTimer = 0.0f;
    /// <summary>
    /// Length of the StageCheck track, so BossIntroState lasts as long as the intro music it
    /// starts.
    /// </summary>
    private float m_introTime;
    private System.Action CurrentState = null;

    #endregion private variables End.

    void Start()
    {
        m_isCanEnterPrototypeStage = false;
        m_introTime = AudioManager.instance.GetTrackLength(MusicType.StageCheck);
        // The return-to-title dialog stays hidden until cancel is pressed in a selection state.
        m_checkMenuGameObject.SetActive(false);
        CurrentState = ReadyState;
    }

    void Update()
    {
        if (CurrentState != null)
            CurrentState();
    }

    void ReadyState()
    {
        // Waits one second of GameDataCenter.deltaTime before setting the icons and starting the
        // fade-in.
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            // Index 0 is skipped; cleared stages get the clear sprite, and the others get their
            // own initial sprite.
            for (int i = 1; i < 9; i++)
            {
                if (GameDataCenter.isStageClear[i])
                {
                    m_icons[i].sprite2D = m_clearSprite;
                    continue;
                }
                else
                {
                    m_icons[i].sprite2D = m_initialSprite[i];
                }
            }

            AudioManager.instance.PlayMusic(MusicType.StageSelect);
            FadeController.instance.FadeIn();

            // After the eighth clear, every stage icon is forced to the clear sprite whatever
            // isStageClear holds.
            if (GameManager.instance.gameflowState == GameflowState.Clear8thStage)
            {
                for (int i = 1; i < m_icons.Length; i++)
                {
                    m_icons[i].sprite2D = m_clearSprite;
                }

                bool Tmp = true;
                // Tmp ends true only if every isSlateGet entry from index 1 on is true; for
                // example {any, true, false} stops at index 2 with false, and an array of length 0
                // or 1 leaves it true.
                for (int i = 1; i < GameDataCenter.isSlateGet.Length; i++)
                {
                    if (Tmp && GameDataCenter.isSlateGet[i])
                        Tmp = true;
                    else
                    {
                        Tmp = false;
                        break;
                    }
                }

                bool Tmp2 = true;
                // The same all-true test over isZonGet, also ignoring index 0.
                for (int i = 1; i < GameDataCenter.isZonGet.Length; i++)
                {
                    if (Tmp2 && GameDataCenter.isZonGet[i])
                        Tmp2 = true;
                    else
                    {
                        Tmp2 = false;
                        break;
                    }
                }


                // The prototype stage opens only when both collections are complete.
                if (Tmp && Tmp2)
                {
                    m_isCanEnterPrototypeStage = true;
                }

                CurrentState = FadeToFinalSelectMenuState;
            }
            else
            {
                CurrentState = FadeToSelectMenuState;
            }
        }
    }

    void FadeToSelectMenuState()
    {
        // Waits out the fade duration, so that selection input is read only once the fade-in has
        // had its full time.
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            CurrentState = SelectMenuState;
        }
    }

    void FadeToFinalSelectMenuState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            // The coroutine runs alongside FinalSelectMenuState; if m_isCanFinalSelect was left
            // false in the inspector, navigation stays off until the coroutine ends.
            StartCoroutine(ShowBabuzaIntroCoroutine());
            CurrentState = FinalSelectMenuState;
        }
    }

    void SelectMenuState()
    {
        UpdateSwitchSelect();
        // The frame follows the index after navigation has updated it this frame.
        m_selectFrame.transform.position = m_icons[m_curIndex].transform.position;

        if (isKeyConfirm || isKeyPause)
        {
            // Confirming on index 0 does nothing here unless m_isPrototypeStageReady is set, which
            // only FinalSelectMenuState does.
            if (m_isPrototypeStageReady)
            {
                AudioManager.instance.PlaySound(SoundType.UI_ConfirmPower);
                CurrentState = CheckToPrototypeStageState;
            }
            else if (m_curIndex != 0)
            {
                AudioManager.instance.PlaySound(SoundType.UI_ConfirmPower);
                CurrentState = CheckToStageState;
            }
        }
        else if (isKeyCancel || InputController.instance.GetKeyDown(KeyCode.Escape))
        {
            AudioManager.instance.PlaySound(SoundType.UI_Cancel);
            // m_curIndex becomes the dialog choice and starts on 1, the no option, which keeps the
            // player on this screen if it is confirmed at once.
            m_curIndex = 1;
            m_checkMenuGameObject.SetActive(true);
            CurrentState = CheckReturnToTitleMenuState;
        }
    }

    void FinalSelectMenuState()
    {
        if (m_isCanFinalSelect)
        {
            UpdateSwitchSelect();
        }

        m_selectFrame.transform.position = m_icons[m_curIndex].transform.position;

        if(m_isCanEnterPrototypeStage)
        {
            // The prototype stage is armed only while the call key or button is held with index 0
            // highlighted; on any other frame it is released and the babusa sprite returns, so the
            // key must still be held when confirm is pressed.
            if (InputController.instance.GetKey(InputController.Call) ||
                InputController.instance.GetKey(InputController.CallByButton))
            {
                if( m_curIndex == 0)
                {
                    m_iconFinal.sprite2D = m_shadowSprite;
                    m_isPrototypeStageReady = true;
                }
                else
                {
                    m_iconFinal.sprite2D = m_babusaSprite;
                    m_isPrototypeStageReady = false;
                }
            }
            else
            {
                m_iconFinal.sprite2D = m_babusaSprite;
                m_isPrototypeStageReady = false;
            }
        }

        // Unlike SelectMenuState, confirming on index 0 without the prototype armed takes the
        // final route.
        if (isKeyConfirm || isKeyPause)
        {
            if (m_isPrototypeStageReady)
            {
                AudioManager.instance.PlaySound(SoundType.UI_ConfirmPower);
                CurrentState = CheckToPrototypeStageState;
            }
            else if (m_curIndex != 0)
            {
                AudioManager.instance.PlaySound(SoundType.UI_ConfirmPower);
                CurrentState = CheckToStageState;
            }
            else
            {
                AudioManager.instance.PlaySound(SoundType.UI_ConfirmPower);
                // CheckToFinalStage leads to the FortnessMenu scene rather than to a stage.
                CurrentState = CheckToFinalStage;
            }
        }
        else if (isKeyCancel || InputController.instance.GetKeyDown(KeyCode.Escape))
        {
            AudioManager.instance.PlaySound(SoundType.UI_Cancel);
            m_curIndex = 1;
            m_checkMenuGameObject.SetActive(true);
            CurrentState = CheckReturnToTitleMenuState;
        }

    }

    void CheckToStageState()
    {
        // One-second pause after the confirm sound before acting on the choice.
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            // A stage already cleared skips the boss intro and fades straight out; one that is not
            // cleared first plays the StageCheck music and the intro animation.
            if (GameDataCenter.isStageClear[m_curIndex])
            {
                CurrentState = FadeToStageState;
                FadeController.instance.FadeOut();
            }
            else
            {
                for (int i = 0; i < m_icons.Length; i++)
                {
                    m_icons[i].sprite2D = m_clearSprite;
                }
                AudioManager.instance.PlayMusic(MusicType.StageCheck);
                // The animator's index parameter picks the intro for the chosen stage; m_curIndex
                // keeps that stage for FadeToStageState.
                m_introAnimator.SetInteger("index", m_curIndex);
                m_selectFrame.SetActive(false);
                CurrentState = BossIntroState;
            }
            
        }
    }

    void CheckToPrototypeStageState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            // Every icon, index 0 included, shows the clear sprite before the fade-out.
            for (int i = 0; i < m_icons.Length; i++)
            {
                m_icons[i].sprite2D = m_clearSprite;
            }
            CurrentState = FadeToPrototypeStageState;
            FadeController.instance.FadeOut();
        }
    }

    void CheckToFinalStage()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            CurrentState = FadeToFortnessMenuState;
            FadeController.instance.FadeOut();
        }
    }

    void BossIntroState()
    {
        // Waits the StageCheck track length read in Start; the music is stopped only after that
        // wait has passed.
        if (m_stateTimer < m_introTime)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            CurrentState = FadeToStageState;
            AudioManager.instance.StopMusic();
            FadeController.instance.FadeOut();
        }
    }

    void CheckReturnToTitleMenuState()
    {
        // Left and right move between 0 (yes) and 1 (no) and place m_checkCursor on the matching
        // marker; any other value is left alone.
        switch (m_curIndex)
        {
            case 0:
                if (isKeyRight)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_checkCursor.position = m_checkNoPos.position;
                    m_curIndex++;
                }
                break;
            case 1:
                if (isKeyLeft)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_checkCursor.position = m_checkYesPos.position;
                    m_curIndex--;
                }
                break;
            default:
                break;
        }

        if (isKeyConfirm || isKeyPause)
        {
            // 0 leaves for the title menu. 1 closes the dialog and resets m_curIndex to 0, so the
            // frame returns to icon 0.
            if (m_curIndex == 0)
            {
                FadeController.instance.FadeOut();
                CurrentState = FadeToTitleMenuState;
            }
            else
            {
                m_checkMenuGameObject.SetActive(false);
                m_curIndex = 0;
                // Returns to the menu the dialog was opened from: the final one after eight clears.
                CurrentState = GameManager.instance.gameflowState == GameflowState.Clear8thStage ? FinalSelectMenuState : (System.Action)SelectMenuState;
            }
        }

    }

    void FadeToStageState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            // m_curIndex still holds the confirmed stage, 1 to 8, and picks the scene to load.
            switch (m_curIndex)
            {
                case 1:
                    SceneManager.instance.LoadLevel(SceneType.IceFieldStage);
                    break;
                case 2:   
                    SceneManager.instance.LoadLevel(SceneType.WetlandStage);
                    break;
                case 3:
                    SceneManager.instance.LoadLevel(SceneType.VolcanoStage);
                    break;
                case 4:
                    SceneManager.instance.LoadLevel(SceneType.WildnessStage);
                    break;
                case 5:
                    SceneManager.instance.LoadLevel(SceneType.TempleStage);
                    break;
                case 6:
                    SceneManager.instance.LoadLevel(SceneType.CanyonStage);
                    break;
                case 7:
                    SceneManager.instance.LoadLevel(SceneType.CaveStage);
                    break;
                case 8:
                    SceneManager.instance.LoadLevel(SceneType.JungleStage);
                    break;
            }
            AudioManager.instance.StopMusic();
            // EndState is empty, so no more input is read after the load request.
            CurrentState = EndState;
        }
    }

    void FadeToPrototypeStageState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            SceneManager.instance.LoadLevel(SceneType.PrototypeStage);
            AudioManager.instance.StopMusic();
            CurrentState = EndState;
        }
    }

    void FadeToTitleMenuState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            SceneManager.instance.LoadLevel(SceneType.TitleMenu);
            AudioManager.instance.StopMusic();
            CurrentState = EndState;
        }
    }

    void FadeToFortnessMenuState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            // Reached from CheckToFinalStage when index 0 is confirmed after the eighth clear.
            SceneManager.instance.LoadLevel(SceneType.FortnessMenu);
            AudioManager.instance.StopMusic();
            CurrentState = EndState;
        }
    }

    /// <summary>
    /// Empty terminal state; _EndIntro also switches to it.
    /// </summary>
    void EndState()
    {
    }

    /// <summary>
    /// Fixed neighbour table: each index maps some of up, down, left and right to another icon, and
    /// every move has its reverse. For example, Up on 0 goes to 8 and Down on 8 returns to 0, while
    /// Right on 2 goes to 0 and Left on 0 returns to 2. Directions with no entry leave the index
    /// unchanged, and only the first matching key is taken each frame.
    /// </summary>
    void UpdateSwitchSelect()
    {
        switch (m_curIndex)
        {
            case 0:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 8;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 6;
                }
                else if (isKeyLeft)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 2;
                }
                else if (isKeyRight)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 5;
                }
                break;
            case 1:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 5;
                }
                else if (isKeyLeft)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 6;
                }
                break;
            case 2:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 4;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 7;
                }
                else if (isKeyRight)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                break;
            case 3:
                if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 5;
                }
                else if (isKeyLeft)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 8;
                }
                break;
            case 4:
                if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 2;
                }
                else if (isKeyRight)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 8;
                }
                break;
            case 5:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 3;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 1;
                }
                else if (isKeyLeft)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                break;
            case 6:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                else if (isKeyLeft)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 7;
                }
                else if (isKeyRight)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 1;
                }
                break;
            case 7:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 2;
                }
                else if (isKeyRight)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 6;
                }
                break;
            case 8:
                if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                else if (isKeyLeft)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 4;
                }
                else if(isKeyRight)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 3;
                }
                break;


        }
    }

    /// <summary>
    /// Flashes the screen four times with gaps of 0.1, 0.5, 0.1 and 0.1 seconds (0.8 s of
    /// WaitForSeconds time). It then fades the flash, plays the hit sound, records that the
    /// cutscene has played, shows the final icon and turns on navigation in FinalSelectMenuState.
    /// </summary>
    private IEnumerator ShowBabuzaIntroCoroutine()
    {
        FadeController.instance.FlashScreen();
        yield return new WaitForSeconds(0.1f);

        FadeController.instance.FlashScreen();
        yield return new WaitForSeconds(0.5f);

        FadeController.instance.FlashScreen();
        yield return new WaitForSeconds(0.1f);

        FadeController.instance.FlashScreen();
        yield return new WaitForSeconds(0.1f);

        FadeController.instance.FlashFadeOut();

        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
        GameDataCenter.isSelectStageMenuCutscenePlayed = true;
        m_iconFinal.gameObject.SetActive(true);
        m_isCanFinalSelect = true;
    }

    /// <summary>
    /// Public; it halts the state machine by switching to EndState, which reads no input from then
    /// on.
    /// </summary>
    public void _EndIntro()
    {
        CurrentState = EndState;
    }

}

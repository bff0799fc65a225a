/*
 * Runs the title screen as a state machine that Update advances by calling the method in
 * CurrentState. After a one-second wait and a fade-in, the root menu plays the title music and
 * moves a cursor over four labels. Confirming index 0, 1 or 2 stops the music, pauses one second,
 * fades out and loads the new game's stage select, the load menu or the option menu, while index 3
 * quits. If the root menu stays open longer than the title track, it fades out and loads the
 * prologue instead.
 */
using UnityEngine;

public class UITitleMenu : UI 
{
    #region inspector variables
    [Header("Basic Reference Objects")]
    [SerializeField]
    private UI2DSprite m_cursor;
    [Header("Root Menu Objects")]
    [SerializeField]
    private GameObject m_rootMenu;
    [SerializeField]
    private UILabel[] m_rootLabelList = new UILabel[4];
    [Header("Cheater Objects")]
    [SerializeField]
    private TitleCheat m_titleCheat;

    #endregion inspector variables End.

    #region private variables
    private int m_curIndex = 0;
    /// <summary>
    /// Public; set when Jump and Shot, or their button forms, are held as index 0 is confirmed, and
    /// later copied into GameDataCenter.isSuperTayalmanMode.
    /// </summary>
    public bool m_isSuperTayalmanSuccess = false;

    private float m_stateTimer = 0.0f;
    /// <summary>
    /// Title track length; the root menu times out after this long.
    /// </summary>
    private float m_musicLength;
    private System.Action CurrentState = null;

    #endregion private variables End.

    void Awake()
    {
        FadeController.instance.SetAlpha(1.0f);
        m_stateTimer = 0.0f;
        m_musicLength = AudioManager.instance.GetTrackLength(MusicType.Title);
        CurrentState = ReadyState;
        m_isSuperTayalmanSuccess = false;
    }

    void Update()
    {
        if (CurrentState != null)
            CurrentState();
    }

    private void ReadyState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            FadeController.instance.FadeIn();
            CurrentState = FadeInState;
        }
    }

    private void FadeInState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            AudioManager.instance.PlayMusic(MusicType.Title);
            CurrentState = RootSelectMenuState;
        }
    }

    private void RootSelectMenuState()
    {
        // The timer counts from entering the root menu, and cursor moves do not reset it, so the
        // menu times out after the track length whatever the player does; on timeout the method
        // returns before reading any input.
        if (m_stateTimer < m_musicLength)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            AudioManager.instance.StopMusic();
            CurrentState = FadeToResetState;
            return;
        }

        // Up and down step through 0 to 3 and wrap: Up on 0 gives 3, and Down on 3 gives 0.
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
                    ++m_curIndex;
                }
                break;
            case 1:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    --m_curIndex;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    ++m_curIndex;
                }
                break;
            case 2:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    --m_curIndex;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    ++m_curIndex;
                }
                break;
            case 3:
                if (isKeyUp)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    --m_curIndex;
                }
                else if (isKeyDown)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                break;

        }

        // Only the y comes from the highlighted label; the cursor keeps its own x.
        m_cursor.transform.position = new Vector2(m_cursor.transform.position.x, m_rootLabelList[m_curIndex].transform.position.y);

        if (isKeyPause || InputController.instance.GetKeyDown(KeyCode.Return))
        {
            // Resetting here lets RootCheckState count its one-second pause from zero.
            m_stateTimer = 0.0f;

            switch (m_curIndex)
            {
                case 0:
                    // && binds tighter than ||, so this needs both keyboard keys held or both
                    // buttons held.
                    if (InputController.instance.GetKey(InputController.Jump) &&
                        InputController.instance.GetKey(InputController.Shot) ||
                        InputController.instance.GetKey(InputController.JumpByButton) &&
                        InputController.instance.GetKey(InputController.ShotByButton))
                    {
                        m_isSuperTayalmanSuccess = true;
                    }

                    if (m_isSuperTayalmanSuccess)
                        AudioManager.instance.PlaySound(SoundType.UI_ConfirmPower);
                    else
                        AudioManager.instance.PlaySound(SoundType.UI_Confirm);

                    AudioManager.instance.StopMusic();
                    CurrentState = RootCheckState;
                    break;
                case 1:
                    AudioManager.instance.PlaySound(SoundType.UI_Confirm);
                    AudioManager.instance.StopMusic();
                    CurrentState = RootCheckState;
                    break;
                case 2:
                    AudioManager.instance.PlaySound(SoundType.UI_Confirm);
                    AudioManager.instance.StopMusic();
                    CurrentState = RootCheckState;
                    break;
                case 3:
                    Application.Quit();
                    break;
            }
        }
    }

    private void RootCheckState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            CurrentState = RootFadeToSceneState;
            FadeController.instance.FadeOut();
        }
    }

    private void RootFadeToSceneState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            // NoState is set before the load request, so no state runs again afterwards.
            CurrentState = NoState;

            switch (m_curIndex)
            {
                case 0:
                    // New game: play time and attributes are reset, then the cheat life of 30 and
                    // the super mode flag are applied, and the game state is reset and updated
                    // before the stage select loads.
                    GameDataCenter.ResetPlayTime();
                    GameDataCenter.ResetAllGameAttribute();
                    if (m_titleCheat.isMaxLifeSuccess)
                    {
                        GameDataCenter.SetLife(30);
                    }
                    GameDataCenter.isSuperTayalmanMode = m_isSuperTayalmanSuccess;
                    GameManager.instance.isOnPlay = true;
                    GameManager.instance.ResetGameState();
                    GameManager.instance.UpdateGameState();

                    SceneManager.instance.LoadLevel(SceneType.SelectStageMenu);
                    break;
                case 1:
                    SceneManager.instance.LoadLevel(SceneType.LoadMenu);
                    break;
                case 2:
                    SceneManager.instance.LoadLevel(SceneType.OptionMenu);
                    break;
            }
        }
    }

    /// <summary>
    /// Timeout path: waits one second and starts the fade-out, then EndState waits another second
    /// before loading the prologue.
    /// </summary>
    private void FadeToResetState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            FadeController.instance.FadeOut();
            CurrentState = EndState;
        }
    }

    void EndState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            CurrentState = NoState;
            SceneManager.instance.LoadLevel(SceneType.Prologue);
        }
    }

    void NoState()
    {
    }

}

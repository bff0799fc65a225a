/*
 * A load-game menu run as a frame-driven state machine: Update calls whichever method CurrentState
 * holds, and each state method moves to the next by reassigning it. ReadyState waits a second,
 * starts the fade-in and menu music, caches every slot's save data and shows slot 0's status.
 * After FadeInState, LoadMenuState moves a cursor over seven slots and refreshes the status panel
 * on input. Confirming a filled slot opens CheckLoadState; loading from there fades out to a scene
 * picked from the game flow state, while cancelling from the slot list fades back to the title.
 * The timed states share m_stateTimer, resetting it to zero on each switch, and m_curIndex is
 * reused between the slot list and the confirm menu.
 */
using UnityEngine;

public class UILoadMenu : UI
{
    [Header("Basics")]
    [SerializeField]
    private UI2DSprite m_cursor;
    [SerializeField]
    private Transform m_rootPos;
    [SerializeField]
    private Transform m_checkPos;

    [Header("Messages")]
    [SerializeField]
    private UILabel m_messageLabel;

    [Header("Check Menu Objects")]
    [SerializeField]
    private GameObject m_checkMenu;
    [SerializeField]
    private GameObject m_noDataFoundGameObject;

    [Header("Save Data Status")]
    [SerializeField]
    private UILabel m_playTimeLabel;
    [SerializeField]
    private UILabel m_lifeCountLabel;
    [SerializeField]
    private UILabel m_zonCountLabel;
    [SerializeField]
    private GameObject m_noData;

    [Header("Load Objects")]
    [SerializeField]
    private UILabel[] m_loadLabels = new UILabel[7];
    [SerializeField]
    private GameObject[] m_getForceStatus = new GameObject[9];
    [SerializeField]
    private GameObject[] m_slateStatus = new GameObject[9];

    private int       m_curIndex = 0;
    /// <summary>
    /// Keeps the chosen slot once m_curIndex is reset to 0 for the confirm menu, so the load call
    /// still knows which slot to read.
    /// </summary>
    private int       m_loadSlot = 0;
    /// <summary>
    /// Shared by ReadyState and the fade states; each resets it to 0 before switching so the next
    /// timed state starts counting from zero.
    /// </summary>
    private float     m_stateTimer = 0;
    private bool      m_isSlotHasSaveData = false;
                      
    private float     m_timeByHour = 0f;
    private float     m_timeBySecend = 0f;
    private float     m_timeByMiniute = 0f;

    /// <summary>
    /// A null entry marks an empty slot; the array is filled by InitializeSaveData and only read
    /// afterwards.
    /// </summary>
    private PlaySaveData[] m_saveDataList = new PlaySaveData[7];

    private System.Action CurrentState;

    protected void Awake()
    {
        // Places the cursor on slot 0's row before the first frame, matching the m_curIndex start
        // value.
        m_cursor.transform.position = new Vector2(m_rootPos.position.x, m_loadLabels[m_curIndex].transform.position.y);
        m_checkMenu.SetActive(false);
        m_noDataFoundGameObject.SetActive(false);

        CurrentState = ReadyState;
    }

    /// <summary>
    /// ALINE OF STATE MACHINE
    /// </summary>
    protected void Update()
    {
        if (CurrentState != null)
            CurrentState();
    }

    private void ReadyState()
    {
        // Waits one second, counted in GameDataCenter.deltaTime, before any fade or music starts.
        if (m_stateTimer < 1f)
            m_stateTimer += GameDataCenter.deltaTime;
        else
        {
            m_stateTimer = 0f;

            FadeController.instance.FadeIn();
            AudioManager.instance.PlayMusic(MusicType.Menu);
            GameManager.instance.isOnPlay = false;

            // if user just enter, init datas
            InitializeSaveData();
            // Must run after InitializeSaveData because it reads the cached list; its return value
            // is discarded, so m_isSlotHasSaveData is only set by the input refresh in
            // LoadMenuState.
            CheckAndUpdateSaveDataStatus(0);

            CurrentState = FadeInState;
        }
    }

    private void FadeInState()
    {
        // Stays here until the fade duration has passed, so slot input is ignored while the screen
        // fades in.
        if (m_stateTimer < FadeController.instance.time)
            m_stateTimer += GameDataCenter.deltaTime;
        else
        {
            m_stateTimer = 0f;
            CurrentState = LoadMenuState;
        }
    }

    private void LoadMenuState()
    {
        // 0 ~ 6
        switch (m_curIndex)
        {
            case 0:
                // The list wraps: up from slot 0 jumps to 6, and down from slot 6 (case 6) returns
                // to 0.
                if (isKeyUp) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex = 6; }
                else if (isKeyDown) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex++; }
                break;
            case 1:
                if (isKeyUp) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex--; }
                else if (isKeyDown) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex++; }
                break;
            case 2:
                if (isKeyUp) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex--; }
                else if (isKeyDown) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex++; }
                break;
            case 3:
                if (isKeyUp) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex--; }
                else if (isKeyDown) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex++; }
                break;
            case 4:
                if (isKeyUp) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex--; }
                else if (isKeyDown) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex++; }
                break;
            case 5:
                if (isKeyUp) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex--; }
                else if (isKeyDown) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex++; }
                break;
            case 6:
                if (isKeyUp) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex--; }
                else if (isKeyDown) { AudioManager.instance.PlaySound(SoundType.UI_Select); m_curIndex = 0; }
                break;
        }

        // check if slot has save data
        if (InputController.anyKeyDown || isKeyUp || isKeyDown)
        {
            // Runs after the cursor move, so the panel and flag describe the newly selected slot;
            // hiding the no-data message clears an earlier failed confirm.
            m_loadSlot = m_curIndex;
            m_noDataFoundGameObject.SetActive(false);
            m_isSlotHasSaveData = CheckAndUpdateSaveDataStatus(m_loadSlot);
        }

        // update cursor
        m_cursor.transform.position = new Vector2(m_rootPos.position.x, m_loadLabels[m_curIndex].transform.position.y);

        // exit from load menu
        if (InputController.instance.GetKeyDown(KeyCode.Escape) || isKeyCancel)
        {
            AudioManager.instance.PlaySound(SoundType.UI_Cancel);

            FadeController.instance.FadeOut();
            CurrentState = FadeToTitleState;
            m_curIndex = 0;
        }
        // load data from slot
        else if (isKeyConfirm || isKeyPause || InputController.instance.GetKeyDown(KeyCode.Return))
        {
            // if slot has save data, let user check load
            if (m_isSlotHasSaveData)
            {
                AudioManager.instance.PlaySound(SoundType.UI_Confirm);

                CurrentState = CheckLoadState;
                // Resets the index so the confirm menu opens on option 0, which loads; m_loadSlot
                // still holds the slot.
                m_curIndex = 0;
                m_checkMenu.SetActive(true);
            }
            else
            {
                AudioManager.instance.PlaySound(SoundType.UI_Error);
                m_noDataFoundGameObject.SetActive(true);
            }
        }
    }

    private void CheckLoadState()
    {
        switch (m_curIndex)
        {
            // x Restore           O Load from here
            case 0:
                m_cursor.transform.position = new Vector2(m_rootPos.position.x, m_checkPos.transform.position.y);

                if (isKeyRight)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 1;
                }
                break;

            // O Restore           x Load from here
            case 1:
                m_cursor.transform.position = new Vector2(m_checkPos.position.x, m_checkPos.transform.position.y);

                if (isKeyLeft)
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_curIndex = 0;
                }
                break;
        }

        // Only confirm or pause accept here, whereas the slot list also accepts Return.
        if (isKeyConfirm || isKeyPause)
        {
            switch (m_curIndex)
            {
                case 0:
                    AudioManager.instance.PlaySound(SoundType.UI_Confirm);
                    FadeController.instance.FadeOut();
                    m_curIndex = 0;
                    CurrentState = FadeToLoadState;

                    // Reads the slot's save data, then that slot's achievement flags, in the same
                    // frame as the fade-out begins.
                    SaveDataManager.instance.LoadSaveDataFromSlot(m_loadSlot);
                    LoadAchievementStats(m_loadSlot);
                    break;
                case 1:
                    AudioManager.instance.PlaySound(SoundType.UI_Cancel);
                    CurrentState = LoadMenuState;
                    m_curIndex = 0;
                    m_checkMenu.SetActive(false);
                    break;
            }
        }
    }

    private void FadeToTitleState()
    {
        if (m_stateTimer < FadeController.instance.time)
            m_stateTimer += GameDataCenter.deltaTime;
        else
        {
            m_stateTimer = 0f;
            // Switching to EndState stops this method from issuing the scene load again on later
            // frames.
            CurrentState = EndState;
            AudioManager.instance.StopMusic();
            SceneManager.instance.LoadLevel(SceneType.TitleMenu);
        }
    }

    private void FadeToLoadState()
    {
        if (m_stateTimer < FadeController.instance.time)
            m_stateTimer += GameDataCenter.deltaTime;
        else
        {
            m_stateTimer = 0f;
            CurrentState = EndState;
            GameManager.instance.isOnPlay = true;
            AudioManager.instance.StopMusic();

            // load states
            if (GameManager.instance.gameflowState == GameflowState.Clear8thStage)
                SceneManager.instance.LoadLevel(SceneType.FortnessEvent);
            else if (GameManager.instance.gameflowState == GameflowState.Clear9thStage)
                SceneManager.instance.LoadLevel(SceneType.FortnessMenu);
            else if (GameManager.instance.gameflowState == GameflowState.Clear10thStage)
                SceneManager.instance.LoadLevel(SceneType.FortnessMenu);
            else if (GameManager.instance.gameflowState == GameflowState.Clear11thStage)
                SceneManager.instance.LoadLevel(SceneType.FortnessMenu);
            else
                SceneManager.instance.LoadLevel(SceneType.SelectStageMenu);
        }
    }

    /// <summary>
    /// Does nothing, so Update keeps running harmlessly after a scene change has been requested.
    /// </summary>
    private void EndState()
    { }

    /// <summary>
    /// MEMBER FUNCTION OF GENERAL
    /// </summary>
    private void LoadAchievementStats(int slot)
    {
        AchievementStats stat = AchievementHandler.instance.LoadAchievementStats();
        // The slot number indexes per-slot lists inside the achievement stats, copying that slot's
        // no-death and no-zon flags into GameDataCenter.
        GameDataCenter.hasNotDead = stat.isBeatTheGameWithoutDyingSlotList[slot];
        GameDataCenter.hasNotUseZon = stat.isBeatTheGameWithoutUsingZonSlotList[slot];
    }

    private void InitializeSaveData()
    {
        for (int i = 0; i < m_saveDataList.Length; i++)
        {
            bool isSlotHasSaveData = SaveDataManager.instance.CheckSlotSaveDataExist(i);

            // Slots without a save leave their entry null, which CheckAndUpdateSaveDataStatus
            // reads as empty.
            if (isSlotHasSaveData)
                m_saveDataList[i] = SaveDataManager.instance.GetSaveDataFromSlot(i);
        }
    }

    private bool CheckAndUpdateSaveDataStatus(int slot)
    {
        bool isSlotHasSaveData = (m_saveDataList[slot] != null) ? true : false;

        if (isSlotHasSaveData)
        {
            // isWeaponGet
            for (int i = 0; i < m_getForceStatus.Length; i++)
            {
                m_getForceStatus[i].SetActive(m_saveDataList[slot].isWeaponGet[i]);
            }

            // isSlateGet
            for (int i = 1; i < m_slateStatus.Length; i++)
            {
                m_slateStatus[i].SetActive(m_saveDataList[slot].isSlateGet[i]);
            }

            // play time
            m_timeByHour = (m_saveDataList[slot].playTime) / 3600f;
            m_timeByMiniute   = (m_saveDataList[slot].playTime % 3600f) / 60f;
            m_timeBySecend   = ((m_saveDataList[slot].playTime % 3600f) % 60f);
            m_timeByHour = Mathf.Floor(m_timeByHour);
            m_timeByMiniute = Mathf.Floor(m_timeByMiniute);
            m_timeBySecend = Mathf.Floor(m_timeBySecend);
            m_playTimeLabel.text = m_timeByHour.ToString("0") + ":" + m_timeByMiniute.ToString("00") + ":" + m_timeBySecend.ToString("00");

            // life, zon
            m_lifeCountLabel.text = m_saveDataList[slot].life.ToString();
            m_zonCountLabel.text  = m_saveDataList[slot].zon.ToString();
        }

        // For an empty slot only this marker changes; icons and labels keep the values of the last
        // filled slot shown.
        m_noData.SetActive(!isSlotHasSaveData);

        return isSlotHasSaveData;
    }
}

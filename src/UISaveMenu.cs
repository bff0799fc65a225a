/*
 * Runs the between-stage menu as a chain of per-frame state methods held in CurrentState. After a
 * one-second wait it caches every existing save slot and fades in. With lives left it opens the
 * root menu; at zero lives it first plays the game-over track once. The root menu continues, opens
 * the save slots, or returns to the title screen. In the save slots, confirming writes straight
 * into an empty slot but asks for confirmation before overwriting a used one. All states share
 * m_stateTimer and m_curIndex, which each transition resets or reassigns.
 */
using UnityEngine;

public class UISaveMenu : UI
{	

	[Header("Basics")]
	[SerializeField] private UI2DSprite m_cursor;	
	[Tooltip("根目錄游標參考位置")]
	[SerializeField] private Transform m_rootPos;	
	[Tooltip("存檔目錄游標參考位置")]
	[SerializeField] private Transform m_savePos;	
	[Tooltip("確認游標參考位置")]
	[SerializeField] private Transform m_checkPos;
	/// <summary>
	/// Cursor index reused by every menu: 0..2 in the root menu, 0..6 in the save list, 0..1 in the
	/// overwrite check, reset whenever the menu changes.
	/// </summary>
	private int m_curIndex = 0;
	/// <summary>
	/// Keeps the chosen slot while the check menu reuses m_curIndex, so the overwrite hits this
	/// slot and the cursor can return to it.
	/// </summary>
	private int m_curSaveSlot = 0;

	[SerializeField][Header("Messages")] private GameObject m_messageGameObject;



	[Header("Root Objects")]
	[SerializeField] private GameObject m_rootMenu;
	[SerializeField] private UILabel[] m_rootLabels = new UILabel[3];



	[Header("Save Objects")]
	[SerializeField] private GameObject m_saveMenu;
	[SerializeField] private UILabel[] m_saveLabels = new UILabel[3];


	[Header("Check Menu Objects")]
	[SerializeField] private GameObject m_checkMenu;
	[SerializeField] private GameObject m_dataHasBeenSavedGameObject;
	
	[Header("Save Data Status")]
	[SerializeField] private UILabel m_playTimeLabel;
	[SerializeField] private UILabel m_lifeCountLabel;
	[SerializeField] private UILabel m_zonCountLabel;
	[SerializeField] private GameObject[] m_getForceStatus = new GameObject[9];
	[SerializeField] private GameObject[] m_slateStatus = new GameObject[9];
	[SerializeField] private GameObject m_noData;

	/// <summary>
	/// One cached entry per slot index; null marks an empty slot, which is how
	/// CheckAndUpdateSaveDataStatus decides whether there is data.
	/// </summary>
	private PlaySaveData[] m_saveDataList = new PlaySaveData[7];


	private float m_stateTimer;
	/// <summary>
	/// Set when the menu opens at zero lives; choosing continue then adds three lives.
	/// </summary>
	private bool m_isGameOver = false;
	/// <summary>
	/// Chooses between saving directly and opening the overwrite check when confirm is pressed in
	/// the save list.
	/// </summary>
	private bool m_hasSaveDataAtSlot = false;
	private System.Action CurrentState;

	private float m_timeByHour;
	private float m_timeBySecend;
	private float m_timeByMiniute;

	/// <summary>
	/// Length of the game-over track, used as the time GameOverState waits.
	/// </summary>
	private float m_gameOverMusicTimeLength;



	private void Awake()
	{	
		m_rootMenu.SetActive(true);
		m_saveMenu.SetActive(false);
		m_checkMenu.SetActive(false);
		m_dataHasBeenSavedGameObject.SetActive(false);

		// Cursor x comes from the reference transform and y from the highlighted label, the same
		// rule RootMenuState applies every frame.
		m_cursor.transform.position = new Vector2(m_rootPos.position.x,m_rootLabels[m_curIndex].transform.position.y);

		m_gameOverMusicTimeLength = AudioManager.instance.GetTrackLength(MusicType.GameOver);
		CurrentState = ReadyState;
	}

	private void Update()
	{
		if(CurrentState!=null)
		{
			CurrentState();
		}
	}

	private void ReadyState()
	{
		
		if(m_stateTimer < 1f)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0f;
			// Slot data is cached before the fade in, so the save list can show it the moment it
			// opens.
			InitializeSaveData();
			m_messageGameObject.SetActive(false);
			GameManager.instance.isOnPlay = false;
			FadeController.instance.FadeIn();
			CurrentState = FadeInState;
		}
	}

	private void FadeInState()
	{	

		if(m_stateTimer < FadeController.instance.time)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0;

			// Zero or fewer lives takes the game-over route before the root menu becomes usable.
			if(GameDataCenter.Life > 0)
			{
				m_isGameOver = false;
				CurrentState = RootMenuState;
				AudioManager.instance.PlayMusic(MusicType.Menu);
			}
			else
			{
				m_isGameOver = true;
				m_messageGameObject.SetActive(true);
				CurrentState = GameOverState;
				AudioManager.instance.PlayMusicWithNoLoop(MusicType.GameOver);
			}

		}
	}


	/// <summary>
	/// Waits out the game-over track, timed with GameDataCenter.deltaTime, then switches to the
	/// looping menu music.
	/// </summary>
	private void GameOverState()
	{
		if(m_stateTimer < m_gameOverMusicTimeLength)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0;
			m_messageGameObject.SetActive(false);
			AudioManager.instance.StopMusic();
			AudioManager.instance.PlayMusic(MusicType.Menu);
			CurrentState = RootMenuState;
		}
	}	

	private void RootMenuState()
	{	
		// The three entries wrap: up from 0 goes to 2, down from 2 goes to 0.
		switch(m_curIndex)
		{

		case 0:
			if(isKeyUp)
			{
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex = 2;
			}
			else if(isKeyDown)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex++;
			}

			break;

		case 1:
			if(isKeyUp)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);

				m_curIndex--;
			}
			else if(isKeyDown)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex++;
			}
			break;

		case 2:
			if(isKeyUp)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex--;
			}
			else if(isKeyDown)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex = 0;
			}
			break;
		}

		m_cursor.transform.position = new Vector2(m_rootPos.position.x,m_rootLabels[m_curIndex].transform.position.y);

		// The pause key acts as confirm here and in the other menus.
		if(isKeyConfirm || isKeyPause)
		{

			switch(m_curIndex)
			{
			case 0:
				if(m_isGameOver)
				{
					GameDataCenter.AddLife(3);
				}
				FadeController.instance.FadeOut();

				// The fortress cutscene takes priority over stage select only after the eighth
				// stage is cleared and the cutscene has not yet been played.
				if(GameManager.instance.gameflowState == GameflowState.Clear8thStage && !GameDataCenter.isFortnessCutscenePlayed)
				{	
					CurrentState = FadeToFortnessEventState;
				}
				else
				{
					CurrentState = FadeToSelectStageMenuState;
				}
				break;
			case 1:
				m_saveMenu.SetActive(true);
				// Shows slot 0's status right away, matching the cursor reset to 0 below.
				m_hasSaveDataAtSlot = CheckAndUpdateSaveDataStatus(0);
				CurrentState = SaveMenuState;
				m_curIndex = 0;
				break;
			case 2:
				FadeController.instance.FadeOut();
				CurrentState = FadeToTitleMenuState;
				break;
			}

			AudioManager.instance.PlaySound(SoundType.UI_Confirm);

		}

	}



	private void SaveMenuState()
	{

		// Seven slots wrap the same way as the root menu: up from 0 goes to 6, down from 6 goes to
		// 0.
		switch(m_curIndex)
		{

		case 0:
			if(isKeyUp)
			{
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex = 6;
			}
			else if(isKeyDown)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex++;
			}
			break;

		case 1:

			if(isKeyUp)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex--;
			}
			else if(isKeyDown)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex++;
			}
			break;

		case 2:

			if(isKeyUp)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex--;			
			}
			else if(isKeyDown)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex++;
			}
			break;

		case 3:

			if(isKeyUp)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex--;
			}
			else if(isKeyDown)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex++;
			}
			break;

		case 4:

			if(isKeyUp)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex--;
			}
			else if(isKeyDown)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex++;
			}
			break;

		case 5:

			if(isKeyUp)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex--;
			}
			else if(isKeyDown)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex++;
			}
			break;

		case 6:

			if(isKeyUp)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex--;
			}
			else if(isKeyDown)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex = 0;
			}
			break;
		}

		// Runs after the index may have moved, so the status panel reads the newly highlighted
		// slot; the saved message is hidden because it belonged to the earlier slot.
		if(InputController.anyKeyDown || isKeyUp || isKeyDown)
		{	
			m_curSaveSlot = m_curIndex;


			m_dataHasBeenSavedGameObject.SetActive(false);

			m_hasSaveDataAtSlot = CheckAndUpdateSaveDataStatus(m_curSaveSlot);
		}

		m_cursor.transform.position = new Vector2(m_savePos.position.x,m_saveLabels[m_curIndex].transform.position.y);

		if(isKeyConfirm || isKeyPause)
		{	
			// Empty slot: write it, re-read it into the cache so the panel shows what was stored,
			// then record the achievement flags for that slot.
			if(!m_hasSaveDataAtSlot)
			{
				AudioManager.instance.PlaySound(SoundType.UI_Confirm);
				SaveDataManager.instance.SaveSaveDataToSlot(m_curSaveSlot);

				UpdateSaveDataToSaveDataList(m_curSaveSlot);

				CheckAndUpdateSaveDataStatus(m_curSaveSlot);

				SaveAchievementStats(m_curSaveSlot);

				m_dataHasBeenSavedGameObject.SetActive(true);
			}
			else
			{
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex = 0;
				m_checkMenu.SetActive(true);
				CurrentState = CheckMenuState;
			}
		}
		else if(isKeyCancel)
		{
			// Cancel goes back to the root menu with the cursor on the first entry.
			m_saveMenu.SetActive(false);
			AudioManager.instance.PlaySound(SoundType.UI_Cancel);
			CurrentState = RootMenuState;
			m_curIndex = 0;
		}

	}



	/// <summary>
	/// Two options side by side: 0 overwrites and sits at the save-list x, 1 cancels and sits at
	/// the check x; both use the check transform's y.
	/// </summary>
	private void CheckMenuState()
	{

		switch(m_curIndex)
		{
		case 0:

			m_cursor.transform.position = new Vector2(m_savePos.position.x,m_checkPos.transform.position.y);

			if(isKeyRight)
			{	
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex = 1;
			}
			else if(isKeyConfirm || isKeyPause)
			{
				//Save
				SaveDataManager.instance.SaveSaveDataToSlot(m_curSaveSlot);

				UpdateSaveDataToSaveDataList(m_curSaveSlot);

				CheckAndUpdateSaveDataStatus(m_curSaveSlot);

				// Achievement flags are recorded per slot, here as on the direct save into an empty
				// slot.
				SaveAchievementStats(m_curSaveSlot);

				m_dataHasBeenSavedGameObject.SetActive(true);

				AudioManager.instance.PlaySound(SoundType.UI_Confirm);
				// Puts the cursor back on the slot that was just overwritten.
				m_curIndex = m_curSaveSlot;
				m_checkMenu.SetActive(false);
				CurrentState = SaveMenuState;
			}
			break;

		case 1:

			m_cursor.transform.position = new Vector2(m_checkPos.position.x,m_checkPos.transform.position.y);

			if(isKeyLeft)
			{
				AudioManager.instance.PlaySound(SoundType.UI_Select);
				m_curIndex = 0;
			}
			else if(isKeyConfirm || isKeyPause)
			{
				//Cancel
				m_dataHasBeenSavedGameObject.SetActive(false);
				// Cancel returns to the save list with the cursor on the first slot.
				m_curIndex = 0;
				AudioManager.instance.PlaySound(SoundType.UI_Cancel);
				m_checkMenu.SetActive(false);
				CurrentState = SaveMenuState;
			}
			break;
		}

	}


	/// <summary>
	/// Each fade-out state waits the fade duration, then parks in EndState so no further transition
	/// runs before the scene loads.
	/// </summary>
	private void FadeToFortnessEventState()
	{
		if(m_stateTimer<FadeController.instance.time)
		{
			m_stateTimer+=GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0;
			CurrentState = EndState;

			AudioManager.instance.StopMusic();
			SceneManager.instance.LoadLevel(SceneType.FortnessEvent);
		}
	}


	private void FadeToSelectStageMenuState()
	{
		if(m_stateTimer<FadeController.instance.time)
		{
			m_stateTimer+=GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0;
			CurrentState = EndState;
			// Restores the flag that ReadyState cleared when this menu opened.
			GameManager.instance.isOnPlay = true;
			AudioManager.instance.StopMusic();
			SceneManager.instance.LoadLevel(SceneType.SelectStageMenu);
		}
	}

	private void FadeToTitleMenuState()
	{
		if(m_stateTimer<FadeController.instance.time)
		{
			m_stateTimer+=GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0;
			CurrentState = EndState;
			AudioManager.instance.StopMusic();
			SceneManager.instance.LoadLevel(SceneType.TitleMenu);
		}
	}
		

	/// <summary>
	/// Terminal no-op state used while the next scene loads.
	/// </summary>
	private void EndState()
	{
	}



	/// <summary>
	/// Fills only the slots that exist; the others stay null, so they read as empty.
	/// </summary>
	private void InitializeSaveData()
	{	

		for(int i = 0 ; i<m_saveDataList.Length ; i++)
		{
			bool hasSavedData = SaveDataManager.instance.CheckSlotSaveDataExist(i);

			if(hasSavedData)
			{
				m_saveDataList[i] = SaveDataManager.instance.GetSaveDataFromSlot(i);
			}
		}


	}



	/// <summary>
	/// Re-reads the slot from SaveDataManager after a write, so the cache matches the stored data.
	/// </summary>
	private void UpdateSaveDataToSaveDataList(int slot)
	{	
		m_saveDataList[slot] = SaveDataManager.instance.GetSaveDataFromSlot(slot);

	}





	/// <summary>
	/// Returns whether the slot has cached data. When it does, it fills the weapon and slate icons,
	/// play time, life and zon labels; otherwise only the no-data panel is shown. Example: playTime
	/// 7384 gives 2 h, floor(184/60) = 3 min, 184 % 60 = 4 s, shown as "2:03:04".
	/// </summary>
	private bool CheckAndUpdateSaveDataStatus(int slot)
	{	
		bool hasSaveData = m_saveDataList[slot] != null;


		if(hasSaveData)
		{	

			for(int i = 0 ; i< m_getForceStatus.Length ; i++)
			{
				m_getForceStatus[i].SetActive(m_saveDataList[slot].isWeaponGet[i]);
			}

			for(int i = 1; i<m_slateStatus.Length ; i++)
			{
				m_slateStatus[i].SetActive(m_saveDataList[slot].isSlateGet[i]);
			}

			m_timeByHour = Mathf.Floor(m_saveDataList[slot].playTime/(60*60));
			m_timeByMiniute = m_saveDataList[slot].playTime%(60*60)/60;
			m_timeBySecend = Mathf.Floor(m_saveDataList[slot].playTime%(60*60)%60);
			m_timeByMiniute = Mathf.Floor(m_timeByMiniute);

			m_playTimeLabel.text = m_timeByHour.ToString("0")+":"+m_timeByMiniute.ToString("00")+":"+m_timeBySecend.ToString("00");

			m_lifeCountLabel.text = m_saveDataList[slot].life.ToString();

			m_zonCountLabel.text = m_saveDataList[slot].zon.ToString();
		}

		m_noData.SetActive(!hasSaveData);

		return hasSaveData;

	}


	/// <summary>
	/// Stores three per-slot flags from the current run's GameDataCenter values: no deaths, no zon
	/// used, and both together. The updated stats are then passed back to AchievementHandler to
	/// save.
	/// </summary>
	private void SaveAchievementStats(int slot)
	{	
		AchievementStats stats = AchievementHandler.instance.achievementStats;

		stats.isBeatTheGameWithoutDyingSlotList[slot] = GameDataCenter.hasNotDead;
		stats.isBeatTheGameWithoutDyingAndUsingZonSlotList[slot] = (GameDataCenter.hasNotDead && GameDataCenter.hasNotUseZon);
		stats.isBeatTheGameWithoutUsingZonSlotList[slot] = GameDataCenter.hasNotUseZon;

		AchievementHandler.instance.SaveAchievementStats(stats);
	}





}

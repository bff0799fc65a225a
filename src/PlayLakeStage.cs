/*
 * Runs the Wasan boss stage inside the fortress. It replaces the shared reset with its own
 * sequence, which also restores two background color translators and tells the boss whether its
 * first intro is still pending. A clear marks stage 9, sets the Clear9thStage game flow and loads
 * the fortress menu once the fade has run. Initialize flags the game as being in the fortress
 * state and caches the boss as BossWasan.
 */
using UnityEngine;

public class PlayLakeStage : PlayCore 
{
	#region Serialized Properties
	[SerializeField][Header("Additional Object")] private GameObject m_checkpointWallArea_5;	
	[SerializeField] private GameObject m_checkpointWallArea_8;
	[SerializeField][Header("Lake Reference Object")] private BackgroundColorTraslator m_firstBackgroundTranslator; 
	[SerializeField] private BackgroundColorTraslator m_bossgateBackgroundTranslator;
	#endregion

	#region Private Properties
	private bool m_isFirstIntro;
	private BossWasan m_bossWasan;
	#endregion

	#region Behaviour State Method
	protected override void ResetState()
	{
		// Runs its own reset instead of base.ResetState. The pre-boss no-damage, no-slide and
		// enemy flags are cleared only when restarting from the Start checkpoint, so retries from
		// the Gate keep them.
		m_wasNotGettingDamagedOnBossFight = true;
		if(checkpoint == Checkpoint.Start)
		{
			m_wasNotGettingDamagedBeforeArrvalBossRoom	= true;
			m_wasNotSlide								= true;
			PlayDataCenter.instance.hasNotAttackEnemy			= true;
			PlayDataCenter.instance.hasNotTakeItemFromEnemyDrop= true;
		}
		m_isOnceState		= true;
		m_isOnExitStage		= false;
		state				= State.Ready;
		if(checkpoint == Checkpoint.Gate)
		{
			m_bossGateTrigger0.CloseTrigger();
		}
		ResetPlayerAndCameraPosition();
		
		Player.ResetWeaponChargeState();
		Player.ResetAllController(); 
		
		Boss.Reset();
		m_bossTrigger.Reset();
		// m_isFirstIntro stays true until IntroState first runs, so the boss receives true on
		// every reset before the intro has been reached and false afterwards.
		m_bossWasan.isFirstIntro = m_isFirstIntro;
		m_firstBackgroundTranslator.Reset();
		m_bossgateBackgroundTranslator.Reset();
		UI.ResetWeaponIndex();
		UI.SetBossValue(Boss.life);
		UI.ShowBossStatus(false);
		UI.ShowPlayerStatus(false);
		m_playDataCenter.ResetAllEnemy();
		m_playDataCenter.ResetAllMechanism();
		
		CurrentState = FadeToReadyState;
		PlayStageMusic();
		FadeController.instance.FadeIn();
		
		m_checkpointWallArea_5.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 5);
		m_checkpointWallArea_8.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 8);
	}
	
	protected override void IntroState()
	{
		// Cleared before the base intro runs, so any later reset passes false to the boss.
		m_isFirstIntro = false;
		base.IntroState();
	}
	
	protected override void ClearState()
	{
		if(m_stateTimer < 1.0f)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			GameDataCenter.isStageClear[9] = true;
			// No weapon slot is marked here; the game flow state is set directly instead of
			// calling UpdateGameState.
			GameManager.instance.SetGameflowState(GameflowState.Clear9thStage);
			FadeController.instance.FadeOut();
			CurrentState = FadeToFortnessMenuState;
		}
	}
	
	/// <summary>
	/// Waits the fade controller's duration, so the fortress menu loads only after the fade-out
	/// started in ClearState has had that long to run.
	/// </summary>
	private void FadeToFortnessMenuState()
	{
		if(m_stateTimer < FadeController.instance.time)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			SceneManager.instance.LoadLevel(SceneType.FortnessMenu);
		}
	}
	#endregion

	#region Initialize Method
	protected override void Initialize()
	{
		base.Initialize();
		
		// Cached once so each reset can pass the intro flag without casting again.
		m_bossWasan = Boss as BossWasan;
		m_isFirstIntro = true;
		GameManager.instance.isInFortnessState = true;
	}
	
	public override void StartBossIntroEvent()
	{
		Player.isEnable = false;
		Player.StopAllAnimation();
		
		UI.ShowBossStatus(true);
		
		AudioManager.instance.StopMusic();
		AudioManager.instance.PlayMusic(MusicType.BossFightFortness);
		
		CurrentState = IntroState;
		state = State.Intro;
	}
	#endregion
}

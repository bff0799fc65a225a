/*
 * Drives the final fortress stage as a chain of per-frame state methods assigned to CurrentState,
 * all sharing m_stateTimer, which each timed state zeroes before switching. The fight has two
 * phases. Vari is the current boss until defeated; then come a screen fade, a Dula cutscene the
 * first time, the Dula fight, achievements and the ending scene. Boss and m_boss are swapped
 * between the two serialized bosses, and m_isBossVariDefeated tells EndBossIntroEvent which fight
 * state to enter. A player death with lives left in either phase returns through StandbyState to
 * ResetState, restarting at the Vari phase.
 */
using UnityEngine;
using System.Collections;

public class PlayMestryStage : PlayCore 
{
	#region Serialized Properties
	[SerializeField][Header("Extra Mestry Stage Parameters")] private Boss m_bossVari;
	[SerializeField] private Boss m_bossDula;
	[SerializeField][Header("Extra Cutscene Parameters")] private Animator m_animatorVari;
	[SerializeField] private Animator m_animatorDula;
	[SerializeField] private Animator m_animatorCutsceneEvent;
	[SerializeField] private Animator m_animatorCutsceneDulaEvent;
	[SerializeField][Header("Extra Fade Sprite Parameters")] private SpriteRenderer m_screenSpriteRenderer;
	/// <summary>
	/// Serialized, but ResetState sets it to false before any fight and CompleteState sets it to
	/// true when Vari falls.
	/// </summary>
	[SerializeField][Header("Extra Boss Defeated State Parameters")] private bool m_isBossVariDefeated;
		#endregion
	
	#region Private Properties
	/// <summary>
	/// Both cutscene flags are set true only in Initialize, so each cutscene plays once per scene
	/// load; later retries skip straight to the intro or the fight start.
	/// </summary>
	private bool m_isOnceCutsceneIntro;
	private bool m_isOnceDulaCutsceneIntro;
	private Color fadeColor = Color.black;
	/// <summary>
	/// Duration in seconds of the screen sprite fades; the coroutines derive a per-second alpha
	/// step of 1 / m_fadeTime from it.
	/// </summary>
	private float m_fadeTime = 1.0f;
	private float m_fadeSpeed = 1.0f;
	private readonly string m_animatorStateInfoName_Standby		= "Standby";
	private readonly string m_animatorStateInfoName_C0 			= "C0";
	private readonly string m_animatorStateInfoName_C2 			= "C2";
	private readonly string m_animatorStateInfoName_C3 			= "C3";
	private readonly string m_animatorStateInfoName_C5 			= "C5";
	private readonly int m_animatorParameterID_Next = Animator.StringToHash("Next");
	#endregion
	
	#region Behaviour State Method
	protected override void StandbyState () 
	{
		if(m_stateTimer < 1.0f)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			CurrentState = ResetState;
		}
	}	

	/// <summary>
	/// Replaces the base reset. Both bosses are reset and Dula is hidden so the Vari phase
	/// restarts, m_isBossVariDefeated returns to false, and the cutscene animators and screen
	/// sprite are cleared. The pre-boss no-damage and no-slide flags are reset only from the Start
	/// checkpoint.
	/// </summary>
	protected override void ResetState()
	{
		m_wasNotGettingDamagedOnBossFight = true;
		if(checkpoint == Checkpoint.Start)
		{
			m_wasNotGettingDamagedBeforeArrvalBossRoom	= true;
			m_wasNotSlide								= true;
		}
		m_isOnceState		= true;
		m_isOnExitStage		= false;
		m_isBossVariDefeated = false;
		state				= State.Ready;
		if(checkpoint == Checkpoint.Gate)
		{
			m_bossGateTrigger0.CloseTrigger();
		}
		ResetPlayerAndCameraPosition();
		
		Player.ResetWeaponChargeState();
		Player.ResetAllController(); 
		
		m_bossTrigger.Reset();
		m_bossVari.Reset();
		m_bossDula.Reset();
		m_bossDula.SetVisible(false);
		UI.ResetWeaponIndex();
		UI.SetBossValue(Boss.life);
		UI.ShowBossStatus(false);
		UI.ShowPlayerStatus(false);
		m_playDataCenter.ResetAllEnemy();
		m_playDataCenter.ResetAllMechanism();
		
		CurrentState = FadeToReadyState;
		
		// Mestry Reset Parameter
		ResetScreenSpriteRenderer();
		// Hidden on every reset; StartBossIntroEvent and FinalFightOnFadeWaitForEndFrameState are
		// the only places that turn them back on.
		m_animatorCutsceneEvent.gameObject.SetActive(false);
		m_animatorCutsceneDulaEvent.gameObject.SetActive(false);
		
		FadeController.instance.FadeIn();
		AudioManager.instance.StopAllSound();
		PlayStageMusic();
	}
	
	protected override void FadeToReadyState()
	{
		if(m_stateTimer < FadeController.instance.time)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			Player.ShowPlayer(true);
			Player.SetAnimatorPose("Ready");
			state = State.Ready;
			CurrentState = ReadyState;
		}
	}
	
	/// <summary>
	/// Runs 2.5 seconds in all: the ready UI updates for the first 1.7 seconds, and the label is
	/// hidden for the remaining 0.8 before StartState.
	/// </summary>
	protected override void ReadyState()
	{
		if(m_stateTimer < 2.5f)
		{
			m_stateTimer += GameDataCenter.deltaTime;
			if(m_stateTimer < 1.7f)
			{
				UI.UpdateOnReady();
			}
			else
			{
				UI.ShowReadyLabel(false);
			}
		}
		else
		{
			m_stateTimer = 0.0f;
			CurrentState = StartState;
		}	
	}

	protected override void StartState()
	{
		UI.OnStart();
		UI.ShowPlayerStatus(true);
		Player.isEnable = true;
		m_playDataCenter.SpawnAllEnemy();
		m_playDataCenter.SpawnAllMechanism();

		if (!isCurrentStageAlreadyCleared)
		{
			Boss.Spawn();	
		}

		CurrentState = PlayState;

	}

	/// <summary>
	/// Before the boss fight, only watches for player death and, while the player is not
	/// recovering, pause or dog-call input. Pause is ignored once m_isOnExitStage is set, and the
	/// dog is called on key release rather than press.
	/// </summary>
	protected override void PlayState()
	{
		if(Player.isDead)
		{
			Player.isEnable = false;
			UI.ShowWeaponUI(false);
			state = State.Complete;
			AudioManager.instance.StopMusic();
			CurrentState = CompleteState;
		}
		else
		{
			if(!Player.isRecovering)
			{
				if((InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton)) && !m_isOnExitStage)
				{
					ShowPauseMenu();
				}
				else if(InputController.instance.GetKeyUp(InputController.Call) || InputController.instance.GetKeyUp(InputController.CallByButton))
				{
					CallDog();
				} 
			}
			UI.OnUpdate();
		}
	}

	/// <summary>
	/// Runs while the boss plays its intro; nothing here changes state, so leaving it relies on
	/// EndBossIntroEvent.
	/// </summary>
	protected override void IntroState()
	{
		Boss.UpdateOnIntro();
		
		UI.OnUpdate();
		UI.SetBossValue(Boss.life);
	}

	/// <summary>
	/// Vari-phase fight loop. The boss-death block runs once, guarded by m_isOnceState. If both are
	/// dead, its FadeToResetState choice is replaced in the same call by the player-death block
	/// below, which sends a dead player to CompleteState.
	/// </summary>
	protected override void FightState()
	{
		if(Boss.isDead && m_isOnceState)
		{
			m_isOnceState = false;
			UI.ShowWeaponUI(false);
			Player.isEnable = false;
			Player.RebindPlayerMovement();
			Player.StopAllAnimation();
			
			AudioManager.instance.StopMusic();
			
			if(Player.isDead)
			{
				CurrentState = FadeToResetState;
			}
			else
			{
				CurrentState = CompleteState;
				state = State.Complete;
			}
		}
		
		if(Player.isDead)
		{
			Player.isEnable = false;
			Player.StopAllAnimation();
			UI.ShowWeaponUI(false);
			AudioManager.instance.StopMusic();
			CurrentState = CompleteState;
			state = State.Complete;
		}
		else
		{
			if(!Player.isRecovering)
			{
				if((InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton)) && !m_isOnExitStage)
				{
					ShowPauseMenu();
				}
				else if(InputController.instance.GetKeyUp(InputController.Call) || InputController.instance.GetKeyUp(InputController.CallByButton))
				{
					CallDog();
				} 
			}
			UI.OnUpdate();
			UI.SetBossValue(Boss.life);
		}
	}
	
	/// <summary>
	/// After three seconds a player death is handled and returns; otherwise the boss branch runs
	/// its own timer.
	/// </summary>
	protected override void CompleteState()
	{
		if(Player.isDead)
		{
		if(m_stateTimer < 3.0f)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			// Checked after the three-second wait, so achievement 33 is awarded if Vari is also
			// dead by then.
			if (Player.isDead && Boss.isDead)
			{
				AchievementHandler.instance.HandleAchievement_33_DieWithBoss();
			}

			if(Player.isDead)
			{
				GameDataCenter.CutLife();

				// Losing the last life goes to the continue menu; otherwise the stage resets
				// through FadeToResetState. Both paths start the fade-out just below.
				if(GameDataCenter.Life <= 0)
				{					
					CurrentState = FadeToContinueMenuState;
				}
				else
				{
					state = State.Reset;
					CurrentState = FadeToResetState;
				}
				FadeController.instance.FadeOut();
				return;
			}
		}
		}
		// With the boss dead and the player alive, the final fight starts after about five
		// seconds in all.
		else if(Boss.isDead)
		{
			if(m_stateTimer < 5.0f)
			{
				m_stateTimer += GameDataCenter.deltaTime;
			}
			else
			{
				m_stateTimer = 0.0f;
				// Set before entering the final phase so EndBossIntroEvent later picks
				// FinalFightState for the Dula intro.
				m_isBossVariDefeated = true;
				CurrentState = FinalFightEnterStete;
			}
		}
	}

	/// <summary>
	/// After the fade, resets whichever boss is current, Vari or Dula, then makes Vari current
	/// again and fades the screen sprite to black during StandbyState's one-second wait.
	/// </summary>
	protected override void FadeToResetState()
	{
		if(m_stateTimer < FadeController.instance.time)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			Boss.isEnable = false;
			m_isOnceState = false;
			Boss.Reset();
			
			// Mestry Reset Parameter
			SetCurrentBossByVariBabusa();
			FadeOutScreenSpriteRenderer();
			
			state = State.Standby;
			CurrentState = StandbyState;
		}	
	}
	
	protected override void FadeToSaveMenuState()
	{
		if(m_stateTimer < FadeController.instance.time)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			SceneManager.instance.LoadLevel(SceneType.SaveMenu);
		}
	}
	
	/// <summary>
	/// Steps the Vari intro cutscene one shot per Jump or Pause press once its animator has left
	/// Standby. Presses are ignored in the first half of C0 and before 95% of C3. In C2 a press
	/// also starts Vari's CutsceneIntro with camera shake and vibration. In C5 a press ends the
	/// cutscene, starts the boss life fill and enters IntroState.
	/// </summary>
	private void BabusaCutsceneEventState()
	{
		AnimatorStateInfo info = m_animatorCutsceneEvent.GetCurrentAnimatorStateInfo(0);
		if(info.IsName(m_animatorStateInfoName_Standby))
		{
			return;	
		}
		else
		{
			if(InputController.instance.GetKeyDown(InputController.Jump) || InputController.instance.GetKeyDown(InputController.JumpByButton) || InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton))
			{
				if(info.IsName(m_animatorStateInfoName_C0) && info.normalizedTime < 0.5f) {return;}
				else if(info.IsName(m_animatorStateInfoName_C2)) {m_animatorVari.SetTrigger("CutsceneIntro"); CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8, false, 30.0f, 3.0f);VibrationController.instance.SetVibration(.8f, .8f);}
				if(info.IsName(m_animatorStateInfoName_C3) && info.normalizedTime < 0.95f) {return;}
				else if(info.IsName(m_animatorStateInfoName_C5)) {CameraController.instance.StopShakeCamera(); m_animatorCutsceneEvent.gameObject.SetActive(false);UI.ShowPlayerStatus(true); m_boss._StartAddBossLife(); UI.ShowBossStatus(true);CurrentState = IntroState;}
				else
				{
					// Also reached from C2, since C2 is neither C3 nor C5, so that press both
					// starts Vari's animation and advances the cutscene. C0 after its midpoint and
					// C3 after 95% advance here too.
					m_animatorCutsceneEvent.SetTrigger(m_animatorParameterID_Next);
				}
			}
		}
	}

	/// <summary>
	/// Runs for one frame. It locks the player in idle, starts the one-second black fade of the
	/// screen sprite and zeroes the timer for FinalFightOnFadeOutState, which waits out that fade.
	/// </summary>
	private void FinalFightEnterStete()
	{
		Player.isEnable = false;
		Player.StopAllAnimation();
		Player.PlayIdleAnimation(true);
		FadeOutScreenSpriteRenderer();
		CurrentState = FinalFightOnFadeOutState;
		m_stateTimer = 0.0f;
	}
	
	private void FinalFightOnFadeOutState()
	{
		if(m_stateTimer < 1.0f)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			CurrentState = FinalFightOnFadeWaitForEndFrameState;
		}
	}
	
	/// <summary>
	/// Behind the black screen, resets Vari and moves it 600 units along x, re-arms m_isOnceState
	/// for the Dula fight's death handling and starts fading back in. The Dula cutscene plays only
	/// the first time this runs.
	/// </summary>
	private void FinalFightOnFadeWaitForEndFrameState()
	{
		m_isOnceState = true;
		m_bossVari.Reset();
		m_bossVari.transform.position = new Vector2(m_bossVari.transform.position.x + 600, m_bossVari.transform.position.y);
		FadeInScreenSpriteRenderer();
		UI.ShowBossStatus(false);
		UI.ShowPlayerStatus(false);
		AudioManager.instance.StopMusic();
		AudioManager.instance.PlayMusic(MusicType.BossFightBabusa);
		
		if(m_isOnceDulaCutsceneIntro)
		{
			m_isOnceDulaCutsceneIntro = false;
			m_animatorCutsceneDulaEvent.gameObject.SetActive(true);
			CurrentState = FinalFightDulaCutsceneEvent;
		}
		else
		{
			CurrentState = FinalFightStartState;
		}
	}
	
	/// <summary>
	/// Same stepping as the Vari cutscene but shorter. Presses are ignored in the first half of C0,
	/// C3 ends the cutscene once 95% has played, and any other shot advances with Next.
	/// </summary>
	private void FinalFightDulaCutsceneEvent()
	{
		AnimatorStateInfo info = m_animatorCutsceneDulaEvent.GetCurrentAnimatorStateInfo(0);
		if(info.IsName(m_animatorStateInfoName_Standby))
		{
			return;	
		}
		else
		{
			if(InputController.instance.GetKeyDown(InputController.Jump) || InputController.instance.GetKeyDown(InputController.JumpByButton) || InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton))
			{
				if(info.IsName("C0") && info.normalizedTime < 0.5f) {return;}
				else if(info.IsName("C3"))
				{
					if(info.normalizedTime < 0.95f) {return;}
					m_animatorCutsceneDulaEvent.gameObject.SetActive(false);
					Player.PlayIdleAnimation(false);
					CurrentState = FinalFightStartState;
				}
				else
				{
					m_animatorCutsceneDulaEvent.SetTrigger(m_animatorParameterID_Next);
				}
			}
		}
	}

	/// <summary>
	/// Waits one second, then makes Dula the current boss so Boss, the UI boss value and
	/// EndBossIntroEvent all refer to it before it spawns.
	/// </summary>
	private void FinalFightStartState()
	{
		if(m_stateTimer < 1.0f)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			SetCurrentBossByDula();
			m_bossDula.Spawn();
			m_bossDula._StartAddBossLife();
			UI.ShowPlayerStatus(true);
			UI.ShowBossStatus(true);
			CurrentState = FinalIntroState;
		}	
	}
	
	
	/// <summary>
	/// Dula's counterpart of IntroState; because m_isBossVariDefeated is now true,
	/// EndBossIntroEvent moves on to FinalFightState.
	/// </summary>
	private void FinalIntroState()
	{
		Boss.UpdateOnIntro();
		
		UI.OnUpdate();
		UI.SetBossValue(Boss.life);
	}
	
	/// <summary>
	/// Dula-phase fight loop matching FightState, except that a dead player or boss leads to
	/// FinalCompleteState. As in FightState, the player-death block below overrides the
	/// FadeToResetState choice when both die.
	/// </summary>
	private void FinalFightState()
	{
		if(Boss.isDead && m_isOnceState)
		{
			m_isOnceState = false;
			Player.isEnable = false;
			Player.RebindPlayerMovement();
			Player.StopAllAnimation();
			
			AudioManager.instance.StopMusic();
			
			if(Player.isDead)
			{
				CurrentState = FadeToResetState;
			}
			else
			{
				CurrentState = FinalCompleteState;
				state = State.Complete;
			}
		}
		
		if(Player.isDead)
		{
			AudioManager.instance.StopMusic();
			UI.ShowWeaponUI(false);
			Player.isEnable = false;
			Player.StopAllAnimation();
			CurrentState = FinalCompleteState;
			state = State.Complete;
		}
		else
		{
			if(!Player.isRecovering)
			{
				if((InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton)) && !m_isOnExitStage)
				{
					ShowPauseMenu();
				}
				else if(InputController.instance.GetKeyUp(InputController.Call) || InputController.instance.GetKeyUp(InputController.CallByButton))
				{
					CallDog();
				} 
			}
			UI.OnUpdate();
			UI.SetBossValue(Boss.life);
		}
	}
	
	/// <summary>
	/// A player death costs a life and resets the whole stage from the Vari phase. Dula's defeat
	/// waits three seconds, then awards the beat-the-game achievements.
	/// </summary>
	private void FinalCompleteState()
	{
		if(Player.isDead)
		{
			if(m_stateTimer < 3.0f)
			{
				m_stateTimer += GameDataCenter.deltaTime;
			}
			else
			{
				m_stateTimer = 0.0f;
				GameDataCenter.CutLife();
				if(GameDataCenter.Life <= 0)
				{					
					CurrentState = FadeToContinueMenuState;
				}
				else
				{
					state = State.Reset;
					CurrentState = FadeToResetState;
				}
				FadeController.instance.FadeOut();
			}
		}
		else if(Boss.isDead)
		{
			if(m_stateTimer < 3.0f)
			{
				m_stateTimer += GameDataCenter.deltaTime;
			}
			else
			{
				m_stateTimer = 0.0f;
				AchievementHandler.instance.HandleAchievement_12_BeatTheGame();
				
				if(GameDataCenter.hasNotUseZon)
				{
					AchievementHandler.instance.HandleAchievement_13_BeatTheGameWithoutUsingZon();
				}
				
				if(GameDataCenter.hasNotDead)
				{
					AchievementHandler.instance.HandleAchievement_14_BeatTheGameWithoutDying();
				}
				
				if(GameDataCenter.hasNotUseZon && GameDataCenter.hasNotDead)
				{
					AchievementHandler.instance.HandleAchievement_15_BeatTheGameWithoutDyingAndUsingZon();	
				}
				
				CurrentState = FinalWinState;
			}
		}
	}

	/// <summary>
	/// Three more seconds pass before the final fade-out. FinalOnFadeToEndingCutsceneState then
	/// waits the fade duration, updates game state and loads the ending, about six seconds plus the
	/// fade after Dula falls.
	/// </summary>
	private void FinalWinState()
	{
		if(m_stateTimer < 3.0f)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			FadeController.instance.FadeOut();
			CurrentState = FinalOnFadeToEndingCutsceneState;
		}
	}

	private void FinalOnFadeToEndingCutsceneState()
	{
		if(m_stateTimer < FadeController.instance.time)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			GameManager.instance.UpdateGameState();
			SceneManager.instance.LoadLevel(SceneType.EndingEvent);
		}
	}
	#endregion
	
	#region Initialize Method
	/// <summary>
	/// Does not call base.Initialize. It registers itself as PlayCore.instance, starts in
	/// StandbyState and makes Vari the current boss before any reset reads Boss.life.
	/// </summary>
	protected override void Initialize() 
	{
		PlayCore.instance = this;
		m_cameraAreaManager	= CameraAreaManager.instance;
		isPause				= false;
		state				= State.Standby;
		CurrentState		= StandbyState;
		
		GameDataCenter.lastPlayedStage	= m_stage;
		
		// Mestry Initialize Parameter
		m_isOnceCutsceneIntro		= true;
		m_isOnceDulaCutsceneIntro	= true;
		// Black at zero alpha, so the sprite covers nothing until a fade starts.
		m_screenSpriteRenderer.color	= new Color(0.0f, 0.0f, 0.0f, 0.0f);
		
		Player				= m_player;
		Player.isEnable		= false;
		UI					= m_ui;

		UI.Initialize();
		SetCurrentBossByVariBabusa();
		
		// Camera area listeners are added only when a manager exists. Entering a transition clears
		// enemies, bullets, mechanisms and the dog; leaving it respawns enemies and mechanisms.
		if (m_cameraAreaManager) 
		{
			m_cameraAreaManager.OnTransitionEnterEvent += OnTransitionEnter;
			m_cameraAreaManager.OnTransitionExitEvent	+= OnTransitionExit;
		}
		
		GameManager.instance.isInFortnessState = true;
		
	}

	protected override void ResetAllInTheScene()
	{
		m_playDataCenter.ResetAllEnemy();
		m_playDataCenter.ResetAllEnemyBullet();
		m_playDataCenter.ResetAllMechanism();
		m_playDataCenter.dog.Reset();
		m_playDataCenter.RevokeAllBullet();
		m_playDataCenter.player.ResetBufferState();
	}

	protected override void SpawnAllInTheScene()
	{
		m_playDataCenter.SpawnAllEnemy();
		m_playDataCenter.SpawnAllMechanism();
	}

	protected override void OnTransitionEnter()
	{
		ResetAllInTheScene();
	}

	protected override void OnTransitionExit()
	{
		SpawnAllInTheScene();
	}

	/// <summary>
	/// The first call after scene load plays the Vari cutscene with the player status hidden, and
	/// that cutscene enters IntroState at its end. Later calls go straight to IntroState with the
	/// boss status shown.
	/// </summary>
	public override void StartBossIntroEvent()
	{
		if(m_isOnceCutsceneIntro)
		{
			m_isOnceCutsceneIntro = false;
			Player.isEnable = false;
			Player.StopAllAnimation();
			Player.PlayIdleAnimation(true);
			
			AudioManager.instance.StopMusic();
			AudioManager.instance.PlayMusic(MusicType.BossFightFortness);
			
			UI.ShowPlayerStatus(false);
			m_animatorCutsceneEvent.gameObject.SetActive(true);
			CurrentState = BabusaCutsceneEventState;
		}
		else
		{
			Player.isEnable = false;
			Player.StopAllAnimation();
			Player.PlayIdleAnimation(true);
			
			UI.ShowBossStatus(true);
			
			CurrentState = IntroState;
			state = State.Intro;

			AudioManager.instance.StopMusic();
			AudioManager.instance.PlayMusic(MusicType.BossFightFortness);
		}
	}
	
	/// <summary>
	/// Both branches enable the player and the boss; only the fight state differs, chosen by
	/// whether Vari has already been defeated.
	/// </summary>
	public override void EndBossIntroEvent()
	{	
		if(m_isBossVariDefeated)
		{
			CurrentState = FinalFightState;
			state = State.Fight;
			
			Player.isEnable = true;
			Player.PlayIdleAnimation(false);
			Boss.isEnable = true;
		}
		else
		{
			CurrentState = FightState;
			state = State.Fight;
			
			Player.isEnable = true;
			Player.PlayIdleAnimation(false);
			Boss.isEnable = true;
		}
	}
	#endregion
	
	#region Mestry Method
	private void SetCurrentBossByVariBabusa()
	{
		// Both references are assigned together so code using either one sees the same current
		// boss.
		Boss = m_boss = m_bossVari;	
	}
	
	private void SetCurrentBossByDula()
	{
		Boss = m_boss = m_bossDula;
	}
	
	private void FadeInScreenSpriteRenderer()
	{
		StartCoroutine(FadeInCoroutine());
	}
	
	private void FadeOutScreenSpriteRenderer()
	{
		StartCoroutine(FadeOutCoroutine());
	}
	
	private void ResetScreenSpriteRenderer()
	{
		m_screenSpriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}
	
	/// <summary>
	/// Alpha starts at 1 and drops by deltaTime / m_fadeTime each frame; with m_fadeTime 1 and
	/// deltaTime 0.02 the fade takes 50 frames. A zero m_fadeTime gives an infinite step, ending
	/// the loop after one frame.
	/// </summary>
	private IEnumerator FadeInCoroutine()
	{
		fadeColor = Color.black;
		m_fadeTime = Mathf.Abs(m_fadeTime);
		m_fadeSpeed = 1.0f/ m_fadeTime;
		fadeColor.a = 1f;
		while(fadeColor.a > 0f)
		{
			fadeColor.a -= m_fadeSpeed * GameDataCenter.deltaTime;
			m_screenSpriteRenderer.color = fadeColor;
			yield return null;
		}
		fadeColor.a = 0f;
	}
	
	/// <summary>
	/// Mirror of the fade-in: alpha rises from 0 until it reaches at least 1, which is full black
	/// after about m_fadeTime seconds of game time.
	/// </summary>
	private IEnumerator FadeOutCoroutine()
	{
		fadeColor = Color.black;
		m_fadeTime = Mathf.Abs(m_fadeTime);
		m_fadeSpeed = 1.0f/ m_fadeTime;
		fadeColor.a = 0f;
		while(fadeColor.a < 1f)
		{
			fadeColor.a += m_fadeSpeed * GameDataCenter.deltaTime;
			m_screenSpriteRenderer.color = fadeColor;
			yield return null;
		}
		fadeColor.a = 1f;
	}
	#endregion
}

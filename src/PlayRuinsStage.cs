/*
 * Runs the ruins stage as a frame-driven state machine built on PlayCore. Each state method is
 * assigned to CurrentState, counts m_stateTimer up by GameDataCenter.deltaTime, and hands over to
 * the next state when its wait ends. The player first crosses a start trigger into a hub
 * checkpoint, then enters any of eight gates, whose trigger helpers choose which Boss the shared
 * fight states act on. Each win sets a defeated flag, breaks that gate's sprite, returns the
 * player to the hub and closes that gate. Once all eight flags are set, the gate checkpoint
 * switches Boss to Babusa, plays a one-time cutscene, and after that fight marks stage 11 clear
 * and loads SceneType.FortnessMenu.
 */
using System;
using UnityEngine;

public class PlayRuinsStage : PlayCore
{
	/// <summary>
	/// Its enter event runs CheckAchievement_PlayerEnterTriggerHelper, which checks for walking
	/// backwards into a boss room.
	/// </summary>
	[SerializeField]
	private TriggerHelper m_backwardTriggerHelper;

    #region Boss Control Method

    /// <summary>
    /// Camera triggers for the boss gates. For each defeated boss, the matching "A" trigger is
    /// closed on reset and on each return to the hub. The digit does not follow the boss list
    /// order: Dagula uses 4A, Ganvan 2A, Pali 3A, Duma 7A and Talaluki 6A.
    /// </summary>
    [SerializeField]
    [Header("Ruins Extra Gate Trigger Parameters")]
    private CameraTrigger m_bossGateTrigger1A;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger1B;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger2A;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger2B;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger3A;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger3B;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger4A;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger4B;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger5A;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger5B;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger6A;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger6B;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger7A;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger7B;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger8A;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger8B;

    [SerializeField]
    private CameraTrigger m_bossGateTrigger9;

    /// <summary>
    /// ResetState resets all nine of these together, whatever the defeated flags say.
    /// </summary>
    [SerializeField]
    [Header("Ruins Extra Boss Trigger Parameters")]
    private BossTrigger m_bossTrigger1;

    [SerializeField]
    private BossTrigger m_bossTrigger2;

    [SerializeField]
    private BossTrigger m_bossTrigger3;

    [SerializeField]
    private BossTrigger m_bossTrigger4;

    [SerializeField]
    private BossTrigger m_bossTrigger5;

    [SerializeField]
    private BossTrigger m_bossTrigger6;

    [SerializeField]
    private BossTrigger m_bossTrigger7;

    [SerializeField]
    private BossTrigger m_bossTrigger8;

    [SerializeField]
    private BossTrigger m_bossTrigger9;
    
    /// <summary>
    /// One broken-gate sprite switcher per gate boss, flipped by CheckBossWhoDefeated when that
    /// boss falls. Babusa has none.
    /// </summary>
    [SerializeField]
    [Header("Ruins Extra Gate Sprite Parameters")]
    private RuinsGateSpriteHelper m_gateSpriteHelperAsh;

    [SerializeField]
    private RuinsGateSpriteHelper m_gateSpriteHelperDagula;

    [SerializeField]
    private RuinsGateSpriteHelper m_gateSpriteHelperGanvan;

    [SerializeField]
    private RuinsGateSpriteHelper m_gateSpriteHelperPali;

    [SerializeField]
    private RuinsGateSpriteHelper m_gateSpriteHelperMikado;

    [SerializeField]
    private RuinsGateSpriteHelper m_gateSpriteHelperDuma;

    [SerializeField]
    private RuinsGateSpriteHelper m_gateSpriteHelperTalaluki;

    [SerializeField]
    private RuinsGateSpriteHelper m_gateSpriteHelperLoton;


    /// <summary>
    /// The start helper launches the first move to the hub checkpoint. Each gate helper makes its
    /// boss the current Boss when the player enters it. A gate helper is disabled once its boss is
    /// defeated, so that gate no longer changes Boss.
    /// </summary>
    [SerializeField]
    [Header("Ruins Extra Gate Helper Parameters")]
    private TriggerHelper m_startTriggerHelper;

    [SerializeField]
    private TriggerHelper m_gateTriggerHelperAsh;

    [SerializeField]
    private TriggerHelper m_gateTriggerHelperDagula;

    [SerializeField]
    private TriggerHelper m_gateTriggerHelperGanvan;

    [SerializeField]
    private TriggerHelper m_gateTriggerHelperPali;

    [SerializeField]
    private TriggerHelper m_gateTriggerHelperMikado;

    [SerializeField]
    private TriggerHelper m_gateTriggerHelperDuma;

    [SerializeField]
    private TriggerHelper m_gateTriggerHelperTalaluki;

    [SerializeField]
    private TriggerHelper m_gateTriggerHelperLoton;


    /// <summary>
    /// Babusa is the Boss set in Initialize and the one reselected at the gate checkpoint. The
    /// other eight are chosen by their gate helpers.
    /// </summary>
    [SerializeField]
    [Header("Each Boss Reference")]
    private Boss m_bossAsh;

    [SerializeField]
    private Boss m_bossDagula;

    [SerializeField]
    private Boss m_bossGanvan;

    [SerializeField]
    private Boss m_bossPali;

    [SerializeField]
    private Boss m_bossMikado;

    [SerializeField]
    private Boss m_bossDuma;

    [SerializeField]
    private Boss m_bossTalaluki;

    [SerializeField]
    private Boss m_bossLoton;

    [SerializeField]
    private Boss m_bossBabusa;


    /// <summary>
    /// m_animatorCutsceneEvent steps the pre-fight cutscene through states C1 to C4.
    /// m_animatorBabusa receives the "CutsceneIntro" and "Exit" triggers.
    /// </summary>
    [SerializeField]
    [Header("Extra Cutscene Parameters")]
    private Animator m_animatorBabusa;

    [SerializeField]
    private Animator m_animatorCutsceneEvent;
    
    /// <summary>
    /// Serialized, so the inspector can preset them. They decide which gates are closed and which
    /// bosses are reset and spawned. The first eight together decide when the gate checkpoint
    /// opens.
    /// </summary>
    [SerializeField]
    [Header("Extra Boss Defeated Status Parameters")]
    private bool m_isBossDefeatedAsh;

    [SerializeField]
    private bool m_isBossDefeatedDagula;

    [SerializeField]
    private bool m_isBossDefeatedGanvan;

    [SerializeField]
    private bool m_isBossDefeatedPali;

    [SerializeField]
    private bool m_isBossDefeatedMikado;

    [SerializeField]
    private bool m_isBossDefeatedDuma;

    [SerializeField]
    private bool m_isBossDefeatedTalaluki;

    [SerializeField]
    private bool m_isBossDefeatedLoton;

    [SerializeField]
    private bool m_isBossDefeatedBabusa;


    /// <summary>
    /// Recovery item shown after any of the eight gate bosses plays its death effect, placed at one
    /// of the two spawn points below.
    /// </summary>
    [SerializeField]
    [Header("Item Reference")]
    private Item m_itemRecoverMore;

    [SerializeField]
    private Transform m_spawnRecoverPosLeft;

    [SerializeField]
    private Transform m_spawnRecoverPosRight;

    /// <summary>
    /// True until the first boss intro at the gate checkpoint. ResetState does not set it back, so
    /// retries after a death skip the cutscene.
    /// </summary>
    private bool m_isOnceCutsceneIntro;

    /// <summary>
    /// Babusa's flag is not part of this check. It is true only when all eight gate bosses are
    /// defeated, and CompleteState uses it to choose the gate checkpoint over the hub.
    /// </summary>
    private bool isAllBossDefeated
    {
        get
        {
            if (m_isBossDefeatedAsh && m_isBossDefeatedDagula && m_isBossDefeatedGanvan && m_isBossDefeatedPali && m_isBossDefeatedMikado && m_isBossDefeatedDuma && m_isBossDefeatedTalaluki && m_isBossDefeatedLoton)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Bound to the start helper's enter event in Initialize. Records the Second checkpoint and
    /// lines the player up on the trigger's x while keeping its own y. Then it locks input and
    /// starts the fade-out, and the four First... states that follow carry the player to the hub.
    /// </summary>
    private void FirstEnterSecondCheckpointPositionStete()
    {
        SetCheckpoint(Checkpoint.Second);

        Player.transform.position = new Vector2(m_startTriggerHelper.transform.position.x, Player.transform.position.y);

        // Input is turned off before the fade so the player cannot move while the screen darkens.
        Player.isEnable = false;
        Player.StopAllAnimation();
        Player.SetAnimatorPose("Out");

        FadeController.instance.FadeOut();

        CurrentState = FirstOnFadeOutToSecondCheckpointState;

        m_stateTimer = 0.0f;
    }

    /// <summary>
    /// Waits one FadeController.instance.time for the screen to go dark. Then it teleports player
    /// and camera to m_areaSecond while the player is hidden, so the jump is never seen.
    /// </summary>
    private void FirstOnFadeOutToSecondCheckpointState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            currentPosition = m_areaSecond.playerPosition.position;
            m_cameraAreaManager.ResetStartArea(m_areaSecond.cameraPosition);
            Player.transform.position = currentPosition;

            Player.ShowPlayer(false);

            CurrentState = FirstOnFadeWaitForEndFrameState;
        }
    }

    /// <summary>
    /// Occupies a single tick between the teleport and the fade-in, then starts the fade-in.
    /// </summary>
    private void FirstOnFadeWaitForEndFrameState()
    {
        FadeController.instance.FadeIn();
        CurrentState = FirstOnFadeInToSecondCheckpointState;
    }

    /// <summary>
    /// After the fade-in, shows the player in the "In" pose along with the checkpoint effect. Input
    /// stays off until FirstStartOnSecondCheckpointState finishes.
    /// </summary>
    private void FirstOnFadeInToSecondCheckpointState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            Player.ShowPlayer(true);

            Player.SetAnimatorPose("In");

            UI.ShowPlayerStatus(true);
            UI.StartShowCheckpointEffect();

            CurrentState = FirstStartOnSecondCheckpointState;
        }
    }

    /// <summary>
    /// Holds input off for one more second of accumulated deltaTime before returning to PlayState.
    /// </summary>
    private void FirstStartOnSecondCheckpointState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            Player.isEnable = true;

            CurrentState = PlayState;
        }
    }

    /// <summary>
    /// Return to the hub after a gate boss falls, entered from CompleteState. Unlike the first
    /// entry it does not call SetCheckpoint, so the checkpoint recorded by the first entry stays in
    /// effect.
    /// </summary>
    private void SecondEnterCheckpointStete()
    {
        Player.isEnable = false;
        Player.StopAllAnimation();
        Player.SetAnimatorPose("Out");

        FadeController.instance.FadeOut();

        CurrentState = SecondOnFadeOutToCheckpointState;

        m_stateTimer = 0.0f;
    }

    /// <summary>
    /// Same timing and teleport as the first entry: after one fade time the hidden player is moved
    /// to m_areaSecond.
    /// </summary>
    private void SecondOnFadeOutToCheckpointState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            currentPosition = m_areaSecond.playerPosition.position;
            m_cameraAreaManager.ResetStartArea(m_areaSecond.cameraPosition);
            Player.transform.position = currentPosition;

            Player.ShowPlayer(false);

            CurrentState = SecondOnFadeWaitForEndFrameState;
        }
    }

    /// <summary>
    /// Before fading in, restores ruins music, hides the boss bar and closes the gate of every
    /// defeated boss. This includes the one just beaten, since CheckBossWhoDefeated already set its
    /// flag in FightState. m_isOnceState is re-armed for the next fight's completion step.
    /// </summary>
    private void SecondOnFadeWaitForEndFrameState()
    {
        m_isOnceState = true;

        FadeController.instance.FadeIn();

        AudioManager.instance.PlayMusic(MusicType.Ruins);

        UI.SetBossValue(Boss.life);
        UI.ShowBossStatus(false);

        CurrentState = SecondOnFadeInToSecondCheckpointState;

        // Same gate-closing block as in ResetState; the two must stay in step when gates or bosses
        // change.
        if (m_isBossDefeatedAsh)
        {
            m_bossGateTrigger1A.CloseTrigger();
            m_gateTriggerHelperAsh.enabled = false;
        }

        if (m_isBossDefeatedDagula)
        {
            m_bossGateTrigger4A.CloseTrigger();
            m_gateTriggerHelperDagula.enabled = false;
        }

        if (m_isBossDefeatedGanvan)
        {
            m_bossGateTrigger2A.CloseTrigger();
            m_gateTriggerHelperGanvan.enabled = false;
        }

        if (m_isBossDefeatedPali)
        {
            m_bossGateTrigger3A.CloseTrigger();
            m_gateTriggerHelperPali.enabled = false;
        }

        if (m_isBossDefeatedMikado)
        {
            m_bossGateTrigger5A.CloseTrigger();
            m_gateTriggerHelperMikado.enabled = false;
        }

        if (m_isBossDefeatedDuma)
        {
            m_bossGateTrigger7A.CloseTrigger();
            m_gateTriggerHelperDuma.enabled = false;
        }

        if (m_isBossDefeatedTalaluki)
        {
            m_bossGateTrigger6A.CloseTrigger();
            m_gateTriggerHelperTalaluki.enabled = false;
        }

        if (m_isBossDefeatedLoton)
        {
            m_bossGateTrigger8A.CloseTrigger();
            m_gateTriggerHelperLoton.enabled = false;
        }
    }

    /// <summary>
    /// Unlike the first entry, these returns show no checkpoint effect.
    /// </summary>
    private void SecondOnFadeInToSecondCheckpointState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            Player.ShowPlayer(true);

            Player.SetAnimatorPose("In");

            UI.ShowPlayerStatus(true);

            CurrentState = SecondStartOnCheckpointState;
        }
    }

    private void SecondStartOnCheckpointState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            Player.isEnable = true;

            CurrentState = PlayState;
        }
    }

    #endregion

    #region Default Function

    /// <summary>
    /// Reached at stage start from Initialize and after every reset fade. Waits one second, then
    /// ResetState rebuilds the scene.
    /// </summary>
    protected override void StandbyState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            CurrentState = ResetState;
        }
    }

    /// <summary>
    /// Rebuilds the stage at start and after a lost life. It clears per-run flags, re-closes
    /// defeated gates, puts player and camera back, and resets triggers and undefeated bosses, then
    /// fades in toward the ready countdown. Defeated bosses are neither reset here nor spawned in
    /// StartState.
    /// </summary>
    protected override void ResetState()
    {
        m_wasNotGettingDamagedOnBossFight = true;
        m_isOnceState = true;
        m_isOnExitStage = false;

        state = State.Ready;

        if (m_isBossDefeatedAsh)
        {
            m_bossGateTrigger1A.CloseTrigger();
            m_gateTriggerHelperAsh.enabled = false;
        }

        if (m_isBossDefeatedDagula)
        {
            m_bossGateTrigger4A.CloseTrigger();
            m_gateTriggerHelperDagula.enabled = false;
        }

        if (m_isBossDefeatedGanvan)
        {
            m_bossGateTrigger2A.CloseTrigger();
            m_gateTriggerHelperGanvan.enabled = false;
        }

        if (m_isBossDefeatedPali)
        {
            m_bossGateTrigger3A.CloseTrigger();
            m_gateTriggerHelperPali.enabled = false;
        }

        if (m_isBossDefeatedMikado)
        {
            m_bossGateTrigger5A.CloseTrigger();
            m_gateTriggerHelperMikado.enabled = false;
        }

        if (m_isBossDefeatedDuma)
        {
            m_bossGateTrigger7A.CloseTrigger();
            m_gateTriggerHelperDuma.enabled = false;
        }

        if (m_isBossDefeatedTalaluki)
        {
            m_bossGateTrigger6A.CloseTrigger();
            m_gateTriggerHelperTalaluki.enabled = false;
        }

        if (m_isBossDefeatedLoton)
        {
            m_bossGateTrigger8A.CloseTrigger();
            m_gateTriggerHelperLoton.enabled = false;
        }


        ResetPlayerAndCameraPosition();

        Player.ResetWeaponChargeState();

        Player.ResetAllController();

        #region Boss Control Method

        // All nine boss triggers are reset regardless of the defeated flags.
        m_bossTrigger1.Reset();
        m_bossTrigger2.Reset();
        m_bossTrigger3.Reset();
        m_bossTrigger4.Reset();
        m_bossTrigger5.Reset();
        m_bossTrigger6.Reset();
        m_bossTrigger7.Reset();
        m_bossTrigger8.Reset();
        m_bossTrigger9.Reset();

        // each boss reset

        if (!m_isBossDefeatedAsh)
        {
            m_bossAsh.Reset();
        }

        if (!m_isBossDefeatedDagula)
        {
            m_bossDagula.Reset();
        }

        if (!m_isBossDefeatedGanvan)
        {
            m_bossGanvan.Reset();
        }

        if (!m_isBossDefeatedPali)
        {
            m_bossPali.Reset();
        }

        if (!m_isBossDefeatedMikado)
        {
            m_bossMikado.Reset();
        }

        if (!m_isBossDefeatedDuma)
        {
            m_bossDuma.Reset();
        }

        if (!m_isBossDefeatedTalaluki)
        {
            m_bossTalaluki.Reset();
        }

        if (!m_isBossDefeatedLoton)
        {
            m_bossLoton.Reset();
        }

        if (!m_isBossDefeatedBabusa)
        {
            m_bossBabusa.Reset();
        }
        
        #endregion

        UI.ResetWeaponIndex();

        UI.SetBossValue(Boss.life);
        UI.ShowBossStatus(false);
        UI.ShowPlayerStatus(false);

        m_playDataCenter.ResetAllEnemy();
        m_playDataCenter.ResetAllMechanism();

        // The fade-in and the music start in this same tick. FadeToReadyState then waits one fade
        // time before showing the player.
        CurrentState = FadeToReadyState;

        AudioManager.instance.StopAllSound();

        FadeController.instance.FadeIn();

        PlayStageMusic();

        // Hides the cutscene so a retry starts without it. StartBossIntroEvent reactivates it only
        // on the first gate intro.
        m_animatorCutsceneEvent.gameObject.SetActive(false);
    }

    protected override void FadeToReadyState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            Player.ShowPlayer(true);
            Player.SetAnimatorPose("Ready");

            state = State.Ready;

            CurrentState = ReadyState;
        }
    }

    /// <summary>
    /// Lasts 2.5 s. The ready UI updates while the timer is under 1.7 s, and the label is hidden
    /// for the last 0.8 s; at a timer of 2.0 s, for example, only ShowReadyLabel(false) runs.
    /// </summary>
    protected override void ReadyState()
    {
        if (m_stateTimer < 2.5f)
        {
            m_stateTimer += GameDataCenter.deltaTime;

            if (m_stateTimer < 1.7f)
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
            m_stateTimer = 0;

            CurrentState = StartState;
        }
    }

    /// <summary>
    /// Runs for one tick: enables the player, spawns enemies, mechanisms and every undefeated boss,
    /// then enters PlayState.
    /// </summary>
    protected override void StartState()
    {
        // ui function
        UI.OnStart();
        UI.ShowPlayerStatus(true);

        // unit function
        Player.isEnable = true;

        m_playDataCenter.SpawnAllEnemy();
        m_playDataCenter.SpawnAllMechanism();

        #region Boss Control Method

        if (!m_isBossDefeatedAsh)
        {
            m_bossAsh.Spawn();
        }

        if (!m_isBossDefeatedDagula)
        {
            m_bossDagula.Spawn();
        }

        if (!m_isBossDefeatedGanvan)
        {
            m_bossGanvan.Spawn();
        }

        if (!m_isBossDefeatedPali)
        {
            m_bossPali.Spawn();
        }

        if (!m_isBossDefeatedMikado)
        {
            m_bossMikado.Spawn();
        }

        if (!m_isBossDefeatedDuma)
        {
            m_bossDuma.Spawn();
        }

        if (!m_isBossDefeatedTalaluki)
        {
            m_bossTalaluki.Spawn();
        }

        if (!m_isBossDefeatedLoton)
        {
            m_bossLoton.Spawn();
        }

        if (!m_isBossDefeatedBabusa)
        {
            m_bossBabusa.Spawn();
        }
        
        #endregion

        CurrentState = PlayState;
    }

    /// <summary>
    /// Normal exploration. A player death disables input and moves to CompleteState. Pause is
    /// refused while recovering, during a camera transition, or once m_isOnExitStage is set; the
    /// call key acts on release, not on press.
    /// </summary>
    protected override void PlayState()
    {
        if (Player.isDead)
        {
            Player.isEnable = false;

            UI.ShowWeaponUI(false);

            state = State.Complete;

            AudioManager.instance.StopMusic();

            CurrentState = CompleteState;
        }
        else
        {
            if (!Player.isRecovering && !isInTransition)
            {
                if ((InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton)) && !m_isOnExitStage)
                {
                    ShowPauseMenu();
                }
                else if (InputController.instance.GetKeyUp(InputController.Call) || InputController.instance.GetKeyUp(InputController.CallByButton))
                {
                    CallDog();
                }
            }

            UI.OnUpdate();
        }
    }

    /// <summary>
    /// Active between StartBossIntroEvent and EndBossIntroEvent. Lets the boss run its intro and
    /// refreshes its life bar every tick.
    /// </summary>
    protected override void IntroState()
    {
        Boss.UpdateOnIntro();

        UI.OnUpdate();
        UI.SetBossValue(Boss.life);
    }

    /// <summary>
    /// Shared fight loop for the eight gate bosses; EndBossIntroEvent sends gate checkpoint fights
    /// to FinalFightState instead. It tracks the no-damage and Zon achievements, and on boss death
    /// records which gate boss fell.
    /// </summary>
    protected override void FightState()
    {
        #region Achievement's Check on Fight State

        // The no-damage flag only goes from true to false here; ResetState and CompleteState set
        // it back to true.
        if (m_wasNotGettingDamagedOnBossFight)
        {
            if (m_player.isOnHurt)
            {
                m_wasNotGettingDamagedOnBossFight = false;
                GameDataCenter.hasNotGettingDamaged = false;
            }
        }

        // Fires when m_initialZonAmount is 9 and GameDataCenter.Zon has dropped to 0. Clearing
        // m_isOnceUnlockAchievement stops it from firing again.
        if (m_isOnceUnlockAchievement && m_initialZonAmount == 9)
        {
            if (GameDataCenter.Zon == 0)
            {
                m_isOnceUnlockAchievement = false;

                AchievementHandler.instance.HandleAchievement_38_Use9ZonsAtTheSameStage();
            }
        }

        #endregion

        // Boss death and player death are checked separately in the same tick. If both are dead,
        // the player-death block also runs and its assignments are the ones that stand.
        if (Boss.isDead)
        {
            #region Achievement: Defeat Ash, Dagula, Ganvan, Pali, Mikado, Duma, Talaluki, or Loton Without Getting Damaged

            if (m_wasNotGettingDamagedOnBossFight)
            {
                AchievementHandler.instance.HandleAchievement_16_DefeatBossWithoutGettingDamage();
            }

            #endregion

            #region Achievement: Defeat Boss at Last Life Remaining

            // Counts only when the player has exactly 1 life as the boss dies.
            if (Player.life == 1)
            {
                AchievementHandler.instance.HandleAchievement_35_DefeatBossAtLastLifeRemaining();
            }

            #endregion

            if (m_wasNotGettingDamagedOnBossFight)
            {
                CheckAchievement_DefeatBossWithoutGettingDamaged();
            }

            AudioManager.instance.StopMusic();

            UI.ShowWeaponUI(false);

            m_isOnceState = true;
            Player.isEnable = false;
            Player.RebindPlayerMovement();
            Player.StopAllAnimation();

            CurrentState = CompleteState;

            state = State.Complete;

            // Must run while Boss still points at the defeated boss; Boss changes only when the
            // player enters the next gate.
            CheckBossWhoDefeated();
        }

        if (Player.isDead)
        {
            #region Achievement: Die with Ash, Dagula, Ganvan, Pali, Mikado, Duma, Talaluki, or Loton at Last Life Remaining

            // Counts when the player dies while the boss has exactly 1 life left.
            if (Boss.life == 1)
            {
                AchievementHandler.instance.HandleAchievement_34_HadDefeatedAtLastLifeBossRemaining();
            }

            #endregion

            AudioManager.instance.StopMusic();

            UI.ShowWeaponUI(false);

            Player.isEnable = false;
            m_isOnceState = true;
            Player.StopAllAnimation();

            CurrentState = CompleteState;

            state = State.Complete;
        }
        else
        {
            // Unlike PlayState, isInTransition is not checked here.
            if (!Player.isRecovering)
            {
                if ((InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton)) && !m_isOnExitStage)
                {
                    ShowPauseMenu();
                }
                else if (InputController.instance.GetKeyUp(InputController.Call) || InputController.instance.GetKeyUp(InputController.CallByButton))
                {
                    CallDog();
                }
            }

            UI.OnUpdate();
            UI.SetBossValue(Boss.life);
        }
    }

    /// <summary>
    /// The player branch is checked before the boss branch. After a player death it waits 3 s and
    /// takes a life, then goes to the continue menu at 0 or fewer lives, otherwise to a reset. The
    /// fade-out starts in both cases.
    /// </summary>
    protected override void CompleteState()
    {
        if (Player.isDead)
        {
            if (m_stateTimer < 3.0f)
            {
                m_stateTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_stateTimer = 0;

                GameDataCenter.CutLife();

                if (GameDataCenter.Life <= 0)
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
        else if (Boss.isDead)
        {
            // After a gate boss win, waits 5 s. Then it goes to the gate checkpoint when all eight
            // gate bosses are down, otherwise back to the hub.
            if (m_stateTimer < 5.0f)
            {
                m_stateTimer += GameDataCenter.deltaTime;
            }
            else
            {
                // m_isOnceState limits this block to once per win; the hub and gate entry states
                // re-arm it.
                if (m_isOnceState)
                {
                    m_isOnceState = false;

                    m_wasNotGettingDamagedOnBossFight = true;

                    #region Achievement: Die with Ash, Dagula, Ganvan, Pali, Mikado, Duma, Talaluki, or Loton

                    if (Player.isDead && Boss.isDead)
                    {
                        AchievementHandler.instance.HandleAchievement_33_DieWithBoss();
                    }

                    #endregion
                }

                m_stateTimer = 0;

                if (isAllBossDefeated)
                {
                    CurrentState = FinalEnterGateCheckpointPositionStete;
                }
                else
                {
                    CurrentState = SecondEnterCheckpointStete;
                }
            }
        }
    }

    /// <summary>
    /// Waits 6 s, stops music, and moves to ClearState with the "Exit" pose.
    /// </summary>
    protected override void WinState()
    {
        if (m_stateTimer < 6.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            AudioManager.instance.StopMusic();

            CurrentState = ClearState;

            state = State.Clear;

            Player.SetAnimatorPose("Exit");
        }
    }

    /// <summary>
    /// After 1 s marks stage index 11 cleared and fades toward the get-force menu.
    /// </summary>
    protected override void ClearState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            // Index 11 is the same slot FinalOnFadeToFortnessMenuState sets.
            GameDataCenter.isStageClear[11] = true;

            FadeController.instance.FadeOut();

            CurrentState = FadeToGetForceMenuState;
        }
    }

    /// <summary>
    /// Waits 2 s, then stops all sound and fades out toward the save menu.
    /// </summary>
    protected override void ExitState()
    {
        if (m_stateTimer < 2.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            AudioManager.instance.StopAllSound();
            FadeController.instance.FadeOut();

            CurrentState = FadeToSaveMenuState;
        }
    }

    #endregion

    #region Override Method

    /// <summary>
    /// Waits one fade time with the screen dark. Then it disables the current boss so it stops
    /// acting during the reset, and returns to Standby, which leads to ResetState.
    /// </summary>
    protected override void FadeToResetState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            Boss.isEnable = false;

            m_stateTimer = 0;

            state = State.Standby;

            CurrentState = StandbyState;
        }
    }

    /// <summary>
    /// Loads SceneType.SaveMenu once the fade time has passed.
    /// </summary>
    protected override void FadeToSaveMenuState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            SceneManager.instance.LoadLevel(SceneType.SaveMenu);
        }
    }

    #endregion

    /// <summary>
    /// Entered from CompleteState after the eighth gate boss falls. Recording the Gate checkpoint
    /// makes StartBossIntroEvent and EndBossIntroEvent take their gate branches from now on.
    /// </summary>
    private void FinalEnterGateCheckpointPositionStete()
    {
        SetCheckpoint(Checkpoint.Gate);

        Player.isEnable = false;
        Player.StopAllAnimation();
        Player.SetAnimatorPose("Out");

        FadeController.instance.FadeOut();

        CurrentState = FinalOnFadeOutToGateCheckpointState;

        m_stateTimer = 0.0f;
    }

    /// <summary>
    /// Once the screen is dark, teleports the hidden player and the camera to m_areaGate.
    /// </summary>
    private void FinalOnFadeOutToGateCheckpointState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            currentPosition = m_areaGate.playerPosition.position;
            m_cameraAreaManager.ResetStartArea(m_areaGate.cameraPosition);
            Player.transform.position = currentPosition;

            Player.ShowPlayer(false);

            CurrentState = FinalOnFadeWaitForEndFrameState;
        }
    }

    /// <summary>
    /// Makes Babusa the current Boss before the fade-in, so the next intro and fight act on it
    /// rather than on the last gate boss.
    /// </summary>
    private void FinalOnFadeWaitForEndFrameState()
    {
        m_isOnceState = true;

        UI.SetBossValue(Boss.life);
        UI.ShowBossStatus(false);
        
        SetCurrentBossByBabusa();

        AudioManager.instance.PlayMusic(MusicType.Ruins);

        FadeController.instance.FadeIn();

        CurrentState = FinalOnFadeInToGateCheckpointState;
    }

    /// <summary>
    /// After the fade-in, shows the player in the "In" pose with the checkpoint effect.
    /// </summary>
    private void FinalOnFadeInToGateCheckpointState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            Player.ShowPlayer(true);

            Player.SetAnimatorPose("In");

            UI.ShowPlayerStatus(true);
            UI.StartShowCheckpointEffect();

            CurrentState = FinalStartOnGateCheckpointState;
        }
    }

    /// <summary>
    /// One more second without input, then PlayState.
    /// </summary>
    private void FinalStartOnGateCheckpointState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            Player.isEnable = true;

            CurrentState = PlayState;
        }
    }

    /// <summary>
    /// Runs each tick while the cutscene animator is active. While layer 0 is in state C1, it keeps
    /// setting Babusa's "CutsceneIntro" trigger. A Jump or Pause press advances the cutscene with
    /// "Next", and a press while in C4 ends it and starts the boss intro.
    /// </summary>
    private void FinalCutsceneEventState()
    {
        var currentAnimatorInfo = m_animatorCutsceneEvent.GetCurrentAnimatorStateInfo(0);

        var isC1 = currentAnimatorInfo.IsName("C1");

        if (isC1)
        {
            m_animatorBabusa.SetTrigger("CutsceneIntro");
        }

        if (InputController.instance.GetKeyDown(InputController.Jump) || InputController.instance.GetKeyDown(InputController.JumpByButton) ||
            InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton))
        {
            var isC4 = currentAnimatorInfo.IsName("C4");

            if (isC4)
            {
                m_animatorCutsceneEvent.gameObject.SetActive(false);

                UI.ShowPlayerStatus(true);

                // Starts filling the boss life bar and shows it before handing over to the intro
                // loop.
                m_bossBabusa._StartAddBossLife();
                UI.ShowBossStatus(true);

                CurrentState = FinalOnDulaCutsceneIntroState;
            }
            else
            {
                m_animatorCutsceneEvent.SetTrigger("Next");
            }
        }
    }

    /// <summary>
    /// Same loop as IntroState, used after the cutscene. It ends when EndBossIntroEvent switches to
    /// FinalFightState.
    /// </summary>
    private void FinalOnDulaCutsceneIntroState()
    {
        Boss.UpdateOnIntro();

        UI.OnUpdate();
        UI.SetBossValue(Boss.life);
    }

    /// <summary>
    /// Fight loop for Babusa. m_isOnceState makes the boss-death block run once: input stops and
    /// FinalCompleteState follows, or FadeToResetState if the player is also dead. The player-death
    /// check after it runs in the same tick and sets FinalCompleteState whenever the player is
    /// dead.
    /// </summary>
    private void FinalFightState()
    {
        if (Boss.isDead && m_isOnceState)
        {
            m_isOnceState = false;

            AudioManager.instance.StopMusic();

            Player.isEnable = false;
            Player.RebindPlayerMovement();
            Player.StopAllAnimation();

            if (Player.isDead)
            {
                CurrentState = FadeToResetState;
            }
            else
            {
                CurrentState = FinalCompleteState;

                state = State.Complete;
            }
        }

        if (Player.isDead)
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
            if (!Player.isRecovering)
            {
                if ((InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton)) && !m_isOnExitStage)
                {
                    ShowPauseMenu();
                }
                else if (InputController.instance.GetKeyUp(InputController.Call) || InputController.instance.GetKeyUp(InputController.CallByButton))
                {
                    CallDog();
                }
            }

            UI.OnUpdate();
            UI.SetBossValue(Boss.life);
        }
    }

    /// <summary>
    /// Mirrors CompleteState for a player death: 3 s, one life, then the continue menu or a reset.
    /// On a win it waits 3 s and sends Babusa's animator the "Exit" trigger before FinalWinState.
    /// </summary>
    private void FinalCompleteState()
    {
        if (Player.isDead)
        {
            if (m_stateTimer < 3.0f)
            {
                m_stateTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_stateTimer = 0;

                GameDataCenter.CutLife();

                if (GameDataCenter.Life <= 0)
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
        else if (Boss.isDead)
        {
            if (m_stateTimer < 3.0f)
            {
                m_stateTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_stateTimer = 0;

                m_animatorBabusa.SetTrigger("Exit");

                CurrentState = FinalWinState;
            }
        }
    }

    /// <summary>
    /// Waits another 3 s, then switches to the "Out" pose and starts the fade-out.
    /// </summary>
    private void FinalWinState()
    {
        if (m_stateTimer < 3.0f)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;
            
            Player.SetAnimatorPose("Out");

            FadeController.instance.FadeOut();

            CurrentState = FinalOnFadeToFortnessMenuState;
        }
    }

    /// <summary>
    /// When the fade ends, records the clear in GameDataCenter.isStageClear and in the game flow,
    /// then loads the fortress menu scene.
    /// </summary>
    private void FinalOnFadeToFortnessMenuState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;

            GameDataCenter.isStageClear[11] = true;

            GameManager.instance.SetGameflowState(GameflowState.Clear11thStage);

            SceneManager.instance.LoadLevel(SceneType.FortnessMenu);
        }
    }

    // Override method from PlayCore Class 

    protected override void Initialize()
    {
        // Starts at Standby, hides the recovery item, arms the cutscene and subscribes the
        // trigger, boss and camera events that drive the stage.
        instance = this;

        m_cameraAreaManager = CameraAreaManager.instance;

        isPause = false;

        state = State.Standby;

        CurrentState = StandbyState;

        GameDataCenter.lastPlayedStage = m_stage;

        m_itemRecoverMore.gameObject.SetActive(false);

        m_isOnceCutsceneIntro = true;

        #region Trigger subscribe

        // Each gate helper selects its boss on player entry. The start helper begins the first
        // move to the hub.
        m_gateTriggerHelperAsh.OnPlayerEnterTrigger += SetCurrentBossByAsh;
        m_gateTriggerHelperDagula.OnPlayerEnterTrigger += SetCurrentBossByDagula;
        m_gateTriggerHelperGanvan.OnPlayerEnterTrigger += SetCurrentBossByCanvan;
        m_gateTriggerHelperPali.OnPlayerEnterTrigger += SetCurrentBossByPali;
        m_gateTriggerHelperMikado.OnPlayerEnterTrigger += SetCurrentBossByMikado;
        m_gateTriggerHelperDuma.OnPlayerEnterTrigger += SetCurrentBossByDuma;
        m_gateTriggerHelperTalaluki.OnPlayerEnterTrigger += SetCurrentBossByTalaluki;
        m_gateTriggerHelperLoton.OnPlayerEnterTrigger += SetCurrentBossByLoton;

        m_startTriggerHelper.OnPlayerEnterTrigger += FirstEnterSecondCheckpointPositionStete;

        #endregion

        #region Boss drop item event sub

        // Each of the eight gate bosses drops the recovery item when its death effect plays;
        // Babusa is not subscribed.
        m_bossAsh.OnPlayDieEffectEvent += SpawnItemMoreRecover;
        m_bossDagula.OnPlayDieEffectEvent += SpawnItemMoreRecover;
        m_bossGanvan.OnPlayDieEffectEvent += SpawnItemMoreRecover;
        m_bossPali.OnPlayDieEffectEvent += SpawnItemMoreRecover;
        m_bossMikado.OnPlayDieEffectEvent += SpawnItemMoreRecover;
        m_bossDuma.OnPlayDieEffectEvent += SpawnItemMoreRecover;
        m_bossTalaluki.OnPlayDieEffectEvent += SpawnItemMoreRecover;
        m_bossLoton.OnPlayDieEffectEvent += SpawnItemMoreRecover;

        #endregion

        #region Unit Function

        Player = m_player;
        Player.isEnable = false;

        UI = m_ui;
        UI.Initialize();

        #endregion

        // Babusa stays the current boss until a gate helper selects another one.
        Boss = m_boss = m_bossBabusa;

        // Transition 
        if (m_cameraAreaManager != null)
        {
            // Without a camera manager, camera transitions do not reset or respawn anything.
            m_cameraAreaManager.OnTransitionEnterEvent += OnTransitionEnter;
            m_cameraAreaManager.OnTransitionExitEvent += OnTransitionExit;
        }
		
        m_backwardTriggerHelper.OnPlayerEnterTrigger += CheckAchievement_PlayerEnterTriggerHelper;
        
        GameManager.instance.isInFortnessState = true;
    }

    /// <summary>
    /// Called when a camera transition starts. It clears enemies, bullets, mechanisms, the ema and
    /// dog units and the player's buffer state. SpawnAllInTheScene runs on exit and spawns enemies,
    /// mechanisms and ema again, but not the dog.
    /// </summary>
    protected override void ResetAllInTheScene()
    {
        m_playDataCenter.ResetAllEnemy();
        m_playDataCenter.ResetAllEnemyBullet();
        m_playDataCenter.ResetAllMechanism();
        m_playDataCenter.ema.Reset();
        m_playDataCenter.dog.Reset();
        m_playDataCenter.RevokeAllBullet();
        m_playDataCenter.player.ResetBufferState();
    }

    protected override void SpawnAllInTheScene()
    {
        m_playDataCenter.SpawnAllEnemy();
        m_playDataCenter.SpawnAllMechanism();
        m_playDataCenter.ema.Spawn();
    }

    protected override void OnTransitionEnter()
    {
        ResetAllInTheScene();
    }

    protected override void OnTransitionExit()
    {
        SpawnAllInTheScene();
    }


    // Boss Event
    public override void StartBossIntroEvent()
    {
        // At the gate checkpoint, the first intro plays the cutscene with fortress boss music, and
        // later intros go straight to IntroState. Every other boss intro uses normal boss music.
        if (checkpoint == Checkpoint.Gate)
        {
            if (m_isOnceCutsceneIntro)
            {
                m_isOnceCutsceneIntro = false;

                Player.isEnable = false;
                Player.StopAllAnimation();
                Player.PlayIdleAnimation(true);

                AudioManager.instance.StopMusic();
                AudioManager.instance.PlayMusic(MusicType.BossFightFortness);
                UI.ShowPlayerStatus(false);

                m_animatorCutsceneEvent.gameObject.SetActive(true);

                CurrentState = FinalCutsceneEventState;
            }
            else
            {
                Player.isEnable = false;
                Player.StopAllAnimation();
                Player.PlayIdleAnimation(true);

                UI.ShowBossStatus(true);
                CurrentState = IntroState;

                state = State.Intro;

                AudioManager.instance.PlayMusic(MusicType.BossFightFortness);
            }
        }
        else
        {
            Player.isEnable = false;
            Player.StopAllAnimation();
            Player.PlayIdleAnimation(true);

            UI.ShowBossStatus(true);
            CurrentState = IntroState;

            state = State.Intro;

            AudioManager.instance.PlayMusic(MusicType.BossFightNormal);
        }
    }

    /// <summary>
    /// Gate checkpoint fights go to FinalFightState and all others to the shared FightState; both
    /// paths enable the player and the boss.
    /// </summary>
    public override void EndBossIntroEvent()
    {
        if (checkpoint == Checkpoint.Gate)
        {
            CurrentState = FinalFightState;
            state = State.Fight;

            Player.PlayIdleAnimation(false);

            Player.isEnable = true;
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

    /// <summary>
    /// Gate helper handlers. Each points both Boss and m_boss at one boss, and that boss is what
    /// the fight states and CheckBossWhoDefeated act on.
    /// </summary>
    private void SetCurrentBossByAsh()
    {
        Boss = m_boss = m_bossAsh;
    }

    private void SetCurrentBossByDagula()
    {
        Boss = m_boss = m_bossDagula;
    }

    private void SetCurrentBossByCanvan()
    {
        Boss = m_boss = m_bossGanvan;
    }

    private void SetCurrentBossByPali()
    {
        Boss = m_boss = m_bossPali;
    }

    private void SetCurrentBossByMikado()
    {
        Boss = m_boss = m_bossMikado;
    }

    private void SetCurrentBossByDuma()
    {
        Boss = m_boss = m_bossDuma;
    }

    private void SetCurrentBossByTalaluki()
    {
        Boss = m_boss = m_bossTalaluki;
    }

    private void SetCurrentBossByLoton()
    {
        Boss = m_boss = m_bossLoton;
    }

    private void SetCurrentBossByBabusa()
    {
        Boss = m_boss = m_bossBabusa;
    }

    /// <summary>
    /// Turning the object off and on again reactivates it even if an earlier drop is still showing.
    /// Range(0,1) picks the side: above 0.5 goes left, otherwise right; 0.73 gives left, and 0.5
    /// gives right.
    /// </summary>
    private void SpawnItemMoreRecover()
    {
        m_itemRecoverMore.gameObject.SetActive(false);
        m_itemRecoverMore.gameObject.SetActive(true);

        var randomPos = UnityEngine.Random.Range(0.0f, 1.0f);

        if (randomPos > 0.5f)
        {
            m_itemRecoverMore.transform.position = m_spawnRecoverPosLeft.position;
        }
        else
        {
            m_itemRecoverMore.transform.position = m_spawnRecoverPosRight.position;
        }
    }

    /// <summary>
    /// Maps the current Boss reference to its flag and broken gate sprite. For Babusa no branch
    /// matches and nothing changes.
    /// </summary>
    private void CheckBossWhoDefeated()
    {
        if (Boss == m_bossAsh)
        {
            m_isBossDefeatedAsh = true;
            m_gateSpriteHelperAsh.SwitchToBrokenGateSprite();
        }
        else if (Boss == m_bossDagula)
        {
            m_isBossDefeatedDagula = true;
            m_gateSpriteHelperDagula.SwitchToBrokenGateSprite();
        }
        else if (Boss == m_bossGanvan)
        {
            m_isBossDefeatedGanvan = true;
            m_gateSpriteHelperGanvan.SwitchToBrokenGateSprite();
        }
        else if (Boss == m_bossPali)
        {
            m_isBossDefeatedPali = true;
            m_gateSpriteHelperPali.SwitchToBrokenGateSprite();
        }
        else if (Boss == m_bossMikado)
        {
            m_isBossDefeatedMikado = true;
            m_gateSpriteHelperMikado.SwitchToBrokenGateSprite();
        }
        else if (Boss == m_bossDuma)
        {
            m_isBossDefeatedDuma = true;
            m_gateSpriteHelperDuma.SwitchToBrokenGateSprite();
        }
        else if (Boss == m_bossTalaluki)
        {
            m_isBossDefeatedTalaluki = true;
            m_gateSpriteHelperTalaluki.SwitchToBrokenGateSprite();
        }
        else if (Boss == m_bossLoton)
        {
            m_isBossDefeatedLoton = true;
            m_gateSpriteHelperLoton.SwitchToBrokenGateSprite();
        }
    }

    #region Achievements

    /// <summary>
    /// Called from FightState only when the fight ended without damage. The first time, it sets and
    /// saves isDefeatBossLotonWithoutGettingDamaged, then requests achievement 17 if the eight-boss
    /// flag is not already set.
    /// </summary>
    protected override void CheckAchievement_DefeatBossWithoutGettingDamaged()
    {
        if (!AchievementHandler.instance.achievementStats.isDefeatBossLotonWithoutGettingDamaged)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossLotonWithoutGettingDamaged = true;
            AchievementHandler.instance.SaveAchievementStats();

            if (!AchievementHandler.instance.achievementStats.isDefeat8BossWithoutGettingDamaged)
            {
                AchievementHandler.instance.HandleAchievement_17_Defeat8BossWithoutGettingDamage();
            }
        }
    }
    
    /// <summary>
    /// Bound to the backward trigger helper. Counts when the player enters facing left while in the
    /// "Run" or "RunShot" animation.
    /// </summary>
    private void CheckAchievement_PlayerEnterTriggerHelper()
    {
        if (!m_player.isFaceRight)
        {
            if (m_player.GetCurrentAnimatorStateInfo("Run") || m_player.GetCurrentAnimatorStateInfo("RunShot"))
            {
                AchievementHandler.instance.HandleAchievement_40_EnterBossRoomByWalkBackwards();
            }
        }
    }

    #endregion
}

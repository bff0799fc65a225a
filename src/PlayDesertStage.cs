/*
 * PlayCore subclass that replaces the shared reset, intro, fight, complete and clear steps with
 * its own versions, and adds boss-room platforms and a first-intro flag. ResetState rebuilds the
 * player, boss, UI, enemies and mechanisms, shows the checkpoint walls behind the camera's area,
 * and leaves the platforms reset and disabled. StartBossIntroEvent enters IntroState, and
 * EndBossIntroEvent turns the platforms on. FightState moves to CompleteState when either side
 * dies, and CompleteState then picks a retry, the continue menu, the exit or the win state.
 * Clearing sets stage-clear flag 10, sets the gameflow state and loads the FortnessMenu scene
 * after the fade.
 */
using UnityEngine;
using System;

public class PlayDesertStage : PlayCore {
    #region SerializeField

    [Header("Additional Object")]
    [SerializeField] private GameObject m_checkpointWallArea_2;
    [SerializeField] private GameObject m_checkpointWallArea_3;
    [SerializeField] private GameObject m_checkpointWallArea_6;
    [SerializeField] private GameObject m_checkpointWallArea_7;
    [SerializeField] private GameObject m_checkpointWallArea_11;
    [SerializeField] private GameObject m_checkpointWallArea_12;
    [SerializeField] private GameObject m_checkpointWallArea_14;

    [Header("Desert Additional Objects")]
    [SerializeField] private DesertBossRoomPlatform[] m_bossRoomPlatformList;

    #endregion

    #region Private variable

    /// <summary>
    /// True from Initialize until the first IntroState tick, and copied to the boss on every reset,
    /// so the intro camera shake happens only before the first intro has run.
    /// </summary>
    private bool m_isFirstIntro;

    /// <summary>
    /// Filled in Initialize by casting Boss; the cast yields null unless Boss is a BossRikulau, and
    /// ResetState dereferences it.
    /// </summary>
    private BossRikulau m_bossRikulau;

    #endregion

    #region Method

    /// <summary>
    /// Does not call base.ResetState, so every reset step the stage needs is repeated here.
    /// </summary>
    protected override void ResetState() {
        m_wasNotGettingDamagedOnBossFight = true;
        // The boss-fight no-damage flag resets on every retry. The pre-boss, no-slide, no-attack
        // and no-item-drop flags reset only from Checkpoint.Start, so a retry from a later
        // checkpoint keeps their earlier values.
        if (checkpoint == Checkpoint.Start) {
            m_wasNotGettingDamagedBeforeArrvalBossRoom = true;
            m_wasNotSlide = true;
            PlayDataCenter.instance.hasNotAttackEnemy = true;
            PlayDataCenter.instance.hasNotTakeItemFromEnemyDrop = true;
        }

        // m_isOnceState re-arms the one-time boss-death block in FightState.
        m_isOnceState = true;
        m_isOnExitStage = false;
        state = State.Ready;

        // Restarting at the Gate checkpoint closes the boss gate trigger again.
        if (checkpoint == Checkpoint.Gate) m_bossGateTrigger0.CloseTrigger();

        ResetPlayerAndCameraPosition();
        Player.ResetWeaponChargeState();
        Player.ResetAllController();
        Boss.Reset();
        m_bossTrigger.Reset();
        // Set after Boss.Reset so the boss receives the current first-intro value for the coming
        // fight.
        m_bossRikulau.isFirstIntro = m_isFirstIntro;
        UI.ResetWeaponIndex();
        UI.SetBossValue(Boss.life);
        UI.ShowBossStatus(false);
        UI.ShowPlayerStatus(false);
        m_playDataCenter.ResetAllEnemy();
        m_playDataCenter.ResetAllMechanism();
        CurrentState = FadeToReadyState;
        PlayStageMusic();
        FadeController.instance.FadeIn();

        // Same rule for each wall: active only when currentAreaIndex > its number; e.g. index 7
        // shows walls 2, 3 and 6 but not 7, 11, 12 or 14.
        m_checkpointWallArea_2.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 2 ? true : false);
        m_checkpointWallArea_3.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 3 ? true : false);
        m_checkpointWallArea_6.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 6 ? true : false);
        m_checkpointWallArea_7.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 7 ? true : false);
        m_checkpointWallArea_11.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 11 ? true : false);
        m_checkpointWallArea_12.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 12 ? true : false);
        m_checkpointWallArea_14.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 14 ? true : false);

        // Platforms are reset and stay disabled until EndBossIntroEvent enables them.
        ResetBossRoomPlatform();
        SetBossRoomPlatformToActive(false);
    }

    protected override void IntroState() {
        // Cleared on every intro tick so that later resets pass false to the boss and skip the
        // camera shake.
        m_isFirstIntro = false;

        // On an already-cleared stage the fight is skipped. Music stops and control goes to
        // CompleteState, which takes the exit branch while the player is alive.
        if (isCurrentStageAlreadyCleared) {
            AudioManager.instance.StopMusic();
            CurrentState = CompleteState;
            state = State.Complete;
        } else {
            Boss.UpdateOnIntro();
            UI.OnUpdate();
            UI.SetBossValue(Boss.life);
        }
    }

    protected override void ClearState() {
        // After 1 second, only stage-clear flag 10 is set. The gameflow moves to Clear10thStage,
        // and the fade leads into FadeToFortnessMenuState.
        if (m_stateTimer < 1f) {
            m_stateTimer += GameDataCenter.deltaTime;
            return;
        } else {
            m_stateTimer = 0f;

            GameDataCenter.isStageClear[10] = true;
            GameManager.instance.SetGameflowState(GameflowState.Clear10thStage);
            FadeController.instance.FadeOut();
            CurrentState = FadeToFortnessMenuState;
        }
    }

    protected override void CompleteState() {
        // Waits 10 s after a boss death and 3 s otherwise, such as a player death or a skipped,
        // already-cleared fight, before acting.
        float completeTime = Boss.isDead ? 10f : 3f;
        if (m_stateTimer < completeTime) {
            m_stateTimer += GameDataCenter.deltaTime;
            return;
        } else {
            m_stateTimer = 0f;

            // Dying in the same fight that kills the boss unlocks this achievement before the life
            // is cut.
            if (Player.isDead && Boss.isDead) {
                AchievementHandler.instance.HandleAchievement_33_DieWithBoss();
            }

            if (Player.isDead) {
                // Each death costs one life. At zero or fewer lives the continue menu follows;
                // otherwise state becomes Reset and the stage retries through FadeToResetState.
                // The fade-out starts in both cases.
                GameDataCenter.CutLife();
                if (GameDataCenter.Life <= 0) CurrentState = FadeToContinueMenuState;
                else {
                    state = State.Reset;
                    CurrentState = FadeToResetState;
                }
                FadeController.instance.FadeOut();
                return;
            } else {
                // A surviving player on an already-cleared stage plays the Exit pose. Otherwise
                // win music starts and WinState follows.
                if (isCurrentStageAlreadyCleared) {
                    Player.SetAnimatorPose("Exit");
                    CurrentState = ExitState;
                } else {
                    AudioManager.instance.PlayMusic(MusicType.Win);
                    AudioManager.instance.StopSound();
                    Player.SetAnimatorPose("Win");
                    CurrentState = WinState;
                    state = State.Win;
                }
            }
        }
    }

    protected override void FightState() {
        // The first hurt tick in the fight clears both this stage's and the game-wide no-damage
        // flags, and nothing here sets them back during the fight.
        if (m_wasNotGettingDamagedOnBossFight && m_player.isOnHurt) {
            m_wasNotGettingDamagedOnBossFight = false;
            GameDataCenter.hasNotGettingDamaged = false;
        }

        // Fires once, when the stage began with exactly 9 Zon and the count has reached 0.
        if (m_isOnceUnlockAchievement && m_initialZonAmount == 9 && GameDataCenter.Zon == 0) {
            m_isOnceUnlockAchievement = false;
            AchievementHandler.instance.HandleAchievement_38_Use9ZonsAtTheSameStage();
        }

        // m_isOnceState limits this block to one tick. A hit-free fight triggers both the general
        // no-damage achievement and this stage's CheckAchievement override, and Player.life == 1
        // adds the last-life achievement.
        if (Boss.isDead && m_isOnceState) {
            if (m_wasNotGettingDamagedOnBossFight) {
                AchievementHandler.instance.HandleAchievement_16_DefeatBossWithoutGettingDamage();
            }
            if (Player.life == 1) {
                AchievementHandler.instance.HandleAchievement_35_DefeatBossAtLastLifeRemaining();
            }
            if (m_wasNotGettingDamagedOnBossFight) {
                CheckAchievement_DefeatBossWithoutGettingDamaged();
            }
            m_isOnceState = false;
            AudioManager.instance.StopMusic();
            UI.ShowWeaponUI(false);
            Player.isEnable = false;
            Player.RebindPlayerMovement();
            Player.StopAllAnimation();
            SetBossRoomPlatformToActive(false);
            CurrentState = CompleteState;
            state = State.Complete;
        }

        // This block is not chained to the boss-death block by else, so on a tick where both die,
        // both blocks run and each sets CompleteState.
        if (Player.isDead) {
            if (Boss.life == 1) {
                AchievementHandler.instance.HandleAchievement_34_HadDefeatedAtLastLifeBossRemaining();
            }
            AudioManager.instance.StopMusic();
            UI.ShowWeaponUI(false);
            Player.isEnable = false;
            Player.StopAllAnimation();
            CurrentState = CompleteState;
            state = State.Complete;
        } else {
            // Pause and dog calls are ignored while the player recovers. Pause is also blocked
            // once m_isOnExitStage is set, and the dog call fires on key release.
            if (!Player.isRecovering) {
                if ((InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton))
                    && !m_isOnExitStage) {
                    ShowPauseMenu();
                }
                else if (InputController.instance.GetKeyUp(InputController.Call) || InputController.instance.GetKeyUp(InputController.CallByButton)) {
                    CallDog();
                }
            }
            UI.OnUpdate();
            UI.SetBossValue(Boss.life);
        }
    }

    private void FadeToFortnessMenuState() {
        // Waits out the fade duration so the scene loads only after the fade-out finishes.
        if (m_stateTimer < FadeController.instance.time) {
            m_stateTimer += GameDataCenter.deltaTime;
            return;
        } else {
            m_stateTimer = 0f;

            SceneManager.instance.LoadLevel(SceneType.FortnessMenu);
        }
    }

    private void SetBossRoomPlatformToActive(bool enable) {
        // Sets isEnable on every platform; an empty array does nothing.
        for (int i = 0; i < m_bossRoomPlatformList.Length; i++) {
            m_bossRoomPlatformList[i].isEnable = enable;
        }
    }

    private void ResetBossRoomPlatform() {
        for (int i = 0; i < m_bossRoomPlatformList.Length; i++) {
            m_bossRoomPlatformList[i].Reset();
        }
    }

    protected override void Initialize() {
        // After the shared setup, caches the boss cast, arms the first intro and sets
        // GameManager.isInFortnessState.
        base.Initialize();

        m_bossRikulau = Boss as BossRikulau;
        m_isFirstIntro = true;
        GameManager.instance.isInFortnessState = true;
    }

    public override void StartBossIntroEvent() {
        // Freezes the player, shows the boss status, switches to the fortress boss music and
        // enters IntroState.
        Player.isEnable = false;
        Player.StopAllAnimation();
        UI.ShowBossStatus(true);
        AudioManager.instance.StopMusic();
        AudioManager.instance.PlayMusic(MusicType.BossFightFortness);
        CurrentState = IntroState;
        state = State.Intro;

        if (m_isFirstIntro) {
            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 2f, false, 0f, 8f);
        }
    }

    public override void EndBossIntroEvent() {
        // After the shared end-of-intro handling, enables the platforms and stops any shake begun
        // in StartBossIntroEvent.
        base.EndBossIntroEvent();
        SetBossRoomPlatformToActive(true);
        CameraController.instance.StopShakeCamera();
    }
    #endregion
}

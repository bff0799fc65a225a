/*
 * Stage-specific PlayCore subclass. On reset it shows the checkpoint walls for areas the camera
 * has already passed. On clear it waits one second, sets the stage-clear and weapon flags at index
 * 6, updates the game state, fades out and switches to the force-menu fade state. It also unlocks
 * its own no-damage boss achievement.
 */
using UnityEngine;
using System;

/// <summary>
/// Class as PlayCannyon stage.
/// </summary>
public class PlayCanyonStage : PlayCore {
    #region SerializeField

    [Header("Additional Object")]
    [SerializeField] private GameObject m_checkpointWallArea_5;
    [SerializeField] private GameObject m_checkpointWallArea_6;
    [SerializeField] private GameObject m_checkpointWallArea_7;
    [SerializeField] private GameObject m_checkpointWallArea_10;

    #endregion

    #region Method

    protected override void ResetState() {
        base.ResetState();

        // A wall is active only when the camera's area index is strictly greater than its number;
        // e.g. index 6 shows wall 5 only, and index 5 shows none.
        m_checkpointWallArea_5.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 5 ? true : false);
        m_checkpointWallArea_6.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 6 ? true : false);
        m_checkpointWallArea_7.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 7 ? true : false);
        m_checkpointWallArea_10.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 10 ? true : false);
    }

    protected override void ClearState() {
        // m_stateTimer grows by deltaTime each tick. The clear steps run once, on the first tick
        // after it passes 1 second, and zeroing it readies it for the next state.
        if (m_stateTimer < 1f) {
            m_stateTimer += GameDataCenter.deltaTime;
            return;
        } else {
            m_stateTimer = 0f;
            GameDataCenter.isStageClear[6] = true;
            GameDataCenter.isWeaponGet[6] = true;
            GameManager.instance.UpdateGameState();
            FadeController.instance.FadeOut();
            CurrentState = FadeToGetForceMenuState;
        }
    }

    protected override void CheckAchievement_DefeatBossWithoutGettingDamaged() {
        // The per-boss flag is saved first. The eight-boss handler then runs only while its own
        // flag is still false.
        if(!AchievementHandler.instance.achievementStats.isDefeatBossDumaWithoutGettingDamaged) {
            AchievementHandler.instance.achievementStats.isDefeatBossDumaWithoutGettingDamaged = true;
            AchievementHandler.instance.SaveAchievementStats();

            if(!AchievementHandler.instance.achievementStats.isDefeat8BossWithoutGettingDamaged) {
                AchievementHandler.instance.HandleAchievement_17_Defeat8BossWithoutGettingDamage();
            }
        }
    }

    #endregion
}

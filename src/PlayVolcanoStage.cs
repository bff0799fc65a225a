/*
 * Stage controller built on PlayCore with three checkpoint walls. It clears slot 3 of the stage
 * and weapon flags after a one-second wait and records its boss no-damage achievement once.
 */
using UnityEngine;

public class PlayVolcanoStage : PlayCore
{
    //---------------------------------------------------------------------
    // Additional Object
    //---------------------------------------------------------------------
    #region - Additional Object -

    [SerializeField]
    [Header("Additional Object")]
    private GameObject m_checkpointWallArea_0;
    [SerializeField]
    private GameObject m_checkpointWallArea_5;
    [SerializeField]
    private GameObject m_checkpointWallArea_7;

    #endregion

    #region - Override Function -

    /// <summary>
    /// Walls follow the camera's area index after the base reset. Index 6 turns on the area 0 and
    /// area 5 walls but leaves the area 7 wall off.
    /// </summary>
    protected override void ResetState()
    {
        base.ResetState();

        //Special

        m_checkpointWallArea_0.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 0);
        m_checkpointWallArea_5.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 5);
        m_checkpointWallArea_7.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 7);
    }

    protected override void ClearState()
    {
        // Each call adds deltaTime until the timer reaches 1. The following call zeroes it, writes
        // the flags, starts the fade and switches state, so that block runs once per clear.
        if (m_stateTimer < 1)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;
            GameDataCenter.isStageClear[3] = true;
            GameDataCenter.isWeaponGet[3] = true;
            GameManager.instance.UpdateGameState();
            FadeController.instance.FadeOut();
            CurrentState = FadeToGetForceMenuState;
        }
    }

    protected override void CheckAchievement_DefeatBossWithoutGettingDamaged()
    {
        // This is guarded by its own flag, so a repeat no-damage win saves nothing and skips the
        // eight-boss check.
        if (!AchievementHandler.instance.achievementStats.isDefeatBossGanvanWithoutGettingDamaged)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossGanvanWithoutGettingDamaged = true;
            AchievementHandler.instance.SaveAchievementStats();

            // Achievement - 8 Boss without getting damage
            if (!AchievementHandler.instance.achievementStats.isDefeat8BossWithoutGettingDamaged)
            {
                AchievementHandler.instance.HandleAchievement_17_Defeat8BossWithoutGettingDamage();
            }
        }
    }

    #endregion
}

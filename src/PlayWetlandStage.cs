/*
 * Stage controller built on PlayCore with checkpoint walls at areas 1, 6 and 12. On clear it waits
 * about a second, then marks slot 2 as cleared and its weapon as obtained.
 */
using UnityEngine;

public class PlayWetlandStage : PlayCore
{
    //---------------------------------------------------------------------
    // Additional Object
    //---------------------------------------------------------------------
    #region - Additional Object -

    [SerializeField]
    [Header("Additional Object")]
    private GameObject m_checkpointWallArea_1;
    [SerializeField]
    private GameObject m_checkpointWallArea_6;
    [SerializeField]
    private GameObject m_checkpointWallArea_12;

    #endregion

    #region - Override Function -

    /// <summary>
    /// The base reset runs first, then the walls are set from the camera's area index. At index 7
    /// the area 1 and area 6 walls are active and the area 12 wall is not.
    /// </summary>
    protected override void ResetState()
    {
        base.ResetState();

        //Special
        m_checkpointWallArea_1.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 1);
        m_checkpointWallArea_6.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 6);
        m_checkpointWallArea_12.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 12);
    }

    protected override void ClearState()
    {
        // With deltaTime at 0.016, the timer passes 1 after 63 calls. Only the 64th call writes
        // the flags, starts the fade and changes state.
        if (m_stateTimer < 1)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;
            GameDataCenter.isStageClear[2] = true;
            GameDataCenter.isWeaponGet[2] = true;
            GameManager.instance.UpdateGameState();
            FadeController.instance.FadeOut();
            CurrentState = FadeToGetForceMenuState;
        }
    }

    protected override void CheckAchievement_DefeatBossWithoutGettingDamaged()
    {
        // The eight-boss handler is reached only on the first recorded no-damage win here, and
        // only while that combined flag is unset.
        if (!AchievementHandler.instance.achievementStats.isDefeatBossDagulaWithoutGettingDamaged)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossDagulaWithoutGettingDamaged = true;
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

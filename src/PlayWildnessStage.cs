/*
 * Stage controller built on PlayCore with five checkpoint walls for areas 0 to 4. ResetState
 * restores them from the camera's area index, ClearState marks slot 4 cleared after about one
 * second, and the achievement override records its boss flag once.
 */
using UnityEngine;

public class PlayWildnessStage : PlayCore
{
    //---------------------------------------------------------------------
    // Additional Object
    //---------------------------------------------------------------------
    #region - Additional Object -

    [SerializeField]
    [Header("Additional Object")]
    private GameObject m_checkpointWallArea_0;
    [SerializeField]
    private GameObject m_checkpointWallArea_1;
    [SerializeField]
    private GameObject m_checkpointWallArea_2;
    [SerializeField]
    private GameObject m_checkpointWallArea_3;
    [SerializeField]
    private GameObject m_checkpointWallArea_4;

    #endregion

    #region - Override Function -

    /// <summary>
    /// Each wall is active only when the area index is greater than its number. At index 3 the
    /// walls for areas 0, 1 and 2 are on and those for 3 and 4 are off. At index 0 all five are
    /// off.
    /// </summary>
    protected override void ResetState()
    {
        base.ResetState();

        //Special
        m_checkpointWallArea_0.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 0);
        m_checkpointWallArea_1.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 1);
        m_checkpointWallArea_2.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 2);
        m_checkpointWallArea_3.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 3);
        m_checkpointWallArea_4.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 4);
    }

    protected override void ClearState()
    {
        // The timer is compared before adding, so the block below runs on the first call where it
        // is already at least 1.
        if (m_stateTimer < 1)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;
            GameDataCenter.isStageClear[4] = true;
            GameDataCenter.isWeaponGet[4] = true;
            GameManager.instance.UpdateGameState();
            FadeController.instance.FadeOut();
            CurrentState = FadeToGetForceMenuState;
        }
    }

    protected override void CheckAchievement_DefeatBossWithoutGettingDamaged()
    {
        if (!AchievementHandler.instance.achievementStats.isDefeatBossPaliWithoutGettingDamaged)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossPaliWithoutGettingDamaged = true;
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

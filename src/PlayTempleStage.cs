/*
 * Stage controller built on PlayCore that adds two checkpoint walls. It records this stage as
 * cleared after a one-second wait and sets its boss no-damage achievement flag once.
 */
using UnityEngine;

public class PlayTempleStage : PlayCore
{
    //---------------------------------------------------------------------
    // Additional Object
    //---------------------------------------------------------------------
    #region - Additional Object -

    [SerializeField]
    [Header("Additional Object")]
    private GameObject m_checkpointWallArea_4;
    [SerializeField]
    private GameObject m_checkpointWallArea_5;

    #endregion

    #region - Override Function -

    /// <summary>
    /// After the base reset, each wall is active only when the camera's area index is past its
    /// number. At index 5, the area 4 wall is on and the area 5 wall is off.
    /// </summary>
    protected override void ResetState()
    {
        base.ResetState();

        //Special
        m_checkpointWallArea_4.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 4);
        m_checkpointWallArea_5.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 5);
    }

    protected override void ClearState()
    {
        // The timer adds deltaTime on each call until it reaches 1. Then it resets, sets slot 5 in
        // both the clear and weapon arrays, fades out and leaves this state.
        if (m_stateTimer < 1)
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0;
            GameDataCenter.isStageClear[5] = true;
            GameDataCenter.isWeaponGet[5] = true;
            GameManager.instance.UpdateGameState();
            FadeController.instance.FadeOut();
            CurrentState = FadeToGetForceMenuState;
        }
    }

    protected override void CheckAchievement_DefeatBossWithoutGettingDamaged()
    {
        if (!AchievementHandler.instance.achievementStats.isDefeatBossMikadoWithoutGettingDamaged)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossMikadoWithoutGettingDamaged = true;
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

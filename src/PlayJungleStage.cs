/*
 * Extends the shared stage flow for the Loton stage. A reset also shows or hides five checkpoint
 * walls based on the camera's current area, and a clear marks stage and weapon slot 8 after a
 * one-second wait and fades toward the force menu. The no-damage boss check records Loton's flag.
 */
using UnityEngine;

public class PlayJungleStage : PlayCore 
{
	#region Serialized Properties
	[SerializeField][Header("Additional Object")] private GameObject m_checkpointWallArea_0;	
	[SerializeField] private GameObject m_checkpointWallArea_1;
	[SerializeField] private GameObject m_checkpointWallArea_2;
	[SerializeField] private GameObject m_checkpointWallArea_4;
	[SerializeField] private GameObject m_checkpointWallArea_5;
	#endregion

	#region Behaviour State Method
	protected override void ResetState()
	{
		base.ResetState();
		
		// Area 3 has no wall. For example, at area index 3 the walls for areas 0, 1 and 2 are on,
		// while those for 4 and 5 stay off.
		m_checkpointWallArea_0.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 0);
		m_checkpointWallArea_1.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 1);
		m_checkpointWallArea_2.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 2);
		m_checkpointWallArea_4.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 4);
		m_checkpointWallArea_5.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 5);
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
			// The shared timer is zeroed before the switch, so the fade state starts from zero.
			GameDataCenter.isStageClear[8] = true;
			GameDataCenter.isWeaponGet[8] = true;
			GameManager.instance.UpdateGameState();
			FadeController.instance.FadeOut();
			CurrentState = FadeToGetForceMenuState;
		}
	}
	#endregion

	#region Achievement Method
	protected override void CheckAchievement_DefeatBossWithoutGettingDamaged()
	{
		if(!AchievementHandler.instance.achievementStats.isDefeatBossLotonWithoutGettingDamaged)
		{
			AchievementHandler.instance.achievementStats.isDefeatBossLotonWithoutGettingDamaged = true;
			AchievementHandler.instance.SaveAchievementStats();
			// Reached only on the first no-damage Loton win, because the flag set above blocks the
			// whole block afterwards.
			if(!AchievementHandler.instance.achievementStats.isDefeat8BossWithoutGettingDamaged)
			{
				AchievementHandler.instance.HandleAchievement_17_Defeat8BossWithoutGettingDamage();	
			}
		}	
	}
	#endregion
}

/*
 * Extends the shared stage flow for the Ash stage. A reset also shows or hides two checkpoint
 * walls based on the camera's current area, and a clear records stage and weapon slot 1 before
 * fading toward the force menu. The no-damage boss check records Ash's flag, and Initialize adds a
 * gate-trigger listener that can award the walk-backwards achievement.
 */
using UnityEngine;

public class PlayIcefieldStage : PlayCore 
{
	#region Serialized Properties
	[SerializeField][Header("Additional Object")] private GameObject m_checkpointWallArea_5;
	[SerializeField] private GameObject m_checkpointWallArea_7;
	#endregion

	#region Behaviour State Method
	protected override void ResetState()
	{
		base.ResetState();
		
		// Each wall is on only once the camera area index is past its number, so at area 6 the
		// area-5 wall is shown and the area-7 wall is hidden.
		m_checkpointWallArea_5.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 5);
		m_checkpointWallArea_7.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 7);
	}
	
	protected override void ClearState()
	{
		// Waits one second of game time, then zeroes the shared timer before switching so the next
		// state starts counting from zero.
		if(m_stateTimer < 1.0f)
		{
			m_stateTimer += GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0.0f;
			GameDataCenter.isStageClear[1] = true;
			GameDataCenter.isWeaponGet[1] = true;
			GameManager.instance.UpdateGameState();
			FadeController.instance.FadeOut();
			CurrentState = FadeToGetForceMenuState;
		}
	}
	#endregion

	#region Archievement Method
	protected override void CheckAchievement_DefeatBossWithoutGettingDamaged()
	{
		if(!AchievementHandler.instance.achievementStats.isDefeatBossAshWithoutGettingDamaged)
		{
			AchievementHandler.instance.achievementStats.isDefeatBossAshWithoutGettingDamaged = true;
			AchievementHandler.instance.SaveAchievementStats();
			// Ash's flag is saved first, so on later no-damage wins this whole block, including
			// the achievement 17 call, is skipped.
			if(!AchievementHandler.instance.achievementStats.isDefeat8BossWithoutGettingDamaged)
			{
				AchievementHandler.instance.HandleAchievement_17_Defeat8BossWithoutGettingDamage();	
			}
		}	
	}
	
	private void CheckAchievement_PlayerEnterTriggerHelper()
	{
		// Counts only if the player faces left while in a Run or RunShot animator state at the
		// moment the gate trigger fires.
		if(!m_player.isFaceRight && (m_player.GetCurrentAnimatorStateInfo("Run") || m_player.GetCurrentAnimatorStateInfo("RunShot")))
		{
			AchievementHandler.instance.HandleAchievement_40_EnterBossRoomByWalkBackwards();
		}
	}
	#endregion

	#region Initialize Method
	protected override void Initialize()
	{
		base.Initialize();
		
		m_gateTriggerHelper.OnPlayerEnterTrigger += CheckAchievement_PlayerEnterTriggerHelper;
	}
	#endregion
}

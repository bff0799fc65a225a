/*
 * Extends the shared stage flow with one checkpoint wall toggled on reset, and a clear that marks
 * stage slot 0 and fades to the save menu.
 */
using UnityEngine;

public class PlayPrototypeStage : PlayCore 
{
	#region Serialized Properties
	[SerializeField][Header("Additional Object")] private GameObject m_checkpointWallArea_4;	
	#endregion

	#region Behaviour State Method
	protected override void ResetState()
	{
		base.ResetState();
		
		m_checkpointWallArea_4.SetActive(PlayDataCenter.instance.camera.currentAreaIndex > 4);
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
			// Unlike the other stages, no weapon slot is marked and no game state update runs
			// here.
			GameDataCenter.isStageClear[0] = true;
			FadeController.instance.FadeOut();
			CurrentState = FadeToSaveMenuState;
		}
	}
	#endregion
}

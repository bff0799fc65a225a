/*
 * Runs a one-way result screen through per-frame state methods stored in CurrentState, with
 * m_stateTimer reset to zero on each switch. After one second it shows the play time as h:mm:ss
 * and fades in. It then waits for the pause key, fades out, and loads the prologue scene.
 */
using UnityEngine;

public class UIResultMenu : UI  
{
	[SerializeField] private UILabel 		m_clearTime;

	private float 							m_stateTimer;
	private System.Action 					CurrentState;

	private float 							m_timeByHour;
	private float 							m_timeBySecond;
	private float 							m_timeByMiniute;



	/// <summary>
	/// Alpha 1 keeps the screen covered until ReadyState starts the fade in.
	/// </summary>
	private void Awake()	
	{
		FadeController.instance.SetAlpha(1f);
		CurrentState = ReadyState;
	}

	private void Update()
	{
		if(CurrentState!=null)
		{
			CurrentState();
		}
	}

	private void ReadyState()
	{
		if(m_stateTimer<1f)
		{
			m_stateTimer+=GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0f;

			// Example: playTime 3725 gives hours floor(3725/3600) = 1, minutes floor(125/60) = 2,
			// seconds 125 % 60 = 5, shown as "1:02:05".
			m_timeByHour = Mathf.Floor(GameDataCenter.playTime/(60*60));
			m_timeByMiniute = GameDataCenter.playTime%(60*60)/(60);
			m_timeBySecond = Mathf.Floor(GameDataCenter.playTime%(60*60)%(60));
			m_timeByMiniute = Mathf.Floor(m_timeByMiniute);

			m_clearTime.text = m_timeByHour.ToString("0")+":"+m_timeByMiniute.ToString("00")+":"+m_timeBySecond.ToString("00");

			FadeController.instance.FadeIn();
			CurrentState = FadeInState;
		}
	}

	/// <summary>
	/// Waits the fade controller's duration, so input is read only once the fade has finished.
	/// </summary>
	private void FadeInState()
	{	
		if(m_stateTimer<FadeController.instance.time)
		{
			m_stateTimer+=GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0f;

			CurrentState = ResultState;
		}
	}

	private void ResultState()
	{
		if(isKeyPause)
		{
			CurrentState = FadeToResetState;
			FadeController.instance.FadeOut();
		}
	}

	private void FadeToResetState()
	{
		if(m_stateTimer<FadeController.instance.time)
		{
			m_stateTimer+=GameDataCenter.deltaTime;
		}
		else
		{
			m_stateTimer = 0f;

			SceneManager.instance.LoadLevel(SceneType.Prologue);
		}
	}
}

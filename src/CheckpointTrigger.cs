/*
 * Records a checkpoint in PlayCore and starts the UI checkpoint effect the first time the player
 * touches this trigger. Triggers typed First or Third are disarmed in Awake, so they never record
 * anything.
 */
using UnityEngine;

public class CheckpointTrigger : MonoBehaviour 
{
	[SerializeField]
	[Tooltip("觸發目前是進行到哪個檢查點")]
	PlayCore.Checkpoint type;

	private bool m_isOnceCheck = true;

	private void Awake()
	{
		// Clearing the flag here makes the guard in OnTriggerEnter2D fail for these two types on
		// every contact.
		if (type == PlayCore.Checkpoint.First || type == PlayCore.Checkpoint.Third){
			m_isOnceCheck = false;
		}
	}

	private void OnTriggerEnter2D (Collider2D other)
	{
		// The flag is cleared before PlayCore is called, so later contacts do nothing.
		if (m_isOnceCheck && other.CompareTag("Player")){
			m_isOnceCheck = false;

			PlayCore.instance.UI.StartShowCheckpointEffect();
			// Each case passes the same value as type. A type outside these five still shows the
			// effect but sets no checkpoint.
			switch (type)
		    {
			    case PlayCore.Checkpoint.Start :
			        PlayCore.instance.SetCheckpoint(PlayCore.Checkpoint.Start);
			        break;

			    case PlayCore.Checkpoint.First :
			        PlayCore.instance.SetCheckpoint(PlayCore.Checkpoint.First);
			        break;

			    case PlayCore.Checkpoint.Second :
			        PlayCore.instance.SetCheckpoint(PlayCore.Checkpoint.Second);
			        break;
			    
			    case PlayCore.Checkpoint.Third :
			        PlayCore.instance.SetCheckpoint(PlayCore.Checkpoint.Third);
			        break;

			    case PlayCore.Checkpoint.Gate :
			        PlayCore.instance.SetCheckpoint(PlayCore.Checkpoint.Gate);
			        break;
			}
		}
    }
}

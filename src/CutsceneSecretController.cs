/*
 * Fades the secret ending in. Pause or Return leaves it for the result menu, fading to full and
 * stopping the music first. Animation events load the result menu and unlock the final-ending
 * achievement.
 */
using UnityEngine;

public class CutsceneSecretController : MonoBehaviour {
		
	private void Start() {
		FadeController.instance.FadeIn();
	}

	private void Update() {
		if(InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton) || InputController.instance.GetKeyDown(KeyCode.Return)) {
			FadeController.instance.SetAlpha(1f);
			AudioManager.instance.StopMusic();
			SceneManager.instance.LoadLevel(SceneType.ResultMenu);
		}
	}

	//	Animation Event
	public void _LoadToResultScene() {
		// Unlike the skip path, this loads the result menu without setting the fade alpha or
		// stopping the music.
		SceneManager.instance.LoadLevel(SceneType.ResultMenu);
	}
	
	/// <summary>
	/// Logs a warning and then unlocks the final-ending achievement.
	/// </summary>
	public void _CheckAchievement_SeeFinalEnding() {
        Debug.LogWarning("Achievement Unlock: See the final ending");
        AchievementHandler.instance.HandleAchievement_44_SeeTheFinalEnding();
    }
}

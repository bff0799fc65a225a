/*
 * Fades the credit cutscene in and plays the credit music once when the animation calls for it. At
 * its end it cuts to a full fade, stops the music and loads the credits list.
 */
using UnityEngine;

public class CutsceneCreditController : MonoBehaviour {
	
	private void Start() {
		FadeController.instance.FadeIn();
	}
	
	//	Animation Event
	public void _PlaySound() {
		AudioManager.instance.PlayMusicWithNoLoop(MusicType.CreditEvent);
	}
	
	public void _LoadToCreditList() {
		FadeController.instance.SetAlpha(1f);
		AudioManager.instance.StopMusic();
		SceneManager.instance.LoadLevel(SceneType.CreditsList);
	}
}

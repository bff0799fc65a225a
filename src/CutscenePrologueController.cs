/*
 * Fades the prologue in and plays its music once from an animation event. Either the skip keys or
 * the closing animation event fade to full, stop the music and load the title menu.
 */
using UnityEngine;

public class CutscenePrologueController : MonoBehaviour {
		
	private void Start() {
		FadeController.instance.FadeIn();
	}

	private void Update() {
		// The skip path does the same three steps as _LoadTitleMenu.
		if(InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton) || InputController.instance.GetKeyDown(KeyCode.Return)) {
			FadeController.instance.SetAlpha(1f);
			AudioManager.instance.StopMusic();
			SceneManager.instance.LoadLevel(SceneType.TitleMenu);
		}
	}

	//	Animation Event
	public void _PlaySound() {
		AudioManager.instance.PlayMusicWithNoLoop(MusicType.Prologue);
	}
	
	public void _LoadTitleMenu() {
		FadeController.instance.SetAlpha(1f);
		AudioManager.instance.StopMusic();
		SceneManager.instance.LoadLevel(SceneType.TitleMenu);
	}
}

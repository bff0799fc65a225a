/*
 * Plays the ending cutscene as an animation that stops at each animation event and waits for Jump
 * before going on. A cursor sprite is shown only while the animation is paused. Pause or Return
 * skips straight to the credit event scene, and the same thing happens when the animation calls
 * _LoadToCreditEvent.
 */
using UnityEngine;

public class CutsceneEndingController : MonoBehaviour {
	[SerializeField]private Animator m_animator;
	[SerializeField]private UI2DSprite m_cursorSpriteRenderer;
	private bool m_isOnPlayback;

	private void Start() {
		m_cursorSpriteRenderer.enabled = false;
		FadeController.instance.FadeIn();
	}

	private void Update() {
		// Skip input is checked first, so pressing skip and Jump in the same frame goes to the
		// credits.
		if(InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton) || InputController.instance.GetKeyDown(KeyCode.Return)) {
			_LoadToCreditEvent();
		}
		else if(InputController.instance.GetKeyDown(InputController.Jump) || InputController.instance.GetKeyDown(InputController.JumpByButton)) {
			// Jump only works while the animation is paused, so extra presses during playback are
			// ignored.
			if(!m_isOnPlayback) {
				m_isOnPlayback = true;
				m_cursorSpriteRenderer.enabled = false;
				m_animator.speed = 1f;
			}
		}
	}

	//	Animation Event
	public void _StopPlayback() {
		// A speed of 0 freezes the Animator until Jump sets it back to 1.
		m_animator.speed = 0;
		m_isOnPlayback = false;
		m_cursorSpriteRenderer.enabled = true;
	}

	public void _PlaySound(SoundType soundtype) {
		AudioManager.instance.PlaySound(soundtype);
	}

	public void _PlayMusic() {
		AudioManager.instance.PlayMusic(MusicType.CutsceneEnding);
	}
	
	public void _StopMusic() {
		AudioManager.instance.StopMusic();
	}

	public void _LoadToCreditEvent() {
		FadeController.instance.SetAlpha(1f);
		AudioManager.instance.StopMusic();
		SceneManager.instance.LoadLevel(SceneType.CreditsEvent);
	}
}

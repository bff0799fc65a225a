/*
 * Runs the fortress cutscene in the same way: the animation pauses at events and Jump resumes it,
 * with a cursor shown while it waits. Its music starts on Start. Skipping or finishing records
 * that the cutscene was played, sets the flow state to the eighth stage cleared, and loads the
 * stage select menu.
 */
using UnityEngine;

public class CutsceneFortnessController : MonoBehaviour {
	[SerializeField]private Animator m_animator;
	[SerializeField]private UI2DSprite m_cursorSpriteRenderer;
	private bool m_isOnPlayback;

	private void Start() {
		m_cursorSpriteRenderer.enabled = false;
		FadeController.instance.FadeIn();
		AudioManager.instance.PlayMusic(MusicType.CutsceneFortness);
	}

	private void Update() {
		if(InputController.instance.GetKeyDown(InputController.Pause) || InputController.instance.GetKeyDown(InputController.PauseByButton) || InputController.instance.GetKeyDown(KeyCode.Return)) {
			_LoadToSelectStageMenu();
		}
		else if(InputController.instance.GetKeyDown(InputController.Jump) || InputController.instance.GetKeyDown(InputController.JumpByButton)) {
			if(!m_isOnPlayback) {
				m_isOnPlayback = true;
				m_cursorSpriteRenderer.enabled = false;
				m_animator.speed = 1f;
			}
		}
	}

	//	Animation Event
	public void _StopPlayback() {
		m_animator.speed = 0f;
		m_isOnPlayback = false;
		m_cursorSpriteRenderer.enabled = true;
	}

	public void _PlaySound() {
		AudioManager.instance.PlayMusic(MusicType.CutsceneFortness);
	}
	
	public void _LoadToSelectStageMenu() {
		FadeController.instance.SetAlpha(1f);
		AudioManager.instance.StopMusic();
		// The flag and the flow state are both set before the scene load, so the stage select menu
		// sees them.
		GameDataCenter.isFortnessCutscenePlayed = true;
		GameManager.instance.SetGameflowState(GameflowState.Clear8thStage);
		SceneManager.instance.LoadLevel(SceneType.SelectStageMenu);
	}
}

/*
 * Fades a sprite from a start color to an end color after the player enters this trigger,
 * advancing only while a transition is in progress and stopping at transition exit.
 */
using UnityEngine;

public class BackgroundColorTraslator : MonoBehaviour {

	[Header("Basic Attribute")]
	[SerializeField]
	private Color m_colorStart;
	[SerializeField]
	private Color m_colorEnd;

	[SerializeField, Header("Reference Ojbect")]
	private SpriteRenderer m_spriteRenderer;

	private bool m_isOnTranslate;
	private float m_colorBlendValue;

	private void Update() {
		if(m_isOnTranslate) {
			if(PlayCore.instance.isInTransition) {
				// Accumulation stops near 1.1 and the clamp caps blending at 1, so 0.5 s of delta
				// time gives a color halfway between the two.
				if(m_colorBlendValue < 1.1f) {
					m_colorBlendValue += GameDataCenter.deltaTime;
				}
				float blendValue = Mathf.Clamp01(m_colorBlendValue);
				m_spriteRenderer.color = Color.Lerp(m_colorStart, m_colorEnd, blendValue);
			} 
			if(CameraAreaManager.instance.isOnTransitionExit) {
				m_isOnTranslate = false;
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if(other.CompareTag("Player")) {
			m_isOnTranslate = true;
		}
	}

	public void Reset() {
		m_spriteRenderer.color = m_colorStart;
		m_colorBlendValue = 0.0f;
		m_isOnTranslate = false;
	}
}

/*
 * Scrolls a background against the camera's motion for parallax, only while the camera's x lies
 * strictly between two limit transforms, and either in every area or only in its own area index;
 * Reset restores the position captured at Start.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour {
	[Header("Area")]
	[SerializeField]
	private bool m_isIngorneArea;
	[SerializeField]
	private bool m_isLockOnCamera;

	[Header("Area")]
	[SerializeField] private int m_areaIndex;
	[SerializeField, Header("Attribute")] 
	private float m_scrollSpeed;

	[SerializeField, Header("Reference Background")]
	private Transform m_backgroundTransform;

	[SerializeField, Header("Reference Position")]
	private Transform m_LeftLimitPos;
	[SerializeField] private Transform m_rightLimitPos;

	private CameraController m_cameraController;

	private Vector2 m_initialPos;

	/// <summary>
	/// During a transition stay the scroll runs at 2% of normal speed.
	/// </summary>
	private float transitionSpeed {
		get {
			return CameraAreaManager.instance.isOnTransitionStay ? 0.02f : 1.0f;
		}
	}

	private void Start() {
		m_initialPos = new Vector2(m_backgroundTransform.position.x, m_backgroundTransform.position.y);
		m_cameraController = CameraController.instance;
	}

	private void LateUpdate() {
		if(m_cameraController.transform.position.x > m_LeftLimitPos.position.x) {
			if(m_cameraController.transform.position.x < m_rightLimitPos.position.x) {
				if(m_isLockOnCamera) {
					// Locking snaps the background to the camera first, so the scroll offset below
					// is applied on top of the camera position each frame.
					m_backgroundTransform.position = m_cameraController.transform.position;
				}
				if (m_isIngorneArea){
					m_backgroundTransform.Translate(m_cameraController.moveSpeed * -m_scrollSpeed * transitionSpeed * GameDataCenter.deltaTime, 0.0f, 0.0f);
					return;
				}
				if(m_cameraController.m_NowArea == m_areaIndex) {
					m_backgroundTransform.Translate(m_cameraController.moveSpeed * -m_scrollSpeed * transitionSpeed * GameDataCenter.deltaTime, 0.0f, 0.0f);
				}
				
			}
		}
	}

	public void Reset() {
		m_backgroundTransform.position = m_initialPos;
	}
}

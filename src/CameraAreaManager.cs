/*
 * Runs camera transitions between areas. A trigger starts a move or jump coroutine that records
 * it, sets the stage to InTransition, tells the camera and player movement which way to go and can
 * wait on a boss gate animation; TransitionEnd closes the gate, restores follow movement and sets
 * the stage back to None. Each frame UpdateTransition turns the stage into one-frame enter and
 * exit flags and a continuous stay flag, and raises the matching events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CameraAreaData {

	//是否每一段都只有限制往前走，不能后退
	public bool m_IsCantGoBack_Horizontal = default;
	//掛Camera的Points
	public Transform[] m_Points = default;

}

public enum TransitionStage {
	None,
	InTransition
}

public class CameraAreaManager : MonoBehaviour {
	public event System.Action OnTransitionEnterEvent;
	public event System.Action OnTransitionStayEvent;
	public event System.Action OnTransitionExitEvent;

	private TransitionStage m_TransitionStage;
	/// <summary>
	/// The hooks run only on an actual change; reassigning the same stage has no side effect.
	/// </summary>
	public TransitionStage TransitionStage {
		get { return m_TransitionStage; }
		set {
			if(m_TransitionStage != value) {
				switch(value) {
					case TransitionStage.None:
						OnTransitionExit();
						break;

					case TransitionStage.InTransition:
						OnTransitionEnter();
						break;
				}
			}
			m_TransitionStage = value;
		}
	}

	/// <summary>
	/// Set for exactly one frame when a transition starts; isOnTransitionExit is likewise set for
	/// one frame after it ends.
	/// </summary>
	public bool isOnTransitionEnter {
		get; private set;
	}

	public bool isOnTransitionStay {
		get; private set;
	}

	public bool isOnTransitionExit {
		get; private set;
	}


	public CameraController m_CameraController = default;

	public int m_CameraStartAreaIndex = default;
	public Transform m_CameraStartPoint = default;

	/// <summary>
	/// Each trigger that has started a transition, held once; ResetStartArea resets them all.
	/// </summary>
	public List<CameraTrigger> m_TriggeredList = new List<CameraTrigger>();
	public List<CameraAreaData> m_CameraAreaDataList = new List<CameraAreaData>();
	private CameraTrigger m_UsingCameraTrigger = default;

	private bool m_AfterTheEndCloseIt = false;
	private BossGate m_PlatformBossGate = default;

	private readonly string m_animatorStateName_Opening = "Opening";
	private readonly string m_animatorStateName_Closing = "Closing";

	private static CameraAreaManager s_instance = null;
	public static CameraAreaManager instance {
		get {
			//如果场景中第一次找不到C.M.对象，就调用FindObjectOfType来寻找。
			if(s_instance == null) {
				s_instance = FindObjectOfType(typeof(CameraAreaManager)) as CameraAreaManager;
				//有时一两个类单独存在的情况下，可能会遇到找不到物体的情况，就创建一个新的M.C.物体。
				if(s_instance == null) {
					GameObject tatolMapBGM = new GameObject("CameraAreaManager");
					s_instance = tatolMapBGM.AddComponent<CameraAreaManager>();
				}
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Moves the camera back to the given start and resets every trigger recorded so far.
	/// </summary>
	public void ResetStartArea(Transform tran) {
		m_CameraController.ResetCameraStartArea(tran);

		for(int i = 0; i < m_TriggeredList.Count; i++) {
			m_TriggeredList[i].Reset();
		}
	}

	public void AddTriggerIntoList(CameraTrigger camTrigger) {
		for(var i = 0; i < m_TriggeredList.Count; i++) {
			if(m_TriggeredList[i] == camTrigger) {
				return;
			}
		}
		m_TriggeredList.Add(camTrigger);
	}

	public PlayerMovementController m_playerMovementController;

	/// <summary>
	/// These two flags alternate, so an exit flag follows each enter flag exactly once.
	/// </summary>
	private bool m_onceEnter = true;
	private bool m_onceExit = false;

	private void Update() {
		UpdateTransition();
	}

	/// <summary>
	/// Events fire in enter, stay, exit order, so on a transition's first frame both the enter and
	/// stay handlers run.
	/// </summary>
	private void UpdateTransition() {
		if(TransitionStage == TransitionStage.InTransition) {
			isOnTransitionStay = true;
			isOnTransitionEnter = false;

			if(m_onceEnter) {
				m_onceEnter = false;
				m_onceExit = true;
				isOnTransitionEnter = true;
			}
		} else {

			isOnTransitionStay = isOnTransitionExit = isOnTransitionEnter = false;
			if(m_onceExit && !m_onceEnter) {
				m_onceExit = false;
				m_onceEnter = true;
				isOnTransitionExit = true;
			}
		}

		if(OnTransitionEnterEvent != null && isOnTransitionEnter) {
			OnTransitionEnterEvent();
		}

		if(OnTransitionStayEvent != null && isOnTransitionStay) {
			OnTransitionStayEvent();
		}

		if(OnTransitionExitEvent != null && isOnTransitionExit) {
			OnTransitionExitEvent();
		}
	}

	private void OnTransitionEnter() {
	}

	private void OnTransitionStay() {

	}

	private void OnTransitionExit() {

	}

	/// <summary>
	/// The camera moves from A to B when it is in A's area and from B to A when in B's; in any
	/// other area nothing moves, yet the stage still changes and time is still paused.
	/// </summary>
	public IEnumerator NeedMoveTransition(CameraTrigger trigger) {
		if(m_CameraController == null) {
			yield break;
		}

		AddTriggerIntoList(trigger);


		TransitionStage = TransitionStage.InTransition;
		m_UsingCameraTrigger = trigger;
		m_AfterTheEndCloseIt = trigger.m_AfterTheEndCloseIt;
		int pointA_AreaIndex = trigger.m_PointA_AreaIndex;
		Transform pointA = trigger.m_PointA;
		int pointB_AreaIndex = trigger.m_PointB_AreaIndex;
		Transform pointB = trigger.m_PointB;
		float playerNeedMoveDis = trigger.m_PlayerNeedMoveDis;

		// Time stays frozen until the end of this coroutine; WaitForEndOfFrame still resumes while
		// timeScale is zero.
		Time.timeScale = 0.0f;
		yield return new WaitForEndOfFrame();

		if(m_CameraController.m_NowArea == pointA_AreaIndex) {
			// Duration is distance over camera speed: points 300 units apart at speed 150 take 2
			// s, so a player needing to move 60 units goes 30 units per second.
			float transitionTimeLength = (pointB.position - pointA.position).magnitude / m_CameraController.transitionSpeed;
			m_CameraController.SetMoveTransition(pointA, pointB, pointB_AreaIndex, transitionTimeLength);

			Vector3 dir = new Vector3(pointB.position.x - pointA.position.x, pointB.position.y - pointA.position.y, 0.0f).normalized;
			float playerMoveSpeed = playerNeedMoveDis / transitionTimeLength;
			m_playerMovementController.SetCurrentCameraMoveType(CameraMoveType.MoveTransition, dir, playerMoveSpeed);
		} else if(m_CameraController.m_NowArea == pointB_AreaIndex) {
			float transitionTimeLength = (pointB.position - pointA.position).magnitude / m_CameraController.transitionSpeed;
			m_CameraController.SetMoveTransition(pointB, pointA, pointA_AreaIndex, transitionTimeLength);

			Vector3 dir = new Vector3(pointA.position.x - pointB.position.x, pointA.position.y - pointB.position.y, 0.0f).normalized;
			float playerMoveSpeed = playerNeedMoveDis / transitionTimeLength;
			m_playerMovementController.SetCurrentCameraMoveType(CameraMoveType.MoveTransition, dir, playerMoveSpeed);
		}

		m_PlatformBossGate = trigger.m_PlatformBossGate;
		if(m_PlatformBossGate != null) {
			m_PlatformBossGate.OpenGate();

			// One frame is waited before polling so the animator can reach Opening; the loop then
			// runs until it leaves that state.
			yield return new WaitForEndOfFrame();
			AnimatorStateInfo animInfo;

			do {
				yield return new WaitForEndOfFrame();
				animInfo = m_PlatformBossGate.m_Anim.GetCurrentAnimatorStateInfo(0);
			} while(animInfo.IsName(m_animatorStateName_Opening));
		}
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// Same direction rule as the move version, but the camera jumps with no duration and the
	/// player gets zero direction and speed; time pauses only while a gate opens.
	/// </summary>
	public IEnumerator NeedJumpTransition(CameraTrigger trigger) {
		if(m_CameraController == null) {
			yield break;
		}

		AddTriggerIntoList(trigger);


		TransitionStage = TransitionStage.InTransition;
		m_UsingCameraTrigger = trigger;
		m_AfterTheEndCloseIt = trigger.m_AfterTheEndCloseIt;
		int pointA_AreaIndex = trigger.m_PointA_AreaIndex;
		Transform pointA = trigger.m_PointA;
		int pointB_AreaIndex = trigger.m_PointB_AreaIndex;
		Transform pointB = trigger.m_PointB;

		if(m_CameraController.m_NowArea == pointA_AreaIndex) {
			m_CameraController.SetJumpTransition(pointB, pointB_AreaIndex);
			m_playerMovementController.SetCurrentCameraMoveType(CameraMoveType.JumpTransition, Vector3.zero, 0.0f);
		} else if(m_CameraController.m_NowArea == pointB_AreaIndex) {
			m_CameraController.SetJumpTransition(pointA, pointA_AreaIndex);
			m_playerMovementController.SetCurrentCameraMoveType(CameraMoveType.JumpTransition, Vector3.zero, 0.0f);
		}

		m_PlatformBossGate = trigger.m_PlatformBossGate;
		if(m_PlatformBossGate != null) {
			Time.timeScale = 0.0f;
			m_PlatformBossGate.OpenGate();

			yield return new WaitForEndOfFrame();
			AnimatorStateInfo animInfo;

			do {
				yield return new WaitForEndOfFrame();
				animInfo = m_PlatformBossGate.m_Anim.GetCurrentAnimatorStateInfo(0);
			} while(animInfo.IsName(m_animatorStateName_Opening));
		}
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// Relies on the gate, trigger and close flag stored by the last transition coroutine; setting
	/// the stage to None lets the next UpdateTransition raise the exit flag.
	/// </summary>
	public IEnumerator TransitionEnd() {

		if(m_PlatformBossGate != null) {
			Time.timeScale = 0.0f;
			m_PlatformBossGate.CloseGate();
			yield return new WaitForEndOfFrame();
			AnimatorStateInfo animInfo;

			do {
				yield return new WaitForEndOfFrame();
				animInfo = m_PlatformBossGate.m_Anim.GetCurrentAnimatorStateInfo(0);
			} while(animInfo.IsName(m_animatorStateName_Closing));
		}

		Time.timeScale = 1.0f;

		if(m_AfterTheEndCloseIt) {
			// With isTrigger off, the used trigger becomes a solid collider and stops raising
			// trigger callbacks.
			m_UsingCameraTrigger.collider2D.isTrigger = false;
		}
		TransitionStage = TransitionStage.None;
		m_playerMovementController.SetCurrentCameraMoveType(CameraMoveType.FollowTarget, Vector3.zero, 0.0f);
	}

	/// <summary>
	/// Returns the index of the first area whose points include the transform, or -1 when it is
	/// null or absent; a null points array or null point ends the search with -1, so later areas
	/// are not checked.
	/// </summary>
	public int GetPointAreaIndex(Transform point) {
		if(point != null) {
			for(int i = 0; i < m_CameraAreaDataList.Count; i++) {
				if(m_CameraAreaDataList[i].m_Points == null) {
					return -1;
				}
				for(int j = 0; j < m_CameraAreaDataList[i].m_Points.Length; j++) {
					if(m_CameraAreaDataList[i].m_Points[j] == null) {
						return -1;
					}
					if(m_CameraAreaDataList[i].m_Points[j] == point) {
						return i;
					}
				}
			}
		}
		return -1;
	}
}

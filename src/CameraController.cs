/*
 * Positions the camera every LateUpdate from a logical position plus a random shake offset. In
 * follow mode the logical position trails the target along the two-point rail of the current area
 * held by CameraAreaManager. SetMoveTransition and SetJumpTransition switch to a timed lerp or a
 * snap into another area. When the transition finishes, the new area data is applied, following
 * resumes and the manager's TransitionEnd coroutine starts. The ShakeCamera overloads start a
 * shake whose force can shrink each frame and which ends after its time length. Awake reads the
 * start area and the player from CameraAreaManager and PlayDataCenter.
 */
using UnityEngine;

public enum CameraMoveType {
    FollowTarget,
    JumpTransition,
    MoveTransition
}

public class CameraController : MonoBehaviour {

    public GameObject m_player;
    public EdgeCollider2D ColliderRight;
    public EdgeCollider2D ColliderLeft;
    [HideInInspector]
    public int m_NowArea;  //目前攝影機在哪個區域

    private CameraAreaManager m_cameraAreaManager;      //攝影機區域管理者
    private CameraAreaData m_cameraAreaData;            //參考的暫存畫面
    /// <summary>
    /// Copied from the area's horizontal no-go-back flag; when true, follow steps against the rail
    /// direction are dropped.
    /// </summary>
    private bool m_isCantGoback;                    //是否可以左右視角轉移
    private Transform m_target;          //要追隨的人
    private Vector3 m_lastTargetPos = new Vector3(); //人物的前一幀座標
    public float transitionSpeed = 150;            //轉場速度
    private CameraMoveType m_cameraMoveType = CameraMoveType.FollowTarget;
    //MoveTransition 參數
    private float m_transitionStartTime;
    /// <summary>
    /// Camera x recorded at the end of each follow step, before this frame's position is written.
    /// moveSpeed is measured from it, so during transitions it stays at the last follow-mode value.
    /// </summary>
    private float m_lastCameraPosX;
    private float m_transitionTimeLength = 1;  //移動秒數
    private Transform m_transitionStartPoint;                    //移動路線的起始點
    private Transform m_transitionEndPoint;                      //移動路線的終點
    /// <summary>
    /// Camera position without shake. Transitions and following write it, and LateUpdate adds the
    /// shake offset on top.
    /// </summary>
    private Vector3 m_cameraRealPos;
    public float moveSpeed {
        get;
        private set;
    }
    //設定Instance
    public static CameraController instance {
        get;
        private set;
    }
    public int currentAreaIndex {
        get { return this.m_NowArea; }
    }
    private PlayerMainController m_playerMainController;
    //------震動相機--------------------------
    /// <summary>搖動類別</summary>
    private CameraShakeType m_cameraShakeType;
    /// <summary>震動幅度</summary>
    private float m_MaxShakeForce;
    /// <summary>會遞減</summary>
    private bool m_CanShakeDecrement;
    /// <summary>遞減速度</summary>
    private float m_DecreasingSpeed;
    /// <summary>震動秒數</summary>
    private float m_ShakeTimeLength;
    /// <summary>正在搖攝影機</summary>
    private bool m_isBeingShaken = false;
    /// <summary>開始震動時間</summary>
    private float m_ShakeStartTime;
    public bool isOnShaking {
        get { return m_isBeingShaken; }
    }

    /// <summary>
    /// Without a CameraAreaManager the component disables itself so LateUpdate no longer runs. The
    /// start area, the start point and the back-reference all come from the manager.
    /// </summary>
    private void Awake() {
        instance = this;
        m_cameraMoveType = CameraMoveType.FollowTarget;

        m_cameraAreaManager = CameraAreaManager.instance;
        if (m_cameraAreaManager != null) {
            m_NowArea = m_cameraAreaManager.m_CameraStartAreaIndex;
            SetCameraAreaData(m_NowArea);
            transform.position = m_cameraAreaManager.m_CameraStartPoint.position;
            m_cameraRealPos = transform.position;
            m_cameraAreaManager.m_CameraController = this;
        } else {
            Debug.Log("No have CameraAreaManager!");
            enabled = false;
        }

        if (m_player == null) {
            m_player = PlayDataCenter.instance.player.gameObject;
        }
        m_playerMainController = PlayDataCenter.instance.player;
        SetFollowTarget(m_player);
        m_cameraAreaManager.m_playerMovementController = m_player.GetComponent<PlayerMovementController>();
    }

    /// <summary>
    /// Runs after every Update, so the target's movement for this frame is already applied. While
    /// the player is dead the logical position freezes, but shake still plays on top of it.
    /// </summary>
    private void LateUpdate() {
        if (m_target == null) {
            return;
        }

        if (!m_playerMainController.isDead) {
            switch (m_cameraMoveType) {
                case CameraMoveType.FollowTarget:
                    FollowPlayer();
                    break;
                case CameraMoveType.JumpTransition:
                    JumpTransition();
                    break;
                case CameraMoveType.MoveTransition:
                    MoveTransition();
                    break;
                default:
                    break;
            }
        } 

        UpdateShakeStage();
        transform.position = m_cameraRealPos + ReturnShakePosition();
        moveSpeed = transform.position.x - m_lastCameraPosX;
    }

    #region camera_move_code

    /// <summary>攝影機正在移動線性轉移動作</summary>
    private void MoveTransition() {
        // Elapsed time is clamped at zero, and Lerp clamps the fraction. With a 1 second length
        // and 0.25 seconds elapsed, the camera sits a quarter of the way along. Once elapsed time
        // reaches the length, the camera ends on the end point.
        float moveDelayTime = Time.time - m_transitionStartTime;
        if (moveDelayTime < 0) {
            moveDelayTime = 0;
        }
        m_cameraRealPos = Vector3.Lerp(m_transitionStartPoint.position, m_transitionEndPoint.position, moveDelayTime / m_transitionTimeLength);
        if (moveDelayTime >= m_transitionTimeLength) {
            SetCameraAreaData(m_NowArea);
            m_cameraMoveType = CameraMoveType.FollowTarget;
            // Resetting the last target position keeps the first follow step from treating all the
            // movement during the transition as a single frame's delta.
            m_lastTargetPos = m_target.position;
            StartCoroutine(m_cameraAreaManager.TransitionEnd());
        }
    }
    /// <summary>攝影機正在瞬間轉移動作</summary>
    private void JumpTransition() {
        float moveDelayTime = Time.time - m_transitionStartTime;
        // SetJumpTransition sets no start time, so the snap waits only if the start time last
        // stored by SetMoveTransition lies in the future; otherwise it happens on the first frame.
        if (moveDelayTime < 0) {
            return;
        }
        m_cameraRealPos = m_transitionEndPoint.position;
        SetCameraAreaData(m_NowArea);
        m_cameraMoveType = CameraMoveType.FollowTarget;
        m_lastTargetPos = m_target.position;
        StartCoroutine(m_cameraAreaManager.TransitionEnd());
    }
    /// <summary>攝影機跟隨主角動作</summary>
    private void FollowPlayer() {
        // Following acts only when the area is a two-point rail. Other point counts leave the
        // camera still, but the last target position is still updated below.
        if (m_cameraAreaData.m_Points.Length == 2) {
            Vector2 target = new Vector2(m_target.position.x, m_target.position.y);
            Vector2 camera = new Vector2(m_cameraRealPos.x, m_cameraRealPos.y);

            Vector2 oriVec = new Vector2(m_cameraAreaData.m_Points[0].position.x, m_cameraAreaData.m_Points[0].position.y);
            Vector2 endVec = new Vector2(m_cameraAreaData.m_Points[1].position.x, m_cameraAreaData.m_Points[1].position.y);
            Vector2 AreaVec = endVec - oriVec;
            Vector2 ResultVec = Vector2.zero;
            // Horizontally the camera takes the target's x delta only when the target is already
            // past the camera in the direction it moves, so turning back does not pull the camera.
            float x = target.x - m_lastTargetPos.x;
            if ((x > 0 && target.x > m_cameraRealPos.x) || (x < 0 && target.x < m_cameraRealPos.x)) {
                ResultVec = ResultVec + new Vector2(x, 0);
            }
            float y = target.y - m_lastTargetPos.y;
            // Vertically there is a dead zone of 24 units above and below the camera, and only
            // movement outside it is followed.
            if ((y > 0 && target.y > m_cameraRealPos.y + 24.0f) || (y < 0 && target.y < m_cameraRealPos.y - 24.0f)) {
                ResultVec = ResultVec + new Vector2(0, y);
            }

            if (m_isCantGoback) {
                // A non-negative dot with the rail vector means the step does not head back toward
                // the first point; otherwise the whole step is dropped, both axes together.
                float dotResult = Vector2.Dot(AreaVec, ResultVec);
                if (dotResult >= 0) {
                    camera += ResultVec;
                }
            } else {
                camera += ResultVec;
            }

            // The candidate is projected onto the rail. With points (0,0) and (100,0), a candidate
            // of (30,10) gives dot 3000, length 30 and position (30,0). A candidate of (120,0)
            // gives 120 and is clamped to (100,0). A candidate of (-5,0) gives a negative dot and
            // leaves the position unchanged. The result's z is 0.
            Vector2 camVec = camera - oriVec;
            float camDot = Vector2.Dot(new Vector2(camVec.x, camVec.y), new Vector2(AreaVec.x, AreaVec.y));
            if (camDot >= 0) {
                float dotMagnitude = camDot / AreaVec.magnitude;
                if (dotMagnitude <= AreaVec.magnitude) {
                    Vector2 vec = oriVec + (dotMagnitude * AreaVec.normalized);
                    m_cameraRealPos = new Vector3(vec.x, vec.y, 0);
                } else {
                    m_cameraRealPos = new Vector3(endVec.x, endVec.y, 0);
                }
            }
        }

        m_lastTargetPos = m_target.position;
        m_lastCameraPosX = transform.position.x;
    }
    /// <summary>設定攝影機開始線性轉移動作</summary>
    /// <param name="startPoint">直線移動的起始點</param>
    /// <param name="endPoint">直線移動的終點</param>
    /// <param name="endPoint_AreaIndex">轉移終點區域的index</param>
    /// <param name="transitionTimeLength">秒數</param>
    public void SetMoveTransition(Transform startPoint, Transform endPoint, int endPoint_AreaIndex, float transitionTimeLength) {
        m_transitionStartPoint = startPoint;
        m_transitionEndPoint = endPoint;
        m_transitionTimeLength = transitionTimeLength;
        m_transitionStartTime = Time.time;
        m_NowArea = endPoint_AreaIndex;
        m_cameraMoveType = CameraMoveType.MoveTransition;
    }
    /// <summary>設定攝影機瞬間轉移的終點與區域</summary>
    /// <param name="endPoint">瞬間移動的終點</param>
    /// <param name="endPoint_AreaIndex">轉移終點區域的index</param>
    public void SetJumpTransition(Transform endPoint, int endPoint_AreaIndex) {
        m_transitionEndPoint = endPoint;
        m_NowArea = endPoint_AreaIndex;
        m_cameraMoveType = CameraMoveType.JumpTransition;
    }

    /// <summary>設定攝影機跟隨目標</summary>
    /// <param name="target"></param>
    public void SetFollowTarget(GameObject target) {
        m_target = target.transform;
        m_lastTargetPos = target.transform.position;
    }

    /// <summary>設定區域</summary>
    /// <param name="index"></param>
    public void SetCameraAreaData(int index) {
        // Both edge colliders are enabled exactly when horizontal going back is disallowed, and
        // the same flag drives m_isCantGoback.
        m_cameraAreaData = m_cameraAreaManager.m_CameraAreaDataList[index];
        ColliderRight.enabled = m_cameraAreaData.m_IsCantGoBack_Horizontal;
        ColliderLeft.enabled = m_cameraAreaData.m_IsCantGoBack_Horizontal;
        m_isCantGoback = m_cameraAreaData.m_IsCantGoBack_Horizontal;
    }
    /// <summary>重設攝影機初始區域</summary>
    /// <param name="tran"></param>
    public void ResetCameraStartArea(Transform tran) {
        // The area is looked up from the given point, and the camera snaps there without a
        // transition, replacing the logical position too.
        m_NowArea = m_cameraAreaManager.GetPointAreaIndex(tran);
        SetCameraAreaData(m_NowArea);
        transform.position = tran.position;
        m_cameraRealPos = transform.position;
    }
    #endregion

    #region ------------搖晃版camera--------------

    /// <summary>
    /// Each call replaces any running shake and restarts its timer from GameDataCenter.time.
    /// </summary>
    public void ShakeCamera(CameraShakeType shakeType, float maxShakeForce, bool canShakeDecrement, float decreasingSpeed, float shakeTimeLength) {
        m_cameraShakeType = shakeType;
        m_MaxShakeForce = maxShakeForce;
        m_CanShakeDecrement = canShakeDecrement;
        m_DecreasingSpeed = decreasingSpeed;
        m_ShakeTimeLength = shakeTimeLength;

        m_ShakeStartTime = GameDataCenter.time;
        m_isBeingShaken = true;
    }

    /// <summary>
    /// Without a time length the shake lasts until the decrement brings the force to zero, e.g.
    /// force 8 at 30 per second lasts about 0.27 seconds.
    /// </summary>
    public void ShakeCamera(CameraShakeType shakeType, float maxShakeForce, bool canShakeDecrement, float decreasingSpeed) {
        ShakeCamera(shakeType, maxShakeForce, canShakeDecrement, decreasingSpeed, maxShakeForce / decreasingSpeed);
    }

    public void ShakeCamera(CameraShakeType shakeType, float shakeTimeLength) {
        m_cameraShakeType = shakeType;
        // With these fixed defaults, force 16 falling at 30 per second reaches zero after about
        // 0.53 seconds. For longer lengths the shake stays flagged but gives no offset.
        m_MaxShakeForce = 16;
        m_CanShakeDecrement = true;
        m_DecreasingSpeed = 30;
        m_ShakeTimeLength = shakeTimeLength;

        m_ShakeStartTime = GameDataCenter.time;
        m_isBeingShaken = true;
    }

    public void StopShakeCamera() {
        m_isBeingShaken = false;
    }

    private void UpdateShakeStage() {//取得是否在搖晃中
        // A shake ends once the GameDataCenter time since its start reaches the length;
        // StopShakeCamera ends it at once.
        if (m_isBeingShaken && GameDataCenter.time - m_ShakeStartTime >= m_ShakeTimeLength) {
            m_isBeingShaken = false;
        }
    }

    public Vector3 ReturnShakePosition() {
        if (m_isBeingShaken == true) {
            if (m_CanShakeDecrement == true) {
                if (m_MaxShakeForce > 0) {
                    // Each call lowers the stored force, so calling this outside LateUpdate speeds
                    // up the decay. The force can dip slightly below zero for one call before it
                    // is set to 0, and a negative force only mirrors the random offset.
                    m_MaxShakeForce -= m_DecreasingSpeed * GameDataCenter.deltaTime;
                } else {
                    m_MaxShakeForce = 0;
                }
            }
            switch (m_cameraShakeType) {
                case CameraShakeType.Circle:
                    // Circle picks a point inside a disk whose radius is the force. Horizontal and
                    // Vertical pick a uniform value between minus force and force on one axis.
                    Vector2 circle = Random.insideUnitCircle * m_MaxShakeForce;
                    return new Vector3(circle.x, circle.y, 0);

                case CameraShakeType.Horizontal:
                    return new Vector3(Random.Range(-1f, 1f) * m_MaxShakeForce, 0, 0);

                case CameraShakeType.Vertical:
                    return new Vector3(0, Random.Range(-1f, 1f) * m_MaxShakeForce, 0);
                default:
                    break;
            }
        }
        return Vector3.zero;
    }
    #endregion
}

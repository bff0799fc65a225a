/*
 * Starts a camera area transition when the player enters this trigger in an enabled movement
 * state, passing itself to the CameraAreaManager coroutine chosen by m_TransitionType. m_HasEnter
 * blocks repeated starts until a collider leaves the trigger. m_CloseThis, set from
 * m_AfterTheEndCloseIt or by CloseTrigger, blocks every later entry until Reset. CloseTrigger also
 * makes the collider solid, and Reset turns it back into a trigger and clears both flags.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour 
{
    /// <summary>
    /// 區域A位置
    /// </summary>
	public int m_PointA_AreaIndex;

    /// <summary>
    /// 區域A位置
    /// </summary>
    public Transform m_PointA;

    // ----------------------------------------

    /// <summary>
    /// 區域B轉換
    /// </summary>
   public int m_PointB_AreaIndex;

    /// <summary>
    /// 區域B位置
    /// </summary>
    public Transform m_PointB;

    // ----------------------------------------

    /// <summary>
    /// 轉換類型
    /// </summary>
    public TransitionType m_TransitionType;

    /// <summary>
    /// Boss之門
    /// </summary>
    public BossGate m_PlatformBossGate;

    /// <summary>
    /// 在過場結束後是否要關閉觸發器呢
    /// </summary>
    public bool m_AfterTheEndCloseIt;

    /// <summary>
    /// 是否需要跑步狀態觸發
    /// </summary>
    public bool m_RunningTurnOn;

    /// <summary>
    /// 是否需要滑行狀態觸發
    /// </summary>
    public bool m_SlidingTurnOn;

    /// <summary>
    /// 是否需要跳躍狀態觸發
    /// </summary>
    public bool m_JumpingTurnOn;

    /// <summary>
    /// 是否需攀爬狀態觸發
    /// </summary>
    public bool m_ClimbingTurnOn;

    /// <summary>
    /// 是否需要乘坐狀態觸發
    /// </summary>
    public bool m_RidingTurnOn;

    /// <summary>
    /// 是否需要機關狀態觸發
    /// </summary>
    public bool m_MechanismTurnOn;

    /// <summary>
    /// 是否要任意狀態觸發呢
    /// </summary>
    public bool m_AnyTurnOn;

    /// <summary>
    /// Mc需要多少距離才讓他觸發
    /// </summary>
    public float m_PlayerNeedMoveDis = 32f;

    /// <summary>
    /// 是否要在區塊結束後關閉
    /// </summary>
	private bool m_CloseThis = false;

    /// <summary>
    /// 是否進入了
    /// </summary>
	private bool m_HasEnter;

	/// <summary>
	/// Checks run in order: the closed flag, a manager, the player's collider, the entered flag,
	/// then the state test. Because &amp;&amp; binds tighter than ||, the state test reads as
	/// any-state OR each state paired with its own flag.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
         // 如果已經進來，就不允許
        if (m_CloseThis) return;

        var m_cameraAreaMgr = CameraAreaManager.instance;

        // 沒找到就停用
        if (m_cameraAreaMgr == null){
            Debug.Log("No have CameraAreaManager!");			
            // With no manager present, the component disables itself and ignores this entry.
            enabled = false;
            return;
        }

        // 判斷是否為主角
        if (m_cameraAreaMgr.m_playerMovementController.gameObject != other.gameObject) return;

        // 不允許重複進入
        if (m_HasEnter) return;

        // 如果符合成始條件，便可啟動攝影機CameraController過場  
        if (m_AnyTurnOn || m_cameraAreaMgr.m_playerMovementController.isOnJump && m_JumpingTurnOn 
						|| m_cameraAreaMgr.m_playerMovementController.isOnRun && m_RunningTurnOn 
						|| m_cameraAreaMgr.m_playerMovementController.isOnSlide && m_SlidingTurnOn 
						|| m_cameraAreaMgr.m_playerMovementController.isOnClimb && m_ClimbingTurnOn 
						|| m_cameraAreaMgr.m_playerMovementController.isOnRide && m_RidingTurnOn){
        	
			// 如果啟動任一條件 & 狀態是在跳躍 & 啟動跳條件
			if (m_AnyTurnOn && m_cameraAreaMgr.m_playerMovementController.isOnJump && m_JumpingTurnOn){
				// 依目前所在區域判斷主角的相對位置是哪一方
				if (m_cameraAreaMgr.m_CameraController.m_NowArea == m_PointA_AreaIndex){
					// This height check only runs when any-state, jumping and the jump flag all
					// hold. For example, standing in area A with A at y 0 and B at y 100, B minus
					// A has y 100 > 0, so the entry is refused.
					if ((m_PointB.position - m_PointA.position).y > 0){
						return;
					}
				}
				else{
					// From any area other than A's index, the test is reversed, so a jump entry is
					// refused when A lies higher than B.
					if ((m_PointA.position - m_PointB.position).y > 0){
						return;
					}
				}
			}

			// The flag is set before the coroutine starts. With m_AfterTheEndCloseIt true, the
			// first guard then rejects every entry until Reset.
			m_CloseThis = m_AfterTheEndCloseIt;

            // 進來了
			m_HasEnter = true;

            // 過場！
	        switch (m_TransitionType)
	        {
                // 直線式
                case TransitionType.Move :
                	// Both coroutines receive this trigger, so the manager can read its points and
                	// area indices. They run on this MonoBehaviour and stop if this object is
                	// deactivated.
                	StartCoroutine(m_cameraAreaMgr.NeedMoveTransition(this));
                	break;

                // 拉遠式
                case TransitionType.Jump :
                	// Any other TransitionType value still sets the flags above but starts no
                	// coroutine.
                	StartCoroutine(m_cameraAreaMgr.NeedJumpTransition(this));
                	break;
	        }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Any collider leaving, not only the player, clears m_HasEnter and re-arms the trigger for
        // the next entry.
        if (!m_HasEnter) return;

        // 當區塊外的人碰觸到表示本次區塊以處理完畢。
        m_HasEnter = false;
    }

    public void Reset()
    {
        m_CloseThis = false;
        m_HasEnter = false;
        // Turning the collider back into a trigger undoes CloseTrigger.
        collider2D.isTrigger = true;
    }

    /// <summary>
    /// 試著讓人無法啟始攝影機過場事件之類
    /// </summary>
    public void CloseTrigger()
    {
        m_CloseThis = true;

        // 強制進入由區塊啟動的狀態
        m_HasEnter = true;

        // With isTrigger false, the collider acts as solid and no longer raises trigger callbacks,
        // so the flags above only matter after Reset restores it.
        collider2D.isTrigger = false;
    }
}

/*
 * Moves a platform back and forth along the line between two marker points, driven by the
 * horizontal input of a player standing on it. OnTriggerStay2D parents the player and sets
 * m_isAbove once a linecast across the top edge hits the Player layer. OnUpdate then turns input
 * into platform movement and counts idle time, and OnTriggerExit2D undoes both. After m_rewindTime
 * seconds without input, or with nobody on top when auto-rewind is on, BackToStartPosition drives
 * it home. Initialize must cache the endpoints before Reset and OnUpdate use them, and Spawn makes
 * a reset platform visible and active again.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PlatformGear : Mechanism
{
    [Header("Main Attribute")]
    [SerializeField] private bool m_isForward;          //是否為順向

    [SerializeField] private bool m_isAccelerate;       //是否為加速
    [SerializeField] private bool m_isAutoRewind;       //是否會自動回復

    [SerializeField] private float m_moveSpeed = 50;    //移動速度
    [SerializeField] private float m_rewindTime = 3;    //回復時間
    [Header("Reference Object")]
    [SerializeField] private Transform m_startPositionTrans;   //起始位置
    [SerializeField] private Transform m_endPositionTrans;     //結束位置
    [SerializeField] private Transform m_topPosLeft;            //最上方位置(左)
    [SerializeField] private Transform m_topPosRight;           //最上方位置(右)
    [SerializeField] private SpriteRenderer m_spriteRenderer;   //圖像

    private Vector3 m_startPos;         //起始位置
    private Vector3 m_endPos;           //結束位置
    private Vector3 m_deltaPos;         //位置差
    private bool m_isPlayerIdle;        //玩家是否正 Idle 站在上面
    private bool m_isRewind;            //是否為回復狀態
    private bool m_isAbove;             //玩家是否在上方
    private float m_rewindTimer;            //回復時間計時
    private float m_speedScale;             //移動速度變數

    /// <summary>
    /// 更新執行序
    /// </summary>
    protected override void OnUpdate()
    {
        #region Check Is Above
        // The platform reacts to input only while m_isAbove is set by OnTriggerStay2D; otherwise
        // only the auto-rewind block below can run.
        if (m_isAbove == true)
        {
            if (m_player.isOnSlide == false)
            {
                // Sets the player's own speedScale to 0 while standing here, so horizontal input
                // drives the platform below; the sliding branch and OnTriggerExit2D set it back to
                // 1.
                m_player.speedScale = 0;
                #region Player Input Horizontal
                //玩家有去點輸入鍵
                if (m_player.horizontalInput != 0)
                {
                    // Any input cancels a pending or running rewind and restarts the idle
                    // countdown, so the platform returns home only after m_rewindTime seconds with
                    // no input.
                    m_isPlayerIdle = m_isRewind = false;
                    m_rewindTimer = 0;
                }
                else                                        //玩家沒去點輸入鍵
                {
                    m_isPlayerIdle = true;
                    // For accelerating platforms, releasing input drops the speed back to 0, so
                    // each new push ramps up again from standstill.
                    if (m_isAccelerate == true)                 //是否為加速
                        m_speedScale = 0;
                    if (m_isPlayerIdle == true)                 //若是玩家 Idle 站在上面時
                    {
                        // Counts idle time. With m_rewindTime 3, about 3 seconds of no input
                        // switches to rewind and restarts the timer.
                        if (m_rewindTimer < m_rewindTime)
                            m_rewindTimer += GameDataCenter.deltaTime;
                        else
                        {
                            m_isPlayerIdle = false;
                            m_isRewind = true;
                            m_rewindTimer = 0;
                        }
                    }
                    else
                        m_rewindTimer = 0;
                }
                #endregion
                #region Move Platfrom
                //回復到原位
                if (m_isRewind == true)
                {
                    // While rewinding, the platform moves toward m_startPos and returns early, so
                    // input-driven movement and the auto-rewind block are skipped this frame.
                    BackToStartPosition();
                    return;
                }

                if (m_isPlayerIdle == false)
                {
                    if (m_isForward == true)                    //是否為順向
                    {
                        #region Speed Up
                        // The ramp adds 0.5 per second, so from 0 the scale reaches 1 after about
                        // 2 seconds of continuous input; the last step can push it slightly past
                        // 1.
                        if (m_isAccelerate == true && m_speedScale < 1)
                            m_speedScale += GameDataCenter.deltaTime * 0.5f;
                        #endregion

                        //玩家有去輸入 CtrlKey，且是往右移動
                        if (m_player.horizontalInput > 0)
                        {
                            // In forward mode, right input moves toward m_startPos and left input
                            // toward m_endPos; the reversed branch below swaps which input goes
                            // where.
                            m_deltaPos = Vector3.Normalize(m_startPos - m_endPos);
                            // Each frame moves moveSpeed * speedScale per second along the unit
                            // vector between the endpoints; speed 50, scale 1 and deltaTime 0.02
                            // give a 1-unit step. The check after it snaps to the endpoint once
                            // within two frames' full-speed travel (2 units here), so the platform
                            // stops there instead of overshooting.
                            transform.Translate(new Vector3(m_moveSpeed * m_deltaPos.x * m_speedScale, m_moveSpeed * m_deltaPos.y * m_speedScale, 0) * GameDataCenter.deltaTime);

                            //修正
                            if (Vector3.Distance(transform.position, m_startPos) < m_moveSpeed * GameDataCenter.deltaTime * 2)
                                transform.position = m_startPos;
                        }
                        else if (m_player.horizontalInput < 0)
                        {
                            m_deltaPos = Vector3.Normalize(m_endPos - m_startPos);
                            transform.Translate(new Vector3(m_moveSpeed * m_deltaPos.x * m_speedScale, m_moveSpeed * m_deltaPos.y * m_speedScale, 0) * GameDataCenter.deltaTime);

                            //修正
                            if (Vector3.Distance(transform.position, m_endPos) < m_moveSpeed * GameDataCenter.deltaTime * 2)
                                transform.position = m_endPos;
                        }
                    }
                    else                    //逆向
                    {
                        #region Speed Up
                        if (m_isAccelerate == true && m_speedScale < 1)
                            m_speedScale += GameDataCenter.deltaTime * 0.5f;
                        #endregion

                        //玩家有去輸入 Ctrl Key，且是往左移動
                        if (m_player.horizontalInput < 0)
                        {
                            // Reversed mapping: left input heads to m_startPos and right input to
                            // m_endPos, with the same ramp and endpoint snap as forward mode.
                            m_deltaPos = Vector3.Normalize(m_startPos - m_endPos);
                            transform.Translate(new Vector3(m_moveSpeed * m_deltaPos.x * m_speedScale, m_moveSpeed * m_deltaPos.y * m_speedScale, 0) * GameDataCenter.deltaTime);

                            //修正
                            if (Vector3.Distance(transform.position, m_startPos) < m_moveSpeed * GameDataCenter.deltaTime * 2)
                                transform.position = m_startPos;
                        }
                        else if (m_player.horizontalInput > 0)
                        {
                            m_deltaPos = Vector3.Normalize(m_endPos - m_startPos);
                            transform.Translate(new Vector3(m_moveSpeed * m_deltaPos.x * m_speedScale, m_moveSpeed * m_deltaPos.y * m_speedScale, 0) * GameDataCenter.deltaTime);

                            //修正
                            if (Vector3.Distance(transform.position, m_endPos) < m_moveSpeed * GameDataCenter.deltaTime * 2)
                                transform.position = m_endPos;
                        }
                    }
                }
                #endregion
            }
            else
            {
                // While the player slides, the platform does not move, the player keeps normal
                // speed, and acceleration restarts from 0.
                m_player.speedScale = 1;

                if (m_isAccelerate == true)                 //是否為加速
                    m_speedScale = 0;
            }
        }
        #endregion
        #region Auto Rewind
        // With no player above and auto-rewind on, the same timer counts m_rewindTime, and then
        // BackToStartPosition runs each frame until it snaps home. The timer keeps cycling
        // afterwards, which at the start point just re-snaps the platform in place.
        if (m_isAbove == false && m_isAutoRewind == true)
        {
            if (m_rewindTimer < m_rewindTime)
                m_rewindTimer += GameDataCenter.deltaTime;
            else
            {
                m_isPlayerIdle = false;
                m_rewindTimer = 0;

                m_isRewind = true;
            }

            if (m_isRewind == true)
            {
                BackToStartPosition();
            }
        }
        #endregion
    }

    /// <summary>
    /// 當有 Trigger 碰撞時
    /// </summary>
    /// <param name="col">Collider</param>
    void OnTriggerStay2D(Collider2D col)
    {
        // The player is parented on every stay frame until the top linecast confirms it is above,
        // so it follows the platform's transform even before m_isAbove is set.
        if (m_isAbove == false && col.CompareTag("Player") == true)
        {
            // A linecast across the top markers, masked to the Player layer, tells standing on top
            // apart from touching the sides.
            if (Physics2D.Linecast(m_topPosLeft.position, m_topPosRight.position, 1 << Layer.Player) == true)
                m_isAbove = true;

            col.transform.parent = transform;
        }
    }

    /// <summary>
    /// 當 Obj. 離開 Trigger 時
    /// </summary>
    /// <param name="col">Collider</param>
    void OnTriggerExit2D(Collider2D col)
    {
        // Only a player that this platform parented is detached; then player speed is restored and
        // the above state cleared.
        if(col.CompareTag("Player") == true && col.transform.parent == transform)
        {
            col.transform.parent = null;
            m_player.speedScale = 1;

            if (m_isAccelerate == true)                 //是否為加速
                m_speedScale = 0;

            m_isAbove = false;
        }
    }

    protected override void Initialize()
    {
        base.Initialize();

        // Endpoints are cached once as world positions, so later changes to the marker transforms
        // do not alter the path.
        m_startPos = m_startPositionTrans.position;
        m_endPos = m_endPositionTrans.position;
    }
    public override void Reset()
    {
        m_spriteRenderer.enabled = false;
        transform.position = m_startPos;
        isEnable = false;

        m_isAbove = false;
        m_isRewind = false;
        m_isPlayerIdle = false;

        m_rewindTimer = 0;

        // Accelerating platforms start from standstill and ramp up; the others move at full
        // moveSpeed.
        if (m_isAccelerate == true)
            m_speedScale = 0;
        else
            m_speedScale = 1;
    }
    public override void Spawn()
    {
        base.Spawn();
        m_spriteRenderer.enabled = true;
        isEnable = true;
    }

    private void BackToStartPosition()
    {
        // Rewind ignores m_speedScale and always travels at full moveSpeed. Reaching m_startPos
        // also clears m_isRewind, which ends the rewind.
        m_deltaPos = Vector3.Normalize(m_startPos - m_endPos);
        transform.Translate(new Vector3(m_moveSpeed * m_deltaPos.x, m_moveSpeed * m_deltaPos.y, 0) * GameDataCenter.deltaTime);

        //修正
        if (Vector3.Distance(transform.position, m_startPos) < m_moveSpeed * GameDataCenter.deltaTime * 2)
        {
            transform.position = m_startPos;
            m_isRewind = false;
        }
    }
}

/*
 * Lifts a platform once the player stands on it, then returns and hides it after it passes an
 * upper limit. OnTriggerEnter2D confirms standing with a linecast across the top markers and
 * parents the player. OnUpdate waits 0.2 seconds and rises at m_risingSpeed; past m_topLimitPos it
 * holds for 0.5 seconds before calling Reset. Spawn brings a reset platform back.
 */
using UnityEngine;

public class PlatformRise : Mechanism
{
    [Header("Basic Attribute")]
    [SerializeField] private float m_risingSpeed = 120;                 //上升的速度
    
    [Header("Reference Position")]
    [SerializeField] private Transform m_topLeftPos;                    //左邊最上方
    [SerializeField] private Transform m_topRightPos;                   //右邊最上方
    [SerializeField] private Transform m_topLimitPos;                   //平台最上限的位子
    [SerializeField] private Transform m_bottomLimitPos;                //平台最下限的位子

    [Header("Reference Object")]
    [SerializeField] private SpriteRenderer m_spriteRenderer;
    [SerializeField] private Collider2D m_collider2D;


    private bool m_isAbove;                                             //玩家是否站在上面
    private float m_delayTimer;
    private Vector2 m_initialPosition;                                  //初始位置
    private float m_riseTimer = 0;                                      //上升計時器

    /// <summary>
    /// 更新執行續
    /// </summary>
    protected override void OnUpdate()
    {
        #region if Stand in Above
        if (m_isAbove == true)
        {
            #region Rising
            // There is a short 0.2-second pause before rising. After that each frame moves up by
            // m_risingSpeed * deltaTime, for example 120 * 0.02 = 2.4 units.
            if (m_riseTimer < 0.2f)
                m_riseTimer += GameDataCenter.deltaTime;
            else if (transform.position.y > m_topLimitPos.position.y)   //是否高於最高的位置      
            {
                // Clears any rigidbody velocity while the platform waits at the top.
                rigidbody2D.velocity = Vector2.zero;

                if (m_delayTimer < 0.5f)
                    m_delayTimer += GameDataCenter.deltaTime;
                else
                {
                    m_delayTimer = 0;

                    // Reset returns the platform to m_initialPosition, detaches the player and
                    // disables the collider and sprite, so it stays gone until Spawn.
                    Reset();
                }
                // Returning here skips the upward Translate while the platform waits above the
                // limit.
                return;
            }
            else            //持續往上升
                transform.Translate(new Vector2(0, m_risingSpeed * GameDataCenter.deltaTime));
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// 有其他的的碰撞體進入此體時
    /// </summary>
    /// <param name="col">碰撞體</param>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (m_isAbove == false && col.CompareTag("Player") == true)
        {
            if (Physics2D.Linecast(m_topLeftPos.position, m_topRightPos.position, 1 << Layer.Player) == true)
            {
                m_isAbove = true;

                // Parenting makes the player follow the platform's transform as it rises.
                m_player.transform.parent = transform;
            }
        }
    }

    /// <summary>
    /// 當 Obj. 離開 Trigger 時
    /// </summary>
    /// <param name="col">Collider</param>
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player") == true)
        {
            // Exit detaches the player but leaves m_isAbove set, so the platform keeps rising
            // after the player leaves.
            m_player.transform.parent = null;
        }
    }

    /// <summary>
    /// 當每次切換場景初始化 
    /// </summary>
    protected override void Initialize()
    {
        // The position is captured once at initialization, and Reset returns the platform here.
        m_initialPosition = transform.position;

        base.Initialize();  ///繼承去做 Override
        m_isAbove = false;
        // With a kinematic body, physics does not push the platform; the Translate in OnUpdate
        // moves it.
        rigidbody2D.isKinematic = true;
    }
    public override void Reset()
    {
        //把物件的親綁定子移除
        if (m_player.transform.parent == transform)
            m_player.transform.parent = null;

        base.Reset();
        m_isAbove = false;
        isEnable = false;
        m_riseTimer = 0;
        m_delayTimer = 0;
        // Detaching the player beforehand keeps it from being carried along by this jump back to
        // the starting position.
        transform.position = m_initialPosition;
        m_collider2D.enabled = false;
        m_spriteRenderer.enabled = false;
    }
    public override void Spawn()
    {
        base.Spawn();
        isEnable = true;
        m_collider2D.enabled = true;
        m_spriteRenderer.enabled = true;
    }
}

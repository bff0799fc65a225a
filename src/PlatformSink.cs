/*
 * Lowers a platform while the player stands on it and raises it back when the player leaves or
 * dies. OnTriggerEnter2D confirms standing with a linecast across the top markers, then sets
 * m_isAbove and parents the player; OnTriggerExit2D clears both. Each frame, OnUpdate moves the
 * platform toward the bottom or top limit depending on m_isAbove.
 */
using UnityEngine;

public class PlatformSink : Mechanism
{
    [Header("Basic Attribute")]
    [SerializeField] private float m_upSpeed = 30;          //往上的速度
    [SerializeField] private float m_sinkSpeed = 30;        //下陷的速度

    [Header("Reference Objects")]
    [SerializeField] private Transform m_topLeftPos;        //左邊最上方
    [SerializeField] private Transform m_topRightPos;       //右邊最上方
    [SerializeField] private Transform m_topLimitPos;       //上方限制
    [SerializeField] private Transform m_bottomLimitPos;    //下方限制

    [SerializeField] private SpriteRenderer m_spriteRenderer;

    private bool m_isAbove;             //玩家是否站在上面
    
    /// <summary>
    /// 更新執行續
    /// </summary>
    protected override void OnUpdate()
    {
        #region Check Player isDead
        // A dead player no longer holds the platform down, so it starts rising even without a
        // trigger exit.
        if (m_player.isDead == true)
        {
            m_isAbove = false;
        }
        #endregion

        #region Check isAbove 

        if (m_isAbove == true)
        {
            // Sinks by m_sinkSpeed per second, for example 30 * 0.02 = 0.6 units per frame. The
            // last step can dip below the limit, and the next frame clamps y to it.
            if (transform.position.y > m_bottomLimitPos.position.y)
            {
                transform.Translate(new Vector2(0, -m_sinkSpeed * GameDataCenter.deltaTime));
            }
            else
                transform.position = new Vector2(transform.position.x, m_bottomLimitPos.position.y);
        }
        else
        {
            // Rises back the same way at m_upSpeed and clamps at the top limit.
            if (transform.position.y < m_topLimitPos.position.y)
            {
                transform.Translate(new Vector2(0, m_upSpeed * GameDataCenter.deltaTime));
            }
            else
                transform.position = new Vector2(transform.position.x, m_topLimitPos.position.y);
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
                // The player is parented so it moves down with the platform.
                col.transform.parent = transform;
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
            m_isAbove = false;
            col.transform.parent = null;
        }
    }

    /// <summary>
    /// 當每次切換場景初始化 
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();  ///繼承去做 Override
        m_isAbove = false;
        // With a kinematic body, only the Translate calls and position writes in OnUpdate move the
        // platform.
        rigidbody2D.isKinematic = true;
    }
    public override void Reset()
    {
        base.Reset();

        // Reset puts the platform at its top resting height, inactive until Spawn.
        transform.position = m_topLimitPos.position;
        m_isAbove = false;
        isEnable = false;
    }
    public override void Spawn()
    {
        base.Spawn();

        isEnable = true;
        m_spriteRenderer.enabled = true;
    }
}

using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PlatformPedal : Mechanism
{
    [Header("Main Attribute")]
    [SerializeField]
    [Tooltip("踩到踏板後，多久會斷開的時間")]
    private float m_breakTime = 0.5f;  //踏板斷開時間
    [SerializeField]
    [Tooltip("踏板斷開後，多久會回復原狀的時間")]
    private float m_resetTime = 1.0f;  //踏板恢復時間
    [SerializeField]
    [Tooltip("是否會重新回復原狀")]
    bool m_isResetAgain;

    private SpriteRenderer m_spriteRenderer;

    private Vector3 m_topLeftPos;       //最上方位置(左)
    private Vector3 m_topRightPos;      //最上方位置(右)

    private bool m_isAbove;             //玩家是否在上方

    private bool m_isBreaking;          //踏板是否斷掉中
    private float m_breakTimer = 0;     //踏板斷開時間計時
    private float m_resetTimer = 0;     //踏板恢復時間計時

#if UNITY_EDITOR
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        var collider = gameObject.GetComponent<BoxCollider2D>();
        var topleft = new Vector3(transform.position.x, transform.position.y + 3, 0);
        var topright = new Vector3(transform.position.x + collider.size.x, transform.position.y + 3, 0);

        Ray _ray = new Ray(topleft, topright);
        Gizmos.DrawRay(_ray);
    }
#endif

    protected override void Update()
    {
        if (m_isAbove == true)
        {
            if (m_breakTimer < m_breakTime)
                m_breakTimer += Time.deltaTime;
            else
            {
                m_isBreaking = true;
                m_isAbove = false;
                m_breakTimer = 0;
            }
        }
        #region Reset Again
        if (m_isResetAgain == true)
        {
            if (m_isBreaking == true)
            {
                if (m_resetTimer < m_resetTime)
                    m_resetTimer += Time.deltaTime;
                else
                {
                    m_isBreaking = false;
                    m_resetTimer = 0;
                }
            }
        }
        #endregion

        #region Set Picture
        if (m_isBreaking == true)
        {
            m_spriteRenderer.collider2D.enabled = m_spriteRenderer.enabled = false;
        }
        else
        {
            m_spriteRenderer.collider2D.enabled = true;
            m_spriteRenderer.enabled = isEnable;
        }
        #endregion
    }

    /// <summary>
    /// 有其他的的碰撞體進入此體時
    /// </summary>
    /// <param name="col">碰撞體</param>
    void OnTriggerStay2D(Collider2D col)
    {
        if (m_isAbove == false && col.CompareTag("Player"))
        {
            //Set Above
            if (Physics2D.Linecast(m_topLeftPos, m_topRightPos, 1 << Layer.Player) == true)
                m_isAbove = true;
        }
    }

    /// <summary>
    /// 當每次切換場景初始化 
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();  ///繼承去做 Override

        //Sprite
        m_spriteRenderer = GetComponent<SpriteRenderer>();

        collider2D.isTrigger = false;
        m_isAbove = false;
        m_isBreaking = false;
        m_breakTimer = 0;
        m_resetTimer = 0;
        var collider = gameObject.GetComponent<BoxCollider2D>();
        m_topLeftPos = new Vector3(transform.position.x, transform.position.y + 3, 0);
        m_topRightPos = new Vector3(transform.position.x + collider.size.x, transform.position.y + 3, 0);
    }
    public override void Reset()
    {
        #region Reseting
        collider2D.isTrigger = false;
        m_isAbove = false;
        m_isBreaking = false;
        m_breakTimer = 0;
        m_resetTimer = 0;
        m_spriteRenderer.enabled = false;
        isEnable = false;
        #endregion
    }
    public override void Spawn()
    {
        m_spriteRenderer.enabled = true;
        isEnable = true;
    }
}

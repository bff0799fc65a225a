/*
 * Runs a charged acid wave along the ground. While m_isOnWave, each Update either drops the shot
 * at 500 units per second until its bottom probe finds ground, or slides it horizontally and every
 * m_pillarRate seconds places the next of 20 pillar objects just above that probe. The pillars are
 * instantiated once in Initialize, parented under the WeaponDataCenter instance and reused in ring
 * order; PutTrail hides every active one. Hitting a wall or leaving the camera ends the wave, and
 * each enemy it touches takes double damage.
 */
using UnityEngine;

public class BulletAcidCharged : Bullet
{
    #region 引用
    [Header("Additional Reference")]
    [SerializeField]
    SpriteRenderer m_spriteRenderer;
    [SerializeField]
    Transform m_bottomPositionLeft;
    [SerializeField]
    Transform m_bottomPositionRight;
    [SerializeField]
    Transform m_frontPositionUp;
    [SerializeField]
    Transform m_frontPositionDown;

    [Header("Additional Sub-Object")]
    [SerializeField]
    GameObject m_pillarPrefab;
    /// <summary>
    /// Fixed ring of 20 pillars; the 21st spawn reuses the first, so one shot shows at most 20 at a
    /// time.
    /// </summary>
    GameObject[] m_pillarList = new GameObject[20];
    #endregion

    #region 独立属性
    /// <summary>
    /// Transform positions are Vector3; these properties return Vector2, dropping z for the
    /// Linecasts.
    /// </summary>
    Vector2 bottomPositionLeft
    {
        get { return m_bottomPositionLeft.position; }
    }
    Vector2 bottomPositionRight
    {
        get { return m_bottomPositionRight.position; }
    }
    Vector2 frontPositionUp
    {
        get { return m_frontPositionUp.position; }
    }
    Vector2 frontPositionDown
    {
        get { return m_frontPositionDown.position; }
    }
    #endregion

    #region 判断变量
    bool isHitGround
    {
        get
        {
            var hit = Physics2D.Linecast(bottomPositionLeft, bottomPositionRight, 1 << Layer.Ground);
            return hit;
        }
    }
    /// <summary>
    /// A wall is either Ground or Board, checked with two single-layer casts.
    /// </summary>
    bool isHitWall
    {
        get
        {
            var hit1 = Physics2D.Linecast(frontPositionUp, frontPositionDown, 1 << Layer.Ground);
            var hit2 = Physics2D.Linecast(frontPositionUp, frontPositionDown, 1 << Layer.Board);
            return hit1 || hit2;
        }
    }
    /// <summary>
    /// Gates all movement in Update; cleared when the wave ends so a shot awaiting pooling does
    /// nothing more.
    /// </summary>
    bool m_isOnWave = true;
    #endregion

    #region 计时器
    float m_spwanPillarTimer;
    int m_pillarIndex;
    float[] m_pillarEachTimerList = new float[20];
    #endregion

    #region 状态变量
    bool m_isFaceRight;
    #endregion

    #region 攻击参数
    [Header("Additional Attribute")]
    [SerializeField]
    float m_speed = 160.0f;
    [SerializeField]
    float m_pillarRate = 0.1f;
    #endregion

    #region UnityCallBacks
    private void Update()
    {


        if (m_isOnWave)
        {

            if (isHitWall)
            {
                m_isOnWave = false;
                m_rigidbody2D.velocity = Vector2.zero;
                PutBullet();
            }
            if (isHitGround)
            {
                // Reapplied every grounded frame, holding the wave at m_speed.
                m_rigidbody2D.velocity = new Vector2(m_speed, 0.0f);
                // The timer runs up to m_pillarRate and resets to 0 on the spawning frame; at 0.1
                // and about 60 frames per second, six frames of ~0.0167 reach 0.1 and the seventh
                // spawns, roughly one pillar every 0.12 seconds.
                if (m_spwanPillarTimer < m_pillarRate)
                    m_spwanPillarTimer += GameDataCenter.deltaTime;
                else
                {
                    m_spwanPillarTimer = 0;
                    m_pillarList[m_pillarIndex].SetActive(true);
                    // Placed 2 units above the bottom-left probe, on the floor line the ground
                    // check tested.
                    m_pillarList[m_pillarIndex].transform.position = new Vector2(m_bottomPositionLeft.position.x, m_bottomPositionLeft.position.y + 2.0f);
                    m_pillarIndex++;
                    // Wraps the index from 20 back to 0.
                    if (m_pillarIndex == m_pillarList.Length)
                        m_pillarIndex = 0;
                    // Facing is applied to the pillar at the new index, the one the next spawn
                    // will activate.
                    if (m_isFaceRight)
                        m_pillarList[m_pillarIndex].transform.localScale = new Vector3(1, 1, 1);
                    else
                        m_pillarList[m_pillarIndex].transform.localScale = new Vector3(-1, 1, 1);
                }
            }
            else
            {
                // With no ground under the probes, the wave falls straight down until it reaches a
                // floor.
                m_rigidbody2D.velocity = new Vector2(0, -500);
            }
        }
    }
    private void OnDisable()
    {
        transform.localPosition = Vector2.zero;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == Layer.Ground)
        {
            // Hides the wave's sprite on ground contact; SetBullet shows it again.
            m_spriteRenderer.enabled = false;
        }
        if (other.gameObject.layer == Layer.Enemy)
        {
            var enemyId = other.transform.GetInstanceID();
            // Twice the charged damage read from acidAttribute in Initialize.
            PlayDataCenter.instance.ApplyDamageToEnemy(enemyId, damage * 2, WeaponType.Acid);
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("MainCamera"))
        {
            m_rigidbody2D.velocity = Vector2.zero;
            m_isOnWave = false;
            PutBullet();
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// xSpeed and ySpeed are ignored; m_speed's sign is rewritten to the facing, so Update's
    /// grounded velocity keeps this direction, for example -160 facing left.
    /// </summary>
    public override void SetBullet(bool faceright, float xSpeed, float ySpeed)
    {
        m_spriteRenderer.enabled = true;
        m_isOnWave = true;
        // Restarts pillar placement at the first slot.
        m_pillarIndex = 0;
        if (faceright)
        {
            m_isFaceRight = true;
            m_speed = Mathf.Abs(m_speed);
            transform.localScale = new Vector2(1.0f, 1.0f);
        }
        else
        {
            m_isFaceRight = false;
            m_speed = -Mathf.Abs(m_speed);
            transform.localScale = new Vector2(-1.0f, 1.0f);
        }
        m_rigidbody2D.velocity = new Vector2(m_speed, 0.0f);
    }
    public override void PutBullet()
    {
        m_weaponDataCenter.PutBullet(this, WeaponType.Acid, true);
    }
    void _BurnOut()
    {
        PutBullet();
    }
    public void PutTrail()
    {
        // Each visible pillar has its timer slot zeroed, is moved to the origin and is
        // deactivated.
        for (int i = 0; i < m_pillarList.Length; i++)
        {
            if (m_pillarList[i].activeInHierarchy)
            {
                m_pillarEachTimerList[i] = 0.0f;
                m_pillarList[i].transform.position = Vector2.zero;
                m_pillarList[i].SetActive(false);
            }
        }
    }
    protected override void Initialize()
    {
        base.Initialize();
        damage = m_weaponDataCenter.acidAttribute.chargedDamage;
        if (m_pillarPrefab != null)
        {
            for (int i = 0; i < m_pillarList.Length; i++)
            {
                m_pillarList[i] = Instantiate(m_pillarPrefab) as GameObject;
                // Not parented to this shot, so pillars stay put while it moves and stay active
                // after it is deactivated.
                m_pillarList[i].transform.parent = WeaponDataCenter.instance.transform;
                m_pillarList[i].SetActive(false);
            }
        }
        gameObject.SetActive(false);
    }
    #endregion

}

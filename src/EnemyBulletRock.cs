/*
 * A rock bullet that flies with set horizontal and vertical speeds, can pick a random sprite, and,
 * when isExplosion is set, spawns an explosion and grows its trigger radius on each non-camera
 * contact. Initialize records the collider's starting radius and OnEnable restores it, so the
 * enlarged radius does not carry into the next use.
 */
using UnityEngine;

public class EnemyBulletRock : EnemyBullet
{
    [Tooltip("碰撞後是否會爆炸")]
    public bool isExplosion;

    [Tooltip("忽略敵兵的面向，這樣設定水平速度就不會被影響(這個選項是專門給八方向子彈類別使用")]
    public bool ignoreFaceRight;

    [Tooltip("子彈水平飛行的速度")]
    public float horizontalSpeed = 150.0f;
    [Tooltip("子彈垂直飛行的速度，正值代表往上，負值代表往下")]
    public float verticalSpeed;
    
    [SerializeField]
    private Sprite[] m_randomSpriteList;
    [SerializeField]
    private bool m_isRandomSprite;

    private CircleCollider2D m_circleCollider2D;
    private float m_iniitalCC2Dradius;

    // Event
    protected override void OnEnable()
    {
        // 隨機Sprite選擇
        if (m_isRandomSprite)
        {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
            // be chosen.
            var rngIndex = Random.Range(0, m_randomSpriteList.Length);
            m_spriteRenderer.sprite = m_randomSpriteList[rngIndex];
        }

        // 初始化碰撞半徑
        m_circleCollider2D.radius = m_iniitalCC2Dradius;

        // Unless ignoreFaceRight is set, the sign of horizontalSpeed is rewritten in place to
        // match facing, so -150 becomes 150 when facing right; the scale flip happens either way.
        if (isFaceRight)
        {
            if (!ignoreFaceRight)
            {
                horizontalSpeed = Mathf.Abs(horizontalSpeed);
            }

            transform.localScale = new Vector2(1.0f, 1.0f);
        }
        else
        {
            if (!ignoreFaceRight)
            {
                horizontalSpeed = -Mathf.Abs(horizontalSpeed);
            }

            transform.localScale = new Vector2(-1.0f, 1.0f);
        }

        m_rigidbody2D.velocity = new Vector2(horizontalSpeed, verticalSpeed);
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);

        // 碰撞得到的爆炸物件
        // 被玩家破壞後的爆炸
        if (isExplosion && !other.CompareTag("MainCamera"))
        {   
            GameObject newObj = EffectManager.instance.GetEffect(EffectType.DestroyExplode);
            newObj.transform.position = transform.position;
            newObj.SetActive(true);

            // 放大觸發器的碰撞範圍
            m_circleCollider2D.radius = 32.0f;
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        m_circleCollider2D = GetComponent<CircleCollider2D>();
        m_iniitalCC2Dradius = m_circleCollider2D.radius;
        gameObject.SetActive(false);
    }
}

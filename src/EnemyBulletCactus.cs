/*
 * A bullet launched straight up at m_speed that bursts once, as soon as gravity turns its vertical
 * velocity negative: it plays a sound and effect, moves its four child bullets to its position,
 * activates and configures them, then deactivates itself. Awake parks the children inactive at the
 * origin, so they only appear at the burst.
 */
using UnityEngine;

public class EnemyBulletCactus : EnemyBullet
{
    [Header("Additional Attribute")]
    public float m_speed = 100.0f;

    private bool m_isOnceExplode;
    
    [Header("Bullet Reference Object")]
    [SerializeField]
    // 旋轉發射出四個方向的子彈，由此決定
    private EnemyBullet[] m_enemyBulletList = new EnemyBullet[4];
    
    // Event
    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < m_enemyBulletList.Length; i++)
        {
            m_enemyBulletList[i].transform.position = Vector2.zero;
            m_enemyBulletList[i].gameObject.SetActive(false);
        }
    }

    protected override void OnEnable()
    {
        m_isOnceExplode = true;
        m_rigidbody2D.velocity = new Vector2(0.0f, m_speed);
    }

    protected override void Update()
    {
        // 上升到達頂點(速度向量為負)，且本次只進行依次爆炸
        if ((m_rigidbody2D.velocity.y < 0.0f) && (m_isOnceExplode))
        {
            m_isOnceExplode = false;
            AudioManager.instance.PlaySound(SoundType.StandHugeEggBodyFold);
            EffectManager.instance.PlayEffect(EffectType.DestroyStand, transform.position);
            // 發射子彈
            for (int i = 0; i < m_enemyBulletList.Length; i++)
            {
                m_enemyBulletList[i].transform.position = transform.position;
                m_enemyBulletList[i].gameObject.SetActive(true);
            }

            // The four argument pairs form two mirrored pairs that differ only in the sign of
            // their first value.
            m_enemyBulletList[0].SetBullet(-90.0f, 180.0f);
            m_enemyBulletList[1].SetBullet(90.0f, 180.0f);
            m_enemyBulletList[2].SetBullet(-160.0f, 90.0f);
            m_enemyBulletList[3].SetBullet(160.0f, 90.0f);

            // 爆炸後進入失活
            gameObject.SetActive(false);
        }
    }
}

/*
 * A mussel shell that splits into sub-bullets: landing on ground fires three against its direction
 * of travel and resets, and losing all life fires four diagonally. Initialize loads the sub-bullet
 * prefab and creates one instance per array slot, parented beside this object so hiding it does
 * not hide them. Camera and Shield contacts win over ground, since the trigger checks form one
 * else-if chain.
 */
using UnityEngine;

public class EnemyBulletMussel : EnemyBullet
{
    private float m_subBulletSpeed = 96.0f;

    [Header("Bullet Reference Object")]
    [SerializeField]
    // 旋轉發射出四個方向的子彈，由此決定
    private EnemyBullet[] m_enemybulletList = new EnemyBullet[4];

    // Event
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("MainCamera"))
        {
            isInScreen = true;
        }
        else if (other.CompareTag("Shield") && other.gameObject.layer != Layer.Enemy)
        {
            ReboundBullet();
        }
        else if (other.gameObject.layer == Layer.Ground)
        {
            ShotThreeBullet();
            Reset();
        }
    }

    // Method
    private void ShotFourBullet()
    {
        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            // Disabling then enabling restarts each sub-bullet, so its OnEnable runs again even if
            // it was still flying.
            m_enemybulletList[i].gameObject.SetActive(false);
            m_enemybulletList[i].gameObject.SetActive(true);
            m_enemybulletList[i].transform.position = transform.position;
        }
        m_enemybulletList[0].SetBullet(m_subBulletSpeed, m_subBulletSpeed);
        m_enemybulletList[1].SetBullet(m_subBulletSpeed, -m_subBulletSpeed);
        m_enemybulletList[2].SetBullet(-m_subBulletSpeed, m_subBulletSpeed);
        m_enemybulletList[3].SetBullet(-m_subBulletSpeed, -m_subBulletSpeed);
    }

    private void ShotThreeBullet()
    {
        // 插入發射音效
        AudioManager.instance.PlaySound(SoundType.CactusSubBulletShot);
        // Uses only the first three of the four slots.
        for (int i = 0; i < (m_enemybulletList.Length - 1); i++)
        {
            m_enemybulletList[i].gameObject.SetActive(false);
            m_enemybulletList[i].gameObject.SetActive(true);
            m_enemybulletList[i].transform.position = transform.position;
        }

        // Moving right (x > 0) uses negative first values: (-96, 96), (-144, 0), (-96, -96), since
        // 96 × 1.5 = 144; zero or negative x speed uses the positive set.
        if (m_rigidbody2D.velocity.x > 0.0f)
        {
            m_enemybulletList[0].SetBullet(-m_subBulletSpeed, m_subBulletSpeed);
            m_enemybulletList[1].SetBullet(-m_subBulletSpeed * 1.5f, 0.0f);
            m_enemybulletList[2].SetBullet(-m_subBulletSpeed, -m_subBulletSpeed);
        }
        else
        {
            m_enemybulletList[0].SetBullet(m_subBulletSpeed, m_subBulletSpeed);
            m_enemybulletList[1].SetBullet(m_subBulletSpeed * 1.5f, 0.0f);
            m_enemybulletList[2].SetBullet(m_subBulletSpeed, -m_subBulletSpeed);
        }
    }

    // 覆寫基底方法
    public override void ApplyDamage(int damage, WeaponType weaponType)
    {
        m_life -= damage;
        if (m_life <= 0)
        {
            ShotFourBullet();
            isDead = true;
            EffectManager.instance.PlayEffect(EffectType.DestroyStand, transform.position);
            Reset();
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        var obj = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_MusselSub") as GameObject;
        GameObject newObj;
        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            newObj = Instantiate(obj) as GameObject;
            m_enemybulletList[i] = newObj.GetComponent<EnemyBullet>();
            m_enemybulletList[i].transform.parent = transform.parent;
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }
    }
}

/*
 * Drives a falling boss rock that shatters on landing. While intact it damages the player on
 * contact and tests a ground line each frame. On touching ground it hides its own sprite and
 * collider, launches three pooled fragment bullets from its position at fixed speeds and plays a
 * dust effect. It then waits until all three fragments are inactive before calling Reset.
 */
using UnityEngine;

public class BossBulletEarthRock : EnemyBullet
{
    //Additional Reference Component
    [SerializeField] private Transform m_bottomPosLeft;
    [SerializeField] private Transform m_bottomPosRight;
    [Header("Addtional Reference")]
    [SerializeField] private EnemyBullet[] m_enemybulletSubRockList = new EnemyBullet[3];

    //Base Component
    private bool m_isOnceBroken;

    //Property
    /// <summary>
    /// 是否碰到地面
    /// </summary>
    private bool isOnGround
    {
        get
        {
            // Line between the two bottom markers, tested only against the default layer through
            // the 1 << index mask.
            return Physics2D.Linecast(new Vector2(m_bottomPosLeft.position.x, m_bottomPosLeft.position.y),
                new Vector2(m_bottomPosRight.position.x, m_bottomPosRight.position.y),
                1 << LayerDataCenter.defaultLayerIndex);
        }
    }

    //Unity Function
    protected override void OnEnable()
    {
        base.OnEnable();
        for (int i = 0; i < m_enemybulletSubRockList.Length; i++)
        {
            m_enemybulletSubRockList[i].gameObject.SetActive(false);
        }
        // Rearms the break and restores the sprite and collider that the previous landing hid.
        m_isOnceBroken = true;
        m_spriteRenderer.enabled = true;
        m_collider2D.enabled = true;
    }

    protected override void Update()
    {
        if (m_isOnceBroken)
        {
            if (isOnGround)
            {
                // Cleared first so the break happens once per activation; the body stops colliding
                // and drawing while fragments fly.
                m_isOnceBroken = false;
                m_collider2D.enabled = false;
                m_spriteRenderer.enabled = false;
                for (int i = 0; i < m_enemybulletSubRockList.Length; i++)
                {
                    m_enemybulletSubRockList[i].gameObject.SetActive(false);
                    m_enemybulletSubRockList[i].gameObject.SetActive(true);
                    m_enemybulletSubRockList[i].transform.position = transform.position;
                }
                // Only slots 0 to 2 get speeds and the wait below reads exactly those three, so
                // the array needs at least three entries; two go left, one right.
                m_enemybulletSubRockList[0].SetBullet(-40, 160);
                m_enemybulletSubRockList[1].SetBullet(-30, 190);
                m_enemybulletSubRockList[2].SetBullet(50, 140);
                //生成土石
                EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, new Vector2(transform.position.x, transform.position.y - 8));
            }
        }
        else
        {
            //如果三块岩石均已回收
            if (!m_enemybulletSubRockList[0].gameObject.activeInHierarchy && !m_enemybulletSubRockList[1].gameObject.activeInHierarchy && !m_enemybulletSubRockList[2].gameObject.activeInHierarchy)
            {
                // The rock is reset only after every fragment has been put away.
                Reset();
            }
        }
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (!m_playerMainController.isOnBuffer)
            {
                ApplyDamageToPlayer(attackPoint);
            }
        }
    }
}

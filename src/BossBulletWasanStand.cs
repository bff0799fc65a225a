/*
 * A bubble that, once outside code sets isMove, re-aims at the player's centre every m_moveTime
 * seconds and flies there at m_speed. Any damage, whatever its amount or weapon, pops it with two
 * bubble effects, hides it and resets it.
 */
using UnityEngine;

public class BossBulletWasanStand : EnemyBullet
{
    [SerializeField]
    [Header("Extra")]
    private float m_speed = 100.0f;

    [SerializeField]
    private float m_moveTime = 2.0f;

    private float m_moveTimer;

    private Vector2 m_deltaVec;
    
    [HideInInspector]
    public bool isMove;

    // Event
    protected override void Update()
    {
        if (isMove)
        {
            if (m_moveTimer < m_moveTime)
            {
                m_moveTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_moveTimer = 0.0f;
                // 追蹤玩家，這是完全單次的設計
                m_deltaVec = (m_playerMainController.centerPosition - new Vector2(transform.position.x, transform.position.y)).normalized;
                // The direction is normalized, so the speed is m_speed and the velocity stays
                // fixed until the next aim.
                m_rigidbody2D.velocity = m_deltaVec * m_speed;
            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {

    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
        }
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {

    }

    protected override void OnEnable()
    {
        // A random start between 0 and 1.8 staggers the first aim: with m_moveTime 2.0 and a start
        // of 1.5, the bubble turns toward the player 0.5 s after isMove is set.
        m_moveTimer = Random.Range(0.0f, 1.8f);
        isMove = false;
    }

    // 覆寫基底方法
    public override void ApplyDamage(int damage, WeaponType weaponType)
    {
        DestroyBullet();
        Reset();
    }

    protected override void DestroyBullet()
    {
        EffectManager.instance.PlayEffect(EffectType.DestroyBubble, transform.position);
        EffectManager.instance.PlayEffect(EffectType.DisappearBubble, transform.position);
        gameObject.SetActive(false);
    }
}

/*
 * A boss bullet that idles until outside code sets isAttack, then plays Turn and slides
 * horizontally in its facing direction, with speed ramping up to m_speed. m_stateIndex drives the
 * steps: 0 waits, 1 moves, 2 holds still; OnEnable returns it to waiting with zero speed.
 */
using UnityEngine;

public class BossBulletVariStand : EnemyBullet
{
    [SerializeField]
    private Animator m_animator;

    [SerializeField]
    private float m_speed = 280.0f;

    [Header("Attribute")]
    /// <summary>
    /// 外部使用 > 控制是否要進行攻擊
    /// </summary>
    public bool isAttack;

    // 變速
    private float m_deltaSpeed = 0.0f;

    // 狀態機器
    private int m_stateIndex = 0;
    
    // Event
    protected override void OnEnable()
    {
        base.OnEnable();
        isAttack = false;
        m_deltaSpeed = 0.0f;
        m_stateIndex = 0;
    }

    protected override void Update()
    {
        switch (m_stateIndex)
        {
            // 待機
            case 0:
                if (isAttack)
                {
                    m_stateIndex++;
                    m_animator.SetTrigger("Turn");
                }
                break;
            // 攻擊
            case 1:
                if (m_deltaSpeed < m_speed)
                {
                    // Adds 1.15 × m_speed per second, so m_speed is reached in about 0.87 s; at
                    // 280 and a 0.016 s frame each step adds 5.152, and the last step may
                    // overshoot slightly.
                    m_deltaSpeed += m_speed * GameDataCenter.deltaTime * 1.15f;
                }

                if (isFaceRight)
                {
                    m_rigidbody2D.velocity = new Vector2(Mathf.Abs(m_deltaSpeed), 0.0f);
                }
                else
                {
                    m_rigidbody2D.velocity = new Vector2(-Mathf.Abs(m_deltaSpeed), 0.0f);
                }
                break;
            // 停止
            case 2:
                break;
        }
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
        }
    }
}

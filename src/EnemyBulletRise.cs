/*
 * A bullet thrown sideways under negative gravity, so it dips and then curves upward, and sent
 * away from any Shield-tagged object it touches with normal gravity restored. Facing decides the
 * sign of the horizontal speed and the sprite flip.
 */
using UnityEngine;

/// <summary>
/// 是一種會衝過頭，然後迴旋回來的子彈(像扇子那樣)
/// </summary>
public sealed class EnemyBulletRise : EnemyBullet
{
    [Tooltip("子彈投射的力道")]
    public float force = 300;

    // Event
    protected override void OnEnable()
    {
        // 初始發射垂直方向向上
        m_rigidbody2D.gravityScale = -1.0f;
        float tempHorizontalForce;
        if (isFaceRight)
        {
            tempHorizontalForce = Mathf.Abs(force);
            transform.localScale = new Vector2(1.0f, 1.0f);
        }
        else
        {
            tempHorizontalForce = -Mathf.Abs(force);
            transform.localScale = new Vector2(-1.0f, 1.0f);
        }

        // 初速度
        m_rigidbody2D.velocity = new Vector2(tempHorizontalForce, -force * 0.5f);
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("MainCamera"))
        {
            isInScreen = true;
        }

        if (other.CompareTag("Shield"))
        {
            m_rigidbody2D.gravityScale = 1.0f;

            // 子彈目前的座標
            Vector2 startPosition = other.transform.position;
            Vector2 endPosition = transform.position;
            // Sends it away from the shield's centre: a bullet at (10, 5) with the shield at (0,
            // 0) gets (300, 200); equal y counts as above, equal x as left.
            if (endPosition.x > startPosition.x)
            {
                if (endPosition.y >= startPosition.y)
                {
                    m_rigidbody2D.velocity = new Vector2(300.0f, 200.0f);
                }
                else
                {
                    m_rigidbody2D.velocity = new Vector2(300.0f, -200.0f);
                }
            }
            else
            {
                if (endPosition.y >= startPosition.y)
                {
                    m_rigidbody2D.velocity = new Vector2(-300.0f, 200.0f);
                }
                else
                {
                    m_rigidbody2D.velocity = new Vector2(-300.0f, -200.0f);
                }
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        gameObject.SetActive(false);
        m_rigidbody2D.gravityScale = -1.0f;
    }
}

/*
 * A bone that bounces once on its first ground contact, sets isInScreen when it meets the camera,
 * and rebounds off Shield-tagged objects not on the Enemy layer.
 */
using UnityEngine;

public class EnemyBulletBone : EnemyBullet
{
    private bool m_isOnceHitGround;

    // Event
    protected override void OnEnable()
    {
        isDead = false;
        m_isOnceHitGround = true;
    }
    
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (m_isOnceHitGround && other.gameObject.layer == Layer.Ground)
        {
            m_isOnceHitGround = false;
            // Example: an x velocity of 150 becomes 120, and y is set to 200 upward.
            m_rigidbody2D.velocity = new Vector2(m_rigidbody2D.velocity.x * 0.8f, 200.0f);
        }

        if (other.CompareTag("MainCamera"))
        {
            isInScreen = true;
        }
        if (other.CompareTag("Shield") && other.gameObject.layer != Layer.Enemy)
        {
            ReboundBullet();
        }
    }
}

/*
 * Moves a horizontal soundwave child bullet that damages the player on contact, turns around the
 * first time it touches ground, and deactivates itself once it leaves the main camera's trigger.
 * OnEnable clears its rebound flag, and OnDisable resets it and returns it to the origin, so the
 * pooled object can be fired again.
 */
using UnityEngine;

public class BossBulletDulaSoundwave : EnemyBullet
{
    [Header("Additional Attribute")]
    [SerializeField]
    private float m_speed = 80.0f;

    /// <summary>
    /// Allows only one turn per activation.
    /// </summary>
    private bool m_isRebound;

    protected override void OnEnable()
    {
        m_isRebound = false;
    }
    protected override void OnDisable()
    {
        Reset();
        transform.position = Vector2.zero;
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
        }
        if (other.gameObject.layer == Layer.Ground)
        {
            // m_isRebound is only cleared in OnEnable and is set after the first turn, so later
            // hits return early here.
            if (m_isRebound)
            {
                return;
            }
            // Example: facing right with m_speed 80, the speed becomes -80, the sprite is mirrored
            // and the velocity is (-80, 0). Abs makes this work whatever sign m_speed was left
            // with by an earlier shot.
            if (isFaceRight)
            {
                m_speed = -Mathf.Abs(m_speed);
                transform.localScale = new Vector2(-1.0f, 1.0f);
                m_rigidbody2D.velocity = new Vector2(m_speed, 0.0f);
                isFaceRight = false;
            }
            else
            {
                m_speed = Mathf.Abs(m_speed);
                transform.localScale = new Vector2(1.0f, 1.0f);
                m_rigidbody2D.velocity = new Vector2(m_speed, 0.0f);
                isFaceRight = true;
            }
            m_isRebound = true;
        }
    }
    /// <summary>
    /// Deactivating here also runs OnDisable, which resets and recenters the bullet. A spawner
    /// polling activeInHierarchy then sees it as finished.
    /// </summary>
    protected override void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("MainCamera"))
        {
            m_rigidbody2D.velocity = Vector2.zero;
            gameObject.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// xSpeed is taken as a magnitude and negated for a left-facing shot, with the sprite mirrored
    /// to match.
    /// </summary>
    public override void SetBullet(bool faceRight, float xSpeed, float ySpeed)
    {
        isFaceRight = faceRight;
        if (faceRight)
        {
            m_rigidbody2D.velocity = new Vector2(xSpeed, ySpeed);
            transform.localScale = new Vector2(1, 1);
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(-xSpeed, ySpeed);
            transform.localScale = new Vector2(-1, 1);
        }
    }
    protected override void Initialize()
    {
        base.Initialize();
        gameObject.SetActive(false);
    }
}

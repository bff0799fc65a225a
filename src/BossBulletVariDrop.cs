/*
 * Falls until a line cast between its two bottom anchors touches ground, then plays a landing
 * sound and the Splash animation, whose animation events first disable the collider and then reset
 * and hide the bullet. m_isOnGround latches after the first hit, so the sound and trigger fire
 * once per activation, and OnEnable clears it for the next one.
 */
using UnityEngine;

public class BossBulletVariDrop : EnemyBullet
{
    [SerializeField]
    [Header("Reference Objects")]
    private Animator m_animator;

    [SerializeField]
    private Transform m_bottomPosL;

    [SerializeField]
    private Transform m_bottomPosR;

    private bool m_isOnGround;

    // Property
    private bool isOnGroundByRaycast
    {
        get
        {
            // Linecast returns a RaycastHit2D that converts to true only when a Ground-layer
            // collider crosses the segment; the mask 1 << Layer.Ground selects just that layer
            // bit.
            return Physics2D.Linecast(m_bottomPosL.position, m_bottomPosR.position, 1 << Layer.Ground);
        }
    }

    // Event
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("MainCamera"))
        {
            isInScreen = true;
        }
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
        }
    }

    protected override void OnEnable()
    {
        m_isOnGround = false;
    }

    protected override void Update()
    {
        if (m_isOnGround)
        {
            return;
        }

        if (isOnGroundByRaycast)
        {
            m_isOnGround = true;
            AudioManager.instance.PlaySound(SoundType.BOSS_BabusaBulletHitGround);
            m_animator.SetTrigger("Splash");
        }
    }

    // Animator Event Trigger
    private void _DisableCollider2D()
    {
        m_collider2D.enabled = false;
    }

    private void _ResetBullet()
    {
        m_collider2D.enabled = true;
        m_rigidbody2D.velocity = Vector2.zero;
        transform.position = Vector2.zero;
        gameObject.SetActive(false);
    }
}

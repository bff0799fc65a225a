/*
 * Launches a rising fire shot that turns into screen-wide rain once it climbs 180 units above the
 * camera. In that phase it locks onto the camera position, enables its collider and plays the Rain
 * trigger and sound once. After m_rainTime seconds it puts itself away. SetBullet must be called
 * before the first Update, since it caches the camera transform that Update reads.
 */
using UnityEngine;
using System;

public class BossBulletFlameRain : EnemyBullet
{
    //Self-Reference Component
    [SerializeField] private Animator m_animator;
    [SerializeField] private ParticleSystem m_particleFireDust;

    //Attribute
    [SerializeField][Header("Attribute")] private float m_speed = 50.00f;
    [SerializeField] private float m_rainTime = 1.50f;

    //Component
    private bool m_isRaining;
    /// <summary>
    /// Time spent raining, compared against m_rainTime.
    /// </summary>
    private float m_rainTimer;
    private Transform m_cameraTrans;//减少查找
    /// <summary>
    /// One-shot latch for the Rain trigger and sound, rearmed by Reset, DestroyBullet and
    /// Initialize.
    /// </summary>
    private bool m_isOnceRain;

    //Unity Function
    protected override void Update()
    {
        if (m_isRaining)
        {
            // Each raining frame re-enables the collider, zeroes gravity and snaps to the camera,
            // so the rain follows the view.
            m_collider2D.enabled = true;
            m_rigidbody2D.gravityScale = 0;
            transform.position = new Vector2(m_cameraTrans.position.x, m_cameraTrans.position.y);
            if (m_isOnceRain)
            {
                m_isOnceRain = false;
                m_animator.SetTrigger("Rain");
                AudioManager.instance.PlaySound(SoundType.CANO_BulletFlameRain);
            }

            if (m_rainTimer < m_rainTime)
            {
                m_rainTimer += GameDataCenter.deltaTime;
            }
            else
            {
                DestroyBullet();
            }
        }
        // Checked after the raining block, so raining begins on the next frame; nothing here
        // clears the flag, so snapping down to the camera does not end it.
        if (transform.position.y > m_cameraTrans.position.y + 180)
        {
            m_isRaining = true;
            m_particleFireDust.Stop();
        }
    }

    public override void SetBullet(bool faceRight, float speed)
    {
        m_cameraTrans = PlayDataCenter.instance.camera.transform;
        m_rainTimer = 0;
        // Negative gravity makes the shot climb toward the trigger height, with the collider off
        // until raining.
        m_rigidbody2D.gravityScale = -0.2f;
        m_isRaining = false;
        m_collider2D.enabled = m_isRaining;
        m_particleFireDust.Play();
        if (faceRight)
        {
            // Example: speed 50 facing left gives velocity (-50, 25); x uses the absolute value so
            // facing decides direction, while y is half the raw speed.
            m_rigidbody2D.velocity = new Vector2(Mathf.Abs(speed), speed * 0.5f);
            transform.localScale = new Vector2(1, 1);
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(-Mathf.Abs(speed), speed * 0.5f);
            transform.localScale = new Vector2(-1, 1);
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        // Damage only counts during the rain.
        if (m_isRaining && other.CompareTag("Player"))
        {
            if (!m_playerMainController.isOnBuffer)
            {
                ApplyDamageToPlayer(attackPoint);
            }
        }
    }

    public override void Reset()
    {
        m_rainTimer = 0;
        m_rigidbody2D.velocity = Vector2.zero;
        transform.position = Vector2.zero;
        m_isOnceRain = true;
        gameObject.SetActive(false);
    }

    protected override void Initialize()
    {
        base.Initialize();
        m_collider2D.enabled = false;
        m_isOnceRain = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike Reset this leaves velocity alone; both zero the timer, rearm the latch, move to the
    /// origin and deactivate.
    /// </summary>
    protected override void DestroyBullet()
    {
        m_rainTimer = 0;
        m_isOnceRain = true;
        transform.position = Vector2.zero;
        gameObject.SetActive(false);
    }
}

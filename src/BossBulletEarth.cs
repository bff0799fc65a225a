/*
 * Runs a gravity bomb in two timed phases. For 0.25 seconds after activation it only counts. It
 * then stops, doubles its trigger radius, and starts the Boom animation, sound and camera shake.
 * For gravityTime seconds after that, it calls ApplyForce on the player with ±gravityForce
 * whenever the player is more than 8 units away horizontally. m_isOnceExplode limits this to one
 * burst per activation, and OnDisable clears the force and restores the radius.
 */
using UnityEngine;

public class BossBulletEarth : EnemyBullet
{
    [SerializeField]
    [Header("Basic Attribute")]
    private float gravityForce = 100;
    [SerializeField]
    private float gravityTime = 3;

    [SerializeField]
    private Animator m_animator;

    /// <summary>
    /// True until the burst starts. It also gates the ground reaction in OnTriggerEnter2D, which
    /// fires only after the burst.
    /// </summary>
    private bool m_isOnceExplode;
    private bool m_isExploding;

    private float m_gravityTimer;
    private float m_explodeTimer;
    /// <summary>
    /// Base radius set in OnEnable and used both for doubling and for restoring.
    /// </summary>
    private float m_circleColliderRadius;

    private CircleCollider2D m_circleCollider2D;

    private readonly int m_animatorParameterID_Boom = Animator.StringToHash("Boom");

    private float distanceWithPlayerByHorizontal
    {
        get
        {
            return Mathf.Abs(m_playerMainController.transform.position.x - transform.position.x);
        }
    }
    private bool isPlayerOnRightside
    {
        get
        {
            return m_playerMainController.centerPosition.x > transform.position.x;
        }
    }

    protected override void Update()
    {
        if (m_isExploding)
        {
            // Example with the defaults: a player 20 units to the right gets ApplyForce(-100,
            // true) each frame for 3 seconds. The timer is tested before it grows, so the force
            // stops on the first frame that starts at or past 3.
            if (m_gravityTimer < gravityTime)
            {
                m_gravityTimer += GameDataCenter.deltaTime;
                if (distanceWithPlayerByHorizontal > 8.0f)//防止播 壓縮動畫 時卡在三角形裡面出不去
                {
                    if (isPlayerOnRightside)
                    {
                        m_playerMainController.ApplyForce(-gravityForce, true);
                    }
                    else
                    {
                        m_playerMainController.ApplyForce(gravityForce, true);
                    }
                }
            }
            else
            {
                // Closes the window by clearing the force and turning Boom off. The other branch
                // then does nothing, because m_isOnceExplode is already false.
                m_playerMainController.ApplyForce(0, false);
                m_isExploding = false;
                m_animator.SetBool(m_animatorParameterID_Boom, false);
            }
        }
        else
        {
            if (m_explodeTimer < 0.25f)
            {
                m_explodeTimer += GameDataCenter.deltaTime;
            }
            else
            {
                if (m_isOnceExplode)
                {
                    m_animator.SetBool(m_animatorParameterID_Boom, true);
                    AudioManager.instance.PlaySound(SoundType.CANO_EarthBulletGravity);
                    CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 1, false, 0, gravityTime);
                    m_rigidbody2D.velocity = Vector2.zero;
                    // Uses the value stored in OnEnable, so 8 becomes 16. OnDisable sets the
                    // radius back.
                    m_circleCollider2D.radius = m_circleColliderRadius * 2; //產生出範圍傷害
                    m_isOnceExplode = false;
                    m_isExploding = true;
                }
            }
        }

    }

    protected override void Initialize()
    {
        base.Initialize();
        m_circleCollider2D = GetComponent<CircleCollider2D>();
    }
    protected override void OnEnable()
    {
        m_gravityTimer = 0.0f;
        m_explodeTimer = 0.0f;
        m_circleColliderRadius = 8.0f;
        m_isExploding = false;
        m_isOnceExplode = true;
    }
    protected override void OnDisable()
    {
        // Clears any force still applied, so deactivating mid-burst does not leave it on the
        // player. The null check skips the radius restore if no collider has been cached yet.
        m_playerMainController.ApplyForce(0, false);
        if (m_circleCollider2D != null)
        {
            m_circleCollider2D.radius = m_circleColliderRadius;
        }
    }
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (!m_playerMainController.isOnBuffer)
            {
                ApplyDamageToPlayer(attackPoint);
            }
        }
        else if(!m_isOnceExplode && other.gameObject.layer == Layer.Ground)
        {
            // After the burst has started, touching ground sets Boom and plays the gravity sound
            // again.
            m_animator.SetBool(m_animatorParameterID_Boom, true);
            AudioManager.instance.PlaySound(SoundType.CANO_EarthBulletGravity);
        }
    }
    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
        }
    }

    #region Animation Event
    /// <summary>
    /// Deactivates the bullet, which in turn runs OnDisable.
    /// </summary>
    private void _PutBullet()
    {
        gameObject.SetActive(false);
    }
    #endregion
}

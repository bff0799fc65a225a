/*
 * Moves a boss flame shot launched by SetBullet that drifts upward as its gravity scale falls each
 * frame. It hurts the player on entry unless it is being extinguished, and it stops once it leaves
 * the camera view. Only acid puts it out, after which _BurnOut deactivates it. OnEnable restores
 * the gravity scale recorded in Initialize, so reused instances start the same way.
 */
using UnityEngine;

public class BossBulletFlame : EnemyBullet
{
    //Self-Reference Component
    [SerializeField] private float m_speed = 50.00f;

    //Base COmponent
    private float m_gravityScale;
    private Animator m_animator;
    private bool m_isExtinguishing;

    //Unity Function
    protected override void Update()
    {
        //模拟：拉力
        if (m_rigidbody2D.gravityScale > -2.00f)
        {
            // Lowers gravity by 1.1 per second while above -2, so a flame starting at 1 reaches -2
            // after about 2.7 seconds; the check precedes the step, so the last frame can dip
            // slightly below -2.
            m_rigidbody2D.gravityScale -= 1.10f * GameDataCenter.deltaTime;
        }
    }

    protected override void OnEnable()
    {
        m_isExtinguishing = false;
        m_rigidbody2D.gravityScale = m_gravityScale;
    }

    protected override void OnDisable()
    {
        Reset();
        // Returns the pooled object to the origin after Reset.
        transform.position = Vector2.zero;
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (m_isExtinguishing)
        {
            return;
        }
        if (other.CompareTag("Player"))
        {
            if (!m_playerMainController.isOnBuffer)
            {
                ApplyDamageToPlayer(attackPoint);
            }
        }
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("MainCamera"))
        {
            // The flame stops and is put away once it leaves the camera view instead of flying on.
            m_rigidbody2D.velocity = Vector2.zero;
            gameObject.SetActive(false);
        }
    }

    public override void SetBullet(bool faceRight, float xSpeed, float ySpeed)
    {
        // Only x is mirrored for a left shot, and the x scale of -1 flips the sprite to match; y
        // keeps its sign.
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

    public override void ApplyDamage(int damage, WeaponType weaponType)
    {
        // Acid is the only weapon with an effect: the flag blocks further damage, the two-value
        // SetBullet gets zeros and the Out trigger starts the burn-out.
        if (weaponType == WeaponType.Acid)
        {
            EffectManager.instance.PlayEffect(EffectType.Smoke, new Vector2(transform.position.x, transform.position.y + 8));
            m_isExtinguishing = true;
            SetBullet(0, 0);
            m_animator.SetTrigger("Out");
        }
    }

    public void _BurnOut()
    {
        gameObject.SetActive(false);
    }

    protected override void Initialize()
    {
        base.Initialize();
        m_gravityScale = m_rigidbody2D.gravityScale;
        m_animator = GetComponent<Animator>();
        gameObject.SetActive(false);
    }
}

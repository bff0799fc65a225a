using UnityEngine;
using System;

/// <summary>
/// Base for pooled enemy bullets: each instance registers itself once in Awake and is recycled by
/// SetActive rather than destroyed.
/// </summary>
public abstract class EnemyBullet : MonoBehaviour
{
    [Header("Basic Reference")]
    [SerializeField] protected Rigidbody2D m_rigidbody2D = null;
    [SerializeField] protected Collider2D m_collider2D = null;
    [SerializeField] protected SpriteRenderer m_spriteRenderer = null;

    [Header("Attribute")]
    [Tooltip("if value is 0 then mean it's unbreakable")] public int lifePoint = 0;
    [SerializeField] protected bool disappearAfterHitPlayer = false;
    [Tooltip("Is bullet affect with earth bullet")] public bool gravityAffect = false;

    protected PlayerMainController m_playerMainController = null;
    protected bool isInScreen = false;
    protected int m_life = 0;
    protected bool isRebounded = false;
    protected bool isOnGravity = false;

    [HideInInspector] public bool isFaceRight = false;
    [HideInInspector] public bool isCanAttackEnemy = false;
    [HideInInspector] public bool isDead = false;

    /// <summary>
    /// Captured once in Initialize so the gravity pull can zero gravityScale and EndGravityState or
    /// OnEnable can put it back.
    /// </summary>
    protected float m_initialGravityScale = 0.0f;
    protected Vector2 m_gravityTargetPos = Vector2.zero;

    [SerializeField] protected int attackPoint = 2;

    //Awake function
    protected virtual void Awake()
    {
        //Run initialize function
        Initialize();
    }

    /// <summary>
    /// Pooled bullets are re-enabled rather than recreated, so per-shot state from the last use
    /// must be cleared here.
    /// </summary>
    protected virtual void OnEnable()
    {
        //Remake basic value
        m_rigidbody2D.gravityScale = m_initialGravityScale;
        isOnGravity = false;
        isRebounded = false;
        isDead = false;
    }

	//Update funciton
	protected virtual void Update()
    {
        //Bullet is gravity state
        if (isOnGravity)
        {
            OnGravityState();
        }
	}

    protected virtual void OnDisable()
    {

    }

    //OnTriggerEnter2D function when bullet contact with other collider
    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        //Is bullet inside the camera view
        if (other.CompareTag("MainCamera"))
        {
            isInScreen = true;
        }

        //Is bullet contect with shield
        if (other.CompareTag("Shield") && other.gameObject.layer != 0xF)
        {
            //Mark bullet state is rebounded
            isRebounded = true;

            //Rebound bullet
            ReboundBullet();
        }

    }

    /// <summary>
    /// Stay rather than Enter so a bullet already overlapping the player hurts again once the
    /// player's buffer ends.
    /// </summary>
    protected virtual void OnTriggerStay2D(Collider2D other)
    {
        //Bullet is on hit player and now not in buffer mode
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            //Bullte is not rebounded and not in gravity mode
            if (!isRebounded && !isOnGravity)
            {
                // A rebounded or pulled bullet no longer hurts the player, but it still disappears
                // if disappearAfterHitPlayer is set.
                ApplyDamageToPlayer(attackPoint);
            }
            

            //Is bullet disappear after hit player
            if(disappearAfterHitPlayer)
            {
                // Reset deactivates the object, so no further trigger callbacks run for this
                // bullet until it is enabled again.
                Reset();
            }
        }
    }

    /// <summary>
    /// Leaving the camera trigger returns the bullet to the pool, so a bullet must start inside the
    /// view or it is never recycled by this path.
    /// </summary>
    protected virtual void OnTriggerExit2D(Collider2D other)
    {
        //Bullet is out of target view
        if (other.CompareTag("MainCamera"))
        {
            isInScreen = false;

            //Reset value
            Reset();
        }
    }

    protected virtual void Initialize()
    {
        // Read before any gravity state can change it; Awake runs before OnEnable restores it.
        m_initialGravityScale = m_rigidbody2D.gravityScale;
        isFaceRight = false;
        m_life = lifePoint;
        //Find the player controller
        m_playerMainController = PlayDataCenter.instance.player;
        //Register bullet in list to fast search
        PlayDataCenter.instance.enemybulletDictionary.Add(transform.GetInstanceID(), this);
        // Keyed by the transform's instance ID; Add throws on a duplicate key, so Initialize must
        // run only once per instance.
        PlayDataCenter.instance.enemybulletList.Add(this);

    }

    //Apply damage to player
    protected virtual void ApplyDamageToPlayer(int damage)
    {
        //Mark player state is now on hurt
        m_playerMainController.isOnHurt = true;

        //Mark player state is now on buffer
        m_playerMainController.isOnBuffer = true;

        //Apply damage to player
        m_playerMainController.ApplyDamage(damage);
    }

    //Play bullet hit effect
    protected virtual void PlayHitEffect()
    {
        EffectManager.instance.PlayEffect(EffectType.Hit, transform.position);
    }

    //Rebound action
    protected virtual void ReboundBullet()
    {
        AudioManager.instance.PlaySound(SoundType.CANO_SoundwaveFieldRebound);
        //Rebount bullet to other way
        float xSpeed = Mathf.Abs(m_rigidbody2D.velocity.x);
        // Sends the bullet back against its firing direction at double horizontal speed with an
        // upward push, e.g. velocity (-120, 0) becomes (240, 200) for a left-facing shot.
        if (isFaceRight)
        {
            m_rigidbody2D.velocity = new Vector2(-xSpeed * 2, 200);
            transform.localScale = new Vector2(-1, 1);
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(xSpeed * 2, 200);
            transform.localScale = new Vector2(1, 1);
        }
    }

    //Destroy the bullet
    protected virtual void DestroyBullet()
    {
        gameObject.SetActive(false);
    }

    //Reset the bullet status
    public virtual void Reset()
    {
        m_life = lifePoint;
        m_rigidbody2D.velocity = Vector2.zero;
        isDead = false;

        //Judeg enemy bullet parant is exsit
        if (transform.parent != null)
        {
            //Set localposition back to zero 
            transform.localPosition = Vector2.zero;
        }
        else
        {
            //Set position back to zero 
            transform.position = Vector2.zero;
        }

        //Disable enemy bullet game object
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the sign of speed is taken from faceRight; the caller's sign is ignored, e.g. (false,
    /// 50) gives x velocity -50. Vertical velocity is kept.
    /// </summary>
    public virtual void SetBullet(bool faceRight, float speed)
    {
        isFaceRight = faceRight;
        if (faceRight)
        {
            speed = Mathf.Abs(speed); 
            transform.localScale = new Vector2(1, 1);
        }
        else
        {
            speed = -Mathf.Abs(speed);
            transform.localScale = new Vector2(-1, 1);
        }
        //Set the velocity and turn for the bullet
        m_rigidbody2D.velocity = new Vector2(speed, m_rigidbody2D.velocity.y);
    }

    public virtual void SetBullet(bool faceRight, float xSpeed, float ySpeed)
    {
        isFaceRight = faceRight;
        if (faceRight)
        {
            xSpeed = Mathf.Abs(xSpeed);
            transform.localScale = new Vector2(1, 1);
        }
        else
        {
            xSpeed = -Mathf.Abs(xSpeed);
            transform.localScale = new Vector2(-1, 1);
        }
        //Set the velocity and turn for the bullet
        m_rigidbody2D.velocity = new Vector2(xSpeed, ySpeed);
    }

    //Set the speed of the bullet
    public virtual void SetBullet(float xSpeed, float ySpeed)
    {
        //Set the velocity for the bullet
        m_rigidbody2D.velocity = new Vector2(xSpeed, ySpeed);
    }

    /// <summary>
    /// weaponType is not used here; subclasses may override to react to it.
    /// </summary>
    public virtual void ApplyDamage(int damage, WeaponType weaponType)
    {
        //If bullet is unbreakable do not apply damage 
        if (lifePoint == 0)
            return;

        //Minus damage 
        m_life -= damage;

        //Decrease life point to zero
        if (m_life <= 0)
        {
            // isDead is set before Reset, and Reset clears it again, so it is true only during
            // this call.
            EffectManager.instance.PlayEffect(EffectType.DestroyStandSmall, transform.position);
            isDead = true;
            Reset();
        }
    }

    //Start gravity state
    public virtual void StartGravityState(Vector2 target, float range)
    {
        // range is not used here; the pull lasts until EndGravityState or OnEnable.
        m_gravityTargetPos = target;
        m_rigidbody2D.gravityScale = 0;
        isOnGravity = true;
    }

    protected virtual void OnGravityState()
    {
        Vector2 dir = (m_gravityTargetPos - new Vector2(transform.position.x, transform.position.y)).normalized;
        // Fixed speed of 140 toward the target, recomputed each frame; at the target the direction
        // is zero, so the bullet stops.
        m_rigidbody2D.velocity = new Vector2(dir.x * 140, dir.y * 140);
    }

    public virtual void EndGravityState()
    {
        m_rigidbody2D.gravityScale = m_initialGravityScale;
        isOnGravity = false;
    }
}

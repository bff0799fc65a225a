/*
 * Fires a gravity-affected acid blob on a 45-degree upward arc and resolves each contact in
 * OnTriggerEnter2D. A shield flips it back, water slows it and splashes once, and enemy bullets
 * take damage. The first enemy hit triggers an explosion, while ground contact stops the blob and
 * picks a landing animation from three line probes. SetBullet resets the per-shot flags before
 * each launch, and Initialize caches the collider radius that OnDisable restores after an
 * explosion has enlarged it.
 */
using UnityEngine;

public class BulletAcid : Bullet
{
    #region 引用
    [SerializeField]
    CircleCollider2D m_circleCollider2D;
    [SerializeField]
    Animator m_animator;

    [Header("Additional Reference")]
    [SerializeField]
    Transform m_topPosL;
    [SerializeField]
    Transform m_topPosR;
    [SerializeField]
    Transform m_bottomPosL;
    [SerializeField]
    Transform m_bottomPosR;
    [SerializeField]
    Transform m_frontPosTop;
    [SerializeField]
    Transform m_frontPosDown;
    #endregion

    #region 判断变量
    /// <summary>
    /// Set on entering a Water-tagged trigger and cleared on leaving it; an enemy hit while it is
    /// set deals half damage and skips the explosion.
    /// </summary>
    bool m_isInWater;
    /// <summary>
    /// Allows one splash effect per shot, whether it plays on entering or on leaving water.
    /// </summary>
    bool m_isOnceSplash = true;
    /// <summary>
    /// Only the first enemy contact of a shot explodes; later contacts, such as enemies touching
    /// the enlarged explosion collider, take half damage.
    /// </summary>
    bool m_isOnceExplosion = true;
    /// <summary>
    /// Set by a shield bounce so the returning shot passes through enemies; striking an enemy
    /// bullet clears it again.
    /// </summary>
    bool m_isRebound;
    #endregion

    #region 代码初始化值
    float m_initialColliderRadius;
    #endregion

    #region 攻击参数
    [Header("Basic Attribute")]
    [SerializeField]
    float speed = 100;
    #endregion

    #region AnimatorParameter
    readonly int m_animatorParameterID_Bottom = Animator.StringToHash("Bottom");
    readonly int m_animatorParameterID_Front = Animator.StringToHash("Front");
    readonly int m_animatorParameterID_Top = Animator.StringToHash("Top");
    readonly int m_animatorParameterID_Explosion = Animator.StringToHash("Explosion");
    #endregion

    #region UnityCallBacks
    private void OnDisable()
    {
        // Undoes the 16-unit explosion radius so the pooled shot starts its next flight at its
        // original size.
        m_circleCollider2D.radius = m_initialColliderRadius;
        transform.localPosition = Vector2.zero;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Shield"))
        {
            m_isRebound = true;
            // Sends the shot back against its current horizontal direction at launch speed; with
            // speed 100, a shot moving right at (100, 40) leaves at (-100, 100) with its sprite
            // mirrored.
            if (m_rigidbody2D.velocity.x > 0.0f)
            {
                transform.localScale = new Vector2(-1.0f, 1.0f);
                m_rigidbody2D.velocity = new Vector2(-speed, speed);
            }

            else
            {
                transform.localScale = new Vector2(1.0f, 1.0f);
                m_rigidbody2D.velocity = new Vector2(speed, speed);
            }
            // Returning here keeps a shield contact from also being handled as water, enemy or
            // ground in the same call.
            return;
        }
        if (other.CompareTag("Water"))
        {
            m_isInWater = true;
            // Applied on every water entry, so (100, 100) becomes (80, 80).
            m_rigidbody2D.velocity *= 0.8f;
            if (m_isOnceSplash)
            {
                // Casts a 32-unit vertical segment through the shot against only the WaterTop
                // layer, so the splash sits on the surface line at the shot's x.
                var rayCastPos1 = new Vector2(transform.position.x, transform.position.y + 16.0f);
                var rayCastPos2 = new Vector2(transform.position.x, transform.position.y - 16.0f);
                var hit = Physics2D.Linecast(rayCastPos1, rayCastPos2, 1 << Layer.WaterTop);
                var hitPos = new Vector2(transform.position.x, hit.point.y);
                EffectManager.instance.PlayEffect(EffectType.WaterSplash, hitPos);
                m_isOnceSplash = false;
            }
        }
        // Enemy bullets are damaged without stopping the shot, and the method returns before the
        // enemy and ground checks.
        if (other.gameObject.layer == Layer.EnemyBullet)
        {
            var enemybulletId = other.transform.GetInstanceID();
            PlayDataCenter.instance.ApplyDamageToEnemybullet(enemybulletId, damage, WeaponType.Acid);
            m_isRebound = false;
            return;
        }
        if (other.gameObject.layer == Layer.Enemy)
        {
            if (m_isRebound) return;
            var enemyId = other.transform.GetInstanceID();
            if (m_isOnceExplosion)
            {
                m_isOnceExplosion = false;
                // Gravity is switched off so the exploding shot stays where it hit.
                m_rigidbody2D.gravityScale = 0.0f;
                if (m_isInWater)
                {
                    // Inside water there is no explosion: half damage, then straight back to the
                    // pool.
                    PlayDataCenter.instance.ApplyDamageToEnemy(enemyId, damage / 2, WeaponType.Acid);
                    PutBullet();
                }
                else
                {
                    PlayDataCenter.instance.ApplyDamageToEnemy(enemyId, damage, WeaponType.Acid);
                    m_animator.SetTrigger(m_animatorParameterID_Explosion);
                    // Enlarges the trigger so the explosion reaches nearby enemies, which then
                    // fall into the half-damage branch below.
                    m_circleCollider2D.radius = 16.0f;
                }
            }
            else
            {
                PlayDataCenter.instance.ApplyDamageToEnemy(enemyId, damage / 2, WeaponType.Acid);
            }
            m_rigidbody2D.velocity = Vector2.zero;
        }
        else if (other.gameObject.layer == Layer.Ground)
        {
            AudioManager.instance.PlaySound(SoundType.CANO_AcidBulletHit);
            m_rigidbody2D.velocity = Vector2.zero;
            m_rigidbody2D.gravityScale = 0.0f;
            // Each Linecast tests one edge of the shot against the Ground layer; RaycastHit2D
            // converts to true when a collider was hit.
            bool topIsHit = Physics2D.Linecast(m_topPosL.position, m_topPosR.position, 1 << Layer.Ground);
            bool frontIsHit = Physics2D.Linecast(m_frontPosTop.position, m_frontPosDown.position, 1 << Layer.Ground);
            bool bottomIsHit = Physics2D.Linecast(m_bottomPosL.position, m_bottomPosR.position, 1 << Layer.Ground);
            // Floor contact wins, then a wall in front, then a ceiling; if no probe touches
            // ground, the floor animation is used anyway.
            if (bottomIsHit)
                m_animator.SetTrigger(m_animatorParameterID_Bottom);
            else if (frontIsHit)
                m_animator.SetTrigger(m_animatorParameterID_Front);
            else if (topIsHit)
                m_animator.SetTrigger(m_animatorParameterID_Top);
            else
                m_animator.SetTrigger(m_animatorParameterID_Bottom);
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Water"))
        {
            m_isInWater = false;
            // Covers a shot that leaves water without an entry splash, placing the effect at the
            // water object's y.
            if (m_isOnceSplash)
            {
                Vector2 hitPos = new Vector2(transform.position.x, other.transform.position.y);
                EffectManager.instance.PlayEffect(EffectType.WaterSplash, hitPos);
                m_isOnceSplash = false;
            }
        }
        else if (other.CompareTag("MainCamera"))
        {
            // Leaving the camera's trigger area ends the shot and pools it.
            m_rigidbody2D.velocity = Vector2.zero;
            PutBullet();
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// xSpeed and ySpeed are unused; the launch is (±|speed|, speed), for example (100, 100) facing
    /// right or (-100, 100) facing left.
    /// </summary>
    public override void SetBullet(bool faceright, float xSpeed, float ySpeed)
    {
        m_isRebound = false;
        m_isInWater = false;
        m_isOnceSplash = true;
        m_isOnceExplosion = true;
        // Restores gravity that an enemy hit set to zero during the previous use of this pooled
        // object.
        m_rigidbody2D.gravityScale = 1.0f;
        if (faceright)
        {
            m_rigidbody2D.velocity = new Vector2(Mathf.Abs(speed), speed);
            transform.localScale = new Vector2(1.0f, 1.0f);
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(-Mathf.Abs(speed), speed);
            transform.localScale = new Vector2(-1.0f, 1.0f);
        }
    }
    public override void PutBullet()
    {
        // Passes false where the charged acid shot passes true.
        m_weaponDataCenter.PutBullet(this, WeaponType.Acid, false);
    }
    protected override void Initialize()
    {
        base.Initialize();
        m_initialColliderRadius = m_circleCollider2D.radius;
        damage = m_weaponDataCenter.acidAttribute.unchargeDamage;
        // Starts inactive so the object waits in the pool until fired.
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Ends the shot by returning it to the pool; nothing in this class calls it.
    /// </summary>
    void _EndExplosion()
    {
        PutBullet();
    }
    #endregion
}

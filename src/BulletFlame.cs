/*
 * Fires a flame horizontally at 70% of m_speed; Update lowers its gravity scale each frame, so its
 * path bends upward over time. Until the flame is put out, its triggers damage enemies, blocks and
 * most enemy bullets, and set the Ema-tagged target on fire. Water, rain and boss acid bullets put
 * it out, after which every contact is ignored. Initialize records the rigidbody's starting
 * gravity scale so SetBullet can restore it on each reuse.
 */
using UnityEngine;

public class BulletFlame : Bullet
{
    [SerializeField]
    Animator m_animator;
    [SerializeField]
    ParticleSystem m_particleFireDust;
    /// <summary>
    /// Starting gravity scale, captured in Initialize before Update alters it.
    /// </summary>
    float m_gravityScale;
    /// <summary>
    /// Once set, OnTriggerEnter2D ignores every contact; SetBullet clears it.
    /// </summary>
    bool m_isOut;
    readonly int m_animatorParameterID_Out = Animator.StringToHash("Out");
    #region 攻击参数
    [Header("Additional Attribute")]
    [SerializeField]
    float m_speed = 50;
    #endregion

    #region UnityCallBacks
    private void Update()
    {
        // Falls by 1.1 per second while above -2; a scale starting at 1 passes -2 after about 2.7
        // seconds (3 / 1.1) and then stops, overshooting by at most one frame's step.
        if (m_rigidbody2D.gravityScale > -2.0f)
            m_rigidbody2D.gravityScale -= 1.1f * GameDataCenter.deltaTime;
    }
    private void OnDisable()
    {
        transform.localPosition = Vector2.zero;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!m_isOut)
        {

            if (other.gameObject.layer == Layer.Enemy)
            {
                var enemyId = other.transform.GetInstanceID();
                PlayDataCenter.instance.ApplyDamageToEnemy(enemyId, damage, WeaponType.Flame);
            }
            // Water and Rain return early, skipping the block, enemy bullet and Ema checks, though
            // the enemy check above has already run.
            if (other.CompareTag("Water"))
            {
                m_animator.SetTrigger(m_animatorParameterID_Out);
                EffectManager.instance.PlayEffect(EffectType.DestroyBubble, (Vector2)transform.position);
                m_isOut = true;
                return;
            }
            else if (other.CompareTag("Rain"))
            {
                m_animator.SetTrigger(m_animatorParameterID_Out);
                m_isOut = true;
                return;
            }
            else if (other.CompareTag("Block"))
            {
                var blockId = other.transform.GetInstanceID();
                PlayDataCenter.instance.ApplyDamageToBlock(blockId, damage);
                EffectManager.instance.PlayEffect(EffectType.Hit, (Vector2)transform.position);
            }
            if (other.gameObject.layer == Layer.EnemyBullet)
            {
                var enemybulletId = other.transform.GetInstanceID();
                var enemybullet = PlayDataCenter.instance.enemybulletDictionary[enemybulletId];
                // Boss acid bullets put the flame out instead of taking damage.
                if (enemybullet is BossBulletAcid || enemybullet is BossBulletAcidSplash)
                {
                    m_animator.SetTrigger(m_animatorParameterID_Out);
                    m_isOut = true;
                    return;
                }
                enemybullet.ApplyDamage(damage, WeaponType.Flame);
            }
            if (other.CompareTag("Ema"))
            {
                PlayDataCenter.instance.ema.SetOnFire();
            }
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("MainCamera"))
        {
            m_rigidbody2D.velocity = Vector2.zero;
            PutBullet();
        }
    }
    #endregion

    #region Methods
    public override void SetBullet(bool faceright, float xSpeed, float ySpeed)
    { 
        // 0.7 times 50 gives 35 units per second horizontally, with no initial vertical speed.
        var multiple = 0.7f;
        m_isOut = false;
        m_rigidbody2D.gravityScale = m_gravityScale;
        if (faceright)
        {
            m_rigidbody2D.velocity = new Vector2(m_speed * multiple, 0);
            transform.localScale = new Vector2(1.0f, 1.0f);
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(-m_speed * multiple, 0.0f);
            transform.localScale = new Vector2(-1.0f, 1.0f);
        }
    }
    public override void PutBullet()
    {
        // Stops the fire dust particles before the object is pooled.
        m_particleFireDust.Stop();
        m_weaponDataCenter.PutBullet(this, WeaponType.Flame, false);
    }
    void _BurnOut()
    {
        PutBullet();
    }
    protected override void Initialize()
    {
        base.Initialize();
        m_gravityScale = m_rigidbody2D.gravityScale;
        damage = m_weaponDataCenter.flameAttribute.unchargeDamage;
        gameObject.SetActive(false);
    }
    #endregion
}

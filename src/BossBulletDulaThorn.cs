/*
 * Drives a falling thorn that damages the player only while airborne and becomes solid ground once
 * it lands. Update polls a line cast under the thorn. On the first hit it switches the layer, body
 * and collider and plays landing effects. OnEnable puts all of these back to their falling values
 * for reuse, and Reset breaks the thorn with an effect and deactivates it.
 */
using UnityEngine;

public class BossBulletDulaThorn : EnemyBullet
{
    [Header("Additional Reference Objects")]
    [SerializeField]
    private Transform m_topPosLeft;
    [SerializeField]
    private Transform m_topPosRight;
    [SerializeField]
    private Transform m_bottomPosLeft;
    [SerializeField]
    private Transform m_bottomPosRight;
    [SerializeField]
    private Transform m_bottomPosCenter;

    /// <summary>
    /// Latch so the landing switch runs only once per activation.
    /// </summary>
    private bool m_isOnGround;

    #region Property
    private bool isPlayerAbove
    {
        get
        {
            return Physics2D.Linecast(
                new Vector2(m_topPosLeft.position.x, m_topPosLeft.position.y),
                new Vector2(m_topPosRight.position.x, m_topPosRight.position.y),
                1 << Layer.Player);
        }
    }
    private bool isOnGroundByPhysics2D
    {
        get
        {
            return Physics2D.Linecast(
                new Vector2(m_bottomPosLeft.position.x, m_bottomPosLeft.position.y),
                new Vector2(m_bottomPosRight.position.x, m_bottomPosRight.position.y),
                1 << Layer.Ground);
        }
    }
    #endregion
    protected override void Update()
    {
        if (m_isOnGround)
        {
            return;
        }
        if (isOnGroundByPhysics2D)
        {
            m_isOnGround = true;
            // Moving to the Ground layer also ends OnTriggerStay2D damage, which requires the
            // EnemyBullet layer. The collider then becomes a non-trigger kinematic body that other
            // objects collide with rather than overlap.
            gameObject.layer = Layer.Ground;
            m_rigidbody2D.isKinematic = true;
            m_collider2D.isTrigger = false;
            EffectManager.instance.PlayEffect(EffectType.LandingDust, m_bottomPosCenter.position);
            AudioManager.instance.PlaySound(SoundType.BOSS_DulaThornHitGround);
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        m_isOnGround = false;
        m_collider2D.isTrigger = true;
        m_rigidbody2D.isKinematic = false;
        gameObject.layer = Layer.EnemyBullet;
    }
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        
    }
    protected override void OnTriggerStay2D(Collider2D other)
    {
        // The layer check limits damage to the falling phase.
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer && gameObject.layer == Layer.EnemyBullet)
        {      
            ApplyDamageToPlayer(attackPoint);           
        }
    }
    protected override void OnTriggerExit2D(Collider2D other)
    {

    }
    public override void Reset()
    {
        m_rigidbody2D.isKinematic = false;
        m_rigidbody2D.velocity = Vector2.zero;

        // The break effect appears up to 32 units above the current position. The position is read
        // before the thorn is moved to the origin.
        float offsetY = UnityEngine.Random.Range(0.0f, 32.0f);
        EffectManager.instance.PlayEffect(EffectType.DulaThornBroken, new Vector2(transform.position.x, transform.position.y + offsetY));

        transform.position = Vector2.zero;
        gameObject.SetActive(false);
    }
}

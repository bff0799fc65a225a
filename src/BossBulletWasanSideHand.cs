/*
 * A boss hand that trails bubble effects and strikes other enemy bullets while moving sideways,
 * and hurts the player on contact. isOverSide is set from outside and copied into the Straight
 * animator bool every frame. Initialize replaces the base version, setting gravity, facing, life
 * and the player reference itself and adding the object to the enemy-bullet dictionary by instance
 * ID.
 */
using UnityEngine;

public class BossBulletWasanSideHand : EnemyBullet
{
    [SerializeField]
    private Animator m_animator;

    private float m_spawnBubbleTimer;

    // Animator Parameters
    private readonly int m_animatorParameterID_Straight = Animator.StringToHash("Straight");
    
    // Extra
    [HideInInspector]
    public bool isOverSide;
    
    private float m_spawnBubbleRate = 0.2f;

    // Event
    protected override void Update()
    {
        if (m_rigidbody2D.velocity.x != 0.0f)
        {
            // The timer only advances while x velocity is nonzero and keeps its value when motion
            // stops, so a bubble spawns on the frame after it passes 0.2 s.
            if (m_spawnBubbleTimer < m_spawnBubbleRate)
            {
                m_spawnBubbleTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_spawnBubbleTimer = 0.0f;
                EffectManager.instance.PlayEffect(EffectType.Bubble, transform.position);
            }
        }

        m_animator.SetBool(m_animatorParameterID_Straight, isOverSide);
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == Layer.EnemyBullet)
        {
            if (m_rigidbody2D.velocity.x != 0.0f)
            {
                var id = other.transform.GetInstanceID();
                // Deals 3 Stand-type damage through PlayDataCenter, keyed by the other bullet's
                // transform instance ID; a hand with zero x velocity deals none.
                PlayDataCenter.instance.ApplyDamageToEnemybullet(id, 3, WeaponType.Stand);
            }
        }
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
        }
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        m_animator.SetBool(m_animatorParameterID_Straight, false);
        isOverSide = false;
    }

    protected override void Initialize()
    {
        m_initialGravityScale = m_rigidbody2D.gravityScale;
        isFaceRight = false;
        m_life = lifePoint;
        m_playerMainController = PlayDataCenter.instance.player;
        PlayDataCenter.instance.enemybulletDictionary.Add(transform.GetInstanceID(), this);
    }
}

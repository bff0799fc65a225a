/*
 * Boss soundwave field that follows an assigned transform each frame and damages the player while
 * they overlap it; BrokenField shuts off its collider, and re-enabling the object turns the
 * collider back on.
 */
using UnityEngine;

public class BossBulletSoundwaveField : EnemyBullet
{
    [SerializeField]
    private Animator m_animator;

    public Transform targetTrans;

    private readonly int m_animatorParameterID_Broken = Animator.StringToHash("Broken");

    protected override void OnEnable()
    {
        m_collider2D.enabled = true;
    }

    protected override void OnDisable()
    {
        transform.position = Vector2.zero;
    }

    protected override void Update()
    {
        if(targetTrans != null)
        {
            transform.position = targetTrans.position;
        }
    }

    /// <summary>
    /// Left empty so entering the field deals no separate hit; damage comes only from the stay
    /// callback, skipped while the player is on buffer.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D other)
    {
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        // 接触伤害
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
        }
    }

    public override void Reset()
    {
        m_rigidbody2D.velocity = Vector2.zero;
        transform.position = Vector2.zero;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivates rather than destroys, keeping the object for reuse.
    /// </summary>
    protected override void DestroyBullet()
    {
        gameObject.SetActive(false);
    }

    public void BrokenField()
    {
        m_animator.SetTrigger(m_animatorParameterID_Broken);
        m_collider2D.enabled = false;
    }
}

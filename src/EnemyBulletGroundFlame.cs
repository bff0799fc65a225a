/*
 * A ground flame that burns the player on contact until Acid damage puts it out: that spawns smoke
 * 8 units above it, stops further damage and plays the Out animation. Other weapon types do
 * nothing, and ReboundBullet has an empty body, so a rebound changes nothing.
 */
using UnityEngine;

public class EnemyBulletGroundFlame : EnemyBullet
{
    [SerializeField]
    private Animator m_animator;

    private bool m_isExtinguishing;

    // Event
    protected override void OnEnable()
    {
        m_isExtinguishing = false;
    }

    // 不使用是否為暫存中，因為這個子彈在火炮熄滅時，將會進行消散物件
    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (m_isExtinguishing)
        {
            return;
        }

        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
        }
    }
    
    // 覆寫基底方法
    protected override void ReboundBullet()
    {
        // Nothing
    }

    public override void ApplyDamage(int damage, WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.Acid:
                EffectManager.instance.PlayEffect(EffectType.Smoke, new Vector2(transform.position.x, transform.position.y + 8.0f));
                m_isExtinguishing = true;
                m_animator.SetTrigger("Out");
                break;
        }
    }
}

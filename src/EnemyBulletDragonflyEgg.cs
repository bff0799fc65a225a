/*
 * An egg with m_lifeCount hit points that only Acid damage reduces. While it has life left,
 * touching ground or water plays splash effects and sets the public isBroken flag, and touching
 * the player does the same besides hurting the player unless buffered. Reset zeroes motion and
 * gravity, restores the life count and hides the egg; SetRigidbodyGravityScale lets outside code
 * turn gravity back on.
 */
using UnityEngine;

public class EnemyBulletDragonflyEgg : EnemyBullet
{
    [Header("Extra Attributes")]
    public bool isBroken;
    /// <summary>
    /// 蛋的剩餘次數
    /// </summary>
    private int m_lifeCount;
    
    [Header("Extra Reference Objects")]
    public Transform[] spawnBabyDragonflyPosList = new Transform[5];
    
    // Event
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (m_lifeCount > 0)
        {
            if (other.gameObject.layer == Layer.Ground)
            {
                EffectManager.instance.PlayEffect(EffectType.LandingSplash, transform.position);
                isBroken = true;
            }
            else if (other.gameObject.layer == Layer.Water)
            {
                EffectManager.instance.PlayEffect(EffectType.LandingSplash, transform.position);
                EffectManager.instance.PlayEffect(EffectType.WaterSplash, transform.position);
                isBroken = true;
            }
        }
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (!m_playerMainController.isOnBuffer)
            {
                ApplyDamageToPlayer(attackPoint);
            }

            if (m_lifeCount > 0)
            {
                isBroken = true;
            }
        }
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {

    }

    // Method
    public override void ApplyDamage(int damage, WeaponType weaponType)
    {
        switch(weaponType)
        {
            case WeaponType.Acid:
                m_lifeCount -= damage;
                // Clamped at zero so overkill still bursts the egg; life 3 takes 2 to reach 1,
                // then 2 more gives -1, clamped to 0, so it plays the effect and resets.
                m_lifeCount = (m_lifeCount < 0) ? 0 : m_lifeCount;
                // 已死
                if (m_lifeCount == 0)
                {
                    EffectManager.instance.PlayEffect(EffectType.DestroyStandHuge, transform.position);
                    Reset();
                }
                break;
        }
    }

    protected override void Initialize()
    {
        // Set before base.Initialize runs, from the same lifePoint that Reset restores.
        m_lifeCount = lifePoint;
        base.Initialize();
    }
    
    public override void Reset()
    {
        m_rigidbody2D.velocity = Vector2.zero;
        transform.position = Vector2.zero;
        isBroken = false;
        // 外部使用，重置重力設為0
        m_rigidbody2D.gravityScale = 0.0f;
        m_lifeCount = lifePoint;
        gameObject.SetActive(false);
    }

    public void SetRigidbodyGravityScale(float scaleValue)
    {
        m_rigidbody2D.gravityScale = scaleValue;
    }
}

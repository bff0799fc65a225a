/*
 * A light attack that damages what it overlaps only during a window its animation opens and
 * closes. SetBullet opens the window and faces the sprite, and the animation events _DisableAttack
 * and _PutBullet close the window and return the bullet to the pool. Hits never end it early.
 */
using UnityEngine;

public class BulletLight : Bullet {

    bool m_isCanAttack;

    void OnDisable () {
        transform.localPosition = Vector2.zero;
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (m_isCanAttack) {
            if (other.gameObject.layer == Layer.EnemyBullet) {
                int instanceID = other.transform.GetInstanceID ();
                PlayDataCenter.instance.ApplyDamageToEnemybullet (instanceID, damage, WeaponType.Light);
            }
            if (other.gameObject.layer == Layer.Enemy) {
                int instanceID = other.transform.GetInstanceID ();
                // 如果敌人没有在不可见范围内
                if (PlayDataCenter.instance.enemyDictionary[instanceID].isInScreen) {
                    PlayDataCenter.instance.ApplyDamageToEnemy (instanceID, damage, WeaponType.Light);
                }
            }
        }
    }

    public override void SetBullet (bool faceright, float xSpeed, float ySpeed) {
        // Re-armed on every shot because _DisableAttack leaves the flag off.
        m_isCanAttack = true;
        if (faceright) {
            transform.localScale = new Vector2 (1f, 1f);
        } else {
            transform.localScale = new Vector2 (-1f, 1f);
        }
    }

    public override void PutBullet () {
        m_weaponDataCenter.PutBullet (this, WeaponType.Light, false);
    }

    // Animation Event Callback
    public void _PutBullet () {
        PutBullet ();
    }

    protected override void Initialize () {
        base.Initialize ();
        damage = m_weaponDataCenter.lightAttribute.unchargeDamage;
        gameObject.SetActive (false);
    }

    void _DisableAttack () { // Animation Event Callback
        m_isCanAttack = false;
    }
}

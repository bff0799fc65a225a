/*
 * A spike fired by the charged ice attack that breaks on blocks, shields and enemies, and vanishes
 * once it falls well below the camera. It ends by deactivating its own GameObject rather than by a
 * pool call, and OnDisable clears its state for the next use.
 */
using UnityEngine;

public class BulletIceSpike : Bullet {

    bool m_isInWater;
    bool m_isCameraExist;
    Transform m_cameraTrans;
    
    void Update () {
        if (m_isCameraExist) {
            // 自动消失
            if (transform.position.y < m_cameraTrans.position.y - 120) {
                m_rigidbody2D.velocity = Vector2.zero;
                gameObject.SetActive (false);
            }
        }
    }

    void OnDisable () {
        m_isInWater = false;
        m_isCameraExist = false;
        // Returning to the local origin puts the spike back at its parent's position.
        transform.localPosition = Vector2.zero;
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.CompareTag ("Water")) {
            m_isInWater = true;
        } else if (other.CompareTag ("Block")) { // 对 Block 央视伤害 + 碎了
            int instanceID = other.transform.GetInstanceID ();
            PlayDataCenter.instance.ApplyDamageToBlock (instanceID, damage);
            EffectManager.instance.PlayEffect (EffectType.DestroyIce, transform.position);
            gameObject.SetActive (false);
        } else if (other.CompareTag ("Shield")) {
            m_rigidbody2D.velocity = Vector2.zero;
            EffectManager.instance.PlayEffect (EffectType.DestroyIce, transform.position);
            gameObject.SetActive (false);
        } else if (other.gameObject.layer == Layer.Enemy) {
            int instanceID = other.transform.GetInstanceID ();
            PlayDataCenter.instance.ApplyDamageToEnemy (instanceID, damage, WeaponType.Ice);
            EffectManager.instance.PlayEffect (EffectType.DestroyIce, transform.position);
            gameObject.SetActive (false);
        }
    }

    protected override void Initialize () {
        base.Initialize ();
        damage = m_weaponDataCenter.iceAttribute.chargedDamage;
    }

    public override void SetBullet (bool faceright, float xSpeed, float ySpeed) {
        m_cameraTrans = PlayDataCenter.instance.camera.transform;
        // The auto-vanish check in Update runs only when a camera transform was found here.
        m_isCameraExist = m_cameraTrans != null ? true : false;
    }

    public override void PutBullet () {
    }
}

/*
 * An ice shot that flies straight, drifts upward in water, and breaks on blocks, ground,
 * unshielded enemies and shielded enemy bullets. SetBullet sets its direction and restarts its
 * timers. Update leaves trail effects at a fixed interval and, in water, overrides the velocity
 * with a slower horizontal speed and a growing rise. A shielded enemy knocks the shot away and
 * sets isInRebound, which makes OnTriggerEnter2D ignore every later contact until PutBullet clears
 * the flag.
 */
using UnityEngine;

public class BulletIce : Bullet {

    [SerializeField] Animator m_animator;

    // Spawn Forsty 控制的数值
    [SerializeField] [Header ("Additional Attribute")] bool m_isSpawnForsty;
    /// <summary>
    /// Seconds between trail effects when m_isSpawnForsty is on.
    /// </summary>
    [SerializeField] float m_frostyRate = 0.2f;
    bool m_isFaceRight;
    bool m_isInWater; // 在水中需要一个 y 上的力
    float m_frostyTimer;
    [SerializeField] float m_speed = 280;
    /// <summary>
    /// Upward speed in water; SetBullet starts it at 20.
    /// </summary>
    float m_risingSpeed;
    readonly int m_animatorParameterID_Water = Animator.StringToHash ("Water");

    void Update () {
        if (m_isSpawnForsty) {
            SpawnIceEffect ();
        }
        if (m_isInWater) {
            if (m_risingSpeed < 100) {
                // Grows by a fraction of itself each frame: at 20 with a 1/60 s frame it adds 20 ×
                // 1/60 × 1.75 ≈ 0.58. Because the check comes before the add, it can finish
                // slightly above 100.
                m_risingSpeed += m_risingSpeed * GameDataCenter.deltaTime * 1.75f;
            }
            if (m_isFaceRight) {
                // In water the horizontal speed drops to three quarters, so 280 becomes 210.
                m_rigidbody2D.velocity = new Vector2 (m_speed * 0.75f, m_risingSpeed);
            } else {
                m_rigidbody2D.velocity = new Vector2 (-m_speed * 0.75f, m_risingSpeed);
            }
        }
    }

    void OnDisable () {
        // isInWater is cleared here and isInRebound in PutBullet, so a reused shot starts out of
        // water and able to hit.
        m_isInWater = false;
        transform.localPosition = Vector2.zero;
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (isInRebound) return;

        // There is no return after water, so the same contact still goes through the checks below.
        if (other.CompareTag ("Water")) { // 进水速度变慢，且会往上飘动
            m_isInWater = true;
            m_animator.SetTrigger (m_animatorParameterID_Water);
        }
        if (other.CompareTag ("Block")) { // 对 Block 央视伤害 + 碎了
            int instanceID = other.transform.GetInstanceID ();
            PlayDataCenter.instance.ApplyDamageToBlock (instanceID, damage);
            EffectManager.instance.PlayEffect (EffectType.DestroyIce, transform.position);
            PutBullet ();
        } else if (other.gameObject.layer == Layer.Ground) {
            AudioManager.instance.PlaySound (SoundType.FX_IceBroken);
            EffectManager.instance.PlayEffect (EffectType.DestroyIce, transform.position);
            m_rigidbody2D.velocity = Vector2.zero;
            PutBullet ();
        } else if (other.gameObject.layer == Layer.Enemy) {
            // 有护盾 -- 会被弹开
            int instanceID = other.transform.GetInstanceID ();
            // Damage is applied even when the shield then knocks the shot away.
            PlayDataCenter.instance.ApplyDamageToEnemy (instanceID, damage, WeaponType.Ice);
            if (other.CompareTag ("Shield")) {
                EffectManager.instance.PlayEffect (EffectType.HitHard, transform.position);
                AudioManager.instance.PlaySound (SoundType.CANO_HitHard);
                isInRebound = true;
                if (m_rigidbody2D.velocity.x > 0) {
                    // The rebound reverses the horizontal direction and adds an equal upward
                    // speed: a shot moving right at 280 leaves at (-280, 280).
                    m_rigidbody2D.velocity = new Vector2 (-m_speed, m_speed);
                } else
                    m_rigidbody2D.velocity = new Vector2 (m_speed, m_speed);
                return;
            }
            // 没有护盾--固定
            m_rigidbody2D.velocity = Vector2.zero;
            PutBullet ();
        } else if (other.gameObject.layer == Layer.EnemyBullet) {
            int instanceID = other.transform.GetInstanceID ();
            PlayDataCenter.instance.ApplyDamageToEnemybullet (instanceID, damage, WeaponType.Ice);
            if (other.CompareTag ("Shield")) {
                AudioManager.instance.PlaySound (SoundType.FX_IceBroken);
                EffectManager.instance.PlayEffect (EffectType.DestroyIce, transform.position);
                m_rigidbody2D.velocity = Vector2.zero;
                PutBullet ();
            }
        }
    }

    void OnTriggerExit2D (Collider2D other) {
        // Leaving the camera's trigger area returns the shot to the pool.
        if (other.CompareTag ("MainCamera")) {
            m_rigidbody2D.velocity = Vector2.zero;
            PutBullet ();
        }
    }

    public override void SetBullet (bool faceright, float xSpeed, float ySpeed) {
        m_frostyTimer = GameDataCenter.time;
        m_risingSpeed = 20;
        float ySpeed1 = 0;
        if (faceright) {
            m_isFaceRight = true;
            m_rigidbody2D.velocity = new Vector2 (m_speed, ySpeed1);
            transform.localScale = new Vector2 (1f, 1f);
        } else {
            m_isFaceRight = false;
            m_rigidbody2D.velocity = new Vector2 (-m_speed, ySpeed1);
            transform.localScale = new Vector2 (-1f, 1f);
        }
    }

    public override void PutBullet () {
        m_weaponDataCenter.PutBullet (this, WeaponType.Ice, false);
        isInRebound = false;
    }

    void SpawnIceEffect () { // 在移动过程中释放寒气
        // With a rate of 0.2 this fires at most once per 0.2 s of game time, and it shows bubbles
        // instead of frost while in water.
        if (GameDataCenter.time > (m_frostyTimer + m_frostyRate)) {
            m_frostyTimer = GameDataCenter.time;
            if (!m_isInWater)
                EffectManager.instance.PlayEffect (EffectType.IceForsty, transform.position);
            else
                EffectManager.instance.PlayEffect (EffectType.DisappearBubble, transform.position);
        }
    }

    protected override void Initialize () {
        base.Initialize ();
        // Uses the uncharged ice damage; the bullet stays inactive until it is fired.
        damage = m_weaponDataCenter.iceAttribute.unchargeDamage;
        gameObject.SetActive (false);
    }
}

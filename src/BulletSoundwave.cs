/*
 * A soundwave that travels horizontally, turns back off walls a limited number of times and is
 * knocked away by shields. SetBullet resets the damage copy, the rebound flag and the bounce
 * count, then launches the wave. OnTriggerEnter2D damages enemies and enemy bullets, reverses the
 * wave on ground or blocks while bounces remain, and flips it up and backwards on a shield. Once
 * rebounded it ignores enemies, enemy bullets and walls, and it returns to the pool on an enemy
 * hit or when it leaves the camera.
 */
using UnityEngine;

public class BulletSoundwave : Bullet {

    [SerializeField] Animator m_animator;
    bool m_isFaceRight;
    bool m_isRebound;
    /// <summary>
    /// Starts at damage and rises by one on each wall bounce.
    /// </summary>
    int m_curDamage;
    /// <summary>
    /// Bounces left in this flight; SetBullet refills it from bounceTimes.
    /// </summary>
    int m_bounceTimesCount;
    [SerializeField] [Header ("Additional Attribute")] float speed = 100;
    [SerializeField] int bounceTimes = 1;
    readonly int m_animatorParameterID_Bounce = Animator.StringToHash ("Bounce");

    void OnDisable () {
        transform.localPosition = Vector2.zero;
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.CompareTag ("Shield")) {
            // The magnitude is saved first because the sign of speed is flipped below.
            float speedABS = Mathf.Abs (speed);
            m_isRebound = true;
            if (m_isFaceRight) {
                speed = -Mathf.Abs (speed);
                transform.localScale = new Vector2 (-1f, 1f);
                // With speed 100 facing right the wave leaves at (-100, 100), up and back at equal
                // speeds.
                m_rigidbody2D.velocity = new Vector2 (-speedABS, speedABS);
            } else {
                speed = Mathf.Abs (speed);
                transform.localScale = new Vector2 (1f, 1f);
                m_rigidbody2D.velocity = new Vector2 (speedABS, speedABS);
            }
        } else if (other.gameObject.layer == Layer.Enemy) {
            // A rebounded wave passes through enemies.
            if (m_isRebound) return;
            int instanceID = other.transform.GetInstanceID ();
            PlayDataCenter.instance.ApplyDamageToEnemy (instanceID, damage, WeaponType.Soundwave);
            // Hitting an enemy ends the wave.
            PutBullet ();
        } else if (other.gameObject.layer == Layer.EnemyBullet) {
            if (m_isRebound) return;
            int instanceID = other.transform.GetInstanceID ();
            PlayDataCenter.instance.ApplyDamageToEnemybullet (instanceID, damage, WeaponType.Soundwave);
            if (other.CompareTag ("Shield")) {
                m_isRebound = true;
                float speedABS = Mathf.Abs (speed);
                if (m_isFaceRight) {
                    speed = -Mathf.Abs (speed);
                    transform.localScale = new Vector2 (-1f, 1f);
                    m_rigidbody2D.velocity = new Vector2 (-speedABS, speedABS);
                } else {
                    speed = Mathf.Abs (speed);
                    transform.localScale = new Vector2 (1f, 1f);
                    m_rigidbody2D.velocity = new Vector2 (speedABS, speedABS);
                }
            }
        } else if (other.gameObject.layer == Layer.Ground || other.CompareTag ("Block")) {
            if (m_isRebound) return;
            // With bounceTimes 1 the first wall reverses the wave, and the next wall has no
            // effect, so the wave passes through it.
            if (m_bounceTimesCount > 0) {
                m_curDamage++;
                m_animator.SetTrigger (m_animatorParameterID_Bounce);
                if (m_isFaceRight) {
                    speed = -Mathf.Abs (speed);
                    transform.localScale = new Vector2 (-1f, 1f);
                    // A bounce keeps only horizontal motion, at (±speed, 0).
                    m_rigidbody2D.velocity = new Vector2 (speed, 0);
                    // m_isFaceRight is updated here so that the next bounce or shield hit flips
                    // the wave the right way.
                    m_isFaceRight = false;
                } else {
                    speed = Mathf.Abs (speed);
                    transform.localScale = new Vector2 (1f, 1f);
                    m_rigidbody2D.velocity = new Vector2 (speed, 0);
                    m_isFaceRight = true;
                }
                m_bounceTimesCount--;
            }
        }
    }

    void OnTriggerExit2D (Collider2D other) {
        if (other.CompareTag ("MainCamera")) {
            // Leaving the camera's trigger area stops the wave and returns it to the pool.
            m_rigidbody2D.velocity = Vector2.zero;
            PutBullet ();
        }
    }

    public override void SetBullet (bool faceright, float xSpeed, float ySpeed) {
        // Per-shot reset, so a pooled wave starts with full bounces and no rebound.
        m_curDamage = damage;
        m_isRebound = false;
        m_bounceTimesCount = bounceTimes;
        if (faceright) {
            m_isFaceRight = true;
            speed = Mathf.Abs (speed);
            transform.localScale = new Vector2 (1f, 1f);
        } else {
            m_isFaceRight = false;
            speed = -Mathf.Abs (speed);
            transform.localScale = new Vector2 (-1f, 1f);
        }
        m_rigidbody2D.velocity = new Vector2 (speed, 0);
    }

    public override void PutBullet () {
        m_weaponDataCenter.PutBullet (this, WeaponType.Soundwave, false);
    }

    protected override void Initialize () {
        base.Initialize ();
        damage = m_weaponDataCenter.soundwaveAttribute.unchargeDamage;
        gameObject.SetActive (false);
    }
}

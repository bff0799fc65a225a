/*
 * Fires a flame that floats upward and, once high enough above the camera, turns into a
 * screen-wide rain that lasts a set time. SetBullet caches the camera, shrinks the collider and
 * launches the flame. Update watches its height and then switches to rain mode, where the flame
 * stays pinned to the camera with a camera-sized collider until rainTime runs out and it returns
 * itself to the pool. OnTriggerEnter2D applies flame damage to whatever the collider touches in
 * either mode, and water or rain put the flame out only before the rain starts.
 */
using UnityEngine;

public class BulletFlameCharged : Bullet {

    [SerializeField] BoxCollider2D m_boxCollider2D;
    [SerializeField] Animator m_animator;
    [SerializeField] ParticleSystem m_particleFireDust;

    // 讓火焰能在上方冒出火焰
    bool m_isRaining;
    /// <summary>
    /// Seconds spent in rain mode; SetBullet resets it to zero for each shot.
    /// </summary>
    float m_rainTimer;
    /// <summary>
    /// Set by SetBullet, so SetBullet has to run before Update on every activation.
    /// </summary>
    Transform m_cameraTrans;

    [Header ("Additional Attribute")]
    public float speed = 50;

    public float rainTime = 1;

    Vector2 m_rainCameraColliderSize = new Vector2 (320f, 192f);

    Vector2 m_seedCameraColliderSize = new Vector2 (16f, 16f);
    readonly int m_animatorParameterID_Rain = Animator.StringToHash ("Rain");
    readonly int m_animatorParameterID_Out = Animator.StringToHash ("Out");

    void Update () {
        if (!m_isRaining) {
            // 当有一定的高度才为相机生成下雨的 Collider 和 开启下雨
            if (transform.position.y > m_cameraTrans.position.y + 180f) {
                m_boxCollider2D.size = m_rainCameraColliderSize;
                m_particleFireDust.Stop ();
                m_isRaining = true;
                AudioManager.instance.PlaySound (SoundType.CANO_FlameRainShort);
            }
        } else {
            // 下雨模式 -- 
            if (m_isRaining) {
                // Each rain frame cancels gravity and snaps the flame to the camera, so the
                // enlarged collider keeps covering the screen as the camera moves.
                m_rigidbody2D.gravityScale = 0;
                transform.position = new Vector2 (m_cameraTrans.position.x, m_cameraTrans.position.y);
                m_animator.SetBool (m_animatorParameterID_Rain, true);
                if (m_rainTimer < rainTime) {
                    m_rainTimer += GameDataCenter.deltaTime;
                } else {
                    // With rainTime 1, this branch runs after about one second of accumulated
                    // delta time; it turns the rain animation off and pools the bullet.
                    transform.position = Vector2.zero;
                    m_animator.SetBool (m_animatorParameterID_Rain, false);
                    PutBullet ();
                }
            }
        }
    }

    void OnDisable () {
        transform.localPosition = Vector2.zero;
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (!m_isRaining) {
            // Checked only before raining, so water and rain cannot put out a rain that has
            // already started.
            if (other.CompareTag ("Water") || other.CompareTag ("Rain")) {
                EffectManager.instance.PlayEffect (EffectType.DestroyBubble, transform.position);
                m_animator.SetTrigger (m_animatorParameterID_Out);
                return;
            }
        }
        if (other.gameObject.layer == Layer.Enemy) {
            int instanceID = other.transform.GetInstanceID ();
            // Enemies standing in water take no flame damage.
            if (!PlayDataCenter.instance.enemyDictionary[instanceID].isInWater)
                PlayDataCenter.instance.ApplyDamageToEnemy (instanceID, damage, WeaponType.Flame);
        }
        if (other.gameObject.layer == Layer.EnemyBullet) {
            int instanceID = other.transform.GetInstanceID ();
            EnemyBullet target = PlayDataCenter.instance.enemybulletDictionary[instanceID];
            // Acid boss bullets end the flame by playing Out instead of taking damage, and this
            // happens even during the rain.
            if (target is BossBulletAcid || target is BossBulletAcidSplash) {
                m_animator.SetTrigger (m_animatorParameterID_Out);
                return;
            } else target.ApplyDamage (damage, WeaponType.Flame);
        }
        if (other.CompareTag ("Block")) {
            int instanceID = other.transform.GetInstanceID ();
            PlayDataCenter.instance.ApplyDamageToBlock (instanceID, damage);
        }
    }

    public override void SetBullet (bool faceright, float xSpeed, float ySpeed) {
        m_cameraTrans = PlayDataCenter.instance.camera.transform;
        m_particleFireDust.Play ();
        m_boxCollider2D.size = m_seedCameraColliderSize;

        // A negative gravity scale makes the flame drift upward, which is how it reaches the rain
        // height.
        m_rigidbody2D.gravityScale = -0.2f;
        m_rainTimer = 0;
        m_isRaining = false;
        if (faceright) {
            // With speed 50 the launch velocity is (50, 25) facing right or (-50, 25) facing left,
            // and the x scale mirrors the sprite to match.
            m_rigidbody2D.velocity = new Vector2 (Mathf.Abs (speed), speed * 0.5f);
            transform.localScale = new Vector2 (1f, 1f);
        } else {
            m_rigidbody2D.velocity = new Vector2 (-Mathf.Abs (speed), speed * 0.5f);
            transform.localScale = new Vector2 (-1f, 1f);
        }
    }

    public override void PutBullet () {
        m_particleFireDust.Stop ();
        // Passes true as the last argument, as the other charged bullets do, while the uncharged
        // ones pass false.
        m_weaponDataCenter.PutBullet (this, WeaponType.Flame, true);
    }

    void _BurnOut () { // 此方法 仅由动画调用
        PutBullet ();
    }

    protected override void Initialize () {
        base.Initialize ();
        // Damage is read once, at initialization, from the charged flame attribute, and the bullet
        // waits inactive until it is fired.
        damage = m_weaponDataCenter.flameAttribute.chargedDamage;
        gameObject.SetActive (false);
    }
}

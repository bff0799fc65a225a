/*
 * Runs an ice spike that hangs with zero gravity for one second after being enabled, then falls
 * with gravity 1 and a downward launch. It trails frost particles and shatters when a short
 * horizontal line across its position meets the default layer. Player, shield, camera and weapon
 * handling mirror BossBulletIce, except that weapons other than flame and light have no effect.
 * Initialize must run before Update, because the ground test reads the cached _transform.
 */
using UnityEngine;

public class BossBulletIceDropSpike : EnemyBullet
{
    //Component
    private Transform _transform;
    private float m_delayTimer;
    private float m_frostyTimer;
    private bool m_isOnceBehaviour;
    [SerializeField] private float m_frostyRate = 0.2f;

    private bool isHitGround
    {
        get
        {
            // An 8-unit segment from x - 4 to x + 4 at the spike's height, against the default
            // layer only.
            return Physics2D.Linecast(new Vector2(_transform.position.x - 4, _transform.position.y),
                new Vector2(_transform.position.x + 4, _transform.position.y),
                1 << LayerDataCenter.defaultLayerIndex);
        }
    }

    //Unity Function
    protected override void Update()
    {
        // During the delay Update returns early, so no frost effect, ground test or fall happens.
        if (m_delayTimer < 1.0f)
        {
            m_delayTimer += GameDataCenter.deltaTime;
            return;
        }
        if (m_isOnceBehaviour)
        {
            // The latch starts the fall once per activation; OnEnable rearms it and zeroes gravity
            // again.
            m_isOnceBehaviour = false;
            m_rigidbody2D.gravityScale = 1.0f;
            // Calls the two-value SetBullet with (0, -100), a straight downward launch.
            SetBullet(0, -100f);
        }

        //Ice粒子特效
        if (GameDataCenter.time > m_frostyTimer + m_frostyRate)
        {
            // Example: enabled at time 10, the delay ends after 11, already past 10.2, so the
            // first puff comes on the first falling frame, 16 units above the spike.
            EffectManager.instance.PlayEffect(EffectType.IceForsty, new Vector2(_transform.position.x, _transform.position.y + 16));
            m_frostyTimer = GameDataCenter.time;
        }
        if (isHitGround)
        {
            // Effects only; Reset is what clears the spike.
            DestroyBullet();
            Reset();
        }
    }

    protected override void OnEnable()
    {
        m_frostyTimer = GameDataCenter.time;
        m_delayTimer = 0.0f;
        m_isOnceBehaviour = true;
        m_rigidbody2D.gravityScale = 0;
    }

    protected override void OnDisable()
    {
        // The pooled object goes back to the origin when disabled.
        transform.position = Vector2.zero;
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("MainCamera"))
        {
            this.isInScreen = true;
        }
        if (other.CompareTag("Shield"))
        {
            ReboundBullet();
        }
        if (other.CompareTag("Player"))
        {
            // The spike breaks on any player contact; only damage is skipped while the player has
            // buffer.
            DestroyBullet();
            if (!m_playerMainController.isOnBuffer)
            {
                ApplyDamageToPlayer(attackPoint);
            }
            Reset();
            gameObject.SetActive(false);
        }
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {//超出屏幕的时候，判定为对于子弹无效。
        if (other.CompareTag("MainCamera"))
        {
            isInScreen = false;
            Reset();
            gameObject.SetActive(false);
        }
    }

    public override void ApplyDamage(int damage, WeaponType weaponType)
    {
        if (weaponType == WeaponType.Flame)
        {
            EffectManager.instance.PlayEffect(EffectType.Smoke, new Vector2(transform.position.x, transform.position.y));
            Reset();
            gameObject.SetActive(false);
        }
        else if (weaponType == WeaponType.Light)//雪天使是寒冰杖，与寒冰冰锥有相同属性。
        {
            DestroyBullet();
            Reset();
        }
        else if (weaponType == WeaponType.Ice || weaponType == WeaponType.Thunder)
        {
            // Returns without effect; any weapon type not named above is ignored too, since there
            // is no else branch.
            return;
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        _transform = transform;
    }

    protected override void DestroyBullet()
    {
        EffectManager.instance.PlayEffect(EffectType.DestroyIce, transform.position);
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }
}

/*
 * Controls a boss ice shot that emits frost particles at a fixed interval. It breaks when a short
 * line in front of it meets the default layer, when it hits the player, or when certain weapons
 * strike it. Breaking plays an effect and sound through DestroyBullet and then calls Reset. Player
 * contact, flame and leaving the camera view also deactivate it. Ice and thunder weapons do
 * nothing, and other weapons lower a counter that Reset refills.
 */
using UnityEngine;

public class BossBulletIce : EnemyBullet
{
    //Base Component
    private float m_frostyTimer;
    private int m_destroyTimesCount;
    [SerializeField] private int m_destroyTimes = 2;
    [SerializeField] private float m_frostyRate = 0.2f;
    //Additional Reference Component
    [SerializeField][Header("Additional Reference")] private Transform m_frontPos;

    private bool isHitFront
    {
        get
        {
            // A 4-unit upward segment from m_frontPos, tested against the default layer only.
            return Physics2D.Linecast(new Vector2(m_frontPos.position.x, m_frontPos.position.y),
                new Vector2(m_frontPos.position.x, m_frontPos.position.y + 4),
                1 << LayerDataCenter.defaultLayerIndex);
        }
    }

    //Unity Function
    protected override void Update()
    {
        //Ice粒子特效
        if (GameDataCenter.time > m_frostyTimer + m_frostyRate)
        {
            // Example: with rate 0.2 and the timer at 10.0, the next puff comes on the first frame
            // after 10.2, and the timer moves to that frame's time.
            EffectManager.instance.PlayEffect(EffectType.IceForsty, transform.position);
            m_frostyTimer = GameDataCenter.time;
        }
        if (isHitFront)
        {
            // DestroyBullet here only plays effects, so Reset is what clears the shot.
            DestroyBullet();
            Reset();
        }
    }

    protected override void OnEnable()
    {
        m_frostyTimer = GameDataCenter.time;
    }

    protected override void OnDisable()
    {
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
            // Breaks on any player contact; only the damage is skipped while the player has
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
        // Flame removes the shot with smoke instead of the break effect.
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
            return;//寒冰弹可以抵消闪电弹
        }
        else
        {
            // Every other weapon lowers the counter by the damage value.
            this.m_destroyTimesCount -= damage;
        }
    }

    public override void Reset()
    {
        base.Reset();
        // Refilled after base.Reset, to 2 by default.
        m_destroyTimesCount = m_destroyTimes;
    }

    protected override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// Plays effects only and does not deactivate, so callers follow it with Reset or
    /// SetActive(false).
    /// </summary>
    protected override void DestroyBullet()
    {
        EffectManager.instance.PlayEffect(EffectType.DestroyIce, transform.position);
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }
}

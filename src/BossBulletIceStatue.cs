/*
 * Runs an ice statue bullet with a life count. It breaks when life runs out, when an upward line
 * in front meets the default layer, on player contact, or on a shield not on the reflect layer.
 * Flame melts it through an animation instead, and _ResetByMelt returns it to its starting state.
 * While melting it ignores contact. Other weapons chip life one point per hit and move the
 * animator through damage stages.
 */
using UnityEngine;

public class BossBulletIceStatue : EnemyBullet
{
    //Addittional Reference Component
    [SerializeField][Header("Extra")] private Transform m_frontPos;
    [SerializeField] private Animator m_animator;

    private bool m_isMelt;
    private readonly int m_animatorParameterID_melt = Animator.StringToHash("melt");
    private readonly int m_animatorParameterID_stage = Animator.StringToHash("stage");

    private bool isHitFront
    {
        get
        {
            // A 24-unit upward segment from m_frontPos, against the default layer only.
            return Physics2D.Linecast(new Vector2(m_frontPos.position.x, m_frontPos.position.y),
                new Vector2(m_frontPos.position.x, m_frontPos.position.y + 24),
                1 << LayerDataCenter.defaultLayerIndex);
        }
    }

    //Unity Function
    protected override void Update()
    {
        // Life is checked before the wall test; either leads to the same break and Reset.
        if (m_life <= 0)
        {
            DestroyBullet();
            Reset();
        }
        else if (isHitFront)
        {
            DestroyBullet();
            Reset();
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        // A melting statue neither hurts nor breaks on contact.
        if (!m_isMelt)
        {
            if (other.CompareTag("Player"))
            {
                if (!m_playerMainController.isOnBuffer)
                {
                    ApplyDamageToPlayer(attackPoint);
                }
                // Breaks on any player contact, even when damage is skipped for buffer.
                DestroyBullet();
                Reset();
            }
            else if (other.CompareTag("Shield"))
            {
                // A shield on the reflect layer leaves the statue intact; any other shield breaks
                // it.
                if (other.gameObject.layer != LayerDataCenter.reflectIndex)
                {
                    DestroyBullet();
                    Reset();
                }
            }
        }
    }

    /// <summary>
    /// Empty, so contact damage comes only from the entry event.
    /// </summary>
    protected override void OnTriggerStay2D(Collider2D other)
    {
    }

    public override void ApplyDamage(int damage, WeaponType weaponType)
    {
        switch (weaponType)
        {
            //火天使的火焰枪
            case WeaponType.Flame:
                EffectManager.instance.PlayEffect(EffectType.Smoke, new Vector2(transform.position.x, transform.position.y + 32));
                EffectManager.instance.PlayEffect(EffectType.Smoke, new Vector2(transform.position.x + 4, transform.position.y + 38));
                EffectManager.instance.PlayEffect(EffectType.Smoke, new Vector2(transform.position.x - 6, transform.position.y + 46));
                // Sets the melt flag and trigger without touching life.
                m_isMelt = true;
                m_animator.SetTrigger(m_animatorParameterID_melt);
                break;
            //雪天使的雪雀
            case WeaponType.Light:
                DestroyBullet();
                Reset();
                break;
            default:
                AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                // Each hit removes one point whatever the damage value. Example with lifePoint 5:
                // hits leave 4 and 3 (stage 1), then 2 and 1 (stage 2), then 0, which Update
                // breaks on the next frame. If lifePoint is 3 or less, the first hit goes straight
                // to stage 2.
                m_life -= 1;
                if (m_life < 3)
                {
                    m_animator.SetInteger(m_animatorParameterID_stage, 2);
                }
                else if (m_life < lifePoint)
                {
                    m_animator.SetInteger(m_animatorParameterID_stage, 1);
                }
                break;
        }
    }

    public override void Reset()
    {
        m_life = lifePoint;
        // Rebind returns the animator to its default state, clearing stage and melt changes before
        // base.Reset runs.
        m_animator.Rebind();
        m_isMelt = false;
        base.Reset();
    }

    protected override void Initialize()
    {
        base.Initialize();
        m_life = lifePoint;
    }

    protected override void DestroyBullet()
    {
        // The effect sits 24 units above the pivot, the same height the front test reaches.
        EffectManager.instance.PlayEffect(EffectType.IceBroken, new Vector2(transform.position.x, transform.position.y + 24));
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }

    public void _ResetByMelt()
    {
        this.Reset();
    }
}

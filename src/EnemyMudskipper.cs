/*
 * Makes a jumping enemy that leaps straight up at m_jumpSpeed when the target is detected. It
 * splashes on take-off and once on landing. Jumps are rate-limited by m_jumpDelayTimer, which
 * re-arms m_isOnceJump two seconds after a jump. The vSpeed animator float follows the vertical
 * velocity every frame.
 */
using UnityEngine;

public class EnemyMudskipper : Enemy
{
    [SerializeField]
    [Header("Extra Attribute")]
    private float m_jumpSpeed = 500f;

    private readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");
    private readonly int m_animatorParameterID_VerticalSpeed = Animator.StringToHash("vSpeed");

    private bool m_isOnceJump;
    private bool m_isOnceLanding;

    private float m_jumpDelayTimer;

    protected override void OnNoneState()
    {
        m_animator.SetFloat(m_animatorParameterID_VerticalSpeed, m_rigidbody2D.velocity.y);

        if (isTargetDetect)
        {
            m_animator.SetBool(m_animatorParameterID_Jump, true);
            // m_isOnceJump lets the jump fire once per arming, and m_isOnceLanding arms the
            // landing splash.
            if (m_isOnceJump)
            {
                m_isOnceJump = false;
                m_isOnceLanding = true;
                LookToTarget();
                m_rigidbody2D.velocity = new Vector2(0, m_jumpSpeed);
                EffectManager.instance.PlayEffect(EffectType.MagmaSplash,centerPosition);
                AudioManager.instance.PlaySound(SoundType.FX_Jump);
            }
        }

        // Landing is detected as vertical velocity exactly 0, which also holds while resting, so
        // the Jump bool is cleared whenever idle. The splash plays only after a jump has armed it.
        if (m_rigidbody2D.velocity.y == 0)
        {
            if (m_isOnceLanding)
            {
                m_isOnceLanding = false;
                EffectManager.instance.PlayEffect(EffectType.MagmaSplash, centerPosition);
            }
            m_animator.SetBool(m_animatorParameterID_Jump, false);
        }

        // Counts up only while the jump is spent. Once 2 seconds pass, or whenever a jump is
        // already available, the timer resets and the jump is re-armed. Timing starts at take-off,
        // not at landing.
        if (!m_isOnceJump && m_jumpDelayTimer < 2f)
        {
            m_jumpDelayTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_jumpDelayTimer = 0;
            m_isOnceJump = true;
        }
    }

    public override void Reset()
    {
        base.Reset();

        m_isOnceJump = true;
        m_isOnceLanding = false;
    }

    public override void Spawn()
    {
        base.Spawn();
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyMudskipper;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyMudskipper = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    /// <summary>
    /// Acid doubles damage, Flame and Storm deal none, Light deals 1, and other types pass it
    /// through.
    /// </summary>
    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        int _damage = 0;
        _damage += damage;

        switch (weaponType)
        {
            case WeaponType.Ice:
                break;
            case WeaponType.Acid:
                _damage = damage * 2;
                break;
            case WeaponType.Flame:
                _damage = 0;
                break;
            case WeaponType.Storm:
                _damage = 0;
                break;
            case WeaponType.Thunder:
                break;
            case WeaponType.Earth:
                break;
            case WeaponType.Soundwave:
                break;
            case WeaponType.Light:
                _damage = 1;
                break;
        }

        return _damage;
    }
}

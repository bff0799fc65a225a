/*
 * Moves a homing enemy that steers toward the target while within horizontal detection range.
 * After each hit that lands, it turns invisible for m_visibleTime. While invisible it sits on the
 * Trigger layer and ignores all damage. When the timer expires, it returns to the Enemy layer and
 * can be hit again. The Visible animator bool mirrors m_isVisible.
 */
using UnityEngine;

public class EnemyMoth : Enemy
{
    [SerializeField]
    [Header("Extra")]
    private float m_moveSpeed = 100f;

    private readonly int m_animatorParameterID_Visible = Animator.StringToHash("Visible");

    private Vector2 m_forwardVec;
    private Vector2 m_trackingVec;
    private Vector2 m_currentVec;

    private float m_visibleTimer;

    [SerializeField]
    private float m_visibleTime = 3f;

    private bool m_isVisible = true;

    protected override void OnNoneState()
    {
        if (!m_isVisible)
        {
            if (m_visibleTimer < m_visibleTime)
            {
                m_visibleTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_visibleTimer = 0;
                m_isVisible = true;
                gameObject.layer = Layer.Enemy;
                m_animator.SetBool(m_animatorParameterID_Visible, m_isVisible);
            }
        }

        if (distanceWithTargetByHorizontal < m_detectionRange)
        {
            // Steering blends the current direction with half the direction to the target.
            // Example: moving right (1, 0) with the target straight up (0, 1) gives (1, 0.5),
            // normalised to about (0.89, 0.45), so speed 100 yields a velocity of about (89, 45).
            // From rest the current direction is the zero vector, so the moth heads straight at
            // the target.
            m_currentVec = m_rigidbody2D.velocity.normalized;
            m_trackingVec = (targetPosition - centerPosition).normalized;
            m_forwardVec = (m_currentVec + 0.5f * m_trackingVec).normalized;

            m_rigidbody2D.velocity = m_forwardVec * m_moveSpeed;
            LookToTarget();
        }
    }

    /// <summary>
    /// Damage applies only while the moth is visible. The same hit starts the invisibility window,
    /// so further hits within m_visibleTime are ignored.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        if (m_isVisible)
        {
            gameObject.layer = Layer.Trigger;
            m_isVisible = false;
            m_visibleTimer = 0;
            m_animator.SetBool(m_animatorParameterID_Visible, false);
            base.ApplyDamage(damage, weapon);
        }
    }

    public override void Reset()
    {
        base.Reset();

        m_rigidbody2D.velocity = Vector2.zero;
        m_isVisible = true;
        m_visibleTimer = 0;
        m_animator.SetBool(m_animatorParameterID_Visible, true);
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyMoth;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyMoth = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    /// <summary>
    /// Acid doubles damage, Flame reduces it to 1, and other types pass it through.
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
                _damage = 1;
                break;
            case WeaponType.Storm:
                break;
            case WeaponType.Thunder:
                break;
            case WeaponType.Earth:
                break;
            case WeaponType.Soundwave:
                break;
            case WeaponType.Light:
                break;
        }

        return _damage;
    }
}

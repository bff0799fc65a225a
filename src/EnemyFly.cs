/*
 * Flying enemy that does not steer until the target first comes within horizontal detection range.
 * At that point it plays a one-time effect and sound, then each frame bends its velocity toward
 * the target at a fixed speed. Reset rearms the one-time trigger and turns steering off.
 */
using UnityEngine;

public sealed class EnemyFly : Enemy
{
    #region Fields
    [SerializeField]
    [Header("Extra")]
    private float m_moveSpeed = 50f;
    private bool m_isMove;
    private Vector2 m_forwardVec;
    private Vector2 m_trackingVec;
    private Vector2 m_currentVec;
    private bool m_isOnceBehaviour;
    #endregion

    #region MonoBehaviour Void Function
    protected override void OnNoneState()
    {
        if (m_isOnceBehaviour)
        {
            if (distanceWithTargetByHorizontal < m_detectionRange)
            {
                m_isMove = true;
                m_isOnceBehaviour = false;

                EffectManager.instance.PlayEffect(EffectType.Deciduous, bottomPosition);

                AudioManager.instance.PlaySound(SoundType.ENEMY_Bedlam);
            }
        }

        // Steering stops within 32 units of the player, so the last velocity set is left unchanged
        // there.
        if (m_isMove && distanceWithPlayer > 32f)
        {
            m_currentVec = m_rigidbody2D.velocity.normalized;
            m_trackingVec = (targetPosition - centerPosition).normalized;
            // The new heading blends the current direction with a fifth of the target direction.
            // For a current (1,0) and target (0,1) this gives (1,0.2), normalised to about
            // (0.98,0.20), or about (49,9.8) at speed 50. From rest the zero velocity normalises
            // to zero, so the first step points straight at the target.
            m_forwardVec = (m_currentVec + 0.2f * m_trackingVec).normalized;
            m_rigidbody2D.velocity = m_forwardVec * m_moveSpeed;

            LookToTarget();
        }
    }
    #endregion

    #region Override User Define Void Function
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Reset()
    {
        base.Reset();

        m_isMove = false;
        m_isOnceBehaviour = true;
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyFly;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyFly = true;

        AchievementHandler.instance.SaveAchievementStats();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // Soundwave doubles the raw damage, Light forces 1, and every other type passes it
        // through.
        int calculatedDamage = 0;

        calculatedDamage += damage;

        switch (weaponType)
        {
            case WeaponType.Soundwave:
                calculatedDamage = damage * 2;
                break;

            case WeaponType.Light:
                calculatedDamage = 1;
                break;
        }

        return calculatedDamage;
    }
    #endregion
}

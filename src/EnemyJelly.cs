/*
 * An enemy that cannot be hurt while its animator is in the Stand state: that state sets the tag
 * to Shield and ApplyDamage ignores hits while the tag is present. Once on screen it loops between
 * a pause and a straight lunge toward its target.
 */
using UnityEngine;

public sealed class EnemyJelly : Enemy
{
    [Header("Extra")]
    [SerializeField] private float m_moveSpeed = 100.0f;
    [SerializeField] private float m_moveTime = 2.0f;
    /// <summary>
    /// Starts at 1.7, so the first pause lasts 1.3 seconds with the default move time of 2; later
    /// pauses last 3. Reset leaves it as it is.
    /// </summary>
    private float m_moveTimer = 1.7f;
    private int m_behaviourIndex = 0;
    private Vector2 m_targetVec;
    private AnimatorStateInfo m_animatorStateInfo;
    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    private readonly string m_animatiorStateInfoName_Stand = "Stand";
    private readonly string m_animatiorStateInfoName_Move = "Move";

    #region MonoBehaviour

    protected override void OnNoneState()
    {
        m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
        // In any other animator state the tag keeps its last value.
        if (m_animatorStateInfo.IsName(m_animatiorStateInfoName_Stand))
        {
            tag = "Shield";
        }
        else if (m_animatorStateInfo.IsName(m_animatiorStateInfoName_Move))
        {
            tag = "Untagged";
        }
        UpdateBehaviour();
    }

    #endregion

    #region CustomMethod

    private void UpdateBehaviour()
    {
        switch (m_behaviourIndex)
        {
            case 0:
                Behaviour0();
                break;
            case 1:
                Behaviour1();
                break;
            case 2:
                Behaviour2();
                break;
        }
    }

    private void Behaviour0()
    {
        if (isInScreen)
        {
            // Advances as soon as the enemy is on screen.
            m_behaviourIndex++;
            if (distanceWithTargetByRange < m_detectionRange)
            {
                
            }
        }
    }

    private void Behaviour1()
    {
        // The pause lasts m_moveTime plus one second.
        if (m_moveTimer < m_moveTime + 1.0f)
        {
            m_moveTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_moveTimer = 0.0f;
            m_animator.SetBool(m_animatorParameterID_Move, true);
            // The direction is fixed when the lunge starts; there is no steering during it.
            m_targetVec = (targetPosition - centerPosition).normalized;
            m_rigidbody2D.velocity = new Vector2(m_targetVec.x * m_moveSpeed, m_targetVec.y * m_moveSpeed);
            m_behaviourIndex++;
        }
    }

    private void Behaviour2()
    {
        // The lunge lasts m_moveTime, then the jelly stops and goes back to the pause step, not to
        // the screen check.
        if (m_moveTimer < m_moveTime)
        {
            m_moveTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_moveTimer = 0.0f;
            m_rigidbody2D.velocity = Vector2.zero;
            m_behaviourIndex = 1;
            m_animator.SetBool(m_animatorParameterID_Move, false);
        }
    }

    public override void Reset()
    {
        m_behaviourIndex = 0;
        // Shield is set before the base reset, so the enemy starts out immune.
        tag = "Shield";
        base.Reset();
    }

    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        if (CompareTag("Shield"))
        {
            return;
        }
        else
        {
            base.ApplyDamage(damage, weapon);
        }
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyJelly;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyJelly = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    #endregion

    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // Only Flame changes damage, doubling it; 4 becomes 8.
        int newDamage = 0;
        newDamage += damage;
        switch (weaponType)
        {
            case WeaponType.Ice:
                break;
            case WeaponType.Acid:
                break;
            case WeaponType.Flame:
                newDamage = damage * 2;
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
            default:
                break;
        }
        return newDamage;
    }
}

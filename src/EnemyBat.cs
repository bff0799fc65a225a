/*
 * Controls a bat that hangs idle until the target comes within detection range, then plays its
 * Show animation and chases the target in a straight line every frame. Spawn and SpawnInvisible
 * put it on the Default layer. It moves to the Enemy layer only when it shows itself, and
 * ApplyDamage ignores hits until then. Reset returns it to the idle, unshown state.
 */
using UnityEngine;

public class EnemyBat : Enemy
{
    [SerializeField]
    [Header("Bat Attribute")]
    private float m_moveSpeed = 48;

    private bool m_isMove = false;
    private Vector2 m_targetVec;
    private bool m_isOnceShow = true;
    private readonly int m_animatorParameterID_Show = Animator.StringToHash("Show");
    private readonly int m_animatorParameterID_Idle = Animator.StringToHash("Idle");

    /// <summary>
    /// 【 override OnNoneState 】
    /// </summary>
    protected override void OnNoneState()
    {
        if (m_isMove)
        {
            // Once the bat is moving, its velocity is recomputed every frame toward the target at
            // a fixed m_moveSpeed, so it keeps following.
            m_targetVec = (targetPosition - centerPosition).normalized;
            m_rigidbody2D.velocity = new Vector2(m_targetVec.x * m_moveSpeed, m_targetVec.y * m_moveSpeed);
        }
        else
        {
            // m_isOnceShow makes the reveal happen once per life, and Reset sets it again.
            if (distanceWithTargetByRange < m_detectionRange && m_isOnceShow)
            {
                this.gameObject.layer = Layer.Enemy;
                AudioManager.instance.PlaySound(SoundType.FX_104);
                // Clearing a pending Idle trigger keeps it from firing after Show.
                m_animator.ResetTrigger(m_animatorParameterID_Idle);
                m_animator.SetTrigger(m_animatorParameterID_Show);
                m_isMove = true;
                m_isOnceShow = false;
            }
        }
    }

    /// <summary>
    /// 【 override ApplyDamage 】
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        // 未處於出場狀態
        if (!m_isMove) return;
        // Hits before the reveal are dropped entirely.
        base.ApplyDamage(damage, weapon);
    }

    /// <summary>
    /// 【 override Reset 】 
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_isMove = false;
        m_isOnceShow = true;
        // Sets Idle after base.Reset, so the animator heads back to Idle for the next spawn.
        m_animator.SetTrigger(m_animatorParameterID_Idle);
    }

    /// <summary>
    /// 【 override Spawn 】
    /// </summary>
    public override void Spawn()
    {
        isInArea = CheckIsInCurrentArea();
        if (isInArea)
        {
            // 在畫面內
            if (isInScreen)
            {
                m_rigidbody2D.WakeUp();
                this.gameObject.layer = Layer.Default;
                isVisible = true;
                isEnable = true;
                isDead = false;
            }
        }
    }

    /// <summary>
    /// 【 override SpawnInvisible 】
    /// </summary>
    protected override void SpawnInvisible()
    {
        isInArea = CheckIsInCurrentArea();
        if (isInArea)
        {
            // Unlike Spawn, this enables the bat without making it visible and without requiring
            // it to be on screen.
            m_rigidbody2D.WakeUp();
            this.gameObject.layer = Layer.Default;
            isEnable = true;
            isDead = false;
        }
    }

    /// <summary>
    /// 初始化擊敗此敵人創建紀錄
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        // 創建紀錄: 初始化 擊敗此敵人
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyBat;
    }

    /// <summary>
    /// 檢查成就: 擊敗此敵人
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        // 創建紀錄: 紀錄擊敗過 此敵人
        AchievementHandler.instance.achievementStats.isDefeatEnemyBat = true;
        AchievementHandler.instance.SaveAchievementStats();

        // 檢查成就: 解鎖成就23 擊敗所有種類敵人
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
}

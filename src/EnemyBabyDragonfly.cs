/*
 * Controls a small flying enemy that is activated through SpawnByParent and dashes once toward the
 * player. Spawn only refreshes isInArea, so calling it never makes the enemy appear. SpawnByParent
 * activates it when it is on screen and arms a single dash. Reset replaces the base reset
 * entirely, returning the enemy to a hidden, disabled, dead state at the world origin. Neither
 * Destroy nor PowerDestroy adds to the kill count.
 */
using UnityEngine;

public class EnemyBabyDragonfly : Enemy
{
    [SerializeField]
    [Header("Extra Attribute")]
    private float m_moveSpeed = 100.0f;

    private bool isOnceBehaviour;

    /// <summary>
    /// 【 override OnNoneState 】
    /// </summary>
    protected override void OnNoneState()
    {
        // The dash velocity is set once, and the body then keeps it without steering.
        if (isOnceBehaviour)
        {
            isOnceBehaviour = false;

            LookToTarget();
            float randomValue = Random.Range(1.0f, 1.3f);
            Vector2 directionVec = (m_playerMainController.centerPosition - centerPosition).normalized;
            // Speed is m_moveSpeed times a random factor from 1.0 to 1.3. With 100, a roll of 1.2
            // and a direction of (0.6, -0.8), the velocity is (72, -96).
            m_rigidbody2D.velocity = new Vector2(directionVec.x * m_moveSpeed * randomValue, directionVec.y * m_moveSpeed * randomValue);
        }
    }

    /// <summary>
    /// 大風車打死 ( 繼承蜻蜓編號 97 行為 )
    /// </summary>
    public void PowerDestroy()
    {
        // Does the same as Destroy, except for the DieSoul effect.
        EffectManager.instance.PlayEffect(EffectType.DestroyStandSmall, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
        m_animator.StopPlayback();
        GetItemByRandomType();
        Reset();
    }

    /// <summary>
    /// 【 override Destroy 】
    /// </summary>
    protected override void Destroy()
    {
        EffectManager.instance.PlayEffect(EffectType.DestroyStandSmall, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieSoul, centerPosition);
        m_animator.StopPlayback();
        GetItemByRandomType();
        Reset();
    }

    public override void Reset()
    {
        StopCoroutine(HitEffectCoroutine());

        if (m_isOnBurn) EndBurnState();
        if (m_isOnPalsy) EndPalsyState();
        if (m_isOnFreeze) EndFreezeState();
        // Rebuilds all state here instead of calling base.Reset. Status effects end, life and tag
        // are restored, and the body is made dynamic with a trigger collider.
        CurrentState = OnNoneState;
        state = EnemyStateType.None;
        m_rigidbody2D.velocity = Vector2.zero;
        m_rigidbody2D.isKinematic = false;
        m_collider2D.isTrigger = true;
        isBuffer = isLocked = false;
        tag = m_initialTag;

        life = m_lifePoint;

        // SpawnByParent does not set a position, so the object stays at the origin until something
        // else places it.
        transform.position = Vector2.zero;

        m_palsyTimer = m_freezeTimer = m_burnTimer = 0.0f;
        m_actionTimeScale = m_stateTimeScale = 1.0f;

        gameObject.layer = Layer.Default;
        isVisible = false;
        isEnable = false;
        isDead = true;

        m_rigidbody2D.Sleep();
    }

    public override void Spawn()
    {
        isInArea = CheckIsInCurrentArea();
    }

    public void SpawnByParent()
    {
        isInArea = CheckIsInCurrentArea();
        // Activates only when the enemy is both in its area and on screen. Otherwise the call
        // leaves it dead and hidden.
        if (isInArea)
        {
            if (isInScreen)
            {
                m_rigidbody2D.WakeUp();
                gameObject.layer = Layer.Enemy;
                isVisible = true;
                isEnable = true;
                isDead = false;

                isOnceBehaviour = true;
            }
        }
    }

    /// <summary>
    /// 初始化擊敗此敵人創建紀錄
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        // 創建紀錄: 初始化 擊敗此敵人
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyBabyDragonfly;
    }

    /// <summary>
    /// 檢查成就: 擊敗此敵人
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        // 創建紀錄: 紀錄擊敗過 此敵人
        AchievementHandler.instance.achievementStats.isDefeatEnemyBabyDragonfly = true;
        AchievementHandler.instance.SaveAchievementStats();

        // 檢查成就: 解鎖成就23 擊敗所有種類敵人
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
}

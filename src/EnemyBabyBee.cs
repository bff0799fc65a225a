/*
 * Drives a small flying enemy that stays hidden inside a BarrierBlock egg until that block breaks.
 * Spawn leaves it enabled but invisible on the Default layer. Behaviour_0 waits for the broken egg
 * while on screen, then makes the bee visible and collidable and launches it. Behaviour_1 then
 * steers it toward the target every frame. The Update override resets the bee each time it leaves
 * the screen after having entered it, and respawns it only while the egg is still intact. Reset
 * turns the collider off and returns to Behaviour_0.
 */
using UnityEngine;

public class EnemyBabyBee : Enemy
{
    [Header("Extra Reference Object")]
    [SerializeField] public BarrierBlock m_barrierBlock;

    [SerializeField]
    [Header("Extra Attribute")]
    private float m_speed = 50.0f;


    [SerializeField] private float m_stayTime = 0.5f;

    private Vector2 m_forwardVec;
    private Vector2 m_trackingVec;
    private Vector2 m_currentVec;

    /// <summary>
    /// Set by Spawn and cleared on hatching, so the launch in Behaviour_0 runs once per spawn.
    /// </summary>
    private bool isOnceBroken;

    /// <summary>
    /// Behaviour step: 0 waits in the egg and 1 homes in. Reset sets it back to 0.
    /// </summary>
    private int m_behaviourIndex = 0;

    /// <summary>
    /// 【 override OnNoneState 】
    /// </summary>
    protected override void OnNoneState()
    {
        switch (m_behaviourIndex)
        {
            case 0:
                Behaviour_0();
                break;
            case 1:
                Behaviour_1();
                break;
            case 2:
                Behaviour_2();
                break;
            case 3:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 行為0 待命
    /// </summary>
    private void Behaviour_0()
    {
        if (isOnceBroken)
        {
            // 蛋 被破壞
            if (m_barrierBlock.isBroken && isInScreen)
            {
                isOnceBroken = false;
                // 生成本身
                SpawnByBarrierEgg();
                LookToTarget();

                // 給予速度
                float randomValue = Random.Range(-0.5f, 0.5f);
                // Horizontal speed is m_speed toward the facing side, and vertical speed is a
                // random fraction of it. With m_speed 50 and a roll of 0.3, the starting velocity
                // is (50, 15) when facing right.
                m_rigidbody2D.velocity = new Vector2(isFaceRight ? m_speed : -m_speed, m_speed * randomValue);

                m_behaviourIndex += 1;
            }
        }
    }

    /// <summary>
    /// 行為1 鎖定 
    /// </summary>
    private void Behaviour_1()
    {
        // Within 64 units the velocity is left unchanged, so the bee keeps its last heading past
        // the target instead of circling it.
        if (distanceWithTargetByRange > 64f)
        {
            m_currentVec = m_rigidbody2D.velocity.normalized;
            m_trackingVec = (targetPosition - centerPosition).normalized;
            // Blends the current heading with a fifth of the direction to the target, which limits
            // the turn per frame. A heading of (1, 0) and a target direction of (0, 1) give (1,
            // 0.2), normalised to about (0.98, 0.2), or about (49, 9.8) at speed 50.
            m_forwardVec = (m_currentVec + 0.2f * m_trackingVec).normalized;
            m_rigidbody2D.velocity = m_forwardVec * m_speed;
            LookToTarget();
        }
    }

    /// <summary>
    /// 行為2 追擊
    /// </summary>
    private void Behaviour_2()
    {
    }

    protected override void Update()
    {
        if (isInArea)
        {
            // Uses two flags to detect the edge: after the bee has been on screen, the first frame
            // off screen resets it, whether it is dead or alive.
            if (m_isOnceExitScreen)
            {
                if (!isInScreen)
                {
                    m_isOnceExitScreen = false;
                    m_isOnceEnterScreen = true;
                    Reset();
                }
            }
            else
            {
                if (m_isOnceEnterScreen)
                {
                    if (isInScreen)
                    {
                        m_isOnceEnterScreen = false;
                        m_isOnceExitScreen = true;
                    }
                }
            }

            // A dead bee is spawned again invisibly only while its egg is still whole. Once the
            // egg is broken, it stays dead.
            if (isDead && !isSpawnLineCastToCamera)
            {
                if (!isInTransition)
                {
                    if (!m_barrierBlock.isBroken)
                    {
                        SpawnInvisible();
                    }
                }
            }

            if (isEnable) UpdateState();


        }
        else
        {
            // Outside its area the body is put to sleep so physics stops moving it.
            if (!m_rigidbody2D.IsSleeping()) m_rigidbody2D.Sleep();
        }
    }

    /// <summary>
    /// 【 override Destroy 】
    /// </summary>
    protected override void Destroy()
    {
        GameDataCenter.kills += 1;
        AchievementHandler.instance.achievementStats.enemyKills = GameDataCenter.kills;
        if (AchievementHandler.instance.achievementStats.enemyKills > 999)
        {
            AchievementHandler.instance.HandleAchievement_31_Defeat1000Enemies();
        }
        if (AchievementHandler.instance.achievementStats.enemyKills > 499)
        {
            AchievementHandler.instance.HandleAchievement_30_Defeat500Enemies();
        }
        if (AchievementHandler.instance.achievementStats.enemyKills > 99)
        {
            AchievementHandler.instance.HandleAchievement_29_Defeat100Enemies();
        }
        EffectManager.instance.PlayEffect(EffectType.DestroyStandSmall, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieSoul, centerPosition);
        m_animator.StopPlayback();
        GetItemByRandomType();
        Reset();
    }

    /// <summary>
    /// 【 override Reset 】
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        // The collider stays off until the egg breaks, when SpawnByBarrierEgg turns it back on.
        m_collider2D.enabled = false;
        m_behaviourIndex = 0;
    }

    /// <summary>
    /// 【 override Spawn 】
    /// </summary>
    public override void Spawn()
    {
        // 允許重生
        if (m_isRespawnable)
        {
            // Does nothing when respawning is disabled, when the bee is outside the area, or when
            // the egg is already broken.
            isInArea = CheckIsInCurrentArea();
            if (isInArea)
            {
                if (!m_barrierBlock.isBroken)
                {
                    isOnceBroken = true;
                    isVisible = false;


                    isEnable = true;
                    isDead = false;

                    this.gameObject.layer = Layer.Default;
                }
            }
        }
    }

    /// <summary>
    /// 生成 被蛋影響後
    /// </summary>
    private void SpawnByBarrierEgg()
    {
        m_rigidbody2D.WakeUp();
        isVisible = true;
        m_collider2D.enabled = true;
        // Moves from the Default layer, used while inside the egg, to the Enemy layer.
        this.gameObject.layer = Layer.Enemy;
    }

    /// <summary>
    /// 初始化擊敗此敵人創建紀錄
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        // 創建紀錄: 初始化 擊敗此敵人
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyBabyBee;
    }

    /// <summary>
    /// 檢查成就: 擊敗此敵人
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        // 創建紀錄: 紀錄擊敗過 此敵人
        AchievementHandler.instance.achievementStats.isDefeatEnemyBabyBee = true;
        AchievementHandler.instance.SaveAchievementStats();

        // 檢查成就: 解鎖成就23 擊敗所有種類敵人
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
}

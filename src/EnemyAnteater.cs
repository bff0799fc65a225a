/*
 * Controls a ground enemy that fires one bullet at a time once the target comes within horizontal
 * detection range. OnNoneState runs a cycle with two flags: isOnceShot means ready to fire, and
 * isOnShot means a shot is cooling down. Firing sets the Shot animator trigger, and _ShotBullet
 * places the single bullet created in Initialize. Reset re-arms the cycle, and Destroy counts the
 * kill, plays death effects, drops an item and then calls Reset. GetWeaknessDamage adjusts
 * incoming damage by weapon type.
 */
using UnityEngine;

public class EnemyAnteater : Enemy
{
    [Header("Bullet Reference Object")]
    [SerializeField] private EnemyBullet m_enemybullet;

    [SerializeField]
    [Tooltip("the smaller value, shooting faster")]
    [Header("Extra")]
    private float m_shotRate = 1f;

    private float m_shotTimer = 0;
    private bool isOnceShot;
    private bool isOnShot;
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");

    /// <summary>
    /// 【 override OnNoneState 】
    /// </summary>
    protected override void OnNoneState()
    {
        // During the cooldown the timer advances only while the bullet is hidden. With m_shotRate
        // 1 and a bullet that stays active for 0.5 s, the next shot is ready about 1.5 s after
        // firing.
        if (isOnShot)
        {
            if (m_shotTimer < m_shotRate)
            {
                if (!m_enemybullet.gameObject.activeInHierarchy)
                {
                    m_shotTimer += GameDataCenter.deltaTime;
                }
            }
            else
            {
                // Re-arming also waits for the bullet to be gone, so a new shot never starts while
                // the previous bullet is still active.
                if (!m_enemybullet.gameObject.activeInHierarchy)
                {
                    m_shotTimer = 0;
                    isOnceShot = true;
                    isOnShot = false;
                }
            }
        }

        // Firing here only sets the animator trigger and starts the cooldown; the bullet itself
        // appears when _ShotBullet runs.
        if (distanceWithTargetByHorizontal < m_detectionRange && isOnceShot)
        {
            isOnShot = true;
            isOnceShot = false;
            m_shotTimer = 0;
            m_animator.SetTrigger(m_animatorParameterID_Shot);
        }
    }

    /// <summary>
    /// 【 Event 】生成子彈
    /// </summary>
    private void _ShotBullet()
    {
        // Leaves an active bullet where it is instead of moving it mid-flight.
        if (m_enemybullet.gameObject.activeInHierarchy) return;

        // Uses the enemy's facing and shotPosition as they are at the moment of the call.
        m_enemybullet.isFaceRight = isFaceRight;
        m_enemybullet.gameObject.SetActive(true);
        m_enemybullet.transform.position = shotPosition;
    }

    /// <summary>
    /// 【 override Initialize 】
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        GameObject enemybulletRes = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Anteater") as GameObject;
        GameObject enemybulletGO = Instantiate(enemybulletRes) as GameObject;
        m_enemybullet = enemybulletGO.GetComponent<EnemyBullet>();
        // Parenting to the enemy's parent rather than to the enemy keeps a fired bullet from
        // moving along with the enemy.
        m_enemybullet.transform.parent = transform.parent;
        m_enemybullet.transform.position = Vector2.zero;
        m_enemybullet.gameObject.SetActive(false);
    }

    /// <summary>
    /// 【 override Destroy 】
    /// </summary>
    protected override void Destroy()
    {
        GameDataCenter.kills += 1;
        AchievementHandler.instance.achievementStats.enemyKills = GameDataCenter.kills;
        // The checks are not exclusive. At 1000 or more kills all three handlers are called, and
        // at 500 to 999 the 500 and 100 handlers are. This repeats on every later kill.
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
        EffectManager.instance.PlayEffect(EffectType.DestroyStandHuge, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieSoul, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DestroyBurst, centerPosition);
        m_animator.StopPlayback();
        GetItemByRandomType();
        Reset();
    }

    /// <summary>
    /// 【 override Reset 】 
    /// </summary>
    public override void Reset()
    {
        // The bullet is reset only when this enemy is dead, judged by isDead as it stands before
        // base.Reset runs.
        if (isDead)
        {
            m_enemybullet.Reset();
        }
        base.Reset();

        // Re-arms firing so that the first shot of a new life can trigger, since isOnceShot is
        // false until set here.
        isOnceShot = true;
        isOnShot = false;
        m_shotTimer = 0;
    }

    /// <summary>
    /// 【 override Spawn 】
    /// </summary>
    public override void Spawn()
    {
        base.Spawn();
    }

    /// <summary>
    /// 初始化擊敗此敵人創建紀錄
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        // 創建紀錄: 初始化 擊敗『食蟻戲』
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyAnteater;
    }

    /// <summary>
    /// 檢查成就: 擊敗此敵人
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        // 創建紀錄: 紀錄擊敗過 此敵人
        AchievementHandler.instance.achievementStats.isDefeatEnemyAnteater = true;
        AchievementHandler.instance.SaveAchievementStats();

        // 檢查成就: 解鎖成就23 擊敗所有種類敵人
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }


    /// <summary>
    /// 取得弱點可能被增幅的數值 
    /// </summary>
    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        int retDamage = 0;
        retDamage += damage;
        switch (weaponType)
        {
            // 弱點
            case WeaponType.Ice:
                // Ice and Acid are cut to 1 damage, and Light is doubled, so 3 becomes 6. Every
                // other type passes the damage through unchanged.
                retDamage = 1;
                break;
            case WeaponType.Acid:
                retDamage = 1;
                break;
            case WeaponType.Flame:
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
                retDamage = damage * 2;
                break;
            default:
                break;
        }

        return retDamage;
    }
}

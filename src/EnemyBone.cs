/*
 * Controls a stationary enemy that turns toward the target and throws bullets from a pool filled
 * in Initialize. A hit from any weapon other than Soundwave with damage above 1 breaks it for
 * m_brokenTime. While broken it drops to the Default layer, stops dealing contact damage and
 * bursts out three bullets, then recovers to the Enemy layer. Its ApplyDamage replaces the base
 * version: only a Soundwave hit sets life to 0, and the weapon switch then starts status effects
 * or calls Destroy. Reset clears the broken and shot timers and rebinds the animator.
 */
using UnityEngine;

public class EnemyBone : Enemy
{
    [SerializeField]
    [Header("Additional Attribute")]
    private float m_shotRate = 3;
    [SerializeField]
    private float m_brokenTime = 1.0f;

    [SerializeField]
    [Header("Bullet Reference Object")]
    private EnemyBullet[] m_enemybulletList = new EnemyBullet[5];

    private bool m_isBroken;
    private float m_brokenTimer;
    private float m_shotTimer;
    /// <summary>
    /// The next pool slot for ShotBullet, wrapping to 0 at the array length.
    /// </summary>
    private int m_enemybulletIndex;

    private readonly int m_animatorParameterID_Broken = Animator.StringToHash("Broken");
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");

    /// <summary>
    /// 【 override OnNoneState 】
    /// </summary>
    protected override void OnNoneState()
    {
        if (m_isBroken)
        {
            // While broken, the enemy neither turns nor times or fires shots.
            if (m_brokenTimer < m_brokenTime)
            {
                m_brokenTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_isBroken = false;
                m_brokenTimer = 0;
                m_shotTimer = 0;
                // Recovery restores the Enemy layer and clears the shot timer, so the first shot
                // after recovery waits a full m_shotRate.
                this.gameObject.layer = Layer.Enemy;
                m_animator.SetBool(m_animatorParameterID_Broken, false);
            }
        }
        else
        {
            LookToTarget();

            if (m_shotTimer < m_shotRate)
            {
                m_shotTimer += GameDataCenter.deltaTime;
            }
            else
            {
                // Once the timer has run out it stays full, so the shot fires on the first frame
                // the target is within range.
                if (distanceWithTargetByHorizontal < m_detectionRange)
                {
                    m_animator.SetTrigger(m_animatorParameterID_Shot);
                    m_shotTimer = 0;
                    ShotBullet();
                }
            }
        }
    }

    /// <summary>
    /// 【 override OnTriggerStay2D 】
    /// </summary>
    protected override void OnTriggerStay2D(Collider2D other)
    {
        // Contact damage is skipped while the enemy is broken, frozen or dead, or while the player
        // is in buffer.
        if (!m_isBroken && other.CompareTag("Player") && state != EnemyStateType.Freeze && !isDead && !m_playerMainController.isOnBuffer)
        {
            AttackPlayer(m_attackPoint);
        }
    }

    /// <summary>
    /// 【 override ApplyDamage 】
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        if (isInScreen && !isDead)
        {
            // 被破壞技能碰到
            if (weapon == WeaponType.Soundwave)
            {
                // Soundwave kills outright whatever the damage, and also fires the burst.
                damage = Mathf.Clamp(damage, 1, damage);
                life = 0;
                ShotBulletAll();
            }
            else
            {
                // Any other weapon only breaks the enemy, and only for damage above 1 while it is
                // not already broken. Life is not reduced here, so these hits never kill it.
                if (damage > 1 && !m_isBroken)
                {
                    m_isBroken = true;
                    this.gameObject.layer = Layer.Default;
                    m_animator.SetBool(m_animatorParameterID_Broken, true);
                    ShotBulletAll();
                }
            }
            
            
            ShowDamageNumberEffect(damage);


            // Checks for death after either branch. A dead enemy records the first defeat of this
            // type only once, guarded by m_hasDefeated.
            if (life <= 0)
            {
                life = 0;
                isDead = true;

                // 檢查 紀錄是否有擊敗此敵人 沒有--> 紀錄 >> 檢測是否有成就解鎖 
                if (!m_hasDefeated)
                {
                    m_hasDefeated = true;
                    CheckAchievement_HasDefeated();
                }
            }
            else
            {
                isDead = false;

                // A hit that leaves the enemy alive only plays the hit effect.
                StartCoroutine(HitEffectCoroutine());
            }


            switch (weapon)
            {
                case WeaponType.Ice:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                    // Ice freezes the enemy when a freeze time is set and no state is active.
                    // Otherwise it destroys the enemy only if it is dead.
                    if (m_freezeTime > 0 && state == EnemyStateType.None)
                    {
                        StartFreezeState();
                    }
                    else
                    {
                        if (isDead) Destroy();
                    }
                    break;
                case WeaponType.Acid:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                    if (isDead) Destroy();
                    break;
                case WeaponType.Flame:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    // Flame and Thunder destroy a dead enemy first. Otherwise they start burn or
                    // palsy when that time is set and no state is active.
                    if (isDead)
                    {
                        Destroy();
                    }
                    else
                    {
                        if (m_burnTime > 0 && state == EnemyStateType.None)
                        {
                            StartBurnState();
                        }
                    }
                    break;
                case WeaponType.Storm:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead) Destroy();
                    break;
                case WeaponType.Thunder:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    else
                    {
                        if (m_palsyTime > 0 && state == EnemyStateType.None)
                        {
                            StartPalsyState();
                        }
                    }
                    break;
                case WeaponType.Earth:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead) Destroy();
                    break;
                case WeaponType.Soundwave:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead) Destroy();
                    break;
                case WeaponType.Light:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead) Destroy();
                    break;
                default:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead) Destroy();
                    break;
            }
        }
    }

    /// <summary>
    /// 【 override Initialize 】
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        GameObject enemybulletRes = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Bone") as GameObject;
        // Each slot gets its own instance, parented beside the enemy and hidden until fired.
        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            GameObject enemybulletGO = Instantiate(enemybulletRes) as GameObject;
            m_enemybulletList[i] = enemybulletGO.GetComponent<EnemyBullet>();
            m_enemybulletList[i].transform.parent = transform.parent;
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 生成子彈
    /// </summary>
    private void ShotBullet()
    {
        // Fires the slot at m_enemybulletIndex and advances the index, so with five slots the
        // sixth shot reuses slot 0. Speed is a random value from 200 to 300. The second SetBullet
        // argument is the horizontal distance to the target times 1.25, so 100 units gives 125.
        AudioManager.instance.PlaySound(SoundType.ENEMY_ThrowBullet);

        // 取得速度亂數
        float randomSpeed = Random.Range(200f, 300f);

        // 檢查此物件是否開啟 開啟>>先關閉 並重新開啟
        m_enemybulletList[m_enemybulletIndex].gameObject.SetActive(false);
        // Re-enabling a slot right after disabling it lets the slot be reused while its bullet is
        // still active, restarting it from shotPosition.
        m_enemybulletList[m_enemybulletIndex].gameObject.SetActive(true);

        // 設定發射方向
        m_enemybulletList[m_enemybulletIndex].isFaceRight = isFaceRight;
        // 設定初始位置
        m_enemybulletList[m_enemybulletIndex].transform.position = shotPosition;
        // 設定初始速度
        m_enemybulletList[m_enemybulletIndex].SetBullet(isFaceRight, distanceWithTargetByHorizontal * 1.25f, randomSpeed);

        // 取得下一個子彈陣列索引
        m_enemybulletIndex++;
        // 陣列上限, 回到初始索引
        if (m_enemybulletIndex == m_enemybulletList.Length) m_enemybulletIndex = 0;
    }

    /// <summary>
    /// 生成子彈 全部
    /// </summary>
    private void ShotBulletAll()
    {
        AudioManager.instance.PlaySound(SoundType.FX_Explosion);

        // Gives roughly an even chance of flipping the third bullet's direction.
        bool isReverseFaceDir = Random.Range(0.0f, 1.0f) > 0.5f ? true : false;

        // 子彈全圓射出 設定位置
        for (int i = 0; i < 3; i++)
        {
            // Fires the first three slots from the centre regardless of m_enemybulletIndex, so the
            // next ShotBullet may restart one of them.
            m_enemybulletList[i].gameObject.SetActive(false);
            m_enemybulletList[i].gameObject.SetActive(true);
            m_enemybulletList[i].transform.position = centerPosition;
        }

        // 子彈全圓射出 設定初速度
        m_enemybulletList[0].SetBullet(true, 120f, 320f);
        m_enemybulletList[1].SetBullet(false, 120f, 320f);
        m_enemybulletList[2].SetBullet(isReverseFaceDir, 30f, 440f);

    }

    /// <summary>
    /// 【 override Reset 】
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        m_brokenTimer = 0;
        m_shotTimer = 0;
        m_isBroken = false;

        // Rebind returns the animator and its parameters to their defaults, so the broken pose
        // does not carry into the next life.
        m_animator.Rebind();
    }

    /// <summary>
    /// 初始化擊敗此敵人創建紀錄
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        // 創建紀錄: 初始化 擊敗此敵人
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyBone;
    }

    /// <summary>
    /// 檢查成就: 擊敗此敵人
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        // 創建紀錄: 紀錄擊敗過 此敵人
        AchievementHandler.instance.achievementStats.isDefeatEnemyBone = true;
        AchievementHandler.instance.SaveAchievementStats();

        // 檢查成就: 解鎖成就23 擊敗所有種類敵人
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
}

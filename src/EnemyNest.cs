/*
 * A stationary nest that releases worms from a fixed pool when hit. ApplyDamage replaces the base
 * damage handling: it clamps and scales the damage, subtracts life, picks a state or a death
 * effect by weapon, and then decides how many worms SpawnEnemyWorm releases. Initialize builds the
 * worm pool once and registers each worm as an enemy. Reset restores the unbroken animation but
 * leaves the pool and its cursor as they are. Once the nest is broken, no further hit spawns worms
 * and touching it no longer hurts the player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ENEMY TYPE : NEST.
/// </summary>
/// <remarks>
/// 이 적은 움직이지 않습니다.<br/>
/// Ice 이외의 무기로 공격당할 때마다 벌레가 한마리씩 튀어나오며, 맷집이 3 미만으로 떨어지면 벌레집이 부서지면서 총 3마리의 벌레가 튀어나오게 됩니다.<br/>
/// Flame 무기의 공격을 받으면 즉시 부서지며 벌레집 안의 모든 벌레가 튀어나옵니다.<br/>
/// 부서진 벌레집은 더 이상 벌레를 생성하지 않으며 플레이어와 닿아도 데미지를 주지 않습니다.
/// </remarks>
public class EnemyNest : Enemy {

    #region Private
    /// <summary>
    /// Next slot of m_enemyWormList to use; it advances on every spawn and wraps to 0 at the array
    /// length.
    /// </summary>
    int m_enemyWormIndex;                                // 새끼벌레 리스트에 맞춰 새끼벌레에 지역화번호를 부여해주기 위한 변수
    bool m_isBroken;                                     // 벌레집이 파괴되었는지 여부
    float m_spawnSpeedX;                                 // 벌레집에서 벌레를 생성할 때 벌레에게 가해지는 좌우힘
    float m_spawnSpeedY;                                 // 벌레집에서 벌레를 생성할 때 벌레에게 가해지는 상하힘
    /// <summary>
    /// The default size is 8, but Initialize fills one clone per slot of whatever length is set
    /// here, and a Flame hit releases that many worms.
    /// </summary>
    [Header("Extra")]
    [SerializeField] EnemyWorm[] m_enemyWormList = new EnemyWorm[8];    // 벌레집에서 생성된 벌레들이 담기는 리스트
    #endregion

    #region Animator Parameter ID
    readonly int m_animatorParameterID_Broken = Animator.StringToHash("Broken");
    #endregion

    #region Override
    protected override void OnNoneState()
    {
    }

    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        if (isInScreen && !isDead)
        {
            // Damage below 1 is raised to 1 (0 or -2 both become 1), so every hit counts before
            // GetWeaknessDamage scales it.
            damage = Mathf.Clamp(damage, 1, damage);
            damage = GetWeaknessDamage(damage, weapon);
            life -= damage;
            ShowDamageNumberEffect(damage);
            if (life <= 0)
            {
                life = 0;
                isDead = true;
                if (m_hasDefeated == false)
                {
                    // m_hasDefeated makes the save and the achievement check happen only on the
                    // first defeat.
                    m_hasDefeated = true;
                    CheckAchievement_HasDefeated();
                }
            }
            else
            {
                isDead = false;
                StartCoroutine(HitEffectCoroutine());
            }
            // Every case plays the same hit sound. The cases differ only in which status state a
            // hit may start and which effect a lethal hit uses.
            switch (weapon)
            {
                case WeaponType.Ice:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (m_freezeTime > 0 && state == EnemyStateType.None)
                    {
                        StartFreezeState();
                    }
                    else if (isDead)
                    {
                        Destroy(EffectType.DestroyExplode);
                    }
                    break;
                case WeaponType.Acid:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy(EffectType.DestroyExplode);
                    }
                    break;
                case WeaponType.Flame:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy(EffectType.DestroyExplode);
                    }
                    else if (m_burnTime > 0 && state == EnemyStateType.None)
                    {
                        StartBurnState();
                    }
                    break;
                case WeaponType.Storm:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy(EffectType.DestroyExplode);
                    }
                    break;
                case WeaponType.Thunder:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy(EffectType.DestroyExplode);
                    }
                    else if (m_palsyTime > 0 && state == EnemyStateType.None)
                    {
                        StartPalsyState();
                    }
                    break;
                case WeaponType.Earth:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy(EffectType.DestroyExplode);
                    }
                    break;
                case WeaponType.Soundwave:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                case WeaponType.Light:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                default:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        // A lethal hit from a weapon outside the listed cases uses the smaller
                        // stand effect while burning, and the explosion otherwise.
                        if (m_isOnBurn)
                        {
                            Destroy(EffectType.DestroyStandSmall);
                        }
                        else
                        {
                            Destroy(EffectType.DestroyExplode);
                        }
                    }
                    break;
            }
        }

        // A Flame hit breaks an intact nest at once and releases one worm per pool slot. The
        // return keeps it out of the single-worm branch below, and a Flame hit on a nest that is
        // already broken releases nothing.
        if (weapon == WeaponType.Flame)
        {
            if (m_isBroken == false)
            {
                m_isBroken = true;
                m_animator.SetTrigger(m_animatorParameterID_Broken);
                for (int i = 0; i < m_enemyWormList.Length; i++)
                {
                    // Worm Generation
                    SpawnEnemyWorm(shotPosition);
                }
            }
            return;
        }
        else if(weapon != WeaponType.Ice && m_isBroken == false)
        {
            // Example: starting at life 5, a hit that leaves 4 releases one worm, a hit that
            // leaves 3 releases one more, and a hit that leaves 2 breaks the nest and releases
            // three. Ice hits never release worms.
            if (life < 3)
            {
                m_isBroken = true; 
                m_animator.SetTrigger(m_animatorParameterID_Broken);
                for (int i = 0; i < 3; i++)
                {
                    // Worm Generation
                    SpawnEnemyWorm(shotPosition);
                }
            }
            else
            {
                SpawnEnemyWorm(shotPosition);
            }
        }
    }

    /// <summary>
    /// 적 벌레를 소환하는 메소드.
    /// </summary>
    /// <param name="spawnPos">
    /// 벌레의 소환 위치.
    /// </param>
    void SpawnEnemyWorm(Vector2 spawnPos)
    {
        // Each worm gets a random launch velocity, between -60 and 60 sideways and between 130 and
        // 180 upward.
        m_spawnSpeedX = Random.Range(-60f, 60f);
        m_spawnSpeedY = Random.Range(130f, 180f);

        // The slot is reset first, and only a worm that then reports isEnable false is moved to
        // spawnPos and launched. The cursor advances either way.
        m_enemyWormList[m_enemyWormIndex].Reset();
        if (m_enemyWormList[m_enemyWormIndex].isEnable == false)
        {
            m_enemyWormList[m_enemyWormIndex].transform.position = spawnPos;
            m_enemyWormList[m_enemyWormIndex].SpawnByParent();
            m_enemyWormList[m_enemyWormIndex].SetVelocity(new Vector2(m_spawnSpeedX, m_spawnSpeedY));
        }
        m_enemyWormIndex++;
        // With 8 slots, the ninth spawn returns to slot 0 and reuses the first worm after
        // resetting it.
        if (m_enemyWormIndex == m_enemyWormList.Length)
        {
            m_enemyWormIndex = 0;
        }
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        // Contact damage is requested on each physics step the player stays in the trigger. It is
        // skipped while the nest is broken, frozen or dead, or while the player's isOnBuffer is
        // set.
        if (other.CompareTag("Player") && m_isBroken == false && state != EnemyStateType.Freeze && isDead == false && m_playerMainController.isOnBuffer == false)
        {
            AttackPlayer(m_attackPoint);
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        // The prefab is loaded once before the loop. If loading fails, every slot keeps its
        // serialized value.
        GameObject wormGO = Resources.Load("Prefabs/Enemy/EnemyWorm") as GameObject;
        for(int i=0; i<m_enemyWormList.Length; i++)
        {
            if(wormGO)
            {
                GameObject wormClone = Instantiate(wormGO) as GameObject;
                // Clones are parented to the nest's parent rather than the nest, and they share
                // its areaIndex. Each one is added to PlayDataCenter's enemyList and is reset at
                // the origin until it is spawned.
                wormClone.transform.parent = transform.parent;
                m_enemyWormList[i] = wormClone.GetComponentInChildren<EnemyWorm>();
                PlayDataCenter.instance.enemyList.Add(m_enemyWormList[i]);
                m_enemyWormList[i].areaIndex = areaIndex;
                m_enemyWormList[i].transform.position = Vector2.zero;
                m_enemyWormList[i].Reset();
            }
        }
    }

    public override void Reset()
    {
        base.Reset();
        // Rebind returns the animator from the Broken state to its default. Clearing m_isBroken
        // allows spawning and contact damage again.
        m_animator.Rebind();
        m_isBroken = false;
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyNest;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyNest = true;
        AchievementHandler.instance.SaveAchievementStats();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
    #endregion
}

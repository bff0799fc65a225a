/*
 * A boss that, after each one-second pause, runs one of two routines and then switches to the
 * other: a dive toward the floor just right of the player and back, or a sequence that releases up
 * to two child hornets. OnNoneState invokes the CurrentBehaviour delegate every frame; each
 * routine advances through m_behaviourIndex steps gated by timers, and m_isBehaviourOne picks the
 * next one. Spawn activates the boss and its wall only when it is in its area and on screen.
 * Destroy starts a coroutine of staggered burst effects that ends in Reset, which removes the wall
 * after death.
 */
using System.Collections;
using UnityEngine;

public class EnemyHornet : Enemy
{
    /// <summary>
    /// Height that ends the dive: velocity is zeroed once the center drops below it.
    /// </summary>
    [Header("Reference Position")]
    [SerializeField] private Transform m_roomBottomPos = null;
    /// <summary>
    /// Dive speed; the return trip runs at three quarters of it, 60 with the default 80.
    /// </summary>
    [Header("Extra Attribute")]
    [SerializeField] private float m_moveSpeed = 80.0f;
    [Header("Reference Objects")]
    [SerializeField] private EnemyHornetBaby[] m_enemyHornetBayList = new EnemyHornetBaby[2];
    [Header("Particle Reference Object")]
    [SerializeField] private ParticleSystem m_particleDieDust = null;
    [Header("Wall Objects")]
    [SerializeField] private GameObject m_bossWallGameObject = null;
    /// <summary>
    /// Step within the running routine; BehaviourNone sets it back to 0 before starting either
    /// routine, so Reset does not need to clear it.
    /// </summary>
    private int m_behaviourIndex = 0;
    /// <summary>
    /// Shared by the idle pause and the two one-second waits in the dive; each wait sets it back to
    /// 0 when it ends.
    /// </summary>
    private float m_behaviourTimer = 0.0f;
    /// <summary>
    /// Separate timer for the spawn routine's 0.1 and 0.5 second waits.
    /// </summary>
    private float m_spawnBeeTimer = 0.0f;
    private AnimatorStateInfo m_animatorStateInfo;
    /// <summary>
    /// Center at the start of the dive, the point the boss flies back toward.
    /// </summary>
    private Vector2 m_lastPosition;
    private Vector2 m_targetVec;
    private Vector2 m_targetPos;
    /// <summary>
    /// True means the dive runs next; the dive ends by clearing it and the spawn routine by setting
    /// it, so the two alternate.
    /// </summary>
    private bool m_isBehaviourOne;
    private readonly int m_animatorParameterID_HideSpike = Animator.StringToHash("HideSpike");
    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");
    private readonly string m_animatorStateName_SpawnBee = "SpawnBee";

    #region MonoBehaviour

    protected override void OnNoneState()
    {
        CurrentBehaviour.Invoke();
    }

    #endregion

    #region CustomMethod

    #region Behaviour

    private void BehaviourNone()
    {
        if (m_behaviourTimer < 1.0f)
        {
            m_behaviourTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_behaviourTimer = 0.0f;
            m_behaviourIndex = 0;
            if (m_isBehaviourOne)
            {
                CurrentBehaviour = BehaviourAttack;
            }
            else
            {
                CurrentBehaviour = BehaviourSpawnBee;
            }
        }
    }

    private void BehaviourAttack()
    {
        switch (m_behaviourIndex)
        {
            case 0:
                // The dive only runs when the player is more than 16 units left of the boss's
                // center; otherwise the turn passes straight to the spawn routine.
                if (m_playerMainController.centerPosition.x > centerPosition.x - 16.0f)
                {
                    m_isBehaviourOne = false;
                    CurrentBehaviour = BehaviourNone;
                }
                else
                {
                    m_lastPosition = centerPosition;
                    m_animator.SetBool(m_animatorParameterID_Attack, true);
                    // A distant player is aimed at 48 units to their right, a near one 24, both at
                    // the bottom reference height; for a player at x 200 the target x is 248 or
                    // 224.
                    if (distanceWithTargetByHorizontal > m_detectionRange)
                    {
                        m_targetPos = new Vector2(m_playerMainController.centerPosition.x + 48.0f, m_bottomPos.position.y);
                    }
                    else
                    {
                        m_targetPos = new Vector2(m_playerMainController.centerPosition.x + 24.0f, m_bottomPos.position.y);
                    }
                    // Only the direction is kept; speed comes from m_moveSpeed when the dive
                    // launches after the one-second wind-up.
                    m_targetVec = (m_targetPos - centerPosition).normalized;
                    m_behaviourIndex++;
                }
                break;
            case 1:
                if (m_behaviourTimer < 1.0f)
                {
                    m_behaviourTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_behaviourTimer = 0.0f;
                    m_rigidbody2D.velocity = new Vector2(m_targetVec.x * m_moveSpeed, m_targetVec.y * m_moveSpeed);
                    AudioManager.instance.PlaySound(SoundType.BOSS_TalalukiDash);
                    m_behaviourIndex++;
                }
                break;
            case 2:
                // The dive ends on height alone; horizontal position at that moment does not
                // matter.
                if (centerPosition.y < m_roomBottomPos.position.y)
                {
                    m_rigidbody2D.velocity = Vector2.zero;
                    m_behaviourIndex++;
                }
                break;
            case 3:
                if (m_behaviourTimer < 1.0f)
                {
                    m_behaviourTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_behaviourTimer = 0.0f;
                    m_animator.SetBool(m_animatorParameterID_Attack, false);
                    // Heads back toward the saved start point at 0.75 of the dive speed.
                    m_targetVec = (m_lastPosition - centerPosition).normalized;
                    m_rigidbody2D.velocity = new Vector2(m_targetVec.x * m_moveSpeed * 0.75f, m_targetVec.y * m_moveSpeed * 0.75f);
                    m_behaviourIndex++;
                }
                break;
            case 4:
                // The return ends once the center is above the starting height.
                if (centerPosition.y > m_lastPosition.y)
                {
                    m_rigidbody2D.velocity = Vector2.zero;
                    m_behaviourIndex++;
                }
                break;
            case 5:
                m_isBehaviourOne = false;
                CurrentBehaviour = BehaviourNone;
                break;
            case 6:
                break;
            case 7:
                break;
        }
    }

    private void BehaviourSpawnBee()
    {
        switch (m_behaviourIndex)
        {
            case 0:
                // With both children already active the spawn routine is skipped and the dive is
                // queued instead.
                if (m_enemyHornetBayList[0].isEnable && m_enemyHornetBayList[1].isEnable)
                {
                    m_isBehaviourOne = true;
                    CurrentBehaviour = BehaviourNone;
                }
                else
                {
                    m_animator.SetBool(m_animatorParameterID_HideSpike, true);
                    m_behaviourIndex++;
                }
                break;
            case 1:
                // This step has no timeout; it waits as long as layer 0 takes to reach the
                // SpawnBee state after HideSpike is raised.
                m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                // 登場用のイベント待機
                if (m_animatorStateInfo.IsName(m_animatorStateName_SpawnBee))
                {
                    m_behaviourIndex++;
                }
                break;
            case 2:
                if (m_spawnBeeTimer < 0.1f)
                {
                    m_spawnBeeTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    // After 0.1 seconds the first inactive child, slot 0 before slot 1, is reset
                    // and spawned; the sound plays even when both are already active.
                    m_spawnBeeTimer = 0.0f;
                    m_behaviourIndex++;
                    AudioManager.instance.PlaySound(98);
                    if (m_enemyHornetBayList[0].isEnable == false)
                    {
                        m_enemyHornetBayList[0].Reset();
                        m_enemyHornetBayList[0].Spawn();
                    }
                    else if (m_enemyHornetBayList[1].isEnable == false)
                    {
                        m_enemyHornetBayList[1].Reset();
                        m_enemyHornetBayList[1].Spawn();
                    }
                }
                break;
            case 3:
                // A second attempt 0.5 seconds later, so a missing pair is refilled one child per
                // step.
                if (m_spawnBeeTimer < 0.5f)
                {
                    m_spawnBeeTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_spawnBeeTimer = 0.0f;
                    m_behaviourIndex++;
                    AudioManager.instance.PlaySound(98);
                    if (m_enemyHornetBayList[0].isEnable == false)
                    {
                        m_enemyHornetBayList[0].Reset();
                        m_enemyHornetBayList[0].Spawn();
                    }
                    else if (m_enemyHornetBayList[1].isEnable == false)
                    {
                        m_enemyHornetBayList[1].Reset();
                        m_enemyHornetBayList[1].Spawn();
                    }
                }
                break;
            case 4:
                if (m_spawnBeeTimer < 0.5f)
                {
                    m_spawnBeeTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    // After another 0.5 seconds HideSpike is cleared, before the turn passes to
                    // the dive.
                    m_spawnBeeTimer = 0.0f;
                    m_behaviourIndex++;
                    m_animator.SetBool(m_animatorParameterID_HideSpike, false);
                }
                break;
            case 5:
                m_isBehaviourOne = true;
                CurrentBehaviour = BehaviourNone;
                break;
            case 6:
                break;
            case 7:
                break;
        }
    }

    #endregion

    #region AnimationEvent

    private void OnSpawnBehaviour()
    {
        m_animator.SetBool(m_animatorParameterID_Attack, true);
    }

    #endregion

    public override void Initialize()
    {
        base.Initialize();

        // Each child is a new instance parented beside the boss, placed in the same area, and
        // given the current shot position as its spawn point, captured here once.
        GameObject enemyHornetBaby = Resources.Load("Prefabs/Enemy/EnemyHornetBaby") as GameObject;
        for (int i = 0; i < m_enemyHornetBayList.Length; i++)
        {
            GameObject newEnemyHornetBaby = Instantiate(enemyHornetBaby) as GameObject;
            newEnemyHornetBaby.transform.parent = this.transform.parent;
            // The component is looked up among the instance's children, so it may sit below the
            // prefab root.
            m_enemyHornetBayList[i] = newEnemyHornetBaby.GetComponentInChildren<EnemyHornetBaby>();
            m_enemyHornetBayList[i].areaIndex = areaIndex;
            m_enemyHornetBayList[i].transform.position = Vector2.zero;
            m_enemyHornetBayList[i].spawnPosition = shotPosition;
        }
    }

    public override void Reset()
    {
        // 死亡後再度、Actionでこのメソッドが走るのに対策
        if (isDead)
        {
            m_bossWallGameObject.SetActive(false);
        }
        // Rebinding the animator returns its parameters to their defaults, and going back to
        // BehaviourNone with cleared timers restarts from the one-second pause; both children are
        // reset with the boss.
        base.Reset();
        m_animator.Rebind();
        CurrentBehaviour = BehaviourNone;
        m_spawnBeeTimer = 0.0f;
        m_behaviourTimer = 0.0f;
        for (int i = 0; i < m_enemyHornetBayList.Length; i++)
        {
            m_enemyHornetBayList[i].Reset();
        }
    }

    public override void Spawn()
    {
        // The area is rechecked here, and nothing activates unless the boss is both in its area
        // and on screen; the boss wall comes up with it.
        isInArea = CheckIsInCurrentArea();
        if (isInArea && isInScreen)
        {
            m_rigidbody2D.WakeUp();
            gameObject.layer = Layer.Enemy;
            isVisible = true;
            isEnable = true;
            isDead = false;
            m_bossWallGameObject.SetActive(true);
        }
    }

    protected override void Destroy()
    {
        // Death plays out over time, so Reset is left to the end of the coroutine.
        StartCoroutine(DestroyEffectCoroutine());
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyHornet;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyHornet = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    private IEnumerator DestroyEffectCoroutine()
    {
        m_bossWallGameObject.SetActive(false);
        m_animator.StopPlayback();
        GetItemByRandomType();

        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8.0f, true, 30.0f, 1.0f);

        // Four bursts 24 units left, right, below and above the center, 0.1 seconds apart, then
        // the dust and a 0.5 second wait: about 0.9 seconds from death to Reset.
        EffectManager.instance.PlayEffect(EffectType.DestroyBurst, new Vector2(
            m_centerPos.position.x - 24.0f, m_centerPos.position.y));
        yield return new WaitForSeconds(0.1f);
        EffectManager.instance.PlayEffect(EffectType.DestroyBurst, new Vector2(
            m_centerPos.position.x + 24.0f, m_centerPos.position.y));
        yield return new WaitForSeconds(0.1f);
        EffectManager.instance.PlayEffect(EffectType.DestroyBurst, new Vector2(
            m_centerPos.position.x, m_centerPos.position.y - 24.0f));
        yield return new WaitForSeconds(0.1f);
        EffectManager.instance.PlayEffect(EffectType.DestroyBurst, new Vector2(
            m_centerPos.position.x, m_centerPos.position.y + 24.0f));
        yield return new WaitForSeconds(0.1f);
        m_particleDieDust.Play();
        isVisible = false;
        yield return new WaitForSeconds(0.5f);
        Reset();
    }

    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // Ice and Light deal 1, Flame doubles, Soundwave deals 0, the rest pass through; 5 damage
        // becomes 10 by Flame and 0 by Soundwave.
        int newDamage = 0;
        newDamage += damage;
        switch (weaponType)
        {
            case WeaponType.Ice:
                newDamage = 1;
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
                newDamage = 0;
                break;
            case WeaponType.Light:
                newDamage = 1;
                break;
            default:
                break;
        }
        return newDamage;
    }

    #endregion
}

/*
 * An enemy that, while on screen, turns toward the player, fires its one bullet when the player is
 * close, is pushed upward inside colliders tagged Tornado, and plays a cloud splash when it rises
 * back above a reference point. Update sleeps the rigidbody outside its area and alternates two
 * flags to catch each screen exit and re-entry. OnNoneState samples the vertical velocity that
 * OnTriggerStay2D adds lift to and writes back. Damage is rescaled by weapon type.
 */
using UnityEngine;

public class EnemyHippocampus : Enemy
{
    /// <summary>
    /// Used three ways: the per-second scale of tornado lift, the symmetric clamp on vertical
    /// speed, and the upward launch speed in jump mode.
    /// </summary>
    [SerializeField] private float m_risingSpeed = 300.0f;
    /// <summary>
    /// In jump mode, each stay in a Trigger-layer collider replaces the velocity with a straight
    /// upward launch, dropping horizontal motion, even when off screen.
    /// </summary>
    [Header("Extra Attribute")]
    [SerializeField] private bool m_isJumpMode;
    [Header("Bullet Reference Object")]
    [SerializeField] private EnemyBullet m_enemybullet = null;
    [Header("Position Reference Object")]
    [SerializeField] private Transform m_cloudSplashPos = null;
    private float velocityY;
    /// <summary>
    /// True between dropping below the splash point and rising 24 units past it, so the effect
    /// plays once per climb rather than every frame near the line.
    /// </summary>
    private bool m_isOnceCloudSpashEffect = false;

    #region MonoBehaviour

    protected override void Update()
    {
        if (isInArea)
        {
            if (m_isOnceExitScreen)
            {
                if (isInScreen == false)
                {
                    m_isOnceExitScreen = false;
                    m_isOnceEnterScreen = true;
                    // A dead enemy is reset only after leaving the screen, so it does not reappear
                    // in view.
                    if (isDead)
                    {
                        Reset();
                    }
                }
            }
            else if (m_isOnceEnterScreen)
            {
                if (isInScreen)
                {
                    m_isOnceEnterScreen = false;
                    m_isOnceExitScreen = true;
                    if (isVisible == false && isEnable)
                    {
                        isVisible = true;
                    }
                }
            }
            if (isDead && isSpawnLineCastToCamera == false && isInTransition == false)
            {
                SpawnInvisible();
            }
            if (isEnable)
            {
                UpdateState();
            }
        }
        else if (m_rigidbody2D.IsSleeping() == false)
        {
            m_rigidbody2D.Sleep();
        }
    }

    #endregion

    protected override void OnNoneState()
    {
        velocityY = m_rigidbody2D.velocity.y;
        if (isInScreen)
        {
            LookToTarget();
            velocityY = m_rigidbody2D.velocity.y;
            // Fires when the player is within detection range horizontally and under 16 units
            // vertically; ShotBullet ignores the call while the previous bullet is still active.
            if (distanceWithTargetByHorizontal < m_detectionRange && 
                distanceWithTargetByVertical < 16.0f)
            {
                ShotBullet();
            }

            if (m_isOnceCloudSpashEffect)
            {
                // Example: with the splash point at y 100, the effect arms once the center falls
                // below 100 and plays when it rises past 124.
                if (centerPosition.y > m_cloudSplashPos.position.y + 24.0f)
                {
                    m_isOnceCloudSpashEffect = false;
                    EffectManager.instance.PlayEffect(EffectType.CloudSplash, m_cloudSplashPos.position);
                    AudioManager.instance.PlaySound(68);
                }
            }
            else
            {
                if (centerPosition.y < m_cloudSplashPos.position.y)
                {
                    m_isOnceCloudSpashEffect = true;
                }
            }
        }
    }

    private void ShotBullet()
    {
        if (m_enemybullet.gameObject.activeInHierarchy == false)
        {
            m_enemybullet.gameObject.SetActive(true);
            m_enemybullet.transform.position = shotPosition;
            m_enemybullet.SetBullet(isFaceRight, 100.0f);
        }
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        base.OnTriggerStay2D(other);

        if (isInScreen)
        {
            if (other.CompareTag("Tornado"))
            {
                // Falling faster than 80 gets a stronger push: with a rising speed of 300 and
                // deltaTime of 1/60, the lift is 7.25 per frame instead of 5.75.
                if (velocityY < -80.0f)
                {
                    velocityY += m_risingSpeed * GameDataCenter.deltaTime * 1.45f;
                }
                else
                {
                    velocityY += m_risingSpeed * GameDataCenter.deltaTime * 1.15f;
                }
                // Vertical speed stays within plus or minus the rising speed, and horizontal
                // velocity is kept.
                velocityY = Mathf.Clamp(velocityY, -m_risingSpeed, m_risingSpeed);
                m_rigidbody2D.velocity = new Vector2(m_rigidbody2D.velocity.x, velocityY);
            }
        }

        if (m_isJumpMode)
        {
            if (other.gameObject.layer == Layer.Trigger)
            {
                m_rigidbody2D.velocity = new Vector2(0.0f, m_risingSpeed);
            }
        }
    }

    #region CustomMethod

    public override void Initialize()
    {
        base.Initialize();

        // Creates the only bullet this enemy uses, parented beside it and kept inactive at the
        // origin until ShotBullet fires it.
        GameObject enemyBullet = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Hippocampus") as GameObject;
        GameObject newEnemyBullet = Instantiate(enemyBullet) as GameObject;
        m_enemybullet = newEnemyBullet.GetComponent<EnemyBullet>();
        m_enemybullet.transform.parent = transform.parent;
        m_enemybullet.transform.position = Vector2.zero;
        m_enemybullet.gameObject.SetActive(false);
    }

    public override void Reset()
    {
        base.Reset();
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyHippocampus;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyHippocampus = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // Acid, Flame, Earth and Light deal 1, Thunder doubles, other types pass through; 3 damage
        // becomes 6 by Thunder and 1 by Flame.
        int newDamage = 0;
        newDamage += damage;
        switch (weaponType)
        {
            case WeaponType.Ice:
                break;
            case WeaponType.Acid:
                newDamage = 1;
                break;
            case WeaponType.Flame:
                newDamage = 1;
                break;
            case WeaponType.Storm:
                break;
            case WeaponType.Thunder:
                newDamage = damage * 2;
                break;
            case WeaponType.Earth:
                newDamage = 1;
                break;
            case WeaponType.Soundwave:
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

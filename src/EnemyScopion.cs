using UnityEngine;
using System.Collections;

/// <summary>
/// Enemy scopion is the enemy behaviour that will shot an enemy bullets to player when it's interval is up
/// </summary>
public sealed class EnemyScopion : Enemy
{
    #region ENEMY BULLET ATTRIBUTES

    /// <summary>
    /// The shot rate how long this enemy will shot it's projectiles
    /// the higher the value that need, the longer this enemy will shot it's projectiles
    /// </summary>
    [SerializeField]
    private float m_shotRate = 1f;
    /// <summary>
    /// The shot tiemr
    /// </summary>
    private float m_shotTimer;
    /// <summary>
    /// The index of behaviour on attack player movement
    /// </summary>
    private int m_behaviourIndex;

    #endregion

    #region ENEMY BULLET REFERENCE OBJECT ATTRIBUTES

    /// <summary>
    /// The enemy bullet object
    /// </summary>
    [Header ("Bullet Reference Object")]
    [SerializeField]
    private EnemyBullet[] m_enemybulletList = new EnemyBullet[3];

    #endregion

    #region LIMIT POSITION REFERENCE ATTRIBUTES

    /// <summary>
    /// The left limit position
    /// </summary>
    [SerializeField]
    [Header("Position Reference Object")]
    private Transform m_leftLimitPos;
    /// <summary>
    /// The right limit position
    /// </summary>
    [SerializeField]
    private Transform m_rightLimitPos;
    /// <summary>
    /// The speed when moving forward and backward
    /// </summary>
    [SerializeField]
    [Header("Extra")]
    private float m_speed = 100f;

    #endregion

    #region CACHE PARAMETER ATTRIBUTES

    /// <summary>
    /// The animator id for move transition parameter
    /// </summary>
    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    /// <summary>
    /// The animator id for shot transition parameter
    /// </summary>
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");

    #endregion

    #region ENEMY METHOD

    /// <summary>
    /// Called when behaviour type is none
    /// </summary>
    protected override void OnNoneState()
    {
        // Behaviour0 fires, Behaviour1 waits for the shot rate, Behaviour2 backs away along the
        // patrol line.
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
    /// <summary>
    /// The behaviour index number 0
    /// </summary>
    private void Behaviour0()
    {
        // A new volley starts only when all three pooled bullets are inactive, so volleys never
        // overlap.
        if (!isDead && !m_enemybulletList[0].gameObject.activeInHierarchy && !m_enemybulletList[1].gameObject.activeInHierarchy && !m_enemybulletList[2].gameObject.activeInHierarchy && isInScreen)
        {
            m_animator.SetTrigger(m_animatorParameterID_Shot);
            StartCoroutine(ShotBulletCoroutine());
            // The index advances right away while the coroutine keeps firing over the next 0.4
            // seconds.
            m_behaviourIndex++;
        }
    }
    /// <summary>
    /// The behaviour index number 1
    /// </summary>
    private void Behaviour1()
    {
        if (m_shotTimer < m_shotRate)
        {
            m_shotTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_shotTimer = 0;
            // After the shot rate elapses the cycle goes back to firing.
            m_behaviourIndex = 0;
        }

        // The 96 horizontal distance check runs in the same frame as the timer, so a close player
        // switches to retreat even after the timer reset.
        if (distanceWithTargetByHorizontal < 96)
        {
            m_animator.SetBool(m_animatorParameterID_Move, true);
            m_behaviourIndex++;
        }
    }
    /// <summary>
    /// The behaviour index number 2
    /// </summary>
    private void Behaviour2()
    {
        // Movement is opposite to facing: facing right it moves left toward the left limit and the
        // reverse, and it stops at the limit.
        if (isFaceRight)
        {
            if (centerPosition.x > m_leftLimitPos.position.x)
            {
                m_rigidbody2D.velocity = new Vector2(-m_speed, m_rigidbody2D.velocity.y);
            }
            else
            {
                m_rigidbody2D.velocity = Vector2.zero;
            }
        }
        else
        {
            if (centerPosition.x < m_rightLimitPos.position.x)
            {
                m_rigidbody2D.velocity = new Vector2(m_speed, m_rigidbody2D.velocity.y);
            }
            else
            {
                m_rigidbody2D.velocity = Vector2.zero;
            }
        }

        // Retreat ends once the horizontal distance exceeds m_detectionRange, so 96 must stay
        // below that range for both states to be reachable.
        if (distanceWithTargetByHorizontal > m_detectionRange)
        {
            m_animator.SetBool(m_animatorParameterID_Move, false);
            m_rigidbody2D.velocity = Vector2.zero;
            m_behaviourIndex = 0;
        }
    }
    /// <summary>
    /// Initialize this object on it's first appereance
    /// </summary>
    public override void Initialize()
    {
        base.Initialize ();
        // Three bullets are created once per enemy and kept under the enemy's parent, so they are
        // not children of the scorpion itself.
        GameObject m_obj = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Scopion") as GameObject;
        {
            GameObject bulletObject;
            for (int i = 0; i < m_enemybulletList.Length; i++)
            {
                // Instantiate enemy bullet prefab
                bulletObject = GameObject.Instantiate(m_obj) as GameObject;
                m_enemybulletList[i] = bulletObject.GetComponent<EnemyBullet>();
                m_enemybulletList[i].transform.parent = transform.parent;
                m_enemybulletList[i].transform.position = Vector2.zero;
                m_enemybulletList[i].gameObject.SetActive(false);
            }
        }
        // This second loop repeats the same position and deactivation for the new bullets.
        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Reset this object when it's dead, it will repooled back to enemy manager
    /// so it can be spawn again when player arrive the spawn pos of the enemy
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_animator.Rebind();
        m_shotTimer = 0;
        m_behaviourIndex = 0;
    }
    /// <summary>
    /// Shot bullet enumenerator
    /// </summary>
    /// <returns>Null</returns>
    private IEnumerator ShotBulletCoroutine()
    {
        float bulletSpeedScale = 1f;
        // The sign makes bullet speed point the way the scorpion faces.
        bulletSpeedScale = isFaceRight ? 1f : -1f;

        // Each bullet is fired only if the enemy is visible at that moment, so a volley can be
        // partial.
        if (isVisible)
        {
            m_enemybulletList[0].gameObject.SetActive(true);
            m_enemybulletList[0].transform.position = shotPosition;
            // The three bullets go out 0.2 seconds apart with speeds 110, 100, 90 and last
            // arguments 0, 30, 60.
            m_enemybulletList[0].SetBullet(isFaceRight, 110f * bulletSpeedScale, 0f);
            AudioManager.instance.PlaySound(100);
        }

        yield return new WaitForSeconds(.2f);

        if (isVisible)
        {
            m_enemybulletList[1].gameObject.SetActive(true);
            m_enemybulletList[1].transform.position = shotPosition;
            m_enemybulletList[1].SetBullet(isFaceRight, 100f * bulletSpeedScale, 30f);
            AudioManager.instance.PlaySound(100);
        }

        yield return new WaitForSeconds(.2f);

        if (isVisible)
        {
            m_enemybulletList[2].gameObject.SetActive(true);
            m_enemybulletList[2].transform.position = shotPosition;
            m_enemybulletList[2].SetBullet(isFaceRight, 90f * bulletSpeedScale, 60f);
            AudioManager.instance.PlaySound(100);
        }
    }
    /// <summary>
    /// Initialize the value of m_hasDefeated
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyScopion;
    }
    /// <summary>
    /// Check this achievemnet and tell the achievement that we completed thyis sectio
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyScopion = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
    /// <summary>
    /// Get total weakness damage based on weapon type the player use
    /// </summary>
    /// <param name="damage">The damage of the projectile send to enemy</param>
    /// <param name="weaponType">The element of the weapon</param>
    /// <returns>Total damage</returns>
    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        int returnValue = 0;
        returnValue += damage;
        switch (weaponType)
        {
            case WeaponType.Ice:
                break;
            case WeaponType.Acid:
                returnValue = damage * 2;
                break;
            case WeaponType.Flame:
                returnValue = damage * 2;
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
                returnValue = damage * 2;
                break;
            default:
                break;
        }
        return returnValue;
    }
    #endregion
}

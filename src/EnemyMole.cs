/*
 * Makes an enemy that stays idle until on screen. It then sways horizontally, reversing direction
 * every second, and throws bullets from a pool of three at m_shotRate intervals. Each pool slot
 * has its own fixed launch velocity in m_bulletVelocityList, so successive shots cycle left-up,
 * straight up and right-up. Initialize builds the pool and the velocities, and Reset puts the mole
 * back to idle.
 */
using UnityEngine;

public sealed class EnemyMole : Enemy
{
    [Header("Extra Attribute")]
    [SerializeField]
    private float m_speed = 20;
    [SerializeField]
    private float m_shotRate = 0.5f;
    [Header("Bullet Reference Object")]
    [SerializeField]
    private EnemyBullet[] m_enemybulletList = new EnemyBullet[3];

    private bool m_isOnMove;
    private int m_bulletIndex;

    /// <summary>
    /// Signed horizontal speed; Initialize sets it to m_speed and each flip negates it.
    /// </summary>
    private float m_scaleSpeed = 1;
    private float m_moveTimer;
    private float m_shotTimer;

    /// <summary>
    /// Indexed by the same m_bulletIndex as the bullet pool, so both arrays need the same length.
    /// </summary>
    private Vector2[] m_bulletVelocityList = new Vector2[3];

    protected override void OnNoneState()
    {
        // Once moving, the mole keeps moving until Reset, even off screen; only shooting checks
        // isInScreen.
        if (m_isOnMove)
        {
            if (m_moveTimer < 1)
            {
                m_moveTimer += GameDataCenter.deltaTime;
            }
            else
            {
                // Example: with m_speed 20, the velocity goes -20, 20, -20 and so on, changing
                // every second, with no vertical component.
                m_scaleSpeed *= -1;
                m_rigidbody2D.velocity = new Vector2(m_scaleSpeed, 0);
                m_moveTimer = 0;
            }

            if (m_shotTimer < m_shotRate)
            {
                m_shotTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_shotTimer = 0;
                // The shot timer restarts even off screen, so the next shot still waits a full
                // m_shotRate.
                if (isInScreen)
                    ShotBullet();
            }
        }
        else
        {
            if (isInScreen)
                m_isOnMove = true;
        }
    }

    /// <summary>
    /// If the current slot's bullet is still active, the shot is skipped but the index still
    /// advances, so the next call tries the next slot.
    /// </summary>
    private void ShotBullet()
    {
        if (!m_enemybulletList[m_bulletIndex].gameObject.activeInHierarchy)
        {
            m_enemybulletList[m_bulletIndex].gameObject.SetActive(true);
            m_enemybulletList[m_bulletIndex].transform.position = bottomPosition;
            m_enemybulletList[m_bulletIndex].SetBullet(m_bulletVelocityList[m_bulletIndex].x, m_bulletVelocityList[m_bulletIndex].y);
            EffectManager.instance.PlayEffect(EffectType.LandingDustSmall,bottomPosition);
        }
        
        m_bulletIndex++;
        if (m_bulletIndex == m_enemybulletList.Length)
            m_bulletIndex = 0;
    }

    public override void Reset()
    {
        base.Reset();

        m_isOnMove = false;
        // Starting the move timer at 1 makes the first moving frame flip direction and apply
        // velocity at once. m_scaleSpeed is not restored here, so the first direction after Reset
        // follows from the last one.
        m_moveTimer = 1;
    }

    public override void Initialize()
    {
        base.Initialize();

        m_scaleSpeed = m_speed;

        GameObject _returnObj = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Mole") as GameObject;
        GameObject _tempObj;
        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            _tempObj = Instantiate(_returnObj) as GameObject;
            m_enemybulletList[i] = _tempObj.GetComponent<EnemyBullet>();
            m_enemybulletList[i].transform.parent = transform.parent;
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }

        m_bulletVelocityList[0] = new Vector2(-100, 200);
        m_bulletVelocityList[1] = new Vector2(0, 200);
        m_bulletVelocityList[2] = new Vector2(100, 200);
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyMole;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyMole = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    /// <summary>
    /// Only Soundwave changes damage, doubling it; every other type passes the damage through.
    /// </summary>
    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        int _damage = 0;
        _damage += damage;

        switch (weaponType)
        {
            case WeaponType.Ice:
                break;
            case WeaponType.Acid:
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
                _damage = damage * 2;
                break;
            case WeaponType.Light:
                break;
        }

        return _damage;
    }
}

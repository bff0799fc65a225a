/*
 * Controls a shielded enemy that faces the target while on screen. It keeps its shield collider up
 * while the player is shooting and for m_guardTime afterwards. When the guard timer runs out and
 * the target is within horizontal detection range, it drops the shield and fires the Shot
 * animation trigger once. _ShotBullet1 and _ShotBullet2 each launch a diagonal pair of pooled
 * bullets. _EndShot restores the shield and re-arms the cycle.
 */
using UnityEngine;

public class EnemyMantis : Enemy
{
    [Header("Extra")]
    [SerializeField]
    private Collider2D m_sheildCollider;

    [SerializeField]
    private Transform m_shotPos_1;

    [Header("Bullet Reference Object")]
    [SerializeField]
    private EnemyBullet[] m_enemybulletList = new EnemyBullet[4];
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");

    /// <summary>
    /// True when a shot may be started. It is cleared when the trigger fires and set again by
    /// _EndShot or Reset.
    /// </summary>
    private bool m_isOnceBehaviour;
    private bool m_isOnShot;

    private float m_guardTimer;

    [SerializeField]
    private float m_guardTime = 2;

    protected override void OnNoneState()
    {
        if (isInScreen)
        {
            LookToTarget();

            // While a shot is under way, only facing updates; the shield stays disabled until
            // _EndShot clears m_isOnShot.
            if (m_isOnShot)
                return;

            // Any player shot restarts the guard window, so a player who keeps firing keeps the
            // shield up.
            if (m_playerMainController.isShooting)
                m_guardTimer = 0;

            // Example: with m_guardTime 2, the shield stays enabled until two seconds pass without
            // the player shooting.
            if (m_guardTimer < m_guardTime)
            {
                m_sheildCollider.enabled = true;
                m_guardTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_sheildCollider.enabled = false;
                // m_isOnceBehaviour makes the trigger fire only once per cycle, even though this
                // branch runs every frame.
                if (distanceWithTargetByHorizontal< m_detectionRange && m_isOnceBehaviour)
                {
                    m_isOnceBehaviour = false;
                    m_isOnShot = true;
                    m_animator.SetTrigger(m_animatorParameterID_Shot);
                }
            }
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        GameObject _returnObj = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Mantis") as GameObject;
        GameObject _tempObj;
        // Instantiates a bullet for every slot, replacing any references assigned in the
        // inspector.
        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            _tempObj = Instantiate(_returnObj) as GameObject;
            m_enemybulletList[i] = _tempObj.GetComponent<EnemyBullet>();
            m_enemybulletList[i].transform.parent = transform.parent;
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }
    }

    public override void Reset()
    {
        base.Reset();

        m_isOnceBehaviour = true;
        m_guardTimer = 0;
        m_isOnShot = false;
        m_animator.Rebind();
        m_sheildCollider.enabled = false;
    }

    public override void Spawn()
    {
        base.Spawn();
        // A spawned mantis starts with its shield enabled, while Reset leaves it disabled.
        m_sheildCollider.enabled = true;
    }

    /// <summary>
    /// Launches bullets 0 and 1 from m_shotPos with horizontal speed 100 toward the facing side and
    /// vertical speeds 45 and -45, giving one upward and one downward diagonal.
    /// </summary>
    private void _ShotBullet1()
    {
        AudioManager.instance.PlaySound(SoundType.FX_Megaman_ChargeShot);

        float _scaleVelocityXByFaceRight = 1;

        if (isFaceRight)
            _scaleVelocityXByFaceRight = 1;
        else
            _scaleVelocityXByFaceRight = -1;

        m_enemybulletList[0].gameObject.SetActive(true);
        m_enemybulletList[0].transform.position = m_shotPos.position;
        m_enemybulletList[0].SetBullet(100 * _scaleVelocityXByFaceRight, 45);
        m_enemybulletList[1].gameObject.SetActive(true);
        m_enemybulletList[1].transform.position = m_shotPos.position;
        m_enemybulletList[1].SetBullet(100 * _scaleVelocityXByFaceRight, -45);
    }

    /// <summary>
    /// Fires the same pair as _ShotBullet1, but from slots 2 and 3 at m_shotPos_1.
    /// </summary>
    private void _ShotBullet2()
    {
        AudioManager.instance.PlaySound(SoundType.FX_Megaman_ChargeShot);

        float _scaleVelocityXByFaceRight = 1;

        if (isFaceRight)
            _scaleVelocityXByFaceRight = 1;
        else
            _scaleVelocityXByFaceRight = -1;

        m_enemybulletList[2].gameObject.SetActive(true);
        m_enemybulletList[2].transform.position = m_shotPos_1.position;
        m_enemybulletList[2].SetBullet(100 * _scaleVelocityXByFaceRight, 45);
        m_enemybulletList[3].gameObject.SetActive(true);
        m_enemybulletList[3].transform.position = m_shotPos_1.position;
        m_enemybulletList[3].SetBullet(100 * _scaleVelocityXByFaceRight, -45);
    }

    /// <summary>
    /// Re-enables the shield and zeroes the guard timer, so a full m_guardTime must pass before the
    /// next shot.
    /// </summary>
    private void _EndShot()
    {
        m_sheildCollider.enabled = true;

        m_isOnceBehaviour = true;
        m_isOnShot = false;
        m_guardTimer = 0.0f;
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyMantis;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyMantis = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    /// <summary>
    /// Flame doubles damage, Thunder and Earth reduce it to 1, and other types pass it through
    /// unchanged.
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
                _damage = damage * 2;
                break;
            case WeaponType.Storm:
                break;
            case WeaponType.Thunder:
                _damage = 1;
                break;
            case WeaponType.Earth:
                _damage = 1;
                break;
            case WeaponType.Soundwave:
                break;
            case WeaponType.Light:
                break;
        }

        return _damage;
    }
}

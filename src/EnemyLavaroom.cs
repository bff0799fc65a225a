/*
 * Drives a lava enemy through a one-way sequence chosen by m_behaviourIndex. It stays hidden until
 * the target is detected, then pops up and hops. After landing it walks, turning at walls. Before
 * its first wall it drops ground-flame bullets at a fixed interval from a pool of five built in
 * Initialize; after that wall it only patrols. OnNoneState runs one step of the current behaviour
 * per call, and each step advances the index when its condition holds. Reset returns the enemy to
 * the hidden step, and GetWeaknessDamage scales incoming damage by weapon type.
 */
using UnityEngine;

public class EnemyLavaroom : Enemy
{
    [SerializeField]
    [Header("Attribute")]
    private float m_moveSpeed = 32f;

    [SerializeField]
    private float m_spawnFlameRate = 1.5f;

    private readonly int m_animatorParameterID_Show = Animator.StringToHash("Show");
    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");

    private EnemyBullet[] m_enemybulletList;
    private float m_spawnFlameTimer;

    /// <summary>
    /// Current step of the sequence: 0 hidden, 1 airborne, 2 walking with flames, 3 walking without
    /// flames.
    /// </summary>
    private int m_behaviourIndex;
    private bool m_isHitFront;
    private int m_groundFlameBulletIndex;

    protected override void OnNoneState()
    {
        UpdateBehaviour();
    }

    /// <summary>
    /// There is no case above 3, and Behaviour3 never advances the index, so step 3 repeats until
    /// Reset.
    /// </summary>
    private void UpdateBehaviour()
    {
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
            case 3:
                Behaviour3();
                break;
        }
    }

    /// <summary>
    /// Runs once, when the target is detected. It nudges the body 4 units up and, if the body is
    /// not already rising, records whether the bottom probe touches ground and launches the body
    /// upward at 80.
    /// </summary>
    private void Behaviour0()
    {
        if (isTargetDetect)
        {
            m_animator.SetTrigger(m_animatorParameterID_Show);
            transform.position = new Vector2(transform.position.x,transform.position.y + 4);

            if (m_rigidbody2D.velocity.y <= 0)
            {
                // The probe is a 1-unit horizontal line from m_bottomPos to its right, tested
                // against the ground layer only.
                isOnGround = Physics2D.Linecast(m_bottomPos.position, new Vector2(m_bottomPos.position.x + 1, m_bottomPos.position.y), 1 << Layer.Ground);
                m_rigidbody2D.velocity = new Vector2(0, 80);
            }
            else
            {
                isOnGround = false;
            }
            m_behaviourIndex++;
        }
    }

    /// <summary>
    /// Ground is re-probed only while vertical velocity is zero or falling, so isOnGround keeps its
    /// last value during the rise.
    /// </summary>
    private void Behaviour1()
    {
        if (m_rigidbody2D.velocity.y <= 0)
        {
            isOnGround = Physics2D.Linecast(m_bottomPos.position, new Vector2(m_bottomPos.position.x + 1, m_bottomPos.position.y), 1 << Layer.Ground);
        }
        
        if (isOnGround)
        {
            m_animator.SetBool(m_animatorParameterID_Move, true);
            m_rigidbody2D.velocity = Vector2.zero;

            // Zeroing the timer here makes the first flame wait a full m_spawnFlameRate after
            // landing.
            m_spawnFlameTimer = 0;
            m_behaviourIndex++;
        }
    }

    /// <summary>
    /// Walks at m_moveSpeed in the facing direction and keeps the current vertical velocity, so
    /// gravity still applies.
    /// </summary>
    private void Behaviour2()
    {
        if (isFaceRight)
            m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
        else
            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);

        if (m_spawnFlameTimer < m_spawnFlameRate)
        {
            m_spawnFlameTimer += GameDataCenter.deltaTime;
        }
        else
        {
            // Once the timer reaches m_spawnFlameRate (1.5 by default), it is not reset until a
            // flame is placed. The ground and wall probes therefore run every frame until the
            // enemy is grounded with no wall ahead.
            isOnGround = Physics2D.Linecast(m_bottomPos.position, new Vector2(m_bottomPos.position.x + 1, m_bottomPos.position.y), 1 << Layer.Ground);
            // The wall probe is a 4-unit vertical line centred on m_shotPos, from 2 below it to 2
            // above.
            m_isHitFront = Physics2D.Linecast(new Vector2(m_shotPos.position.x, m_shotPos.position.y - 2), new Vector2(m_shotPos.position.x, m_shotPos.position.y + 2), 1 << Layer.Ground);

            if (!m_isHitFront && isOnGround)
            {
                m_spawnFlameTimer = 0;
                GetGroundFlameBullet(bottomPosition);
            }
            
            if (m_isHitFront)
            {
                m_rigidbody2D.velocity = Vector2.zero;
                // Reverses facing, and the step moves on to Behaviour3, so no more flames are
                // spawned after the first wall.
                LookToRightSide(!isFaceRight);
                m_behaviourIndex++;
            }
        }
    }

    /// <summary>
    /// Final step: probes for a wall each frame, turns on contact, and keeps walking.
    /// </summary>
    private void Behaviour3()
    {
        m_isHitFront = Physics2D.Linecast(new Vector2(m_shotPos.position.x, m_shotPos.position.y - 2), new Vector2(m_shotPos.position.x, m_shotPos.position.y + 2), 1 << Layer.Ground);
        if (m_isHitFront)
        {
            m_rigidbody2D.velocity = Vector2.zero;
            LookToRightSide(!isFaceRight);
        }

        if (isFaceRight)
            m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
        else
            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
    }

    /// <summary>
    /// Uses m_groundFlameBulletIndex as a ring over the five pooled bullets. If the current slot's
    /// bullet is still active, it returns without placing one or advancing, so that flame is
    /// skipped even though Behaviour2 has already reset its timer. Example: after slot 4 fires, the
    /// index reaches 5, equals the length, and wraps to 0.
    /// </summary>
    private void GetGroundFlameBullet(Vector2 pos)
    {
        if (m_enemybulletList[m_groundFlameBulletIndex].gameObject.activeInHierarchy)
            return;

        m_enemybulletList[m_groundFlameBulletIndex].gameObject.SetActive(false);
        m_enemybulletList[m_groundFlameBulletIndex].gameObject.SetActive(true);
        m_enemybulletList[m_groundFlameBulletIndex].transform.position = pos;
        m_enemybulletList[m_groundFlameBulletIndex].SetBullet(isFaceRight, 0, 0);

        m_groundFlameBulletIndex++;
        if (m_groundFlameBulletIndex == m_enemybulletList.Length)
            m_groundFlameBulletIndex = 0;
    }

    public override void Reset()
    {
        base.Reset();

        m_behaviourIndex = 0;
        m_animator.Rebind();
    }

    public override void Initialize()
    {
        base.Initialize();

        // The pool size is fixed at five here.
        m_enemybulletList = new EnemyBullet[5];
        GameObject _returnObj = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_GroundFlame") as GameObject;
        GameObject _tempObj;
        for (int i = 0; i < 5; i++)
        {
            _tempObj = Instantiate(_returnObj) as GameObject;
            m_enemybulletList[i] = _tempObj.GetComponent<EnemyBullet>();
            // Bullets are parented to the enemy's parent rather than the enemy, so they don't
            // follow its movement once placed.
            m_enemybulletList[i].transform.parent = transform.parent;
            m_enemybulletList[i].transform.localPosition = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyLavaroom;
    }

    /// <summary>
    /// Marks this enemy type as defeated in the stored stats and saves them, then lets the handler
    /// check the defeat-every-type achievement.
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyLavaroom = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    /// <summary>
    /// Returns the raw damage except in two cases: Acid doubles it and Flame forces it to 1.
    /// Example: 3 Acid damage becomes 6, and 3 Flame damage becomes 1.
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
                _damage = damage * 2;
                break;
            case WeaponType.Flame:
                _damage = 1;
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
                break;
        }

        return _damage;
    }
}

/*
 * Runs a dive-bomb enemy as a fixed sequence indexed by m_behaviourIndex. It waits for the target,
 * flies toward it horizontally, stops above it and hovers briefly. It then dives, and on hitting
 * ground it bursts into three pooled bullets. After the burst it plays destroy effects and calls
 * Reset, which returns the index to 0. Initialize fills the bullet pool from a prefab, and step 4
 * does nothing.
 */
using UnityEngine;

public class EnemyMosquito : Enemy
{
    [SerializeField]
    [Header("Attribute")]
    private float m_moveSpeed = 50;
    [Header("Bullet Reference Object")]
    [SerializeField]
    private EnemyBullet[] m_enemybulletList = new EnemyBullet[3];

    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");

    private Vector2 m_forwardVec;
    private Vector2 m_trackingVec;
    private Vector2 m_currentVec;

    private int m_enemybulletIndex;
    private int m_behaviourIndex;
    private float m_behaviourTimer;

    protected override void OnNoneState()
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
            case 4:
                break;
        }
    }

    /// <summary>
    /// Starts only when the target is within horizontal detection range and the enemy is on screen.
    /// It then faces the target and flies level at m_moveSpeed.
    /// </summary>
    private void Behaviour0()
    {
        if (distanceWithTargetByHorizontal < m_detectionRange && isInScreen)
        {
            LookToTarget();

            if (isFaceRight)
                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0);
            else
                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0);

            m_behaviourIndex++;
        }
    }

    private void Behaviour1()
    {
        // Stops once the horizontal gap to the target is under 32 units, leaving the enemy roughly
        // above it.
        if (distanceWithTargetByHorizontal < 32)
        {
            m_rigidbody2D.velocity = Vector2.zero;
            m_behaviourIndex++;
        }
    }

    private void Behaviour2()
    {
        // Hovers for 0.25 seconds, timed with Unity's Time.deltaTime.
        if (m_behaviourTimer < 0.25f)
        {
            m_behaviourTimer += Time.deltaTime;
        }
        else
        {
            m_behaviourTimer = 0;
            AudioManager.instance.PlaySound(SoundType.FX_Crash);
            // Dives straight down at speed 300.
            m_rigidbody2D.velocity = new Vector2(0, -300);
            m_animator.SetTrigger(m_animatorParameterID_Attack);

            m_behaviourIndex++;
        }
    }

    private void Behaviour3()
    {
        // The ground probe is a 12-unit horizontal line centred on m_bottomPos, from 6 left to 6
        // right.
        isOnGround = Physics2D.Linecast(new Vector2(m_bottomPos.position.x + 6, m_bottomPos.position.y), new Vector2(m_bottomPos.position.x - 6, m_bottomPos.position.y), 1 << Layer.Ground);
        if (isOnGround)
        {
            AudioManager.instance.PlaySound(SoundType.FX_Explosion);
            m_behaviourIndex++;

            m_rigidbody2D.velocity = Vector2.zero;
            // Each bullet is deactivated and then activated before being placed at shotPosition,
            // so it restarts even if it is still active from an earlier burst.
            for (int i = 0; i < m_enemybulletList.Length; i++)
            {
                m_enemybulletList[i].gameObject.SetActive(false);
                m_enemybulletList[i].gameObject.SetActive(true);
                m_enemybulletList[i].transform.position = shotPosition;
            }

            // Only the first bullet is randomised, with a horizontal value anywhere from -35 to 35
            // and an upward value of 350. The other two go right at (100, 300) and left at (-100,
            // 250).
            float _randomVerticalVelocity = Random.Range(-35f, 35f);

            m_enemybulletList[0].SetBullet(_randomVerticalVelocity, 350);
            m_enemybulletList[1].SetBullet(100, 300);
            m_enemybulletList[2].SetBullet(-100, 250);

            // Calls Reset, so the index set to 4 above goes back to 0 and the sequence can start
            // over.
            DestroyBySelf();
        }
    }


    /// <summary>
    /// Cycles m_enemybulletIndex over the pool. Each call restarts a bullet at centerPosition with
    /// the facing flag and values 50 and -50, and the index wraps to 0 at the array length.
    /// </summary>
    private void ShotBullet()
    {
        m_enemybulletList[m_enemybulletIndex].gameObject.SetActive(false);
        m_enemybulletList[m_enemybulletIndex].gameObject.SetActive(true);
        m_enemybulletList[m_enemybulletIndex].transform.position = centerPosition;
        m_enemybulletList[m_enemybulletIndex].SetBullet(isFaceRight, 50, -50);

        m_enemybulletIndex++;
        if (m_enemybulletIndex == m_enemybulletList.Length)
            m_enemybulletIndex = 0;
    }

    private void DestroyBySelf()
    {
        EffectManager.instance.PlayEffect(EffectType.DestroyStand, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieDust, centerPosition);
        m_animator.StopPlayback();
        Reset();
    }

    public override void Initialize()
    {
        base.Initialize();

        GameObject _returnObj = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Mosquito") as GameObject;
        GameObject _tempObj;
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

        m_animator.Rebind();
        m_enemybulletIndex = 0;
        m_behaviourIndex = 0;
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyMosquito;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyMosquito = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
}

/*
 * Flower enemy that, while on screen, releases a single pooled bullet. It fires when its animator
 * is in the Stand state, the target is within horizontal range and the player's centre is lower
 * than the flower's. The animator state drives the cycle: setting the Shot bool starts a shot, and
 * in the Standby state a 3 second timer clears the bool and hides the bullet again. Initialize
 * creates the bullet and Reset hides it.
 */
using UnityEngine;

public class EnemyFlower : Enemy
{
    #region Fields
    [Header("Additional Reference Object")]
    [SerializeField]
    private EnemyBullet m_enemybullet;
    private AnimatorStateInfo m_animatorStateInfo;
    private float m_shotTimer;
    [Header("Additional Attribute")]
    [SerializeField]
    private float m_shotBulletSpeed = 160f;
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
    private readonly string m_animatorStateInfoName_Stand = "Stand";
    private readonly string m_animatorStateInfoName_Standby = "Standby";
    #endregion

    #region MonoBehaviour Void Function
    protected override void OnNoneState()
    {
        if (isInScreen)
        {
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

            // Both tests read the state info cached this frame. Firing runs on every frame in
            // which all conditions hold, placing the bullet at shotPosition again each time.
            if (m_animatorStateInfo.IsName(m_animatorStateInfoName_Stand) && distanceWithTargetByHorizontal < m_detectionRange)
            {
                // The player must be lower: a player centre y of 10 under a flower centre y of 40
                // passes, while a player at 50 does not.
                if (m_playerMainController.centerPosition.y < centerPosition.y)
                {
                    m_animator.SetBool(m_animatorParameterID_Shot, true);

                    AudioManager.instance.PlaySound(SoundType.CANO_ThrowBomb);

                    m_enemybullet.gameObject.SetActive(true);
                    m_enemybullet.transform.position = shotPosition;

                    // The first value is zero and the second is the negated m_shotBulletSpeed,
                    // which is -160 with the default.
                    m_enemybullet.SetBullet(0f, -m_shotBulletSpeed);
                }
            }

            if (m_animatorStateInfo.IsName(m_animatorStateInfoName_Standby))
            {
                // The timer only advances while the animator stays in Standby. After 3 s it is
                // zeroed, the Shot bool is cleared, and the bullet is parked at the origin and
                // deactivated.
                if (m_shotTimer < 3f)
                    m_shotTimer += GameDataCenter.deltaTime;

                else
                {
                    m_shotTimer = 0f;

                    m_enemybullet.transform.position = Vector2.zero;
                    m_animator.SetBool(m_animatorParameterID_Shot, false);
                    m_enemybullet.gameObject.SetActive(false);
                }
            }
        }
    }
    #endregion

    #region User Define Void Function
    public override void Reset()
    {
        base.Reset();

        m_enemybullet.transform.position = Vector2.zero;
        m_enemybullet.gameObject.SetActive(false);
    }

    private void ShotBullet()
    {

        m_enemybullet.transform.position = shotPosition;
        m_enemybullet.gameObject.SetActive(true);
    }
    #endregion

    #region Override User Define Void Function
    public override void Initialize()
    {
        base.Initialize();

        GameObject m_prefabBullet = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Flower") as GameObject;

        GameObject tempBullet = Instantiate(m_prefabBullet) as GameObject;

        m_enemybullet = tempBullet.GetComponent<EnemyBullet>();
        // Parented to the flower's parent, so the bullet's world position does not follow the
        // flower.
        m_enemybullet.transform.parent = transform.parent;
        m_enemybullet.transform.position = Vector2.zero;
        m_enemybullet.gameObject.SetActive(false);
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyFlower;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyFlower = true;

        AchievementHandler.instance.SaveAchievementStats();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // Raw damage passes through, except that Ice forces 1 and Flame doubles it: damage 4 gives
        // 1 or 8.
        int calculatedDamage = 0;

        calculatedDamage += damage;

        switch (weaponType)
        {
            case WeaponType.Ice:
                calculatedDamage = 1;
                break;

            case WeaponType.Flame:
                calculatedDamage = damage * 2;
                break;
        }

        return calculatedDamage;
    }
    #endregion
}

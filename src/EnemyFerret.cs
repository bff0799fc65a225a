/*
 * Ferret enemy that faces its target and fires a three-bullet volley from its own pool when the
 * target is within horizontal detection range. Two flags gate firing: m_isOnceShot arms a volley
 * and m_isOnShot marks the cooldown after one. A new volley needs m_shotRate seconds to pass and
 * all three bullets to be inactive. m_isOnceShot starts false, so the ferret fires only after
 * Reset has armed it.
 */
using UnityEngine;
using System;

public class EnemyFerret : Enemy
{
    #region Fields
    [Header("Extra")]
    [SerializeField]
    private float m_shotRate = 3f;
    private float m_shotTimer;
    [SerializeField]
    [Header("Bullet Reference Object")]
    private EnemyBullet[] m_enemybulletList = new EnemyBullet[3];
    private bool m_isOnceShot;
    private bool m_isOnShot;
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
    #endregion

    #region MonoBehaviour Void Function
    protected override void OnNoneState()
    {
        LookToTarget();

        if (m_isOnShot)
        {
            // With the default 3 s rate, the timer grows each frame until it reaches 3. Only then
            // does the else branch check the bullets, and it keeps checking every frame until all
            // three are inactive before rearming.
            if (m_shotTimer < m_shotRate)
                m_shotTimer += GameDataCenter.deltaTime;

            else if (!m_enemybulletList[0].gameObject.activeInHierarchy && !m_enemybulletList[1].gameObject.activeInHierarchy && !m_enemybulletList[2].gameObject.activeInHierarchy)
            {
                m_shotTimer = 0f;
                m_isOnShot = false;
                m_isOnceShot = true;
            }
        }

        // On the frame that rearms, the ferret can fire again at once if the target is still in
        // range.
        if (distanceWithTargetByHorizontal < m_detectionRange && m_isOnceShot)
        {
            m_isOnceShot = false;
            m_isOnShot = true;

            ShotBullet();
        }
    }
    #endregion

    #region User Define Void Function
    void ShotBullet()
    {
        m_animator.SetTrigger(m_animatorParameterID_Shot);
        AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBullet);

        // Each bullet is switched off and on, so one still in flight goes through Unity's disable
        // and enable callbacks again. It is then moved to shotPosition before SetBullet starts it.
        for (int i = 0; i < 3; i++)
        {
            m_enemybulletList[i].gameObject.SetActive(false);

            m_enemybulletList[i].gameObject.SetActive(true);
            m_enemybulletList[i].transform.position = shotPosition;
        }

        // The three calls are symmetric: the outer pair shares 120 with opposite signs on 50, and
        // the middle bullet uses 150 and 0.
        m_enemybulletList[0].SetBullet(isFaceRight, 120f, 50f);
        m_enemybulletList[1].SetBullet(isFaceRight, 150f, 0f);
        m_enemybulletList[2].SetBullet(isFaceRight, 120f, -50f);
    }
    #endregion

    #region Override User Define Void Function
    public override void Initialize()
    {
        base.Initialize();

        GameObject m_prefabBullet = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Ferret") as GameObject;

        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            GameObject tempBullet = Instantiate(m_prefabBullet) as GameObject;

            m_enemybulletList[i] = tempBullet.GetComponent<EnemyBullet>();
            // Bullets are parented to the ferret's parent, not to the ferret, so moving the ferret
            // does not drag bullets already fired.
            m_enemybulletList[i].transform.parent = transform.parent;
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }
    }

    public override void Reset()
    {
        base.Reset();

        m_isOnceShot = true;
        m_isOnShot = false;
        m_shotTimer = 0f;
    }

    public override void Spawn()
    {
        base.Spawn();
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyFerret;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyFerret = true;

        AchievementHandler.instance.SaveAchievementStats();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // The result starts as the raw damage. Ice forces 1 and Acid forces 2 whatever the input,
        // Light doubles it, and any other type passes it through. For damage 5 that gives 1, 2, 10
        // or 5.
        int calculatedDamage = 0;

        calculatedDamage += damage;

        switch (weaponType)
        {
            case WeaponType.Ice:
                calculatedDamage = 1;
                break;
            case WeaponType.Acid:
                calculatedDamage = 2;
                break;
            case WeaponType.Light:
                calculatedDamage = damage * 2;
                break;
        }

        return calculatedDamage;
    }
    #endregion
}

/*
 * Frog enemy that, while the target is within detection range, triggers its Attack animation once
 * every m_attackRate seconds. It owns a pool of three bullets that _ShotBullet launches together.
 * A shield collider is switched off by Reset and back on by Spawn and SpawnInvisible. Initialize
 * builds the bullet pool, and Reset clears the attack cycle and hides bullets left out if the frog
 * had died.
 */
using UnityEngine;
using System.Collections;

public class EnemyFrog : Enemy
{
    #region Fields
    [SerializeField]
    [Header("Reference Object")]
    private Collider2D m_shieldCollider;
    private bool m_isOnAttacking;
    private float m_attackTimer;
    [Header("Extra Attribute")]
    [SerializeField]
    private float m_attackRate = 1f;
    [Header("Bullet Reference Object")]
    [SerializeField]
    private EnemyBullet[] m_enemybulletList = new EnemyBullet[3];
    private bool m_isOnceAttack = true;
    private int m_animatorParameterID_Attack = Animator.StringToHash("Attack");
    #endregion

    #region MonoBehaviour Void Function
    protected override void OnNoneState()
    {
        // Nothing updates outside this range, so a cooldown pauses mid-way and resumes when the
        // target returns.
        if (distanceWithTargetByRange < m_detectionRange)
        {
            if (m_isOnceAttack)
            {
                m_attackTimer = 0f;
                m_isOnceAttack = false;
                m_isOnAttacking = true;

                m_animator.SetTrigger(m_animatorParameterID_Attack);
            }


            // With the default 1 s rate, the trigger fires and the timer climbs to 1. On the
            // following frame the else branch rearms, and on the frame after that the trigger
            // fires again.
            if (m_isOnAttacking && m_attackTimer < m_attackRate)
                m_attackTimer += GameDataCenter.deltaTime;

            else
            {
                m_isOnceAttack = true;
                m_isOnAttacking = false;
            }
        }
    }
    #endregion

    #region Override User Define Void Function
    public override void Initialize()
    {
        base.Initialize();

        GameObject m_prefabBullet = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Frog") as GameObject;

        // Creates exactly three bullets, matching the three slots _ShotBullet passes to SetBullet.
        for (int i = 0; i < 3; i++)
        {
            GameObject tempBullet = Instantiate(m_prefabBullet) as GameObject;

            m_enemybulletList[i] = tempBullet.GetComponent<EnemyBullet>();
            m_enemybulletList[i].transform.parent = transform.parent;
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }
    }

    public override void Reset()
    {
        // Bullets are hidden only when the frog is dead at this point. isDead is read before
        // base.Reset runs.
        if (isDead)
        {
            for (int i = 0; i < m_enemybulletList.Length; i++)
                m_enemybulletList[i].gameObject.SetActive(false);
        }

        base.Reset();

        m_shieldCollider.enabled = false;

        m_attackTimer = 0f;
        m_isOnceAttack = true;
        m_isOnAttacking = false;
    }

    public override void Spawn()
    {
        base.Spawn();

        // The extra activation applies only when the frog is inside the current area, as it stands
        // after base.Spawn.
        if (isInArea)
        {
            gameObject.layer = Layer.Enemy;

            m_spriteRenderer.enabled = true;
            isEnable = true;
            isDead = false;
            m_shieldCollider.enabled = true;
        }
    }

    /// <summary>
    /// The invisible respawn from Enemy.Update turns the shield back on too.
    /// </summary>
    protected override void SpawnInvisible()
    {
        base.SpawnInvisible();
        m_shieldCollider.enabled = true;
    }

    public void _ShotBullet()
    {
        // A dead frog fires nothing. Otherwise each bullet is toggled off and on, placed at
        // shotPosition and given its own pair of values.
        if (!isDead)
        {
            for (int i = 0; i < m_enemybulletList.Length; i++)
            {
                m_enemybulletList[i].gameObject.SetActive(false);

                m_enemybulletList[i].gameObject.SetActive(true);
                m_enemybulletList[i].transform.position = shotPosition;
            }

            m_enemybulletList[0].SetBullet(isFaceRight, 160f, 350f);
            m_enemybulletList[1].SetBullet(isFaceRight, 100f, 330f);
            m_enemybulletList[2].SetBullet(isFaceRight, 30f, 420f);

            EffectManager.instance.PlayEffect(EffectType.LandingDust, shotPosition);
            AudioManager.instance.PlaySound(SoundType.ENEMY_HermitStomping);
        }
    }

    IEnumerator AttackCoroutine()
    {
        m_animator.SetTrigger(m_animatorParameterID_Attack);

        yield return new WaitForSeconds(m_attackRate);

        m_isOnceAttack = true;
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyFrog;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyFrog = true;

        AchievementHandler.instance.SaveAchievementStats();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // Ice forces 1, Light doubles the damage, and other types pass it through: damage 6 gives
        // 1, 12 or 6.
        int calculatedDamage = 0;

        calculatedDamage += damage;

        switch (weaponType)
        {
            case WeaponType.Ice:
                calculatedDamage = 1;
                break;

            case WeaponType.Light:
                calculatedDamage = damage * 2;
                break;
        }

        return calculatedDamage;
    }
    #endregion
}

/*
 * Fires an earth shot that flies straight or diagonally and then becomes a gravity well. Touching
 * an enemy starts the explosion at once, while touching ground or a Block freezes the animation
 * and starts it 0.1 seconds later. While exploding, Update widens the trigger to m_explosionRange,
 * pulses damage every m_explosingRate seconds to listed enemies within 64 units, and stops after
 * m_explosingTime. Light on-screen enemies are added to m_enemyList and pulled toward the shot;
 * OnDisable releases the living ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletEarth : Bullet
{
    #region 引用
    [SerializeField]
    CircleCollider2D m_circleCollider2D;
    [SerializeField]
    Animator m_animator;
    #endregion

    #region 判断变量
    /// <summary>
    /// Set with m_stickingOnWallTimer on ground or Block contact; Update turns it into an explosion
    /// once 0.1 seconds of GameDataCenter.time have passed.
    /// </summary>
    bool m_isStickingOnWall;
    bool m_isExplosing;
    /// <summary>
    /// True only on pulse frames, when ApplyDamageToEnemy runs.
    /// </summary>
    bool m_isAttacking;
    #endregion

    #region 计时器
    float m_explosingTimer;
    float m_explosingRateTimer;
    float m_stickingOnWallTimer;
    #endregion

    #region 攻击参数
    [Header("Additional Attribute")]
    [SerializeField]
    float m_speed = 100;
    [SerializeField]
    float m_explosionRange = 120.0f;
    [SerializeField]
    float m_explosingTime = 2.5f;
    [SerializeField]
    float m_explosingRate = 0.8f;
    #endregion

    #region 受影响者列表
    List<Enemy> m_enemyList = new List<Enemy>();
    #endregion

    #region AnimatorParameter
    readonly int m_animatorParameterID_Boom = Animator.StringToHash("Boom");
    #endregion

    #region UnityCallBacks
    private void Update()
    {
        if (m_isStickingOnWall && GameDataCenter.time > m_stickingOnWallTimer + 0.1f)
            m_isExplosing = true;
        if (m_isExplosing)
        {
            // The trigger grows from the 8-unit flight radius to 120 by default, so more enemies
            // enter while it explodes.
            m_circleCollider2D.radius = m_explosionRange;
            m_animator.speed = 1.0f;
            m_animator.SetBool(m_animatorParameterID_Boom, true);
            // The rate timer climbs to m_explosingRate and resets on the next frame, which is the
            // pulse frame; with 0.8 and 2.5, pulses land near 0.8, 1.6 and 2.4 seconds, about
            // three per explosion.
            if (m_explosingRateTimer < m_explosingRate)
            {
                m_explosingRateTimer += GameDataCenter.deltaTime;
                m_isAttacking = false;
            }
            else
            {
                m_explosingRateTimer = 0.0f;
                m_isAttacking = true;
            }
            if (m_isAttacking)
                ApplyDamageToEnemy();
            // After m_explosingTime the explosion and wall state end; SetBullet, not this branch,
            // clears the timer.
            if (m_explosingTimer < m_explosingTime)
                m_explosingTimer += GameDataCenter.deltaTime;
            else
            {
                m_isExplosing = false;
                m_isStickingOnWall = false;
                m_animator.SetBool(m_animatorParameterID_Boom, false);
            }
        }
    }
    private void OnDisable()
    {
        // Ends the pull on each enemy still alive before the list is cleared.
        if (m_enemyList.Count > 0)
        {
            for (int i = 0; i < m_enemyList.Count; i++)
            {
                if (!m_enemyList[i].isDead)
                    m_enemyList[i].EndGravityState();
            }
        }
        m_enemyList.Clear();
        transform.localPosition = Vector2.zero;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == Layer.Enemy)
        {
            m_isExplosing = true;
            m_rigidbody2D.velocity = Vector2.zero;
            var enemyId = other.transform.GetInstanceID();
            // Looks the enemy up by its transform's instance ID, the same key the other shots pass
            // to ApplyDamageToEnemy.
            Enemy enemy = PlayDataCenter.instance.enemyDictionary[enemyId];
            if (enemy.isInScreen)
            {
                // Light enemies are pulled in with strength 20 and damaged later by pulses; others
                // take one immediate hit, and only if their centre is within 64 units.
                if (enemy.weight == Enemy.Weight.Light)
                {
                    m_enemyList.Add(enemy);
                    enemy.StartGravityState(new Vector2(transform.position.x, transform.position.y), 20.0f);
                }
                else
                {
                    var dir = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), enemy.centerPosition);
                    if (dir < 64.0f)
                        enemy.ApplyDamage(damage, WeaponType.Earth);
                }
            }
        }
        if (other.gameObject.layer == Layer.Ground || other.CompareTag("Block"))
        {
            // Freezing the animator holds the flight frame until the explosion sets its speed back
            // to 1.
            m_animator.speed = 0.0f;
            m_isStickingOnWall = true;
            m_stickingOnWallTimer = GameDataCenter.time;
            m_rigidbody2D.velocity = Vector2.zero;
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("MainCamera"))
        {
            PutBullet();
            m_rigidbody2D.velocity = Vector2.zero;
        }
    }
    #endregion

    #region Method
    public override void SetBullet(bool faceright, float xSpeed, float ySpeed)
    {
        m_explosingTimer = m_explosingRateTimer = 0.0f;
        m_isAttacking = m_isExplosing = m_isStickingOnWall = false;
        m_animator.speed = 1.0f;
        m_circleCollider2D.radius = 8.0f;
        if (faceright)
        {
            m_speed = Mathf.Abs(m_speed);
            transform.localScale = new Vector2(1.0f, 1.0f);
        }
        else
        {
            m_speed = -Mathf.Abs(m_speed);
            transform.localScale = new Vector2(-1.0f, 1.0f);
        }
        // Vertical input picks the angle: with m_speed 100 facing left, up gives (-100, 100), down
        // (-100, -100) and none (-100, 0).
        if (InputController.verticalInput > 0.0f)
            m_rigidbody2D.velocity = new Vector2(m_speed, Mathf.Abs(m_speed));
        else if (InputController.verticalInput < 0.0f)
            m_rigidbody2D.velocity = new Vector2(m_speed, -Mathf.Abs(m_speed));
        else
            m_rigidbody2D.velocity = new Vector2(m_speed, 0);
    }
    public override void PutBullet()
    {
        m_weaponDataCenter.PutBullet(this, WeaponType.Earth, false);
    }
    protected override void Initialize()
    {
        base.Initialize();
        damage = m_weaponDataCenter.earthAttribute.unchargeDamage;
        gameObject.SetActive(false);
    }
    void ApplyDamageToEnemy()
    {
        for (int i = 0; i < m_enemyList.Count; i++)
        {
            if (!m_enemyList[i].isDead)
            {
                // Only enemies within 64 units of the centre are hurt, even though the trigger
                // reaches m_explosionRange.
                var dir = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), m_enemyList[i].centerPosition);
                if (dir < 64.0f)
                    m_enemyList[i].ApplyDamage(damage, WeaponType.Earth);
            }
        }
    }
    /// <summary>
    /// Same as PutBullet.
    /// </summary>
    void _PutBullet()
    {
        m_weaponDataCenter.PutBullet(this, WeaponType.Earth, false);
    }
    #endregion
}

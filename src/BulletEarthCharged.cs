/*
 * Launches a charged earth shot straight up that is exploding from the moment SetBullet runs. Its
 * first exploding Update starts a vertical camera shake lasting m_explosingTime, unless one is
 * already running. Update then widens the trigger to m_explosionRange and pulses every
 * m_explosingRate seconds, damaging listed enemies and deactivating listed enemy bullets within 64
 * units. Non-heavy on-screen enemies and gravity-affected enemy bullets that enter are pulled
 * toward it. After m_explosingTime the End trigger fires, and both pooling methods stop the shake
 * before returning the shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletEarthCharged : Bullet
{
    #region 引用
    /// <summary>
    /// Cached in Initialize and read for every pull centre and distance check.
    /// </summary>
    Transform _transform;
    [SerializeField]
    CircleCollider2D m_circleCollider2D;
    [SerializeField]
    Animator m_animator;
    #endregion

    #region 判断变量
    bool m_isExplosing;
    bool m_isAttacking;
    /// <summary>
    /// Lets the shake start on only the first exploding frame of each shot.
    /// </summary>
    bool m_isOnceCameraShake;
    #endregion

    #region 计时器
    float m_explosingTimer;
    float m_explosingRateTimer;
    #endregion

    #region 攻击参数
    [Header("Additional Attribute")]
    [SerializeField]
    float m_speed = 100;
    [SerializeField]
    float m_explosionRange = 190.0f;
    [SerializeField]
    float m_explosingTime = 3.5f;
    [SerializeField]
    float m_explosingRate = 1.0f;
    #endregion

    #region 受影响者列表
    List<Enemy> m_enemyList = new List<Enemy>();
    List<EnemyBullet> m_enemybulletList = new List<EnemyBullet>();
    #endregion

    #region AnimatorParameter
    readonly int m_animatorParameterID_End = Animator.StringToHash("End");
    #endregion
    #region UnityCallBacks
    private void Update()
    {
        if (m_isExplosing)
        {
            // If a shake is already running, this returns early and skips the rest of Update once;
            // the flag is cleared either way, so no second shake is requested.
            if (m_isOnceCameraShake)
            {
                m_isOnceCameraShake = false;
                if (CameraController.instance.isOnShaking)
                    return;
                CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 1.0f, false, 0.0f, m_explosingTime);
            }
            m_circleCollider2D.radius = m_explosionRange;
            // Same pulse timing as the uncharged shot: with rate 1.0 and time 3.5, pulses land
            // near 1, 2 and 3 seconds.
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
            {
                ApplyDamageToEnemy();
                ApplyDamageToEnemyBullet();
            }
            if (m_explosingTimer < m_explosingTime)
                m_explosingTimer += GameDataCenter.deltaTime;
            else
            {
                m_isExplosing = false;
                // Only triggers the end animation; the shot stays active until _PutBullet or the
                // camera exit pools it.
                m_animator.SetTrigger(m_animatorParameterID_End);
            }
        }
    }
    private void OnDisable()
    {
        if (m_enemyList.Count > 0)
        {
            for (int i = 0; i < m_enemyList.Count; i++)
            {
                // Releases every held enemy, dead ones included, and every held enemy bullet.
                m_enemyList[i].EndGravityState();
            }
        }
        if (m_enemybulletList.Count > 0)
        {
            for (int i = 0; i < m_enemybulletList.Count; i++)
            {
                m_enemybulletList[i].EndGravityState();
            }
        }
        m_enemyList.Clear();
        m_enemybulletList.Clear();
        transform.localPosition = Vector2.zero;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == Layer.Enemy)
        {
            var enemyId = other.transform.GetInstanceID();
            Enemy enemy = PlayDataCenter.instance.enemyDictionary[enemyId];
            // Heavy enemies and off-screen enemies are neither pulled nor damaged by this shot.
            if (enemy.isInScreen && enemy.weight != Enemy.Weight.Heavy)
            {
                m_enemyList.Add(enemy);
                // Pull strength 48, against 20 for the uncharged shot.
                enemy.StartGravityState(new Vector2(_transform.position.x, _transform.position.y), 48.0f);
            }
        }
        if (other.gameObject.layer == Layer.EnemyBullet)
        {
            var enemybulletId = other.transform.GetInstanceID();
            EnemyBullet enemybullet = PlayDataCenter.instance.enemybulletDictionary[enemybulletId];
            if (enemybullet.gravityAffect)
            {
                m_enemybulletList.Add(enemybullet);
                enemybullet.StartGravityState(new Vector2(_transform.position.x, _transform.position.y), 48.0f);
            }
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
    void ApplyDamageToEnemy()
    {
        if (m_enemyList.Count == 0) return;
        for (int i = 0; i < m_enemyList.Count; i++)
        {
            if (!m_enemyList[i].isDead)
            {
                var dir = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), m_enemyList[i].centerPosition);
                if (dir < 64.0f)
                    m_enemyList[i].ApplyDamage(damage, WeaponType.Earth);
            }
        }
    }
    void ApplyDamageToEnemyBullet()
    {
        if (m_enemybulletList.Count == 0) return;
        for (int i = 0; i < m_enemybulletList.Count; i++)
        {
            // Only bullets still active count; within 64 units they are removed by deactivation
            // rather than damaged.
            if (m_enemybulletList[i].gameObject.activeInHierarchy)
            {
                var dir = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), m_enemybulletList[i].transform.position);
                if (dir < 64.0f)
                    m_enemybulletList[i].gameObject.SetActive(false);
            }
        }
    }
    public override void SetBullet(bool faceright, float xSpeed, float ySpeed)
    {
        m_explosingTimer = m_explosingRateTimer = 0;
        m_isAttacking = false;
        // Explosion starts at launch, so no collision is needed.
        m_isExplosing = true;
        m_isOnceCameraShake = true;
        if (faceright)
        {
            transform.localScale = new Vector2(1.0f, 1.0f);
        }
        else
        {
            transform.localScale = new Vector2(-1.0f, 1.0f);
        }
        // Facing only mirrors the sprite; the velocity is vertical, for example (0, 100).
        m_rigidbody2D.velocity = new Vector2(0, m_speed);
    }
    public override void PutBullet()
    {
        // Ends the shake even when the shot leaves the camera before the explosion finishes.
        CameraController.instance.StopShakeCamera();
        m_weaponDataCenter.PutBullet(this, WeaponType.Earth, true);
    }
    /// <summary>
    /// Identical to PutBullet.
    /// </summary>
    void _PutBullet()
    {
        CameraController.instance.StopShakeCamera();
        m_weaponDataCenter.PutBullet(this, WeaponType.Earth, true);
    }
    protected override void Initialize()
    {
        base.Initialize();
        _transform = transform;
        damage = m_weaponDataCenter.earthAttribute.chargedDamage;
        gameObject.SetActive(false);
    }
    #endregion
}

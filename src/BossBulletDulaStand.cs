/*
 * Runs a boss projectile with one of four behaviours (ice, storm, thunder or light) chosen by
 * SetBulletType. OnEnable resets the state and installs the empty UpdateByStand, so Update can
 * call CurrentBehaviour without a null check until a type is set. Each behaviour waits for an
 * outside caller to set isAttack before acting. Contact damage comes from OnTriggerStay2D while
 * the bullet is not turned, and the ice path releases three pooled child bullets.
 */
using System;
using UnityEngine;

public class BossBulletDulaStand : EnemyBullet
{
    [Header("Attribute")]
    public bool isAttack;
    /// <summary>
    /// Public and written by SetBulletType. The trigger handlers read it to apply the storm and
    /// thunder rules.
    /// </summary>
    public WeaponType m_type;
    [SerializeField]
    private float m_moveSpeed = 200.0f;

    [Header("Additional Reference")]
    [SerializeField]
    private Animator m_animator;
    [SerializeField]
    private EnemyBullet[] m_iceBulletList = new EnemyBullet[3];

    /// <summary>
    /// Step of the active behaviour. Several later states have no body, and there the bullet just
    /// keeps its current rigidbody velocity.
    /// </summary>
    private int m_stateIndex;
    private bool m_isTurned;
    private float m_stateTimer;
    /// <summary>
    /// Scratch vectors for the thunder homing and the storm aim. They are stored as fields but are
    /// only used within a single update.
    /// </summary>
    private Vector2 m_bulletPos;
    private Vector2 m_forwardVec;
    private Vector2 m_trackingVec;
    private Vector2 m_currentVec;

    private readonly int m_animatorPropertyID_Weapon = Animator.StringToHash("Weapon");
    private Action CurrentBehaviour;

    protected override void OnEnable()
    {
        m_animator.Rebind();
        for (int i = 0; i < m_iceBulletList.Length; i++)
        {
            m_iceBulletList[i].gameObject.SetActive(false);
        }
        m_spriteRenderer.enabled = true;
        m_stateIndex = 0;
        m_stateTimer = 0;
        m_isTurned = false;
        isAttack = false;

        CurrentBehaviour = UpdateByStand;
    }
    protected override void Update()
    {
        CurrentBehaviour();
    }
    /// <summary>
    /// A storm bullet touching ground fires the End animator trigger. No other type reacts here.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == Layer.Ground && m_type == WeaponType.Storm)
        {
            m_animator.SetTrigger("End");
        }
    }
    /// <summary>
    /// A thunder bullet resets after its first hit, while the other types keep damaging on every
    /// physics step of contact.
    /// </summary>
    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (!m_isTurned && other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
            if (m_type == WeaponType.Thunder)
            {
                Reset();
            }
        }
    }
    protected override void OnTriggerExit2D(Collider2D other)
    {
        base.OnTriggerExit2D(other);
    }

    private void UpdateByStand()
    {

    }
    /// <summary>
    /// Ice path. While waiting in state 0 it plays a frost effect at a random spot within 8 units
    /// on each axis every 0.25 seconds. On attack it hides itself and releases three child bullets
    /// from its position.
    /// </summary>
    private void UpdateByIce()
    {
        switch (m_stateIndex)
        {
            case 0:
                // The timer is tested before it grows, so with deltaTime 0.1 it reads 0, 0.1, 0.2
                // and 0.3, and the effect plays on every fourth update.
                if(m_stateTimer < 0.25f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    float offsetX = UnityEngine.Random.Range(-8.0f, 8.0f);
                    float offsetY = UnityEngine.Random.Range(-8.0f, 8.0f);
                    EffectManager.instance.PlayEffect(EffectType.IceForsty, new Vector2(transform.position.x + offsetX, transform.position.y + offsetY));
                }
                // isAttack is checked in the same frame as the timer, so the attack can start
                // partway through an interval.
                if(isAttack)
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex++;
                    m_spriteRenderer.enabled = false;
                    m_isTurned = true;
                    AudioManager.instance.PlaySound(SoundType.CANO_ThunderDamageField);

                    for (int i = 0; i < m_iceBulletList.Length; i++)
                    {
                        m_iceBulletList[i].gameObject.SetActive(true);
                        m_iceBulletList[i].transform.position = transform.position;
                    }
                    m_iceBulletList[0].SetBullet(true, 0.0f, (-300.0f));
                    m_iceBulletList[1].SetBullet(false, (-300.0f), (-300.0f));
                    m_iceBulletList[2].SetBullet(true, 300.0f, (-300.0f));
                }
                break;
            case 1:
                break;
        }       
    }
    /// <summary>
    /// Thunder path. State 0 gives a first push through the base SetBullet(float, float), state 1
    /// steers toward the player for 2 seconds, and the later states leave the velocity as it is.
    /// </summary>
    private void UpdataByThunder()
    {
        switch (m_stateIndex)
        {
            case 0:
                if (isAttack)
                {
                    // The player's side picks the sign of the first value: -32 when the player is
                    // to the right, 32 when to the left.
                    if (m_playerMainController.centerPosition.x > transform.position.x)
                    {
                        SetBullet(-32.0f, 16.0f);
                    }
                    else
                    {
                        SetBullet(32.0f, 16.0f);
                    }
                    AudioManager.instance.PlaySound(SoundType.ENEMYATTACK_ThunderDamageField);
                    m_stateIndex++;
                }
                break;
            case 1:
                if (!m_playerMainController.isDead)
                {
                    m_bulletPos = transform.position;
                    // Normalizing a zero velocity gives a zero vector, so a stopped bullet falls
                    // back to aiming straight at the player.
                    m_currentVec = m_rigidbody2D.velocity.normalized;
                    m_trackingVec = (m_playerMainController.centerPosition - m_bulletPos).normalized;
                    // Adds 0.3 of the unit vector toward the player onto the current heading, so
                    // the bullet turns gradually at a fixed speed of 120. Example: heading (1, 0)
                    // with the player straight up (0, 1) gives (1, 0.3), normalized to about
                    // (0.958, 0.287), which is a velocity of about (115, 34).
                    m_forwardVec = (m_currentVec + 0.3f * m_trackingVec).normalized;
                    m_rigidbody2D.velocity = m_forwardVec * 120.0f;
                }
                if (m_stateTimer < 2.0f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex++;
                }
                break;
            case 2:
                break;
            case 3:
                break;
        }
    }
    /// <summary>
    /// Storm path. It aims once at the player's center at half the move speed, 100 units with the
    /// default 200. After that, only the ground trigger in OnTriggerEnter2D acts.
    /// </summary>
    private void UpdateByStorm()
    {
        switch (m_stateIndex)
        {
            case 0:
                if (isAttack)
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex++;
                    AudioManager.instance.PlaySound(SoundType.CANO_StormDamageField);
                    if (!m_playerMainController.isDead)
                    {
                        m_bulletPos = transform.position;
                        m_trackingVec = (m_playerMainController.centerPosition - m_bulletPos).normalized;
                        m_rigidbody2D.velocity = m_trackingVec * m_moveSpeed * 0.5f;
                    }
                }
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }
    /// <summary>
    /// Light path, a single check on attack. It damages and resets only when the player faces this
    /// bullet: standing to its right while facing left, or to its left while facing right.
    /// Otherwise the sprite stays hidden in state 1 with no further action.
    /// </summary>
    private void UpdateByLight()
    {
        switch (m_stateIndex)
        {
            case 0:
                if (isAttack)
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex++;
                    m_spriteRenderer.enabled = false;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotLightBullet);
                    if (m_playerMainController.centerPosition.x > transform.position.x && m_playerMainController.isFaceRight == false)
                    {
                        if (!m_playerMainController.isOnBuffer)
                        {
                            ApplyDamageToPlayer(attackPoint);
                            Reset();
                        }
                    }
                    else if (m_playerMainController.centerPosition.x < transform.position.x && m_playerMainController.isFaceRight == true)
                    {
                        if (!m_playerMainController.isOnBuffer)
                        {
                            ApplyDamageToPlayer(attackPoint);
                            Reset();
                        }
                    }
                }
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }

    /// <summary>
    /// Types outside these four keep the current delegate, which after OnEnable is the empty
    /// UpdateByStand.
    /// </summary>
    public void SetBulletType(WeaponType type)
    {
        m_type = type;
        switch (type)
        {
            case WeaponType.Ice:
                CurrentBehaviour = UpdateByIce;
                break;
            case WeaponType.Storm:
                CurrentBehaviour = UpdateByStorm;
                break;
            case WeaponType.Thunder:
                CurrentBehaviour = UpdataByThunder;
                break;
            case WeaponType.Light:
                CurrentBehaviour = UpdateByLight;
                break;
        }
        m_animator.SetInteger(m_animatorPropertyID_Weapon, (int)m_type);
    }
    /// <summary>
    /// Starts with the ice pool inactive. OnEnable disables it again on every reuse.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        for (int i = 0; i < m_iceBulletList.Length; i++)
        {
            m_iceBulletList[i].gameObject.SetActive(false);
        }
    }
}

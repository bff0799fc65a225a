/*
 * Drives a boss projectile that flies at the player and, on landing, either releases pooled child
 * bullets or opens a timed ground effect, depending on the weapon type given to SetBulletType.
 * SetBulletType stores the type and points CurrentBehaviour at one of four state machines, which
 * Update runs every frame. Each machine waits in state 0 until an outside caller sets isAttack,
 * then launches toward the player's center and watches isOnGround to move on. The acid, flame and
 * soundwave paths hide this sprite, start their children and call Reset once every child has gone
 * inactive. The earth path instead calls ApplyForce on the player for a timed window.
 */
using System;
using UnityEngine;

public class BossBulletDulaGround : EnemyBullet
{
    [Header("Attribute")]
    public bool isAttack;

    [SerializeField]
    private WeaponType m_type;
    [SerializeField]
    private float m_moveSpeed = 200.0f;

    [Header("Additional Reference")]
    [SerializeField]
    private Animator m_animator;
    [SerializeField]
    private Transform m_bottomPosLeft;
    [SerializeField]
    private Transform m_bottomPosRight;

    [Header("EnemyBullet Reference")]
    [SerializeField]
    private EnemyBullet[] m_acidBulletList = new EnemyBullet[3];
    [SerializeField]
    private EnemyBullet[] m_flameBulletList = new EnemyBullet[2];
    [SerializeField]
    private EnemyBullet[] m_soundwaveBulletList = new EnemyBullet[2];

    /// <summary>
    /// Current step of the active state machine. OnEnable sets it to 0, and each step advances it
    /// by one.
    /// </summary>
    private int m_stateIndex;
    /// <summary>
    /// Set when the acid, flame or soundwave path lands and hides the sprite. While it is set,
    /// OnTriggerStay2D deals no damage unless m_isOnGravity is also set.
    /// </summary>
    private bool m_isTurned;
    /// <summary>
    /// True only during the earth path's force window, from landing in state 1 until state 3.
    /// </summary>
    private bool m_isOnGravity;
    /// <summary>
    /// Seconds spent in the current timed step, advanced by GameDataCenter.deltaTime. Only the
    /// earth path's state 2 reads it.
    /// </summary>
    private float m_stateTimer;

    private readonly int m_animatorPropertyID_Weapon = Animator.StringToHash("Weapon");
    /// <summary>
    /// Per-type update delegate chosen by SetBulletType. OnEnable leaves it unchanged, so a reused
    /// bullet keeps its last type until SetBulletType is called again.
    /// </summary>
    private Action CurrentBehaviour;

    /// <summary>
    /// Casts a line between the two bottom markers against the Ground layer only; 1 &lt;&lt;
    /// Layer.Ground is a one-bit mask. Landing counts as soon as any ground collider crosses that
    /// segment.
    /// </summary>
    private bool isOnGround
    {
        get
        {
            return Physics2D.Linecast(new Vector2(m_bottomPosLeft.position.x, m_bottomPosLeft.position.y),
                                      new Vector2(m_bottomPosRight.position.x, m_bottomPosRight.position.y),
                                      1 << Layer.Ground);
        }
    }
    /// <summary>
    /// Measures from the player's transform, while isPlayerOnRightside compares against the
    /// player's centerPosition.
    /// </summary>
    private float distanceWithPlayerByHorizontal
    {
        get
        {
            return Mathf.Abs(m_playerMainController.transform.position.x - transform.position.x);
        }
    }
    private bool isPlayerOnRightside
    {
        get
        {
            return m_playerMainController.centerPosition.x > transform.position.x;
        }
    }

    /// <summary>
    /// Left empty so the base enter handling is not run. Contact damage comes from OnTriggerStay2D
    /// instead.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        
    }
    /// <summary>
    /// Damages the player on each physics step of contact while the bullet is still whole
    /// (m_isTurned false) or during the earth force window. isOnBuffer is checked so no hit lands
    /// while it is set.
    /// </summary>
    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (!m_isTurned || m_isOnGravity)
        {
            if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
            {
                ApplyDamageToPlayer(attackPoint);
            }
        }
    }
    protected override void OnTriggerExit2D(Collider2D other)
    {
        base.OnTriggerExit2D(other);
    }
    /// <summary>
    /// Prepares a pooled instance for reuse: it rewinds the animator, shows the sprite, returns
    /// every state machine to state 0 and stops motion. It does not call base.OnEnable and does not
    /// touch CurrentBehaviour.
    /// </summary>
    protected override void OnEnable()
    {
        m_animator.Rebind();
        m_spriteRenderer.enabled = true;
        m_stateIndex = 0;
        m_stateTimer = 0.0f;
        m_isOnGravity = false;
        m_isTurned = false;
        isAttack = false;
        m_rigidbody2D.velocity = Vector2.zero;
    }
    /// <summary>
    /// Switching each child on and straight off runs its Unity activation callbacks once. The whole
    /// pool is then left inactive until a landing fires it.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < m_acidBulletList.Length; i++)
        {
            m_acidBulletList[i].gameObject.SetActive(true);
            m_acidBulletList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_flameBulletList.Length; i++)
        {
            m_flameBulletList[i].gameObject.SetActive(true);
            m_flameBulletList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_soundwaveBulletList.Length; i++)
        {
            m_soundwaveBulletList[i].gameObject.SetActive(true);
            m_soundwaveBulletList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Does nothing while CurrentBehaviour is null, which holds until SetBulletType matches one of
    /// its four types.
    /// </summary>
    protected override void Update()
    {
        if (CurrentBehaviour != null)
        {
            CurrentBehaviour();
        }
    }

    private void UpdateByStand()
    {

    }
    /// <summary>
    /// Acid path. State 0 waits for isAttack and launches, state 1 waits for ground contact and
    /// fires three children, and state 2 waits for all three to go inactive before resetting.
    /// </summary>
    private void UpdateByAcid()
    {
        switch (m_stateIndex)
        {
            case 0:
                if (isAttack)
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex++;
                    // When the player is dead no velocity is set here, but the state still
                    // advances, so the bullet keeps its current velocity until it lands.
                    if (!m_playerMainController.isDead)
                    {
                        // Example: a bullet at (0, 0) with the player center at (30, 40) gives
                        // direction (0.6, 0.8), which is a velocity of (120, 160) at the default
                        // speed of 200.
                        Vector2 direction = (m_playerMainController.centerPosition - new Vector2(transform.position.x, transform.position.y)).normalized;
                        m_rigidbody2D.velocity = direction * m_moveSpeed;
                    }
                }
                break;
            case 1:
                if (isOnGround)
                {
                    AudioManager.instance.PlaySound(SoundType.BOSS_Acid_Blast);
                    m_stateIndex++;
                    m_spriteRenderer.enabled = false;
                    m_isTurned = true;
                    m_rigidbody2D.velocity = Vector2.zero;

                    // Turning each child off and then on restarts it even if it is still active
                    // from an earlier shot, so its OnEnable runs again before it is placed at this
                    // bullet's position.
                    for (int i = 0; i < m_acidBulletList.Length; i++)
                    {
                        m_acidBulletList[i].gameObject.SetActive(false);
                        m_acidBulletList[i].gameObject.SetActive(true);
                        m_acidBulletList[i].transform.position = new Vector2(transform.position.x, transform.position.y);
                    }
                    m_acidBulletList[0].SetBullet(200.0f, 300.0f);
                    m_acidBulletList[1].SetBullet(-200.0f, 250.0f);
                    m_acidBulletList[2].SetBullet(100.0f, 400.0f);
                }
                break;
            case 2:
                // Stays here until every child has deactivated itself. Reset then disables the
                // pools and hands off to base.Reset.
                if (!m_acidBulletList[0].gameObject.activeInHierarchy &&
                    !m_acidBulletList[1].gameObject.activeInHierarchy &&
                    !m_acidBulletList[2].gameObject.activeInHierarchy)
                {
                    Reset();
                }
                break;
        }
    }
    /// <summary>
    /// Flame path. It has the same three steps as acid, except the sound plays at launch rather
    /// than on landing, and two children start 8 units above this bullet.
    /// </summary>
    private void UpdateByFlame()
    {
        switch (m_stateIndex)
        {
            case 0:
                if (isAttack)
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex++;
                    AudioManager.instance.PlaySound(SoundType.BOSS_DulaFlameHitGround);
                    if (!m_playerMainController.isDead)
                    {
                        Vector2 direction = (m_playerMainController.centerPosition - new Vector2(transform.position.x, transform.position.y)).normalized;
                        m_rigidbody2D.velocity = direction * m_moveSpeed;
                    }
                }
                break;
            case 1:
                if (isOnGround)
                {
                    m_stateIndex++;
                    m_spriteRenderer.enabled = false;
                    m_isTurned = true;
                    m_rigidbody2D.velocity = Vector2.zero;

                    for (int i = 0; i < m_flameBulletList.Length; i++)
                    {
                        m_flameBulletList[i].gameObject.SetActive(false);
                        m_flameBulletList[i].gameObject.SetActive(true);
                        m_flameBulletList[i].transform.position = new Vector2(transform.position.x, transform.position.y + 8.0f);
                    }
                    m_flameBulletList[0].SetBullet(true, 100.0f);
                    m_flameBulletList[1].SetBullet(false, 100.0f);
                }
                break;
            case 2:
                if (!m_flameBulletList[0].gameObject.activeInHierarchy &&
                    !m_flameBulletList[1].gameObject.activeInHierarchy)
                {
                    Reset();
                }
                break;
        }
    }
    /// <summary>
    /// Earth path. State 0 launches, and state 1 stops on ground contact, sets the Ex trigger and
    /// opens the force window. State 2 keeps the window open for 1.2 seconds and state 3 closes it.
    /// State 4 matches no case, so the machine then idles until Reset runs.
    /// </summary>
    private void UpdateByEarth()
    {
        switch (m_stateIndex)
        {
            case 0:
                if (isAttack)
                {
                    m_stateTimer = 0.0f;
                    AudioManager.instance.PlaySound(SoundType.BOSS_EarthCharge);
                    m_stateIndex++;
                    if (!m_playerMainController.isDead)
                    {
                        Vector2 direction = (m_playerMainController.centerPosition - new Vector2(transform.position.x, transform.position.y)).normalized;
                        m_rigidbody2D.velocity = direction * m_moveSpeed;
                    }
                }
                break;
            case 1:
                if (isOnGround)
                {
                    m_rigidbody2D.velocity = Vector2.zero;
                    m_stateIndex++;
                    m_animator.SetTrigger("Ex");

                    m_isOnGravity = true;
                }
                break;
            case 2:
                // While the player is more than 8 units away horizontally, ApplyForce gets -84
                // when the player is to the right and +84 when to the left, so the sign is always
                // opposite to the player's side. Within 8 units the force is cleared.
                if (distanceWithPlayerByHorizontal > 8.0f)//防止播 壓縮動畫 時卡在三角形裡面出不去
                {
                    if (isPlayerOnRightside)
                    {
                        m_playerMainController.ApplyForce(-84.0f, true);
                    }
                    else
                    {
                        m_playerMainController.ApplyForce(84.0f, true);
                    }
                }
                else
                {
                    m_playerMainController.ApplyForce(0, false);
                }

                // The timer is tested before it grows, so the step lasts until the first update
                // that starts at or past 1.2 seconds. With deltaTime 0.02, for example, that is
                // the 61st update.
                if (m_stateTimer < 1.2f)
                {
                    m_stateTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex++;
                }
                break;
            case 3:
                // Runs for a single frame. It clears the force, closes the window so
                // OnTriggerStay2D follows m_isTurned alone, and moves to state 4.
                m_playerMainController.ApplyForce(0, false);
                m_isOnGravity = false;
                m_animator.SetTrigger("End");

                m_stateIndex++;
                break;
        }
    }
    /// <summary>
    /// Soundwave path. It matches the flame path but uses its own sound, pool and child values.
    /// </summary>
    private void UpdateBySoundwave()
    {
        switch (m_stateIndex)
        {
            case 0:
                if (isAttack)
                {
                    m_stateTimer = 0.0f;
                    m_stateIndex++;
                    AudioManager.instance.PlaySound(SoundType.ENEMYATTACK_DulaSoundwaveHitGround);
                    if (!m_playerMainController.isDead)
                    {
                        Vector2 direction = (m_playerMainController.centerPosition - new Vector2(transform.position.x, transform.position.y)).normalized;
                        m_rigidbody2D.velocity = direction * m_moveSpeed;
                    }
                }
                break;
            case 1:
                if (isOnGround)
                {
                    m_stateIndex++;
                    m_spriteRenderer.enabled = false;
                    m_isTurned = true;
                    m_rigidbody2D.velocity = Vector2.zero;

                    for (int i = 0; i < m_soundwaveBulletList.Length; i++)
                    {
                        m_soundwaveBulletList[i].gameObject.SetActive(false);
                        m_soundwaveBulletList[i].gameObject.SetActive(true);
                        m_soundwaveBulletList[i].transform.position = new Vector2(transform.position.x, transform.position.y + 8.0f);
                    }
                    m_soundwaveBulletList[0].SetBullet(true, 150.0f);
                    m_soundwaveBulletList[1].SetBullet(false, 150.0f);
                }
                break;
            case 2:
                if (!m_soundwaveBulletList[0].gameObject.activeInHierarchy &&
                    !m_soundwaveBulletList[1].gameObject.activeInHierarchy)
                {
                    Reset();
                }
                break;
        }
    }

    /// <summary>
    /// Types other than the four listed leave CurrentBehaviour as it was, but the Weapon animator
    /// integer is still set from the enum value.
    /// </summary>
    public void SetBulletType(WeaponType type)
    {
        m_type = type;
        switch (type)
        {
            case WeaponType.Acid:
                CurrentBehaviour = UpdateByAcid;
                break;
            case WeaponType.Flame:
                CurrentBehaviour = UpdateByFlame;
                break;
            case WeaponType.Earth:
                CurrentBehaviour = UpdateByEarth;
                break;
            case WeaponType.Soundwave:
                CurrentBehaviour = UpdateBySoundwave;
                break;
        }      
        m_animator.SetInteger(m_animatorPropertyID_Weapon, (int)m_type);
    }

    /// <summary>
    /// Disables every pool, not only the one for the current type, before handing over to
    /// base.Reset.
    /// </summary>
    public override void Reset()
    {
        for (int i = 0; i < m_acidBulletList.Length; i++)
        {
            m_acidBulletList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_flameBulletList.Length; i++)
        {
            m_flameBulletList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_soundwaveBulletList.Length; i++)
        {
            m_soundwaveBulletList[i].gameObject.SetActive(false);
        }

        base.Reset();
    }
    protected override void Initialize()
    {
        base.Initialize();
    }
    #region Animation Evnet
    /// <summary>
    /// UpdateByEarth has no Reset call of its own. This method, grouped under the animation-event
    /// region, runs the same Reset that the other paths call from their final state.
    /// </summary>
    private void _ResetEarthBullet()
    {
        Reset();
    }
    #endregion
}

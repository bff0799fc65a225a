/*
 * Waits hidden in the ground, then patrols between two limit transforms. ApplyDamage fires the
 * Unhide trigger on the first hit that does not kill. The animation event _SwitchColliderToUnhide
 * then enlarges the collider, sets m_isOnMove and starts the Move animation. From that point
 * OnNoneState runs the ostrich back and forth and spawns dust every 0.2 seconds. A Soundwave hit
 * raises the run speed by 1.5 until Reset, which restores the hidden collider and animation and
 * records a defeat that was still unrecorded.
 */
using UnityEngine;

/// <summary>
/// ENEMY TYPE : OSTRICH.
/// </summary>
/// <remarks>
/// 이 적은 처음 등장했을 때 땅에 몸을 숨기고 있으며 처음으로 공격을 받으면 몸을 땅에서 뺍니다.<br/>
/// 땅에서 나온 다음에는 바라보는 방향으로 달리며 이동 제한 지점에 도달하면 방향을 바꿉니다.<br/>
/// Soundwave 무기에 맞으면 이동 속도가 1.5배로 빨라집니다.<br/>
/// </remarks>
public class EnemyOstrich : Enemy
{
    #region Attribute
    [Header("Attribute")]
    [SerializeField] bool m_isRapidMode;                                // 타조의 속도가 빠른모드인지 여부
    /// <summary>
    /// Horizontal run speed. After a Soundwave hit it is multiplied by 1.5, so 160 becomes 240.
    /// </summary>
    [SerializeField] float m_moveSpeed = 160;                           // 타조 이동속도
    #endregion

    #region Reference Object
    [Header("Reference Object")]
    [SerializeField] BoxCollider2D m_boxCollider2D;                     // 적의 BoxCollider2D 컴포넌트
    #endregion

    #region Reference Position
    [Header("Reference Position")]
    [SerializeField] Transform m_leftLimitPos;                          // 타조의 왼쪽 이동 제한 지점
    [SerializeField] Transform m_rightLimitPos;                         // 타조의 오른쪽 이동 제한 지점
    [SerializeField] Transform m_dustPos;                               // 타조의 흙먼지 이펙트를 재생시킬 위치(발 밑)
    #endregion

    #region Private
    /// <summary>
    /// Set only by _SwitchColliderToUnhide and cleared by Reset; while it is false, OnNoneState
    /// does nothing.
    /// </summary>
    bool m_isOnMove;                                                    // 타조의 이동여부
    bool m_isUnhide;                                                    // 타조의 현재 상태가 Unhide모드인지 여부
    /// <summary>
    /// Accumulates GameDataCenter.deltaTime up to 0.2 seconds between dust effects.
    /// </summary>
    float m_dustTimer;                                                  // Ostrich 바닥에 풀린상태에서 흙먼지 이펙트 재생하기 위한 타이머
    bool m_isHitedBySoundwave;                                          // 사운드 웨이브 어택에 맞았는지 여부
    #endregion

    #region Animator Parameter ID
    readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    readonly int m_animatorParameterID_Unhide = Animator.StringToHash("Unhide");
    #endregion

    #region BoxColider Attribute
    /// <summary>
    /// The hidden box is 32 by 32. The unhidden box is taller and narrower, with its center shifted
    /// 8 units left. Only _SwitchColliderToUnhide applies the unhidden pair.
    /// </summary>
    Vector2 m_hideBoxColliderSize = new Vector2(32, 32);                // 숨어있을 때 BoxColider 크기
    Vector2 m_hideBoxColliderCenter = new Vector2(0, 20);               // 숨어있을 때 BoxColider 중앙값
    Vector2 m_unhideBoxColliderSize = new Vector2(24, 64);              // 풀렸을 때 BoxColider 크기
    Vector2 m_unhideBoxColliderCetner = new Vector2(-8, 32);             // 풀렸을 때 BoxColider 중앙값
    #endregion

    #region Override
    protected override void OnNoneState()
    {
        if(m_isOnMove == true)  // 타조가 이동중이라면
        {
            // 흙먼지 이펙트 생성
            if (m_dustTimer < 0.2f)
                m_dustTimer += GameDataCenter.deltaTime;
            else
            {
                // The timer restarts at 0 and drops any overshoot, so dust effects are at least
                // 0.2 seconds apart.
                m_dustTimer = 0;

                // Rapid mode places a splash at a fixed offset under the center. Otherwise slide
                // dust is placed at the feet and given the facing direction.
                if(m_isRapidMode == true)
                    EffectManager.instance.PlayEffect(EffectType.LandingSplashSmall, new Vector2(centerPosition.x, centerPosition.y - 12));
                else
                    EffectManager.instance.PlayEffect(EffectType.SlideDust, m_dustPos.position, isFaceRight);
            }

            // The multiplier scales only the x velocity. The y velocity is carried over in both
            // directions, so gravity keeps acting while the ostrich runs.
            float multiplyBySoundwave = m_isHitedBySoundwave ? 1.5f : 1;

            //적이 바라보는 방향에따라 이동하며 적의 구간 끝에서 방향을 반대로 튼다.
            if (isFaceRight == true)
            {
                // On the frame the center passes a limit, only LookToRightSide is called. The
                // reversed velocity is set from the next frame on.
                if (centerPosition.x < m_rightLimitPos.position.x)
                    m_rigidbody2D.velocity = new Vector2(m_moveSpeed * multiplyBySoundwave, m_rigidbody2D.velocity.y);
                else
                    LookToRightSide(false);
            }
            else
            {
                if (centerPosition.x > m_leftLimitPos.position.x)
                    m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * multiplyBySoundwave, m_rigidbody2D.velocity.y);
                else
                    LookToRightSide(true);
            }
        }
    }

    /// <summary>
    /// Replaces the base damage handling so that the first hit that does not kill can unhide the
    /// ostrich. A hit that kills never fires Unhide.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        if (isInScreen && !isDead)
        {
            // Damage below 1 is raised to 1, and GetWeaknessDamage then scales it; an Acid hit of
            // 0 becomes 1 and then 2.
            damage = Mathf.Clamp(damage, 1, damage);
            damage = GetWeaknessDamage(damage, weapon);
            life -= damage;
            ShowDamageNumberEffect(damage);
            if (life <= 0)
            {
                life = 0;
                isDead = true;
                if (m_hasDefeated == false)
                {
                    m_hasDefeated = true;
                    CheckAchievement_HasDefeated();
                }
            }
            else
            {
                isDead = false;
                StartCoroutine(HitEffectCoroutine());

                // 한번이라도 땅에서 튀어나왔는지 확인하고
                if(m_isUnhide == false)
                {
                    // 처음으로 데미지를 입을 시 몸 땅밖으로 이탈
                    m_animator.SetTrigger(m_animatorParameterID_Unhide);
                    // Setting the flag here makes later hits skip the trigger. Movement waits for
                    // the _SwitchColliderToUnhide event.
                    m_isUnhide = true;
                }
            }
            // Every branch plays the same hit sound, and lethal hits call Destroy() with no effect
            // argument. Ice starts freeze, and Flame or Thunder start burn or palsy on a surviving
            // ostrich, when their timer is positive and the state is None.
            switch (weapon)
            {
                case WeaponType.Ice:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (m_freezeTime > 0 && state == EnemyStateType.None)
                    {
                        StartFreezeState();
                    }
                    else if (isDead)
                    {
                        Destroy();
                    }
                    break;
                case WeaponType.Acid:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                case WeaponType.Flame:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    else if (m_burnTime > 0 && state == EnemyStateType.None)
                    {
                        StartBurnState();
                    }
                    break;
                case WeaponType.Storm:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                case WeaponType.Thunder:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    else if (m_palsyTime > 0 && state == EnemyStateType.None)
                    {
                        StartPalsyState();
                    }
                    break;
                case WeaponType.Earth:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                case WeaponType.Soundwave:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    // The flag is set before the death check, so even a killing Soundwave hit sets
                    // it. Reset clears it.
                    m_isHitedBySoundwave = true;
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                case WeaponType.Light:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                default:
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
            }
        }
    }
    #endregion

    #region Animation Event
    void _SwitchColliderToHide()
    {
        m_boxCollider2D.size = m_hideBoxColliderSize;
        m_boxCollider2D.center = m_hideBoxColliderCenter;
    }
    void _SwitchColliderToUnhide()
    {
        // Patrolling starts here: m_isOnMove lets OnNoneState move the ostrich, and the Move
        // trigger starts the running animation.
        m_boxCollider2D.size = m_unhideBoxColliderSize;
        m_boxCollider2D.center = m_unhideBoxColliderCetner;
        m_isOnMove = true;
        m_animator.SetTrigger(m_animatorParameterID_Move);
    }
    #endregion

    #region Initialize Parameter and Reset
    public override void Initialize()
    {
        base.Initialize();
        // The collider takes its hidden shape before the first Reset.
        m_boxCollider2D.size = m_hideBoxColliderSize;
        m_boxCollider2D.center = m_hideBoxColliderCenter;
    }

    public override void Reset()
    {
        // Records the defeat achievement when the ostrich is dead but m_hasDefeated is still
        // false.
        if(isDead == true && m_hasDefeated == false)
        {
            m_hasDefeated = true;
            CheckAchievement_HasDefeated();
        }

        base.Reset();
        // The run flags return to their start values, so the next activation begins hidden, still
        // and at normal speed.
        m_isHitedBySoundwave = false;
        m_isOnMove = false;
        m_isUnhide = false;
        m_boxCollider2D.size = m_hideBoxColliderSize;
        m_boxCollider2D.center = m_hideBoxColliderCenter;
        // Rebind returns the animator and its parameters to their defaults, so the ostrich shows
        // the hidden pose again.
        m_animator.Rebind();
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyOstrich;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyOstrich = true;
        AchievementHandler.instance.SaveAchievementStats();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // Starts from the clamped damage and overrides it per weapon. Acid doubles it, Soundwave
        // and Light set it to exactly 1, and every other weapon leaves it unchanged; for example,
        // 3 becomes 6 from Acid and 1 from Light.
        int weaknessDamage = 0;

        weaknessDamage += damage;

        switch (weaponType)
        {
            case WeaponType.Ice:
                break;
            case WeaponType.Acid:
                weaknessDamage = damage * 2;
                break;
            case WeaponType.Flame:
                break;
            case WeaponType.Storm:
                break;
            case WeaponType.Thunder:
                break;
            case WeaponType.Earth:
                break;
            case WeaponType.Soundwave:
                weaknessDamage = 1;
                break;
            case WeaponType.Light:
                weaknessDamage = 1;
                break;
            default:
                break;
        }

        return weaknessDamage;
    }
    #endregion
}

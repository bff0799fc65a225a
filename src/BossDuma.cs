/*
 * Runs a boss enemy as a per-frame state machine. Update calls UpdateState while the boss is
 * enabled; UpdateState syncs the Move animator flag, refreshes the target and the damage buffer,
 * then runs the current state. In the None state, OnNoneState calls whichever Behaviour delegate
 * is current. Each Behaviour method advances through phases in m_behaviourStateIndex and, when
 * done, sets m_isInAwait so that AwaitToNextBehaviour can pick the next entry of m_behaviourList
 * in a cycle once the animator is back in Stand. ApplyDamage lowers life, starts weapon status
 * effects, and lets Thunder hits interrupt idling or moving.
 */
using System;
using UnityEngine;

public class BossDuma : Boss
{
    [SerializeField]
    [Header("Extra Reference Object")]
    private Collider2D m_shieldCollider;

    [SerializeField]
    private Transform m_rockSpawnPosLeft;

    [SerializeField]
    private Transform m_rockSpawnPosRight;

    [SerializeField]
    [Header("Room Reference Position Object")]
    private Transform m_roomCenterTrans;

    [SerializeField]
    private Transform m_roomLeftTrans;

    [SerializeField]
    private Transform m_roomRightTrans;

    [SerializeField]
    [Header("Effect Reference Position Object")]
    private Transform m_thumpDustPos_0;

    [SerializeField]
    private Transform m_thumpDustPos_1;

    /// <summary>
    /// Pool of rock bullets allocated in Initialize with m_bulletAmount slots; _ShotRockBullet
    /// reuses the slots in turn using m_enemybulletIndex.
    /// </summary>
    private EnemyBullet[] m_enemybulletList;

    /// <summary>
    /// Single earth bullet; _ShotEarthBullet fires it only while it is inactive, so at most one is
    /// in play at a time.
    /// </summary>
    private EnemyBullet m_enemyBulletEarth;

    /// <summary>
    /// Next rock pool slot to fire. It wraps to 0 after the last slot, so with six slots the
    /// seventh shot reuses slot 0.
    /// </summary>
    private int m_enemybulletIndex;

    /// <summary>
    /// Collects unscaled deltaTime during the rolling phase; each time it passes 0.25 s a dust
    /// effect spawns and the timer restarts.
    /// </summary>
    private float m_skillDustTimer;

    /// <summary>
    /// Set by ApplyDamage when a Stand-weapon hit lands during BehaviourAttack. While set, rolling
    /// runs at 15% speed, and the rolling phase clears it after about 0.5 s.
    /// </summary>
    private bool m_isStopByPlayerShot;

    /// <summary>
    /// Unscaled time since the slowdown began; it is cleared together with the flag, and also in
    /// Reset.
    /// </summary>
    private float m_stopByPlayerShotTimer;

    [Header("Boss Attribute")]
    [SerializeField]
    private float m_moveSpeed = 130f;

    [SerializeField]
    private float m_attackTime = 2f;

    [SerializeField]
    private float m_jumpSpeed = 350f;

    /// <summary>
    /// Read only in Initialize to size the rock pool, so changing it later has no effect on an
    /// existing pool.
    /// </summary>
    private int m_bulletAmount = 6;

    /// <summary>
    /// Hashes are computed once, so the frequent SetBool and SetTrigger calls do not hash strings
    /// every frame.
    /// </summary>
    private readonly int m_animatorParameterID_Stand = Animator.StringToHash("Stand");

    private readonly int m_animatorParameterID_Hurt = Animator.StringToHash("Hurt");

    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");

    private readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");

    private readonly int m_animatorParameterID_Crash = Animator.StringToHash("Crash");

    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");

    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");

    private readonly int m_animatorParameterID_Skill = Animator.StringToHash("Skill");

    /// <summary>
    /// Compared with AnimatorStateInfo.IsName, so this must match the animator state name exactly.
    /// </summary>
    private readonly string m_animatorStateName_Stand = "Stand";

    private readonly string m_animatorStateName_Move = "Move";

    protected override void Update()
    {
        // While isEnable is false, no state, timer or phase advances.
        if (isEnable)
        {
            UpdateState();
        }
    }

    protected override void UpdateState()
    {
        // Reads layer 0 fresh each frame. While the animator is in Move, the Move flag follows
        // whether the boss is airborne, so touching ground turns it off.
        m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
        if (m_animatorStateInfo.IsName(m_animatorStateName_Move))
        {
            m_animator.SetBool(m_animatorParameterID_Move, !isOnGround);
        }
        // Target and buffer are refreshed before the state runs, so behaviours and OnNoneState see
        // this frame's values.
        UpdateTarget();
        UpdateBuffer();
        CurrentState();
    }

    protected override void OnNoneState()
    {
        // The hurt sprite is visible exactly while the damage buffer is active.
        m_hurtSpriteRenderer.enabled = isBuffer;
        CurrentBehaviour();
    }

    protected override void AwaitToNextBehaviour(Behaviour type)
    {
        // Hurt path: it waits m_hurtTime of unscaled time, then clears velocity, the animator and
        // the hurt flag. It returns without choosing a behaviour, so the choice happens on a later
        // call through the await path.
        if (m_isOnHurt)
        {
            if (m_behaviourTimer < m_hurtTime)
            {
                m_behaviourTimer += GameDataCenter.deltaTime;
                return;
            }
            m_behaviourTimer = 0f;
            m_rigidbody2D.velocity = Vector2.zero;
            // Rebind returns the animator to its default state, which ends the Hurt animation.
            m_animator.Rebind();
            m_isOnHurt = false;
        }
        else
        {
            // Returns until a behaviour has finished and raised m_isInAwait, so calls made while a
            // behaviour is still running change nothing.
            if (!m_isInAwait)
            {
                return;
            }
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
            // Waits for the Stand state so the next behaviour never starts while the previous
            // animation is still playing.
            if (!m_animatorStateInfo.IsName(m_animatorStateName_Stand))
            {
                return;
            }
            switch (type)
            {
                case Boss.Behaviour.Move:
                    CurrentBehaviour = BehaviourMove;
                    break;
                case Boss.Behaviour.Jump:
                    CurrentBehaviour = BehaviourJump;
                    break;
                case Boss.Behaviour.Attack:
                    CurrentBehaviour = BehaviourAttack;
                    break;
                case Boss.Behaviour.Shot:
                    CurrentBehaviour = BehaviourShot;
                    break;
                case Boss.Behaviour.Skill:
                    CurrentBehaviour = BehaviourSkill;
                    break;
                default:
                    CurrentBehaviour = BehaviourNone;
                    break;
            }
            m_animator.SetTrigger(m_animatorParameterID_Stand);
            // Restores normal gravity, because the jump phase raises it to 2 and a hurt interrupt
            // can cut that phase short.
            m_rigidbody2D.gravityScale = 1f;
            m_behaviourTimer = 0f;
            // Every behaviour starts again from phase 0 with a cleared timer.
            m_behaviourStateIndex = 0;
            m_isInAwait = false;
            m_isInBehaviour = true;
            m_isOnceBehaviour = true;
            // Advances through the list in a cycle. For example, with a list of length 4, index 3
            // becomes 4 and wraps to 0. The callers read the current entry before this increment,
            // so the next pick uses the following entry.
            m_behaviourIndex++;
            if (m_behaviourIndex == m_behaviourList.Length)
            {
                m_behaviourIndex = 0;
            }
        }
    }

    protected override void BehaviourNone()
    {
        // Idle: waits m_idleTime of scaled time, stops the body, then hands over to
        // AwaitToNextBehaviour on later frames.
        if (m_isInBehaviour)
        {
            if (m_behaviourTimer < m_idleTime)
            {
                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                return;
            }
            m_behaviourTimer = 0f;
            m_rigidbody2D.velocity = Vector2.zero;
            m_isInBehaviour = false;
            m_isInAwait = true;
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    protected override void BehaviourMove()
    {
        // Each behaviour falls back to AwaitToNextBehaviour once it is no longer active, so the
        // same delegate also carries the wait and any hurt recovery.
        if (!m_isInBehaviour)
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
            return;
        }
        // Hop toward the target. Phase 0 launches, phase 1 waits to land, phase 2 pauses briefly,
        // and phase 3 finishes.
        switch (m_behaviourStateIndex)
        {
            case 0:
                {
                    LookToTarget();
                    m_animator.SetBool(m_animatorParameterID_Move, true);
                    // At 14 or more life the hop moves twice as fast horizontally: 260 instead of
                    // 130 at the default speed.
                    float speedScale = (life < 14) ? 1f : 2f;
                    // Lifts the body 4 units before launching. Phase 1 ends as soon as isOnGround
                    // is true, so the hop starts from above the ground.
                    base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y + 4f);
                    if (isFaceRight)
                    {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed * speedScale, m_jumpSpeed * 0.9f);
                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * speedScale, m_jumpSpeed * 0.9f);
                    }
                    m_behaviourStateIndex++;
                    break;
                }
            case 1:
                {
                    // Stays in this phase every frame until ground contact, then stops and plays
                    // the landing sound and dust.
                    if (!isOnGround)
                    {
                        break;
                    }
                    m_rigidbody2D.velocity = Vector2.zero;
                    AudioManager.instance.PlaySound(104);
                    EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);
                    m_animator.SetBool(m_animatorParameterID_Move, false);
                    m_behaviourStateIndex++;
                    break;
                }
            case 2:
                // Short settle pause of 0.015 scaled seconds, roughly one frame at 60 fps, before
                // the hop finishes.
                if (m_behaviourTimer < 0.015f)
                {
                    m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    break;
                }
                m_behaviourTimer = 0f;
                m_behaviourStateIndex++;
                break;
            case 3:
                m_isInBehaviour = false;
                m_isInAwait = true;
                break;
        }
    }

    protected override void BehaviourJump()
    {
        if (!m_isInBehaviour)
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
            return;
        }
        // High jump. Gravity doubles once the boss falls; the landing shakes the camera, and for
        // the first 0.1 s after landing a grounded player can be hit.
        switch (m_behaviourStateIndex)
        {
            case 0:
                {
                    LookToTarget();
                    // Gravity is set explicitly before the launch, because phase 1 raises it to 2
                    // for a faster fall.
                    m_rigidbody2D.gravityScale = 1f;
                    m_animator.SetBool(m_animatorParameterID_Jump, true);
                    float speedScale = (life < 14) ? 1f : 2f;
                    base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y + 4f);
                    if (isFaceRight)
                    {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed * speedScale, m_jumpSpeed);
                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * speedScale, m_jumpSpeed);
                    }
                    m_behaviourStateIndex++;
                    break;
                }
            case 1:
                // The fall is detected as a vertical velocity below -10; until then normal gravity
                // shapes the rise.
                if (!(m_rigidbody2D.velocity.y < -10f))
                {
                    break;
                }
                m_rigidbody2D.gravityScale = 2f;
                m_behaviourStateIndex++;
                break;
            case 2:
                if (!isOnGround)
                {
                    break;
                }
                m_behaviourStateIndex++;
                // Gravity goes back to 1 on landing, so the next behaviour does not inherit the
                // faster fall.
                m_rigidbody2D.gravityScale = 1f;
                m_rigidbody2D.velocity = Vector2.zero;
                m_animator.SetBool(m_animatorParameterID_Jump, false);
                m_animator.SetBool(m_animatorParameterID_Crash, true);
                CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 12f, true, 30f, 1f);
                EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);
                AudioManager.instance.PlaySound(SoundType.FX_Earthquake);
                break;
            case 3:
                // Checked every frame during the first 0.1 scaled seconds after landing. The
                // player is hit only while grounded and not already in their own buffer.
                if (m_behaviourTimer < 0.1f && m_playerMainController.isOnGround && !m_playerMainController.isOnBuffer)
                {
                    AttackPlayer(4);
                }
                // After the hit window, the crash pose holds until 0.5 s in total, then both
                // animator flags clear.
                if (m_behaviourTimer < 0.5f)
                {
                    m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    break;
                }
                m_behaviourTimer = 0f;
                m_animator.SetBool(m_animatorParameterID_Jump, false);
                m_animator.SetBool(m_animatorParameterID_Crash, false);
                m_behaviourStateIndex++;
                break;
            case 4:
                m_isInBehaviour = false;
                m_isInAwait = true;
                break;
        }
    }

    protected override void BehaviourAttack()
    {
        if (!m_isInBehaviour)
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
            return;
        }
        // Rolling charge. Phase 0 sets the tag and launches, phase 1 rolls with dust and an
        // optional slowdown until attackTime, and phase 2 restores the tag and finishes.
        switch (m_behaviourStateIndex)
        {
            case 0:
                {
                    LookToTarget();
                    // The Shield tag stays set for the whole roll; phase 2 and Reset set it back
                    // to Untagged.
                    base.tag = "Shield";
                    m_animator.SetBool(m_animatorParameterID_Attack, true);
                    // Below 14 life the launch speed doubles. Phase 1 overwrites the velocity
                    // every frame with m_moveSpeed or 15% of it, so this scale only affects the
                    // launch frame.
                    float speedScale = (life < 14) ? 2f : 1f;
                    if (isFaceRight)
                    {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed * speedScale, 0f);
                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * speedScale, 0f);
                    }
                    AudioManager.instance.PlaySound(SoundType.BOSS_DumaRotate);
                    m_behaviourStateIndex++;
                    m_skillDustTimer = 0f;
                    break;
                }
            case 1:
                {
                    if (m_isStopByPlayerShot)
                    {
                        // The slowdown timer uses unscaled deltaTime, so it lasts about 0.5 s
                        // whatever m_actionTimeScale is.
                        if (m_stopByPlayerShotTimer < 0.5f)
                        {
                            m_stopByPlayerShotTimer += GameDataCenter.deltaTime;
                        }
                        else
                        {
                            m_stopByPlayerShotTimer = 0f;
                            m_isStopByPlayerShot = false;
                        }
                    }
                    // At the default speed, a slowed roll moves at 130 × 0.15 = 19.5 units per
                    // second.
                    float speedScale = m_isStopByPlayerShot ? 0.15f : 1f;
                    if (isFaceRight)
                    {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed * speedScale, 0f);
                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * speedScale, 0f);
                    }
                    if (m_skillDustTimer < 0.25f)
                    {
                        m_skillDustTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_skillDustTimer = 0f;
                        // The dust is spawned with the roll direction, once every 0.25 s of
                        // unscaled time.
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition, isFaceRight);
                    }
                    // Roll length in scaled time: 2 s at 14 or more life, 4 s below that with the
                    // default m_attackTime.
                    float attackTime = (life >= 14) ? m_attackTime : (m_attackTime * 2f);
                    if (m_behaviourTimer < attackTime)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        break;
                    }
                    m_behaviourTimer = 0f;
                    m_behaviourStateIndex++;
                    // The shield collider is switched off when the roll ends, and Reset does the
                    // same.
                    m_shieldCollider.enabled = false;
                    m_animator.SetBool(m_animatorParameterID_Attack, false);
                    m_rigidbody2D.velocity = Vector2.zero;
                    break;
                }
            case 2:
                base.tag = "Untagged";
                m_isInBehaviour = false;
                m_isInAwait = true;
                break;
        }
    }

    protected override void BehaviourShot()
    {
        if (!m_isInBehaviour)
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
            return;
        }
        // Two branches. At 14 or more life the boss stands and plays Shot for 2 s (phases 1–2).
        // Below 14 it leaps to the far side of the room, turns, and plays Shot and then Skill
        // (phases 10–16).
        switch (m_behaviourStateIndex)
        {
            case 0:
                // Phase 0 only picks the branch; the chosen phase runs on the next frame.
                if (life < 14)
                {
                    m_behaviourStateIndex = 10;
                }
                else
                {
                    m_behaviourStateIndex = 1;
                }
                break;
            case 1:
                LookToTarget();
                m_animator.SetBool(m_animatorParameterID_Shot, true);
                m_behaviourStateIndex++;
                break;
            case 2:
                if (m_behaviourTimer < 2f)
                {
                    m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    break;
                }
                m_animator.SetBool(m_animatorParameterID_Shot, false);
                m_rigidbody2D.velocity = Vector2.zero;
                m_behaviourTimer = 0f;
                m_isInBehaviour = false;
                m_isInAwait = true;
                break;
            case 10:
                {
                    m_animator.SetBool(m_animatorParameterID_Move, true);
                    float leapSpeed;
                    // The boss leaps away from the half of the room it is in: if it is right of
                    // centre it goes to the left edge marker, otherwise to the right one.
                    if (centerPosition.x > m_roomCenterTrans.position.x)
                    {
                        LookToRightSide(false);
                        // Horizontal speed equals the distance to the target edge. For example,
                        // 200 units from the left marker gives a velocity of -200.
                        leapSpeed = Mathf.Abs(centerPosition.x - m_roomLeftTrans.position.x);
                        base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y + 4f);
                        m_rigidbody2D.velocity = new Vector2(-leapSpeed, m_jumpSpeed * 1f);
                    }
                    else
                    {
                        LookToRightSide(true);
                        leapSpeed = Mathf.Abs(centerPosition.x - m_roomRightTrans.position.x);
                        base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y + 4f);
                        m_rigidbody2D.velocity = new Vector2(leapSpeed, m_jumpSpeed * 1f);
                    }
                    m_behaviourStateIndex++;
                    break;
                }
            case 11:
                // Waits for landing exactly as the hop does, then stops and plays the landing
                // sound and dust.
                if (!isOnGround)
                {
                    break;
                }
                m_rigidbody2D.velocity = Vector2.zero;
                AudioManager.instance.PlaySound(104);
                EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);
                m_animator.SetBool(m_animatorParameterID_Move, false);
                m_behaviourStateIndex++;
                break;
            case 12:
                // During the leap the boss faced the edge it was heading for; flipping turns it
                // back toward the room centre.
                LookToRightSide(!isFaceRight);
                m_behaviourStateIndex++;
                break;
            case 13:
                if (m_behaviourTimer < 0.5f)
                {
                    m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    break;
                }
                m_behaviourTimer = 0f;
                m_behaviourStateIndex++;
                m_animator.SetBool(m_animatorParameterID_Shot, true);
                break;
            // Shot plays alone for 1.5 s; then Skill is added on top for 3 s, and both flags clear
            // together in phase 15.
            case 14:
                if (m_behaviourTimer < 1.5f)
                {
                    m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    break;
                }
                m_behaviourTimer = 0f;
                m_animator.SetBool(m_animatorParameterID_Skill, true);
                m_behaviourStateIndex++;
                break;
            case 15:
                if (m_behaviourTimer < 3f)
                {
                    m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    break;
                }
                m_behaviourTimer = 0f;
                m_animator.SetBool(m_animatorParameterID_Skill, false);
                m_animator.SetBool(m_animatorParameterID_Shot, false);
                m_behaviourStateIndex++;
                break;
            case 16:
                m_isInBehaviour = false;
                m_isInAwait = true;
                break;
        }
    }

    protected override void BehaviourSkill()
    {
        if (!m_isInBehaviour)
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
            return;
        }
        // Runs the same phases, speeds and timings as BehaviourAttack, including the Shield tag,
        // the dust and the slowdown handling.
        switch (m_behaviourStateIndex)
        {
            case 0:
                {
                    LookToTarget();
                    base.tag = "Shield";
                    m_animator.SetBool(m_animatorParameterID_Attack, true);
                    float speedScale = (life < 14) ? 2f : 1f;
                    if (isFaceRight)
                    {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed * speedScale, 0f);
                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * speedScale, 0f);
                    }
                    AudioManager.instance.PlaySound(SoundType.BOSS_DumaRotate);
                    m_behaviourStateIndex++;
                    m_skillDustTimer = 0f;
                    break;
                }
            case 1:
                {
                    if (m_isStopByPlayerShot)
                    {
                        if (m_stopByPlayerShotTimer < 0.5f)
                        {
                            m_stopByPlayerShotTimer += GameDataCenter.deltaTime;
                        }
                        else
                        {
                            m_stopByPlayerShotTimer = 0f;
                            m_isStopByPlayerShot = false;
                        }
                    }
                    float speedScale = m_isStopByPlayerShot ? 0.15f : 1f;
                    if (isFaceRight)
                    {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed * speedScale, 0f);
                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * speedScale, 0f);
                    }
                    if (m_skillDustTimer < 0.25f)
                    {
                        m_skillDustTimer += GameDataCenter.deltaTime;
                    }
                    else
                    {
                        m_skillDustTimer = 0f;
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition, isFaceRight);
                    }
                    float attackTime = (life >= 14) ? m_attackTime : (m_attackTime * 2f);
                    if (m_behaviourTimer < attackTime)
                    {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        break;
                    }
                    m_behaviourTimer = 0f;
                    m_behaviourStateIndex++;
                    m_shieldCollider.enabled = false;
                    m_animator.SetBool(m_animatorParameterID_Attack, false);
                    m_rigidbody2D.velocity = Vector2.zero;
                    break;
                }
            case 2:
                base.tag = "Untagged";
                m_isInBehaviour = false;
                m_isInAwait = true;
                break;
        }
    }

    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        // Hits on a dead boss are ignored completely, including the achievement checks below.
        if (isDead)
        {
            return;
        }
        // Delegates compare equal when they wrap the same method on the same instance, so this
        // matches only while CurrentBehaviour was set from BehaviourAttack. During that roll no
        // damage is taken; a Stand hit only starts the slowdown.
        if (CurrentBehaviour == new Action(BehaviourAttack))
        {
            if (weapon == WeaponType.Stand)
            {
                m_isStopByPlayerShot = true;
            }
            return;
        }
        // Stand damage is clamped to 1–2, so 5 becomes 2 and 0 becomes 1; other weapons use
        // CalculateDamage and ignore the damage passed in.
        damage = ((weapon != WeaponType.Stand) ? CalculateDamage(weapon) : Mathf.Clamp(damage, 1, 2));
        // While the buffer is active, the hit deals no damage and starts no effects, but the
        // all-force achievement check and the Thunder interrupt below still run.
        if (!isBuffer)
        {
            life -= damage;
            ShowDamageNumberEffect(damage);
            CheckAchievement_DefeatedByOneShot();
            if (life <= 0)
            {
                // Life is clamped at 0 so an overkill hit never leaves it negative.
                life = 0;
                isDead = true;
            }
            else
            {
                isDead = false;
                StartCoroutine(HitEffectCoroutine());
            }
            // The buffer restarts even on a killing blow, so the hurt sprite shows during death as
            // well.
            isBuffer = true;
            m_bufferTimer = 0f;
            switch (weapon)
            {
                case WeaponType.Ice:
                    m_isDamagedByIceForce = true;
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    else if (!(m_freezeTime <= 0f) && state == EnemyStateType.None && m_isOnceFreeze)
                    {
                        m_isOnceFreeze = false;
                        StartFreezeState();
                    }
                    break;
                case WeaponType.Acid:
                    m_isDamagedByAcidForce = true;
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                case WeaponType.Flame:
                    m_isDamagedByFlameForce = true;
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    else if (!(m_burnTime <= 0f) && state == EnemyStateType.None)
                    {
                        StartBurnState();
                    }
                    break;
                case WeaponType.Storm:
                    m_isDamagedByStormForce = true;
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                case WeaponType.Thunder:
                    m_isDamagedByThunderForce = true;
                    // A Thunder hit marks the weakness flag; a killing Thunder hit also runs the
                    // weakness-defeat achievement check.
                    m_wasNotDamagedByWeaknessForce = false;
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        CheckAchievement_HasDefeatByWeaknessForce();
                        Destroy();
                    }
                    else if (!(m_palsyTime <= 0f) && state == EnemyStateType.None)
                    {
                        StartPalsyState();
                    }
                    break;
                case WeaponType.Earth:
                    m_isDamagedByEarthForce = true;
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                case WeaponType.Soundwave:
                    m_isDamagedBySoundwaveForce = true;
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                case WeaponType.Light:
                    m_isDamagedByLightForce = true;
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        Destroy();
                    }
                    break;
                default:
                    m_isDamagedByStandForce = true;
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    if (isDead)
                    {
                        // The default branch covers Stand and any weapon not listed above; a kill
                        // from it runs the stream-force achievement check.
                        CheckAchievement_HasDefeatByStreamForce();
                        Destroy();
                    }
                    break;
            }
        }
        CheckAchievement_AttackBossWithUseAllForce();
        // The hurt interrupt needs a living boss, a Thunder hit, and an idle or hopping behaviour.
        // It also happens during the buffer, when no damage was dealt.
        if (isDead || weapon != WeaponType.Thunder || (CurrentBehaviour != new Action(BehaviourNone) && CurrentBehaviour != new Action(BehaviourMove)))
        {
            return;
        }
        LookToTarget();
        m_animator.SetTrigger(m_animatorParameterID_Hurt);
        if (isFaceRight)
        {
            // Knockback of 30 units per second away from the target, which LookToTarget has just
            // faced.
            m_rigidbody2D.velocity = new Vector2(-30f, 0f);
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(30f, 0f);
        }
        m_behaviourTimer = 0f;
        m_behaviourStateIndex = 0;
        // With m_isInBehaviour false, the current delegate sends every later frame to
        // AwaitToNextBehaviour, which runs the hurt wait first and then picks the next behaviour
        // once Stand is reached. This call counts the first frame of the wait.
        m_isOnHurt = true;
        m_isInBehaviour = false;
        m_isInAwait = true;
        AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
    }

    protected override void EndFreezeState()
    {
        // The base freeze ending runs first; then the ice-break effect and sound play at the body
        // centre.
        base.EndFreezeState();
        EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }

    public override void Reset()
    {
        // Besides the base reset, this clears the animator, the roll tag, the slowdown state and
        // the shield collider, so a roll cut short leaves nothing behind.
        base.Reset();
        m_animator.Rebind();
        base.tag = "Untagged";
        m_stopByPlayerShotTimer = 0f;
        m_isStopByPlayerShot = false;
        m_shieldCollider.enabled = false;
    }

    public override void Initialize()
    {
        // Builds the bullet pools after the base setup: one earth bullet and m_bulletAmount rock
        // bullets, each loaded from Resources and instantiated.
        base.Initialize();
        m_enemybulletList = new EnemyBullet[m_bulletAmount];
        GameObject prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletEarth") as GameObject;
        GameObject bullet = UnityEngine.Object.Instantiate(prefab) as GameObject;
        m_enemyBulletEarth = bullet.GetComponent<EnemyBullet>();
        // Bullets are parented to the boss's parent rather than the boss, so they do not follow
        // the boss's movement.
        m_enemyBulletEarth.transform.parent = base.transform.parent;
        m_enemyBulletEarth.transform.position = Vector2.zero;
        // Pooled bullets start at the origin and inactive until a shot method enables them.
        m_enemyBulletEarth.gameObject.SetActive(false);
        prefab = (Resources.Load("Prefabs/EnemyBullet/BossBulletEarthRock") as GameObject);
        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            bullet = (UnityEngine.Object.Instantiate(prefab) as GameObject);
            m_enemybulletList[i] = bullet.GetComponent<EnemyBullet>();
            m_enemybulletList[i].transform.parent = base.transform.parent;
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }
    }

    private void _ShotEarthBullet()
    {
        if (!m_enemyBulletEarth.gameObject.activeInHierarchy)
        {
            // Spawns 32 units above the body centre and enables the bullet before calling
            // SetBullet.
            m_enemyBulletEarth.transform.position = new Vector2(centerPosition.x, centerPosition.y + 32f);
            m_enemyBulletEarth.gameObject.SetActive(true);
            m_enemyBulletEarth.SetBullet(0f, 100f);
        }
    }

    private void _ShotRockBullet()
    {
        // Rocks land near the player: a random x offset in [-12, 12] around the player's centre,
        // at the height of the left spawn marker.
        float offsetX = UnityEngine.Random.Range(-12f, 12f);
        // Disabling and then enabling restarts the slot's component lifecycle, so a rock still in
        // flight in this slot is recycled. The position is set after activation.
        m_enemybulletList[m_enemybulletIndex].gameObject.SetActive(false);
        m_enemybulletList[m_enemybulletIndex].gameObject.SetActive(true);
        m_enemybulletList[m_enemybulletIndex].transform.position = new Vector2(m_playerMainController.centerPosition.x + offsetX, m_rockSpawnPosLeft.position.y);
        m_enemybulletIndex++;
        // The pool wraps: with six rocks, the shot after slot 5 uses slot 0 again.
        if (m_enemybulletIndex == m_enemybulletList.Length)
        {
            m_enemybulletIndex = 0;
        }
        // Every rock shot also shakes the camera vertically, more weakly than the jump landing.
        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8f, true, 30f, 0.75f);
    }

    private void _PlayThumpDustEffectOnPosition0()
    {
        // Small landing dust at one of the two thump markers; the second helper does the same at
        // the other marker.
        EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, m_thumpDustPos_0.position);
    }

    private void _PlayThumpDustEffectOnPosition1()
    {
        EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, m_thumpDustPos_1.position);
    }

    protected override void CheckAchievement_HasDefeated()
    {
        // Defeat achievement for this boss is forwarded to the achievement handler.
        AchievementHandler.instance.HandleAchievement_06_DefeatDuma();
    }

    protected override void CheckAchievement_HasDefeatByStreamForce()
    {
        // The per-boss stream-force flag is saved only the first time it is set, but the aggregate
        // achievement check runs on every such defeat.
        if (!AchievementHandler.instance.achievementStats.isDefeatBossDumaByStreamForce)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossDumaByStreamForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }
        AchievementHandler.instance.HandleAchievement_18_Defeat8BossWithUsingStreamForce();
    }

    protected override void CheckAchievement_HasDefeatByWeaknessForce()
    {
        // Same pattern for the weakness force: the per-boss flag is saved once, and the aggregate
        // check runs every time.
        if (!AchievementHandler.instance.achievementStats.isDefeatBossDumaByWeaknessForce)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossDumaByWeaknessForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }
        AchievementHandler.instance.HandleAchievement_22_Defeat8BossWithUsingWeaknessForceOfThem();
    }
}

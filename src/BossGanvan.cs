/*
 * Runs a boss as a per-frame state machine. Update calls UpdateState, which refreshes the animator
 * flags, target and hit buffer and then runs the current state delegate; the none state in turn
 * runs the current behaviour delegate. Each behaviour steps through numbered stages using
 * m_behaviourStateIndex and m_behaviourTimer. It then sets the await flags so that
 * AwaitToNextBehaviour picks the next entry of m_behaviourList once the animator is back in Stand.
 * ApplyDamage feeds into that loop: the "Shield" tag blocks damage, and acid hits or counted hits
 * during the skill charge force a hurt pause. Initialize must run before any behaviour, because it
 * builds the bullet pools that the shot, move and skill stages reuse.
 */
using UnityEngine;

public sealed class BossGanvan : Boss
{
    [SerializeField]
    [Header("Boss Additional Refer Position")]
    private Transform m_runDustPos = null;

    [SerializeField]
    [Header("Room Refer Position")]
    private Transform m_roomLeftPos = null, m_roomRightPos = null, m_roomCenterPos = null;

    [SerializeField]
    [Header("Boss Attribute")]
    private float m_moveSpeed = 180, m_jumpSpeed = 180;

    [SerializeField]
    private int m_rainHitTimes = 6;

    [SerializeField]
    [Header("Charge Effect")]
    private ParticleSystem m_particleFire = null, m_particleSmoke = null;



    //components
    private EnemyBullet[] m_enemybulletList = null, m_enemybulletFlameGroundList = null;
    /// <summary>
    /// Single pooled rain bullet; the skill's wait stage watches its active state to know when the
    /// rain is over.
    /// </summary>
    private EnemyBullet m_enemybulletRain = null;

    //flag
    private bool m_isShotBulletByAnimation = false;

    //value
    private int m_bulletAmount = 2, m_groundFlameBulletIndex = 0, m_hitCount = 6;



    //berfore refer animator state to find action
    private readonly int m_animatorParameterID_Ground = Animator.StringToHash("Ground"),
                         m_animatorParameterID_Skill = Animator.StringToHash("Skill"),
                         m_animatorParameterID_Move = Animator.StringToHash("Move"),
                         m_animatorParameterID_Jump = Animator.StringToHash("Jump"),
                         m_animatorParameterID_Shot1 = Animator.StringToHash("Shot1"),
                         m_animatorParameterID_Shot2 = Animator.StringToHash("Shot2"),
                         m_animatorParameterID_PrepareSkill = Animator.StringToHash("PrepareSkill"),
                         m_animatorParameterID_Hurt = Animator.StringToHash("Hurt");
    /// <summary>
    /// Layer 0 must be in this state before AwaitToNextBehaviour starts the next behaviour.
    /// </summary>
    private readonly string m_animatorStateName_Stand = "Stand";





    /// <summary>
    /// The Transform position is a Vector3; converting to Vector2 drops z for the 2D effect and
    /// bullet calls.
    /// </summary>
    private Vector2 runDustPosition { get { return m_runDustPos.position; } }
    private Vector2 roomLeftPosition { get { return m_roomLeftPos.position; } }
    private Vector2 roomRightPosition { get { return m_roomRightPos.position; } }
    private Vector2 roomCenterPosition { get { return m_roomCenterPos.position; } }



    #region === Update State ===
    /// <summary>
    /// Nothing is updated while isEnable is false, so behaviour timers and animator flags freeze
    /// with the boss.
    /// </summary>
    protected override void Update()
    {
        if (isEnable)
        {
            UpdateState();
        }
    }
    /// <summary>
    /// Ground and Jump are rewritten from isOnGround every frame before the behaviour runs, so a
    /// Jump value set inside a behaviour only lasts until the next frame's refresh.
    /// </summary>
    protected override void UpdateState()
    {
        //update animator parameter
        m_animator.SetBool(m_animatorParameterID_Ground, isOnGround);
        m_animator.SetBool(m_animatorParameterID_Jump, !isOnGround);

        UpdateTarget();
        UpdateBuffer();

        CurrentState();
    }
    /// <summary>
    /// The hurt sprite is visible exactly while the damage buffer is active, then the current
    /// behaviour delegate advances one step.
    /// </summary>
    protected override void OnNoneState()
    {
        m_hurtSpriteRenderer.enabled = isBuffer;

        CurrentBehaviour();
    }
    #endregion

    #region === State Behaviour ===
    /// <summary>
    /// Handles two waits in order. First, the hurt pause: it counts unscaled deltaTime up to
    /// m_hurtTime, then stops the body, resets the animator and clears the hurt flag. It returns
    /// either way, so the next behaviour cannot start in that same frame. Second, the await: once
    /// layer 0 reports Stand, it swaps CurrentBehaviour, resets the stage data and advances the
    /// cyclic index.
    /// </summary>
    protected override void AwaitToNextBehaviour(Behaviour type)
    {
        if (m_isOnHurt)
        {
            if (m_behaviourTimer < m_hurtTime)
            {
                m_behaviourTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_behaviourTimer = 0;
                m_rigidbody2D.velocity = Vector2.zero;
                m_animator.Rebind();
                m_isOnHurt = false;
            }
            return;
        }

        if (m_isInAwait)
        {
            // Polled each frame; if the animator never reaches Stand, the boss keeps waiting here
            // with no timeout.
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

            if (m_animatorStateInfo.IsName(m_animatorStateName_Stand))
            {
                switch (type)
                {
                    case Behaviour.Move:
                        CurrentBehaviour = BehaviourMove;
                        break;
                    case Behaviour.Jump:
                        CurrentBehaviour = BehaviourJump;
                        break;
                    case Behaviour.Attack:
                        CurrentBehaviour = BehaviourAttack;
                        break;
                    case Behaviour.Shot:
                        CurrentBehaviour = BehaviourShot;
                        break;
                    case Behaviour.Skill:
                        CurrentBehaviour = BehaviourSkill;
                        break;

                    default:
                        CurrentBehaviour = BehaviourNone;
                        break;
                }

                // Horizontal velocity is cleared but vertical is kept, so a boss still falling
                // keeps falling into the new behaviour.
                m_rigidbody2D.velocity = new Vector2(0, m_rigidbody2D.velocity.y);
                m_speedScale = isTargetInRightside ? 1 : -1;
                // Restores the skill hit allowance for every behaviour start, so hits counted in
                // one skill never carry into the next.
                m_hitCount = m_rainHitTimes;

                m_behaviourStateIndex = 0;
                m_behaviourTimer = 0;
                m_isInAwait = false;
                m_isInBehaviour = true;
                m_isOnceBehaviour = true;

                // Wraps to the start. For example, with a list of three behaviours, index 2
                // becomes 3, equals the length and resets to 0.
                m_behaviourIndex++;
                if (m_behaviourIndex == m_behaviourList.Length)
                {
                    m_behaviourIndex = 0;
                }
            }
        }
    }
    /// <summary>
    /// Idles for m_idleTime of scaled time, then stops the body and hands over to the await step on
    /// the next frame.
    /// </summary>
    protected override void BehaviourNone()
    {
        if (m_isInBehaviour)
        {
            if (m_behaviourTimer < m_idleTime)
            {
                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
            }
            else
            {
                m_behaviourTimer = 0;
                m_rigidbody2D.velocity = Vector2.zero;

                m_isInBehaviour = false;
                m_isInAwait = true;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>
    /// Dash across the room. Stage 0 launches in the facing direction behind the shield tag; stage
    /// 1 slides until the front hits a wall; stage 2 is a short body-attack window; stage 3 pauses;
    /// stage 4 stops; stage 5 turns around. Below 14 life it also trails ground flames.
    /// </summary>
    protected override void BehaviourMove()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    {
                        //start move to target
                        m_animator.SetBool(m_animatorParameterID_Move, true);
                        // While tagged "Shield", ApplyDamage returns early, so the boss takes no
                        // damage during the dash.
                        tag = "Shield";
                        EffectManager.instance.PlayEffect(EffectType.DashDust, runDustPosition, isFaceRight);
                        
                        // Direction comes from isFaceRight rather than m_speedScale; stage 5 flips
                        // facing at the end, so consecutive dashes alternate sides.
                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
                        }

                        m_behaviourStateIndex++;

                        // The first flame is dropped at the start point, and stage 1 adds one
                        // every 0.25 seconds of scaled time; the 2 units added to the bottom y
                        // lift the spawn above the floor line.
                        if (life < 14)
                        {
                            Vector2 pos = new Vector2(m_runDustPos.position.x, m_bottomPos.position.y + 2);
                            GetGroundFlameBullet(pos);
                        }
                    }
                    break;

                case 1:
                    {
                        //stop when wall is collision
                        if (life < 14)
                        {
                            // For life below 14, flames replace slide dust and the timer resets
                            // every 0.25 seconds; at 14 or more, slide dust plays every 0.2
                            // seconds instead.
                            if (m_behaviourTimer < 0.25f)
                            {
                                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                            }
                            else
                            {
                                m_behaviourTimer = 0;

                                Vector2 pos = new Vector2(m_runDustPos.position.x, m_bottomPos.position.y + 2);
                                GetGroundFlameBullet(pos);
                            }
                        }
                        else if (m_behaviourTimer < 0.2f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;
                            EffectManager.instance.PlayEffect(EffectType.SlideDust, runDustPosition, isFaceRight);
                        }

                        // The wall check is made every frame regardless of which timer branch ran,
                        // so the dash can end on any frame.
                        if (isHitFrontGround)
                        {
                            CameraController.instance.ShakeCamera(CameraShakeType.Horizontal,
                                                        16, true, 30, 1.0f);
                            AudioManager.instance.PlaySound(SoundType.BOSS_BabusaBulletHitGround);

                            // Lifting the shield here is what opens the boss to damage after the
                            // impact; the tag is set to "Untagged" rather than restored to
                            // m_initialTag.
                            tag = "Untagged";
                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 2:
                    {
                        //body attack
                        if (m_behaviourTimer < 0.12f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime;

                            if (m_playerMainController.isOnGround && !m_playerMainController.isOnBuffer)
                            {
                                AttackPlayer(3);
                            }
                        }
                        else
                        {
                            m_behaviourTimer = 0;
                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 3:
                    {
                        //wait few second
                        if (m_behaviourTimer < 1)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;
                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                // Stopping velocity here also cancels any residual slide before the boss turns.
                case 4:
                    {
                        //end move
                        m_rigidbody2D.velocity = Vector2.zero;
                        m_animator.SetBool(m_animatorParameterID_Move, false);
                        m_behaviourStateIndex++;
                    }
                    break;

                case 5:
                    {
                        //finish behaviour
                        LookToRightSide(!isFaceRight);

                        m_isInBehaviour = false;
                        m_isInAwait = true;
                    }
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>
    /// Stage 0 waits to be grounded, nudges the body up 4 units and launches at 0.6 times the move
    /// speed forward plus the jump speed upward; with the defaults of 180 that is 108 across and
    /// 180 up. Stage 1 ends the jump on the first grounded frame, and stage 2 hands back to the
    /// await step.
    /// </summary>
    protected override void BehaviourJump()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    {
                        //check is on the ground
                        if (isOnGround)
                        {
                            //start jump
                            m_animator.SetBool(m_animatorParameterID_Jump, true);
                            // Stage 1 finishes as soon as isOnGround is true, so the boss has to
                            // be off the ground by the next frame for the arc to play out.
                            transform.position = new Vector2(transform.position.x, transform.position.y + 4);

                            if (isFaceRight)
                            {
                                m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.6f, m_jumpSpeed);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.6f, m_jumpSpeed);
                            }

                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 1:
                    {
                        //check is touch on the ground
                        if (isOnGround)
                        {
                            AudioManager.instance.PlaySound(SoundType.CANO_Landing);

                            EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);
                            // Velocity is zeroed on landing so no horizontal drift remains before
                            // the next behaviour.
                            m_rigidbody2D.velocity = Vector2.zero;
                            m_animator.SetBool(m_animatorParameterID_Jump, false);

                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 2:
                    {
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                    }
                    break;

                case 3:
                    {

                    }
                    break;

                case 4:
                    {

                    }
                    break;

                case 5:
                    {

                    }
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    protected override void BehaviourAttack()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    {
                    }
                    break;

                case 1:
                    {
                    }
                    break;

                case 2:
                    {
                    }
                    break;

                case 3:
                    {
                    }
                    break;

                case 4:
                    {
                    }
                    break;

                case 5:
                    {
                    }
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>
    /// Fires one or two flame bullets, each timed by _ShotFlameBullet setting
    /// m_isShotBulletByAnimation. Above 14 life, stage 2 jumps to stage 5, so only the first shot
    /// is fired. At 14 or below, a second, faster bullet follows after 0.25 seconds.
    /// </summary>
    protected override void BehaviourShot()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    {
                        // Shooting only begins on the ground; in the air the stage repeats each
                        // frame until landing.
                        if (isOnGround)
                        {
                            m_animator.SetBool(m_animatorParameterID_Shot1, true);
                            // Clears any leftover flag so an earlier trigger cannot fire this shot
                            // early.
                            m_isShotBulletByAnimation = false;

                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 1:
                    {
                        if (m_isShotBulletByAnimation)
                        {
                            m_isShotBulletByAnimation = false;

                            // Deactivating and reactivating the pooled bullet restarts it, even if
                            // it is still flying from the previous shot, before it is moved and
                            // given speed 300.
                            m_enemybulletList[0].gameObject.SetActive(false);
                            m_enemybulletList[0].gameObject.SetActive(true);
                            m_enemybulletList[0].transform.position = shotPosition;
                            m_enemybulletList[0].SetBullet(isFaceRight, 300, 0);
                            AudioManager.instance.PlaySound(SoundType.CANO_ShotFlameBullet);

                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 2:
                    {
                        // The check is strict, so at exactly 14 life the second shot still fires;
                        // only higher values skip to the closing wait.
                        if (life > 14)
                        {
                            m_behaviourStateIndex = 5;
                            break;
                        }

                        if (m_behaviourTimer < 0.25f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;
                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 3:
                    {
                        if (isOnGround)
                        {
                            m_animator.SetBool(m_animatorParameterID_Shot1, false);
                            // Shot1 is cleared before Shot2 is set so that the animator leaves the
                            // first shot pose.
                            m_animator.SetBool(m_animatorParameterID_Shot2, true);
                            AudioManager.instance.PlaySound(SoundType.CANO_ShotFlameBullet);

                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 4:
                    {
                        if (m_isShotBulletByAnimation)
                        {
                            m_isShotBulletByAnimation = false;

                            // Same restart-then-place pattern as slot 0, but at speed 350.
                            m_enemybulletList[1].gameObject.SetActive(false);
                            m_enemybulletList[1].gameObject.SetActive(true);
                            m_enemybulletList[1].transform.position = shotPosition;
                            m_enemybulletList[1].SetBullet(isFaceRight, 350, 0);
                            AudioManager.instance.PlaySound(SoundType.CANO_ShotFlameBullet);

                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 5:
                    {
                        if (m_behaviourTimer < 0.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;
                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                // Both shot flags are cleared even when the single-shot path never set Shot2.
                case 6:
                    {
                        m_animator.SetBool(m_animatorParameterID_Shot1, false);
                        m_animator.SetBool(m_animatorParameterID_Shot2, false);
                        m_behaviourStateIndex++;
                    }
                    break;

                case 7:
                    {
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                    }
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>
    /// Fire rain attack, used only at 14 life or below. Stage 0 arms the charge, stage 1 charges
    /// for 2 seconds and can be broken by hits, stage 2 holds the shield for 0.5 seconds and
    /// launches the rain, stage 3 waits for the rain to end, and stage 4 resets the animator and
    /// finishes.
    /// </summary>
    protected override void BehaviourSkill()
    {
        if (m_isInBehaviour)
        {
            switch (m_behaviourStateIndex)
            {
                case 0:
                    {
                        // Above 14 life the skill is skipped: the await flags are set and the next
                        // frame moves on to the next behaviour.
                        if (life > 14)
                        {
                            m_isInBehaviour = false;
                            m_isInAwait = true;
                            break;
                        }

                        if (isOnGround)
                        {
                            m_animator.SetTrigger(m_animatorParameterID_PrepareSkill);

                            m_behaviourStateIndex++;
                            m_hitCount = m_rainHitTimes;
                            m_particleFire.Play();
                        }
                    }
                    break;

                case 1:
                    {
                        // m_hitCount is lowered by ApplyDamage while this behaviour is current.
                        // For example, with m_rainHitTimes at 6, six one-damage hits, or a single
                        // hit of more than 1, reach zero and break the charge here.
                        if(m_hitCount <= 0)
                        {
                            m_particleFire.Stop();
                            m_rigidbody2D.velocity = Vector2.zero;
                            m_animator.Rebind();

                            LookToTarget();

                            if (isFaceRight)
                            {
                                // Knockback of 30 units per second pushes the boss away from the
                                // target it has just turned to face.
                                m_rigidbody2D.velocity = new Vector2(-30, 0);
                            }
                            else
                            {
                                m_rigidbody2D.velocity = new Vector2(30, 0);
                            }
                            
                            m_animator.SetTrigger(m_animatorParameterID_Hurt);
                            m_hitCount = 0;
                            m_behaviourTimer = 0;
                            m_isInBehaviour = false;
                            m_isInAwait = true;
                            m_isOnHurt = true;

                            // Called directly so the hurt pause starts counting in this same frame
                            // instead of waiting for the next one.
                            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
                            break;
                        }

                        // The 2-second charge uses scaled time; once it ends, the shield is raised
                        // and the fire effect stops.
                        if (m_behaviourTimer < 2)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;
                            AudioManager.instance.PlaySound(SoundType.CANO_PrepareBigCharge);
                            m_animator.SetBool(m_animatorParameterID_Skill, true);
                            m_behaviourStateIndex++;
                            // From here until the rain launches, the shield blocks all damage, and
                            // hits no longer reduce m_hitCount because stage 1 is over.
                            tag = "Shield";
                            m_particleFire.Stop();
                        }
                    }
                    break;

                case 2:
                    {
                        if (m_behaviourTimer < 0.5f)
                        {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else
                        {
                            m_behaviourTimer = 0;
                            // Restores the tag the boss started with, not "Untagged" as the move
                            // behaviour does.
                            tag = m_initialTag;

                            m_enemybulletRain.transform.position = shotPosition;
                            // Restart-then-activate on the single rain bullet, placed at the shot
                            // position before SetBullet gives it direction.
                            m_enemybulletRain.gameObject.SetActive(false);
                            m_enemybulletRain.gameObject.SetActive(true);
                            m_enemybulletRain.SetBullet(isFaceRight, 0);
                            AudioManager.instance.PlaySound(SoundType.CANO_ShotFlameBulletRainRaise);

                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 3:
                    {
                        // The behaviour stays here for as long as the rain object remains active
                        // in the hierarchy.
                        if (!m_enemybulletRain.gameObject.activeInHierarchy)
                        {
                            m_behaviourStateIndex++;
                        }
                    }
                    break;

                case 4:
                    {
                        // Rebinding puts the animator back in its default state, which clears the
                        // Skill flag set at the end of the charge.
                        m_animator.Rebind();
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                    }
                    break;

                case 5:
                    {

                    }
                    break;
            }
        }
        else
        {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>
    /// Reuses the five ground-flame slots in ring order: the sixth call restarts slot 0 even if
    /// that flame is still live. Each flame is placed at pos with zero speed, so it stays where it
    /// spawns.
    /// </summary>
    private void GetGroundFlameBullet(Vector2 pos)
    {
        m_enemybulletFlameGroundList[m_groundFlameBulletIndex].gameObject.SetActive(false);
        m_enemybulletFlameGroundList[m_groundFlameBulletIndex].gameObject.SetActive(true);
        m_enemybulletFlameGroundList[m_groundFlameBulletIndex].transform.position = pos;
        m_enemybulletFlameGroundList[m_groundFlameBulletIndex].SetBullet(isFaceRight, 0, 0);
        m_groundFlameBulletIndex++;
        if (m_groundFlameBulletIndex == m_enemybulletFlameGroundList.Length)
        {
            m_groundFlameBulletIndex = 0;
        }
    }
    #endregion

    #region === Damage Event ===
    /// <summary>
    /// While tagged "Shield" every hit is ignored. Otherwise the damage is worked out first,
    /// applied only when no buffer is active, and then dispatched by weapon for its sound, status
    /// effect or death. The skill hit counting and the acid interrupt below run whether or not the
    /// buffer blocked the damage.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        if(tag == "Shield")
        {
            return;
        }

        if (isDead == false)
        {
            //get attack type from weapon
            if (weapon == WeaponType.Stand)
            {
                // Stand hits are limited to 1 or 2; for example, 5 becomes 2 and 0 becomes 1. A
                // value of 2 instantly breaks the skill charge further down.
                damage = Mathf.Clamp(damage, 1, 2);
            }
            else
            {
                damage = CalculateDamage(weapon);
            }

            //check is damage event can active
            if (isBuffer == false)
            {
                // Life is clamped at 0 and isDead is set, so further calls skip everything after
                // the isDead check.
                life = life - damage;
                ShowDamageNumberEffect(damage);
                CheckAchievement_DefeatedByOneShot();

                if (life <= 0)
                {
                    life = 0;
                    isDead = true;
                }
                else
                {
                    isDead = false;
                    StartCoroutine(HitEffectCoroutine());
                }

                // Starts the buffer window; until it ends, later hits in this method deal no
                // damage.
                isBuffer = true;
                m_bufferTimer = 0;

                //start weapon event type
                switch (weapon)
                {
                    case WeaponType.Ice:
                        {
                            m_isDamagedByIceForce = true;
                            AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                            if (isDead)
                            {
                                Destroy();
                            }
                            else if (m_freezeTime > 0 && state == EnemyStateType.None && m_isOnceFreeze)
                            {
                                // Freeze triggers at most once per m_isOnceFreeze reset, and only
                                // from the none state.
                                m_isOnceFreeze = false;
                                StartFreezeState();
                            }
                        }
                        break;
                    case WeaponType.Acid:
                        {
                            m_isDamagedByAcidForce = true;
                            m_wasNotDamagedByWeaknessForce = false;
                            AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                            AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                            // Any acid hit that gets through stops the charge fire. A surviving
                            // acid hit also restarts the behaviour list from index 0 and enters
                            // the hurt pause. If the skill was running, smoke plays.
                            m_particleFire.Stop();

                            if (isDead)
                            {
                                CheckAchievement_HasDefeatByWeaknessForce();
                                Destroy();
                            }
                            else
                            {
                                if (CurrentBehaviour == BehaviourSkill)
                                {
                                    m_particleSmoke.Play();
                                }

                                //start hurt 
                                if (isFaceRight)
                                {
                                    m_rigidbody2D.velocity = new Vector2(-30, 0);
                                }
                                else
                                {
                                    m_rigidbody2D.velocity = new Vector2(30, 0);
                                }

                                m_animator.Rebind();
                                m_animator.SetTrigger(m_animatorParameterID_Hurt);
                                m_behaviourTimer = 0;
                                // Resetting the index means the next behaviour after the hurt
                                // pause is the first entry of m_behaviourList.
                                m_behaviourIndex = 0;
                                m_isInBehaviour = false;
                                m_isInAwait = true;
                                m_isOnHurt = true;

                                LookToTarget();
                                AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
                            }
                        }
                        break;
                    case WeaponType.Flame:
                        {
                            m_isDamagedByFlameForce = true;
                            AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                            if (isDead)
                            {
                                Destroy();
                            }
                            else if (m_burnTime > 0 && state == EnemyStateType.None)
                            {
                                StartBurnState();
                            }
                        }
                        break;
                    case WeaponType.Storm:
                        {
                            m_isDamagedByStormForce = true;
                            AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                            if (isDead)
                            {
                                Destroy();
                            }
                        }
                        break;
                    case WeaponType.Thunder:
                        {
                            m_isDamagedByThunderForce = true;
                            AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                            if (isDead)
                            {
                                Destroy();
                            }
                            else if (m_palsyTime > 0 && state == EnemyStateType.None)
                            {
                                StartPalsyState();
                            }
                        }
                        break;
                    case WeaponType.Earth:
                        {
                            m_isDamagedByEarthForce = true;
                            AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                            if (isDead)
                            {
                                Destroy();
                            }
                        }
                        break;
                    case WeaponType.Soundwave:
                        {
                            m_isDamagedBySoundwaveForce = true;
                            AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                            if (isDead)
                            {
                                Destroy();
                            }
                        }
                        break;
                    case WeaponType.Light:
                        {
                            m_isDamagedByLightForce = true;
                            AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                            if (isDead)
                            {
                                Destroy();
                            }
                        }
                        break;

                    //similar with storm
                    default:
                        {
                            m_isDamagedByStandForce = true;
                            AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                            if (isDead)
                            {
                                CheckAchievement_HasDefeatByStreamForce();
                                Destroy();
                            }
                        }
                        break;
                }
            }
            
            // This runs on every non-shielded call, including buffered ones.
            CheckAchievement_AttackBossWithUseAllForce();

            if (!isDead)
            {
                // Inside the switch, an acid hit enters the hurt pause without changing
                // CurrentBehaviour, so a hit landing during the skill also passes through this
                // block. Buffered acid hits during the skill reach only this block.
                if (weapon == WeaponType.Acid)
                {
                    if (CurrentBehaviour == BehaviourSkill)
                    {
                        LookToTarget();
                        if (isFaceRight)
                        {
                            m_rigidbody2D.velocity = new Vector2(-30, 0);
                        }
                        else
                        {
                            m_rigidbody2D.velocity = new Vector2(30, 0);
                        }

                        m_animator.SetTrigger(m_animatorParameterID_Hurt);
                        m_hitCount = 0;
                        m_behaviourTimer = 0;
                        m_isInBehaviour = false;
                        m_isInAwait = true;
                        m_isOnHurt = true;
                        AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
                    }
                }
                else if (weapon == WeaponType.Stand)
                {
                    // Stand and other weapons count hits the same way, using the damage already
                    // worked out above: more than 1 ends the charge at once, exactly 1 takes one
                    // from the count.
                    if (CurrentBehaviour == BehaviourSkill)
                    {
                        if (damage > 1)
                        {
                            m_hitCount = 0;
                        }
                        else
                        {
                            m_hitCount--;
                        }
                    }
                }
                else
                {
                    if (CurrentBehaviour == BehaviourSkill)
                    {
                        if (damage > 1)
                        {
                            m_hitCount = 0;
                        }
                        else
                        {
                            m_hitCount--;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Stops the charge fire effect in addition to the base destruction.
    /// </summary>
    protected override void Destroy()
    {
        base.Destroy();

        m_particleFire.Stop();
    }

    protected override void EndFreezeState()
    {
        base.EndFreezeState();

        EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }
    /// <summary>
    /// Damage is doubled while the skill behaviour is current; for example, 3 becomes 6. The
    /// player's hurt and buffer flags are set before the damage is applied.
    /// </summary>
    protected override void AttackPlayer(int damage)
    {
        int setDamage = damage;
        if (CurrentBehaviour == BehaviourSkill)
        {
            setDamage = damage * 2;
        }

        m_playerMainController.isOnHurt = true;
        m_playerMainController.isOnBuffer = true;
        m_playerMainController.ApplyDamage(setDamage);
    }

    private void AttackPlayerWithoutBuffer()
    {
        m_playerMainController.isOnHurt = true;
        m_playerMainController.ApplyDamage(0);
    }
    #endregion

    /// <summary>
    /// Besides the base reset, the rain bullet is reset and the charge fire is stopped.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        m_enemybulletRain.Reset();
        m_particleFire.Stop();
    }
    /// <summary>
    /// Builds the bullet pools from Resources: m_bulletAmount shot flames, five ground flames and
    /// one rain bullet. Each is parented to the boss's parent, so the bullets do not move with the
    /// boss. The shot and ground pools start inactive; the behaviours activate and place them on
    /// use.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        m_enemybulletList = new EnemyBullet[m_bulletAmount];
        // The size 5 here must match the loop below, since GetGroundFlameBullet wraps on this
        // array's length.
        m_enemybulletFlameGroundList = new EnemyBullet[5];
        GameObject bossBulletPrefab = Resources.Load("Prefabs/EnemyBullet/BossBulletFlame") as GameObject;
        GameObject bossBulletInstance;

        for (int i = 0; i < m_bulletAmount; i++)
        {
            bossBulletInstance = Instantiate(bossBulletPrefab) as GameObject;
            m_enemybulletList[i] = bossBulletInstance.GetComponent<EnemyBullet>();
            m_enemybulletList[i].transform.parent = transform.parent;
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }

        bossBulletPrefab = Resources.Load("Prefabs/EnemyBullet/BossBulletFlameGround") as GameObject;
        for (int i = 0; i < 5; i++)
        {
            bossBulletInstance = Instantiate(bossBulletPrefab) as GameObject;
            m_enemybulletFlameGroundList[i] = bossBulletInstance.GetComponent<EnemyBullet>();
            m_enemybulletFlameGroundList[i].transform.parent = transform.parent;
            m_enemybulletFlameGroundList[i].transform.position = Vector2.zero;
            m_enemybulletFlameGroundList[i].gameObject.SetActive(false);
        }

        bossBulletPrefab = Resources.Load("Prefabs/EnemyBullet/BossBulletFlameRain") as GameObject;
        bossBulletInstance = Instantiate(bossBulletPrefab) as GameObject;
        bossBulletInstance.transform.parent = transform.parent;
        m_enemybulletRain = bossBulletInstance.GetComponent<EnemyBullet>();
    }

    /// <summary>
    /// Sets the flag that BehaviourShot stages 1 and 4 wait for; if it is called outside those
    /// stages, the next shot stage clears it without firing.
    /// </summary>
    public void _ShotFlameBullet()
    {
        m_isShotBulletByAnimation = true;
    }
    /// <summary>
    /// Places and activates the rain bullet without the deactivate step used in the skill stage, so
    /// an already active rain is not restarted here.
    /// </summary>
    public void _ShotFlameRain()
    {
        m_enemybulletRain.transform.position = shotPosition;
        m_enemybulletRain.gameObject.SetActive(true);
        m_enemybulletRain.SetBullet(isFaceRight, 0);
        AudioManager.instance.PlaySound(SoundType.CANO_ShotFlameBulletRainRaise);
    }
    /// <summary>
    /// Ends a behaviour the same way as skill stage 4: it resets the animator and sets the await
    /// flags.
    /// </summary>
    public void _EndFlameRain()
    {
        m_animator.Rebind();
        m_isInBehaviour = false;
        m_isInAwait = true;
    }

    #region === Achievement ===
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.HandleAchievement_03_DefeatGanvan();
    }
    /// <summary>
    /// The per-boss flag is written and saved only the first time; the cross-boss handler is called
    /// on every such defeat.
    /// </summary>
    protected override void CheckAchievement_HasDefeatByStreamForce()
    {
        if (AchievementHandler.instance.achievementStats.isDefeatBossGanvanByStreamForce == false)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossGanvanByStreamForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }
        AchievementHandler.instance.HandleAchievement_18_Defeat8BossWithUsingStreamForce();
    }
    /// <summary>
    /// Same save-once pattern as the stream-force check, applied to the weakness flag and its
    /// handler.
    /// </summary>
    protected override void CheckAchievement_HasDefeatByWeaknessForce()
    {
        if (AchievementHandler.instance.achievementStats.isDefeatBossGanvanByWeaknessForce == false)
        {
            AchievementHandler.instance.achievementStats.isDefeatBossGanvanByWeaknessForce = true;
            AchievementHandler.instance.SaveAchievementStats();
        }
        AchievementHandler.instance.HandleAchievement_22_Defeat8BossWithUsingWeaknessForceOfThem();
    }
    #endregion
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Boss enemy base type defines basic betavoiurs, attributes and reaction of it's body collision.
/// </summary>
public abstract class Boss : Enemy
{
    /// <summary>
    /// Boss behaviour type
    /// </summary>
    protected enum Behaviour
    {
        None,
        Move,
        Jump,
        Attack,
        Shot,
        Skill,
    }

    [Header("Block Wall GameObject")]
    [SerializeField]
    private GameObject m_blockWallGameObject;

    [SerializeField, Header("Boss Basic Attribute")]
    protected float m_idleTime = 0.2f;

    [Header("Boss Force Damage Attribute")]
    [SerializeField]
    protected int m_iceDamage;

    /// <summary>
    /// Damage value by acid type weapon force.
    /// </summary>
    [SerializeField]
    protected int m_acidDamage;

    /// <summary>
    /// Damage value by flame type weapon force.
    /// </summary>
    [SerializeField]
    protected int m_flameDamage;

    /// <summary>
    /// Damage value by storm type weapon force.
    /// </summary>
    [SerializeField]
    protected int m_stormDamage;

    /// <summary>
    /// Damage value by thunder type weapon force.
    /// </summary>
    [SerializeField]
    protected int m_thunderDagame;

    /// <summary>
    /// Damage value by earth type weapon force.
    /// </summary>
    [SerializeField]
    protected int m_earthDamage;

    /// <summary>
    /// Damage value by soundwave type weapon force.
    /// </summary>
    [SerializeField]
    protected int m_soundwaveDamage;

    /// <summary>
    /// Damage value by light type weapon force.
    /// </summary>
    [SerializeField]
    protected int m_lightDamage;

    [Header("Boss Hurt Reference")]
    [SerializeField]
    protected SpriteRenderer m_hurtSpriteRenderer;
    protected float m_hurtTime = 0.5f;

    [Header("Particle Reference")]
    /// <summary>
    /// Die effect particle (small dust) reference
    /// </summary>
    [SerializeField]
    protected ParticleSystem m_particleDieDustSmall;

    /// <summary>
    /// Die effect particle (soul) reference
    /// </summary>
    [SerializeField]
    protected ParticleSystem m_particleDieSoul;

    [Header("Boss Behaviours")]
    [SerializeField]
    protected Behaviour[] m_behaviourList;

    /// <summary>
    /// Is in hurt states
    /// </summary>
    protected bool m_isOnHurt;

    /// <summary>
    /// When boss die event occurs, this value will be true.
    /// </summary>
    protected bool m_isInAwait;

    /// <summary>
    /// Determines if current behaviour is running.
    /// </summary>
    protected bool m_isInBehaviour;

    protected bool m_isOnceBehaviour;

    protected bool m_isOnceFreeze;

    protected float m_behaviourTimer;

    /// <summary>
    /// Current behaviour index
    /// </summary>
    protected int m_behaviourIndex;

    /// <summary>
    /// Boss's own bullet generator index
    /// </summary>
    protected int m_bulletIndex;

    /// <summary>
    /// Behaviour sequence progress index
    /// </summary>
    protected int m_behaviourStateIndex;

    /// <summary>
    /// Animator state info.
    /// </summary>
    protected AnimatorStateInfo m_animatorStateInfo;

    /// <summary>
    /// Determines if the boss got damage by PoD's stand force.Achievement Trigger.
    /// </summary>
    protected bool m_isDamagedByStandForce;

    /// <summary>
    /// Determines if the boss got damage by ice force.Achievement Trigger.
    /// </summary>
    protected bool m_isDamagedByIceForce;

    /// <summary>
    /// Determines if the boss got damage by acid force.Achievement Trigger.
    /// </summary>
    protected bool m_isDamagedByAcidForce;

    /// <summary>
    /// Determines if the boss got damage by flame force.Achievement Trigger.
    /// </summary>
    protected bool m_isDamagedByFlameForce;

    /// <summary>
    /// Determines if the boss got damage by storm force.Achievement Trigger.
    /// </summary>
    protected bool m_isDamagedByStormForce;

    /// <summary>
    /// Determines if the boss got damage by thunder force.Achievement Trigger.
    /// </summary>
    protected bool m_isDamagedByThunderForce;

    /// <summary>
    /// Determines if the boss got damage by earth force.Achievement Trigger.
    /// </summary>
    protected bool m_isDamagedByEarthForce;

    /// <summary>
    /// Determines if the boss got damage by soundwave force.Achievement Trigger.
    /// </summary>
    protected bool m_isDamagedBySoundwaveForce;

    /// <summary>
    /// Determines if the boss got damage by light force.Achievement Trigger.
    /// </summary>
    protected bool m_isDamagedByLightForce;

    /// <summary>
    /// Determines if the boss got damage by the weakness forces.Achievment Trigger.
    /// </summary>
    protected bool m_wasNotDamagedByWeaknessForce;

    /// <summary>
    /// Determines if the boss defeated by  one shot.Achievment trigger.
    /// </summary>
    protected bool m_isDefeatedByOneShot;

    public Action OnPlayDieEffectEvent;

    protected readonly int m_animatorParameterID_Intro = Animator.StringToHash("Intro");

    /// <summary>
    /// Boss Preset状态Animator能力值ID
    /// </summary>
    protected readonly int m_animatorParameterID_Preset = Animator.StringToHash("Preset");

    /// <summary>
    /// Boss Die状态Animator能力值ID
    /// </summary>
    protected readonly int m_animatorParameterID_Die = Animator.StringToHash("Die");

    /// <summary>
    /// current number of boss boost life
    /// </summary>
    protected int m_introAddTimesCount;
    /// <summary>
    /// Timer of boss Intro state
    /// </summary>
    protected float m_introAddTimer;
    /// <summary>
    /// Determines if boss is adding it's life in intro state
    /// </summary>
    protected bool m_isIntroAddLife;
    /// <summary>
    /// Determines if boss Intro state End(After boost life)
    /// </summary>
    protected bool m_isIntroEnd;

    protected float m_speedScale = 1.0f;

    protected abstract void BehaviourNone();

    protected abstract void BehaviourMove();

    protected abstract void BehaviourJump();

    protected abstract void BehaviourAttack();

    protected abstract void BehaviourShot();

    protected abstract void BehaviourSkill();

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.CompareTag("Dog"))
        {
            PlayDataCenter.instance.dog.ApplyDamage();
        }
    }

    /// <summary>
    /// Determines if the boss collider hit wall.This attribute just useful when this body has created velocity on it.
    /// </summary>
    protected bool isHitFrontGround
    {
        // Probes a vertical segment 12 units tall (6 below to 6 above the shot point) against
        // layer mask 256, which is layer 8 only. This is the layer StartFreezeState moves a frozen
        // body onto.
        get { return Physics2D.Linecast(new Vector2(m_shotPos.position.x, m_shotPos.position.y - 6f), new Vector2(m_shotPos.position.x, m_shotPos.position.y + 6f), 1 << Layer.Ground); }
    }

    /// <summary>
    /// Determines if the boss collider hit PoD.This attribute just useful when this body has created velocity on it.
    /// </summary>
    protected bool isHitPlayer
    {
        // Same 12-unit vertical probe at the shot point, but against mask 16384, which is layer 14
        // only.
        get { return Physics2D.Linecast(new Vector2(m_shotPos.position.x, m_shotPos.position.y - 6f), new Vector2(m_shotPos.position.x, m_shotPos.position.y + 6f), 1 << Layer.Player); }
    }

    /// <summary>
    /// Determines if the boss on the ground.
    /// </summary>
    protected bool isOnGround
    {
        // Horizontal probe 16 units wide (8 each side of the bottom point) against layer mask 256
        // (layer 8). A frozen boss is also moved to layer 8, so a frozen body could register as
        // ground for other probes using this mask.
        get { return Physics2D.Linecast(new Vector2(m_bottomPos.position.x - 8f, m_bottomPos.position.y), new Vector2(m_bottomPos.position.x + 8f, m_bottomPos.position.y), 1 << Layer.Ground); }
    }

    protected override void StartFreezeState()
    {
        m_animator.SetBool(m_animatorParameterID_Freeze, true);
        m_isOnFreeze = true;
        // Layer 8 plus a non-trigger collider turns the frozen boss into solid terrain that the
        // ground probes (mask 256) can detect.
        gameObject.layer = Layer.Ground;
        m_collider2D.isTrigger = false;
        state = EnemyStateType.Freeze;
        CurrentState = OnFreezeState;

        // The velocity is saved before Sleep so EndFreezeState can restore the exact motion the
        // boss had when it froze.
        m_lastVelocity = m_rigidbody2D.velocity;
        m_rigidbody2D.Sleep();
        m_rigidbody2D.isKinematic = true;

        // Each freeze longer than 1 second halves the next one, for example 4 s, then 2 s, then 1
        // s. Once it reaches 1 s or less it stops shrinking, and Reset or Destroy restores
        // m_initialFreezeTime.
        if (m_freezeTime > 1) //如果冰冻时长大于1秒
        {
            m_freezeTime *= 0.5f;// 冰冻时间缩短一半
        }
    }

    protected override void EndFreezeState()
    {
        m_animator.SetBool(m_animatorParameterID_Freeze, false);

        // Halving compounds on every thaw, and only Reset and Destroy set it back to 1.
        m_stateTimeScale *= 0.5f;
        gameObject.layer = Layer.Enemy; // OnceEnemyLayer
        m_isOnFreeze = false;
        m_collider2D.isTrigger = true;
        // Restores the original tag, which the freeze path in the base enemy may have changed.
        tag = m_initialTag;

        m_rigidbody2D.WakeUp();
        m_rigidbody2D.velocity = m_lastVelocity;
        m_rigidbody2D.isKinematic = false;

        // A boss killed while frozen is thawed by its own Destroy, which runs its defeat: the thaw
        // only shatters the ice (Enemy's Destroy(EffectType) would count it as an enemy kill and
        // Reset it, raising the room's block wall again).
        EffectManager.instance.PlayEffect(EffectType.DestroyIce, centerPosition);

        state = EnemyStateType.None;
        CurrentState = OnNoneState;

        // Rebind clears any animator state left over from the freeze pose before behaviours
        // resume.
        m_animator.Rebind();

        m_behaviourTimer = 0;
        m_isInBehaviour = false;

        // m_isInAwait must be true here, otherwise AwaitToNextBehaviour ignores the call and the
        // boss stays idle. It resumes at m_behaviourIndex, which already points past the
        // interrupted behaviour.
        m_isInAwait = true;
        AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
    }

    /// <summary>
    /// Update method on Intro phase.Because I want let boss fight start with boss state become intact phase.
    /// </summary>
    public void UpdateOnIntro()
    {
        if (m_isIntroAddLife)
        {
            // One point of life is added every 0.05 s, so with 28 steps the bar fills in about 1.4
            // s plus one frame per step.
            if (m_introAddTimer < 0.05f)
            {
                m_introAddTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_introAddTimer = 0f;

                // The intro raises life from 0 to exactly 28. The fill-up sound is stopped only
                // after the 28th step.
                if (m_introAddTimesCount < 28)
                {
                    m_introAddTimesCount += 1;
                    life += 1;
                }
                else
                {
                    AudioManager.instance.StopAllSound();

                    m_animator.SetBool(m_animatorParameterID_Intro, false);

                    // The collider stays off during the fill so the boss cannot take or deal
                    // damage until life is full.
                    m_collider2D.enabled = true;

                    m_isIntroAddLife = false;

                    m_isIntroEnd = true;
                }
            }
        }

        // This branch runs only on the frame right after the fill completes, because the flag is
        // cleared straight away.
        if (m_isIntroEnd)
        {
            m_isIntroEnd = false;

            m_blockWallGameObject.SetActive(false);

            PlayCore.instance.EndBossIntroEvent();

            m_rigidbody2D.WakeUp();
        }
        else
        {
            // Until the intro ends, every call keeps the sprite shown and the Intro animator flag
            // set.
            m_spriteRenderer.enabled = true;
            m_animator.SetBool(m_animatorParameterID_Intro, true);
        }
    }

    /// <summary>
    /// Call the start boss boost life routine.Trigger by BossIntroStateMachineBehaviour
    /// </summary>
    public void _StartAddBossLife()
    {
        AudioManager.instance.PlaySound(SoundType.UI_Recover);
        m_isIntroAddLife = true;
        // Life and the step counter both restart at 0 so the bar always fills from empty.
        life = m_introAddTimesCount = 0;
    }

    protected virtual void AwaitToNextBehaviour(Behaviour type)
    {
        // The call does nothing unless the boss is awaiting. This prevents a new behaviour from
        // overriding one that is still running.
        if (m_isInAwait)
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
                    
                // The None value, and any unlisted value, falls back to BehaviourNone.
                default:
                    CurrentBehaviour = BehaviourNone;
                    break;
            }

            m_isInAwait = false;

            m_isInBehaviour = true;

            m_isOnceBehaviour = true;

            // The boss faces toward the target at the moment a behaviour starts. It is +1 when the
            // target is on the right, otherwise -1.
            m_speedScale = isTargetInRightside ? 1.0f : -1.0f;

            m_behaviourStateIndex = 0;

            m_behaviourTimer = 0;

            // The list cycles forever. A list of length 3 runs index 0, 1, 2, then back to 0. An
            // empty list would make the indexing in EndFreezeState throw.
            m_behaviourIndex += 1;

            if (m_behaviourIndex == m_behaviourList.Length)
            {
                m_behaviourIndex = 0;
            }
        }
    }

    protected virtual int CalculateDamage(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.Ice:
                return m_iceDamage;

            case WeaponType.Acid:
                return m_acidDamage;

            case WeaponType.Flame:
                return m_flameDamage;

            case WeaponType.Storm:
                return m_stormDamage;

            case WeaponType.Thunder:
                return m_thunderDagame;

            case WeaponType.Earth:
                return m_earthDamage;

            case WeaponType.Soundwave:
                return m_soundwaveDamage;

            case WeaponType.Light:
                return m_lightDamage;

            // Weapon types with no per-boss value deal 0 damage.
            default:
                return 0;
        }
    }

    public override void Reset()
    {
        m_rigidbody2D.gravityScale = 0;
        m_rigidbody2D.velocity = Vector2.zero;
        m_rigidbody2D.Sleep();

        // StopCoroutine with a fresh iterator does not match the coroutine already running.
        StopCoroutine(HitEffectCoroutine());

        if (m_isOnBurn)
        {
            EndBurnState();
        }

        if (m_isOnPalsy)
        {
            EndPalsyState();
        }

        if (m_isOnFreeze)
        {
            // EndFreezeState sets m_isInAwait and starts the next behaviour, so the fields below
            // must be assigned after it to override that.
            EndFreezeState();
        }

        CurrentState = OnNoneState;

        state = EnemyStateType.None;

        isLocked = false;

        isBuffer = false;

        tag = m_initialTag;

        m_palsyTimer = m_freezeTimer = m_burnTimer = 0;

        gameObject.layer = Layer.Enemy;

        // Life returns to 0 so the next intro can fill it again from empty.
        life = 0;

        m_behaviourIndex = 0;

        m_introAddTimesCount = 0;

        m_behaviourTimer = 0;

        m_actionTimeScale = 1f;

        m_stateTimeScale = 1f;

        m_isIntroAddLife = false;

        m_isIntroEnd = false;

        isEnable = false;

        m_isOnHurt = false;

        m_isOnceFreeze = true;

        m_isInAwait = true;

        m_isInBehaviour = false;

        // The collider stays off until the intro fill completes and turns it back on.
        m_collider2D.enabled = false;

        m_spriteRenderer.enabled = true;

        m_freezeTime = m_initialFreezeTime;

        LookToRightSide(m_isInitialFaceRight);

        // The block wall is shown again and stays up until the next intro finishes.
        m_blockWallGameObject.SetActive(true);

        if (m_particleDieSoul != null)
        {
            m_particleDieSoul.Stop();
        }

        if (m_particleDieDustSmall != null)
        {
            m_particleDieDustSmall.Stop();
        }
    }

    public override void Spawn()
    {
        m_isDamagedByStandForce = false;
        m_isDamagedByIceForce = false;
        m_isDamagedByAcidForce = false;
        m_isDamagedByFlameForce = false;
        m_isDamagedByStormForce = false;
        m_isDamagedByThunderForce = false;
        m_isDamagedByEarthForce = false;
        m_isDamagedBySoundwaveForce = false;
        m_isDamagedByLightForce = false;
        // These two flags start true and are cleared by hits that break the condition. The other
        // flags start false and are set by hits.
        m_wasNotDamagedByWeaknessForce = true;
        m_isDefeatedByOneShot = true;

        m_rigidbody2D.gravityScale = 1;

        CurrentBehaviour = BehaviourNone;

        // Rebind clears the previous run's animator state, including Die, before the Preset
        // trigger fires.
        m_animator.Rebind();
        m_animator.SetTrigger(m_animatorParameterID_Preset);

        this.transform.position = m_spawnPos;

        gameObject.layer = Layer.Enemy;

        m_spriteRenderer.enabled = true;

        isDead = false;

        // This flips only when the boss is facing right, so it always spawns facing left.
        if (isFaceRight)
        {
            FlipHorizontal();
        }
    }

    /// <summary>
    /// Called by PlayCore when boss initialized.This will be called for once.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        life = 0;

        m_behaviourIndex = 0;

        m_speedScale = isFaceRight ? 1.0f : -1.0f;

        CurrentBehaviour = BehaviourNone;

        // The boss starts hidden and intangible. UpdateOnIntro reveals it and enables the
        // collider.
        m_spriteRenderer.enabled = false;
        m_collider2D.enabled = false;
    }

    public void SetVisible(bool isVisible)
    {
        m_spriteRenderer.enabled = isVisible;
    }

    /// <summary>
    /// This mirrors Reset but marks the boss dead and starts the death sequence. m_isOnceFreeze is
    /// not reset here.
    /// </summary>
    protected override void Destroy()
    {
        m_rigidbody2D.gravityScale = 0;
        m_rigidbody2D.velocity = Vector2.zero;
        m_rigidbody2D.Sleep();

        StopCoroutine(HitEffectCoroutine());

        if (m_isOnBurn)
        {
            EndBurnState();
        }

        if (m_isOnPalsy)
        {
            EndPalsyState();
        }

        if (m_isOnFreeze)
        {
            EndFreezeState();
        }

        CurrentState = OnNoneState;

        state = EnemyStateType.None;

        isLocked = false;

        isBuffer = false;

        tag = m_initialTag;

        m_palsyTimer = m_freezeTimer = m_burnTimer = 0;

        gameObject.layer = Layer.Enemy;

        life = 0;

        m_behaviourIndex = 0;

        m_introAddTimesCount = 0;

        m_behaviourTimer = 0;

        m_actionTimeScale = 1f;

        m_stateTimeScale = 1f;

        m_isIntroAddLife = false;

        m_isIntroEnd = false;

        isEnable = false;

        m_isOnHurt = false;

        m_isInAwait = true;

        m_isInBehaviour = false;

        m_collider2D.enabled = false;

        m_spriteRenderer.enabled = true;

        m_freezeTime = m_initialFreezeTime;

        m_hurtSpriteRenderer.enabled = false;

        isDead = true;

        m_animator.StopPlayback();
        m_animator.SetTrigger(m_animatorParameterID_Die);

        StartCoroutine(DieEffectCoroutine());
    }

    protected virtual IEnumerator DieEffectCoroutine()
    {
        // Checked before any effect runs, while the damage flags still reflect the whole fight.
        CheckAchievement_HasDefeated();

        if (m_particleDieSoul != null)
        {
            m_particleDieSoul.Play();
        }

        AudioManager.instance.PlaySound(SoundType.BOSS_Die);

        FadeController.instance.FlashScreen();
        // Four flashes at intervals of 1.5 s, 1 s, 0.5 s and 0.3 s, so the pace speeds up. The
        // fade-out lands about 3.3 s after death.
        yield return new WaitForSeconds(1.5f);
        FadeController.instance.FlashScreen();
        yield return new WaitForSeconds(1f);
        FadeController.instance.FlashScreen();
        yield return new WaitForSeconds(0.5f);
        FadeController.instance.FlashScreen();

        yield return new WaitForSeconds(0.3f);
        FadeController.instance.FlashFadeOut();

        AudioManager.instance.PlaySound(SoundType.CANO_Die);
        m_spriteRenderer.enabled = false;
        EffectManager.instance.PlayEffect(EffectType.DestroyExplode, centerPosition);

        yield return new WaitForSeconds(0.2f);
        EffectManager.instance.PlayEffect(EffectType.Die, centerPosition);
        EffectManager.instance.PlayEffect(EffectType.DieGlowRing, centerPosition);

        VibrationController.instance.SetVibrationOneShot(1f, 1f);
        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 16f, true, 30f, 1f);

        if (m_particleDieSoul != null)
        {
            m_particleDieSoul.Stop();
        }

        // Subscribers are told once the explosion, glow ring and camera shake have fired.
        if (OnPlayDieEffectEvent != null)
        {
            OnPlayDieEffectEvent();
        }

        yield return new WaitForSeconds(0.2f);

        if (m_particleDieDustSmall != null)
        {
            m_particleDieDustSmall.Play();
        }
    }

    /* Achievement */

    /// <summary>
    /// This method is defeated the boss by stream weapon force(use both PoC & PoD weapon)
    /// </summary>
    protected virtual void CheckAchievement_HasDefeatByStreamForce()
    {
        // The base version does nothing. Bosses that offer this achievement override it.
        return;
    }

    /// <summary>
    /// This method can defeat the boss by use different force of weapon to attack base on boss's weakness forces.
    /// </summary>
    protected virtual void CheckAchievement_HasDefeatByWeaknessForce()
    {
        return;
    }

    /// <summary>
    /// Check if player attack boss with use all PoD & PoC forces.
    /// </summary>
    protected virtual void CheckAchievement_AttackBossWithUseAllForce()
    {
        // All nine force types must have hit this boss during this spawn. Spawn clears every flag.
        if (m_isDamagedByStandForce &&
            m_isDamagedByIceForce &&
            m_isDamagedByAcidForce &&
            m_isDamagedByFlameForce &&
            m_isDamagedByStormForce &&
            m_isDamagedByThunderForce &&
            m_isDamagedByEarthForce &&
            m_isDamagedBySoundwaveForce &&
            m_isDamagedByLightForce)
        {
            Debug.LogWarning("Achievement Unlock: Attack a boss with use all forces");

            AchievementHandler.instance.HandleAchievement_36_AttackBossWithUseAllForces();
        }
    }

    /// <summary>
    /// Only the first call counts, because the flag is cleared immediately. The achievement fires
    /// only if that first hit already brought life to 0 or below.
    /// </summary>
    protected void CheckAchievement_DefeatedByOneShot()
    {
        if (m_isDefeatedByOneShot)
        {
            m_isDefeatedByOneShot = false;

            if (life <= 0)
            {
                Debug.LogWarning("Achievement Unlock: Defeat a boss by one shot");


                AchievementHandler.instance.HandleAchievement_37_DefeatBossByOneShot();
            }
        }
    }
}

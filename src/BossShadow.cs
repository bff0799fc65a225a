/*
 * Runs the Shadow boss's AI, attacks and death sequence. Each frame, while enabled, the boss
 * refreshes its shared state and calls the current state delegate; OnNoneState then calls the
 * current behaviour delegate. Each behaviour (idle, run, jump, slide attack, three-shot burst,
 * charged shot) is a step machine driven by m_behaviourStateIndex. When a behaviour finishes it
 * sets m_isInAwait, and AwaitToNextBehaviour waits until the animator is back in Stand before
 * picking the next entry of m_behaviourList in a repeating cycle. Initialize must run before any
 * shot, because it creates the pooled bullets. ApplyDamage handles the shield, hit points, death
 * and a stagger that can cut a shot burst short.
 */
using UnityEngine;
using System.Collections;

public class BossShadow : Boss {
    /// <summary>
    /// Spawn point for dash dust during slides; its y is also used as the dust height for the
    /// charged shot.
    /// </summary>
    [Header("Additional Refer Positoin")]
    [SerializeField] private Transform m_slideDustPos;

    /// <summary>
    /// Hidden again by Reset and switched on near the end of DieEffectCoroutine.
    /// </summary>
    [Header("Effect Die")]
    [SerializeField] private GameObject m_effectDieGameObject;

    /// <summary>
    /// Taken from the animator's object in Initialize so its EventMethodA can be hooked to
    /// _StartAddBossLife.
    /// </summary>
    private AnimatorHandler m_animatorHandler;

    /// <summary>
    /// Single pooled charged bullet created in Initialize; ShotChargeBullet fires it only while it
    /// is inactive.
    /// </summary>
    private EnemyBullet m_enemyBulletCharge; 

    /// <summary>
    /// Also scales the jump hops: 0.25 of it for normal hops (45 with the default 180) and 0.75 for
    /// the large hop (135).
    /// </summary>
    [SerializeField, Header("Shadow Attribute")] private float m_moveSpeed = 180f;
    /// <summary>
    /// Vertical speed of a hop; the large hop uses 1.2 times this, so 360 with the default.
    /// </summary>
    [SerializeField] private float m_jumpSpeed = 300f;
    /// <summary>
    /// Horizontal speed shared by the slide in BehaviourAttack and the closing slide of
    /// BehaviourJump.
    /// </summary>
    [SerializeField] private float m_slideSpeed = 300f;
    /// <summary>
    /// Speed of the regular bullets; the charged bullet uses 1.8 times this, so 720 with the
    /// default 400.
    /// </summary>
    [SerializeField] private float m_bulletSpeed = 400f;
    /// <summary>
    /// Seconds of scaled behaviour time between the first and second shot of a burst, and again
    /// between the second and third.
    /// </summary>
    [SerializeField] private float m_shotRate = 0.5f;

    /// <summary>
    /// Pool of three regular bullets, filled in Initialize and used in turn by ShotBullet through
    /// m_bulletIndex.
    /// </summary>
    private EnemyBullet[] m_enemyBulletList = new EnemyBullet[3];

    /// <summary>
    /// Parameter names are hashed once here so that the SetBool and SetTrigger calls need no string
    /// hashing each frame.
    /// </summary>
    private readonly int m_animatorParameterID_Run = Animator.StringToHash("Run");
    private readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");
    private readonly int m_animatorParameterID_Slide = Animator.StringToHash("Slide");
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
    private readonly int m_animatorParameterID_Hurt = Animator.StringToHash("Hurt");
    private readonly int m_animatorParameterID_Charge = Animator.StringToHash("Charge");

    /// <summary>
    /// State names checked with IsName on animator layer 0; Stand is the state that lets
    /// AwaitToNextBehaviour start the next behaviour.
    /// </summary>
    private readonly string m_animatorStateName_Stand = "Stand";
    private readonly string m_animatorStateName_Run = "Run";
    private readonly string m_animatorStateName_Jump = "Jump";

    /// <summary>
    /// Reads the transform each time, so the dust follows the boss's current position and facing.
    /// </summary>
    private Vector2 slideDustPosition { get { return m_slideDustPos.position; } }

    protected override void Update() {
        // ** Boss AI Process **
        if (isEnable) {
            UpdateState();
        }
    }

    /// <summary>
    /// The target and buffer are refreshed first, and the state delegate runs last in the frame.
    /// </summary>
    protected override void UpdateState() {
        UpdateTarget();
        UpdateBuffer();
        CurrentState();
    }

    /// <summary>
    /// The hurt sprite is shown exactly while the damage buffer is active.
    /// </summary>
    protected override void OnNoneState() {
        // -> Update Sprite Effect Buffer
        m_hurtSpriteRenderer.enabled = isBuffer;
        CurrentBehaviour();

    }

    /// <summary>
    /// Called by every behaviour once it stops running. A pending hurt is handled first:
    /// m_behaviourTimer counts up to m_hurtTime using plain deltaTime, without m_actionTimeScale;
    /// then velocity is zeroed, the animator rebound and the hurt flag cleared. That call returns
    /// without choosing a behaviour, so the choice waits for a later frame. Nothing is chosen
    /// unless m_isInAwait is set and layer 0 is playing Stand.
    /// </summary>
    protected override void AwaitToNextBehaviour(Boss.Behaviour type) {
        if (m_isOnHurt) {
            if (m_behaviourTimer < m_hurtTime) {
                m_behaviourTimer += GameDataCenter.deltaTime;
                return;
            }

            m_behaviourTimer = 0f;
            m_rigidbody2D.velocity = Vector2.zero;
            m_animator.Rebind();
            m_isOnHurt = false;

            return;
        }

        if (m_isInAwait) {
            m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

            if (m_animatorStateInfo.IsName(m_animatorStateName_Stand)) {

                switch (type) {
                    case BossShadow.Behaviour.Move:
                        CurrentBehaviour = BehaviourMove;
                        break;
                    case BossShadow.Behaviour.Jump:
                        CurrentBehaviour = BehaviourJump;
                        break;
                    case BossShadow.Behaviour.Attack:
                        CurrentBehaviour = BehaviourAttack;
                        break;
                    case BossShadow.Behaviour.Shot:
                        CurrentBehaviour = BehaviourShot;
                        break;
                    case BossShadow.Behaviour.Skill:
                        CurrentBehaviour = BehaviourSkill;
                        break;
                    default:
                        CurrentBehaviour = BehaviourNone;
                        break;
                }

                // Every new behaviour starts from rest with its timer and step index at zero;
                // m_speedScale becomes 1 if the target is on the right and -1 otherwise.
                m_rigidbody2D.velocity = Vector2.zero;
                m_speedScale = isTargetInRightside ? 1f : -1f;
                m_behaviourTimer = 0f;
                m_behaviourStateIndex = 0;
                m_isInAwait = false;
                m_isInBehaviour = true;
                m_isOnceBehaviour = true;

                // Callers pass m_behaviourList[m_behaviourIndex] before this increment. With a
                // list of 4 entries and index 3, entry 3 is chosen and the index wraps to 0, so
                // the list repeats.
                m_behaviourIndex++;

                if (m_behaviourIndex == m_behaviourList.Length) {
                    m_behaviourIndex = 0;
                }
            }
        }
    }

    /// <summary>
    /// Idles until the timer, advanced by deltaTime times m_actionTimeScale, reaches m_idleTime.
    /// For example, m_idleTime 1 and a scale of 0.5 take about 2 seconds of game time. It then
    /// stops and hands over to AwaitToNextBehaviour.
    /// </summary>
    protected override void BehaviourNone() {
        if (m_isInBehaviour) {
            if (m_behaviourTimer < m_idleTime) {
                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
            }
            else {
                // -> Reset Vars
                m_behaviourTimer = 0f;
                m_rigidbody2D.velocity = Vector2.zero;

                // -> Change State
                m_isInBehaviour = false;
                m_isInAwait = true;
            }
        }
        else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Runs in the direction the boss faces, which is not necessarily toward the target, until it
    /// meets ground in front, then turns around.
    /// </summary>
    protected override void BehaviourMove() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0:
                    // -> Careful Error => Enemy may stand on location that is not ground.
                    if (isOnGround) {
                        if (isFaceRight) {
                            // Only the horizontal component is set, so gravity and any vertical
                            // motion stay in effect.
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
                        }
                        else {
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
                        }
                        m_animator.SetBool(m_animatorParameterID_Run, true);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 1:
                    m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

                    // The stop also requires the Run animation state, so touching a wall before
                    // the animator has switched to Run does not end the move.
                    if (m_animatorStateInfo.IsName(m_animatorStateName_Run) && isHitFrontGround) {
                        m_animator.SetBool(m_animatorParameterID_Run, false);

                        // -> Restart Velocity
                        m_rigidbody2D.velocity = new Vector2(0f, m_rigidbody2D.velocity.y);
                        m_behaviourStateIndex++;
                    }
                    break;
                // Turning around here means the next run or slide heads back the other way.
                case 2:
                    // -> Change Looking Side
                    LookToRightSide(!isFaceRight);

                    // -> Change State
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;
                default:
                    break;
            }
        }
        else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Three hops follow, with a landing check before each one. After the third hop a random roll
    /// of above 0.5, about half the time, adds a fourth, larger hop (step 3). Otherwise step 3 is
    /// skipped. Either way, the next landing starts a slide (step 4) that lasts until a wall is hit
    /// (step 5), and the boss then turns around (step 6).
    /// </summary>
    protected override void BehaviourJump() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0:
                    // -> Careful Error => Enemy may stand on location that is not ground.
                    if (isOnGround) {
                        m_animator.SetBool(m_animatorParameterID_Jump, true);
                        // The body is lifted by 4 units before the upward velocity is set; every
                        // hop step does the same.
                        transform.position = new Vector2(transform.position.x, transform.position.y + 4);

                        if (isFaceRight) {
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.25f, m_jumpSpeed);
                        }
                        else {
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.25f, m_jumpSpeed);
                        }

                        m_behaviourStateIndex++;
                    }
                    break;
                case 1:
                    if (isOnGround) {
                        // Restarts the Jump state from normalized time 0 on layer 0 so each hop
                        // replays the full animation after landing dust is shown.
                        m_animator.Play(m_animatorStateName_Jump, 0, 0);
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);
                        m_animator.SetBool(m_animatorParameterID_Jump, true);
                        transform.position = new Vector2(transform.position.x, transform.position.y + 4);

                        if (isFaceRight) {
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.25f, m_jumpSpeed);
                        }
                        else {
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.25f, m_jumpSpeed);
                        }
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex++;
                    }
                    break;
                case 2:
                    if (isOnGround) {
                        m_animator.Play(m_animatorStateName_Jump, 0, 0);
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);
                        m_animator.SetBool(m_animatorParameterID_Jump, true);
                        transform.position = new Vector2(transform.position.x, transform.position.y + 4);

                        if (isFaceRight) {
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.25f, m_jumpSpeed);
                        }
                        else {
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.25f, m_jumpSpeed);
                        }

                        m_behaviourTimer = 0f;

                        // Chooses whether the extra large hop happens; both branches continue only
                        // after the next landing.
                        bool allowOperation = Random.Range(0f, 1f) > 0.5f ? true : false;

                        if (allowOperation) {
                            m_behaviourStateIndex = 3;
                        }
                        else {
                            m_behaviourStateIndex = 4;
                        }
                    }
                    break;
                case 3:
                    if (isOnGround) {
                        m_animator.Play(m_animatorStateName_Jump, 0, 0);
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);
                        m_animator.SetBool(m_animatorParameterID_Jump, true);
                        transform.position = new Vector2(transform.position.x, transform.position.y + 4);

                        if (isFaceRight) {
                            // Large hop: three times the normal horizontal speed and 1.2 times the
                            // vertical speed.
                            m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 0.75f, m_jumpSpeed * 1.2f);
                        }
                        else {
                            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 0.75f, m_jumpSpeed * 1.2f);
                        }
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex++;
                    }
                    break;
                case 4:
                    if (isOnGround) {
                        // The Jump and Shot flags are cleared and Slide set, so the animator can
                        // leave the air pose for the slide on landing.
                        m_animator.SetBool(m_animatorParameterID_Shot, false);
                        m_animator.SetBool(m_animatorParameterID_Jump, false);
                        m_animator.SetBool(m_animatorParameterID_Slide, true);

                        // -> Restart Velocity
                        if (isFaceRight) {
                            // The vertical velocity is also zeroed, so the slide runs flat along
                            // the ground.
                            m_rigidbody2D.velocity = new Vector2(m_slideSpeed, 0f);
                        }
                        else {
                            m_rigidbody2D.velocity = new Vector2(-m_slideSpeed, 0f);
                        }

                        // -> Effect
                        EffectManager.instance.PlayEffect(EffectType.LandingDust, bottomPosition);
                        EffectManager.instance.PlayEffect(EffectType.DashDust, slideDustPosition, isFaceRight);

                        m_behaviourStateIndex++;
                    }
                    break;
                case 5:
                    // The slide goes on until ground is detected ahead, then the boss stops dead.
                    if (isHitFrontGround) {
                        m_animator.SetBool(m_animatorParameterID_Slide, false);
                        base.rigidbody2D.velocity = Vector2.zero;

                        m_behaviourStateIndex++;
                    }
                    break;
                case 6:
                    // -> Change Looking Side
                    LookToRightSide(!isFaceRight);

                    // -> Change State
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;
                default:
                    break;
            }
        }
        else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);


        }

    }

    /// <summary>
    /// Slides in the facing direction until ground ahead is hit, then turns around. Velocity is not
    /// zeroed here; AwaitToNextBehaviour clears it when the next behaviour is chosen.
    /// </summary>
    protected override void BehaviourAttack() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0:
                    // -> Careful Error => Enemy may stand on location that is not ground.
                    if (isOnGround) {
                        // The slide starts only on the ground, so an airborne boss repeats step 0
                        // each frame until it lands.
                        m_animator.SetBool(m_animatorParameterID_Slide, true);

                        if (isFaceRight) {
                            m_rigidbody2D.velocity = new Vector2(m_slideSpeed, 0f);
                        }
                        else {
                            m_rigidbody2D.velocity = new Vector2(-m_slideSpeed, 0f);
                        }

                        // -> Effect Process
                        EffectManager.instance.PlayEffect(EffectType.DashDust, slideDustPosition, isFaceRight);

                        m_behaviourStateIndex++;
                    }
                    break;
                case 1:
                    if (isHitFrontGround) {
                        m_animator.SetBool(m_animatorParameterID_Slide, false);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 2:
                    // -> Change Looking Side
                    LookToRightSide(!isFaceRight);

                    // -> Change State
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;
                case 3:
                    break;
                default:
                    break;
            }
        }
        else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Fires a three-bullet burst while grounded. The first shot comes after 0.1 s of scaled time,
    /// the next two at intervals of m_shotRate. With the default 0.5 that is about 0.1, 0.6 and 1.1
    /// s. The first and third bullets leave 10 units above m_shotPos; the second leaves from
    /// shotPosition. The timers only advance while grounded.
    /// </summary>
    protected override void BehaviourShot() {
        if (m_isInBehaviour) {

            switch (m_behaviourStateIndex) {
                case 0:

                    // twice fire
                    if (isOnGround) {
                        // -> Wait For a Animation Playback
                        if (m_behaviourTimer < 0.1f) {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else {
                            m_behaviourTimer = 0f;
                            Vector2 pos = new Vector2(m_shotPos.position.x, m_shotPos.position.y + 10f);
                            ShotBullet(pos);
                            // The Shot animation flag is set after the first bullet and held until
                            // step 3, so the pose spans the whole burst.
                            m_animator.SetBool(m_animatorParameterID_Shot, true);
                            m_behaviourStateIndex++;
                        }

                    }
                    break;
                case 1:
                    if (isOnGround) {
                        // -> Wait For a Animation Playback
                        if (m_behaviourTimer < m_shotRate) {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else {
                            m_behaviourTimer = 0f;

                            // twice fire
                            ShotBullet(shotPosition);
                            m_behaviourStateIndex++;
                        }
                    }
                    break;
                case 2:
                    if (isOnGround) {
                        // -> Wait For a Animation Playback
                        if (m_behaviourTimer < m_shotRate) {
                            m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                        }
                        else {
                            m_behaviourTimer = 0f;
                            Vector2 pos = new Vector2(m_shotPos.position.x, m_shotPos.position.y + 10f);
                            ShotBullet(pos);
                            m_behaviourStateIndex++;
                        }

                    }
                    break;
                case 3:
                    // A stagger in ApplyDamage can end this behaviour before this step, and then
                    // the Shot flag is left as it was.
                    m_animator.SetBool(m_animatorParameterID_Shot, false);
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    break;
                case 4:
                    break;
            }
        }
        else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Charged attack. Unlike the other behaviours it never checks for ground. The "Shield" tag
    /// makes ApplyDamage ignore every hit for the 2 s charge. The tag is cleared in the same frame
    /// the charged bullet is fired. The Shot pose is then held for 1 s before the boss stops and
    /// waits.
    /// </summary>
    protected override void BehaviourSkill() {
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0:
                    tag = "Shield";
                    m_animator.SetBool(m_animatorParameterID_Charge, true);
                    m_behaviourStateIndex++;
                    break;
                case 1:
                    if (m_behaviourTimer < 2f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else {
                        m_behaviourTimer = 0f;
                        m_animator.SetBool(m_animatorParameterID_Charge, false);
                        m_animator.SetBool(m_animatorParameterID_Shot, true);

                        // The dust is placed at the muzzle's x and the slide-dust point's y, so it
                        // appears at ground level under the shot.
                        EffectManager.instance.PlayEffect(EffectType.DashDust, new Vector2(shotPosition.x, slideDustPosition.y), isFaceRight);
                        tag = "Untagged";
                        ShotChargeBullet(shotPosition);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 2:
                    if (m_behaviourTimer < 1f) {
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    }
                    else {
                        m_behaviourTimer = 0f;
                        m_animator.SetBool(m_animatorParameterID_Shot, false);
                        m_behaviourStateIndex++;
                    }
                    break;
                case 3:
                    m_isInBehaviour = false;
                    m_isInAwait = true;
                    // Velocity is zeroed here because nothing in the skill moves the boss on
                    // purpose.
                    m_rigidbody2D.velocity = Vector2.zero;
                    break;
                case 4:
                    break;
            }
        }
        else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// If the charged bullet from an earlier charge is still active, this shot is dropped; the live
    /// bullet is not moved or restarted.
    /// </summary>
    private void ShotChargeBullet(Vector2 pos) {
        if (!m_enemyBulletCharge.gameObject.activeInHierarchy) {
            // The position is set before activation, so the bullet is never active at its previous
            // position.
            m_enemyBulletCharge.transform.position = pos;
            m_enemyBulletCharge.gameObject.SetActive(true);
            m_enemyBulletCharge.SetBullet(isFaceRight, (m_bulletSpeed * 1.8f));
        }
    }

    /// <summary>
    /// Uses the pool slot at m_bulletIndex only if that bullet is inactive; otherwise the shot is
    /// skipped. The index moves on in both cases. For example, with slot 2 busy, nothing is fired
    /// and the index wraps to 0 for the next call.
    /// </summary>
    private void ShotBullet(Vector2 pos) {
        if (!m_enemyBulletList[m_bulletIndex].gameObject.activeInHierarchy) {
            // -> Turn On The Bullet
            m_enemyBulletList[m_bulletIndex].gameObject.SetActive(true);

            // -> Setup Bullet Position
            m_enemyBulletList[m_bulletIndex].transform.position = pos;

            // -> Setup Bullet Attribute
            m_enemyBulletList[m_bulletIndex].SetBullet(isFaceRight, m_bulletSpeed);
        }

        // -> Update Bullet Index
        m_bulletIndex++;
        // Wraps at the pool length of three, so the slots are used in the order 0, 1, 2, 0.
        if (m_bulletIndex == m_enemyBulletList.Length) {
            m_bulletIndex = 0;
        }
    }

    /// <summary>
    /// Any hit is ignored while the boss carries the "Shield" tag, that is, during the skill
    /// charge. Stand hits are clamped to 1 to 2 damage (5 becomes 2, 0 becomes 1). Every other
    /// weapon's damage is replaced by CalculateDamage. While the buffer is active no life is lost,
    /// but the achievement check and the stagger check still run.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon) {
        if (tag == "Shield") {
            return;
        }

        if (isDead == false) {

            // -> If Hero Attack By Stand Weapon
            if (weapon == WeaponType.Stand) {
                damage = Mathf.Clamp(damage, 1, 2);
            }
            else {
                damage = CalculateDamage(weapon);
            }

            // -> Check Buffer
            if (isBuffer == false) {
                // -> Calculate Hp
                life -= damage;

                // -> Show Damage Number
                ShowDamageNumberEffect(damage);

                // Life never goes below 0; reaching 0 marks the boss dead, otherwise a hit flash
                // coroutine starts.
                if (life <= 0) {
                    life = 0;
                    isDead = true;
                }
                else {
                    isDead = false;
                    StartCoroutine(HitEffectCoroutine());
                }

                // -> Set on Damaged Buffer
                isBuffer = true;
                m_bufferTimer = 0f;

                // Each weapon sets its own damaged-by flag before the achievement check below, and
                // all of them play the same hit sound. Destroy is called from whichever case ran
                // once the boss is dead.
                switch (weapon) {
                    case WeaponType.Ice:
                        m_isDamagedByIceForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;
                    case WeaponType.Acid:
                        m_isDamagedByAcidForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;
                    case WeaponType.Flame:
                        m_isDamagedByFlameForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;
                    case WeaponType.Storm:
                        m_isDamagedByStormForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;

                    case WeaponType.Thunder:
                        m_isDamagedByThunderForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;

                    case WeaponType.Earth:
                        m_isDamagedByEarthForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;

                    case WeaponType.Soundwave:
                        m_isDamagedBySoundwaveForce = true;
                        // Soundwave alone also clears m_wasNotDamagedByWeaknessForce.
                        m_wasNotDamagedByWeaknessForce = false;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;

                    case WeaponType.Light:
                        m_isDamagedByLightForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;

                    // -> Weapon => Stand
                    default:
                        m_isDamagedByStandForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);

                        if (isDead == true) {
                            Destroy();
                        }
                        break;
                }
            }

            //check achievement [attack boss with all Force]
            CheckAchievement_AttackBossWithUseAllForce();

            // -> Stagger when hit by a strong Stand attack while shooting
            bool noneEffect = !isDead && weapon == WeaponType.Stand && damage > 1 && CurrentBehaviour == (System.Action)BehaviourShot;
            // With a Stand weapon, damage above 1 means the clamped value 2. The cast builds a
            // delegate for BehaviourShot; delegate equality compares target and method, so this is
            // true only while the burst is the current behaviour.
            if (noneEffect) {
                LookToTarget();

                m_animator.SetTrigger(m_animatorParameterID_Hurt);
                if (isFaceRight) {
                    // The 30-unit knockback goes opposite to the facing set by LookToTarget just
                    // above.
                    m_rigidbody2D.velocity = new Vector2(-30f, 0f);
                }
                else {
                    m_rigidbody2D.velocity = new Vector2(+30f, 0f);
                }
                m_behaviourTimer = 0f;

                m_isOnHurt = true;
                m_isInBehaviour = false;
                m_isInAwait = true;

                // Calling this now starts the hurt countdown at once. Since CurrentBehaviour stays
                // BehaviourShot, its else branch keeps calling AwaitToNextBehaviour until the hurt
                // ends and Stand plays. A fresh behaviour is then chosen, so the rest of the burst
                // is skipped.
                AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
            }

        }
    }

    protected override void EndFreezeState() {
        base.EndFreezeState();
        // The ice break effect and sound are added after the base class has ended the freeze.
        EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }

    public override void Reset() {
        // The death effect object is hidden before the base reset, so a reset boss shows no death
        // effect.
        m_effectDieGameObject.SetActive(false);
        base.Reset();
    }

    public override void Initialize() {
        // The base class is set up first; the code below uses m_animator and the boss's parent
        // transform.
        base.Initialize();

        // -> Init Shot Bullet List
        GameObject tempObj = Resources.Load("Prefabs/EnemyBullet/BossBulletShaodwCharge") as GameObject;
        GameObject tempBullet = Instantiate(tempObj) as GameObject;
        m_enemyBulletCharge = tempBullet.GetComponent<EnemyBullet>();
        // Bullets are made children of the boss's parent rather than the boss, so they do not move
        // with it after firing; each starts at the origin and inactive.
        tempBullet.transform.parent = base.transform.parent;
        tempBullet.transform.position = Vector2.zero;
        tempBullet.SetActive(false);

        tempObj = Resources.Load("Prefabs/EnemyBullet/BossBulletShaodw") as GameObject;

        // Fills all three slots of m_enemyBulletList from the same prefab; ShotBullet needs every
        // slot to be filled.
        for (int i = 0; i < m_enemyBulletList.Length; i++) {
            tempBullet = Instantiate(tempObj) as GameObject;
            m_enemyBulletList[i] = tempBullet.GetComponent<EnemyBullet>();

            tempBullet.transform.parent = base.transform.parent;
            tempBullet.transform.position = Vector2.zero;
            tempBullet.SetActive(false);
        }

        m_animatorHandler = m_animator.GetComponent<AnimatorHandler>();
        // Lets an animation event on the animator's handler start _StartAddBossLife.
        m_animatorHandler.EventMethodA += _StartAddBossLife;
    }

    /// <summary>
    /// Die Animation
    /// </summary>
    protected override IEnumerator DieEffectCoroutine() {

        // Death sequence: four screen flashes spaced 1.5, 1, 0.5 and 0.3 s apart, then a fade, the
        // sprite hidden and the death effect shown. WaitForSeconds uses scaled time, so the whole
        // sequence takes 3.7 s at normal time scale.
        CheckAchievement_HasDefeated();

        if (m_particleDieSoul != null) {
            m_particleDieSoul.Play();
        }

        AudioManager.instance.PlaySound(SoundType.BOSS_Die);
        FadeController.instance.FlashScreen();

        yield return new WaitForSeconds(1.5f);

        FadeController.instance.FlashScreen();

        yield return new WaitForSeconds(1f);

        FadeController.instance.FlashScreen();

        yield return new WaitForSeconds(0.5f);

        FadeController.instance.FlashScreen();

        yield return new WaitForSeconds(0.3f);

        FadeController.instance.FlashFadeOut();

        AudioManager.instance.PlaySound(SoundType.CANO_Die);
        // The sprite is hidden while the fade plays; the death effect object takes its place 0.2 s
        // later.
        m_spriteRenderer.enabled = false;

        yield return new WaitForSeconds(0.2f);

        m_effectDieGameObject.SetActive(true);
        VibrationController.instance.SetVibrationOneShot(1f, 1f);
        // Shows the death effect along with a vibration pulse and a vertical camera shake.
        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 16f, true, 30f, 1f);

        if (m_particleDieSoul != null) {
            m_particleDieSoul.Stop();
        }

        // Other objects are told about the death only after the death effect has appeared.
        if (OnPlayDieEffectEvent != null) {
            OnPlayDieEffectEvent();
        }

        yield return new WaitForSeconds(0.2f);


        if (m_particleDieDustSmall != null) {
            m_particleDieDustSmall.Play();
        }


    }

    protected override void CheckAchievement_HasDefeated() {
        // Records the defeat in GameDataCenter and reports it to the achievement handler.
        GameDataCenter.hasDefeatShadow = true;
        AchievementHandler.instance.HandleAchievement_41_DefeatShadow();
    }



}

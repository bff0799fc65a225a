/*
 * Handles player shooting. OnUpdate reads shot input each tick, times the charge for the Stand
 * weapon or super mode, spawns bullets from WeaponDataCenter at a point chosen by the player's
 * movement pose, and drives the shot animation flag. A shot released during a camera transition,
 * while recovering or during a boss intro is stored as a pending flag. OnUpdate sets the
 * transition one and LateUpdate sets the other two, and each is handled on the first unpaused
 * OnUpdate after the transition ends. The charge state is static and shared, and
 * ResetWeaponChargeState clears it. Initialize, run from Awake, must come before any property that
 * reads the camera, movement controller, attribute or data center.
 */
using UnityEngine;

/// <summary>
/// Class as Player weapon controller.
/// </summary>
public sealed class PlayerWeaponController : MonoBehaviour {
    #region Variable

    #region SerializeField

    [Header("Shot Position")]
    [SerializeField] private Transform m_standShotTrans;
    [SerializeField] private Transform m_slideShotTrans;
    [SerializeField] private Transform m_climbTopShotTrans;
    [SerializeField] private Transform m_climbShotTrans;
    [SerializeField] private Transform m_jumpShotTrans;

    [Header("Attribute")]
    [SerializeField] private bool m_isChargeCanBreak = true;
    /// <summary>
    /// Seconds of ticks without a release or hurt before isShooting and the shot animation turn
    /// off.
    /// </summary>
    [SerializeField] private float m_shotRevertTime = .5f;
    /// <summary>
    /// Held longer than 0.5 s gives Charging and longer than chargeTime gives Charged. With 1.5:
    /// 1.0 s held gives Charging and 1.6 s gives Charged. At exactly 1.5 s neither branch runs, so
    /// the state stays as it was.
    /// </summary>
    public float chargeTime = 1.5f;

    #endregion

    #region Private variable

    private WeaponType m_weaponType;

    /// <summary>
    /// Snapshot of GameDataCenter.isSuperTayalmanMode, taken in Initialize and again on each shot
    /// press. When true, any weapon can charge.
    /// </summary>
    private bool m_isSuperTayalman;
    /// <summary>
    /// Pending-shot flags: each records a shot released with a non-empty queue while shooting was
    /// blocked, and OnUpdate clears it once handled.
    /// </summary>
    private bool m_isShotedInTransition;
    private bool m_isShotedInRecovering;
    private bool m_isShotedInBossIntro;

    /// <summary>
    /// Grows only while shot is held and charging is allowed; ResetWeaponChargeState zeroes it.
    /// </summary>
    private float m_chargeTimer;
    private float m_shotedTimer;

    /// <summary>
    /// Scratch value that only isShotPointInScreen writes and reads.
    /// </summary>
    private Vector2 m_shotDistance;

    private Transform m_cameraTrans;

    private PlayerMovementController m_playerMovementController;
    private PlayerAttribute m_playerAttribute;
    private WeaponDataCenter m_weaponDataCenter;

    #endregion

    #endregion

    #region Public property

    /// <summary>
    /// Gets current weapon type.
    /// </summary>
    public WeaponType weaponType {
        get {
            // Reads the UI switcher index as a WeaponType. As a side effect it sets isSelect on
            // all nine attribute sets so only the matching one is true, so every property that
            // reads weaponType refreshes these flags.
            m_weaponType = (WeaponType)UIWeaponSwitcher.weaponIndex;

            m_weaponDataCenter.standAttribute.isSelect = m_weaponType == WeaponType.Stand ? true : false;
            m_weaponDataCenter.iceAttribute.isSelect = m_weaponType == WeaponType.Ice ? true : false;
            m_weaponDataCenter.acidAttribute.isSelect = m_weaponType == WeaponType.Acid ? true : false;
            m_weaponDataCenter.flameAttribute.isSelect = m_weaponType == WeaponType.Flame ? true : false;
            m_weaponDataCenter.stormAttribute.isSelect = m_weaponType == WeaponType.Storm ? true : false;
            m_weaponDataCenter.thunderAttribute.isSelect = m_weaponType == WeaponType.Thunder ? true : false;
            m_weaponDataCenter.earthAttribute.isSelect = m_weaponType == WeaponType.Earth ? true : false;
            m_weaponDataCenter.soundwaveAttribute.isSelect = m_weaponType == WeaponType.Soundwave ? true : false;
            m_weaponDataCenter.lightAttribute.isSelect = m_weaponType == WeaponType.Light ? true : false;

            return m_weaponType;
        }
    }

    /// <summary>
    /// Gets current any charge bullet on use Flag.
    /// </summary>
    public bool isAnyChargeBulletOnUse {
        get { return m_weaponDataCenter.isAnyChargeBulletOnUse; }
    }

    /// <summary>
    /// Gets current any bullet on use Flag with current weapon type Parameter.
    /// </summary>
    public bool isAnyBulletOnUse {
        get { return m_weaponDataCenter.isAnyBulletOnUse(weaponType); }
    }

    /// <summary>
    /// Gets current bullet amount with current weapon type.
    /// </summary>
    public int currentBulletAmount {
        get {
            return m_weaponDataCenter.GetCurrentBulletAttributeCount(weaponType);
        }
    }

    /// <summary>
    /// Gets current weapon queue count with current weapon type.
    /// </summary>
    public int currentWeaponQueueCount {
        get {
            // The count also depends on the shared static chargeState, so the same weapon can
            // report different counts charged and uncharged.
            return m_weaponDataCenter.GetCurrentWeaponQueueCount(weaponType, chargeState);
        }
    }

    /// <summary>
    /// Gets the current weapon charge state.
    /// </summary>
    public static WeaponChargeState chargeState {
        // Static, so one value is shared across every instance. It is written by OnUpdate,
        // ResetWeaponChargeState and Initialize.
        get;
        private set;
    }

    /// <summary>
    /// Gets the current shot position with movement as Vector2.
    /// </summary>
    public Vector2 currentShotPosition {
        get {
            // The check order sets priority: climb-top, then slide, climb and jump, with stand as
            // the fallback. A pose with several flags set uses the first one that matches.
            if (m_playerMovementController.isOnClimbTop)
                return new Vector2(m_climbTopShotTrans.position.x, m_climbTopShotTrans.position.y);
            else if (m_playerMovementController.isOnSlide)
                return new Vector2(m_slideShotTrans.position.x, m_slideShotTrans.position.y);
            else if (m_playerMovementController.isOnClimb)
                return new Vector2(m_climbShotTrans.position.x, m_climbShotTrans.position.y);
            else if (m_playerMovementController.isOnJump)
                return new Vector2(m_jumpShotTrans.position.x, m_jumpShotTrans.position.y);
            else
                return new Vector2(m_standShotTrans.position.x, m_standShotTrans.position.y);
        }
    }

    /// <summary>
    /// Gets the Stand position as Vector2.
    /// </summary>
    public Vector2 shotPositionOnStand {
        get { return new Vector2(m_standShotTrans.position.x, m_standShotTrans.position.y); }
    }

    /// <summary>
    /// Gets the Slide position as Vector2.
    /// </summary>
    public Vector2 shotPositionOnSlide {
        get { return new Vector2(m_slideShotTrans.position.x, m_slideShotTrans.position.y); }
    }

    /// <summary>
    /// Gets the ClimbTop position as Vector2.
    /// </summary>
    public Vector2 shotPositionOnnClimbTop {
        get { return new Vector2(m_climbTopShotTrans.position.x, m_climbTopShotTrans.position.y); }
    }

    /// <summary>
    /// Gets the Climb position as Vector2.
    /// </summary>
    public Vector2 shotPositionOnClimb {
        get { return new Vector2(m_climbShotTrans.position.x, m_climbShotTrans.position.y); }
    }

    /// <summary>
    /// Gets the Jump position as Vector2.
    /// </summary>
    public Vector2 shotPositionOnJump {
        get { return new Vector2(m_jumpShotTrans.position.x, m_jumpShotTrans.position.y); }
    }

    /// <summary>
    /// Gets or sets the weapon controller stop or play Flag.
    /// </summary>
    public bool isPause {
        get;
        set;
    }

    /// <summary>
    /// Gets the shoot Flag.
    /// </summary>
    public bool isShooting {
        get;
        private set;
    }

    /// <summary>
    /// Gets a flag indicating whether the shot point at in screen or not.
    /// </summary>
    private bool isShotPointInScreen {
        get {
            // Measures from the stand shot point, not the current one. It counts as in screen only
            // when both offsets are strictly below 156 and 96; e.g. an offset of (150, 100) is
            // outside because of y.
            m_shotDistance = new Vector2(Mathf.Abs(m_cameraTrans.position.x - shotPositionOnStand.x), Mathf.Abs(m_cameraTrans.position.y - shotPositionOnStand.y));
            if(m_shotDistance.x < 156f && m_shotDistance.y < 96f)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Gets a flag indicating whether the state in transition or not.
    /// </summary>
    private bool isInTransition {
        // Any transition stage other than None counts as being in transition, so None is the
        // only stage in which shots can fire.
        get {
            if (CameraAreaManager.instance.TransitionStage == TransitionStage.None) {
                return false;
            } else return true;
        }
    }

    /// <summary>
    /// Gets a flag indicating whether the state in recovering or not.
    /// </summary>
    private bool isInRecovering {
        get { return m_playerAttribute.isInRecovering; }
    }

    /// <summary>
    /// Gets or sets a flag indicating whether the state in boss intro or not.
    /// </summary>
    public bool isInBossIntro {
        // Set from outside; LateUpdate reads it to queue a shot released during the intro.
        get;
        set;
    }

    private bool isCurrentWeaponEnergyEnoughToShot {
        // A shot is allowed when the per-shot expense is at most the count for the current weapon;
        // e.g. expense 2 passes with a count of 2 and fails with 1.
        get { return m_weaponDataCenter.currentWeaponEnergyExpend <= m_weaponDataCenter.GetCurrentBulletAttributeCount(weaponType); }
    }

    #endregion

    #region Method

    #region Unity

    /// <summary>
    /// Initialize reads PlayDataCenter.instance.camera and WeaponDataCenter.instance here, so both
    /// must exist before this component awakes.
    /// </summary>
    private void Awake() { Initialize(); }

    private void LateUpdate() {
        // Recovering takes priority over the boss intro. A shot release with a non-empty queue
        // sets the matching pending flag, which OnUpdate handles later.
        if (isInRecovering) {
            if (InputController.instance.GetKeyUp(InputController.Shot)
                || InputController.instance.GetKeyUp(InputController.ShotByButton)) {
                if (currentWeaponQueueCount > 0) {
                    m_isShotedInRecovering = true;
                }
            }
        }
        else if (isInBossIntro) {
            if (InputController.instance.GetKeyUp(InputController.Shot) || InputController.instance.GetKeyUp(InputController.ShotByButton)) {
                if (currentWeaponQueueCount > 0) {
                    m_isShotedInBossIntro = true;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Update as this instance on tick.
    /// </summary>
    public void OnUpdate() {
        // The normal path runs only when neither paused nor in transition. The three pending flags
        // are checked in order, and handling one uses the whole tick, skipping normal input.
        if (!isPause && !isInTransition) {
            if (m_isShotedInTransition) {
                // The pending shot fires with the current weapon and charge state only if energy
                // suffices. The charge is reset and the flag cleared either way.
                if (isCurrentWeaponEnergyEnoughToShot) {
                    AudioManager.instance.StopSound();
                    ShotBullet(weaponType, chargeState);
                    m_playerMovementController.SetAnimatorShot(true);
                    isShooting = true;
                }

                ResetWeaponChargeState();
                m_isShotedInTransition = false;
            }

            else if (m_isShotedInRecovering) {
                if(isCurrentWeaponEnergyEnoughToShot) {
                    AudioManager.instance.StopSound();
                    ShotBullet(weaponType, chargeState);
                    m_playerMovementController.SetAnimatorShot(true);
                    isShooting = true;
                }

                ResetWeaponChargeState();
                m_isShotedInRecovering = false;
            }

            else if (m_isShotedInBossIntro) {
                if (isCurrentWeaponEnergyEnoughToShot) {
                    AudioManager.instance.StopSound();
                    ShotBullet(weaponType, chargeState);
                    m_playerMovementController.SetAnimatorShot(true);
                    isShooting = true;
                }

                ResetWeaponChargeState();
                m_isShotedInBossIntro = false;
            }

            else {
                #region Get Key Press

                // While shot is held, the timer grows only in super mode or with the Stand weapon.
                // Any other weapon resets the charge and stops sound on every held tick.
                if (InputController.instance.GetKey(InputController.Shot) || InputController.instance.GetKey(InputController.ShotByButton)) {
                    if (m_isSuperTayalman) {
                        m_chargeTimer += GameDataCenter.deltaTime;
                        // The charging or charged sound is requested on every tick the timer sits
                        // in that range, not only on entry.
                        if (m_chargeTimer > .5f && m_chargeTimer < chargeTime) {
                            chargeState = WeaponChargeState.Charging;
                            AudioManager.instance.PlaySound(SoundType.CANO_Charging);
                        }
                        else if (m_chargeTimer > chargeTime) {
                            chargeState = WeaponChargeState.Charged;
                            AudioManager.instance.PlaySound(SoundType.CANO_Charged);
                        }
                    }
                    else if (weaponType == WeaponType.Stand) {
                        m_chargeTimer += GameDataCenter.deltaTime;
                        if (m_chargeTimer > .5f && m_chargeTimer < chargeTime) {
                            chargeState = WeaponChargeState.Charging;
                            AudioManager.instance.PlaySound(SoundType.CANO_Charging);
                        }
                        else if (m_chargeTimer > chargeTime) {
                            chargeState = WeaponChargeState.Charged;
                            AudioManager.instance.PlaySound(SoundType.CANO_Charged);
                        }
                    }
                    else {
                        ResetWeaponChargeState();
                        AudioManager.instance.StopSound();
                    }
                }

                // Any shot here needs the stand shot point on screen, the player not hurt, and a
                // non-zero queue.
                if (isShotPointInScreen && !m_playerMovementController.isOnHurt && currentWeaponQueueCount > 0) {
                    // A press refreshes the super-mode snapshot and fires at the current
                    // chargeState, normally Uncharge after a reset. Nothing fires while a charge
                    // bullet is still in use.
                    if((InputController.instance.GetKeyDown(InputController.Shot) || InputController.instance.GetKeyDown(InputController.ShotByButton))
                        && !isAnyChargeBulletOnUse) {
                        m_isSuperTayalman = GameDataCenter.isSuperTayalmanMode;

                        if (isCurrentWeaponEnergyEnoughToShot) {
                            m_shotedTimer = 0f;
                            ShotBullet(weaponType, chargeState);
                            isShooting = true;
                            m_playerMovementController.SetAnimatorShot(true);
                        }
                    }
                    else if (InputController.instance.GetKeyUp(InputController.Shot) || InputController.instance.GetKeyUp(InputController.ShotByButton)) {
                        // A release after more than 0.5 s of charge fires a second shot with the
                        // built-up state. Stand needs only energy; other weapons also need no
                        // bullet of their type in use.
                        if (m_chargeTimer > .5f && !isAnyChargeBulletOnUse) {
                            if (weaponType == WeaponType.Stand) {
                                if (isCurrentWeaponEnergyEnoughToShot) {
                                    m_shotedTimer = 0f;
                                    AudioManager.instance.StopSound();
                                    ShotBullet(weaponType, chargeState);
                                    isShooting = true;
                                    m_playerMovementController.SetAnimatorShot(true);
                                }
                            }
                            else {
                                if (!isAnyBulletOnUse && isCurrentWeaponEnergyEnoughToShot) {
                                    m_shotedTimer = 0f;
                                    AudioManager.instance.StopSound();
                                    ShotBullet(weaponType, chargeState);
                                    isShooting = true;
                                    m_playerMovementController.SetAnimatorShot(true);
                                }
                            }
                        }
                    }
                }

                // Runs after the release shot above on the same tick, so that shot uses the charge
                // before it is cleared here. This path leaves the shot animation flag as it was.
                if (InputController.instance.GetKeyUp(InputController.Shot) || InputController.instance.GetKeyUp(InputController.ShotByButton) 
                    || (m_playerMovementController.isOnHurt && currentWeaponQueueCount > 0)) {
                    if (m_isChargeCanBreak) {
                        isShooting = false;
                        m_shotedTimer = 0f;
                        ResetWeaponChargeState();
                        AudioManager.instance.StopSound();
                    }
                }
                else {
                    // Each tick without a release or hurt adds to the timer. Once it passes
                    // m_shotRevertTime (0.5 s by default), shooting and the animation turn off.
                    m_shotedTimer += GameDataCenter.deltaTime;
                    if (m_shotedTimer > m_shotRevertTime) {
                        m_shotedTimer = 0f;
                        isShooting = false;
                        m_playerMovementController.SetAnimatorShot(false);
                    }
                }

                // Bullet attributes update only on normal ticks, not on pending-shot, paused or
                // transition ticks.
                m_weaponDataCenter.UpdateAllBulletAttribute();
                #endregion
            }
        }
        // Checked after the normal block on the same tick. During a transition, a hurt player
        // loses the charge; otherwise a release with a non-empty queue queues a transition shot.
        if (isInTransition) {
            if (m_playerMovementController.isOnHurt) {
                ResetWeaponChargeState();
            } else {
                if (InputController.instance.GetKeyUp(InputController.Shot) || InputController.instance.GetKeyUp(InputController.ShotByButton)) {
                    if (currentWeaponQueueCount > 0) {
                        m_isShotedInTransition = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shots the bullet.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="state">State.</param>
    private void ShotBullet(WeaponType type, WeaponChargeState state) {
        // The data center picks the bullet by type and charge state, and it is activated before it
        // is positioned.
        Bullet bullet = m_weaponDataCenter.GetBullet(type, state);
        bullet.gameObject.SetActive(true);

        // Spawn point by type. Charged Ice goes 80 above the camera's y at the shot x, and charged
        // Storm goes at the camera's y. Flame is raised 8 when charged and 2 when not. Charged
        // Soundwave uses the player's centre, and charged Light the centre plus 2. Other cases use
        // currentShotPosition, and the default leaves the bullet where it was.
        switch (type) {
            case WeaponType.Ice:
                if (state == WeaponChargeState.Charged) {
                    bullet.transform.position = new Vector2(currentShotPosition.x, m_cameraTrans.position.y + 80f);
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBullet);
                }
                else {
                    bullet.transform.position = currentShotPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBullet);
                }
                break;

            case WeaponType.Acid:
                if (state == WeaponChargeState.Charged) {
                    bullet.transform.position = currentShotPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotAcidRain);
                }
                else {
                    bullet.transform.position = currentShotPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotAcidBullet);
                }
                break;

            case WeaponType.Flame:
                if (state == WeaponChargeState.Charged) {
                    bullet.transform.position = new Vector2(currentShotPosition.x, currentShotPosition.y + 8f);
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotFlameBulletRainRaise);
                }
                else {
                    bullet.transform.position = new Vector2(currentShotPosition.x, currentShotPosition.y + 2f);
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotFlameBullet);
                }
                break;

            case WeaponType.Storm:
                if (state == WeaponChargeState.Charged) {
                    bullet.transform.position = new Vector2 (currentShotPosition.x, m_cameraTrans.position.y);
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotStormTornado);
                }
                else {
                    bullet.transform.position = currentShotPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotStormTornado);
                }
                break;

            case WeaponType.Thunder:
                if (state == WeaponChargeState.Charged) {
                    bullet.transform.position = currentShotPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotThunderRope);
                }
                else {
                    bullet.transform.position = currentShotPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotThunderBullet);
                }
                break;

            case WeaponType.Earth:
                if (state == WeaponChargeState.Charged) {
                    bullet.transform.position = currentShotPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotEarthBullet);
                }
                else {
                    bullet.transform.position = currentShotPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotEarthBullet);
                }
                break;

            case WeaponType.Soundwave:
                if (state == WeaponChargeState.Charged) {
                    bullet.transform.position =  m_playerMovementController.centerPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_SoundwaveFieldSpawn);
                }
                else {
                    bullet.transform.position = new Vector2(m_playerMovementController.centerPosition.x, currentShotPosition.y);
                    bullet.transform.position = currentShotPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotSoundwaveBullet);
                }
                break;

            case WeaponType.Light:
                if (state == WeaponChargeState.Charged) {
                    bullet.transform.position = new Vector2(m_playerMovementController.centerPosition.x, m_playerMovementController.centerPosition.y + 2f);
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotLightFigure);
                }
                else {
                    bullet.transform.position = currentShotPosition;
                    AudioManager.instance.PlaySound(SoundType.CANO_ShotLightBullet);
                }
                break;

            case WeaponType.Stand:
                bullet.transform.position = currentShotPosition;
                AudioManager.instance.PlaySound(SoundType.CANO_ShotStandBullet);
                break;

            default:
                break;
        }
        // Direction comes from isFaceRight, and the other two arguments are passed as 0.
        bullet.SetBullet(m_playerMovementController.isFaceRight, 0f, 0f);
    }

    /// <summary>
    /// Resets the weapon charge state.
    /// </summary>
    public void ResetWeaponChargeState() {
        // Because chargeState is static, this also changes the queue counts any other reader sees.
        m_chargeTimer = 0f;
        chargeState = WeaponChargeState.Uncharge;
    }

    /// <summary>
    /// Caches references used by the properties; PlayerMovementController and PlayerAttribute must
    /// be on the same GameObject.
    /// </summary>
    public void Initialize() {
        m_cameraTrans = PlayDataCenter.instance.camera.transform;
        m_playerMovementController = GetComponent<PlayerMovementController>();
        m_playerAttribute = GetComponent<PlayerAttribute>();
        m_weaponDataCenter = WeaponDataCenter.instance;
        chargeState = WeaponChargeState.Uncharge;

        m_isSuperTayalman = GameDataCenter.isSuperTayalmanMode;
    }
    #endregion
}

/*
 * Tracks the player's life, which is capped at 28, along with death and healing. It turns damage
 * from hits, water and fire into life loss, rumble, sound and floating damage numbers. Awake calls
 * Initialize to fill life and cache the movement and color controllers that the death steps use.
 * OnUpdate advances a running heal, and ApplyDamageInWater and ApplyDamageOnFire run their own
 * timers, so all three are driven per frame from outside. Every damage path ends in the same death
 * steps once life reaches zero, and m_isWaterBuffer links healing to water damage so that water
 * takes no life while a heal runs.
 */
using UnityEngine;

public sealed class PlayerAttribute : MonoBehaviour
{
    public int life { get; private set; }
    public bool isDead { get; private set; }

    public bool isInRecovering
    {
        get { return m_isRecovering; }
    }

    /// <summary>
    /// Set true on the frame a water damage tick fires, and false again on the next frame that is
    /// still counting toward the following tick; ResetWaterTimer and Reset also clear it.
    /// </summary>
    public bool isOnceWaterDamage { get; private set; }

    /// <summary>
    /// World point whose x and y place the floating damage number; ShowDamageNumberEffect reads it
    /// whenever damage display is on, so it must be assigned in the inspector.
    /// </summary>
    [SerializeField, Header("Reference Position")]
    private Transform m_damageDisplayPos;

    /// <summary>
    /// m_underWaterTimer counts the grace time spent in water, then m_underWaterDamageTimer counts
    /// toward each damage tick; both restart when ApplyDamageInWater is called with false.
    /// </summary>
    private float m_underWaterDamageTimer;
    private float m_underWaterTimer;

    // Recover
    private float m_recoverRateTimer;
    /// <summary>
    /// Gate for the heal loop in OnUpdate; while it is true, further heal requests are ignored.
    /// </summary>
    private bool m_isRecovering;
    /// <summary>
    /// Records which start method began the heal: only RecoverDamage pauses the screen, so only
    /// that kind of heal releases it when the heal ends at full life.
    /// </summary>
    private bool m_isRecoveringByZon;
    /// <summary>
    /// m_recoverTimes holds the number of points requested, and m_recoverTimesCount holds how many
    /// ticks have been counted so far.
    /// </summary>
    private int m_recoverTimes;
    private int m_recoverTimesCount;
    private float m_onFireTimer;
    private PlayerMovementController m_playerMovementController;
    private PlayerColorController m_playerColorController;

    [Header("Basic Attributes")]

    [Tooltip("回復血量的頻率，數值愈小回復時間愈快")]
    [SerializeField]
    private float m_recoverRate = 0.1f;



    /// <summary>
    /// Seconds of continuous water contact before any water damage is applied.
    /// </summary>
    [SerializeField]
    private float m_underWaterDamageTime = 15f;

    [Tooltip("在水中扣血頻率，數值愈小扣血速度愈快")]
    [SerializeField]
    private float m_waterDamageRate = 1.5f;


    /// <summary>
    /// Seconds between fire damage ticks while ApplyDamageOnFire(true) keeps being called.
    /// </summary>
    [SerializeField]
    private float m_onFireDamageRate = 1.5f;


    /// <summary>
    /// When false, water ticks still play the sound and set isOnceWaterDamage but take no life;
    /// both heal starts clear it and each heal end sets it back.
    /// </summary>
    private bool m_isWaterBuffer = true;

    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Adds one life point every m_recoverRate seconds of unscaled time
    /// (deltaTimeWithoutTimeScale), unlike the scaled delta used by the water and fire timers.
    /// Example with RecoverDamage(3) at life 20: ticks one to three raise the count to 1, 2, 3 and
    /// life to 21, 22, 23; tick four finds the count at 3 and ends the heal without adding more.
    /// </summary>
    public void OnUpdate()
    {
        if (m_isRecovering)
        {
            // Requested on every frame of the heal, not once per tick.
            AudioManager.instance.PlaySound(SoundType.UI_Recover);

            if (m_recoverRateTimer < m_recoverRate)
            {
                m_recoverRateTimer += GameDataCenter.deltaTimeWithoutTimeScale;
            }
            else
            {
                m_recoverRateTimer = 0f;

                // The count is checked before life is raised, so a request for n points gives at
                // most n.
                if (m_recoverTimesCount < m_recoverTimes)
                {
                    ++m_recoverTimesCount;
                }
                else
                {
                    m_isWaterBuffer = true;
                    m_isRecovering = false;

                    PlayCore.instance.StopScreen(false);
                    AudioManager.instance.StopAllSound();
                    return;
                }

                // A heal that reaches full life ends early, on the tick after life hits 28,
                // because this check runs before the increment.
                if (life < 28)
                {
                    ++life;
                }
                else
                {
                    m_isWaterBuffer = true;
                    m_isRecovering = false;
                    

                    AudioManager.instance.StopAllSound();

                    if (!m_isRecoveringByZon)
                    {
                        PlayCore.instance.StopScreen(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 恢復血量
    /// </summary>
    public void RecoverDamage(int life)
    {
        // Starts a heal of up to life points and pauses the screen. It does nothing at full life
        // or while another heal runs, so a second request is dropped rather than queued.
        if (this.life < 28)
        {
            if (!m_isRecovering)
            {
                m_isWaterBuffer = false;
                m_isRecovering = true;
                m_recoverTimes = life;
                m_recoverTimesCount = 0;
                PlayCore.instance.StopScreen(true);
                m_isRecoveringByZon = false;
            }
        }
    }

    /// <summary>
    /// Same start as RecoverDamage, but the screen keeps running and the heal is marked as started
    /// by this method.
    /// </summary>
    public void RecoverDamageByZon(int life)
    {
        if (this.life < 28)
        {
            if (!m_isRecovering)
            {
                m_isWaterBuffer = false;
                m_isRecovering = true;
                m_recoverTimes = life;
                m_recoverTimesCount = 0;
                m_isRecoveringByZon = true;
            }
        }
    }

    /// <summary>
    /// 受到伤害
    /// </summary>
    public void ApplyDamage(int damage)
    {
        // Rumble is stronger for hits above 3 and fires even when isIgnoreDamage then cancels the
        // hit. Example: life 5 and damage 7 give -2, which the death check clamps to 0. With life
        // already 0 on entry, the subtraction is skipped but the death steps still run.
        if (life > 0)
        {
            float rumble = (damage > 3) ? 1f : 0.5f;
            VibrationController.instance.SetVibrationOneShot(rumble, rumble);

            if(GameDataCenter.isIgnoreDamage)
            {
                return;
            }

            life -= damage;

            ShowDamageNumberEffect(damage);
        }

        if (life <= 0)
        {
            life = 0;
            isDead = true;

            // player die
            m_playerMovementController.DestroyPlayer(true);
            m_playerColorController.Reset();
            AudioManager.instance.StopSound();
        }
    }

    public void ApplyDamage(int damage, PlayerStateType state)
    {
        if (life > 0)
        {
            float rumble = (damage > 3) ? 1f : 0.5f;
            VibrationController.instance.SetVibrationOneShot(rumble, rumble);

            if (GameDataCenter.isIgnoreDamage)
            {
                return;
            }

            life -= damage;

            ShowDamageNumberEffect(damage);
        }

        // The state is applied after the life change and before the death check; an ignored hit
        // returns first and leaves the state unchanged.
        m_playerMovementController.SetPlayerState(state);

        if (life <= 0)
        {
            life = 0;
            isDead = true;

            // player die
            m_playerMovementController.DestroyPlayer(true);
            m_playerColorController.Reset();
            AudioManager.instance.StopSound();
        }
    }

    /// <summary>
    /// Lets the caller choose whether DestroyPlayer shows its effect; when it does not, the die
    /// sound plays after the other sound has been stopped.
    /// </summary>
    public void ApplyDamage(int damage, bool showFX)
    {
        if (life > 0)
        {
            float rumble = (damage > 3) ? 1f : 0.5f;
            VibrationController.instance.SetVibrationOneShot(rumble, rumble);

            if (GameDataCenter.isIgnoreDamage)
            {
                return;
            }

            life -= damage;

            ShowDamageNumberEffect(damage);
        }

        if (life <= 0)
        {
            life = 0;
            isDead = true;

            // player die
            m_playerMovementController.DestroyPlayer(showFX);
            m_playerColorController.Reset();
            AudioManager.instance.StopSound();

            if (!showFX)
            {
                AudioManager.instance.PlaySound(SoundType.CANO_Die);
            }
        }
    }

    /// <summary>
    /// Called each frame with whether the player is in water. The first m_underWaterDamageTime
    /// seconds do nothing, then one point is lost every m_waterDamageRate seconds; with the
    /// defaults, the first loss lands about 16.5 seconds in and later ones every 1.5 seconds.
    /// </summary>
    public void ApplyDamageInWater(bool inWater)
    {
        if (inWater)
        {
            if (m_underWaterTimer < m_underWaterDamageTime)
            {
                m_underWaterTimer += GameDataCenter.deltaTime;
            }
            else
            {
                // 持續受傷
                if (m_underWaterDamageTimer < m_waterDamageRate)
                {
                    m_underWaterDamageTimer += GameDataCenter.deltaTime;
                    isOnceWaterDamage = false;
                }
                else
                {
                    m_underWaterDamageTimer = 0f;
                    // The tick timer is already reset here, so an ignored tick still waits a full
                    // period before the next one.
                    if (GameDataCenter.isIgnoreWaterDamage)
                    {
                        return;
                    }

                    // 播放受傷音效
                    AudioManager.instance.PlaySound(SoundType.CANO_WaterHurt);

                    isOnceWaterDamage = true;
                    // m_isWaterBuffer is false while a heal runs, so the tick sounds but costs no
                    // life.
                    if (m_isWaterBuffer && life > 0)
                    {
                        VibrationController.instance.SetVibrationOneShot();
                        life -= 1;
                        ShowDamageNumberEffect(1);
                    }

                    /* 檢查是否死忙 */
                    if (life <= 0)
                    {
                        life = 0;
                        isDead = true;
                        // Only the water death reports the underwater achievement.
                        CheckAchievement_WaterDie();

                        // player die
                        m_playerMovementController.DestroyPlayer(true);
                        m_playerColorController.Reset();
                        AudioManager.instance.StopSound();
                    }
                }
            }
        }
        else
        {
            // Leaving water for even one frame restarts the grace period.
            m_underWaterTimer = 0f;
            m_underWaterDamageTimer = 0f;
        }
    }

    /// <summary>
    /// Each m_onFireDamageRate seconds of fire costs one point, with no grace period before the
    /// first tick.
    /// </summary>
    public void ApplyDamageOnFire(bool onFire)
    {
        if (onFire)
        {
            if (m_onFireTimer < m_onFireDamageRate)
            {
                m_onFireTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_onFireTimer = 0f;
                VibrationController.instance.SetVibrationOneShot(0.5f, 0.5f);
                AudioManager.instance.PlaySound(SoundType.CANO_WaterHurt);

                if (life > 0)
                {
                    life -= 1;
                    ShowDamageNumberEffect(1);
                }

                /* 檢查是否死忙 */
                if (life <= 0)
                {
                    life = 0;
                    isDead = true;

                    // player die
                    m_playerMovementController.DestroyPlayer(true);
                    m_playerColorController.Reset();
                    AudioManager.instance.StopSound();
                }
            }
        }
        else
        {
            // Leaving fire restarts the interval.
            m_onFireTimer = 0f;
        }
    }

    /// <summary>
    /// Clears the water state without touching life, which restarts the grace period.
    /// </summary>
    public void ResetWaterTimer()
    {
        isOnceWaterDamage = false;
        m_underWaterTimer = 0f;
        m_underWaterDamageTimer = 0f;
    }

    /// <summary>
    /// 開始時初始化
    /// </summary>
    public void Initialize()
    {
        // Sets life to the maximum of 28 that every heal check uses, and looks up both controllers
        // on the same GameObject for the death steps.
        life = 28;
        isDead = false;
        m_underWaterDamageTimer = m_underWaterTimer = 0f;
        m_playerMovementController = GetComponent<PlayerMovementController>();
        m_playerColorController = GetComponent<PlayerColorController>();
    }

    /// <summary>
    /// 重生時初始化
    /// </summary>
    public void Reset()
    {
        // Restores full life and clears the water state for a respawn; it keeps the cached
        // controllers and leaves the heal flags and fire timer as they are.
        life = 28;
        isDead = false;
        isOnceWaterDamage = false;
        m_underWaterDamageTimer = 0f;
        m_underWaterTimer = 0f;
    }

    /// <summary>
    /// Coroutine form of the heal: adds one point every m_recoverRate seconds for up to life points
    /// and stops at 28, holding off water damage until it ends.
    /// </summary>
    System.Collections.IEnumerator RecoverCoroutine(int life)
    {
        m_isWaterBuffer = false;

        for (int i = 0; i < life; i++)
        {
            if (this.life < 28)
            {
                ++this.life;
            }
            else
            {
                m_isWaterBuffer = true;
                yield break;
            }

            yield return new WaitForSeconds(m_recoverRate);
        }

        m_isWaterBuffer = true;
    }

    private void ShowDamageNumberEffect(int damage)
    {
        // Skipped entirely when damage display is off; only the x and y of the anchor are used.
        if (GameDataCenter.isDamageDisplay)
        {
            EffectManager.instance.PlayNumberEffect(damage, new Vector2(
                    m_damageDisplayPos.position.x, m_damageDisplayPos.position.y
                )
            );
        }
    }

    private void CheckAchievement_WaterDie()
    {
        Debug.LogWarning("Achievement Unlock: Die of suffocation underwater");
        AchievementHandler.instance.HandleAchievement_39_DieOfSuffocationUnderwater();
    }
}

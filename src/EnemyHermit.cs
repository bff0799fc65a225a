/*
 * Hermit boss driven by a behaviour state machine: OnNoneState calls the CurrentBehaviour delegate
 * each frame, and BehaviourNone waits one second, then picks moving or shooting with equal odds.
 * Each behaviour steps through m_behaviourIndex, uses m_behaviourTimer for its waits, and hands
 * control back to BehaviourNone when done. Spawn raises the boss wall and shield only when the
 * hermit is both in the current area and on screen. Destroy clears the state and plays a timed
 * burst sequence that ends by calling Reset, which lowers the wall and disables the shield.
 */
using UnityEngine;
using System;
using System.Collections;

public class EnemyHermit : Enemy
{
    #region Fields
    [SerializeField]
    [Header("Additional References")]
    private Transform m_initialPos;
    [SerializeField]
    private Transform m_forwoardLimitPos;
    [SerializeField]
    [Header("Additional Collider")]
    private Collider2D m_shieldCollider2D;
    [SerializeField]
    [Header("Particle Reference Object")]
    private ParticleSystem m_particleDieDust;
    [Header("Wall Objects")]
    [SerializeField]
    private GameObject m_bossWallGameObject;
    /// <summary>
    /// Shared by both behaviours. BehaviourNone zeroes it before switching, which lets
    /// BehaviourShot finish without clearing it.
    /// </summary>
    private int m_behaviourIndex;
    private float m_behaviourTimer;
    [Header("Additional Attribute")]
    [SerializeField]
    private float m_moveSpeed= 200f;
    [SerializeField]
    [Header("Bullet Reference Object")]
    private EnemyBullet[] m_enemybulletList = new EnemyBullet[4];
    [SerializeField]
    private Transform[] m_splashPosList = new Transform[4];
    private readonly int m_animatorParameterID_Forward = Animator.StringToHash("Forward");
    private readonly int m_animatorParameterID_Backward = Animator.StringToHash("Backward");
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
    #endregion

    #region MonoBehaviour Void Function
    protected override void OnNoneState()
    {
        CurrentBehaviour();
    }
    #endregion

    #region User Define Void Function
    void BehaviourNone()
    {
        if (m_behaviourTimer < 1f)
            m_behaviourTimer += GameDataCenter.deltaTime;

        else
        {
            m_behaviourTimer = 0f;
            m_behaviourIndex = 0;

            // Random.Range with float bounds can return either end value. Values below 0.5 choose
            // Move, and the rest choose Shot.
            float behaviourChance_Move = UnityEngine.Random.Range(0f, 1f);

            if (behaviourChance_Move < 0.5f)
                CurrentBehaviour = BehaviourMove;
            else
                CurrentBehaviour = BehaviourShot;
        }
    }

    void BehaviourMove()
    {
        switch (m_behaviourIndex)
        {
            #region Behaviour Move #1 (Forward)

            /// # Hermit Boss
            /// # This behaviour without animation event
            /// # Behaviour Index Tree :
            /// # Behaviour Index 0 -> wait sec ( m_behaviourTimer )
            /// # Behaviour Index 1 -> start moving forward by -x direction
            /// # Behaviour Index 2 -> reach forward limit, stop moving
            /// # Behaviour Index 3 -> wait sec
            /// # Behaviour Index 4 -> start moving backward by +x direction
            /// # Behaviour Index 5 -> reach initial position, stop moving
            /// # Behaviour Index 6 -> reset behaviour index, back to the none behaviour

            case 0:
                if (m_behaviourTimer < 0.5f)
                    m_behaviourTimer += GameDataCenter.deltaTime;

                else
                {
                    m_behaviourTimer = 0f;

                    m_behaviourIndex++;
                }

                break;

            case 1:
                // If the centre is already at or left of the limit, this case never advances and
                // the boss stays here.
                if(m_centerPos.position.x > m_forwoardLimitPos.position.x)
                {
                    m_animator.SetBool(m_animatorParameterID_Forward, true);
                    m_animator.SetBool(m_animatorParameterID_Backward, false);

                    m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0f);

                    m_behaviourIndex++;
                }
                break;

            case 2:
                // The stop is detected on the first update after crossing, so the boss can end up
                // one update's travel past the limit. That is about 3.3 units at 200 per second
                // and 60 updates per second.
                if (m_centerPos.position.x < m_forwoardLimitPos.position.x)
                {
                    m_animator.SetBool(m_animatorParameterID_Forward, false);
                    m_animator.SetBool(m_animatorParameterID_Backward, false);

                    m_rigidbody2D.velocity = new Vector2(0f,0f);

                    m_behaviourIndex++;
                }
                break;

            case 3:
                if (m_behaviourTimer < 0.5f)
                    m_behaviourTimer += GameDataCenter.deltaTime;

                else
                {
                    m_behaviourTimer = 0f;

                    m_behaviourIndex++;
                }
                break;

            case 4:
                // Mirror of case 1, moving right at +m_moveSpeed. It stays here if the centre is
                // already at or right of the initial position.
                if (m_centerPos.position.x < m_initialPos.position.x)
                {
                    m_animator.SetBool(m_animatorParameterID_Forward, false);
                    m_animator.SetBool(m_animatorParameterID_Backward, true);

                    m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0f);

                    m_behaviourIndex++;
                }
                break;

            case 5:
                // Stops once the centre passes the initial position, with the same one-update
                // overshoot as case 2.
                if(m_centerPos.position.x > m_initialPos.position.x)
                {
                    m_animator.SetBool(m_animatorParameterID_Forward, false);
                    m_animator.SetBool(m_animatorParameterID_Backward, false);

                    m_rigidbody2D.velocity = Vector2.zero;

                    m_behaviourIndex++;
                }
                break;

            case 6:
                // A full move cycle takes two 0.5 s waits plus the travel time, and ends with the
                // delegate back on BehaviourNone.
                m_behaviourIndex = 0;
                CurrentBehaviour = BehaviourNone;
                break;
            #endregion

            default:
                break;
        }
    }

    void BehaviourShot()
    {
        switch (m_behaviourIndex)
        {
            #region Behaviour ShotBullet1 (Shot Bullet)

            /// # Hermit Boss
            /// # This behaviour without animation event
            /// # Behaviour Index Tree :
            /// # Behaviour Index 0 -> bool open
            /// # Behaviour Index 1 -> wait sec, shot bullet
            /// # Behaviour Index 2 -> wait sec, bool close
            /// # Behaviour Index 3 -> back to the none behaviour

            case 0:
                // Timeline: the Shot bool goes on, the volley starts 0.5 s later, the bool goes
                // off 1 s after that, and the next frame returns to BehaviourNone.
                m_animator.SetBool(m_animatorParameterID_Shot, true);
                m_behaviourIndex++;
                break;

            case 1:
                if (m_behaviourTimer < 0.5f)
                    m_behaviourTimer += GameDataCenter.deltaTime;

                else
                {
                    m_behaviourTimer = 0f;
                    m_behaviourIndex++;

                    ShotBullet();
                }
                break;

            case 2:
                if (m_behaviourTimer < 1f)
                    m_behaviourTimer += GameDataCenter.deltaTime;

                else
                {
                    m_behaviourTimer = 0f;

                    m_animator.SetBool(m_animatorParameterID_Shot, false);

                    m_behaviourIndex++;
                }
                break;

            case 3:
                // The index is left at 3; BehaviourNone resets it to 0 when it next picks a
                // behaviour.
                CurrentBehaviour = BehaviourNone;
                break;
            #endregion

            default:
                break;
        }
    }

    void ShotBullet()
    {
        // Runs as a coroutine so the four bullets leave 0.1 s apart while BehaviourShot keeps
        // counting its own timer.
        StartCoroutine(ShotBulletCoroutine());
    }
    #endregion

    #region Override User Define Void Function
    public override void Reset()
    {
        base.Reset();

        // Rebind returns the animator to its default state and parameters, clearing the Forward,
        // Backward and Shot bools set by the behaviours.
        m_animator.Rebind();

        m_bossWallGameObject.SetActive(false);

        m_behaviourIndex = 0;
        m_behaviourTimer = 0f;

        CurrentBehaviour = BehaviourNone;

        m_shieldCollider2D.enabled = false;
    }

    public override void Spawn()
    {
        // Replaces base.Spawn without calling it. The hermit only activates when it is both in the
        // current area and on screen; otherwise nothing changes.
        isInArea = CheckIsInCurrentArea();

        if (isInArea && isInScreen)
        {
            m_rigidbody2D.WakeUp();

            gameObject.layer = Layer.Enemy;

            isVisible = true;
            isEnable = true;
            isDead = false;

            m_bossWallGameObject.SetActive(true);

            m_shieldCollider2D.gameObject.SetActive(true);
            m_shieldCollider2D.enabled = true;
        }
    }

    /// <summary>
    /// The invisible respawn from Enemy.Update turns the shield back on too.
    /// </summary>
    protected override void SpawnInvisible()
    {
        base.SpawnInvisible();
        m_shieldCollider2D.gameObject.SetActive(true);
        m_shieldCollider2D.enabled = true;
    }

    public override void Initialize()
    {
        base.Initialize();

        for (int i = 0; i < m_enemybulletList.Length; i++)
        {
            m_enemybulletList[i].transform.position = Vector2.zero;
            m_enemybulletList[i].gameObject.SetActive(false);
        }
    }

    protected override void Destroy()
    {
        // Clears the behaviour state and stops movement at once, without calling base.Reset. The
        // full Reset runs at the end of DestroyEffectCoroutine, about 0.9 s later (four 0.1 s
        // waits plus 0.5 s).
        m_animator.Rebind();

        m_bossWallGameObject.SetActive(false);

        m_behaviourIndex = 0;
        m_behaviourTimer = 0f;

        CurrentBehaviour = BehaviourNone;

        m_shieldCollider2D.enabled = false;

        m_rigidbody2D.velocity = Vector2.zero;

        StartCoroutine(DestroyEffectCoroutine());
    }

    IEnumerator ShotBulletCoroutine()
    {
        m_enemybulletList[0].gameObject.SetActive(true);
        m_enemybulletList[0].transform.position = shotPosition;
        // Every shot passes false as the first value, whichever way the hermit faces. The four
        // value pairs run from (-60,-150) to (-200,-30), the first growing in size as the second
        // shrinks.
        m_enemybulletList[0].SetBullet(false, -60f, -150f);
        AudioManager.instance.PlaySound(SoundType.ENEMY_ShotRockBullet);

        yield return new WaitForSeconds(0.1f);

        m_enemybulletList[1].gameObject.SetActive(true);
        m_enemybulletList[1].transform.position = shotPosition;
        m_enemybulletList[1].SetBullet(false, -110f, -120f);
        AudioManager.instance.PlaySound(SoundType.ENEMY_ShotRockBullet);

        yield return new WaitForSeconds(0.1f);

        m_enemybulletList[2].gameObject.SetActive(true);
        m_enemybulletList[2].transform.position = shotPosition;
        m_enemybulletList[2].SetBullet(false, -160f, -70f);
        AudioManager.instance.PlaySound(SoundType.ENEMY_ShotRockBullet);

        yield return new WaitForSeconds(0.1f);

        m_enemybulletList[3].gameObject.SetActive(true);
        m_enemybulletList[3].transform.position = shotPosition;
        m_enemybulletList[3].SetBullet(false, -200f, -30f);
        AudioManager.instance.PlaySound(SoundType.ENEMY_ShotRockBullet);
    }

    void _PlaySandSplash(int id)
    {
        // Ids 1 and 3 add the stomp sound. Every id plays a sand splash at the matching splash
        // position, and an id outside 0 to 3 throws IndexOutOfRangeException.
        if (id == 1 || id == 3)
            AudioManager.instance.PlaySound(SoundType.ENEMY_HermitStomping);

        EffectManager.instance.PlayEffect(EffectType.SandSplash, m_splashPosList[id].position);
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyHermit;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyHermit = true;

        AchievementHandler.instance.SaveAchievementStats();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }

    IEnumerator DestroyEffectCoroutine()
    {
        m_bossWallGameObject.SetActive(false);
        // The shield collider's GameObject is turned off here, while Reset only disables the
        // collider component; Spawn and SpawnInvisible turn both back on.
        m_shieldCollider2D.gameObject.SetActive(false);

        m_animator.StopPlayback();

        GetItemByRandomType();

        CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8f, true, 30f, 1f);

        // Four bursts appear 24 units left of, right of, below and above the centre, 0.1 s apart.
        EffectManager.instance.PlayEffect(EffectType.DestroyBurst, new Vector2(m_centerPos.position.x - 24f, m_centerPos.position.y));
        yield return new WaitForSeconds(0.1f);

        EffectManager.instance.PlayEffect(EffectType.DestroyBurst, new Vector2(m_centerPos.position.x + 24f, m_centerPos.position.y));
        yield return new WaitForSeconds(0.1f);

        EffectManager.instance.PlayEffect(EffectType.DestroyBurst, new Vector2(m_centerPos.position.x, m_centerPos.position.y - 24f));
        yield return new WaitForSeconds(0.1f);

        EffectManager.instance.PlayEffect(EffectType.DestroyBurst, new Vector2(m_centerPos.position.x, m_centerPos.position.y + 24f));
        yield return new WaitForSeconds(0.1f);

        m_particleDieDust.Play();

        // The hermit is hidden before the final 0.5 s wait, and Reset then clears the rest.
        isVisible = false;
        yield return new WaitForSeconds(0.5f);

        Reset();
    }

    protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
    {
        // Only Acid doubles the raw damage, so 7 becomes 14; every other weapon passes it through.
        int calculatedDamage = 0;

        calculatedDamage += damage;

        switch (weaponType)
        {
            case WeaponType.Acid:
                calculatedDamage = damage * 2;
                break;
        }

        return calculatedDamage;
    }
    #endregion
}

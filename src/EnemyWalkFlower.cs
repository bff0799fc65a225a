/*
 * Drives an enemy that patrols up and down between two marker transforms and periodically stops to
 * fire a single pooled bullet. Update gates everything on being in the current area, tracks screen
 * exit and entry so that a dead enemy is reset and a live one is revealed, and calls UpdateState
 * only while enabled. OnNoneState then moves between patrolling and firing, governed by
 * m_isOnceShot, m_isOnShot and m_reloadTimer. A shot clears m_isOnceShot and sets m_isOnShot,
 * which holds the enemy still until _EndShot clears it and restarts the 1 s reload.
 */
using UnityEngine;

public class EnemyWalkFlower : Enemy
{
    #region MainVariable
    /// <summary>
    /// Upper and lower turning points of the patrol, compared with centerPosition.y on each
    /// movement call.
    /// </summary>
    [Header ("Additional Reference Position")]
    [SerializeField]
    private Transform m_topLimitPos;
    [SerializeField]
    private Transform m_bottomLimitPos;
    /// <summary>
    /// m_moveSpeed is applied directly as vertical rigidbody velocity, positive when rising and
    /// negated when falling.
    /// </summary>
    [Header ("Additional Attribute")]
    [SerializeField]
    private float m_moveSpeed = 64.0f;
    #endregion

    #region MainReferenceVariable
    /// <summary>
    /// Replaced in Initialize by a newly instantiated bullet; while that bullet is still active, no
    /// new shot can fire.
    /// </summary>
    [Header ("Additional Reference Object")]
    [SerializeField]
    private EnemyBullet m_enemybullet;

    /// <summary>
    /// Armed by Reset and _EndShot and cleared when a shot fires, so there is at most one shot per
    /// reload cycle.
    /// </summary>
    private bool m_isOnceShot;
    private bool m_isMoveUp;
    /// <summary>
    /// True from the moment of firing until _EndShot; while set, the enemy is held at zero
    /// velocity.
    /// </summary>
    private bool m_isOnShot;
    /// <summary>
    /// Seconds since the last re-arm; a shot waits until this reaches 1.
    /// </summary>
    private float m_reloadTimer;

    private readonly int m_animatorParameterID_Move     = Animator.StringToHash ("Move");
    private readonly int m_animatorParameterID_Shot     = Animator.StringToHash ("Shot");
    #endregion

    #region MainBehaviour
    /// <summary>
    /// Outside the area, the rigidbody is put to sleep if awake and no state update runs. Inside
    /// it, the two screen flags take turns, so each exit and each entry is handled once. For
    /// example, a dead enemy leaving the screen is Reset on that exit, and on the next entry it
    /// becomes visible only if enabled.
    /// </summary>
    protected override void Update ()
    {
        //Move Towards Target
        if (isInArea)
        {
            if (m_isOnceExitScreen)
            {
                if (!isInScreen)
                {
                    m_isOnceExitScreen = false;
                    m_isOnceEnterScreen = true;

                    //Reset If Dead
                    if (isDead)
                        Reset ();
                }
            }
            else if (m_isOnceEnterScreen)
            {
                if (isInScreen)
                {
                    m_isOnceEnterScreen = false;
                    m_isOnceExitScreen = true;

                    //Only Set isVisible true If It Is false and isEnable is true
                    if (!isVisible && isEnable)
                        isVisible = true;
                }
            }

            //Spawn Invisible Enemy
            if (isDead && !isSpawnLineCastToCamera && !isInTransition)
            {
                // Runs on every call while the enemy is dead and neither the line-cast nor the
                // transition flag is set.
                SpawnInvisible ();
            }

            //Update Main Function If Enemy Is Enable Only
            if (isEnable)
                UpdateState ();
        }
        else if (!m_rigidbody2D.IsSleeping ())
        {
            // Sleep is called only when the body is awake, so repeated out-of-area calls do
            // nothing further.
            m_rigidbody2D.Sleep ();
        }
    }
    #endregion

    #region Behaviour
    /// <summary>
    /// While reloading, the enemy keeps patrolling. Once 1 s has passed, it fires if armed, if the
    /// bullet is inactive and if it is on screen; otherwise it keeps moving. Firing zeroes velocity
    /// and returns before the movement code runs.
    /// </summary>
    protected override void OnNoneState ()
    {
        if (m_isOnShot)
            m_rigidbody2D.velocity = Vector2.zero;
        else
        {
            if (m_reloadTimer < 1.0f)
            {
                m_reloadTimer += GameDataCenter.deltaTime;
            }
            else if (m_isOnceShot && !m_enemybullet.gameObject.activeInHierarchy && isInScreen)
            {
                AudioManager.instance.PlaySound (68);
                m_rigidbody2D.velocity = Vector2.zero;

                m_animator.SetTrigger (m_animatorParameterID_Shot);

                m_enemybullet.transform.position = shotPosition;
                m_enemybullet.gameObject.SetActive (true);
                m_enemybullet.SetBullet (isFaceRight, 120.0f);

                m_isOnShot = true;
                m_isOnceShot = false;

                m_animator.SetBool (m_animatorParameterID_Move, false);

                return;
            }

            // The direction flips only when a limit is reached, and the call that flips it leaves
            // velocity unchanged, so the new direction takes effect on the next call; at 64
            // units/s with limits 128 units apart, one pass takes about 2 s.
            m_animator.SetBool (m_animatorParameterID_Move, true);

            //Determine Flower's Direction[isMoveUp]
            if (m_isMoveUp)
            {
                // A y scale of 1 when rising and -1 when falling mirrors the sprite vertically
                // with the direction of travel; m_theScale is written back to localScale below.
                m_theScale.y = 1.0f;
                if (centerPosition.y < m_topLimitPos.position.y)
                {
                    m_rigidbody2D.velocity = new Vector2 (0.0f, m_moveSpeed);
                }
                else
                    m_isMoveUp = false;
            }
            else
            {
                m_theScale.y = -1.0f;
                if (centerPosition.y > m_bottomLimitPos.position.y)
                {
                    m_rigidbody2D.velocity = new Vector2 (0.0f, -m_moveSpeed);
                }
                else
                    m_isMoveUp = true;
            }

            //Determins ScaleY
            transform.localScale = m_theScale;
        }
    }

    /// <summary>
    /// Same logic as OnNoneState, except that while armed and reloading it returns before any
    /// velocity or scale is written, so the enemy does not patrol during the reload.
    /// </summary>
    private void Backup ()
    {
        if (m_isOnShot)
            m_rigidbody2D.velocity = Vector2.zero;
        else
        {
            if (m_isOnceShot)
            {
                if (m_reloadTimer < 1.0f)
                {
                    m_reloadTimer += GameDataCenter.deltaTime;
                    return;
                }
                else if (!m_enemybullet.gameObject.activeInHierarchy && isInScreen)
                {
                    AudioManager.instance.PlaySound (68);
                    m_rigidbody2D.velocity = Vector2.zero;

                    m_animator.SetTrigger (m_animatorParameterID_Shot);

                    m_enemybullet.transform.position = shotPosition;
                    m_enemybullet.gameObject.SetActive (true);
                    m_enemybullet.SetBullet (isFaceRight, 120.0f);

                    m_isOnShot = true;
                    m_isOnceShot = false;

                    m_animator.SetBool (m_animatorParameterID_Move, false);

                    return;
                }

            }

            m_animator.SetBool (m_animatorParameterID_Move, true);

            //Determine Flower's Direction[isMoveUp]
            if (m_isMoveUp)
            {
                m_theScale.y = 1.0f;
                if (centerPosition.y < m_topLimitPos.position.y)
                {
                    m_rigidbody2D.velocity = new Vector2 (0.0f, m_moveSpeed);
                }
                else
                    m_isMoveUp = false;
            }
            else
            {
                m_theScale.y = -1.0f;
                if (centerPosition.y > m_bottomLimitPos.position.y)
                {
                    m_rigidbody2D.velocity = new Vector2 (0.0f, -m_moveSpeed);
                }
                else
                    m_isMoveUp = true;
            }

            //Determins ScaleY
            transform.localScale = m_theScale;
        }
    }

    /// <summary>
    /// Only the firing part of the logic, with no reload or armed check: a shot needs just an
    /// inactive bullet and the enemy on screen.
    /// </summary>
    private void Behaviour_0 ()
    {
        if (!m_enemybullet.gameObject.activeInHierarchy && isInScreen)
        {
            AudioManager.instance.PlaySound (68);
            m_rigidbody2D.velocity = Vector2.zero;

            m_animator.SetTrigger (m_animatorParameterID_Shot);

            m_enemybullet.transform.position = shotPosition;
            m_enemybullet.gameObject.SetActive (true);
            m_enemybullet.SetBullet (isFaceRight, 120.0f);

            m_isOnShot = true;
            m_isOnceShot = false;

            m_animator.SetBool (m_animatorParameterID_Move, false);
        }
    }
    #endregion

    #region MainFunction
    /// <summary>
    /// Re-arms the shot with a fresh 1 s reload after the base reset.
    /// </summary>
    public override void Reset ()
    {
        base.Reset ();

        m_isOnceShot = true;
        m_reloadTimer = 0.0f;
    }

    /// <summary>
    /// Ends the firing pause and re-arms with a zero timer, so the next shot is at least 1 s away.
    /// </summary>
    private void _EndShot ()
    {
        m_isOnShot = false;
        m_isOnceShot = true;
        m_reloadTimer = 0.0f;
    }
    #endregion

    #region OverrideFunction
    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public override void Initialize ()
    {
        base.Initialize ();

        //Instantiate Wall Flower Bullet
        GameObject wallFlowerEnemyBullet = Resources.Load ("Prefabs/EnemyBullet/EnemyBullet_WallFlower") as GameObject;

        // Creates a single bullet beside the enemy under the same parent and keeps it inactive
        // until the first shot.
        GameObject bulletReference = Instantiate (wallFlowerEnemyBullet) as GameObject;
        m_enemybullet = bulletReference.GetComponent <EnemyBullet> ();
        m_enemybullet.transform.parent = transform.parent;
        m_enemybullet.transform.position = Vector2.zero;
        m_enemybullet.gameObject.SetActive (false);
    }

    /// <summary>
    /// Determine That This Enemy Has Been Defeated From Achievement Stats File
    /// </summary>
    protected override void InitializeAchievementDefeatStats ()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyWalkFlower;
    }

    /// <summary>
    /// Check If This Enemy Has Been Defeated To Active Specific Achievement
    /// </summary>
    protected override void CheckAchievement_HasDefeated ()
    {
        // Marks this type as defeated and saves the stats before the check on all enemy types.
        AchievementHandler.instance.achievementStats.isDefeatEnemyWalkFlower = true;
        AchievementHandler.instance.SaveAchievementStats ();

        //Check IsDefeatAll Enemy
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy ();
    }

    /// <summary>
    /// Starts from the incoming damage: Ice always returns 1, Flame doubles the damage, and every
    /// other type passes it through unchanged; for example, 3 damage becomes 6 from Flame and 1
    /// from Ice.
    /// </summary>
    protected override int GetWeaknessDamage (int damage, WeaponType weaponType)
    {
        int multOutput = 0;
        multOutput += damage;
        switch (weaponType)
        {
            case WeaponType.Ice:
                multOutput = 1;
                break;
            case WeaponType.Acid:
                break;
            case WeaponType.Flame:
                multOutput = damage * 2;
                break;
            case WeaponType.Storm:
                break;
            case WeaponType.Thunder:
                break;
            case WeaponType.Earth:
                break;
            case WeaponType.Soundwave:
                break;
            case WeaponType.Light:
                break;
            default:
                break;
        }

        return multOutput;
    }
    #endregion
}

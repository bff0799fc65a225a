/*
 * Drives a boss enemy that alternates between an exposed phase and a shielded firing phase, then
 * plays a staged death and resets itself. Each call of OnNoneState invokes whichever of
 * BehaviourShow or BehaviourHide is stored in CurrentBehaviour. Both routines share
 * m_behaviourIndex as the current step and m_behaviourTimer as the time spent in it, and each sets
 * the index back to 0 before handing over to the other. While the head is hidden, m_isHeadHide
 * makes ApplyDamage ignore hits, and one of two coroutines fires five pooled bullets that
 * Initialize creates. Spawn raises a wall object, and the death coroutine lowers it before calling
 * Reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;
using System;

using XInputDotNetPure;

public class EnemyTurtle : Enemy
{
    /// <summary>
    /// When set, straight shots add -48 to the first SetBullet argument and skip the Deciduous
    /// effect at each firing point; skew shots are unaffected.
    /// </summary>
    [Header ("Additional Attribute")]
    [SerializeField]
    private bool m_isStormMode;

    #region MainBehaviourVariable
    /// <summary>
    /// True from the end of the hide delay until the end of the unhide delay; while true,
    /// ApplyDamage drops every hit and the tag is "Shield".
    /// </summary>
    private bool m_isHeadHide;
    /// <summary>
    /// Drawn again at the start of each volley; it sets both the animator Skew flag and which
    /// coroutine fires.
    /// </summary>
    private bool m_isSkewShot;
    /// <summary>
    /// Step within the current behaviour's switch; every hand-over between BehaviourShow and
    /// BehaviourHide sets it back to 0.
    /// </summary>
    private int m_behaviourIndex;
    /// <summary>
    /// Seconds accumulated in the current timed step from GameDataCenter.deltaTime; each timed step
    /// zeroes it when it advances.
    /// </summary>
    private float m_behaviourTimer;
    #endregion

    #region ReferenceVariable
    /// <summary>
    /// Firing points for straight and skew bullets, indexed 0 to 4 alongside the bullet arrays, so
    /// each array must hold at least five entries.
    /// </summary>
    [Header ("Additional Reference Objects")]
    [SerializeField]
    private Transform[] m_backShotPosList = new Transform [5];
    [SerializeField]
    private Transform[] m_skewShotPosList = new Transform [5];

    /// <summary>
    /// Parameter names are hashed once here, so animator calls need no string lookup each time.
    /// </summary>
    private readonly int m_animatorParameterID_Hide     = Animator.StringToHash ("Hide");
    private readonly int m_animatorParameterID_Show     = Animator.StringToHash ("Show");
    private readonly int m_animatorParameterID_Shot     = Animator.StringToHash ("Shot");
    private readonly int m_animatorParameterID_Skew     = Animator.StringToHash ("Skew");

    /// <summary>
    /// Pools that Initialize fills; bullets are reused by activating and repositioning them rather
    /// than being instantiated per shot.
    /// </summary>
    private EnemyBullet[] m_enemybulletList = new EnemyBullet [5];
    private EnemyBullet[] m_enemybulletSkewList = new EnemyBullet [5];

    /// <summary>
    /// Turned on when Spawn succeeds, and turned off by Reset and at the start of the death
    /// coroutine.
    /// </summary>
    [Header ("Wall Objects")]
    [SerializeField]
    private GameObject m_bossWallGameObject;

    /// <summary>
    /// Played near the end of the death sequence, after the four bursts.
    /// </summary>
    [Header ("Particle Reference Object")]
    [SerializeField]
    private ParticleSystem m_particleDieDust;
    #endregion

    #region MainBehaviour
    /// <summary>
    /// All idle-state behaviour goes through the routine stored in CurrentBehaviour, so the active
    /// phase is switched just by assigning that field.
    /// </summary>
    protected override void OnNoneState ()
    {
        CurrentBehaviour ();
    }

    #region Behaviour_Hide
    //Hide Head, Shoot Bullets, Then Show Head Again
    //-> BehaviourHide()
    private void BehaviourHide ()
    {
        // Cycle timing: 0.5 s hide delay, 0.5 s before firing, 3 s of firing, then 0.5 s to
        // unhide, about 4.5 s in all; steps 0, 4 and 6 act and advance within a single call.
        switch (m_behaviourIndex)
        {
            case 0:     //Trigger Hide Animation
                m_animator.SetTrigger (m_animatorParameterID_Hide);
                m_behaviourIndex ++;
                break;
            case 1:     //Timer Count - Hide Delay Count
                // Each timed step compares with < before adding, so it ends on the first call
                // after the threshold is reached; with 1/60 s frames, 0.5 s takes about 30 adding
                // calls plus the call that advances.
                if (m_behaviourTimer < 0.5f)
                    m_behaviourTimer += GameDataCenter.deltaTime;
                else
                {
                    m_behaviourTimer = 0.0f;
                    m_behaviourIndex ++;
                    m_isHeadHide = true;
                    // The tag changes at the same moment as m_isHeadHide and is restored together
                    // with it in step 5.
                    tag = "Shield";
                }
                break;
            case 2:     // Start Shot Bullets And Update Animator Parameter
                if (m_behaviourTimer < 0.5f)
                    m_behaviourTimer += GameDataCenter.deltaTime;
                else
                {
                    m_behaviourTimer = 0.0f;
                    m_behaviourIndex ++;

                    //Update Animator Parameters
                    m_isSkewShot = UnityEngine.Random.Range (0.0f, 1.0f) > 0.5f ? true : false;
                    // The skew flag was just drawn with Range(0, 1) > 0.5, giving about even odds
                    // between skew and straight volleys.
                    m_animator.SetBool (m_animatorParameterID_Skew, m_isSkewShot);
                    m_animator.SetBool (m_animatorParameterID_Shot, true);

                    AudioManager.instance.PlaySound (98);
                    // The coroutine runs on its own clock, apart from this switch: its first
                    // bullet fires 1 s later and its fifth at 3 s, which matches the 3 s wait in
                    // step 3.
                    if (m_isSkewShot)
                        StartCoroutine (ShotBulletSkewCoroutine ());
                    else
                        StartCoroutine (ShotBulletCoroutine ());

                }
                break;
            case 3:     // Wait For Shot Finish
                // Keeps Shot true for 3 s, so the animator stays in its firing state until the
                // last bullet of either coroutine has launched.
                if (m_behaviourTimer < 3.0f)
                    m_behaviourTimer += GameDataCenter.deltaTime;
                else
                {
                    m_behaviourTimer = 0.0f;

                    m_animator.SetBool (m_animatorParameterID_Shot, false);

                    m_behaviourIndex ++;
                }
                break;
            case 4:     // Start Animator And Unhide
                // Show is a trigger, so it fires once; the head still counts as hidden for the
                // following 0.5 s.
                m_animator.SetTrigger (m_animatorParameterID_Show);

                m_behaviourIndex ++;
                break;
            case 5:     // Start Unhide
                if (m_behaviourTimer < 0.5f)
                    m_behaviourTimer += GameDataCenter.deltaTime;
                else
                {
                    m_behaviourTimer = 0.0f;
                    m_behaviourIndex ++;
                    m_isHeadHide = false;
                    tag = "Untagged";
                }
                break;
            case 6:
                m_behaviourIndex = 0;
                CurrentBehaviour = BehaviourShow;
                break;
            case 7:
                break;
        }
    }

    /// <summary>
    /// Fires all five straight bullets at once from m_backShotPosList, giving each its own random
    /// pair, a first value between 100 and 300 and a second between 300 and 450, along with the
    /// facing direction.
    /// </summary>
    private void ShotAllBullet ()
    {
        float randomStopPosX = 0.0f;
        float randomStopPosY = 0.0f;
        for (int i = 0; i < m_enemybulletList.Length; i ++)
        {
            m_enemybulletList [i].gameObject.SetActive (true);
            m_enemybulletList [i].transform.position = m_backShotPosList [i].transform.position;

            randomStopPosX = UnityEngine.Random.Range (100.0f, 300.0f);
            randomStopPosY = UnityEngine.Random.Range (300.0f, 450.0f);
            m_enemybulletList [i].SetBullet (isFaceRight, randomStopPosX, randomStopPosY);
        }
    }
    #endregion

    #region Behaviour_Show
    //Keep Head Shown For A While, Then Hide Again
    //-> BehaviourShow()
    private void BehaviourShow ()
    {
        // Keeps the head exposed and damageable for 1.5 s, then switches to BehaviourHide starting
        // at step 0; steps 2 to 7 do nothing.
        switch (m_behaviourIndex)
        {
            case 0:     //Timer Count - Show Duration
                if (m_behaviourTimer < 1.5f)
                    m_behaviourTimer += GameDataCenter.deltaTime;
                else
                {
                    m_behaviourTimer = 0.0f;
                    m_behaviourIndex ++;
                }
                break;
            case 1:     //Switch To Hide Behaviour
                m_behaviourIndex = 0;
                CurrentBehaviour = BehaviourHide;
                break;
            case 2:     //Do Nothing
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                break;
            case 7:
                break;
        }
    }
    #endregion

    #endregion

    #region MainFunction
    /// <summary>
    /// Hits are discarded entirely while the head is hidden; otherwise the base class applies them.
    /// </summary>
    public override void ApplyDamage (int damage, WeaponType weapon)
    {
        if (!m_isHeadHide)
            base.ApplyDamage (damage, weapon);
    }

    protected override void Destroy (EffectType destroyType)
    {
        base.Destroy (destroyType);
    }
    #endregion

    #region OverrideFunction
    /// <summary>
    /// Loads two bullet prefabs and creates five inactive instances of each, parented to this
    /// enemy's parent rather than to the turtle, so they do not follow its transform.
    /// </summary>
    public override void Initialize ()
    {
        base.Initialize ();

        //Instantiate Bullet
        GameObject earthBullet = Resources.Load ("Prefabs/EnemyBullet/EnemyBullet_Turtle") as GameObject;

        GameObject earthBulletReference;
        for (int i = 0; i < m_enemybulletList.Length; i ++)
        {
            earthBulletReference = Instantiate (earthBullet) as GameObject;
            m_enemybulletList [i] = earthBulletReference.GetComponent <EnemyBullet> ();
            m_enemybulletList [i].transform.parent = transform.parent;
            m_enemybulletList [i].transform.position = Vector2.zero;
            m_enemybulletList [i].gameObject.SetActive (false);
        }

        //Instantiate Skew Bullet
        GameObject bulletSkew = Resources.Load ("Prefabs/EnemyBullet/EnemyBullet_TurtleSkew") as GameObject;

        GameObject bulletSkewReference;
        // This loop takes its bound from the straight array's length, so both arrays must stay the
        // same size (five) for every skew slot to be filled without indexing past the end.
        for (int i = 0; i < m_enemybulletList.Length; i ++)
        {
            bulletSkewReference = Instantiate (bulletSkew) as GameObject;
            m_enemybulletSkewList [i] = bulletSkewReference.GetComponent <EnemyBullet> ();
            m_enemybulletSkewList [i].transform.parent = transform.parent;
            m_enemybulletSkewList [i].transform.position = Vector2.zero;
            m_enemybulletSkewList [i].gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// Returns the boss to its start state: the animator is rebound to its defaults, the wall is
    /// lowered, and the cycle restarts in BehaviourShow at step 0 with the head exposed.
    /// </summary>
    public override void Reset ()
    {
        base.Reset ();

        //Reset All Variable
        m_animator.Rebind ();
        m_bossWallGameObject.SetActive (false);
        m_behaviourIndex = 0;
        m_behaviourTimer = 0.0f;
        CurrentBehaviour = BehaviourShow;
        m_isHeadHide = false;
    }

    /// <summary>
    /// Activates only when the enemy is both in the current area and on screen; otherwise nothing
    /// changes, so the call can be repeated until both conditions hold.
    /// </summary>
    public override void Spawn ()
    {
        isInArea = CheckIsInCurrentArea ();
        if (isInArea && isInScreen)
        {
            m_rigidbody2D.WakeUp ();
            gameObject.layer = Layer.Enemy;

            isVisible = true;
            isEnable = true;
            isDead = false;

            m_bossWallGameObject.SetActive (true);
        }
    }

    /// <summary>
    /// The death runs as a coroutine, so its bursts and delays play out over several frames before
    /// Reset.
    /// </summary>
    protected override void Destroy ()
    {
        StartCoroutine (DestroyEffectCoroutine ());
    }

    /// <summary>
    /// Sequence: the wall is lowered, a drop is rolled and the camera shakes; then four bursts go
    /// off 24 units left, right, below and above the centre, 0.1 s apart; then come the dust,
    /// hiding, and Reset 0.5 s later, about 0.9 s in all.
    /// </summary>
    private IEnumerator DestroyEffectCoroutine ()
    {
        m_bossWallGameObject.SetActive (false);
        m_animator.StopPlayback ();
        GetItemByRandomType ();
        CameraController.instance.ShakeCamera (CameraShakeType.Vertical, 8.0f, true, 30.0f, 1.0f);

        EffectManager.instance.PlayEffect (EffectType.DestroyBurst, new Vector2 (m_centerPos.position.x - 24.0f, m_centerPos.position.y));
        yield return new WaitForSeconds (0.1f);
        EffectManager.instance.PlayEffect (EffectType.DestroyBurst, new Vector2 (m_centerPos.position.x + 24.0f, m_centerPos.position.y));
        yield return new WaitForSeconds (0.1f);
        EffectManager.instance.PlayEffect (EffectType.DestroyBurst, new Vector2 (m_centerPos.position.x, m_centerPos.position.y - 24.0f));
        yield return new WaitForSeconds (0.1f);
        EffectManager.instance.PlayEffect (EffectType.DestroyBurst, new Vector2 (m_centerPos.position.x, m_centerPos.position.y + 24.0f));
        yield return new WaitForSeconds (0.1f);
        m_particleDieDust.Play ();

        isVisible = false;

        yield return new WaitForSeconds (0.5f);
        Reset ();

    }

    /// <summary>
    /// Fires the five straight bullets one at a time: after a 1 s delay, one every 0.5 s from back
    /// positions 0 to 4. randomX is drawn once, so all five share the same first argument. For
    /// example, with randomX at -10 each bullet gets -58 in storm mode and -10 otherwise, and every
    /// bullet gets -48 as the second argument.
    /// </summary>
    private IEnumerator ShotBulletCoroutine ()
    {
        float stormSpeed = m_isStormMode ? -48.0f : 0.0f;

        yield return new WaitForSeconds (1.0f);

        AudioManager.instance.PlaySound (97);
        if (!m_isStormMode)
            EffectManager.instance.PlayEffect (EffectType.Deciduous, m_backShotPosList [0].position);
        m_enemybulletList [0].gameObject.SetActive (true);
        m_enemybulletList [0].transform.position = m_backShotPosList [0].position;
        float randomX = UnityEngine.Random.Range (-16.0f, 0.0f);
        m_enemybulletList [0].SetBullet (stormSpeed + randomX, -48.0f);

        yield return new WaitForSeconds (0.5f);

        AudioManager.instance.PlaySound (97);
        if (!m_isStormMode)
            EffectManager.instance.PlayEffect (EffectType.Deciduous, m_backShotPosList [1].position);
        m_enemybulletList [1].gameObject.SetActive (true);
        m_enemybulletList [1].transform.position = m_backShotPosList [1].position;
        m_enemybulletList [1].SetBullet (stormSpeed + randomX, -48.0f);

        yield return new WaitForSeconds (0.5f);

        AudioManager.instance.PlaySound (97);
        if (!m_isStormMode)
            EffectManager.instance.PlayEffect (EffectType.Deciduous, m_backShotPosList [2].position);
        m_enemybulletList [2].gameObject.SetActive (true);
        m_enemybulletList [2].transform.position = m_backShotPosList [2].position;
        m_enemybulletList [2].SetBullet (stormSpeed + randomX, -48.0f);

        yield return new WaitForSeconds (0.5f);

        AudioManager.instance.PlaySound (97);
        if (!m_isStormMode)
            EffectManager.instance.PlayEffect (EffectType.Deciduous, m_backShotPosList [3].position);
        m_enemybulletList [3].gameObject.SetActive (true);
        m_enemybulletList [3].transform.position = m_backShotPosList [3].position;
        m_enemybulletList [3].SetBullet (stormSpeed + randomX, -48.0f);

        yield return new WaitForSeconds (0.5f);

        AudioManager.instance.PlaySound (97);
        if (!m_isStormMode)
            EffectManager.instance.PlayEffect (EffectType.Deciduous, m_backShotPosList [4].position);
        m_enemybulletList [4].gameObject.SetActive (true);
        m_enemybulletList [4].transform.position = m_backShotPosList [4].position;
        m_enemybulletList [4].SetBullet (stormSpeed + randomX, -48.0f);
    }

    /// <summary>
    /// Uses the same rhythm as the straight volley (1 s, then one every 0.5 s) but fires from the
    /// skew positions with the fixed arguments false, -320 and 0, with no effect and no storm
    /// adjustment.
    /// </summary>
    private IEnumerator ShotBulletSkewCoroutine ()
    {
        yield return new WaitForSeconds (1.0f);

        AudioManager.instance.PlaySound (97);
        m_enemybulletSkewList [0].gameObject.SetActive (true);
        m_enemybulletSkewList [0].transform.position = m_skewShotPosList [0].position;
        m_enemybulletSkewList [0].SetBullet (false, -320.0f, 0.0f);

        yield return new WaitForSeconds (0.5f);

        AudioManager.instance.PlaySound (97);
        m_enemybulletSkewList [1].gameObject.SetActive (true);
        m_enemybulletSkewList [1].transform.position = m_skewShotPosList [1].position;
        m_enemybulletSkewList [1].SetBullet (false, -320.0f, 0.0f);

        yield return new WaitForSeconds (0.5f);

        AudioManager.instance.PlaySound (97);
        m_enemybulletSkewList [2].gameObject.SetActive (true);
        m_enemybulletSkewList [2].transform.position = m_skewShotPosList [2].position;
        m_enemybulletSkewList [2].SetBullet (false, -320.0f, 0.0f);

        yield return new WaitForSeconds (0.5f);

        AudioManager.instance.PlaySound (97);
        m_enemybulletSkewList [3].gameObject.SetActive (true);
        m_enemybulletSkewList [3].transform.position = m_skewShotPosList [3].position;
        m_enemybulletSkewList [3].SetBullet (false, -320.0f, 0.0f);

        yield return new WaitForSeconds (0.5f);

        AudioManager.instance.PlaySound (97);
        m_enemybulletSkewList [4].gameObject.SetActive (true);
        m_enemybulletSkewList [4].transform.position = m_skewShotPosList [4].position;
        m_enemybulletSkewList [4].SetBullet (false, -320.0f, 0.0f);
    }

    /// <summary>
    /// Loads the stored defeated flag for this enemy type into m_hasDefeated.
    /// </summary>
    protected override void InitializeAchievementDefeatStats ()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyTurtle;
    }

    /// <summary>
    /// Marks this type as defeated and saves the stats, then asks the handler to check achievement
    /// 23 across all enemy types.
    /// </summary>
    protected override void CheckAchievement_HasDefeated ()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyTurtle = true;
        AchievementHandler.instance.SaveAchievementStats ();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy ();
    }

    /// <summary>
    /// Starts from the incoming damage, but every listed weapon overwrites it: Storm gives 2 and
    /// the other seven listed types give 1, whatever the damage was. Only unlisted types keep the
    /// original value; for example, 10 damage becomes 2 from Storm and 1 from Flame.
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
                multOutput = 1;
                break;
            case WeaponType.Flame:
                multOutput = 1;
                break;
            case WeaponType.Storm:
                multOutput = 2;
                break;
            case WeaponType.Thunder:
                multOutput = 1;
                break;
            case WeaponType.Earth:
                multOutput = 1;
                break;
            case WeaponType.Soundwave:
                multOutput = 1;
                break;
            case WeaponType.Light:
                multOutput = 1;
                break;
            default:
                break;
        }

        return multOutput;
    }
    #endregion
}

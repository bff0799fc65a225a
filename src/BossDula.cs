/*
 * Drives the second-stage boss. Each frame while enabled, Update runs the inherited state
 * delegate, and its none-state hands control to the current behaviour method. Each behaviour is a
 * step machine keyed by m_behaviourStateIndex and timed by m_behaviourTimer; it ends by raising
 * m_isInAwait and clearing m_isInBehaviour, after which AwaitToNextBehaviour picks the next entry
 * of m_behaviourList in a loop and resets both counters. The attack drops four pooled thorns,
 * while the shot and skill behaviours launch four pooled bullets, shuffle their order and element
 * types from refillable pools, then release them one at a time. Initialize builds the pools, Reset
 * and Spawn prepare a new fight, and ApplyDamage, Destroy and the coroutines handle hits, death
 * and screen flashes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 二面ボス「デューラ」用スクリプト.
/// Boss-derived class Dula.
/// </summary>
public class BossDula : Boss {
    /// <summary>攻撃間隔.</summary>
    [SerializeField, Header("Additional Attribute")] private float m_shotRate = 1f;

    /// <summary>追加レンダラー用配列リスト.</summary>
    [SerializeField, Header("Additional Render Objects")] private Renderer[] m_renderList;

    /// <summary>棘の出現場所リスト.</summary>
    [SerializeField] private Transform[] m_roomThornPosList = new Transform[4];

    /// <summary>発射弾の出現場所リスト.</summary>
    [SerializeField] private Transform[] m_shotBulletPosList = new Transform[4];

    /// <summary>召喚の弾の出現場所リスト.</summary>
    [SerializeField] private Transform[] m_skillBulletPosList = new Transform[4];

    /// <summary>追加パーツ.</summary>
    [SerializeField, Header("Additional Reference")] private GameObject m_animatorParts;

    /// <summary>フラッシュ用SpriteRenderer</summary>
    [SerializeField, Header("Flash Screen Reference")] private SpriteRenderer m_screenFlashSpriteRenderer;

    /// <summary>爆発したときに使用するパーティクル.</summary>
    [SerializeField, Header("Particle Reference")] private ParticleSystem m_particleDieDust;

    /// <summary>SpriteAnimator参照.</summary>
    [SerializeField, Header("Sprite Animator Reference")] private SpriteAnimator m_spriteAnimator;

    /// <summary>ランダムで使用するインデックス.</summary>
    private int m_randomIndex;
    /// <summary>次に使用するインデックス</summary>
    private int m_nextIndex;
    /// <summary>次に使用する属性</summary>
    private WeaponType m_nextWeaponType;
    /// <summary>ソートしたインデックス</summary>
    private readonly int[] m_randomSortIndexList = new int[4];
    /// <summary>ソートした属性</summary>
    private readonly WeaponType[] m_randomSortWeaponTypeIndex = new WeaponType[4];
    /// <summary>発射座標に使用するリスト.</summary>
    private readonly List<int> m_randomShotPosList = new List<int>();
    /// <summary>発射属性に使用するリスト.</summary>
    private readonly List<WeaponType> m_randomShotTypeList = new List<WeaponType>();
    /// <summary>召喚属性に使用するリスト.</summary>
    private readonly List<WeaponType> m_randomSkillTypeList = new List<WeaponType>();
    /// <summary>棘の弾を表示するプール管理.</summary>
    private BossBulletDulaThorn[] m_bossBulletDulaThornList;
    /// <summary>氷・雷・嵐・光の弾を表示するプール管理.</summary>
    private BossBulletDulaStand[] m_bossBulletDulaStandList;
    /// <summary>火・土・毒・音波の弾を表示するプール管理.</summary>
    private BossBulletDulaGround[] m_bossBulletDulaGroundList;
    /// <summary>フラッシュイン・アウトするスピード.</summary>
    private float m_fadeSpeed;

    /// <summary>Animator用ステート.</summary>
    private readonly int m_animatorParameterID_PrepareAttack = Animator.StringToHash("PrepareAttack");
    /// <summary>Animator用ステート.</summary>
    private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");
    /// <summary>Animator用ステート.</summary>
    private readonly int m_animatorParameterID_PrepareShot = Animator.StringToHash("PrepareShot");
    /// <summary>Animator用ステート.</summary>
    private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
    /// <summary>Animator用ステート.</summary>
    private readonly int m_animatorParameterID_PrepareSkill = Animator.StringToHash("PrepareSkill");
    /// <summary>Animator用ステート.</summary>
    private readonly int m_animatorParameterID_Skill = Animator.StringToHash("Skill");

    /// <summary>画面色.</summary>
    private Color m_screenColor = Color.white;

    /// <summary>左攻撃座標.</summary>
    private Vector2 bottomPositionL {
        // Left attack point, 10 units left of m_bottomPos at the same height; a new Vector2 is
        // built on every read, so it follows any later move of m_bottomPos.
        get { return new Vector2(m_bottomPos.position.x - 10f, m_bottomPos.position.y); }
    }
    /// <summary>右攻撃座標.</summary>
    private Vector2 bottomPositionR {
        // Mirror of the left point, 10 units to the right; with m_bottomPos at (100, 20) the two
        // points are (90, 20) and (110, 20).
        get { return new Vector2(m_bottomPos.position.x + 10f, m_bottomPos.position.y); }
    }

    /// <summary>
    /// Unity event function.
    /// </summary>
    protected override void Update() {
        // Frame entry point: nothing runs while isEnable is false, which is how Destroy halts
        // every behaviour step at once.
        if (isEnable)
            UpdateState();
    }

    /// <summary>
    /// State update.
    /// </summary>
    protected override void UpdateState() {
        // Target and buffer are refreshed before the state delegate, so this frame's step logic
        // reads current player data and hit-immunity state.
        UpdateTarget();
        UpdateBuffer();
        // CurrentState is inherited; in the none-state it reaches OnNoneState, which forwards to
        // whichever behaviour method AwaitToNextBehaviour last chose.
        CurrentState.Invoke();
    }

    /// <summary>private event function.</summary>
    protected override void OnTriggerStay2D(Collider2D other) {
    }

    /// <summary>場所の切り替えをここに記述. 動作中かのチェック用.</summary>
    protected override void OnNoneState() {
        // Forwards to the behaviour delegate; Spawn sets it to BehaviourNone, so a fresh fight
        // starts with the idle wait.
        CurrentBehaviour.Invoke();
    }

    /// <summary>行動の切り替え用.</summary>
    protected override void AwaitToNextBehaviour(Behaviour type) {
        // Guard: the switch runs only after a behaviour has finished and raised m_isInAwait; calls
        // made while a behaviour is still running change nothing.
        if (m_isInAwait) {
            // Maps the enum to a behaviour method; any value not listed falls back to
            // BehaviourNone.
            switch (type) {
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

            // Every behaviour starts at step 0 with a zero timer; without this reset the new
            // behaviour would begin at the previous one's leftover step index and time.
            m_behaviourTimer = 0f;
            m_behaviourStateIndex = 0;
            m_isInAwait = false;
            m_isInBehaviour = true;
            m_isOnceBehaviour = true;
            // 次の行動へ切り替え.
            m_behaviourIndex++;
            // Wraps the cursor so m_behaviourList plays as a loop; with three entries it goes 0,
            // 1, 2, 0. The entry just chosen was read before the increment, so the cursor already
            // points at the entry the behaviours will pass in at the next hand-off.
            if (m_behaviourIndex == m_behaviourList.Length)
                m_behaviourIndex = 0;
        }
    }

    /// <summary>None行動.</summary>
    protected override void BehaviourNone() {
        // 行動開始.
        if (m_isInBehaviour) {
            // Idle wait: time accumulates scaled by m_actionTimeScale, so m_idleTime 2 with a
            // scale of 0.5 lasts about 4 real seconds.
            if (m_behaviourTimer < m_idleTime)
                m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
            else {
                // Finishing sets the await flag; on the next frame m_isInBehaviour is false, so
                // the else branch asks for the next behaviour.
                m_behaviourTimer = 0f;
                m_isInBehaviour = false;
                m_isInAwait = true;
            }
        } else {
            // Reached only after the behaviour finished; passes the entry at the cursor so
            // AwaitToNextBehaviour can switch and advance.
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>Move行動.</summary>
    protected override void BehaviourMove() {
        // 行動開始.
        if (m_isInBehaviour) {
            // Every step of Move is empty, so while m_isInBehaviour is true this behaviour does
            // nothing each frame; only the else branch below does work.
            switch (m_behaviourStateIndex) {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 5:
                    break;
                default:
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>Jump行動.</summary>
    protected override void BehaviourJump() {
        // 行動開始.
        if (m_isInBehaviour) {
            // Same empty step layout as Move: only the hand-off in the else branch has an effect.
            switch (m_behaviourStateIndex) {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 5:
                    break;
                default:
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>Attack行動.</summary>
    protected override void BehaviourAttack() {
        // 行動開始.
        if (m_isInBehaviour) {
            // Attack sequence: prepare animation, falling thorns, then a ground impact that hurts
            // a grounded player. The scaled waits total 1.5 + 3 + 0.7 + 2 = 7.2 seconds, plus an
            // unscaled 0.1-second damage window.
            switch (m_behaviourStateIndex) {
                case 0:
                    // Trigger starts the prepare animation; step 0 lasts a single frame because it
                    // advances the step at once.
                    m_animator.SetTrigger(m_animatorParameterID_PrepareAttack);
                    // 準備アニメーションを再生.
                    m_randomShotPosList.Clear();
                    // Refills the position pool with 0 to 3 so the thorn placement in step 1 can
                    // draw each of the four columns exactly once.
                    for (int i = 0; i < 4; ++i) {
                        m_randomShotPosList.Add(i);
                    }
                    m_behaviourStateIndex ++;
                    break;
                case 1:
                    // Waits 1.5 scaled seconds for the prepare animation; like every timed step
                    // here, it fires on the first frame after the timer passes the limit, so it
                    // overshoots by up to one frame.
                    if (m_behaviourTimer < 1.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        // The Attack bool stays true until step 2 clears it, holding the attack
                        // animation through the falling phase.
                        m_animator.SetBool(m_animatorParameterID_Attack, true);
                        // 棘の弾の出現場所
                        int randomIndex;
                        int shotPosIndex;
                        float randSecond;
                        for (int i = 0; i < 4; ++i) {
                            // Draw without replacement: a random slot of the shrinking pool is
                            // read and then removed, so the four thorns get the columns 0 to 3 in
                            // random order; from [0,1,2,3] a draw of 2 gives column 2 and leaves
                            // [0,1,3].
                            randomIndex = UnityEngine.Random.Range(0, m_randomShotPosList.Count);
                            shotPosIndex = m_randomShotPosList[randomIndex];
                            m_randomShotPosList.RemoveAt(randomIndex);
                            // A random extra height of 0 to 64 staggers the thorns so they do not
                            // arrive together; at the fall speed of 240 per second, 64 units is
                            // about 0.27 seconds of fall.
                            randSecond = UnityEngine.Random.Range(0f, 64f);
                            // Each thorn is activated, placed, and given a straight downward
                            // velocity of 240 per second by SetBullet(0, -240).
                            m_bossBulletDulaThornList[i].gameObject.SetActive(true);
                            m_bossBulletDulaThornList[i].transform.position = new Vector2(
                                m_roomThornPosList[shotPosIndex].position.x, m_roomThornPosList[i].position.y + randSecond);
                            m_bossBulletDulaThornList[i].SetBullet(0f, -240f);
                        }
                    }
                    break;
                case 2:
                    // Holds the attack pose for 3 scaled seconds while the thorns fall, then
                    // releases the Attack bool.
                    if (m_behaviourTimer < 3f)
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_animator.SetBool(m_animatorParameterID_Attack, false);
                    }
                    break;
                case 3:
                    // A short 0.7 scaled-second delay before the impact.
                    if (m_behaviourTimer < 0.7f)
                        m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        // The impact deals 3 to the player only when the player is on the ground,
                        // alive and outside their own hit buffer; a player in the air takes
                        // nothing.
                        if (m_playerMainController.isOnGround && !m_playerMainController.isDead && !m_playerMainController.isOnBuffer)
                            AttackPlayer(3);
                        // Quake sound and vertical camera shake mark the moment of impact.
                        AudioManager.instance.PlaySound(SoundType.FX_Earthquake);
                        CameraController.instance.ShakeCamera(
                            CameraShakeType.Vertical, 16f, true, 30f, 1f);
                        // All four thorns are returned to their pool at the impact.
                        for (int i = 0; i < 4; ++i) {
                            m_bossBulletDulaThornList[i].Reset();
                        }
                    }
                    break;
                case 4:
                    // For 0.1 seconds of unscaled time the ground hit is retried every frame,
                    // catching a player who lands just after the impact; the ground, death and
                    // buffer conditions are checked again on each frame.
                    if (m_behaviourTimer < 0.1f) {
                        m_behaviourTimer += GameDataCenter.deltaTime;
                        if (m_playerMainController.isOnGround && !m_playerMainController.isDead && !m_playerMainController.isOnBuffer)
                            AttackPlayer(3);
                    } else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 5:
                    // Recovery of 2 scaled seconds before the behaviour finishes.
                    if (m_behaviourTimer < 2f)
                        m_behaviourTimer += GameDataCenter.deltaTime *m_actionTimeScale;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 6:
                    // Finishing raises await and clears the behaviour flag, so the next frame
                    // hands off through the else branch.
                    m_isInAwait = true;
                    m_isInBehaviour = false;
                    break;
                default:
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>Shot行動.</summary>
    protected override void BehaviourShot() {
        // 行動開始.
        if (m_isInBehaviour) {
            // Shot sequence. With m_shotRate 1, its waits add up to 1 + 0.5 + 4 × 0.5 + 0.5 + 4 ×
            // 1 + 3 = 11 seconds, none of them scaled by m_actionTimeScale.
            switch (m_behaviourStateIndex) {
                case 0:
                    // Starts the prepare animation.
                    m_animator.SetTrigger(m_animatorParameterID_PrepareShot);
                    // 準備アニメーションを再生.
                    m_randomShotPosList.Clear();
                    // Refills slot indices 0 to 3; the type pool is refilled elsewhere, at step 14
                    // and in Reset and Initialize.
                    for (int i = 0; i < 4; ++i) {
                        m_randomShotPosList.Add(i);
                    }
                    m_behaviourStateIndex ++;
                    break;
                case 1:
                    // Waits 1 second, then raises the Shot bool.
                    if (m_behaviourTimer < 1f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_animator.SetBool(m_animatorParameterID_Shot, true);
                    }
                    break;
                case 2:
                    // The step advances first, so this launch block runs for exactly one frame.
                    m_behaviourStateIndex ++;
                    // 発射する弾の場所を設定.
                    for (int i = 0; i < m_bossBulletDulaStandList.Length; ++i) {
                        // Direction runs from the boss's shot point to the slot's marker,
                        // normalised and then scaled to speed 200; a marker 30 right and 40 up of
                        // the shot point gives (0.6, 0.8) and a velocity of (120, 160).
                        Vector2 dir = (new Vector2(m_shotBulletPosList[i].position.x, m_shotBulletPosList[i].position.y) - shotPosition).normalized;
                        // Toggling off and then on makes each pooled bullet pass through a disable
                        // and enable, even if it was still active from an earlier use.
                        m_bossBulletDulaStandList[i].gameObject.SetActive(false);
                        m_bossBulletDulaStandList[i].gameObject.SetActive(true);
                        m_bossBulletDulaStandList[i].transform.position = shotPosition;
                        m_bossBulletDulaStandList[i].SetBullet(dir.x * 200f, dir.y * 200f);
                    }
                    // 弾の属性を変更.
                    for (int i = 0; i < 4; ++i) {
                        // Pairs a random remaining type with the position entry at the same index,
                        // then removes both, so both lists shrink together from 4 to 1. Drawing 2
                        // from [Ice, Storm, Thunder, Light] and [0,1,2,3] gives Thunder to slot 2
                        // and leaves [Ice, Storm, Light] and [0,1,3]. Both lists need four entries
                        // here; reading from an empty list would throw.
                        m_randomIndex = UnityEngine.Random.Range(0, m_randomShotTypeList.Count);
                        m_randomSortWeaponTypeIndex[i] = m_randomShotTypeList[m_randomIndex];
                        m_randomSortIndexList[i] = m_randomShotPosList[m_randomIndex];
                        m_randomShotTypeList.RemoveAt(m_randomIndex);
                        m_randomShotPosList.RemoveAt(m_randomIndex);
                    }
                    // Refills the position pool; the shot type pool stays empty until step 14
                    // refills it.
                    ResetRandomShotPositionList();
                    ResetRandomSkillIndexList();
                    break;
                case 3:
                    // After 0.5 seconds all four bullets are halted where they flew and the Shot
                    // bool is cleared.
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_animator.SetBool(m_animatorParameterID_Shot, false);
                        m_bossBulletDulaStandList[0].SetBullet(0f, 0f);
                        m_bossBulletDulaStandList[1].SetBullet(0f, 0f);
                        m_bossBulletDulaStandList[2].SetBullet(0f, 0f);
                        m_bossBulletDulaStandList[3].SetBullet(0f, 0f);
                    }
                    break;
                case 4:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        // Types are assigned one every 0.5 seconds in the shuffled slot order,
                        // each with a sound, so every bullet shows its element before any is
                        // released.
                        m_bossBulletDulaStandList[m_randomSortIndexList[0]].SetBulletType(m_randomSortWeaponTypeIndex[0]);
                        AudioManager.instance.PlaySound(SoundType.BOSS_DulaShotForceBullet);
                    }
                    break;
                case 5:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaStandList[m_randomSortIndexList[1]].SetBulletType(m_randomSortWeaponTypeIndex[1]);
                        AudioManager.instance.PlaySound(SoundType.BOSS_DulaShotForceBullet);
                    }
                    break;
                case 6:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaStandList[m_randomSortIndexList[2]].SetBulletType(m_randomSortWeaponTypeIndex[2]);
                        AudioManager.instance.PlaySound(SoundType.BOSS_DulaShotForceBullet);
                    }
                    break;
                case 7:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaStandList[m_randomSortIndexList[3]].SetBulletType(m_randomSortWeaponTypeIndex[3]);
                        AudioManager.instance.PlaySound(SoundType.BOSS_DulaShotForceBullet);
                    }
                    break;
                case 8:
                    // A 0.5-second pause between the last type reveal and the first release.
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 9:
                    // Releases follow the same shuffled order, one every m_shotRate seconds, by
                    // setting isAttack on the bullet.
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaStandList[m_randomSortIndexList[0]].isAttack = true;
                        // A Light bullet also flashes the screen: full opacity held for 0.25
                        // seconds, then faded.
                        if (m_bossBulletDulaStandList[m_randomSortIndexList[0]].m_type == WeaponType.Light) {
                            FlashFadeOut(0.25f);
                        }
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 10:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaStandList[m_randomSortIndexList[1]].isAttack = true;
                        if (m_bossBulletDulaStandList[m_randomSortIndexList[1]].m_type == WeaponType.Light) {
                            FlashFadeOut(0.25f);
                        }
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 11:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaStandList[m_randomSortIndexList[2]].isAttack = true;
                        if (m_bossBulletDulaStandList[m_randomSortIndexList[2]].m_type == WeaponType.Light) {
                            FlashFadeOut(0.25f);
                        }
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 12:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaStandList[m_randomSortIndexList[3]].isAttack = true;
                        if (m_bossBulletDulaStandList[m_randomSortIndexList[3]].m_type == WeaponType.Light) {
                            FlashFadeOut(0.25f);
                        }
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 13:
                    // After 3 seconds all four bullets are hidden; their own Reset is not called
                    // here.
                    if (m_behaviourTimer < 3f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaStandList[0].gameObject.SetActive(false);
                        m_bossBulletDulaStandList[1].gameObject.SetActive(false);
                        m_bossBulletDulaStandList[2].gameObject.SetActive(false);
                        m_bossBulletDulaStandList[3].gameObject.SetActive(false);
                    }
                    break;
                case 14:
                    // Refills both the position and shot type pools so the next Shot can draw four
                    // of each, then ends the behaviour.
                    ResetRandomShotPositionList();
                    ResetRandomShotIndexList();
                    m_isInAwait = true;
                    m_isInBehaviour = false;
                    break;
                default:
                    // Any step past 14 also ends the behaviour.
                    m_isInAwait = true;
                    m_isInBehaviour = false;
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>Skill行動.</summary>
    protected override void BehaviourSkill() {
        // 行動開始.
        if (m_isInBehaviour) {
            // Skill sequence: the same shuffle and reveal pattern as Shot, but it uses the ground
            // bullet pool and the Acid, Flame, Earth and Soundwave types, has no screen flash, and
            // launches at the end of the first wait.
            switch (m_behaviourStateIndex) {
                case 0:
                    m_animator.SetTrigger(m_animatorParameterID_PrepareSkill);
                    // 準備アニメーションを再生.
                    m_randomShotPosList.Clear();
                    // Position pool refill for the draws in step 1.
                    for (int i = 0; i < 4; ++i) {
                        m_randomShotPosList.Add(i);
                    }
                    m_behaviourStateIndex ++;
                    break;
                case 1:
                    // After 1 second the Skill bool is raised and all four ground bullets launch
                    // at speed 200.
                    if (m_behaviourTimer < 1f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_animator.SetBool(m_animatorParameterID_Skill, true);
                        // 発射する弾の場所を設定.
                        for (int i = 0; i < m_bossBulletDulaGroundList.Length; ++i) {
                            // Same direction and speed rule as the Shot launch; the targets come
                            // from m_shotBulletPosList.
                            Vector2 dir = (new Vector2(m_shotBulletPosList[i].position.x, m_shotBulletPosList[i].position.y) - shotPosition).normalized;
                            m_bossBulletDulaGroundList[i].gameObject.SetActive(false);
                            m_bossBulletDulaGroundList[i].gameObject.SetActive(true);
                            m_bossBulletDulaGroundList[i].transform.position = shotPosition;
                            m_bossBulletDulaGroundList[i].SetBullet(dir.x * 200f, dir.y * 200f);
                        }
                        // 弾の属性を変更.
                        for (int i = 0; i < 4; ++i) {
                            // Pairs a random remaining element from the skill type pool with the
                            // position entry at the same index and removes both; both pools must
                            // hold four entries when this runs.
                            m_randomIndex = UnityEngine.Random.Range(0, m_randomSkillTypeList.Count);
                            m_randomSortWeaponTypeIndex[i] = m_randomSkillTypeList[m_randomIndex];
                            m_randomSortIndexList[i] = m_randomShotPosList[m_randomIndex];
                            m_randomSkillTypeList.RemoveAt(m_randomIndex);
                            m_randomShotPosList.RemoveAt(m_randomIndex);
                        }
                        // Both pools are refilled right after the draw, ready for the next use.
                        ResetRandomShotPositionList();
                        ResetRandomSkillIndexList();
                    }
                    break;
                case 2:
                    // After 0.5 seconds the ground bullets are halted.
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaGroundList[0].SetBullet(0f, 0f);
                        m_bossBulletDulaGroundList[1].SetBullet(0f, 0f);
                        m_bossBulletDulaGroundList[2].SetBullet(0f, 0f);
                        m_bossBulletDulaGroundList[3].SetBullet(0f, 0f);
                    }
                    break;
                case 3:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        // One type is revealed every 0.5 seconds in the shuffled slot order, each
                        // with a sound.
                        m_bossBulletDulaGroundList[m_randomSortIndexList[0]].SetBulletType(m_randomSortWeaponTypeIndex[0]);
                        AudioManager.instance.PlaySound(SoundType.BOSS_DulaShotForceBullet);
                    }
                    break;
                case 4:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaGroundList[m_randomSortIndexList[1]].SetBulletType(m_randomSortWeaponTypeIndex[1]);
                        AudioManager.instance.PlaySound(SoundType.BOSS_DulaShotForceBullet);
                    }
                    break;
                case 5:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaGroundList[m_randomSortIndexList[2]].SetBulletType(m_randomSortWeaponTypeIndex[2]);
                        AudioManager.instance.PlaySound(SoundType.BOSS_DulaShotForceBullet);
                    }
                    break;
                case 6:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaGroundList[m_randomSortIndexList[3]].SetBulletType(m_randomSortWeaponTypeIndex[3]);
                        AudioManager.instance.PlaySound(SoundType.BOSS_DulaShotForceBullet);
                    }
                    break;
                case 7:
                    // A 0.5-second pause before the releases.
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 8:
                    // Releases each bullet in the shuffled order, one every m_shotRate seconds;
                    // this pool holds no Light type, so there is no flash check.
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaGroundList[m_randomSortIndexList[0]].isAttack = true;
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 9:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaGroundList[m_randomSortIndexList[1]].isAttack = true;
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 10:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaGroundList[m_randomSortIndexList[2]].isAttack = true;
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 11:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaGroundList[m_randomSortIndexList[3]].isAttack = true;
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 12:
                    // After 3 seconds the Skill animation bool is cleared.
                    if (m_behaviourTimer < 3f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_animator.SetBool(m_animatorParameterID_Skill, false);
                    }
                    break;
                case 13:
                    // Refills the pools and ends the behaviour for the hand-off.
                    ResetRandomShotPositionList();
                    ResetRandomSkillIndexList();
                    m_isInAwait = true;
                    m_isInBehaviour = false;
                    break;
                case 14:
                    break;
                default:
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// Fixed-order variant of the shot sequence: slots 0 to 3 get Ice, Storm, Thunder and Light at
    /// launch and are released in slot order, with no shuffle, no separate reveal steps and no
    /// flash. Its waits total 1 + 1 + 0.5 + 4 × m_shotRate + 2, which is 8.5 seconds at a rate of
    /// 1.
    /// </summary>
    private void BackBehaviourShot() {
        // 行動開始.
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0:
                    m_animator.SetTrigger(m_animatorParameterID_PrepareShot);
                    // 準備アニメーションを再生.
                    m_behaviourStateIndex ++;
                    break;
                case 1:
                    if (m_behaviourTimer < 1f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_animator.SetBool(m_animatorParameterID_Shot, true);
                    }
                    break;
                case 2:
                    // The launch runs for one frame: each bullet is activated at the shot point
                    // and sent toward its slot's marker at speed 200, then the four types are set
                    // together.
                    m_behaviourStateIndex ++;
                    // 発射する弾の場所を設定.
                    for (int i = 0; i < m_bossBulletDulaStandList.Length; ++i) {
                        m_bossBulletDulaStandList[i].gameObject.SetActive(true);
                        m_bossBulletDulaStandList[i].transform.position = shotPosition;

                        Vector2 dir = (new Vector2(m_shotBulletPosList[i].position.x, m_shotBulletPosList[i].position.y) - shotPosition).normalized;
                        m_bossBulletDulaStandList[i].SetBullet(dir.x * 200f, dir.y * 200f);
                    }
                    // 弾の属性を変更.
                    m_bossBulletDulaStandList[0].SetBulletType(WeaponType.Ice);
                    m_bossBulletDulaStandList[1].SetBulletType(WeaponType.Storm);
                    m_bossBulletDulaStandList[2].SetBulletType(WeaponType.Thunder);
                    m_bossBulletDulaStandList[3].SetBulletType(WeaponType.Light);
                    break;
                case 3:
                    // Waits 1 second before clearing the Shot bool; no step in this variant calls
                    // SetBullet(0, 0).
                    if (m_behaviourTimer < 1f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_animator.SetBool(m_animatorParameterID_Shot, false);
                    }
                    break;
                case 4:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 5:
                    // Releases slots 0 to 3 in order, one every m_shotRate seconds.
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaStandList[0].isAttack = true;
                    }
                    break;
                case 6:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaStandList[1].isAttack = true;
                    }
                    break;
                case 7:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaStandList[2].isAttack = true;
                    }
                    break;
                case 8:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaStandList[3].isAttack = true;
                    }
                    break;
                case 9:
                    // After 2 seconds the four bullets are hidden.
                    if (m_behaviourTimer < 2f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaStandList[0].gameObject.SetActive(false);
                        m_bossBulletDulaStandList[1].gameObject.SetActive(false);
                        m_bossBulletDulaStandList[2].gameObject.SetActive(false);
                        m_bossBulletDulaStandList[3].gameObject.SetActive(false);
                    }
                    break;
                case 10:
                    // Ends the behaviour for the hand-off.
                    m_isInAwait = true;
                    m_isInBehaviour = false;
                    break;
                default:
                    m_isInAwait = true;
                    m_isInBehaviour = false;
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }
    /// <summary>
    /// Skill variant whose reveal steps set types on slots 0 to 3 in fixed order, while its
    /// releases follow m_randomSortIndexList. Its waits total 1 + 1 + 4 × 0.5 + 1 + 4 × m_shotRate
    /// + 3, which is 12 seconds at a rate of 1.
    /// </summary>
    private void BackupBehaviourSkill() {
        // 行動開始.
        if (m_isInBehaviour) {
            switch (m_behaviourStateIndex) {
                case 0:
                    m_animator.SetTrigger(m_animatorParameterID_PrepareSkill);
                    // 準備アニメーションを再生.
                    m_behaviourStateIndex ++;
                    break;
                case 1:
                    if (m_behaviourTimer < 1f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_animator.SetBool(m_animatorParameterID_Skill, true);
                        // 発射する弾の場所を設定.
                        for (int i = 0; i < m_bossBulletDulaGroundList.Length; ++i) {
                            m_randomIndex = UnityEngine.Random.Range(0, m_randomShotPosList.Count);
                            m_randomShotPosList.RemoveAt(m_randomIndex);
                            Vector2 dir = (new Vector2(m_skillBulletPosList[m_nextIndex].position.x, m_skillBulletPosList[m_nextIndex].position.y) - shotPosition).normalized;
                            m_bossBulletDulaGroundList[m_nextIndex].gameObject.SetActive(false);
                            m_bossBulletDulaGroundList[m_nextIndex].gameObject.SetActive(true);
                            m_bossBulletDulaGroundList[m_nextIndex].transform.position = shotPosition;
                            m_bossBulletDulaGroundList[m_nextIndex].SetBullet(dir.x * 200f, dir.y * 200f);
                        }
                        // 弾の属性を変更.
                        for (int i = 0; i < 4; ++i) {
                            m_randomIndex = UnityEngine.Random.Range(0, m_randomSkillTypeList.Count);
                            m_nextIndex = m_randomShotPosList[m_randomIndex];
                            m_randomSortIndexList[i] = m_nextIndex;
                            m_randomSortWeaponTypeIndex[i] = m_randomSkillTypeList[m_nextIndex];
                            m_randomSkillTypeList.RemoveAt(m_randomIndex);
                        }
                        ResetRandomShotPositionList();
                        ResetRandomSkillIndexList();
                    }
                    break;
                case 2:
                    // Holds 1 second between the launch and the first type reveal.
                    if (m_behaviourTimer < 1f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 3:
                    // Reveals go by slot number, 0.5 seconds apart, with no sound.
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaGroundList[0].SetBulletType(m_randomSortWeaponTypeIndex[0]);
                    }
                    break;
                case 4:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaGroundList[1].SetBulletType(m_randomSortWeaponTypeIndex[1]);
                    }
                    break;
                case 5:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaGroundList[2].SetBulletType(m_randomSortWeaponTypeIndex[2]);
                    }
                    break;
                case 6:
                    if (m_behaviourTimer < 0.5f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_bossBulletDulaGroundList[3].SetBulletType(m_randomSortWeaponTypeIndex[3]);
                    }
                    break;
                case 7:
                    if (m_behaviourTimer < 1f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 8:
                    // Releases follow the order stored in m_randomSortIndexList, one every
                    // m_shotRate seconds.
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaGroundList[m_randomSortIndexList[0]].isAttack = true;
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 9:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaGroundList[m_randomSortIndexList[1]].isAttack = true;
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 10:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaGroundList[m_randomSortIndexList[2]].isAttack = true;
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 11:
                    if (m_behaviourTimer < m_shotRate)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_bossBulletDulaGroundList[m_randomSortIndexList[3]].isAttack = true;
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                    }
                    break;
                case 12:
                    // After 3 seconds the Skill bool is cleared.
                    if (m_behaviourTimer < 3f)
                        m_behaviourTimer += GameDataCenter.deltaTime;
                    else {
                        m_behaviourTimer = 0f;
                        m_behaviourStateIndex ++;
                        m_animator.SetBool(m_animatorParameterID_Skill, false);
                    }
                    break;
                case 13:
                    // Refills the pools and ends the behaviour.
                    ResetRandomShotPositionList();
                    ResetRandomSkillIndexList();
                    m_isInAwait = true;
                    m_isInBehaviour = false;
                    break;
                case 14:
                    break;
                default:
                    break;
            }
        } else {
            AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
        }
    }

    /// <summary>
    /// 攻撃を受けたときに行う処理.
    /// </summary>
    public override void ApplyDamage(int damage, WeaponType weapon) {
        // Hits after death are ignored entirely, including the achievement check.
        if (!isDead) {
            // Damage clamp: the Stand weapon deals 1 or 2 (5 becomes 2, 0 becomes 1), and every
            // other weapon deals exactly 1 whatever the input.
            if (weapon == WeaponType.Stand)
                damage = Mathf.Clamp(damage, 1, 2);
            else
                damage = 1;
            // While the hit buffer is up, damage, effects and weapon flags are skipped; the
            // achievement check below still runs.
            if (!isBuffer) {
                life -= damage;
                ShowDamageNumberEffect(damage);
                // Life is floored at 0 on the killing blow; a non-lethal hit starts the buffer
                // with its timer at 0 and launches the blinking coroutine.
                if (life <= 0) {
                    life = 0;
                    isDead = true;
                } else {
                    isBuffer = true;
                    isDead = false;
                    m_bufferTimer = 0f;
                    StartCoroutine(HitEffectCoroutine());
                }

                // Sets a per-weapon hit flag, and Soundwave also clears
                // m_wasNotDamagedByWeaknessForce; any type not listed, Stand included, sets the
                // Stand flag. Every branch plays the same hit sound and calls Destroy on the
                // killing blow.
                switch (weapon) {
                    case WeaponType.Ice:
                        m_isDamagedByIceForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                            Destroy();
                        break;
                    case WeaponType.Acid:
                        m_isDamagedByAcidForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                            Destroy();
                        break;
                    case WeaponType.Flame:
                        m_isDamagedByFlameForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                            Destroy();
                        break;
                    case WeaponType.Storm:
                        m_isDamagedByStormForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                            Destroy();
                        break;
                    case WeaponType.Thunder:
                        m_isDamagedByThunderForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                            Destroy();
                        break;
                    case WeaponType.Earth:
                        m_isDamagedByEarthForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                            Destroy();
                        break;
                    case WeaponType.Soundwave:
                        m_isDamagedBySoundwaveForce = true;
                        m_wasNotDamagedByWeaknessForce = false;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                            Destroy();
                        break;
                    case WeaponType.Light:
                        m_isDamagedByLightForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                            Destroy();
                        break;
                    default:
                        m_isDamagedByStandForce = true;
                        AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        if (isDead)
                            Destroy();
                        break;
                }
            }

            // Runs on every call made while alive, buffered hits included.
            CheckAchievement_AttackBossWithUseAllForce();
        }
    }

    /// <summary>オブジェクトを削除する.</summary>
    protected override void Destroy() {
        // Clearing isEnable stops Update from running any further behaviour steps.
        isEnable = false;
        isDead = true;
        // The Die trigger is looked up by its string name, unlike the cached parameter hashes.
        m_animator.SetTrigger("Die");
        // Pooled bullets are hidden before the death sequence starts.
        ResetAllBullet();
    	// The coroutine plays the drawn-out death effects while the sprite animator stops at once.
    	StartCoroutine(DieEffectCoroutine());
        m_spriteAnimator.Stop();
    }

    /// <summary>リセット.</summary>
    public override void Reset() {
        // Base reset first, then the screen flash and the color overlay are cleared on every
        // renderer.
        base.Reset();
        ResetFlashScreen();
        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0f);
        SetRendererPropertyBlock();
        // Rebind returns the animator to its default state; the animated parts stay hidden until
        // Spawn.
        m_animator.Rebind();
        m_animatorParts.SetActive(false);
        // Each pooled bullet is reset; the pool arrays must already exist, so Initialize has to
        // run before Reset.
        for (int i = 0; i < m_bossBulletDulaThornList.Length; ++i) {
            m_bossBulletDulaThornList[i].Reset();
        }
        for (int i = 0; i < m_bossBulletDulaStandList.Length; ++i) {
            m_bossBulletDulaStandList[i].Reset();
        }
        for (int i = 0; i < m_bossBulletDulaGroundList.Length; ++i) {
            m_bossBulletDulaGroundList[i].Reset();
        }
        // All three draw pools are refilled so the first behaviours after a reset can draw four of
        // each.
        ResetRandomShotPositionList();
        ResetRandomShotIndexList();
        ResetRandomSkillIndexList();
    }
    /// <summary>出現.</summary>
    public override void Spawn() {
        // Shows the animated parts, starts with the idle behaviour, and fires the preset trigger
        // on a freshly rebound animator.
        m_animatorParts.SetActive(true);
        CurrentBehaviour = BehaviourNone;
        m_animator.Rebind();
        m_animator.SetTrigger(m_animatorParameterID_Preset);
        // Moves to the spawn point, puts the object on the enemy layer and shows the sprite;
        // isDead is cleared last.
        transform.position = m_spawnPos;
        gameObject.layer = Layer.Enemy;
        m_spriteRenderer.enabled = true;
        isDead = false;
    }

    /// <summary>初期化.</summary>
    public override void Initialize() {
        // Base setup first, then the overlay is cleared on all renderers.
        base.Initialize();

        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0f);
        SetRendererPropertyBlock();

        // Forces a positive x scale and records it, so the boss starts facing right whatever sign
        // the scene scale had; a scale of (-2, 2) becomes (2, 2).
        m_theScale = transform.localScale = new Vector2(Mathf.Abs(transform.localScale.x), transform.localScale.y);
        m_isInitialFaceRight = true;

        // Three fixed pools of four each, matching the four marker arrays and the 0-to-3 index
        // pools that the behaviours draw from.
        m_bossBulletDulaThornList = new BossBulletDulaThorn[4];
        m_bossBulletDulaStandList = new BossBulletDulaStand[4];
        m_bossBulletDulaGroundList = new BossBulletDulaGround[4];

        // 棘の弾を読み込む.
        string folderPath = "Prefabs/EnemyBullet/BossBulletDulaThorn";
        for (int i = 0; i < m_bossBulletDulaThornList.Length; ++i) {
            // Each thorn has its own prefab, named by appending the index to the path, so four
            // different prefabs are loaded.
            GameObject origin = Resources.Load(folderPath + i) as GameObject;
            GameObject obj = Instantiate(origin) as GameObject;
            m_bossBulletDulaThornList[i] = obj.GetComponent<BossBulletDulaThorn>();
            // 棘の弾をエネミー共通の親にする.
            m_bossBulletDulaThornList[i].transform.parent = transform.parent;
            // 座標を初期化.
            m_bossBulletDulaThornList[i].transform.position = Vector2.zero;
            // Each thorn is parented beside the boss, parked at the origin and hidden until a
            // behaviour activates it.
            m_bossBulletDulaThornList[i].gameObject.SetActive(false);
        }

        // 氷・雷・嵐・光の弾を読み込む.
        folderPath = "Prefabs/EnemyBullet/BossBulletDulaStand";
        // One shared prefab is loaded once and cloned four times.
        GameObject origin2 = Resources.Load(folderPath) as GameObject;
        for (int i = 0; i < m_bossBulletDulaStandList.Length; ++i) {
            GameObject obj = Instantiate(origin2) as GameObject;
            m_bossBulletDulaStandList[i] = obj.GetComponent<BossBulletDulaStand>();
            // 氷・雷・嵐・光の弾をエネミー共通の親にする.
            m_bossBulletDulaStandList[i].transform.parent = transform.parent;
            // 座標を初期化.
            m_bossBulletDulaStandList[i].transform.position = Vector2.zero;
            m_bossBulletDulaStandList[i].gameObject.SetActive(false);
        }

        // 火・土・毒・音波の弾を読み込む.
        folderPath = "Prefabs/EnemyBullet/BossBulletDulaGround";
        // Same single-prefab cloning for the ground bullets; origin2 is reused for the second
        // load.
        origin2 = Resources.Load(folderPath) as GameObject;
        for (int i = 0; i < m_bossBulletDulaGroundList.Length; ++i) {
            GameObject obj = Instantiate(origin2) as GameObject;
            m_bossBulletDulaGroundList[i] = obj.GetComponent<BossBulletDulaGround>();
            // 火・土・毒・音波の弾をエネミー共通の親にする.
            m_bossBulletDulaGroundList[i].transform.parent = transform.parent;
            // 座標を初期化.
            m_bossBulletDulaGroundList[i].transform.position = Vector2.zero;
            m_bossBulletDulaGroundList[i].gameObject.SetActive(false);
        }

        // Fills the position, shot type and skill type pools before the first behaviour runs.
        ResetRandomShotPositionList();
        ResetRandomShotIndexList();
        ResetRandomSkillIndexList();
    }

    /// <summary>座標のインデックスをリセット.</summary>
    private void ResetRandomShotPositionList() {
        // Clearing first means a refill never grows the pool beyond four entries.
        m_randomShotPosList.Clear();
        for (int i = 0; i < 4; ++i) {
            m_randomShotPosList.Add(i);
        }
    }
    /// <summary>属性のインデックスをリセット.</summary>
    private void ResetRandomShotIndexList() {
        // The shot pool holds the four Stand-bullet elements; the draw empties it, so it must be
        // refilled before each Shot.
        m_randomShotTypeList.Clear();
        m_randomShotTypeList.Add(WeaponType.Ice);
        m_randomShotTypeList.Add(WeaponType.Storm);
        m_randomShotTypeList.Add(WeaponType.Thunder);
        m_randomShotTypeList.Add(WeaponType.Light);
    }
    /// <summary>召喚のインデックスをリセット.</summary>
    private void ResetRandomSkillIndexList() {
        // The skill pool holds the four ground-bullet elements and is cleared before each refill
        // in the same way.
        m_randomSkillTypeList.Clear();
        m_randomSkillTypeList.Add(WeaponType.Acid);
        m_randomSkillTypeList.Add(WeaponType.Flame);
        m_randomSkillTypeList.Add(WeaponType.Earth);
        m_randomSkillTypeList.Add(WeaponType.Soundwave);
    }

    /// <summary>全ての弾をリセットする.</summary>
    private void ResetAllBullet() {
        // Parks every pooled bullet at the origin and hides it; unlike Reset, this does not call
        // the bullets' own Reset.
        for (int i = 0; i < m_bossBulletDulaThornList.Length; ++i) {
            m_bossBulletDulaThornList[i].transform.position = Vector2.zero;
            m_bossBulletDulaThornList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_bossBulletDulaStandList.Length; ++i) {
            m_bossBulletDulaStandList[i].transform.position = Vector2.zero;
            m_bossBulletDulaStandList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_bossBulletDulaGroundList.Length; ++i) {
            m_bossBulletDulaGroundList[i].transform.position = Vector2.zero;
            m_bossBulletDulaGroundList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// プロパティブロックを設定.
    /// </summary>
    private void SetRendererPropertyBlock() {
        // One shared property block is pushed to the main renderer and to each extra renderer, so
        // the color overlay changes on all parts together; with an empty m_renderList only the
        // main renderer updates.
        m_renderer.SetPropertyBlock(m_materialPropertyBlock);
        for (int i = 0; i < m_renderList.Length; ++i) {
            m_renderList[i].SetPropertyBlock(m_materialPropertyBlock);
        }
    }

    /// <summary>AnimationEvent</summary>
    private void _PlayShotThornSound() {
        // Plays the thorn firing sound; nothing in this class calls it directly.
        AudioManager.instance.PlaySound(SoundType.BOSS_DulaShotThornBullet);
    }

    /// <summary>
    /// 被弾時の色へ遷移させる.
    /// </summary>
    protected override IEnumerator HitEffectCoroutine() {
        // The overlay turns on for 0.02 seconds, then blinks off and on every 0.05 seconds (a
        // 0.1-second cycle) for as long as isBuffer stays true.
        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 1f);
        SetRendererPropertyBlock();
        yield return new WaitForSeconds(0.02f);
        while (isBuffer) {
            m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0f);
            SetRendererPropertyBlock();
            yield return new WaitForSeconds(0.05f);
            m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 1f);
            SetRendererPropertyBlock();
            yield return new WaitForSeconds(0.05f);
        }
        // Ends with the overlay off, so the boss is not left tinted if the buffer ends mid-blink.
        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0f);
        SetRendererPropertyBlock();
    }

    /// <summary>
    /// 死亡演出.
    /// </summary>
    protected override IEnumerator DieEffectCoroutine() {
        // The achievement check and the first flash fire at once.
        CheckAchievement_HasDefeated();
        AudioManager.instance.PlaySound(SoundType.FX_FlashScreen);
        FadeController.instance.FlashScreen();
        // Flashes come at shrinking intervals of 1.5, 1, 0.5 and 0.3 seconds, 3.3 seconds in all,
        // before the final fade.
        yield return new WaitForSeconds(1.5f);
        AudioManager.instance.PlaySound(SoundType.FX_FlashScreen);
        FadeController.instance.FlashScreen();
        yield return new WaitForSeconds(1f);
        AudioManager.instance.PlaySound(SoundType.FX_FlashScreen);
        FadeController.instance.FlashScreen();
        yield return new WaitForSeconds(0.5f);
        AudioManager.instance.PlaySound(SoundType.FX_FlashScreen);
        FadeController.instance.FlashScreen();
        yield return new WaitForSeconds(0.3f);
        // Final beat: fade out, death sound, a full-strength one-shot vibration, dust particles,
        // and the animated parts hidden.
        FadeController.instance.FlashFadeOut();
        AudioManager.instance.PlaySound(SoundType.CANO_Die);
        VibrationController.instance.SetVibrationOneShot(1f, 1f);
        m_particleDieDust.Play();
        m_animatorParts.SetActive(false);
    }

    /// <summary>
    /// 画面のリセット.
    /// </summary>
    private void ResetFlashScreen() {
        // Only the alpha changes; the RGB part of m_screenColor stays as it was initialised.
        m_screenColor.a = 0f;
        m_screenFlashSpriteRenderer.color = m_screenColor;
    }

    /// <summary>
    /// 画面にフラッシュさせて徐々に消す.
    /// </summary>
    private void FlashFadeOut(float second) {
        // Each call starts its own coroutine without waiting; overlapping fades all write the same
        // m_screenColor.
        StartCoroutine(FlashFadeOutCoroutine(second));
    }

    /// <summary>
    /// 画面にフラッシュさせて徐々に消す.
    /// </summary>
    private IEnumerator FlashFadeOutCoroutine(float second) {
        // A negative duration is made positive, so the hold is always a real wait.
        second = Mathf.Abs(second);
        // A fade rate of about 3.33 alpha per second takes full opacity to zero in roughly 0.3
        // seconds; at 60 fps each frame removes about 0.056.
        m_fadeSpeed = 3.3333333f;

        // The flash starts at full opacity and holds for the given number of seconds.
        m_screenColor.a = 1f;
        m_screenFlashSpriteRenderer.color = m_screenColor;
        yield return new WaitForSeconds(second);
        while (m_screenColor.a > 0f) {
            // Uses Time.deltaTime, not the GameDataCenter.deltaTime that the behaviour timers use.
            m_screenColor.a -= m_fadeSpeed * Time.deltaTime;
            m_screenFlashSpriteRenderer.color = m_screenColor;
            yield return null;
        }
        // Alpha usually overshoots below zero on the last frame, so it is set to exactly zero
        // here.
        m_screenColor.a = 0f;
        m_screenFlashSpriteRenderer.color = m_screenColor;
    }
}

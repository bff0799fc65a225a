/*
 * A falling sand projectile that reacts on entering a Quicksand trigger. It plays a sound, a
 * splash effect and a camera shake, drops itself 24 units below its entry point, stops, becomes
 * immune to damage and releases a staggered row of splash objects. The five splash objects are
 * instantiated once in Initialize from a Resources prefab and reused on every hit. A coroutine
 * activates them in three waves spreading outward from the centre. OnEnable clears the quicksand
 * flag, so a reused instance can take damage again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Boss力竭子-天降沙子
/// </summary>
public class BossBulletRikulauSand : EnemyBullet {

    #region Additional Object

    [Header("Additional Object")]
    [SerializeField]
    private GameObject[] m_bossbulletSandsplashList;

    #endregion
    
    #region Attribute

    /// <summary>
    /// 生成沙子的速度
    /// </summary>
    [SerializeField]
    [Header("Additional Attribute")]
    private float m_spawnSandsplashRate = 0.1f;

    #endregion

    #region Scrap

    /// <summary>
    /// Fixed when the quicksand is hit and read later by the coroutine, so it must be set before
    /// StartCoroutine.
    /// </summary>
    private Vector2 m_spawnSandsplashPos;
    private bool m_isHitQuicksand;

    #endregion

    protected override void OnEnable() {
        base.OnEnable();
        m_isHitQuicksand = false;
    }

    protected override void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Quicksand")) {
            // Example: a bullet at (100,50) gives a splash point of (100,42), and the bullet
            // itself is then moved to (100,26).
            m_spawnSandsplashPos = new Vector2(this.transform.position.x, this.transform.position.y - 8.0f);

            //播放被流沙吞没时的音效
            AudioManager.instance.PlaySound(69);

            EffectManager.instance.PlayEffect(EffectType.SandSplash, m_spawnSandsplashPos);
            CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 2.0f, true, 30.0f, 0.2f);
            this.transform.position = new Vector2(m_spawnSandsplashPos.x, m_spawnSandsplashPos.y - 16.0f);
            // Zeroing velocity keeps the sunken bullet from continuing to fall.
            m_rigidbody2D.velocity = Vector2.zero;
            m_isHitQuicksand = true;

            // Each Quicksand entry starts a new coroutine that moves the same five objects again.
            StartCoroutine(SpawnSandsplashBulletCoroutine());
        }
    }

    /// <summary>
    /// The empty override keeps base stay handling from running.
    /// </summary>
    protected override void OnTriggerStay2D(Collider2D other) {
    }

    #region SpecialCode
    
    protected override void Initialize() {
        base.Initialize();

        //造出5个沙浪
        m_bossbulletSandsplashList = new GameObject[5];
        GameObject sandplashPrefab = Resources.Load("Prefabs/EnemyBullet/BossBulletRikulauSandsplash") as GameObject;
        // PlayDataCenter.instance.boss must exist when Initialize runs; the splashes are parented
        // to the boss's parent rather than the boss, so they do not follow the boss's movement.
        Transform parent = PlayDataCenter.instance.boss.transform;
        for (int i = 0; i < m_bossbulletSandsplashList.Length; i++) {
            GameObject temp = Instantiate(sandplashPrefab) as GameObject;
            m_bossbulletSandsplashList[i] = temp;
            temp.transform.parent = parent.parent;
            // Splashes wait inactive at the origin until the coroutine places them.
            temp.transform.position = Vector2.zero;
            temp.SetActive(false);
        }
    }

    public override void ApplyDamage(int damage, WeaponType weaponType) {
        //若此时已被流沙吞没 则不可再受到伤害
        if (m_isHitQuicksand) {
            return;
        }
        base.ApplyDamage(damage, weaponType);
    }

    #endregion

    #region Move

    private IEnumerator SpawnSandsplashBulletCoroutine() {
        // Order is centre first, then ±16, then ±32. With a splash x of 100 the waves land at 100,
        // then 116 and 84, then 132 and 68, all at the splash y.
        m_bossbulletSandsplashList[0].SetActive(true);
        m_bossbulletSandsplashList[0].transform.position = new Vector2(m_spawnSandsplashPos.x, m_spawnSandsplashPos.y);
        yield return new WaitForSeconds(m_spawnSandsplashRate);
        m_bossbulletSandsplashList[1].SetActive(true);
        m_bossbulletSandsplashList[1].transform.position = new Vector2(m_spawnSandsplashPos.x + 16, m_spawnSandsplashPos.y);
        m_bossbulletSandsplashList[2].SetActive(true);
        m_bossbulletSandsplashList[2].transform.position = new Vector2(m_spawnSandsplashPos.x - 16, m_spawnSandsplashPos.y);
        yield return new WaitForSeconds(m_spawnSandsplashRate);
        m_bossbulletSandsplashList[3].SetActive(true);
        m_bossbulletSandsplashList[3].transform.position = new Vector2(m_spawnSandsplashPos.x + 32, m_spawnSandsplashPos.y);
        m_bossbulletSandsplashList[4].SetActive(true);
        m_bossbulletSandsplashList[4].transform.position = new Vector2(m_spawnSandsplashPos.x - 32, m_spawnSandsplashPos.y);
    }

    #endregion
}

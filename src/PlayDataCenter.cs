/*
 * Acts as a scene-wide hub that other objects reach through the static instance, which Awake sets.
 * Awake also collects the scene's enemies and mechanisms and builds hidden pools of three kinds of
 * recover item. Enemies, enemy bullets, blocks and treasures are reached by instance ID through
 * dictionaries, and the damage and treasure calls forward to the matching object. The two
 * Add...ToDictionary methods fill the enemy and enemy-bullet dictionaries. SpawnItem and GetItem
 * hand out pooled items in turn and share one index per item type. ClearAll empties the enemy,
 * mechanism and item collections but leaves the bullet, block and treasure collections as they
 * are.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレイデータセンター
/// </summary>
public class PlayDataCenter : MonoBehaviour
{
    #region
    /// <summary>
    /// 一度も敵を攻撃していない
    /// </summary>
    [Header("Achievement Attribute")]
    public bool hasNotAttackEnemy;
    /// <summary>
    /// 敵のドロップしたアイテムを一度も拾っていない
    /// </summary>
    public bool hasNotTakeItemFromEnemyDrop;

    /// <summary> プレーヤー参照 </summary>
    [Header("Main Reference Object")]
    public PlayerMainController player;
    /// <summary> 犬参照 </summary>
    public DogController dog;
    /// <summary> カラス参照 </summary>
    public EmaController ema;
    /// <summary> ボス参照 </summary>
    public Boss boss;
    /// <summary> カメラ参照 </summary>
    public CameraController camera;

    /// <summary> シーン上のEmyの参照リスト </summary>
    [Header("Reference Object List")]
    public List<Enemy> enemyList = new List<Enemy>();
    /// <summary> シーン上のMechanismの参照リスト </summary>
    public List<Mechanism> mechanismList = new List<Mechanism>();
    /// <summary> シーン上のItemの参照リスト </summary>
    public List<Item> itemList = new List<Item>();
    /// <summary> シーン上のEnemyBulletの参照リスト </summary>
    public List<EnemyBullet> enemybulletList = new List<EnemyBullet>();

    /// <summary> 敵リストのInstanceIDによる参照辞書 </summary>
    public Dictionary<int, Enemy> enemyDictionary = new Dictionary<int, Enemy>();
    /// <summary> 敵弾丸リストのInstanceIDによる参照辞書 </summary>
    public Dictionary<int, EnemyBullet> enemybulletDictionary = new Dictionary<int, EnemyBullet>();
    /// <summary> ブロックリストのInstanceIDによる参照辞書 </summary>
    public Dictionary<int, BarrierBlock> blockDictionary = new Dictionary<int, BarrierBlock>();
    /// <summary> 宝箱リストのInstanceIDによる参照辞書 </summary>
    public Dictionary<int, TreasureTrigger> treasureDictionary = new Dictionary<int, TreasureTrigger>();

    /// <summary>
    /// Sets how many of this item Initialize instantiates, and is also the wrap point for the
    /// round-robin index in SpawnItem and GetItem; with 0 the pool stays empty, so SpawnItem does
    /// nothing and GetItem returns null for this type.
    /// </summary>
    [SerializeField]
    /// <summary> 生成した回復小アイテムの数 </summary>
    [Header("Instantiate Item Amount")]
    private int m_itemRecoverLittleAmount = 5;
    /// <summary>
    /// Default 2, so the pool holds two objects and the index alternates 0, 1, 0, 1.
    /// </summary>
    [SerializeField]
    /// <summary> 生成した回復大アイテムの数 </summary>
    private int m_itemRecoverMoreAmount = 2;
    /// <summary>
    /// Default 2, used the same way as the other two amounts.
    /// </summary>
    [SerializeField]
    /// <summary> 生成した回復全アイテムの数 </summary>
    private int m_itemRecoverFullAmount = 2;

    /// <summary> 回復小アイテムのオブジェクトプール番号 </summary>
    private int m_itemRecoverLittleIndex;
    /// <summary> 回復大アイテムのオブジェクトプール番号 </summary>
    private int m_itemRecoverMoreIndex;
    /// <summary> 回復全アイテムのオブジェクトプール番号 </summary>
    private int m_itemRecoverFullIndex;

    /// <summary> 回復小アイテムの配列 </summary>
    private List<GameObject> m_recoverLittleList = new List<GameObject>();
    /// <summary> 回復大アイテムの配列 </summary>
    private List<GameObject> m_recoverMoreList = new List<GameObject>();
    /// <summary> 回復全アイテムの配列 </summary>
    private List<GameObject> m_recoverFullList = new List<GameObject>();

    /// <summary> シーンのPlayDataCenter参照 </summary>
    public static PlayDataCenter instance;
    #endregion

    // === メソッド =========================================================================

    #region ===== MonoBehaviour =====

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // Set before Initialize runs; if a second PlayDataCenter runs its Awake, it overwrites
        // this reference.
        instance = this;
        Initialize();
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        
    }
    #endregion

    /// <summary>
    /// データ初期化
    /// </summary>
    private void Initialize()
    {
        // 敵、ギミックの参照リスト追加
        Enemy[] tempEnemyList = FindObjectsOfType<Enemy>();
        // FindObjectsOfType returns only active objects, so an enemy that is inactive at Awake is
        // not listed here unless it is added later through AddEnemyToList.
        foreach (Enemy enemy in tempEnemyList)
        {
            // The boss is skipped so that ResetAllEnemy and SpawnAllEnemy never touch it; it is
            // reached only through the boss field.
            if (enemy is Boss) continue;

            enemyList.Add(enemy);
        }

        // Every active Mechanism is collected with no filter, for ResetAllMechanism and
        // SpawnAllMechanism.
        Mechanism[] tempMechanismList = FindObjectsOfType<Mechanism>();
        foreach (Mechanism mechanism in tempMechanismList)
        {
            mechanismList.Add(mechanism);
        }

        // Pooled items are parented under an object named Items, which is created when the scene
        // has none.
        GameObject items = GameObject.Find("Items");
        if (items == null) items = new GameObject("Items");
        GameObject itemInstance;

        // Indexes start at 0 so the first request for each type uses the first instance created.
        m_itemRecoverLittleIndex = m_itemRecoverMoreIndex = m_itemRecoverFullIndex = 0;
        // 回復アイテム生成
        GameObject littleItem = Resources.Load("Prefabs/Item/ItemRecoverLittle") as GameObject;
        GameObject moreItem = Resources.Load("Prefabs/Item/ItemRecoverMore") as GameObject;
        GameObject fullItem = Resources.Load("Prefabs/Item/ItemRecoverFull") as GameObject;
        // Each loop adds the instance to its type's pool and to the shared itemList, then
        // deactivates it so it stays hidden until SpawnItem or GetItem activates it; with the
        // defaults 5, 2 and 2, itemList ends with 9 entries in that order.
        for (int i = 0; i < m_itemRecoverLittleAmount; i++)
        {
            itemInstance = Instantiate(littleItem) as GameObject;
            m_recoverLittleList.Add(itemInstance);
            // GetComponent returns null when the prefab has no Item component, and that null is
            // still added to itemList.
            itemList.Add(itemInstance.GetComponent(typeof(Item)) as Item);
            itemInstance.transform.parent = items.transform;
            itemInstance.SetActive(false);
        }
        for (int i = 0; i < m_itemRecoverMoreAmount; i++)
        {
            itemInstance = Instantiate(moreItem) as GameObject;
            m_recoverMoreList.Add(itemInstance);
            itemList.Add(itemInstance.GetComponent(typeof(Item)) as Item);
            itemInstance.transform.parent = items.transform;
            itemInstance.SetActive(false);
        }
        for (int i = 0; i < m_itemRecoverFullAmount; i++)
        {
            itemInstance = Instantiate(fullItem) as GameObject;
            m_recoverFullList.Add(itemInstance);
            itemList.Add(itemInstance.GetComponent(typeof(Item)) as Item);
            itemInstance.transform.parent = items.transform;
            itemInstance.SetActive(false);
        }
    }

    /// <summary>
    /// 敵を直接的に登録
    /// </summary>
    /// <param name="instanceID"> 敵のInstanceID </param>
    /// <param name="enemy"> 敵参照 </param>
    public void AddEnemyToDictionary(int instanceID, Enemy enemy)
    {
        // Dictionary.Add throws on a duplicate key, so registering the same instance ID twice
        // fails.
        enemyDictionary.Add(instanceID, enemy);
    }

    /// <summary>
    /// 敵をプール化対象として登録
    /// </summary>
    /// <param name="enemy"> 敵参照 </param>
    public void AddEnemyToList(Enemy enemy)
    {
        // List.Add allows duplicates, so an enemy added twice is Reset and Spawned twice.
        enemyList.Add(enemy);
    }

    /// <summary>
    /// 弾丸を直接的に登録
    /// </summary>
    /// <param name="instanceID"> 弾丸のInstanceID </param>
    /// <param name="enemybullet"> 弾丸参照 </param>
    public void AddEnemyBulletToDictionary(int instanceID, EnemyBullet enemybullet)
    {
        // Throws on a duplicate instance ID, like AddEnemyToDictionary.
        enemybulletDictionary.Add(instanceID, enemybullet);
    }

    /// <summary>
    /// アイテム生成
    /// </summary>
    /// <param name="type"> アイテムの種類 </param>
    /// <param name="pos"> アイテムの生成場所 </param>
    public void SpawnItem(ItemType type, Vector2 pos)
    {
        // Pooled objects are reused in turn whatever their state, so a request past the pool size
        // moves an item that may still be active; an ItemType not listed falls through and does
        // nothing.
        switch (type)
        {
            // 回復小
            case ItemType.LittleRecover:
                if (m_recoverLittleList.Count > 0)
                {
                    m_recoverLittleList[m_itemRecoverLittleIndex].transform.position = pos;
                    m_recoverLittleList[m_itemRecoverLittleIndex].SetActive(true);
                    // For a pool of 5: indexes 0 to 3 step up, index 4 fails the test and wraps to
                    // 0, so the sixth spawn reuses the first object.
                    if (m_itemRecoverLittleIndex < m_itemRecoverLittleAmount - 1) m_itemRecoverLittleIndex++;
                    else m_itemRecoverLittleIndex = 0;

                    // Guards the case where the list is shorter than the configured amount, so the
                    // next call cannot index past the end.
                    if (m_itemRecoverLittleIndex >= m_recoverLittleList.Count) m_itemRecoverLittleIndex = 0;
                }
                break;

            // 回復中
            case ItemType.MoreRecover:
                if (m_recoverMoreList.Count > 0)
                {
                    m_recoverMoreList[m_itemRecoverMoreIndex].transform.position = pos;
                    m_recoverMoreList[m_itemRecoverMoreIndex].SetActive(true);
                    if (m_itemRecoverMoreIndex < m_itemRecoverMoreAmount - 1) m_itemRecoverMoreIndex++;
                    else m_itemRecoverMoreIndex = 0;
                }
                // Unlike the LittleRecover case, this check sits outside the Count test; on an
                // empty list it only sets an index that is already 0 back to 0.
                if (m_itemRecoverMoreIndex >= m_recoverMoreList.Count) m_itemRecoverMoreIndex = 0;
                break;

            // 回復全
            case ItemType.FullRecover:
                if (m_recoverFullList.Count > 0)
                {
                    m_recoverFullList[m_itemRecoverFullIndex].transform.position = pos;
                    m_recoverFullList[m_itemRecoverFullIndex].SetActive(true);
                    if (m_itemRecoverFullIndex < m_itemRecoverFullAmount - 1) m_itemRecoverFullIndex++;
                    else m_itemRecoverFullIndex = 0;
                }
                if (m_itemRecoverFullIndex >= m_recoverFullList.Count) m_itemRecoverFullIndex = 0;
                break;
        }
    }

    /// <summary>
    /// アイテム生成（隠された宝箱用）
    /// </summary>
    /// <param name="type"> アイテム種類 </param>
    /// <returns> インスタンス化されたアイテム </returns>
    public GameObject GetItem(ItemType type)
    {
        // Draws from the same pools and indexes as SpawnItem, so calls to the two methods take
        // turns through one rotation. The object is activated but not moved, so the caller places
        // it; null is returned when the pool is empty or the type is not listed.
        GameObject item = null;
        switch (type)
        {
            // 回復小
            case ItemType.LittleRecover:
                if (m_recoverLittleList.Count > 0)
                {
                    item = m_recoverLittleList[m_itemRecoverLittleIndex];
                    m_recoverLittleList[m_itemRecoverLittleIndex].SetActive(true);
                    if (m_itemRecoverLittleIndex < m_itemRecoverLittleAmount - 1) m_itemRecoverLittleIndex++;
                    else m_itemRecoverLittleIndex = 0;

                    if (m_itemRecoverLittleIndex >= m_recoverLittleList.Count) m_itemRecoverLittleIndex = 0;
                }
                break;

            // 回復中
            case ItemType.MoreRecover:
                if (m_recoverMoreList.Count > 0)
                {
                    item = m_recoverMoreList[m_itemRecoverMoreIndex];
                    m_recoverMoreList[m_itemRecoverMoreIndex].SetActive(true);
                    if (m_itemRecoverMoreIndex < m_itemRecoverMoreAmount - 1) m_itemRecoverMoreIndex++;
                    else m_itemRecoverMoreIndex = 0;
                }
                if (m_itemRecoverMoreIndex >= m_recoverMoreList.Count) m_itemRecoverMoreIndex = 0;
                break;

            // 回復全
            case ItemType.FullRecover:
                if (m_recoverFullList.Count > 0)
                {
                    item = m_recoverFullList[m_itemRecoverFullIndex];
                    m_recoverFullList[m_itemRecoverFullIndex].SetActive(true);
                    if (m_itemRecoverFullIndex < m_itemRecoverFullAmount - 1) m_itemRecoverFullIndex++;
                    else m_itemRecoverFullIndex = 0;
                }
                if (m_itemRecoverFullIndex >= m_recoverFullList.Count) m_itemRecoverFullIndex = 0;
                break;
        }

        return item;
    }

    /// <summary>
    /// 敵を初期化にする
    /// </summary>
    public void ResetAllEnemy()
    {
        // Calls Reset on every entry in enemyList, both those found in Initialize and those added
        // through AddEnemyToList; the boss is not included.
        for (int i = 0; i < enemyList.Count; i++)
            enemyList[i].Reset();
    }
    /// <summary>
    /// すべての敵を生成
    /// </summary>
    public void SpawnAllEnemy()
    {
        // Walks the same enemyList as ResetAllEnemy.
        for (int i = 0; i < enemyList.Count; i++)
            enemyList[i].Spawn();
    }

    /// <summary>
    /// ギミック状態の初期化
    /// </summary>
    public void ResetAllMechanism()
    {
        // Works on mechanismList, which Initialize fills and ClearAll empties.
        for (int i = 0; i < mechanismList.Count; i++)
            mechanismList[i].Reset();
    }
    /// <summary>
    /// ギミック状態の復活
    /// </summary>
    public void SpawnAllMechanism()
    {
        // Calls Spawn on each collected mechanism, in the same order as ResetAllMechanism.
        for (int i = 0; i < mechanismList.Count; i++)
            mechanismList[i].Spawn();
    }

    /// <summary>
    /// 撃ったすべての弾丸を取り消し
    /// </summary>
    public void RevokeAllBullet()
    {
        // Passes the call to the player, so the player reference must be set before this runs.
        player.RevokeAllBullet();
    }
    /// <summary>
    /// 敵弾丸を初期化にする
    /// </summary>
    public void ResetAllEnemyBullet()
    {
        // Walks enemybulletList, which is separate from enemybulletDictionary; this class does not
        // add to that list itself.
        for (int i = 0; i < enemybulletList.Count; i++)
            enemybulletList[i].Reset();
    }
    
    /// <summary>
    /// 敵ダメージ判定
    /// </summary>
    /// <param name="instanceID"> 敵のInstanceID </param>
    /// <param name="damage"> ダメージ値 </param>
    public void ApplyDamageToEnemy(int instanceID, int damage, WeaponType weaponType)
    {
        // The flag is cleared before the lookup, so it stays false even when the lookup below
        // throws for an unknown ID.
        hasNotAttackEnemy = false;
        enemyDictionary[instanceID].ApplyDamage(damage, weaponType);
    }

    /// <summary>
    /// 弾丸ダメージ判定
    /// </summary>
    /// <param name="instanceID"> 弾丸のInstanceID </param>
    /// <param name="damage"> ダメージ値 </param>
    public void ApplyDamageToEnemybullet(int instanceID, int damage, WeaponType weaponType)
    {
        // The indexer throws KeyNotFoundException when no bullet was registered for the ID.
        enemybulletDictionary[instanceID].ApplyDamage(damage, weaponType);
    }

    /// <summary>
    /// ブロックへのダメージ判定
    /// </summary>
    /// <param name="instanceID"> ブロックのInstanceID </param>
    /// <param name="damage"> ダメージ値 </param>
    public void ApplyDamageToBlock(int instanceID, int damage)
    {
        // The class has no method that adds to blockDictionary, so entries must be added to the
        // public field directly before a lookup can succeed.
        blockDictionary[instanceID].ApplyDamage(damage);
    }

    /// <summary>
    /// 宝箱タイプ取得
    /// </summary>
    /// <param name="instanceID"> 宝箱のInstanceID </param>
    /// <returns> 宝箱タイプ </returns>
    public TreasureType CheckTreasureType(int instanceID)
    {
        // Like the other treasure lookups, this reads the public treasureDictionary and throws for
        // an unregistered ID.
        return treasureDictionary[instanceID].treasureType;
    }

    /// <summary>
    /// 宝箱レア判定
    /// </summary>
    /// <param name="instanceID"> 宝箱のInstanceID </param>
    /// <returns> レアかどうか </returns>
    public bool CheckTreasureIsRare(int instanceID)
    {
        return treasureDictionary[instanceID].isRare;
    }

    /// <summary>
    /// 宝箱通路判定
    /// </summary>
    /// <param name="instanceID"> 宝箱のInstanceID </param>
    /// <returns> 通路タイプかどうか </returns>
    public bool CheckTreasureIsPassage(int instanceID)
    {
        // Returns the same result as comparing CheckTreasureType against Passage.
        return treasureDictionary[instanceID].treasureType == TreasureType.Passage;
    }

    /// <summary>
    /// 宝箱発見判定
    /// </summary>
    /// <param name="instanceID"> 宝箱のInstanceID </param>
    public void FoundOutTreasure(int instanceID, Vector2 spawnPos)
    {
        // Passes spawnPos through unchanged to the treasure's own FoundOutTreasure.
        treasureDictionary[instanceID].FoundOutTreasure(spawnPos);
    }

    /// <summary>
    /// 全てリセットして一部の参照を解放
    /// </summary>
    public void ClearAll()
    {
        // The pooled GameObjects are not destroyed and the pool indexes are not reset; with the
        // pools emptied, SpawnItem does nothing and GetItem returns null. The enemy-bullet list
        // and dictionary and the block and treasure dictionaries are kept.
        enemyList.Clear();
        enemyDictionary.Clear();
        mechanismList.Clear();
        itemList.Clear();
        m_recoverLittleList.Clear();
        m_recoverMoreList.Clear();
        m_recoverFullList.Clear();
    }
}

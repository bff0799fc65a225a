/*
 * Treasure marker that registers itself in PlayDataCenter's treasure dictionary on Awake and
 * preloads a hidden object for collectible types. It drops off the Treasure layer once found, or
 * in Start when saved achievement stats say it was taken. FoundOutTreasure works only while the
 * layer is Treasure, and it clears the layer as it does so.
 */
using UnityEngine;

public class TreasureTrigger : MonoBehaviour
{
    //------------------------------------------------------------------
    // Attribute
    //------------------------------------------------------------------
    #region - Attribute -

    [Header("Basic Attribtue")]
    [Tooltip("If treasure is Rare that dog will be show the symbol")]
    public TreasureType treasureType;

    [Tooltip("If treasure is Rare that dog will be show the symbol")]
    public bool isRare;

    /// <summary>
    /// Start sets this from achievement stats for the four collectible types. For other types it
    /// keeps its serialized value.
    /// </summary>
    [SerializeField]
    private bool m_hasTaken;

    //------------------------------------------------------------------
    // Reference
    //------------------------------------------------------------------
    [Header("Reference Treasure Object")]
    [SerializeField]
    private GameObject m_treasureGameObject;

    #endregion

    #region - MonoBehaviour -

    /// <summary>
    /// Initialize runs here, before Start, so the layer is Treasure and the object is built before
    /// Start may switch the layer to Default.
    /// </summary>
    void Awake()
    {
        Initialize();
    }

    void Start()
    {
        switch (treasureType)
        {
            case TreasureType.Pants:
                m_hasTaken = AchievementHandler.instance.achievementStats.isFindOutTreasurePants;
                break;
            case TreasureType.Bone:
                m_hasTaken = AchievementHandler.instance.achievementStats.isFindOutTreasureBone;
                break;
            case TreasureType.GoldBone:
                m_hasTaken = AchievementHandler.instance.achievementStats.isFindOutTreasureGoldBone;
                break;
            case TreasureType.Pad:
                m_hasTaken = AchievementHandler.instance.achievementStats.isFindOutTreasureGamePad;
                break;
        }

        // A treasure already found gets the Default layer, so FoundOutTreasure later ignores it.
        if (m_hasTaken)
        {
            gameObject.layer = Layer.Default;
        }
    }

    #endregion

    #region - Initialize -

    void Initialize()
    {
        gameObject.layer = Layer.Treasure;

        // The key is the transform's instance ID, not this component's.
        PlayDataCenter.instance.treasureDictionary.Add(transform.GetInstanceID(), this);

        switch (treasureType)
        {
            case TreasureType.Pants:
                GameObject tmpObj = Resources.Load("Prefabs/Treasure/ItemTreasurePants") as GameObject;
                m_treasureGameObject = Instantiate(tmpObj) as GameObject;
                break;
            case TreasureType.Bone:
                tmpObj = Resources.Load("Prefabs/Treasure/ItemTreasureBone") as GameObject;
                m_treasureGameObject = Instantiate(tmpObj) as GameObject;
                break;
            case TreasureType.GoldBone:
                tmpObj = Resources.Load("Prefabs/Treasure/ItemTreasureGoldBone") as GameObject;
                m_treasureGameObject = Instantiate(tmpObj) as GameObject;
                break;
            case TreasureType.Pad:
                tmpObj = Resources.Load("Prefabs/Treasure/ItemTreasurePad") as GameObject;
                m_treasureGameObject = Instantiate(tmpObj) as GameObject;
                break;
        }
        // Only the four collectible types load a prefab. Any object made is parked at the origin
        // and hidden until it is found.
        if (m_treasureGameObject != null)
        {
            m_treasureGameObject.transform.position = Vector2.zero;
            m_treasureGameObject.SetActive(false);
        }
    }

    #endregion

    #region - Function -

    // When player get closer the box.
    public void FoundOutTreasure(Vector2 SpawnPos)
    {
        // The layer acts as a one-shot flag. It switches to Default before anything else, so even
        // a None treasure is used up by the first call.
        if (gameObject.layer == Layer.Treasure)
        {
            gameObject.layer = Layer.Default;

            if (treasureType == TreasureType.None)
            {
                return;
            }

            // Recovery types spawn a pickup at SpawnPos on the first find, whatever m_hasTaken
            // holds.
            if (treasureType == TreasureType.FullRecovery)
            {
                PlayDataCenter.instance.SpawnItem(ItemType.FullRecover, SpawnPos);
            }
            else if (treasureType == TreasureType.MoreRecovery)
            {
                PlayDataCenter.instance.SpawnItem(ItemType.MoreRecover, SpawnPos);
            }
            else if (treasureType == TreasureType.LittleRecovery)
            {
                PlayDataCenter.instance.SpawnItem(ItemType.LittleRecover, SpawnPos);
            }
            else
            {
                // Collectibles already taken in saved stats show nothing. Otherwise the hidden
                // object is enabled and moved to SpawnPos.
                if (!m_hasTaken)
                {
                    m_treasureGameObject.SetActive(true);
                    m_treasureGameObject.transform.position = SpawnPos;
                }
            }
        }
    }

    #endregion
}

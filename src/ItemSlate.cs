/*
 * Represents a stage's collectible slate whose collected state lives in GameDataCenter.isSlateGet,
 * indexed by its stage. A slate that is already collected destroys itself in Start. Picking one up
 * sets the flag, updates the collection, and checks whether slots 1 to 8 are all set.
 */
using UnityEngine;

/// <summary>古代天狗石板Item</summary>
public class ItemSlate : MonoBehaviour 
{
    #region Value
    [Header("Basic Reference")]
    [SerializeField] private Rigidbody2D m_rigidbody2D;

    [Header("Basic Attribute")]
    [SerializeField] private StageType stage;

    /// <summary>
    /// Reads and writes the saved flag directly, with the stage enum value as the index.
    /// </summary>
    private bool hasGet { get { return GameDataCenter.isSlateGet[(int)stage]; } set { GameDataCenter.isSlateGet[(int)stage] = value; } }
    #endregion

    #region UnityMethod
    private void Start()
    {
        // Keeps a collected slate from appearing again when the scene loads.
        if(hasGet)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // The flag is set before the all-slates check, so picking up the last slate completes
            // it.
            hasGet = true;
            GameDataCenter.UpdateSuperTayalmanSlateCollection();
            AudioManager.instance.PlaySound(SoundType.UI_Zon);
            CheckAchievement_FoundOutAllSlate();
            Destroy(gameObject);
        }
    }
    #endregion

    #region ClassMethod

    /// <summary>當得到所有石板</summary>
    private void CheckAchievement_FoundOutAllSlate()
    {
        if (GameDataCenter.isSlateGet[1] && GameDataCenter.isSlateGet[2] && GameDataCenter.isSlateGet[3]
            && GameDataCenter.isSlateGet[4] && GameDataCenter.isSlateGet[5] && GameDataCenter.isSlateGet[6]
            && GameDataCenter.isSlateGet[7] && GameDataCenter.isSlateGet[8])
        {
            AudioManager.instance.PlaySound(SoundType.UI_INFO_THEME);
            AchievementHandler.instance.HandleAchievement_25_FindOutAllHistorySlate();    
        }    
    }
    #endregion

}// class_end

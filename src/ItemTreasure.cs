/*
 * Handles a hidden treasure pickup that pops upward when enabled and, on player contact, records
 * its type in the achievement stats and deactivates. Each type has its own saved flag. The first
 * time a type is found, its flag is set, the stats are saved and the all-treasures handler is
 * called; later pickups of that type skip these steps.
 */
using UnityEngine;

// 隱藏成就設定（找寶藏）
public class ItemTreasure : MonoBehaviour
{
    #region Value
    [Header("Basic Reference")]
    [SerializeField] private Rigidbody2D m_rigidbody2D;

    [Header("Basic Attribtue")]
    [Tooltip("If treasure is Rare that dog will be show the symbol")]
    public TreasureType treasureType;
    #endregion

    #region Method
    private void OnEnable()
    {
        // Each enable restarts the upward pop.
        m_rigidbody2D.velocity = new Vector2(0f, 200f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            AudioManager.instance.PlaySound(SoundType.UI_Zon);
            // The treasure is moved to the origin before it is deactivated.
            transform.position = Vector2.zero;

            switch (treasureType)
            {
                case TreasureType.Bone: CheckAchievement_FindOutBone(); break;
                case TreasureType.Pants: CheckAchievement_FindOutPantes(); break;
                case TreasureType.GoldBone: CheckAchievement_FindOutGoldBone(); break;
                case TreasureType.Pad: CheckAchievement_FindOutPad(); break;
            }

            gameObject.SetActive(false);
        }
    }

    private void CheckAchievement_FindOutPantes()
    {
        if (!AchievementHandler.instance.achievementStats.isFindOutTreasurePants)
        {
            AchievementHandler.instance.achievementStats.isFindOutTreasurePants = true;
            AchievementHandler.instance.SaveAchievementStats();
            AchievementHandler.instance.HandleAchievement_24_FindOutAllTreasuresOfBoaHidden();
        }
        // Runs on every pants pickup, even when the pants were already recorded.
        AchievementHandler.instance.HandleAchievement_46_FindOutBriefsOfCreator();
    }

    private void CheckAchievement_FindOutBone()
    {
        if (!AchievementHandler.instance.achievementStats.isFindOutTreasureBone)
        {
            AchievementHandler.instance.achievementStats.isFindOutTreasureBone = true;
            AchievementHandler.instance.SaveAchievementStats();
            AchievementHandler.instance.HandleAchievement_24_FindOutAllTreasuresOfBoaHidden();
        }
    }

    private void CheckAchievement_FindOutGoldBone()
    {
        if (!AchievementHandler.instance.achievementStats.isFindOutTreasureGoldBone)
        {
            AchievementHandler.instance.achievementStats.isFindOutTreasureGoldBone = true;
            AchievementHandler.instance.SaveAchievementStats();
            AchievementHandler.instance.HandleAchievement_24_FindOutAllTreasuresOfBoaHidden();
        }
    }

    private void CheckAchievement_FindOutPad()
    {
        if (!AchievementHandler.instance.achievementStats.isFindOutTreasureGamePad)
        {
            AchievementHandler.instance.achievementStats.isFindOutTreasureGamePad = true;
            AchievementHandler.instance.SaveAchievementStats();
            AchievementHandler.instance.HandleAchievement_24_FindOutAllTreasuresOfBoaHidden();
        }
    }
    #endregion

}// class_end

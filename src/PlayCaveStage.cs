/*
 * Stage-specific PlayCore subclass: after a one-second wait it records clear and weapon flags at
 * index 7 and fades to the force menu, and it unlocks its own no-damage boss achievement.
 */
using UnityEngine;

public class PlayCaveStage : PlayCore {
    #region Method

    protected override void ClearState() {
        if (m_stateTimer < 1f) {
            m_stateTimer += GameDataCenter.deltaTime;
            return;
        } else {
            m_stateTimer = 0f;
            GameDataCenter.isStageClear[7] = true;
            GameDataCenter.isWeaponGet[7] = true;
            GameManager.instance.UpdateGameState();
            FadeController.instance.FadeOut();
            CurrentState = FadeToGetForceMenuState;
        }
    }

    protected override void CheckAchievement_DefeatBossWithoutGettingDamaged() {
        // This fires once per save, since the flag is set and saved before the eight-boss check.
        if (!AchievementHandler.instance.achievementStats.isDefeatBossTalalukiWithoutGettingDamaged) {
            AchievementHandler.instance.achievementStats.isDefeatBossTalalukiWithoutGettingDamaged = true;
            AchievementHandler.instance.SaveAchievementStats();

            if (!AchievementHandler.instance.achievementStats.isDefeat8BossWithoutGettingDamaged) {
                AchievementHandler.instance.HandleAchievement_17_Defeat8BossWithoutGettingDamage();
            }
        }
    }

    #endregion
}

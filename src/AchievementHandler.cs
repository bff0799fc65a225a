using UnityEngine;
using Steamworks;
using Newtonsoft.Json;
using System.IO;

/// <summary>
/// Achievements and their stats. The stats are kept in a JSON file under persistentDataPath,
/// loaded when the handler wakes, so kills, deaths and flags survive a restart. Each
/// HandleAchievement method unlocks the Steam achievement with the same number once and keeps the
/// matching stats flag.
/// </summary>
public sealed class AchievementHandler : MonoBehaviour
{
    // One per-slot flag for each of the seven save slots.
    private const int SlotCount = 7;

    /// <summary>
    /// The stats. A field, not a property: callers write through it.
    /// </summary>
    public AchievementStats achievementStats;

    /// <summary>
    /// The singleton instance.
    /// </summary>
    public static AchievementHandler instance { get; private set; }

    private static string statsFilePath
    {
        get { return Application.persistentDataPath + "/achievement.json"; }
    }

    private void Awake()
    {
        // The first instance persists across scenes; any later copy destroys its GameObject.
        if (instance == null)
        {
            instance = this;
            achievementStats = LoadAchievementStats();
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// GameDataCenter's kill and death counters start at 0 each launch and callers copy them into
    /// the stats, so they start from the saved counts instead.
    /// </summary>
    private void Start()
    {
        if (GameDataCenter.instance != null)
        {
            GameDataCenter.kills = achievementStats.enemyKills;
            GameDataCenter.deaths = achievementStats.deaths;
        }
    }

    /// <summary>
    /// Writes the stats to the file and sends the kill and death counts to Steam.
    /// </summary>
    public void SaveAchievementStats()
    {
        SteamUserStats.SetStat(SteamStatsAPI.STAT_KILLS, achievementStats.enemyKills);
        SteamUserStats.SetStat(SteamStatsAPI.STAT_DEATHS, achievementStats.deaths);
        SteamUserStats.StoreStats();
        SteamUserStats.UploadLeaderboardScore(SteamLeaderboardAPI.LEADERBOARD_DEATHS, achievementStats.deaths);

        File.WriteAllText(statsFilePath, JsonConvert.SerializeObject(achievementStats, Formatting.Indented));
    }

    /// <summary>
    /// Replaces the stats with these and saves them.
    /// </summary>
    public void SaveAchievementStats(AchievementStats stats)
    {
        achievementStats = stats;
        SaveAchievementStats();
    }

    /// <summary>
    /// The stats last saved to the file; the current ones when there is no file yet. The per-slot
    /// lists always have room for the seven slots.
    /// </summary>
    public AchievementStats LoadAchievementStats()
    {
        AchievementStats stats = achievementStats;
        if (File.Exists(statsFilePath))
            stats = JsonConvert.DeserializeObject<AchievementStats>(File.ReadAllText(statsFilePath));

        FitSlotList(ref stats.isBeatTheGameWithoutUsingZonSlotList);
        FitSlotList(ref stats.isBeatTheGameWithoutDyingSlotList);
        FitSlotList(ref stats.isBeatTheGameWithoutDyingAndUsingZonSlotList);
        return stats;
    }

    #region -=-=- Achievements -=-=-

    public void HandleAchievement_01_DefeatAsh()
    {
        Unlock(ref achievementStats.isDefeatAsh, SteamAchievementAPI.ACH_DEFEAT_ASH);
    }

    public void HandleAchievement_02_DefeatDagula()
    {
        Unlock(ref achievementStats.isDefeatDagula, SteamAchievementAPI.ACH_DEFEAT_DAGULA);
    }

    public void HandleAchievement_03_DefeatGanvan()
    {
        Unlock(ref achievementStats.isDefeatGanvan, SteamAchievementAPI.ACH_DEFEAT_GANVAN);
    }

    public void HandleAchievement_04_DefeatPali()
    {
        Unlock(ref achievementStats.isDefeatPali, SteamAchievementAPI.ACH_DEFEAT_PALI);
    }

    public void HandleAchievement_05_DefeatMikado()
    {
        Unlock(ref achievementStats.isDefeatMikado, SteamAchievementAPI.ACH_DEFEAT_MIKADO);
    }

    public void HandleAchievement_06_DefeatDuma()
    {
        Unlock(ref achievementStats.isDefeatDuma, SteamAchievementAPI.ACH_DEFEAT_DUMA);
    }

    public void HandleAchievement_07_DefeatTalaluki()
    {
        Unlock(ref achievementStats.isDefeatTalaluki, SteamAchievementAPI.ACH_DEFEAT_TALALUKI);
    }

    public void HandleAchievement_08_DefeatLoton()
    {
        Unlock(ref achievementStats.isDefeatLoton, SteamAchievementAPI.ACH_DEFEAT_LOTON);
    }

    public void HandleAchievement_09_DefeatWasan()
    {
        Unlock(ref achievementStats.isDefeatWasan, SteamAchievementAPI.ACH_DEFEAT_WASAN);
    }

    public void HandleAchievement_10_DefeatRikulau()
    {
        Unlock(ref achievementStats.isDefeatRikulau, SteamAchievementAPI.ACH_DEFEAT_RIKULAU);
    }

    public void HandleAchievement_11_DefeatBabusa()
    {
        Unlock(ref achievementStats.isDefeatBabusa, SteamAchievementAPI.ACH_DEFEAT_BABUSA);
    }

    public void HandleAchievement_12_BeatTheGame()
    {
        Unlock(ref achievementStats.isBeatTheGame, SteamAchievementAPI.ACH_BEAT_THE_GAME);
    }

    public void HandleAchievement_13_BeatTheGameWithoutUsingZon()
    {
        Unlock(ref achievementStats.isBeatTheGameWithoutUsingZon, SteamAchievementAPI.ACH_BEAT_THE_GAME_WITHOUT_USING_ZON);
    }

    public void HandleAchievement_14_BeatTheGameWithoutDying()
    {
        Unlock(ref achievementStats.isBeatTheGameWithoutDying, SteamAchievementAPI.ACH_BEAT_THE_GAME_WITHOUT_DYING);
    }

    public void HandleAchievement_15_BeatTheGameWithoutDyingAndUsingZon()
    {
        Unlock(ref achievementStats.isBeatTheGameWithoutDyingAndUsingZon, SteamAchievementAPI.ACH_BEAT_THE_GAME_WITHOUT_DYING_AND_USING_ZON);
    }

    public void HandleAchievement_16_DefeatBossWithoutGettingDamage()
    {
        Unlock(ref achievementStats.isDefeatBossWithoutGettingDamaged, SteamAchievementAPI.ACH_DEFEAT_A_BOSS_WITHOUT_GETTING_DAMAGE);
    }

    /// <summary>
    /// Unlocked once the eight per-boss no-damage flags (Ash to Loton) are all set.
    /// </summary>
    public void HandleAchievement_17_Defeat8BossWithoutGettingDamage()
    {
        Unlock(ref achievementStats.isDefeat8BossWithoutGettingDamaged, SteamAchievementAPI.ACH_DEFEAT_8_BOSS_WITHOUT_GETTING_DAMAGED,
            achievementStats.isDefeatBossAshWithoutGettingDamaged && achievementStats.isDefeatBossDagulaWithoutGettingDamaged
            && achievementStats.isDefeatBossGanvanWithoutGettingDamaged && achievementStats.isDefeatBossPaliWithoutGettingDamaged
            && achievementStats.isDefeatBossMikadoWithoutGettingDamaged && achievementStats.isDefeatBossDumaWithoutGettingDamaged
            && achievementStats.isDefeatBossTalalukiWithoutGettingDamaged && achievementStats.isDefeatBossLotonWithoutGettingDamaged);
    }

    /// <summary>
    /// Unlocked once the eight per-boss stream-force flags are all set.
    /// </summary>
    public void HandleAchievement_18_Defeat8BossWithUsingStreamForce()
    {
        Unlock(ref achievementStats.isDefeat8BossByStreamForce, SteamAchievementAPI.ACH_DEFEAT_THE_8_BOSSES_WITH_THE_STREAM_FORCE,
            achievementStats.isDefeatBossAshByStreamForce && achievementStats.isDefeatBossDagulaByStreamForce
            && achievementStats.isDefeatBossGanvanByStreamForce && achievementStats.isDefeatBossPaliByStreamForce
            && achievementStats.isDefeatBossMikadoByStreamForce && achievementStats.isDefeatBossDumaByStreamForce
            && achievementStats.isDefeatBossTalalukiByStreamForce && achievementStats.isDefeatBossLotonByStreamForce);
    }

    public void HandleAchievement_19_ArrivalBossRoomWithoutUseSlide()
    {
        Unlock(ref achievementStats.isArrivalBossRoomWithoutUseSlide, SteamAchievementAPI.ACH_ARRIVAL_A_BOSS_ROOM_WITHOUT_USE_SLIDE);
    }

    public void HandleAchievement_20_ArrivalBossRoomWithoutAttackAnyEnemy()
    {
        Unlock(ref achievementStats.isArrivalBossRoomWithoutAttackAnyEnemy, SteamAchievementAPI.ACH_ARRIVAL_A_BOSS_ROOM_WITHOUT_ATTACK_ANY_ENEMY);
    }

    public void HandleAchievement_21_ArrivalBossRoomWithoutTakingAnyItemFromEnemyDrop()
    {
        Unlock(ref achievementStats.isArrivalBossRoomWithoutTakingAnyItemFromEnemyDropped, SteamAchievementAPI.ACH_ARRIVAL_A_BOSS_ROOM_WITHOUT_TAKING_A_ITEM_FROM_ENEMY_DROPPED);
    }

    /// <summary>
    /// Unlocked once the eight per-boss weakness-force flags are all set.
    /// </summary>
    public void HandleAchievement_22_Defeat8BossWithUsingWeaknessForceOfThem()
    {
        Unlock(ref achievementStats.isDefeat8BossByWeaknessForceOfThem, SteamAchievementAPI.ACH_DEFEAT_THE_8_BOSS_WITH_USING_WEAKNESS_OF_THEM,
            achievementStats.isDefeatBossAshByWeaknessForce && achievementStats.isDefeatBossDagulaByWeaknessForce
            && achievementStats.isDefeatBossGanvanByWeaknessForce && achievementStats.isDefeatBossPaliByWeaknessForce
            && achievementStats.isDefeatBossMikadoByWeaknessForce && achievementStats.isDefeatBossDumaByWeaknessForce
            && achievementStats.isDefeatBossTalalukiByWeaknessForce && achievementStats.isDefeatBossLotonByWeaknessForce);
    }

    /// <summary>
    /// Unlocked once all fifty per-enemy flags are set.
    /// </summary>
    public void HandleAchievement_23_DefeatAllTypeOfEnemy()
    {
        Unlock(ref achievementStats.isDefeatAllTypeOfEnemy, SteamAchievementAPI.ACH_DEFEAT_ALL_TYPE_OF_ENEMY,
            AllEnemyTypesDefeated());
    }

    /// <summary>
    /// Unlocked once the four treasures are all found.
    /// </summary>
    public void HandleAchievement_24_FindOutAllTreasuresOfBoaHidden()
    {
        Unlock(ref achievementStats.isFindOutAllTreasureDogHideden, SteamAchievementAPI.ACH_FIND_OUT_ALL_TREASURES_OF_BOA_HIDDEN,
            achievementStats.isFindOutTreasureGamePad && achievementStats.isFindOutTreasureBone
            && achievementStats.isFindOutTreasureGoldBone && achievementStats.isFindOutTreasurePants);
    }

    public void HandleAchievement_25_FindOutAllHistorySlate()
    {
        Unlock(ref achievementStats.isFindOutAllSlate, SteamAchievementAPI.ACH_FIND_OUT_ALL_HISTORY_SLATE);
    }

    public void HandleAchievement_26_Take9Zon()
    {
        Unlock(ref achievementStats.isTake9Zons, SteamAchievementAPI.ACH_TAKE_9_ZONS);
    }

    public void HandleAchievement_27_KeepStayInTheAir10Seconds()
    {
        Unlock(ref achievementStats.isStayInTheAir10Seconds, SteamAchievementAPI.ACH_KEEP_STAY_IN_THE_AIR_10_SECONDS);
    }

    public void HandleAchievement_28_Defeat5EnemiesByOneShotUnderwater()
    {
        Unlock(ref achievementStats.isDefeatFiveEnemiesByOneShotUnderwater, SteamAchievementAPI.ACH_DEFEAT_5_ENEMIES_BY_ONE_SHOT_UNDERWATER);
    }

    /// <summary>
    /// The kill count is checked here too, so a caller may call it on every kill.
    /// </summary>
    public void HandleAchievement_29_Defeat100Enemies()
    {
        Unlock(ref achievementStats.isKill100Enemies, SteamAchievementAPI.ACH_DEFEAT_100_ENEMY,
            achievementStats.enemyKills >= 100);
    }

    public void HandleAchievement_30_Defeat500Enemies()
    {
        Unlock(ref achievementStats.isKill500Enemies, SteamAchievementAPI.ACH_DEFEAT_500_ENEMY,
            achievementStats.enemyKills >= 500);
    }

    public void HandleAchievement_31_Defeat1000Enemies()
    {
        Unlock(ref achievementStats.isKill1000Enemies, SteamAchievementAPI.ACH_DEFEAT_1000_ENEMY,
            achievementStats.enemyKills >= 1000);
    }

    /// <summary>
    /// The death count is checked here; GameDataCenter calls it on every death.
    /// </summary>
    public void HandleAchievement_32_Die101Times()
    {
        Unlock(ref achievementStats.isDeath101Times, SteamAchievementAPI.ACH_DIE_101_TIMES,
            achievementStats.deaths >= 101);
    }

    public void HandleAchievement_33_DieWithBoss()
    {
        Unlock(ref achievementStats.isDieWithBoss, SteamAchievementAPI.ACH_DIE_WITH_A_BOSS);
    }

    public void HandleAchievement_34_HadDefeatedAtLastLifeBossRemaining()
    {
        Unlock(ref achievementStats.isHadDefeatedAtLastLifeBossRemaining, SteamAchievementAPI.ACH_HAD_DEFEATED_AT_LAST_LIFE_BOSS_REMAINING);
    }

    public void HandleAchievement_35_DefeatBossAtLastLifeRemaining()
    {
        Unlock(ref achievementStats.isDefeatedBossAtLastLifePlayerRemaining, SteamAchievementAPI.ACH_DEFEAT_A_BOSS_AT_LAST_LIFE_PLAYER_REMAINING);
    }

    public void HandleAchievement_36_AttackBossWithUseAllForces()
    {
        Unlock(ref achievementStats.isDefeatOneBossWithUseAllForce, SteamAchievementAPI.ACH_ATTACK_A_BOSS_WITH_USE_ALL_FORCES);
    }

    public void HandleAchievement_37_DefeatBossByOneShot()
    {
        Unlock(ref achievementStats.isDefeatBossByOneShot, SteamAchievementAPI.ACH_DEFEAT_A_BOSS_BY_ONE_SHOT);
    }

    public void HandleAchievement_38_Use9ZonsAtTheSameStage()
    {
        Unlock(ref achievementStats.isUse9ZonsAtTheSameStage, SteamAchievementAPI.ACH_USE_9_ZONS_AT_THE_SAME_STAGE);
    }

    public void HandleAchievement_39_DieOfSuffocationUnderwater()
    {
        Unlock(ref achievementStats.isDieOfSuffocationUnderwater, SteamAchievementAPI.ACH_DIE_OF_SUFFOCATION_UNDERWATER);
    }

    public void HandleAchievement_40_EnterBossRoomByWalkBackwards()
    {
        Unlock(ref achievementStats.isEnterBossRoomByWalkBackwards, SteamAchievementAPI.ACH_ENTER_A_BOSS_ROOM_BY_WALK_BACKWARDS);
    }

    public void HandleAchievement_41_DefeatShadow()
    {
        Unlock(ref achievementStats.isDefeatShadow, SteamAchievementAPI.ACH_DEFEAT_SHADOW);
    }

    public void HandleAchievement_42_NoPickUpTheZonFromEmaThrowed()
    {
        Unlock(ref achievementStats.isNoPickUpZonFromEmaThrowed, SteamAchievementAPI.ACH_NO_PICK_UP_THE_ZON_FROM_EMA_THROWED);
    }

    public void HandleAchievement_43_StepOnShit()
    {
        Unlock(ref achievementStats.isStepOnShit, SteamAchievementAPI.ACH_STEP_ON_SHIT);
    }

    public void HandleAchievement_44_SeeTheFinalEnding()
    {
        Unlock(ref achievementStats.isSeeTheFinalEnding, SteamAchievementAPI.ACH_SEE_THE_FINAL_ENDING);
    }

    public void HandleAchievement_45_BurnOffEmaClothes()
    {
        Unlock(ref achievementStats.isBurnOffEmaClothes, SteamAchievementAPI.ACH_BURN_OFF_EMAS_CLOTHES);
    }

    public void HandleAchievement_46_FindOutBriefsOfCreator()
    {
        Unlock(ref achievementStats.isFindOutBriefsOfCreator, SteamAchievementAPI.ACH_FIND_OUT_BRIEFS_OF_CREATOR);
    }

    #endregion

    /// <summary>
    /// Sets the flag, unlocks the achievement and saves, once: nothing happens while the flag is
    /// already set or the goal is not reached.
    /// </summary>
    private void Unlock(ref bool flag, string achievementName, bool isReached = true)
    {
        if (flag || !isReached)
            return;

        flag = true;
        SteamUserStats.SetAchievement(achievementName);
        SaveAchievementStats();
    }

    // True when every isDefeatEnemy flag of the stats is set.
    private bool AllEnemyTypesDefeated()
    {
        foreach (var field in typeof(AchievementStats).GetFields())
        {
            if (field.Name.StartsWith("isDefeatEnemy") && !(bool)field.GetValue(achievementStats))
                return false;
        }
        return true;
    }

    // Grows a per-slot list to the seven slots, keeping what it holds.
    private static void FitSlotList(ref bool[] list)
    {
        if (list == null || list.Length < SlotCount)
            System.Array.Resize(ref list, SlotCount);
    }
}

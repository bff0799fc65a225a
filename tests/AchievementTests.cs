/*
 * Checks that achievement progress reaches Steam's user stats and survives a new boot. One test
 * pushes the death count past one hundred through GameDataCenter. The other saves into a slot by
 * pressing keys in the save menu, then reads that slot's flags back through AchievementHandler's
 * load.
 */
using System.IO;
using Steamworks;
using Xunit;

/// <summary>Achievements reached by the game are sent to Steam and kept on disk.</summary>
public class AchievementTests : GameTest
{
    public AchievementTests()
    {
        // xUnit builds a new instance for each test, so each test starts with Steam's stats and
        // achievements cleared and can only see values from its own run.
        SteamUserStats.ResetAll();
    }

    [Fact]
    public void HundredFirstDeathUnlocksAchievementKeptAfterRestart()
    {
        Boot();
        GameHost.Wait(1);
        // With deaths at 100, one CutLife gives 101, the count that both the achievement and the
        // stat are checked against.
        GameDataCenter.deaths = 100;
        GameDataCenter.CutLife();
        Assert.True(SteamUserStats.GetAchievement(SteamAchievementAPI.ACH_DIE_101_TIMES, out bool achieved) && achieved);
        Assert.True(SteamUserStats.GetStat(SteamStatsAPI.STAT_DEATHS, out int stat) && stat == 101);

        // The second Boot rebuilds the game state, so these checks pass only if the flag and the
        // count were stored.
        Boot();
        GameHost.Wait(1);
        Assert.True(AchievementHandler.instance.achievementStats.isDeath101Times);
        Assert.Equal(101, GameDataCenter.deaths);
        AssertNoExceptions();
    }

    [Fact]
    public void SaveMenuSlotFlagComesBackThroughLoad()
    {
        BootInto(SceneType.SaveMenu);
        GameDataCenter.SetLife(3);                   // lives left: the menu opens without the game-over wait
        GameDataCenter.hasNotDead = true;
        GameDataCenter.hasNotUseZon = false;
        GameHost.Wait(130);
        GameHost.Press(UnityEngine.KeyCode.DownArrow);
        GameHost.Press(UnityEngine.KeyCode.Z);       // root row 1: save
        GameHost.Press(UnityEngine.KeyCode.DownArrow);
        GameHost.Press(UnityEngine.KeyCode.DownArrow);
        GameHost.Press(UnityEngine.KeyCode.Z);       // slot 2, empty: saved at once
        Assert.True(File.Exists(dataPath + "/savedata2.sav"));

        Boot();
        AchievementStats stats = AchievementHandler.instance.LoadAchievementStats();
        // Index 2 is the slot chosen above, and its two flags must return as set before saving:
        // true, then false.
        Assert.True(stats.isBeatTheGameWithoutDyingSlotList[2]);
        Assert.False(stats.isBeatTheGameWithoutUsingZonSlotList[2]);
        AssertNoExceptions();
    }
}

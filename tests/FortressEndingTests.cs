/*
 * Drives the game's late flow through the shared test base: each test boots, sets the flow state
 * or progress kept in GameDataCenter, loads a scene through SceneManager and runs frames until the
 * engine's scene index reaches the expected scene. Where a scene moves on only by an animator
 * state or an animation event, the test plays that state or calls the event method itself. The
 * Mystery stage's two boss fights come from BossTests' helpers. Most tests end by asserting that
 * the engine recorded no exceptions.
 */
using UnityEngine;
using Xunit;

/// <summary>The fortress, the ending with credits, secret ending and result, the trial notice.</summary>
public class FortressEndingTests : GameTest
{
    [Fact]
    public void FortressCutsceneSkipMarksItPlayedAndGoesToStageSelectInTheFortressState()
    {
        BootInto(SceneType.FortnessEvent);
        GameHost.Wait(10);
        GameHost.Press(KeyCode.Return);
        Assert.True(WaitFor(() => scene == SceneType.SelectStageMenu));
        Assert.True(GameDataCenter.isFortnessCutscenePlayed);
        // Skipping leaves the flow in Clear8thStage, the state whose map row sends the player to
        // the Lake stage.
        Assert.Equal(GameflowState.Clear8thStage, GameManager.instance.gameflowState);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(GameflowState.Clear8thStage, "S1", SceneType.LakeStage)]
    [InlineData(GameflowState.Clear9thStage, "S2", SceneType.DesertStage)]
    [InlineData(GameflowState.Clear10thStage, "S3", SceneType.RuinsStage)]
    [InlineData(GameflowState.Clear11thStage, "S4", SceneType.MysteryStage)]
    public void FortressMapSendsThePlayerToTheStageOfTheFlowState(GameflowState state, string route, SceneType stage)
    {
        Boot();
        // The flow state is set before the fortress menu loads, so the map picks its route from
        // it; for example, Clear9thStage should set the "S2" bool and lead to the Desert stage.
        GameManager.instance.SetGameflowState(state);
        SceneManager.instance.LoadLevel(SceneType.FortnessMenu);
        GameHost.Wait(1);
        var animator = Get<Animator>(Find<UIFortness>(), "m_animator");
        // The map's animator controller enters "Turn" on its trigger: the stand-in keeps only what Play sets.
        Assert.True(WaitFor(() => GameManager.instance.isInFortnessState));
        animator.Play("Turn");
        AssertLeavesFor(stage);
        // The route bool is read after the scene has changed, so it holds the value the map set on
        // leaving.
        Assert.True(animator.GetBool(route));
    }

    [Theory]
    [InlineData(SceneType.LakeStage, GameflowState.Clear8thStage, SceneType.ContinueMenu)]
    [InlineData(SceneType.IceFieldStage, GameflowState.Clear7thStage, SceneType.SaveMenu)]
    // The secret stage, entered from stage select in the state the eighth clear leaves.
    [InlineData(SceneType.PrototypeStage, GameflowState.Clear8thStage, SceneType.SaveMenu)]
    public void GameOverReachesTheContinueScreenOnlyInAFortressStage(SceneType stage, GameflowState state, SceneType expected)
    {
        Boot();
        GameManager.instance.SetGameflowState(state);
        // With one life, the single 999-damage hit leaves zero lives. Lake in Clear8thStage
        // reaches ContinueMenu, while Ice Field in Clear7thStage and the Prototype stage reach
        // SaveMenu.
        GameDataCenter.SetLife(1);
        SceneManager.instance.LoadLevel(stage);
        GameHost.Wait(1);
        Assert.True(WaitFor(() => PlayCore.instance.Player.isEnable));
        PlayCore.instance.Player.ApplyDamage(999);
        Assert.True(WaitFor(() => scene == expected));
        Assert.Equal(0, GameDataCenter.Life);
        AssertNoExceptions();
    }

    [Fact]
    public void ContinueScreenGivesThreeLivesAndRetriesTheFortressStage()
    {
        Boot();
        GameManager.instance.SetGameflowState(GameflowState.Clear9thStage);
        // Starting from zero lives, the continue screen must raise the count to 3 before Z
        // accepts; Clear9thStage then retries the Desert stage, the same pairing the map uses.
        GameDataCenter.SetLife(0);
        SceneManager.instance.LoadLevel(SceneType.ContinueMenu);
        Assert.True(WaitFor(() => GameDataCenter.Life == 3));
        GameHost.Press(KeyCode.Z);
        AssertLeavesFor(SceneType.DesertStage);
    }

    /// <summary>
    /// Dula's defeat wins the Mystery stage (BossTests drives its two fights): beating the game
    /// unlocks its achievement and those for a game without a Zon used, without a death, and both,
    /// by what the run left in GameDataCenter; then the ending loads.
    /// </summary>
    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void WinningTheMysteryStageUnlocksTheBeatTheGameAchievementsByTheirConditionsAndLoadsTheEnding(bool usedZon, bool died)
    {
        var vari = BossTests.StartMysteryFight();
        // The reset comes after the fight is set up, so CutZon and CutLife below are the only
        // marks of the run that the achievements can read.
        GameDataCenter.ResetAllGameAttribute();     // the run began as the title's new game does
        if (usedZon)
            GameDataCenter.CutZon();
        if (died)
            GameDataCenter.CutLife();
        // Light hits are repeated until the first boss is down; only then does Dula's fight start.
        while (!vari.isDead)
            BossTests.Hit(vari, WeaponType.Light);
        var dula = BossTests.StartDulaFight();
        while (!dula.isDead)
            BossTests.Hit(dula, WeaponType.Light);

        Assert.True(WaitFor(() => scene == SceneType.EndingEvent));
        var stats = AchievementHandler.instance.achievementStats;
        Assert.True(stats.isBeatTheGame);
        Assert.Equal(!usedZon, stats.isBeatTheGameWithoutUsingZon);
        Assert.Equal(!died, stats.isBeatTheGameWithoutDying);
        // For example, with usedZon true and died false, only the without-dying flag is set and
        // the combined flag stays false.
        Assert.Equal(!usedZon && !died, stats.isBeatTheGameWithoutDyingAndUsingZon);
        AssertNoExceptions();
    }

    [Fact]
    public void EndingCutsceneSkipsToTheCreditsCutsceneWhoseLastEventRollsTheCredits()
    {
        BootInto(SceneType.EndingEvent);
        GameHost.Press(KeyCode.Return);
        Assert.True(WaitFor(() => scene == SceneType.CreditsEvent));
        // The credits cutscene's clip ends with this animation event.
        Find<CutsceneCreditController>()._LoadToCreditList();
        Assert.True(WaitFor(() => scene == SceneType.CreditsList));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(true, SceneType.SecretEvent)]
    [InlineData(false, SceneType.ResultMenu)]
    public void CreditsRollEndsInTheSecretEndingOnlyWithAllEightSlates(bool allSlates, SceneType expected)
    {
        Boot();
        // The loop starts at index 1, so indices 1 up to the array's end are the slates. With
        // allSlates false, only slate 5 is left unset, and the index-0 entry is never touched.
        for (int i = 1; i < GameDataCenter.isSlateGet.Length; i++)
            GameDataCenter.isSlateGet[i] = allSlates || i != 5;
        // The Shadow flag is set in both rows, so the animator's "Shadow" bool holds either way
        // and the outcome depends on the slates alone.
        GameDataCenter.hasDefeatShadow = true;
        SceneManager.instance.LoadLevel(SceneType.CreditsList);
        GameHost.Wait(2);
        var animator = Get<Animator>(Find<UICredits>(), "m_animatorCredit");
        Assert.True(animator.GetBool("Shadow"));
        // The roll's controller ends in state "C2".
        animator.Play("C2");
        Assert.True(WaitFor(() => scene == expected));
        AssertNoExceptions();
    }

    [Fact]
    public void SecretEndingUnlocksItsAchievementAndGoesToTheResult()
    {
        BootInto(SceneType.SecretEvent);
        // The secret cutscene's animation events, in their order.
        Find<CutsceneSecretController>()._CheckAchievement_SeeFinalEnding();
        Find<CutsceneSecretController>()._LoadToResultScene();
        Assert.True(WaitFor(() => scene == SceneType.ResultMenu));
        Assert.True(AchievementHandler.instance.achievementStats.isSeeTheFinalEnding);
        // Beyond the in-memory flag, the saved file must hold it; the match expects a space after
        // the colon, so it relies on the file's indented JSON layout.
        Assert.Contains("\"isSeeTheFinalEnding\": true", System.IO.File.ReadAllText(dataPath + "/achievement.json"));
        AssertNoExceptions();
    }

    [Fact]
    public void ResultScreenShowsTheClearTimeThenPauseGoesToThePrologue()
    {
        Boot();
        // 3725.9 s is 1 h 2 min 5.9 s, which must show as 1:02:05 with the fraction dropped.
        GameDataCenter.SetPlayTime(3725.9f);
        SceneManager.instance.LoadLevel(SceneType.ResultMenu);
        Assert.True(WaitFor(() => screen.ToString().Contains("] 1:02:05")));
        GameHost.Wait(90);
        GameHost.Press(KeyCode.Return);
        Assert.True(WaitFor(() => scene == SceneType.Prologue));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(Option.Language.ChineseTraditional, "m_chtMessage")]
    [InlineData(Option.Language.ChineseSimplified, "m_chsMessage")]
    [InlineData(Option.Language.Japanese, "m_engMessage")]
    public void TrialNoticeShowsThePlayersLanguageAndAfterItsTimeAnyKeyGoesToThePrologue(Option.Language language, string shown)
    {
        Boot();
        GameDataCenter.language = language;
        SceneManager.instance.LoadLevel(SceneType.TrialMenu);
        GameHost.Wait(1);
        var menu = Find<UITrialMenu>();
        // Each label's object must be active exactly when it is the expected one.
        foreach (var label in new[] { "m_engMessage", "m_chtMessage", "m_chsMessage" })
            Assert.Equal(label == shown, Get<UILabel>(menu, label).gameObject.activeInHierarchy);
        // A press four seconds in is checked three seconds later to have left the notice in place.
        // A second press at nine seconds, past the notice's time, leads to the Prologue.
        GameHost.Wait(4 * 60);
        GameHost.Press(KeyCode.A);
        GameHost.Wait(3 * 60);
        Assert.Equal(SceneType.TrialMenu, scene);
        GameHost.Wait(2 * 60);
        GameHost.Press(KeyCode.A);
        Assert.True(WaitFor(() => scene == SceneType.Prologue));
        AssertNoExceptions();
    }

    /// <summary>The screen loads that stage without a fault of its own; the stage's build is the stage jobs' part.</summary>
    private static void AssertLeavesFor(SceneType stage)
    {
        // The wait also stops on the first recorded exception, so a fault fails at the equality
        // below instead of running out the full frame limit.
        Assert.True(WaitFor(() => scene == stage || Engine.exceptions.Count > 0));
        Assert.Equal(stage, scene);
    }
}

/*
 * Drives the title, option and stage-select menus with key presses after waiting m_readyFrames for
 * each menu to take input, then checks the scene reached and the values in GameDataCenter.
 * GameHost.Press gives single taps, while Input.Press and Input.ReleaseAll hold keys across a
 * confirm so that key combinations are down when it is handled. AtStageSelect writes a run's
 * progress straight into GameDataCenter and updates GameManager's flow state before loading the
 * stage select. ReadSystemSave deserializes the system save file to check what the options screen
 * wrote to disk.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>The title menu, the options, the stage select.</summary>
public class MenuTests : GameTest
{
    /// <summary>Frames from a menu scene's load until it takes input: its one-second wait, then the one-second fade.</summary>
    private const int m_readyFrames = 125;

    // ---- Title menu

    [Fact]
    public void NewGameAfterGameOverResetsProgressLivesAndPlayTime()
    {
        AtTitle();
        // A game-over state with leftover progress, play time and Zons, all of which New Game must
        // clear.
        GameDataCenter.SetLife(0);
        GameDataCenter.SetZon(4);
        GameDataCenter.isStageClear[2] = true;
        GameDataCenter.SetPlayTime(500f);

        GameHost.Press(KeyCode.Return);

        Assert.True(WaitFor(() => scene == SceneType.SelectStageMenu));
        // 3 lives, 1 Zon, no clears and almost no play time are a new run's values; the bound of 1
        // allows for the frames spent loading.
        Assert.Equal(3, GameDataCenter.Life);
        Assert.Equal(1, GameDataCenter.Zon);
        Assert.False(GameDataCenter.isStageClear[2]);
        Assert.True(GameDataCenter.playTime < 1f);
        Assert.Equal(GameflowState.Begin, GameManager.instance.gameflowState);
        Assert.False(GameDataCenter.isSuperTayalmanMode);
        AssertNoExceptions();
    }

    /// <summary>
    /// Holding Slide and Call raises the starting lives to 30, and holding Jump and Shot keeps 3
    /// lives but turns Super Tayalman mode on.
    /// </summary>
    [Theory]
    [InlineData(KeyCode.C, KeyCode.V, 30, false)] // TitleCheat: Slide and Call
    [InlineData(KeyCode.Z, KeyCode.X, 3, true)]   // Super Tayalman: Jump and Shot
    public void NewGameCheatKeysHeldWhileConfirming(KeyCode first, KeyCode second, int life, bool superTayalman)
    {
        AtTitle();
        // Held with Input.Press so that both keys are down on the frame Return is handled, then
        // released so they are not still held in the stage select.
        Input.Press(first);
        Input.Press(second);
        GameHost.Press(KeyCode.Return);
        Input.ReleaseAll();

        Assert.True(WaitFor(() => scene == SceneType.SelectStageMenu));
        Assert.Equal(life, GameDataCenter.Life);
        Assert.Equal(superTayalman, GameDataCenter.isSuperTayalmanMode);
    }

    [Theory]
    [InlineData(1, SceneType.LoadMenu)]
    [InlineData(2, SceneType.OptionMenu)]
    public void TitleRowOpensItsMenu(int row, SceneType menu)
    {
        AtTitle();
        for (int i = 0; i < row; i++)
            GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Return);
        Assert.True(WaitFor(() => scene == menu));
        AssertNoExceptions();
    }

    [Fact]
    public void QuitRowQuitsTheGame()
    {
        AtTitle();
        // Up from row 0 wraps to the last row, Quit.
        GameHost.Press(KeyCode.UpArrow);
        GameHost.Press(KeyCode.Return);
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void TitleLeftAloneGoesBackToPrologueWhenItsMusicEnds()
    {
        AtTitle();
        // With no input at all, the title must move to the Prologue scene by itself within
        // WaitFor's limit.
        Assert.True(WaitFor(() => scene == SceneType.Prologue));
        AssertNoExceptions();
    }

    // ---- Options

    [Fact]
    public void OptionsLanguageIsWrittenToSystemSaveOnExit()
    {
        AtOptions();
        GameHost.Press(KeyCode.Return);    // language
        GameHost.Press(KeyCode.DownArrow); // English -> Japanese
        GameHost.Press(KeyCode.Return);
        GameHost.Press(KeyCode.UpArrow);   // row 0 wraps to exit
        GameHost.Press(KeyCode.Return);

        Assert.True(WaitFor(() => scene == SceneType.TitleMenu));
        Assert.Equal(Option.Language.Japanese, GameDataCenter.language);
        // ReadSystemSave reads the file back from disk, so this checks the write as well as the
        // value in memory.
        Assert.Equal((int)Option.Language.Japanese, ReadSystemSave().language);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(0, 0.5f)] // Yes: the defaults
    [InlineData(1, 0.2f)] // No: unchanged
    public void ResetDialogResetsOnYesOnly(int rightPresses, float musicVolume)
    {
        AtOptions();
        // A volume off the default, so that a reset is visible.
        GameDataCenter.musicVolume = 0.2f;
        GoToRow(7);
        GameHost.Press(KeyCode.Return);
        for (int i = 0; i < rightPresses; i++)
            GameHost.Press(KeyCode.RightArrow);
        GameHost.Press(KeyCode.Return);

        Assert.Equal(musicVolume, GameDataCenter.musicVolume);
        AssertNoExceptions();
    }

    [Fact]
    public void TripleScreenSizeIsThreeTimesTheBaseAsAtStart()
    {
        AtOptions();
        // From Original, two Downs in the size list land on Triple.
        GameDataCenter.screenSize = Option.ScreenSize.Original;
        GoToRow(4);
        GameHost.Press(KeyCode.Return);
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Return);

        Assert.Equal(Option.ScreenSize.Triple, GameDataCenter.screenSize);
        // 960 x 600 is three times a 320 x 200 base.
        Assert.Equal((960, 600), (Screen.width, Screen.height));
        AssertNoExceptions();
    }

    // ---- Stage select

    [Fact]
    public void UnclearedStageShowsBossIntroThenLoadsItsStage()
    {
        // No stage is cleared, so the Temple boss's intro must play before its stage loads.
        AtStageSelect(0);
        GameHost.Press(KeyCode.RightArrow); // centre -> Temple
        GameHost.Press(KeyCode.Z);

        // Intro index 5 must appear within 120 frames of the confirm, before the scene changes.
        Assert.True(WaitFor(() => IntroIndex() == 5, 120)); // the Temple boss's intro
        AssertNoExceptions();
        Assert.True(WaitFor(() => scene == SceneType.TempleStage));
    }

    [Fact]
    public void NoInFinalMenuReturnsToItAndCentreLeadsToFortress()
    {
        // Stages 1 to 8 are cleared; after the cancel dialog is dismissed on No, the second Z
        // picks the centre icon.
        AtStageSelect(8);
        GameHost.Wait(60); // the final icon's flashes
        GameHost.Press(KeyCode.X);  // cancel: the dialog opens on No
        GameHost.Press(KeyCode.Z);
        GameHost.Press(KeyCode.Z);  // the centre icon

        Assert.True(WaitFor(() => scene == SceneType.FortnessMenu));
    }

    [Fact]
    public void CancelAndYesGoesBackToTitle()
    {
        // Cancel opens the dialog on No; Left moves to Yes before confirming.
        AtStageSelect(0);
        GameHost.Press(KeyCode.X);
        GameHost.Press(KeyCode.LeftArrow);
        GameHost.Press(KeyCode.Z);

        Assert.True(WaitFor(() => scene == SceneType.TitleMenu));
        AssertNoExceptions();
    }

    [Fact]
    public void CallHeldOnCentreWithAllSlatesAndZonsLeadsToSecretStage()
    {
        // everythingFound marks slates and Zons 1 to 8 as found as well as the clears.
        AtStageSelect(8, everythingFound: true);
        GameHost.Wait(60);
        // Call (V) is held down while Z confirms the centre icon.
        Input.Press(KeyCode.V);
        GameHost.Press(KeyCode.Z);
        Input.ReleaseAll();

        Assert.True(WaitFor(() => scene == SceneType.PrototypeStage));
    }

    // ---- helpers

    private void AtTitle()
    {
        BootInto(SceneType.TitleMenu);
        // Presses made before this wait would come while the menu cannot yet take input.
        GameHost.Wait(m_readyFrames);
    }

    private void AtOptions()
    {
        BootInto(SceneType.OptionMenu);
        GameHost.Wait(m_readyFrames);
    }

    private static void GoToRow(int row)
    {
        for (int i = 0; i < row; i++)
            GameHost.Press(KeyCode.DownArrow);
    }

    /// <summary>A run that has cleared the first stages (and found every slate and Zon), at the stage select.</summary>
    private void AtStageSelect(int clears, bool everythingFound = false)
    {
        Boot();
        // Progress is reset after Boot, so only the flags set below are present; indices start at
        // 1, and index 0 is never set here.
        GameDataCenter.ResetAllGameAttribute();
        for (int i = 1; i <= clears; i++)
            GameDataCenter.isStageClear[i] = true;
        // everythingFound sits in the loop condition, so the loop does not run when it is false
        // and covers 1 to 8 when it is true.
        for (int i = 1; i < 9 && everythingFound; i++)
            GameDataCenter.isSlateGet[i] = GameDataCenter.isZonGet[i] = true;
        // Called after the flags are set, so that GameManager's flow state matches the clears
        // before the stage select reads it.
        GameManager.instance.UpdateGameState();
        SceneManager.instance.LoadLevel(SceneType.SelectStageMenu);
        // One frame for the load, plus the menu's ready time.
        GameHost.Wait(1 + m_readyFrames);
    }

    private static int IntroIndex()
    {
        // The intro animator is a private field of UISelectStageMenu; its index parameter names
        // the boss intro being shown.
        return Get<Animator>(Find<UISelectStageMenu>(), "m_introAnimator").GetInteger("index");
    }

    private SystemSaveData ReadSystemSave()
    {
        // system.sav under the test data path is the file read back here; the using declaration
        // closes it when the method returns.
        using var file = File.OpenRead(dataPath + "/system.sav");
#pragma warning disable SYSLIB0011
        // BinaryFormatter is marked obsolete (SYSLIB0011), so that warning is turned off around
        // this one call; the cast throws unless the file holds a SystemSaveData.
        return (SystemSaveData)new BinaryFormatter().Deserialize(file);
#pragma warning restore SYSLIB0011
    }
}

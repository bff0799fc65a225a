/*
 * Tests the save menu, the load menu and the get-force screen. NewRun resets GameDataCenter and
 * GameManager to a new game's state, Open loads a menu scene and waits until it takes input, and
 * the tests then press keys and read the slots back through SaveDataManager. Saving is checked
 * through the slot data and AchievementHandler's stored stats, loading through the restored
 * values, the flow state and the scene reached. The get-force test moves the UIGetForce animators
 * on by hand, entering each state once the screen has set the parameter leading to it.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The save menu, the load menu, the get-force screen.</summary>
public class SaveLoadTests : GameTest
{
    /// <summary>Frames from a menu scene's load until it takes input: its one-second wait, then the one-second fade.</summary>
    private const int m_readyFrames = 125;

    // ---- Save menu

    [Fact]
    public void SaveIntoEmptySlotWritesItAndTheRunsAchievementFlags()
    {
        NewRun();
        GameDataCenter.SetLife(5);
        Open(SceneType.SaveMenu);
        GameHost.Press(KeyCode.DownArrow); // save
        GameHost.Press(KeyCode.Z);
        GameHost.Press(KeyCode.Z);         // slot 0, empty

        Assert.Equal(5, SaveDataManager.instance.GetSaveDataFromSlot(0).life);
        var stats = AchievementHandler.instance.LoadAchievementStats();
        // Both achievement lists are indexed by slot; a new run saved into slot 0 must set both
        // flags at index 0.
        Assert.True(stats.isBeatTheGameWithoutDyingSlotList[0]);
        Assert.True(stats.isBeatTheGameWithoutUsingZonSlotList[0]);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(0, 9)] // overwrite
    [InlineData(1, 3)] // keep
    public void UsedSlotAsksBeforeOverwriting(int rightPresses, int savedLife)
    {
        NewRun();
        // Saved with a new run's 3 lives, so slot 1 is already in use when the menu opens.
        SaveDataManager.instance.SaveSaveDataToSlot(1);
        GameDataCenter.SetLife(9);
        Open(SceneType.SaveMenu);
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Z);
        GameHost.Press(KeyCode.DownArrow); // slot 1
        GameHost.Press(KeyCode.Z);
        for (int i = 0; i < rightPresses; i++)
            GameHost.Press(KeyCode.RightArrow);
        GameHost.Press(KeyCode.Z);

        Assert.Equal(savedLife, SaveDataManager.instance.GetSaveDataFromSlot(1).life);
        AssertNoExceptions();
    }

    [Fact]
    public void GameOverFormContinuesWithThreeLives()
    {
        NewRun();
        // Zero lives opens the save menu in its game-over form.
        GameDataCenter.SetLife(0);
        Open(SceneType.SaveMenu);
        GameHost.Wait(130); // the game-over music
        GameHost.Press(KeyCode.Z);

        Assert.True(WaitFor(() => scene == SceneType.SelectStageMenu));
        Assert.Equal(3, GameDataCenter.Life);
        AssertNoExceptions();
    }

    // ---- Load menu

    [Fact]
    public void LoadingASlotRestoresItsProgressAndGoesOnToStageSelect()
    {
        NewRun();
        // Stages 1 to 3 are cleared; UpdateGameState then derives Clear3rdStage from these clears,
        // the state checked after loading.
        for (int i = 1; i <= 3; i++)
            GameDataCenter.isStageClear[i] = true;
        GameDataCenter.SetLife(7);
        // 3725 s is 1 h 2 min 5 s, which the stage select must show as 1:02:05.
        GameDataCenter.SetPlayTime(3725f);
        GameManager.instance.UpdateGameState();
        SaveDataManager.instance.SaveSaveDataToSlot(2);
        // A second NewRun clears memory, so these values can only come back from slot 2.
        NewRun();

        Open(SceneType.LoadMenu);
        // Two Downs reach slot 2, and two Z presses choose and confirm it.
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Z);
        GameHost.Press(KeyCode.Z);

        Assert.True(WaitFor(() => scene == SceneType.SelectStageMenu));
        Assert.Contains("[label m_playTimeLabel] 1:02:05", screen.ToString());
        Assert.Equal(7, GameDataCenter.Life);
        Assert.True(GameDataCenter.isStageClear[3]);
        Assert.Equal(GameflowState.Clear3rdStage, GameManager.instance.gameflowState);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(GameflowState.Clear9thStage)]
    [InlineData(GameflowState.Clear10thStage)]
    [InlineData(GameflowState.Clear11thStage)]
    public void SaveAfterAFortressStageLoadsBackToTheFortress(GameflowState state)
    {
        NewRun();
        // i < 9 clears stages 1 to 8, the state in which the fortress stages are played.
        for (int i = 1; i < 9; i++)
            GameDataCenter.isStageClear[i] = true;
        // Each fortress clear state is saved as is; after loading, the game must go to
        // FortnessMenu with the same state.
        GameManager.instance.SetGameflowState(state);
        SaveDataManager.instance.SaveSaveDataToSlot(0);
        NewRun();

        Open(SceneType.LoadMenu);
        // Slot 0 is selected when the menu opens, so two Z presses load it.
        GameHost.Press(KeyCode.Z);
        GameHost.Press(KeyCode.Z);

        Assert.True(WaitFor(() => scene == SceneType.FortnessMenu));
        Assert.Equal(state, GameManager.instance.gameflowState);
    }

    // ---- Get-force screen

    [Fact]
    public void GetForceShowsTheStagesForceThenGoesToSaveMenu()
    {
        Boot();
        // lastPlayedStage chooses the force shown; the cano animator's Index parameter must carry
        // its value.
        GameDataCenter.lastPlayedStage = StageType.Volcano;
        Open(SceneType.GetForceMenu);
        var force = Find<UIGetForce>();
        Animator main = Get<Animator>(force, "m_mainAnimator"), cano = Get<Animator>(force, "m_canoAnimator");

        // The animators' controllers are art: the test enters the states their triggers lead to.
        Assert.True(WaitFor(() => main.GetBool("Intro")));
        main.Play("Intro");
        Assert.True(WaitFor(() => cano.GetBool("Intro")));
        cano.Play("Intro");
        Assert.True(WaitFor(() => Get<GameObject>(force, "m_forceNameFlame").activeInHierarchy));
        Assert.Equal((int)StageType.Volcano, cano.GetInteger("Index"));
        cano.Play("Shot");
        // A shot is counted when m_isOnceShot is set before a frame and cleared after it; the
        // 1200-frame cap ends the loop if Exit is never set.
        int shots = 0;
        for (int i = 0; i < 1200 && !cano.GetBool("Exit"); i++)
        {
            bool armed = Get<bool>(force, "m_isOnceShot");
            GameHost.Wait(1);
            if (armed && !Get<bool>(force, "m_isOnceShot"))
                shots++;
        }
        Assert.True(cano.GetBool("Exit"));
        Assert.Equal(3, shots);
        cano.Play("Exit");

        Assert.True(WaitFor(() => scene == SceneType.SaveMenu));
        AssertNoExceptions();
    }

    // ---- helpers

    /// <summary>Boots, then starts a new run as the title's New Game does.</summary>
    private void NewRun()
    {
        // Boot runs only when no GameManager exists yet, so a second call in the same test reuses
        // the booted game and its saves.
        if (GameManager.instance == null)
            Boot();
        GameDataCenter.ResetAllGameAttribute();
        // ResetGameState then UpdateGameState returns the flow state to a new game's before
        // anything is saved.
        GameManager.instance.ResetGameState();
        GameManager.instance.UpdateGameState();
    }

    private static void Open(SceneType menu)
    {
        SceneManager.instance.LoadLevel(menu);
        // One frame for the load, then the menu's ready time.
        GameHost.Wait(1 + m_readyFrames);
    }
}

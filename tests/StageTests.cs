/*
 * Tests PlayCore's flow. Play boots a stage, resets progress and waits until the player is
 * enabled, and the tests then drive pause, death, the boss and the pause menu's exit through key
 * presses, damage calls and private fields set by name. The assertions read PlayCore's state, the
 * player's flags, Time.timeScale, GameDataCenter's lives and clears, and the scene that follows.
 * Area reads one of PlayCore's private Area fields so that a test can give it a spawn point.
 */
using UnityEngine;
using Xunit;

/// <summary>A stage's flow (PlayCore): ready, play, pause, boss intro and fight, clear, death.</summary>
public class StageTests : GameTest
{
    [Fact]
    public void StageGetsReadyPlaysAndPausesOnTheBoundKey()
    {
        var core = Play(SceneType.IceFieldStage);
        // Loading the stage records it as the last one played.
        Assert.Equal(StageType.IceField, GameDataCenter.lastPlayedStage);
        // Return pauses: time stops and the player loses control. A second press restores both.
        GameHost.Press(KeyCode.Return);
        Assert.True(core.isPause);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(core.Player.isEnable);
        GameHost.Press(KeyCode.Return);
        Assert.False(core.isPause);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(core.Player.isEnable);
        AssertNoExceptions();
    }

    [Fact]
    public void DeathTakesALifeAndRespawnsAtTheLastCheckpoint()
    {
        var core = Play(SceneType.IceFieldStage);
        var first = new GameObject("FirstCheckpoint").transform;
        first.position = new Vector3(300f, -60f, 0f);
        // The first area's player position is pointed at this transform, and SetCheckpoint makes
        // that area the respawn point.
        Area(core, "m_areaFirst").playerPosition = first;
        core.SetCheckpoint(PlayCore.Checkpoint.First);
        int lives = GameDataCenter.Life;

        // 28 damage empties a full life of 28 in one call.
        core.Player.ApplyDamage(28);
        GameHost.Wait(1);
        // One frame later the state is Complete; then the player comes back with 28 life at x 300
        // and one life fewer.
        Assert.Equal(PlayCore.State.Complete, core.state);
        Assert.True(WaitFor(() => core.Player.isEnable));
        Assert.Equal(lives - 1, GameDataCenter.Life);
        Assert.Equal(28, core.Player.life);
        Assert.False(core.Player.isDead);
        Assert.Equal(300f, core.Player.transform.position.x);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(GameflowState.Clear3rdStage, SceneType.SaveMenu)]
    [InlineData(GameflowState.Clear8thStage, SceneType.ContinueMenu)]
    public void LosingTheLastLifeGoesToSaveOrContinueByProgress(GameflowState progress, SceneType next)
    {
        var core = Play(SceneType.IceFieldStage);
        GameManager.instance.SetGameflowState(progress);
        GameDataCenter.SetLife(1);
        core.Player.ApplyDamage(28);
        Assert.True(WaitFor(() => scene != SceneType.IceFieldStage));
        Assert.Equal(next, scene);
        Assert.Equal(0, GameDataCenter.Life);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(SceneType.IceFieldStage, StageType.IceField, SceneType.GetForceMenu)]
    [InlineData(SceneType.PrototypeStage, StageType.Prototype, SceneType.SaveMenu)]   // its force is the rifle
    public void BossTriggerIntroFightAndKillClearTheStage(SceneType stage, StageType type, SceneType next)
    {
        var core = Play(stage);
        var trigger = Get<BossTrigger>(core, "m_bossTrigger");
        // Moving the boss trigger onto the player starts the intro on the next frame and takes
        // control away from him.
        trigger.transform.position = core.Player.transform.position;
        GameHost.Wait(1);
        Assert.Equal(PlayCore.State.Intro, core.state);
        Assert.False(core.Player.isEnable);

        // The boss's intro animation state starts its life fill (a state machine behaviour of the
        // animator asset, which the stand-in lacks).
        core.Boss._StartAddBossLife();
        Assert.True(WaitFor(() => core.state == PlayCore.State.Fight));
        Assert.Equal(28, core.Boss.life);
        Assert.True(core.Player.isEnable);

        // Rifle hits, each once the boss's hit buffer (its scene's value) is over, until it dies.
        Set(core.Boss, "m_bufferTime", 0.1f);
        // The boss fills to 28 life, and at 2 per counted hit it needs 14 hits; with the buffer at
        // 0.1 s this ends well within the 3000-frame limit.
        Assert.True(WaitFor(() => { core.Boss.ApplyDamage(2, WeaponType.Stand); return core.Boss.isDead; }, 3000));
        GameHost.Wait(1);
        Assert.Equal(PlayCore.State.Complete, core.state);
        Assert.False(core.Player.isEnable);
        Assert.True(WaitFor(() => scene != stage, 1200));
        Assert.Equal(next, scene);
        // Clearing marks both the stage and its weapon at the stage's index.
        Assert.True(GameDataCenter.isStageClear[(int)type]);
        Assert.True(GameDataCenter.isWeaponGet[(int)type]);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(false, SceneType.IceFieldStage)]
    [InlineData(true, SceneType.SaveMenu)]
    public void PauseMenuExitLeavesOnlyAClearedStage(bool cleared, SceneType after)
    {
        var core = Play(SceneType.IceFieldStage);
        GameDataCenter.isStageClear[(int)StageType.IceField] = cleared;
        GameHost.Press(KeyCode.Return);
        GameHost.Press(KeyCode.RightArrow);   // the right column, on the first call row
        GameHost.Press(KeyCode.UpArrow);
        GameHost.Press(KeyCode.UpArrow);      // row 0: exit
        GameHost.Press(KeyCode.Z);
        // A fixed wait rather than WaitFor, because in the uncleared case the scene must not
        // change at all.
        GameHost.Wait(120);
        Assert.Equal(after, scene);
        AssertNoExceptions();
    }

    /// <summary>Boots into the stage and runs its standby and ready until play starts.</summary>
    private PlayCore Play(SceneType stage)
    {
        Boot();
        // Progress is reset after Boot, so each test starts as a new game.
        GameDataCenter.ResetAllGameAttribute();   // a new game's progress
        SceneManager.instance.LoadLevel(stage);
        // One frame for the load before PlayCore.instance is read.
        GameHost.Wait(1);
        var core = PlayCore.instance;
        Assert.True(WaitFor(() => core.Player.isEnable));
        return core;
    }

    private static PlayCore.Area Area(PlayCore core, string name)
    {
        // PlayCore's Area fields are private, so they are read by name.
        return Get<PlayCore.Area>(core, name);
    }
}

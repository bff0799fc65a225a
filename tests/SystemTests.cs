/*
 * Checks the game's audio, debug overlay, screen size and play-time behaviour by booting scenes,
 * advancing frames and pressing keys through GameHost, then reading the game's state back. The
 * AudioPlayer helper reads AudioManager.instance's private AudioSource fields by name, so the
 * assertions see the same players the game writes to. Tests follow the order boot, wait, act,
 * assert, and the waits give scene loads and menu openings enough frames before input counts. Most
 * tests end by asserting that no exceptions were raised.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Music and sounds, debug tools, screen size, play time.</summary>
public class SystemTests : GameTest
{
    [Fact]
    public void SceneTrackPlaysItsIntroOnceThenItsLoop()
    {
        BootInto(SceneType.FortnessEvent);
        // Two frames let the scene start its music before the clip is read.
        GameHost.Wait(2);
        var music = AudioPlayer("m_musicPlayer");
        string track = "Audio/Music/track" + (int)MusicType.CutsceneFortness;
        // The intro clip shares the track's name with an "i" suffix and plays once, unlooped.
        Assert.Equal(track + "i", music.clip.name);
        Assert.False(music.loop);
        Assert.True(music.isPlaying);
        // Sixty frames take the player past the intro, so it must have swapped to the plain track
        // name with looping on.
        GameHost.Wait(60);
        Assert.Equal(track, music.clip.name);
        Assert.True(music.loop);
        Assert.True(music.isPlaying);
        AssertNoExceptions();
    }

    [Fact]
    public void LoopingSoundsPlayOnTheirOwnPlayersBesideTheMusic()
    {
        BootInto(SceneType.FortnessEvent);
        GameHost.Wait(2);
        // The animation-event helpers a scene's objects carry.
        var helper = new GameObject("Helpers");
        // The first helper's sound lands on the primary player and the second helper's on the
        // secondary, so both loops run at once.
        helper.AddComponent<AudioPlayHelper>()._PlaySound(SoundType.UI_Recover);
        helper.AddComponent<SoundPlayer>()._PlaySoundByList(SoundType.CANO_Charging);
        var primary = AudioPlayer("m_soundPrimaryPlayer");
        var secondary = AudioPlayer("m_soundSecondaryPlayer");
        Assert.Equal("Audio/Sound/sound7", primary.clip.name);
        Assert.Equal("Audio/Sound/sound15", secondary.clip.name);
        GameHost.Wait(90);
        Assert.True(primary.isPlaying && primary.loop && secondary.isPlaying && secondary.loop);
        // The music player keeps playing beside both sound loops.
        Assert.True(AudioPlayer("m_musicPlayer").isPlaying);
        // A single stop call through one helper has to silence both sound players.
        helper.GetComponent<AudioPlayHelper>()._StopAllSound();
        Assert.False(primary.isPlaying || secondary.isPlaying);
        AssertNoExceptions();
    }

    [Fact]
    public void OptionVolumesGoToTheMusicAndSoundPlayers()
    {
        BootInto(SceneType.OptionMenu);
        GameHost.Wait(130);
        // Six Down presses reach the volume row and Return enters it. Two Left presses set music
        // to 0.8, Down moves to sound, and one Left sets it to 0.9.
        for (int i = 0; i < 6; i++)
            GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Return);
        GameHost.Press(KeyCode.LeftArrow);
        GameHost.Press(KeyCode.LeftArrow);
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.LeftArrow);
        // The last argument is a decimal precision, so the values are compared to three places.
        Assert.Equal(0.8f, AudioPlayer("m_musicPlayer").volume, 3);
        Assert.Equal(0.9f, AudioPlayer("m_soundPrimaryPlayer").volume, 3);
        Assert.Equal(0.9f, AudioPlayer("m_soundSecondaryPlayer").volume, 3);
        // Only the music volume is read back from GameDataCenter.
        Assert.Equal(0.8f, GameDataCenter.musicVolume, 3);
        AssertNoExceptions();
    }

    [Fact]
    public void DebugerShowsTheFrameRateThatFpsCounts()
    {
        Boot();
        Set(Debuger.instance, "m_showFPS", true);
        GameHost.Wait(30);
        // With GameHost stepping 60 frames a second, the counter should settle at 60 within one
        // decimal place.
        Assert.Equal(60f, FPS.fps, 1);
        Assert.Contains("[gui] FPS: 60.0", screen.ToString());
        AssertNoExceptions();
    }

    [Fact]
    public void TestHelperWritesItsFileOnSAndReadsItOnL()
    {
        Boot();
        new GameObject("TestHelper").AddComponent<TestHelper>();
        GameHost.Press(KeyCode.S);
        // ReadString expects the length-prefixed string that BinaryWriter.Write(string) produces.
        using (var reader = new BinaryReader(File.OpenRead(dataPath + "/savedata.sav")))
            Assert.Equal("Hello Casey", reader.ReadString());
        var log = new StringWriter();
        var error = Console.Error;
        // Console.Error is redirected so the text printed when L loads the file can be checked,
        // and the finally block restores it even if the press throws.
        Console.SetError(log);
        try { GameHost.Press(KeyCode.L); }
        finally { Console.SetError(error); }
        Assert.Contains("Hello Casey", log.ToString());
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(Option.ScreenSize.Original, 320, 200)]
    [InlineData(Option.ScreenSize.Triple, 960, 600)]
    [InlineData(Option.ScreenSize.FullScreen, 1920, 1080)]
    public void LaterLaunchSetsTheSavedScreenSize(Option.ScreenSize size, int width, int height)
    {
        Boot();
        GameDataCenter.screenSize = size;
        SaveDataManager.instance.SaveSystemSaveDate();
        // The second boot has to read the system save written by the first and apply its size.
        Boot();
        GameHost.Wait(1);
        Assert.Equal(width, Screen.width);
        Assert.Equal(height, Screen.height);
        AssertNoExceptions();
    }

    [Fact]
    public void ScreenAspectKeepsTheCameraAtSixteenByNine()
    {
        BootInto(SceneType.IceFieldStage);
        var camera = Camera.main;
        // Setting a known resolution first gives ScreenAspect a fixed screen to fit. 384/216 is
        // 16:9, about 1.7778.
        ResolutionController.SetOriginalResolution();
        camera.gameObject.AddComponent<ScreenAspect>();
        Assert.Equal(384f / 216f, camera.aspect, 4);
        AssertNoExceptions();
    }

    [Fact]
    public void PlayTimeCountsWhileOnPlayAndTheSaveMenuStoresWhatTheLoadMenuShows()
    {
        Boot();
        GameDataCenter.SetPlayTime(3700f);
        GameManager.instance.isOnPlay = true;
        GameHost.Wait(1470);
        // 1470 frames at 60 per second are 24.5 s, so 3700 + 24.5 = 3724.5, checked within ±0.1.
        Assert.InRange(GameDataCenter.playTime, 3724.4f, 3724.6f);
        // The save menu stops the count; root row 1 opens the slots, slot 0 is empty.
        SceneManager.instance.LoadLevel(SceneType.SaveMenu);
        GameHost.Wait(130);
        float saved = GameDataCenter.playTime;
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Z);
        GameHost.Press(KeyCode.Z);
        Assert.True(File.Exists(dataPath + "/savedata0.sav"));
        GameHost.Wait(60);
        // Sixty more frames without change show that the save menu has stopped the count.
        Assert.Equal(saved, GameDataCenter.playTime);
        // Clearing the captured screen keeps earlier output from matching the load menu's label.
        screen.GetStringBuilder().Clear();
        SceneManager.instance.LoadLevel(SceneType.LoadMenu);
        GameHost.Wait(70);
        int s = (int)saved;
        // The label format is h:mm:ss, so 3724 seconds shows as 1:02:04.
        Assert.Contains($"[label m_playTimeLabel] {s / 3600}:{s % 3600 / 60:00}:{s % 60:00}", screen.ToString());
        AssertNoExceptions();
    }

    /// <summary>A track played once while a scene's intro is still playing keeps its own clip.</summary>
    [Fact]
    public void ATrackPlayedOnceDuringAnIntroKeepsItsClip()
    {
        BootInto(SceneType.FortnessEvent);
        GameHost.Wait(2);
        AudioManager.instance.PlayMusicWithNoLoop(MusicType.GameOver);
        // Ninety frames go past the point where the intro would hand over to its loop, so the
        // one-shot track must still be in place.
        GameHost.Wait(90);
        var music = AudioPlayer("m_musicPlayer");
        Assert.Equal("Audio/Music/track" + (int)MusicType.GameOver, music.clip.name);
        Assert.False(music.loop);
    }

    private static AudioSource AudioPlayer(string field)
    {
        return Get<AudioSource>(AudioManager.instance, field);
    }
}

/*
 * Drives start-up through GameHost. A first boot writes initial.sti, picks a language from a menu
 * and writes system.sav. A later boot must restore the settings saved by an earlier one. A key
 * press must skip the prologue to the title menu. Each test ends by asserting that no exceptions
 * occurred.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>First launch, later launch, prologue.</summary>
public class BootTests : GameTest
{
    [Fact]
    public void FirstLaunchChoosesLanguageWritesSystemSaveAndGoesToPrologue()
    {
        Boot();
        Assert.True(File.Exists(dataPath + "/initial.sti"));
        GameHost.Wait(130);
        // One step down from the first row, then Return, selects the language checked below,
        // Japanese.
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Return);
        Assert.True(WaitFor(() => scene == SceneType.Prologue));
        Assert.True(File.Exists(dataPath + "/system.sav"));
        Assert.Equal(Option.Language.Japanese, GameDataCenter.language);
        AssertNoExceptions();
    }

    [Fact]
    public void LaterLaunchRestoresSystemSaveAndGoesToPrologue()
    {
        Boot();
        try
        {
            // Each value set here differs from its default, so the next boot can only show it if
            // it was read from the system save.
            GameDataCenter.language = Option.Language.ChineseTraditional;
            GameDataCenter.screenSize = Option.ScreenSize.Triple;
            GameDataCenter.enableVibration = false;
            GameDataCenter.musicVolume = 0.3f;
            GameDataCenter.soundVolume = 0.7f;
            InputController.SetKey(InputController.ActionType.Jump, KeyCode.A);
            SaveDataManager.instance.SaveSystemSaveDate();
            InputController.instance.ResetDefaultKeyboardKey();   // a new process starts from the defaults

            Boot();
            Assert.True(WaitFor(() => scene == SceneType.Prologue));
            Assert.Equal(Option.Language.ChineseTraditional, GameDataCenter.language);
            // The Triple screen size is checked through the width it applies, 960.
            Assert.Equal(960, Screen.width);
            Assert.False(VibrationController.instance.enableVibration);
            // Jump was rebound to A before saving, so A here shows that the key map was loaded.
            Assert.Equal(KeyCode.A, InputController.Jump);
            Assert.Equal(0.3f, Volume("m_musicPlayer"));
            Assert.Equal(0.7f, Volume("m_soundPrimaryPlayer"));
            AssertNoExceptions();
        }
        finally
        {
            // The key bindings are reached statically and would carry into later tests, so the
            // defaults are restored even if an assertion fails.
            InputController.instance.ResetDefaultKeyboardKey();
        }
    }

    [Fact]
    public void PrologueSkipGoesToTitleMenu()
    {
        BootInto(SceneType.Prologue);
        GameHost.Wait(10);
        GameHost.Press(KeyCode.Return);
        Assert.True(WaitFor(() => scene == SceneType.TitleMenu));
        AssertNoExceptions();
    }

    /// <summary>
    /// Reads AudioManager's private AudioSource by its field name, so the restored volume is
    /// checked where it was applied.
    /// </summary>
    private static float Volume(string player)
    {
        return Get<AudioSource>(AudioManager.instance, player).volume;
    }
}

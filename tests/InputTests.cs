using UnityEngine;
using Xunit;

/// <summary>Input reaches the menus through InputController; a rebinding survives a restart.</summary>
public class InputTests : GameTest
{
    [Fact]
    public void StickPushMovesLanguageMenuOneStepAndReturnConfirms()
    {
        Boot();
        GameHost.Wait(130);
        Input.SetAxis(InputController.Vertical, -1f);
        GameHost.Wait(10);
        Input.SetAxis(InputController.Vertical, 0f);
        GameHost.Press(KeyCode.Return);
        Assert.Equal(Option.Language.Japanese, GameDataCenter.language);
        AssertNoExceptions();
    }

    [Fact]
    public void PadButtonConfirmsLanguageMenu()
    {
        Boot();
        GameHost.Wait(130);
        GameHost.Press(KeyCode.Joystick1Button0);   // read as JoystickButton0, any pad's button 0
        Assert.True(WaitFor(() => scene == SceneType.Prologue));
        AssertNoExceptions();
    }

    [Fact]
    public void KeyReboundInOptionsComesBackOnNextLaunch()
    {
        BootInto(SceneType.OptionMenu);
        try
        {
            GameHost.Wait(130);
            Press(KeyCode.DownArrow, 3);
            GameHost.Press(KeyCode.Return);          // row 3: keyboard config
            GameHost.Press(KeyCode.Return);          // its row 0 (Shot) waits for a key
            GameHost.Press(KeyCode.A);
            GameHost.Press(KeyCode.Escape);
            Press(KeyCode.DownArrow, 5);
            GameHost.Press(KeyCode.Return);          // row 8: save system.sav and leave
            Assert.True(WaitFor(() => scene == SceneType.TitleMenu));

            InputController.instance.ResetDefaultKeyboardKey();   // a new process starts from the defaults
            Boot();
            Assert.True(WaitFor(() => scene == SceneType.Prologue));
            Assert.Equal(KeyCode.A, InputController.Shot);
            AssertNoExceptions();
        }
        finally
        {
            InputController.instance.ResetDefaultKeyboardKey();
        }
    }

    private static void Press(KeyCode key, int times)
    {
        for (int i = 0; i < times; i++)
            GameHost.Press(key);
    }
}

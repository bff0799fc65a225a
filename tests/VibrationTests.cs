/*
 * Checks that player one's left pad motor follows the vibration option. The option row turns
 * rumble on with a test pulse, and player damage rumbles only while vibration is enabled. Each
 * pulse falls back to zero within 30 frames. Motor reads the motor value through
 * XInputDotNetPure's GamePad.
 */
using UnityEngine;
using XInputDotNetPure;
using Xunit;

/// <summary>The pad rumbles only while vibration is on, and a one-shot pulse stops by itself.</summary>
public class VibrationTests : GameTest
{
    [Fact]
    public void OptionsVibrationRowTurnsRumbleOnWithPulseAndOff()
    {
        BootInto(SceneType.OptionMenu);
        // Setting the option off before the menu finishes opening puts the cursor on "off".
        GameDataCenter.enableVibration = false;
        GameHost.Wait(130);
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Return);              // row 1: vibration, cursor on "off"
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Return);              // "on": the test pulse
        Assert.True(GameDataCenter.enableVibration);
        Assert.Equal(1f, Motor());
        GameHost.Wait(30);
        // Thirty frames later the pulse has ended without any further call.
        Assert.Equal(0f, Motor());

        GameHost.Press(KeyCode.Return);
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Return);              // back to "off"
        Assert.False(GameDataCenter.enableVibration);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(true, 1f)]
    [InlineData(false, 0f)]
    public void PlayerHurtRumblesOnlyWhileVibrationIsOn(bool enabled, float rumble)
    {
        BootInto(SceneType.IceFieldStage);
        GameHost.Wait(1);
        // The flag is set after the first frame and before the damage, so only the tested value
        // decides the rumble.
        GameDataCenter.enableVibration = enabled;
        Find<PlayerAttribute>().ApplyDamage(5);
        Assert.Equal(rumble, Motor());
        GameHost.Wait(30);
        Assert.Equal(0f, Motor());
    }

    private static float Motor()
    {
        return GamePad.GetLeftMotor(PlayerIndex.One);
    }
}

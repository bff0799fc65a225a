// Stand-in for XInputDotNet (namespace XInputDotNetPure): the pad's rumble, kept as state per pad.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One }

    public static class GamePad
    {
        private static readonly float[] s_left = new float[4];

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            s_left[(int)playerIndex] = leftMotor;
        }

        public static float GetLeftMotor(PlayerIndex playerIndex) => s_left[(int)playerIndex];
    }
}

// Stand-in for the XInputDotNetPure pad library: four pads are plugged in, and what each one holds
// is set by the start from typed input. Vibration is written out, not felt. Not the library's code.
using UnityEngine;

namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    // Released is the default, so a fresh state has nothing pressed
    public enum ButtonState
    {
        Released,
        Pressed
    }

    public struct GamePadButtons
    {
        public ButtonState A, B, Start;
    }

    public struct GamePadDPad
    {
        public ButtonState Up, Down;
    }

    public struct GamePadThumbSticks
    {
        public StickValue Left;

        public struct StickValue
        {
            public float X, Y;
        }
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadDPad DPad;
        public GamePadThumbSticks ThumbSticks;
    }

    public static class GamePad
    {
        // What each pad holds now, set by the start
        public static readonly GamePadState[] states = new GamePadState[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return states[(int)playerIndex];
        }

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Engine.Log("pad " + playerIndex + " vibrates " + leftMotor.ToString("0.00") + " " + rightMotor.ToString("0.00"));
        }
    }
}

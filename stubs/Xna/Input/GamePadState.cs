// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Input game pad state types: plain values, as in XNA.
using System;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Only a subset of XNA's Buttons members is defined; DPadLeft, DPadRight, the shoulders, stick
    /// clicks and BigButton are absent.
    /// </summary>
    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        Start = 16,
        Back = 32,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768,
        LeftThumbstickLeft = 2097152,
        RightTrigger = 4194304,
        LeftTrigger = 8388608,
        RightThumbstickUp = 16777216,
        RightThumbstickDown = 33554432,
        RightThumbstickRight = 67108864,
        RightThumbstickLeft = 134217728,
        LeftThumbstickUp = 268435456,
        LeftThumbstickDown = 536870912,
        LeftThumbstickRight = 1073741824
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    public struct GamePadButtons
    {
        private Buttons buttons;

        public GamePadButtons(Buttons buttons)
        {
            this.buttons = buttons;
        }

        /// <summary>
        /// Only X and Back are exposed; XNA's GamePadButtons also has A, B, Y, Start and the
        /// others.
        /// </summary>
        public ButtonState X { get { return Get(Buttons.X); } }
        public ButtonState Back { get { return Get(Buttons.Back); } }

        private ButtonState Get(Buttons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadThumbSticks
    {
        private Vector2 left, right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            left = leftThumbstick;
            right = rightThumbstick;
        }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }

    public struct GamePadTriggers
    {
        private float left, right;

        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            left = leftTrigger;
            right = rightTrigger;
        }

        public float Left { get { return left; } }
        public float Right { get { return right; } }
    }

    public struct GamePadState
    {
        private const float StickThreshold = 0.5f;
        private const float TriggerThreshold = 0.25f;

        private GamePadThumbSticks thumbSticks;
        private GamePadTriggers triggers;
        private Buttons buttons;
        private bool isConnected;

        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
        {
            thumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
            triggers = new GamePadTriggers(leftTrigger, rightTrigger);
            this.buttons = 0;
            foreach (Buttons button in buttons)
            {
                this.buttons |= button;
            }
            isConnected = true;
        }

        /// <summary>
        /// There is no DPad or PacketNumber property as in XNA, so d-pad presses show only through
        /// IsButtonDown.
        /// </summary>
        public GamePadButtons Buttons { get { return new GamePadButtons(buttons); } }

        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }
        public GamePadTriggers Triggers { get { return triggers; } }
        public bool IsConnected { get { return isConnected; } }

        // As in XNA, the sticks and triggers also count as buttons past a threshold.
        public bool IsButtonDown(Buttons button)
        {
            return (AllButtons() & button) == button;
        }

        public bool IsButtonUp(Buttons button)
        {
            return (AllButtons() & button) == 0;
        }

        private Buttons AllButtons()
        {
            Buttons all = buttons;
            Vector2 left = thumbSticks.Left, right = thumbSticks.Right;
            if (left.X < -StickThreshold) all |= Input.Buttons.LeftThumbstickLeft;
            if (left.X > StickThreshold) all |= Input.Buttons.LeftThumbstickRight;
            if (left.Y > StickThreshold) all |= Input.Buttons.LeftThumbstickUp;
            if (left.Y < -StickThreshold) all |= Input.Buttons.LeftThumbstickDown;
            if (right.X < -StickThreshold) all |= Input.Buttons.RightThumbstickLeft;
            if (right.X > StickThreshold) all |= Input.Buttons.RightThumbstickRight;
            if (right.Y > StickThreshold) all |= Input.Buttons.RightThumbstickUp;
            if (right.Y < -StickThreshold) all |= Input.Buttons.RightThumbstickDown;
            if (triggers.Left > TriggerThreshold) all |= Input.Buttons.LeftTrigger;
            if (triggers.Right > TriggerThreshold) all |= Input.Buttons.RightTrigger;
            return all;
        }
    }
}

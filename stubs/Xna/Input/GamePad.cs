// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Input.GamePad: pad One follows the keys typed in the terminal
// (when stdin is one), pads Two..Four are not connected; tests set a pad's state with SetState.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        // A terminal reports presses only, so each press holds its control this long.
        private static readonly long HoldTicks = Stopwatch.Frequency * 15 / 100;

        private static readonly GamePadState?[] setStates = new GamePadState?[4];
        private static readonly Dictionary<ConsoleKey, long> heldUntil = new Dictionary<ConsoleKey, long>();
        private static Thread keyThread;

        /// <summary>
        /// No dead zone is applied, whereas XNA's GetState(PlayerIndex) uses an independent-axes
        /// dead zone; set states come back exactly as given, and the overload taking a
        /// GamePadDeadZone is absent.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            lock (heldUntil)
            {
                if (setStates[(int)playerIndex].HasValue)
                {
                    return setStates[(int)playerIndex].Value;
                }
            }
            if (playerIndex != PlayerIndex.One)
            {
                return new GamePadState();
            }
            if (Console.IsInputRedirected)
            {
                return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0);
            }
            return KeyState();
        }

        // Test hook (not in XNA): the pad reports this state until set again.
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            lock (heldUntil)
            {
                setStates[(int)playerIndex] = state;
            }
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            // Both motor speeds are ignored and nothing vibrates; the result depends only on
            // whether the pad reports itself connected.
            return GetState(playerIndex).IsConnected;
        }

        private static GamePadState KeyState()
        {
            List<Buttons> buttons = new List<Buttons>();
            Vector2 left = Vector2.Zero, right = Vector2.Zero;
            float rightTrigger = 0;
            lock (heldUntil)
            {
                if (keyThread == null)
                {
                    keyThread = new Thread(ReadKeys);
                    keyThread.IsBackground = true;
                    keyThread.Name = "GamePad keys";
                    keyThread.Start();
                }
                long now = Stopwatch.GetTimestamp();
                foreach (KeyValuePair<ConsoleKey, long> held in heldUntil)
                {
                    if (held.Value < now)
                    {
                        continue;
                    }
                    switch (held.Key)
                    {
                        case ConsoleKey.Enter: buttons.Add(Buttons.Start); break;
                        case ConsoleKey.Escape: buttons.Add(Buttons.Back); break;
                        case ConsoleKey.A: buttons.Add(Buttons.A); break;
                        case ConsoleKey.B: buttons.Add(Buttons.B); break;
                        case ConsoleKey.X: buttons.Add(Buttons.X); break;
                        case ConsoleKey.Y: buttons.Add(Buttons.Y); break;
                        case ConsoleKey.UpArrow: buttons.Add(Buttons.DPadUp); break;
                        case ConsoleKey.DownArrow: buttons.Add(Buttons.DPadDown); break;
                        case ConsoleKey.LeftArrow: left.X = -1; break;
                        case ConsoleKey.RightArrow: left.X = 1; break;
                        case ConsoleKey.PageUp: right.Y = 1; break;
                        case ConsoleKey.PageDown: right.Y = -1; break;
                        case ConsoleKey.Spacebar: rightTrigger = 1; break;
                    }
                }
            }
            return new GamePadState(left, right, 0, rightTrigger, buttons.ToArray());
        }

        private static void ReadKeys()
        {
            while (true)
            {
                ConsoleKey key = Console.ReadKey(true).Key;
                lock (heldUntil)
                {
                    heldUntil[key] = Stopwatch.GetTimestamp() + HoldTicks;
                }
            }
        }
    }
}

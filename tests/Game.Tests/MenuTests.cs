/*
 * Checks main-menu navigation, item selection and leaving, plus the crash screen. Each menu test
 * drives a GameDriver with pad presses and held stick states, then reads Main's static state, the
 * text of the drawn frame, and private fields through GameDriver.Get. The crash test runs
 * CrashDebugGame directly on a caught exception and sets pad state by hand for each frame.
 */
using System;
using AvatarOnslaught;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameTests
{
    public class MenuTests
    {
        /// <summary>
        /// Builds a pad state that uses only the Y axes of the left and right sticks; positive Y is
        /// up.
        /// </summary>
        static GamePadState Sticks(float leftY, float rightY)
        {
            return new GamePadState(new Vector2(0, leftY), new Vector2(0, rightY), 0, 0);
        }

        [Fact]
        public void SelectionWrapsAOpensTheItemAndBLeavesToStartClearingScores()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                Menu mainMenu = GameDriver.Get<Menu>(driver.Game, "mainMenu");
                Func<int> selected = () => GameDriver.Get<int>(mainMenu, "selectedIndex");
                Assert.Contains("\"Purchase\"", driver.Frame);

                // DPadUp on the first row wraps to the last row, index 7, which gives eight rows.
                driver.Press(Buttons.DPadUp);
                Assert.Equal(7, selected());
                // Holding the left stick down moves one row and wraps from 7 back to 0.
                driver.Hold(Sticks(-1, 0));
                Assert.Equal(0, selected());
                // Holding the right stick up also moves the selection, from 0 back to 7, so one
                // DPadUp then lands on 6.
                driver.Hold(Sticks(0, 1));
                driver.Press(Buttons.DPadUp);
                Assert.Equal(6, selected());

                // Row 6 is Credits.
                driver.Press(Buttons.A);
                Assert.Equal(menu.Credits, Main.CurrentMenu);
                driver.Press(Buttons.B);
                Assert.Equal(menu.Main, Main.CurrentMenu);
                Assert.NotEmpty(Main.Live.WorldsBest);

                // B on the main menu goes back to the start screen, releases the controlling pad,
                // and empties both score lists.
                driver.Press(Buttons.B);
                Assert.Equal(GameState.Start, Main.GameState);
                Assert.Null(GameHelper.ControllingPlayer);
                Assert.Empty(Main.Live.WorldsBest);
                Assert.Empty(Main.Live.FriendsBest);
                Assert.Contains("[Menu/Press Start]", driver.Frame);
            }
        }

        [Fact]
        public void FullVersionDropsPurchaseAndKeepsTheItemsBelowIt()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                // Trial mode is switched off after the menu is reached, and one step redraws the
                // menu without the Purchase row.
                Guide.SimulateTrialMode = false;
                driver.Step();
                Assert.DoesNotContain("\"Purchase\"", driver.Frame);

                // Two rows down from Play would be Purchase in the trial; without that row they
                // land on Options.
                driver.Press(Buttons.DPadDown);
                driver.Press(Buttons.DPadDown);
                driver.Press(Buttons.A);
                Assert.Equal(menu.Options, Main.CurrentMenu);
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void ExitLeavesTheGame()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                // Seven rows down from Play reaches Exit, index 7.
                for (int i = 0; i < 7; i++) driver.Press(Buttons.DPadDown);
                Assert.False(driver.Game.ExitRequested);

                driver.Press(Buttons.A);
                Assert.True(driver.Game.ExitRequested);
            }
        }

        [Fact]
        public void CrashScreenShowsTheExceptionAndBackExits()
        {
            Exception error;
            try
            {
                // Throwing and catching gives the exception a stack trace before it is handed to
                // the crash game.
                throw new InvalidOperationException("wave list empty");
            }
            catch (Exception e)
            {
                error = e;
            }
            using (CrashDebugGame crash = new CrashDebugGame(error))
            {
                crash.RunOneFrame();
                crash.RunOneFrame();
                Assert.Contains("System.InvalidOperationException", GraphicsDevice.LastFrameLine);
                Assert.Contains("\"wave list empty\"", GraphicsDevice.LastFrameLine);
                Assert.False(crash.ExitRequested);

                // Back is held for a single frame and then released.
                GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.Back));
                crash.RunOneFrame();
                GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0));
                Assert.True(crash.ExitRequested);
            }
        }
    }
}

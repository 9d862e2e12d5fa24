/*
 * Drives the game frame by frame through a GameDriver to check how a Start press on the title
 * screen picks the controlling pad. The first test goes from loading to the menu on pad one and
 * checks the menu entries and the first leaderboard name. The second presses Start on pad two
 * while no profile is signed in there, expects nothing to change, then signs a profile in on that
 * pad and expects it to take control.
 */
using AvatarOnslaught;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameTests
{
    public class StartTests
    {
        [Fact]
        public void StartOnSignedInPadTakesControlAndOpensTheMenu()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.WaitForLoading();
                driver.StepUntil(() => Main.GameState == GameState.Start);
                // A few more frames pass after the state switches so that driver.Frame holds the
                // press-start prompt when it is read.
                driver.Step(5);
                Assert.Contains("[Menu/Press Start]", driver.Frame);

                driver.ToMenu();

                Assert.Equal(PlayerIndex.One, GameHelper.ControllingPlayer);
                Assert.Contains("\"Play\"", driver.Frame);
                Assert.Contains("\"Purchase\"", driver.Frame);
                Assert.Equal("Player A", Main.Live.WorldsBest[0].GamerTag);
            }
        }

        [Fact]
        public void StartOnEmptyPadTakesNoControlUntilItsProfileSignsIn()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.WaitForLoading();
                driver.StepUntil(() => Main.GameState == GameState.Start);
                // Pad two has no signed-in profile yet, so this press is expected to leave the
                // controlling player unset and the game on the start screen.
                driver.Press(Buttons.Start, PlayerIndex.Two);
                driver.Step(5);

                Assert.Null(GameHelper.ControllingPlayer);
                Assert.Equal(GameState.Start, Main.GameState);
                Assert.Contains("[Menu/Press Start]", driver.Frame);

                // Once a profile signs in on that pad, its Start takes control.
                SignedInGamer.SignIn(PlayerIndex.Two, "Player Two");
                driver.Press(Buttons.Start, PlayerIndex.Two);
                // StepUntil keeps advancing frames until the state reaches Menu, which the test
                // expects only after a signed-in pad presses Start.
                driver.StepUntil(() => Main.GameState == GameState.Menu);

                Assert.Equal(PlayerIndex.Two, GameHelper.ControllingPlayer);
                Assert.Equal("Player Two", Main.Live.PersonalBest.GamerTag);
            }
        }
    }
}

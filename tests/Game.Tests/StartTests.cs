using AvatarOnslaught;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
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
                driver.StepUntil(() => Main.GameState == GameState.Start);
                driver.Step(5);
                Assert.Contains("[Menu/Press Start]", driver.Frame);

                driver.ToMenu();

                Assert.Equal(PlayerIndex.One, GameHelper.ControllingPlayer);
                Assert.Contains("\"Play\"", driver.Frame);
                Assert.Contains("\"Purchase\"", driver.Frame);
                Assert.Equal("Player A", Main.Live.WorldsBest[0].GamerTag);
            }
        }
    }
}

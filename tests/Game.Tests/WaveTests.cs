/*
 * Checks how waves advance, by playing a live game through GameDriver and by calling a separate
 * WaveManager, EndOfWave banner and LevelUpMenu directly. The tests cover clearing a wave, the
 * level-up menu, the end-of-wave bonus, the enemy mix and extra lives for the first nine waves,
 * and the upgrade caps. LevelUps and Guide.SimulateTrialMode are static, so a test that changes
 * the trial flag puts it back in a finally block.
 */
using System;
using AvatarOnslaught;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameTests
{
    public class WaveTests
    {
        [Fact]
        public void AClearedWaveOpensTheLevelUpMenuThenPaysTheBonusAndStartsTheNextWave()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                WaveManager waves = driver.Waves;
                Enemy[] wave = Play.Visible(driver);
                Play.Kill(driver, wave[0]);
                Play.Kill(driver, wave[1]);

                // Waits up to 400 frames for the level-up menu to show once both units of wave 1
                // are dead, then steps once more so driver.Frame shows it.
                driver.StepUntil(() => waves.levelUpMenu.isVisible, 400);
                driver.Step();
                Assert.Contains("\"Level Up\"", driver.Frame);
                Assert.Contains("\"Running Speed\"", driver.Frame);
                Assert.Contains("[Menu/LevelUp]", driver.Frame);

                // The cursor starts on Running Speed, so A spends this visit's one point there.
                driver.Press(Buttons.A);
                Assert.Equal(1, LevelUps.RunningSpeed);
                Assert.Contains("[Menu/Continue]", driver.Frame);

                // Main's pause toggle sees Start first: the first press pauses over the menu, the
                // second resumes and closes it.
                driver.Press(Buttons.Start);
                driver.Press(Buttons.Start);
                Assert.False(waves.levelUpMenu.isVisible);

                // The banner for wave 2 pays 2 x 100 times the multiplier, then wave 2 begins.
                Player player = driver.Player;
                int score = player.Score;
                // Example: with a multiplier of 3, the wave 2 banner adds 2 x 100 x 3 = 600 before
                // ActiveWave turns 2.
                driver.StepUntil(() => waves.ActiveWave == 2, 300);
                Assert.Equal(score + 200 * player.Multiplier, player.Score);
                // Wave 2 starts with three soldiers and nothing else, matching the second column
                // of the table in the next test.
                Assert.Equal(3, Play.Visible(driver).Length);
                driver.Step();
                Assert.Contains("\"Wave 2\"", driver.Frame);
                Assert.Contains("\"" + player.Multiplier + " x 200 = " + 200 * player.Multiplier + "\"", driver.Frame);
            }
        }

        [Fact]
        public void NextWaveGrowsEachTypeAddsRunnersShieldsAndGrenadersLateAndGivesALifeEveryFourth()
        {
            using (GameDriver driver = new GameDriver().ToMenu())
            {
                // A fresh manager is loaded and reset so its wave counter starts at zero apart
                // from the one the driver runs.
                WaveManager waves = new WaveManager();
                waves.LoadContent(driver.Game);
                waves.Reset();
                Player player = driver.Player;
                // Column i is wave i + 1. Example: wave 9 has 23 + 7 + 6 + 3 = 39 units, and lives
                // go from 3 to 4 at wave 4 and to 5 at wave 8.
                int[] soldiers = { 2, 3, 4, 6, 8, 10, 13, 17, 23 };
                int[] runners = { 0, 0, 0, 1, 2, 3, 4, 5, 7 };
                int[] shields = { 0, 0, 0, 0, 0, 2, 3, 4, 6 };
                int[] grenaders = { 0, 0, 0, 0, 0, 0, 0, 0, 3 };
                int[] lives = { 3, 3, 3, 4, 4, 4, 4, 5, 5 };

                for (int i = 0; i < 9; i++)
                {
                    // Hiding every enemy before each call leaves the field empty, so the visible
                    // counts below come only from the newly started wave.
                    foreach (Enemy e in waves.enemies)
                        e.Reset();
                    waves.NextWave(player);
                    Assert.Equal(i + 1, waves.ActiveWave);
                    Assert.Equal(soldiers[i], Count(waves, EnemyType.soldier, "RemSoldiers"));
                    Assert.Equal(runners[i], Count(waves, EnemyType.runner, "RemRunners"));
                    Assert.Equal(shields[i], Count(waves, EnemyType.cannon, "RemCannons"));
                    Assert.Equal(grenaders[i], Count(waves, EnemyType.grenader, "RemGrenaders"));
                    // At most 16 units are visible at once and the rest wait in the queued
                    // counters. Wave 6 shows all 15, while wave 7 has 20 and shows 16.
                    Assert.Equal(Math.Min(16, soldiers[i] + runners[i] + shields[i] + grenaders[i]), Array.FindAll(waves.enemies, e => e.isVisible).Length);
                    Assert.Equal(lives[i], player.Lives);
                }
            }
        }

        /// <summary>Units of a type on the field plus those still queued.</summary>
        static int Count(WaveManager waves, EnemyType type, string queued)
        {
            // Adds the visible units of the type to the manager's queued counter, which is read by
            // its field name.
            return Array.FindAll(waves.enemies, e => e.isVisible && e.EnemyType == type).Length + GameDriver.Get<int>(waves, queued);
        }

        [Fact]
        public void EndOfWaveAddsWaveTimesHundredTimesTheMultiplierButNotOnTheFirstWave()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                // Each Update gets a fixed 1/60-second step, so the frame count reads as time at
                // 60 frames per second.
                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));
                EndOfWave banner = new EndOfWave();
                banner.LoadContent(driver.Game);
                banner.isFirstWave = false;
                banner.isEnabled = true;
                // Wave 3 with multiplier 4 pays 3 x 400 = 1200, so the score goes from 100 to
                // 1300. The banner should finish in roughly 110 to 118 frames.
                banner.Reset(3, 4);
                int score = 100;
                int frames = 0;
                for (; banner.isEnabled && frames < 600; frames++) banner.Update(frame, ref score);
                Assert.Equal(100 + 3 * 400, score);
                Assert.InRange(frames, 110, 118);
                driver.Step();
                Assert.Contains("\"3 x 400 = 1200\"", driver.Frame);

                // The first wave's banner only says "Defend the Line".
                banner.isFirstWave = true;
                // This Reset takes no wave or multiplier, and the state is put back to FlyIn by
                // hand so the banner plays from the start.
                banner.Reset();
                banner.isEnabled = true;
                banner.state = EndOfWave.State.FlyIn;
                for (frames = 0; banner.isEnabled && frames < 600; frames++) banner.Update(frame, ref score);
                // The first-wave banner adds nothing, so the score stays at 1300.
                Assert.Equal(1300, score);
            }
        }

        [Fact]
        public void LevelUpsGiveOnePointAVisitCappedAtTwoInTheTrialAndFiveInTheFullVersion()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                LevelUpMenu menu = driver.Waves.levelUpMenu;
                // After 150 frames every enemy is hidden, so the wave counts as cleared and the
                // menu opens within 10 frames.
                driver.Step(150);
                foreach (Enemy e in driver.Waves.enemies)
                    e.Reset();
                driver.StepUntil(() => menu.isVisible, 10);

                // Trial: a third point is refused and the purchase popup opens.
                LevelUps.RunningSpeed = 2;
                driver.Press(Buttons.A);
                Assert.Equal(2, LevelUps.RunningSpeed);
                Assert.Contains("Press Y to unlock more", driver.Frame);
                // added stays false because the visit's point has not been spent.
                Assert.False(menu.added);

                // Another row takes the visit's one point; a further A adds nothing.
                driver.Press(Buttons.DPadDown);
                driver.Press(Buttons.A);
                driver.Press(Buttons.A);
                Assert.Equal(1, LevelUps.BalloonSpeed);
                Assert.True(menu.added);

                // Switches to full-version behaviour. The finally block restores trial mode
                // because the flag is static and other tests expect a trial game.
                Guide.SimulateTrialMode = false;
                try
                {
                    // Reset gives the menu a new point to spend on this visit.
                    menu.Reset();
                    driver.Press(Buttons.A);
                    Assert.Equal(3, LevelUps.RunningSpeed);
                    Assert.DoesNotContain("Press Y to unlock more", driver.Frame);

                    menu.Reset();
                    // Five is the full-version cap, so A is refused and the point stays unspent.
                    LevelUps.RunningSpeed = 5;
                    driver.Press(Buttons.A);
                    Assert.Equal(5, LevelUps.RunningSpeed);
                    Assert.False(menu.added);

                    // With every upgrade at 5 only Continue is left.
                    LevelUps.BalloonSpeed = LevelUps.RateOfFire = LevelUps.ReloadTime = LevelUps.Ammo = 5;
                    // One frame is enough for the menu to see that no row can take a point and
                    // mark the visit as done.
                    driver.Step();
                    Assert.True(menu.added);
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            }
        }
    }
}

/*
 * End-to-end checks of the game's rules. They run the game through GameDriver frame by frame and
 * read the results from game fields and from the text of the last drawn frame. Play wraps pad One:
 * Pad builds a state, MoveTo steers the player with the left stick in a feedback loop, and Kill
 * and Throw pull the right trigger. Aside and Place freeze enemies at chosen spots, so shots and
 * balloons land where a check needs them. Each check opens a fresh GameDriver in a using block, so
 * its storage folder is removed at the end. The frame counts assume 60 frames a second: 0.5 s is
 * 30 frames and 2.3 s is about 138.
 */
using System;
using System.IO;
using AvatarOnslaught;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameTests
{
    /// <summary>Moves and throws on pad One like a player.</summary>
    static class Play
    {
        /// <summary>
        /// stickX moves the left stick sideways. trigger fills the fourth argument, the right
        /// trigger, which the game reads as a throw. Buttons are held as given.
        /// </summary>
        public static GamePadState Pad(float stickX = 0, float trigger = 0, params Buttons[] buttons)
        {
            return new GamePadState(new Vector2(stickX, 0), Vector2.Zero, 0, trigger, buttons);
        }

        /// <summary>Holds the left stick toward x until the player stands there.</summary>
        public static void MoveTo(GameDriver driver, float x)
        {
            // This is a proportional steer. The stick is eight times the remaining distance,
            // clamped to ±1, so the player runs at full speed until 0.125 units out and then
            // slows; 0.05 units away gives 0.4. The pad state is set inside the condition, so it
            // is refreshed before every frame. If the player has not arrived after 600 frames, a
            // TimeoutException is thrown.
            driver.StepUntil(() =>
            {
                float distance = x - driver.Player.Position.X;
                GamePad.SetState(PlayerIndex.One, Pad(MathHelper.Clamp(distance * 8, -1, 1)));
                return Math.Abs(distance) < 0.02f;
            }, 600);
            // The last stick value set is small but not zero, so the pad is released to stop the
            // player drifting.
            driver.Release();
        }

        /// <summary>Stands in the enemy's lane and holds the trigger until it falls.</summary>
        public static void Kill(GameDriver driver, Enemy enemy)
        {
            // Shots leave 0.15 to the right of the player, as lane in the scoring check shows.
            // Standing 0.15 left of the enemy therefore puts it in the line of fire.
            MoveTo(driver, enemy.Position.X - 0.15f);
            // The trigger stays fully down, so throws repeat at the rate of fire until the enemy
            // falls or 600 frames pass.
            GamePad.SetState(PlayerIndex.One, Pad(0, 1));
            driver.StepUntil(() => !enemy.isAlive, 600);
            driver.Release();
        }

        /// <summary>Waits out the rate of fire, then one pull of the trigger.</summary>
        public static void Throw(GameDriver driver)
        {
            // 30 frames are 0.5 s, the base gap between throws, so the pull below is not swallowed
            // by the last throw's wait.
            driver.Step(30);
            // Hold presses for one frame and releases for one, giving a single pull.
            driver.Hold(Pad(0, 1));
        }

        public static Enemy[] Visible(GameDriver driver)
        {
            // The enemies array also holds enemies that are not shown; only the visible ones are
            // in play.
            return Array.FindAll(driver.Waves.enemies, e => e.isVisible);
        }

        /// <summary>Stops the enemies deep in the field where their balloons hit no sandbag.</summary>
        public static void Aside(GameDriver driver)
        {
            // X is squeezed toward 3: an enemy at -2 goes to 2.8 and one at 4 goes to 3.4. This
            // keeps them apart while all stand at Z -16.
            foreach (Enemy e in Visible(driver))
                Place(e, 3f + e.Position.X / 10, -16f);
        }

        /// <summary>Stops an enemy at a spot of the field.</summary>
        public static void Place(Enemy enemy, float x, float z)
        {
            // Speed goes to 0 first, so the enemy stays where it is put.
            enemy.Speed = 0;
            enemy.Position = new Vector3(x, 0, z);
        }
    }

    public class GameplayTests
    {
        [Fact]
        public void PlayMovesThrowsScoresAHitAndLosesALifeAtTheLine()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                Enemy[] wave = Play.Visible(driver);
                // The first wave shows two enemies at once.
                Assert.Equal(2, wave.Length);
                Assert.Contains("\"Wave 1\"", driver.Frame);

                Play.Kill(driver, wave[0]);

                Player player = driver.Player;
                Assert.Equal(1, player.Hits);
                // Holding the trigger may throw more than once before the enemy falls, so only a
                // lower bound on shots holds.
                Assert.True(player.Shots >= 1);
                Assert.True(player.Score > 0);
                // One more frame, so the drawn text carries the new score.
                driver.Step();
                Assert.Contains("\"" + player.Score + "\"", driver.Frame);

                // Out of the other enemy's lane, its balloons miss; it walks to the line.
                Enemy last = wave[1];
                // X -3.4 or 5.1 takes the player to the side away from the enemy, judged by
                // whether the enemy stands right of X 1.
                Play.MoveTo(driver, last.Position.X > 1 ? -3.4f : 5.1f);
                // Once past Z -3.2 the enemy is close to the line.
                driver.StepUntil(() => last.Position.Z > -3.2f, 4000);
                int lives = player.Lives;
                // Within 60 more frames it leaves the field and costs one life, which is drawn as
                // x and the lives left.
                driver.StepUntil(() => !last.isVisible, 60);
                Assert.Equal(lives - 1, player.Lives);
                Assert.Contains("\"x" + player.Lives + "\"", driver.Frame);
            }
        }

        [Fact]
        public void HitsScoreByDepthTimesTheMultiplierWhichGrowsOnUnbrokenKills()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                // Behind the middle sandbag the enemies' balloons cannot break the chain.
                Play.MoveTo(driver, 0.8f);
                // The player's shots fly 0.15 to its right, so this is the X an enemy must stand
                // at to be hit.
                float lane = driver.Player.Position.X + 0.15f;
                Enemy[] wave = Play.Visible(driver);
                Enemy a = wave[0], b = wave[1];
                Player player = driver.Player;
                // Main.Multiplier is cleared when the chain breaks, as the balloon that flies off
                // below shows. Clearing it first makes the first kill leave the multiplier at 1;
                // each later kill in a row raises it after scoring.
                Main.Multiplier = false;

                // Z -6.5 is half way from 3 to -16: Lerp gives 5.5, truncated to 5.
                Play.Place(a, lane, -6.5f);
                // b waits far off to the right, out of the lane.
                Play.Place(b, 3.5f, -16f);
                Play.Throw(driver);
                driver.StepUntil(() => !a.isAlive, 300);
                Assert.Equal(5, player.Score);
                Assert.Equal(1, player.Multiplier);

                // The second kill in a row still scores at x1, then raises the multiplier.
                a.Reset(driver.Waves.enemies);
                Play.Place(a, -2.5f, -16f);
                // Z -16 is the far end of the depth scale and is worth 10 at x1.
                Play.Place(b, lane, -16f);
                Play.Throw(driver);
                driver.StepUntil(() => !b.isAlive, 300);
                Assert.Equal(5 + 10, player.Score);
                Assert.Equal(2, player.Multiplier);

                b.Reset(driver.Waves.enemies);
                Play.Place(b, 3.5f, -16f);
                // Z -3 is 6/19 of the way from 3 to -16. On the same scale that gives 1 + 9 × 6/19
                // ≈ 3.8, truncated to 3 and scored at x2, for a total of 21.
                Play.Place(a, lane, -3f);
                Play.Throw(driver);
                driver.StepUntil(() => !a.isAlive, 300);
                Assert.Equal(15 + 3 * 2, player.Score);
                Assert.Equal(3, player.Multiplier);

                // A balloon that flies off the field breaks the chain: the next kill scores at the
                // multiplier reached but does not raise it.
                a.Reset(driver.Waves.enemies);
                // Nothing stands in the lane now, so this throw flies off the field and clears
                // Main.Multiplier.
                Play.Place(a, -2.5f, -16f);
                Play.Throw(driver);
                driver.StepUntil(() => !Main.Multiplier, 300);
                Play.Place(b, lane, -16f);
                Play.Throw(driver);
                driver.StepUntil(() => !b.isAlive, 300);
                driver.Step();
                // 21 + 10 × 3 = 51, and the broken chain kept the multiplier at 3.
                Assert.Equal(21 + 10 * 3, player.Score);
                Assert.Equal(3, player.Multiplier);
                // The hit's points are drawn as +30 beside the multiplier x3.
                Assert.Contains("\"+30\"", driver.Frame);
                Assert.Contains("\"x3\"", driver.Frame);
            }
        }

        [Fact]
        public void HeldTriggerRepeatsAtTheRateOfFireAndTheClipReloads()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                Play.Aside(driver);
                Player player = driver.Player;
                driver.Step(30);

                // 0.5 s between throws: a press and one repeat in 54 frames.
                GamePad.SetState(PlayerIndex.One, Play.Pad(0, 1));
                // 54 frames are 0.9 s: throws come at 0 and 0.5 s, and the next would be due at
                // 1.0 s.
                driver.Step(54);
                driver.Release();
                driver.Step(60);
                Assert.Equal(2, player.Shots);
                // Two balls of a ten-ball clip have been used.
                Assert.Contains("\"8/10\"", driver.Frame);

                // Each rate level-up takes 0.05 s off: 0.4 s gives two repeats in 54 frames.
                LevelUps.RateOfFire = 2;
                GamePad.SetState(PlayerIndex.One, Play.Pad(0, 1));
                driver.Step(54);
                driver.Release();
                Assert.Equal(5, player.Shots);

                // B reloads a part-used clip; nothing is thrown until it is done, 2.3 s later.
                driver.Press(Buttons.B);
                Assert.True(player.reloading);
                Assert.Contains("\"RELOADING\"", driver.Frame);
                GamePad.SetState(PlayerIndex.One, Play.Pad(0, 1));
                driver.Step(60);
                Assert.Equal(5, player.Shots);
                driver.Release();
                // These are the reload frames so far: the two of Press and the 60 with the trigger
                // held.
                int frames = 62;
                for (; player.reloading; frames++) driver.Step();
                // 2.3 s at 60 frames a second is 138 frames; the range allows a frame or two
                // either way.
                Assert.InRange(frames, 137, 140);

                // An emptied clip reloads by itself; ammo and reload level-ups give 12 shots and 1.8 s.
                LevelUps.Ammo = 1;
                // Two reload level-ups bring 2.3 s down to the 1.8 s checked below.
                LevelUps.ReloadTime = 2;
                GamePad.SetState(PlayerIndex.One, Play.Pad(0, 1));
                // The trigger stays down through the whole clip, so reloading starts as soon as
                // the clip empties.
                driver.StepUntil(() => player.reloading, 600);
                // The 5 earlier shots plus the 12 of the enlarged clip.
                Assert.Equal(5 + 12, player.Shots);
                driver.Release();
                frames = 0;
                for (; player.reloading; frames++) driver.Step();
                // 1.8 s is 108 frames.
                Assert.InRange(frames, 106, 110);
                driver.Step();
                // After the reload the full 12-ball clip is drawn.
                Assert.Contains("\"12/12\"", driver.Frame);
            }
        }

        [Fact]
        public void SandbagsStopBalloonsWhileMoreThanOneBagStandsThenABalloonCostsALife()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                Play.Aside(driver);
                Play.MoveTo(driver, 0.8f);
                // Index 1 is the middle sandbag, the one in front of X 0.8.
                Sandbags middle = driver.Waves.sandbags[1];
                // enemyBullets is private, so it is read through reflection; the balloon at index
                // 4 is fired by hand below.
                Bullet balloon = GameDriver.Get<Bullet[]>(driver.Waves, "enemyBullets")[4];
                Player player = driver.Player;
                // The chain flag is set, so it can be checked whether blocked balloons leave it
                // standing.
                Main.Multiplier = true;

                // The balloon is fired from Z -5 in the player's lane at X 0.8, so its path
                // crosses the middle sandbag.
                balloon.Shoot(new Vector3(0.8f, 0, -5f), false);
                driver.StepUntil(() => !balloon.isShooting, 120);
                // The bags took the hit: one bag is gone and no life is lost.
                Assert.Equal(9, middle.numBags);
                Assert.Equal(3, player.Lives);

                // With two bags the balloon is still blocked, and the hit leaves one.
                middle.numBags = 2;
                balloon.Shoot(new Vector3(0.8f, 0, -5f), false);
                driver.StepUntil(() => !balloon.isShooting, 120);
                Assert.Equal(1, middle.numBags);
                Assert.Equal(3, player.Lives);
                // Blocked balloons leave the chain unbroken.
                Assert.True(Main.Multiplier);

                // The last bag lets the balloon through to the player.
                balloon.Shoot(new Vector3(0.8f, 0, -5f), false);
                driver.StepUntil(() => !balloon.isShooting, 120);
                // Nothing is taken from the last bag; instead the player loses a life and
                // Main.Multiplier is cleared.
                Assert.Equal(1, middle.numBags);
                Assert.Equal(2, player.Lives);
                Assert.False(Main.Multiplier);
                driver.Step();
                // Lives are drawn as x followed by the count, now 2.
                Assert.Contains("\"x2\"", driver.Frame);
            }
        }

        [Fact]
        public void OvertakingTheWorldsBestShowsANotice()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                // The bundled list runs from Player A (48000) down to Player E (8000).
                driver.Player.Score = 9000;
                driver.Step(10);
                Assert.DoesNotContain("overtook", driver.Frame);

                driver.Player.Score = 48001;
                driver.Step(10);
                Assert.Contains("\"You just overtook Player A\"", driver.Frame);

                // A notice given as a format and its arguments shows the formatted text.
                Main.LiveDisplayMessage.ShowMessage("{0} just got to wave {1}", Color.Yellow, "Remote Two", 9);
                driver.Step();
                Assert.Contains("\"Remote Two just got to wave 9\"", driver.Frame);
            }
        }

        [Fact]
        public void HoldingXInASandbagsBoxAddsABagEachTimeTheBarFills()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                Play.Aside(driver);
                Sandbags middle = driver.Waves.sandbags[1];
                // Seven of ten bags, so there is room to repair.
                middle.numBags = 7;
                Play.MoveTo(driver, 0.8f);
                driver.Step();
                // Standing in the middle sandbag's box with bags missing draws the Repair icon.
                Assert.Contains("[GUI/Repair]", driver.Frame);

                GamePad.SetState(PlayerIndex.One, Play.Pad(0, 0, Buttons.X));
                // Ten frames into holding X, the REPAIRING text shows.
                driver.Step(10);
                Assert.Contains("\"REPAIRING\"", driver.Frame);
                // Two bags go on within 150 frames, each after about a second of holding.
                driver.StepUntil(() => middle.numBags == 9, 150);
                driver.Release();
            }
        }

        [Fact]
        public void RepairTakesASecondOfHoldingDrainsWhenLetGoAndStopsAtTenBags()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                Play.Aside(driver);
                Sandbags middle = driver.Waves.sandbags[1];
                middle.numBags = 5;
                Play.MoveTo(driver, 0.8f);
                GamePadState holdX = Play.Pad(0, 0, Buttons.X);

                GamePad.SetState(PlayerIndex.One, holdX);
                // X is held for 45 frames, three quarters of a second, and then let go for 100
                // frames.
                driver.Step(45);
                driver.Release();
                driver.Step(100);
                GamePad.SetState(PlayerIndex.One, holdX);
                driver.Step(45);
                // After another 45 frames there are still 5 bags, so the first hold's progress
                // drained while X was up.
                Assert.Equal(5, middle.numBags);
                driver.Step(30);
                // 30 more frames, 75 of unbroken holding, add one bag; one bag therefore needs
                // between 45 and 75 frames.
                Assert.Equal(6, middle.numBags);

                middle.numBags = 10;
                // X is still held, but at ten bags nothing is added and neither the REPAIRING text
                // nor the icon is drawn.
                driver.Step(120);
                Assert.Equal(10, middle.numBags);
                Assert.DoesNotContain("REPAIRING", driver.Frame);
                Assert.DoesNotContain("[GUI/Repair]", driver.Frame);

                // Outside every sandbag's box X does nothing.
                middle.numBags = 5;
                // X -1.5 lies outside every sandbag's box.
                Play.MoveTo(driver, -1.5f);
                GamePad.SetState(PlayerIndex.One, holdX);
                driver.Step(120);
                Assert.Equal(5, middle.numBags);
                driver.Release();
            }
        }

        [Fact]
        public void AGrenaderThrowsSmokeThatLastsSixteenSeconds()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                // A new run starts with a blank grenade rolled off the field at X -50; its smoke
                // has to clear first.
                WaveManager waves = driver.Waves;
                // smokeGranade is private and is read through reflection; the same object is
                // thrown again later.
                SmokeGranade grenade = GameDriver.Get<SmokeGranade>(waves, "smokeGranade");
                // Up to 1500 frames are allowed for the blank grenade's smoke to clear.
                driver.StepUntil(() => !grenade.isVisible, 1500);

                // The wave's enemies give way to one grenader, as from the ninth wave on.
                foreach (Enemy e in waves.enemies)
                    e.Reset();
                // Only enemies[0] comes back, now as a grenader.
                Enemy grenader = waves.enemies[0];
                grenader.EnemyType = EnemyType.grenader;
                grenader.Reset(waves.enemies);

                driver.StepUntil(() => grenade.isVisible, 300);
                // The grenade appears at the grenader's X minus 0.15, compared to three decimal
                // places.
                Assert.Equal(grenader.Position.X - 0.15f, grenade.Position.X, 3);
                driver.StepUntil(() => GameDriver.Get<bool>(waves, "isSmokeEnabled"), 300);
                // A second into the smoke, both smoke textures are drawn.
                driver.Step(60);
                Assert.Contains("[Particles/Smoke]", driver.Frame);
                Assert.Contains("[Particles/Smoke2]", driver.Frame);

                // The 60 frames already stepped count toward the smoke's life. 16 s is 960 frames,
                // so the range 958 to 963 allows a frame or so either way.
                int frames = 60;
                for (; GameDriver.Get<bool>(waves, "isSmokeEnabled"); frames++) driver.Step();
                Assert.InRange(frames, 958, 963);
                // When the smoke clears, the grenade is gone too.
                Assert.False(grenade.isVisible);
            }
        }

        [Fact]
        public void StartPausesBackToGameResumesBackToMenuLeaves()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                Enemy enemy = Play.Visible(driver)[0];
                driver.Press(Buttons.Start);
                Assert.True(Main.isPaused);
                Assert.Contains("\"Pause\" \"Back to Game\" \"Back to Menu\"", driver.Frame);
                float z = enemy.Position.Z;
                driver.Step(30);
                // 30 paused frames leave the enemy where it was.
                Assert.Equal(z, enemy.Position.Z);

                // A on the first entry, Back to Game, resumes play; the enemy moves again during
                // the two frames of Press.
                driver.Press(Buttons.A);
                Assert.False(Main.isPaused);
                Assert.True(enemy.Position.Z > z);
                Assert.DoesNotContain("Back to Game", driver.Frame);

                driver.Press(Buttons.Start);
                // Start, then down to Back to Menu, then A: the run is left for the main menu,
                // unpaused.
                driver.Press(Buttons.DPadDown);
                driver.Press(Buttons.A);
                Assert.False(Main.isPaused);
                Assert.Equal(GameState.Menu, Main.GameState);
                driver.Step();
                // One more frame draws the menu with Play.
                Assert.Contains("\"Play\"", driver.Frame);
            }
        }

        [Fact]
        public void GameOverShowsTheRunSavesTheScoreAndAStartsANewRun()
        {
            using (GameDriver driver = new GameDriver().ToGameplay())
            {
                Enemy[] wave = Play.Visible(driver);
                Play.Kill(driver, wave[0]);
                Player player = driver.Player;
                // The score from the single kill, to be looked for in the panel and in the saved
                // file.
                int score = player.Score;

                // On the last life, the other enemy reaching the line ends the run.
                player.Lives = 0;
                Play.MoveTo(driver, wave[1].Position.X > 1 ? -3.4f : 5.1f);
                driver.StepUntil(() => player.Lives < 0, 4000);
                // Two frames for the game-over panel to be drawn.
                driver.Step(2);
                // The frame lists each string once, so the panel's "Score" and score figure are
                // those the HUD drew first.
                Assert.Contains("\"Score\" \"" + score + "\"", driver.Frame);
                Assert.Contains("\"Game Over\" \"Wave\" \"Shots\" \"Hits\"", driver.Frame);
                // The frame ends with the shots, the single hit, then the panel's dotted line and
                // Continue icon.
                Assert.EndsWith("\"" + player.Shots + "\" \"1\" [Menu/DottedLine] [Menu/Continue]", driver.Frame);

                // The high-score file is searched for anywhere under the storage folder and must
                // exist exactly once.
                string[] saved = Directory.GetFiles(driver.StorageDir, "Top100.xml", SearchOption.AllDirectories);
                Assert.Single(saved);
                string xml = File.ReadAllText(saved[0]);
                Assert.Contains("Player One", xml);
                // The score appears as an element's text.
                Assert.Contains(">" + score + "<", xml);

                // A on the panel starts a new run from wave 1, with 3 lives and no score.
                driver.Press(Buttons.A);
                Assert.Equal(1, driver.Waves.ActiveWave);
                Assert.Equal(3, player.Lives);
                Assert.Equal(0, player.Score);
                Assert.Contains("\"Wave 1\"", driver.Frame);
                Assert.DoesNotContain("Game Over", driver.Frame);
            }
        }
    }
}

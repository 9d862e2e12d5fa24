/*
 * Checks the menu screens reached from the main menu, together with the trial purchase screen,
 * music fades, rumble and the network score merge. Open counts DPadDown presses from the current
 * selection and then presses A, so its row index only matches the trial layout while the selection
 * starts on Play. Stick holds the right stick for a number of frames and then releases it. The
 * asserts search the frame text for quoted strings and bracketed texture names, and read private
 * fields through GameDriver.Get.
 */
using System;
using System.IO;
using System.Linq;
using AvatarOnslaught;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameTests
{
    public class ScreenTests
    {
        // Main menu rows in the trial: Play, Scoreboard, Purchase, Options, Help, Games, Credits, Exit.
        static void Open(GameDriver driver, int row)
        {
            // Presses down from wherever the selection sits, so callers rely on it being on row 0,
            // or on the row they last left it.
            for (int i = 0; i < row; i++) driver.Press(Buttons.DPadDown);
            driver.Press(Buttons.A);
        }

        static void Stick(GameDriver driver, Vector2 right, int frames)
        {
            // Pad state is set directly instead of through Press, so the stick stays held for all
            // the given frames.
            GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, right, 0, 0));
            driver.Step(frames);
            driver.Release();
            // One more frame after the release lets the game see the stick back at rest.
            driver.Step();
        }

        [Fact]
        public void TrialLimitTurnsTheGameIntoThePurchaseScreen()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToGameplay();
                Assert.Contains("\"Remaining Time in Trial:\"", driver.Frame);

                // Steps until the purchase screen replaces the game; the total play time then has
                // to fall between 330 and 330.1 seconds.
                driver.StepUntil(() => driver.Frame.Contains("[Menu/PurchaseScreen]"));
                TimeSpan played = GameDriver.Get<TimeSpan>(driver.Game, "totalGameTime");
                Assert.InRange(played.TotalSeconds, 330, 330.1);
                Assert.Contains("[Menu/BackToDash]", driver.Frame);
                // The in-game score text is no longer drawn.
                Assert.DoesNotContain("\"Score\"", driver.Frame);

                // Y and B change neither the trial flag nor the game state, and the purchase
                // screen stays.
                driver.Press(Buttons.Y);
                driver.Press(Buttons.B);
                Assert.True(Guide.IsTrialMode);
                Assert.Equal(GameState.Gameplay, Main.GameState);
                Assert.Contains("[Menu/PurchaseScreen]", driver.Frame);

                // X on this screen exits the game.
                driver.Press(Buttons.X);
                Assert.True(driver.Game.ExitRequested);
            }
        }

        [Fact]
        public void ScoreboardMergesSavesSwitchesScrollsAndGoesBack()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                // Twelve network scores from 1000 to 12000, plus one at 90000.
                for (int i = 1; i <= 12; i++) Main.Live.WorldsBestNetworkList.Add(new Score("Net " + i, 1000 * i));
                Main.Live.WorldsBestNetworkList.Add(new Score("Net Top", 90000));

                // Opening the scoreboard merges the network list into the world list and saves: 5
                // defaults plus 13 received scores make 18 rows.
                Open(driver, 1);

                Assert.Equal(menu.Scoreboard, Main.CurrentMenu);
                Assert.Empty(Main.Live.WorldsBestNetworkList);
                Assert.Equal(18, Main.Live.WorldsBest.Count);
                string saved = File.ReadAllText(Directory.GetFiles(driver.StorageDir, "Top100.xml", SearchOption.AllDirectories).Single());
                Assert.Contains("Net Top", saved);
                Assert.Contains("\"Worlds Best\"", driver.Frame);
                Assert.Contains("\"1.\" \"Net Top\" \"90000\"", driver.Frame);
                Assert.Contains("[Menu/ViewFriendsBest]", driver.Frame);

                // 18 rows, 16 fit: holding the right stick down moves the list up by the two extra rows.
                Stick(driver, new Vector2(0, -1), 90);
                // After 90 frames of the stick held down, rows 1 and 2 are scrolled out of view.
                Assert.DoesNotContain("\"1.\"", driver.Frame);
                Assert.DoesNotContain("\"2.\"", driver.Frame);
                // Holding the stick up for 90 frames scrolls back to the first row.
                Stick(driver, new Vector2(0, 1), 90);
                Assert.Contains("\"1.\"", driver.Frame);

                // Y switches to the friends list, where no received score appears.
                driver.Press(Buttons.Y);
                Assert.Contains("\"Friends Best\"", driver.Frame);
                Assert.Contains("[Menu/ViewWorldsBest]", driver.Frame);
                Assert.Contains("\"Player One\"", driver.Frame);
                Assert.DoesNotContain("\"Net Top\"", driver.Frame);

                driver.Press(Buttons.B);
                Assert.Equal(menu.Main, Main.CurrentMenu);
                Assert.Contains("\"Play\"", driver.Frame);
            }
        }

        [Fact]
        public void PurchaseScreenInTrialOpensMarketplaceAndGoesBackOnAOrB()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                Open(driver, 2);
                Assert.Equal(menu.Purchase, Main.CurrentMenu);
                // Opened from the menu, the screen shows BuyNow but not BackToDash, which appears
                // only when the trial ends in play.
                Assert.Contains("[Menu/PurchaseScreen] [Menu/BuyNow]", driver.Frame);
                Assert.DoesNotContain("[Menu/BackToDash]", driver.Frame);

                driver.Press(Buttons.Y);
                Assert.True(Guide.IsTrialMode);
                Assert.Equal(menu.Purchase, Main.CurrentMenu);

                // A and B both go back; the second A reopens Purchase because the selection stays
                // on that row.
                driver.Press(Buttons.A);
                Assert.Equal(menu.Main, Main.CurrentMenu);
                driver.Press(Buttons.A);
                Assert.Equal(menu.Purchase, Main.CurrentMenu);
                driver.Press(Buttons.B);
                Assert.Equal(menu.Main, Main.CurrentMenu);
                Assert.Contains("\"Purchase\"", driver.Frame);
            }
        }

        [Fact]
        public void OptionsToggleSoundMusicAndRumbleAndReturn()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                Open(driver, 3);
                Assert.Equal(menu.Options, Main.CurrentMenu);
                Assert.Contains("\"SFX - On\"", driver.Frame);
                Assert.Contains("\"Music - On\"", driver.Frame);
                Assert.Contains("\"Rumble - On\"", driver.Frame);
                Assert.True(Main.SoundBank.IsInUse);

                // A on the first options row turns SFX off; each Open(driver, 1) then moves down
                // one row and toggles the next option, Music and then Rumble.
                driver.Press(Buttons.A);
                Open(driver, 1);
                Open(driver, 1);
                Assert.False(Settings.SFX);
                Assert.False(Settings.Music);
                Assert.False(Settings.Rumble);
                Assert.Contains("\"SFX - Off\"", driver.Frame);
                Assert.Contains("\"Music - Off\"", driver.Frame);
                Assert.Contains("\"Rumble - Off\"", driver.Frame);

                // The Music option stops the music, and it stays stopped.
                driver.Step(120);
                Assert.False(Main.SoundBank.IsInUse);

                // Up from Rumble to Music; A turns the music back on, and one more step lets it
                // start.
                driver.Press(Buttons.DPadUp);
                driver.Press(Buttons.A);
                driver.Step();
                Assert.True(Settings.Music);
                Assert.True(Main.SoundBank.IsInUse);
                Assert.Contains("\"Music - On\"", driver.Frame);

                // Two rows down from Music passes Rumble and reaches the fourth row, which goes
                // back to the main menu.
                Open(driver, 2);
                Assert.Equal(menu.Main, Main.CurrentMenu);
                // The main menu selection is still on Options, so zero downs and A reopens it.
                Open(driver, 0);
                Assert.Equal(menu.Options, Main.CurrentMenu);
                driver.Press(Buttons.B);
                Assert.Equal(menu.Main, Main.CurrentMenu);
            }
        }

        [Fact]
        public void HelpShowsItsPageAndGoesBackOnAOrB()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                Open(driver, 4);
                Assert.Equal(menu.Help, Main.CurrentMenu);
                Assert.Contains("[Menu/Help]", driver.Frame);
                driver.Press(Buttons.A);
                Assert.Equal(menu.Main, Main.CurrentMenu);
                driver.Press(Buttons.A);
                Assert.Equal(menu.Help, Main.CurrentMenu);
                driver.Press(Buttons.B);
                Assert.Equal(menu.Main, Main.CurrentMenu);
                Assert.DoesNotContain("[Menu/Help]", driver.Frame);
            }
        }

        [Fact]
        public void GamesStepsThroughSixImagesAndWraps()
        {
            string[] images = { "AvatarCannon", "AvatarRockets", "myFishtank", "myChristmas", "Fireplace", "Lighthouse" };
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                Open(driver, 5);
                Assert.Equal(menu.Games, Main.CurrentMenu);
                // The loop runs one step past the last image, so its final pass checks the wrap
                // back to the first image.
                for (int i = 0; i <= images.Length; i++)
                {
                    Assert.Contains("[Menu/Games/" + images[i % images.Length] + "]", driver.Frame);
                    Assert.Contains("[Menu/Games/Next]", driver.Frame);
                    driver.Press(Buttons.A);
                }
                Assert.Equal(menu.Games, Main.CurrentMenu);
                driver.Press(Buttons.B);
                Assert.Equal(menu.Main, Main.CurrentMenu);
            }
        }

        [Fact]
        public void CreditsShowTwoAvatarsAndGoBackOnAOrB()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                Open(driver, 6);
                Assert.Equal(menu.Credits, Main.CurrentMenu);
                // Thirty frames let the avatars move and animate before they are checked.
                driver.Step(30);
                Assert.Contains("[Menu/Credits/Credits]", driver.Frame);

                object credits = GameDriver.Get<object>(driver.Game, "credits");
                // Both avatars are private fields of the private credits object, read by
                // reflection.
                CreditsAvatar alpha = GameDriver.Get<CreditsAvatar>(credits, "gamerAlpha");
                CreditsAvatar bravo = GameDriver.Get<CreditsAvatar>(credits, "gamerBravo");
                Assert.Equal(-5.5650463f, alpha.Position.X);
                Assert.Equal(6.365046f, bravo.Position.X);
                AvatarRenderer renderer = GameDriver.Get<AvatarRenderer>(alpha, "avatarRenderer");
                // The renderer's world matrix follows the avatar's position.
                Assert.Equal(alpha.Position, renderer.World.Translation);
                // The animation has advanced since the screen opened.
                Assert.True(GameDriver.Get<AvatarAnimation>(bravo, "avatarAnimation").CurrentPosition > TimeSpan.Zero);

                driver.Press(Buttons.A);
                Assert.Equal(menu.Main, Main.CurrentMenu);
                driver.Press(Buttons.A);
                Assert.Equal(menu.Credits, Main.CurrentMenu);
                driver.Press(Buttons.B);
                Assert.Equal(menu.Main, Main.CurrentMenu);
            }
        }

        [Fact]
        public void SongsChangeWithAFadeAndThrowsAndHitsRumble()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                MusicPlayer music = Main.musicPlayer;
                driver.Step(150);
                Assert.Equal(2f, GameDriver.Get<float>(music, "timer"));

                // Play: the menu song fades out over two seconds before the game's song starts.
                driver.Press(Buttons.A);
                Assert.True(music.songHasChanged);
                int frames = 0;
                // Counts frames until the change flag clears, which must take 110 to 122 frames.
                for (; music.songHasChanged; frames++) driver.Step();
                Assert.InRange(frames, 110, 122);
                Assert.False(music.FadeOut);
                Assert.True(Main.SoundBank.IsInUse);
                driver.Step(30);
                // After thirty more frames the music timer lies between 0.4 and 0.6.
                Assert.InRange(GameDriver.Get<float>(music, "timer"), 0.4f, 0.6f);

                // A throw rumbles and the rumble fades out within about a third of a second.
                int shots = driver.Player.Shots;
                // Holding the right trigger fully throws exactly one shot.
                driver.Hold(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 1));
                Assert.Equal(shots + 1, driver.Player.Shots);
                Assert.InRange(Main.Rumble.X, 0.45f, 0.55f);
                driver.Step(11);
                Assert.Equal(Vector2.Zero, Main.Rumble);

                // An enemy balloon thrown from just in front of the player hits and rumbles fully.
                Bullet balloon = GameDriver.Get<Bullet[]>(driver.Waves, "enemyBullets")[0];
                int lives = driver.Player.Lives;
                balloon.Shoot(driver.Player.Position + new Vector3(0, 0, -0.2f), false);
                driver.Step();
                Assert.Equal(lives - 1, driver.Player.Lives);
                // A hit drives both motors to full.
                Assert.Equal(new Vector2(1, 1), Main.Rumble);
            }
        }

        [Fact]
        public void MergedScoresOnlyRiseStaySortedKeepAHundredAndFillPersonalAndFriendsBest()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                SignedInGamer me = Gamer.SignedInGamers[PlayerIndex.One];
                me.IsSignedInToLive = true;
                me.AddFriend("Pal");
                // Player B's 50000 raises its default, while Player A's 100 is below its default
                // 48000 and leaves it unchanged.
                Main.Live.WorldsBestNetworkList.Add(new Score("Player B", 50000));
                Main.Live.WorldsBestNetworkList.Add(new Score("Player A", 100));
                Main.Live.WorldsBestNetworkList.Add(new Score("Player One", 7000));
                Main.Live.WorldsBestNetworkList.Add(new Score("Pal", 9000));
                // 5 defaults, Player One, Pal and 120 bulk scores make 127 entries; capping at 100
                // drops the 27 lowest, Bulk 1 to Bulk 27.
                for (int i = 1; i <= 120; i++) Main.Live.WorldsBestNetworkList.Add(new Score("Bulk " + i, i));

                new TopScoreManager().AddNetworkScores();

                Assert.Empty(Main.Live.WorldsBestNetworkList);
                Assert.Equal(100, Main.Live.WorldsBest.Count);
                Assert.Equal("Player B", Main.Live.WorldsBest[0].GamerTag);
                Assert.Equal(48000, Main.Live.WorldsBest.Find(s => s.GamerTag == "Player A").Points);
                for (int i = 1; i < 100; i++) Assert.True(Main.Live.WorldsBest[i - 1].Points >= Main.Live.WorldsBest[i].Points);
                Assert.DoesNotContain(Main.Live.WorldsBest, s => s.GamerTag == "Bulk 1");
                Assert.Equal(7000, Main.Live.PersonalBest.Points);
                Assert.Equal("Pal", Main.Live.FriendsBest[0].GamerTag);
                // The friends list holds only Pal and the player's own 7000.
                Assert.Equal(2, Main.Live.FriendsBest.Count);
                Assert.Equal("Pal", Main.Live.MyFriendsBest.GamerTag);
                Assert.Equal(9000, Main.Live.MyFriendsBest.Points);
            }
        }

        [Fact]
        public void MusicAndRumbleSwitchedOffStayOffInTheGame()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                // Opens Options; the three Open(driver, 1) calls turn off Music, then Rumble, then
                // take the fourth row back to the menu, so SFX stays on.
                Open(driver, 3);
                Open(driver, 1);
                Open(driver, 1);
                Open(driver, 1);
                Assert.Equal(menu.Main, Main.CurrentMenu);

                // Three presses up from Options reach Play, and A starts the game.
                driver.Press(Buttons.DPadUp);
                driver.Press(Buttons.DPadUp);
                driver.Press(Buttons.DPadUp);
                driver.Press(Buttons.A);
                Assert.Equal(GameState.Gameplay, Main.GameState);
                // Two hundred frames into play, no music has started.
                driver.Step(200);
                Assert.False(Main.SoundBank.IsInUse);

                driver.Hold(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 1));
                Assert.Equal(1, driver.Player.Shots);
                // The throw still happens, but with Rumble off both motors stay at zero.
                Assert.Equal(Vector2.Zero, Main.Rumble);
            }
        }
    }
}

/*
 * Checks the world, personal and friends score lists kept by TopScoreManager in Main.Live. The
 * lists start from the default entries "Player A" to "Player E" that the assertions show. One test
 * saves through the scoreboard and copies Top100.xml into a fresh driver's storage before its menu
 * loads. The other tests call AddScore and read WorldsBest, PersonalBest, MyFriendsBest and
 * FriendsBest after each step.
 */
using System.IO;
using System.Linq;
using AvatarOnslaught;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameTests
{
    public class ScoreTests
    {
        /// <summary>
        /// Gamertags of the world list, in list order.
        /// </summary>
        static string[] Tags()
        {
            return Main.Live.WorldsBest.Select(s => s.GamerTag).ToArray();
        }

        [Fact]
        public void NextStartReadsTheSavedScoresBack()
        {
            string saved;
            string relative;
            using (GameDriver first = new GameDriver())
            {
                first.ToMenu();
                SignedInGamer me = Gamer.SignedInGamers[PlayerIndex.One];
                me.IsSignedInToLive = true;
                me.AddFriend("Buddy");
                // The game's own TopScoreManager, read by reflection.
                TopScoreManager scores = GameDriver.Get<TopScoreManager>(first.Game, "topScores");
                scores.AddScore("Player One", 5000);
                scores.AddScore("Buddy", 7000);

                // Opening the scoreboard saves.
                first.Press(Buttons.DPadDown);
                first.Press(Buttons.A);
                // The file may sit in any subfolder, so its relative path is kept, and the second
                // driver rebuilds the same layout in its own storage folder.
                string file = Directory.GetFiles(first.StorageDir, "Top100.xml", SearchOption.AllDirectories).Single();
                relative = Path.GetRelativePath(first.StorageDir, file);
                saved = File.ReadAllText(file);
            }

            using (GameDriver second = new GameDriver())
            {
                string file = Path.Combine(second.StorageDir, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // Written before ToMenu, so the second start loads this file.
                File.WriteAllText(file, saved);
                second.ToMenu();

                // Five defaults plus Buddy and Player One make 7, and the two added scores rank
                // below every default.
                Assert.Equal(7, Main.Live.WorldsBest.Count);
                Assert.Equal(new[] { "Player A", "Player B", "Player C", "Player D", "Player E", "Buddy", "Player One" }, Tags());
                Assert.Equal("Player One", Main.Live.PersonalBest.GamerTag);
                Assert.Equal(5000, Main.Live.PersonalBest.Points);
                Assert.Equal("Buddy", Main.Live.MyFriendsBest.GamerTag);
                Assert.Equal(7000, Main.Live.MyFriendsBest.Points);
                Assert.Equal(new[] { "Buddy", "Player One" }, Main.Live.FriendsBest.Select(s => s.GamerTag));
            }
        }

        [Fact]
        public void WorldListIsRaisedNeverLoweredSortedAndCappedAt100()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                TopScoreManager scores = new TopScoreManager();

                scores.AddScore("Player C", 1000);
                // Player C's default 27000 stays, because 1000 is lower.
                Assert.Equal(27000, Main.Live.WorldsBest.Single(s => s.GamerTag == "Player C").Points);
                scores.AddScore("Player C", 50000);
                Assert.Equal("Player C", Tags()[0]);
                Assert.Equal(50000, Main.Live.WorldsBest[0].Points);

                // A new tag adds a sixth entry, placed at index 3 by its points.
                scores.AddScore("Newcomer", 20000);
                Assert.Equal(6, Main.Live.WorldsBest.Count);
                Assert.Equal("Newcomer", Tags()[3]);

                // Fills up to 100 with "Filler i" at 2000+i; 94 fillers are needed, from 2000 to
                // 2093.
                for (int i = 0; Main.Live.WorldsBest.Count < 100; i++) scores.AddScore("Filler " + i, 2000 + i);
                // 10 is below the lowest entry of the full list, so it is not added.
                scores.AddScore("Too Low", 10);
                Assert.Equal(100, Main.Live.WorldsBest.Count);
                Assert.DoesNotContain("Too Low", Tags());

                // 3000 beats the lowest entry, Filler 0 at 2000, which drops out to keep 100.
                scores.AddScore("Late Star", 3000);
                Assert.Equal(100, Main.Live.WorldsBest.Count);
                Assert.Contains("Late Star", Tags());
                Assert.DoesNotContain("Filler 0", Tags());
                Assert.Equal(Main.Live.WorldsBest.OrderByDescending(s => s.Points).Select(s => s.Points), Main.Live.WorldsBest.Select(s => s.Points));
            }
        }

        [Fact]
        public void PersonalAndFriendsBestFollowOwnAndFriendsScoresOnly()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu();
                SignedInGamer me = Gamer.SignedInGamers[PlayerIndex.One];
                me.AddFriend("Buddy");
                TopScoreManager scores = new TopScoreManager();

                // A friend counts only while the player is signed in to LIVE.
                scores.AddScore("Buddy", 9000);
                // Buddy's 9000 is not counted, because the player is not yet signed in to LIVE.
                Assert.Equal(0, Main.Live.MyFriendsBest.Points);
                me.IsSignedInToLive = true;

                scores.AddScore("Player One", 4000);
                // A lower own score leaves the personal best at 4000.
                scores.AddScore("Player One", 3000);
                Assert.Equal(4000, Main.Live.PersonalBest.Points);
                // The player's own score counts in the friends best.
                Assert.Equal("Player One", Main.Live.MyFriendsBest.GamerTag);
                Assert.Equal(4000, Main.Live.MyFriendsBest.Points);

                // Stranger is not a friend, so only the world list changes; Buddy's 6000 now leads
                // the friends best.
                scores.AddScore("Stranger", 20000);
                scores.AddScore("Buddy", 6000);
                Assert.Equal(4000, Main.Live.PersonalBest.Points);
                Assert.Equal("Buddy", Main.Live.MyFriendsBest.GamerTag);
                Assert.Equal(6000, Main.Live.MyFriendsBest.Points);
                Assert.Equal(new[] { "Buddy", "Player One" }, Main.Live.FriendsBest.Select(s => s.GamerTag));
                Assert.Equal(new[] { 6000, 4000 }, Main.Live.FriendsBest.Select(s => s.Points));

                // The player's own new best moves up the friends list too.
                scores.AddScore("Player One", 8000);
                Assert.Equal(new[] { "Player One", "Buddy" }, Main.Live.FriendsBest.Select(s => s.GamerTag));
            }
        }
    }
}

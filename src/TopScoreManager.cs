/*
 * Keeps the leaderboard lists held on Main.Live current and saves them to storage. AddScore merges
 * one gamertag's score into the world top 100, the signed-in player's personal best and the
 * friends lists, re-sorting the lists by points descending. It broadcasts the score over the
 * network session only when it raised the world list or the personal best. AddNetworkScores feeds
 * scores received from other players through AddScore without rebroadcasting them. SaveScores
 * copies the lists into the Leaderboard object and writes it as XML.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using LGSE.Helpers;

namespace AvatarOnslaught
{
    class TopScoreManager
    {
        /// <summary>
        /// Any exception while merging is caught and only traced; the received list is cleared only
        /// after all its scores are merged, so a failure partway through leaves it in place.
        /// </summary>
        public void AddNetworkScores()
        {
            try
            {
                if (Main.Live.WorldsBestNetworkList.Count > 0)
                {
                    foreach (Score topScore in Main.Live.WorldsBestNetworkList)
                    {
                        // Passing false keeps received scores from being sent back over the
                        // network.
                        AddScore(topScore.GamerTag, topScore.Points, false);
                    }
                    Main.Live.WorldsBestNetworkList.Clear();
                }
            }
            catch
            {
                Trace.WriteLine("Error adding network scores");
            }
        }

        public void AddScore(string gamerTag, int score)
        {
            AddScore(gamerTag, score, true);
        }

        public void AddScore(string gamerTag, int score, bool sendOverLive)
        {
            bool insertedAFreshScore = false;
            Score newScore = null;

            //Worlds best.
            if (Main.Live.WorldsBest.
                Where(x => x.GamerTag == gamerTag).Count() > 0)
            {
                // An existing entry keeps its score when the new one is equal or lower, and
                // WorldsBest is then left unchanged.
                newScore = Main.Live.WorldsBest.
                    Where(x => x.GamerTag == gamerTag).First();

                if (score > newScore.Points)
                {
                    Main.Live.WorldsBest.
                        Where(x => x.GamerTag == gamerTag).
                        First().Points = score;

                    insertedAFreshScore = true;

                    // Sorting builds a new list object, so references taken from WorldsBest before
                    // this call still see the old order.
                    Main.Live.WorldsBest = Main.Live.WorldsBest.OrderByDescending(x => x.Points).ToList();
                }
            }
            else
            {
                newScore = new Score(gamerTag, score);

                // For example, with 100 entries whose lowest is 500, a new gamertag scoring 600
                // gives maxItemIndex 99; it is added because it beats 500, the list is sorted, and
                // the 101st entry is cut.
                int maxItemIndex = Main.Live.WorldsBest.Count - 1;

                // Adds when the list holds fewer than 100 entries or the score beats the lowest
                // one. After sorting, anything past 100 is cut.
                if (maxItemIndex < 99 ||
                    Main.Live.WorldsBest[maxItemIndex].Points < score)
                {
                    Main.Live.WorldsBest.Add(newScore);

                    insertedAFreshScore = true;

                    Main.Live.WorldsBest = Main.Live.WorldsBest.OrderByDescending(x => x.Points).ToList();

                    if (Main.Live.WorldsBest.Count > 100)
                    {
                        Main.Live.WorldsBest.RemoveRange(100, Main.Live.WorldsBest.Count - 100);
                    }
                }
            }

            //Personal best and my friends best.
            Main.Live.PersonalBest.GamerTag = GameHelper.GetSignedInGamerTag();

            // PersonalBest is relabeled with the signed-in gamertag on every call, so only that
            // player's scores reach this branch; such a score also updates MyFriendsBest and the
            // player's own FriendsBest entry.
            if (gamerTag == Main.Live.PersonalBest.GamerTag)
            {
                if (Main.Live.PersonalBest.Points < score)
                {
                    Main.Live.PersonalBest.Points = score;
                    insertedAFreshScore = true;
                }

                if (Main.Live.MyFriendsBest.Points < score)
                {
                    Main.Live.MyFriendsBest.GamerTag = gamerTag;
                    Main.Live.MyFriendsBest.Points = score;
                }

                if (Main.Live.FriendsBest.
                    Where(x => x.GamerTag == gamerTag).Count() > 0)
                {
                    if (Main.Live.FriendsBest.
                        Where(x => x.GamerTag == gamerTag).First().Points < score)
                    {
                        Main.Live.FriendsBest.
                            Where(x => x.GamerTag == gamerTag).
                            First().Points = score;
                    }
                }
                else
                {
                    Main.Live.FriendsBest.Add(new Score(gamerTag, score));
                }
            }

            //Go through the master gamertag list to see if
            //this user is a friend of the current user.
            if (GameHelper.ValidProfileSignedInForLive(GameHelper.ControllingPlayer.Value) &&
                gamerTag != GameHelper.GetSignedInGamerTag())
            {
                // The friends list is read only when the controlling profile can use Live, and the
                // player's own scores are skipped here because the branch above handled them;
                // ControllingPlayer must have a value.
                var friends = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].GetFriends();

                foreach (var friend in friends)
                {
                    // A score from someone who is not a friend only affects the world list.
                    if (friend.Gamertag == gamerTag)
                    {
                        if (Main.Live.MyFriendsBest.Points < score)
                        {
                            Main.Live.MyFriendsBest.GamerTag = gamerTag;
                            Main.Live.MyFriendsBest.Points = score;
                        }

                        //If this user is a friend then do the friends
                        //list as well.
                        if (Main.Live.FriendsBest
                            .Where(x => x.GamerTag == gamerTag).Count() > 0)
                        {
                            newScore = Main.Live.FriendsBest
                                .Where(x => x.GamerTag == gamerTag).First();

                            if (score > newScore.Points)
                            {
                                Main.Live.FriendsBest
                                    .Where(x => x.GamerTag == gamerTag)
                                    .First().Points = score;
                            }
                        }
                        else
                        {
                            Main.Live.FriendsBest.Add(new Score(gamerTag, score));
                        }

                        break;
                    }
                }
            }

            //Sort friends list after a new score.
            Main.Live.FriendsBest = Main.Live.FriendsBest.OrderByDescending(x => x.Points).ToList();

            if (sendOverLive)
            {
                //If a new score has been added then send it over Live.
                if (insertedAFreshScore == true && Main.Live.NetworkSession != null)
                {
                    // Each non-guest local gamer sends its own packet holding a NetworkState code,
                    // the gamertag and the score, in that order, which receivers must read back in
                    // the same order; reliable delivery keeps the score from being dropped.
                    foreach (var gamer in Main.Live.NetworkSession.LocalGamers)
                    {
                        if (gamer.IsGuest == false)
                        {
                            //Send this new score to the other live players.
                            Main.Live.PacketWriter.Write((int)Live.NetworkState.sendScores);
                            Main.Live.PacketWriter.Write(gamerTag);
                            Main.Live.PacketWriter.Write(score);
                            gamer.SendData(Main.Live.PacketWriter, Microsoft.Xna.Framework.Net.SendDataOptions.Reliable);
                        }
                    }
                }
            }
        }

        public void SaveScores()
        {
            // The Leaderboard takes the list objects themselves, so it holds whatever WorldsBest
            // and FriendsBest refer to at this moment; a later AddScore that re-sorts replaces
            // those lists with new ones.
            Main.Live.Leaderboard.Top100 = Main.Live.WorldsBest;
            Main.Live.Leaderboard.TopFriends = Main.Live.FriendsBest;

            Main.Live.Leaderboard.PersonalBest = Main.Live.PersonalBest;
            Main.Live.Leaderboard.FriendsBest = Main.Live.MyFriendsBest;

            StorageContainer container = null;

            try
            {
                // Below 2,000,000 bytes free, the save is skipped and a warning is shown, provided
                // the system guide is not already open; if the guide is open, the save goes ahead
                // anyway.
                if (GameHelper.StorageDeviceManager.Device.FreeSpace < 2000000L &&
                    !Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                {
                    Guide.BeginShowMessageBox("Warning",
                                              "You need to free up some space, the Storage Device requires at least 2 MB free space in order to save.",
                                              new[] { "Ok" },
                                              0, MessageBoxIcon.Alert, reselectPromptCallback, null);
                    return;
                }

                container = GameHelper.
                    StorageDeviceManager.Device.OpenContainer("AvatarOnslaught");
                // File.Create overwrites any earlier Top100.xml in the container.
                string filePath = Path.Combine(container.Path, "Top100.xml");

                using (Stream stream = File.Create(filePath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Leaderboard));
                    serializer.Serialize(stream, Main.Live.Leaderboard);
                    stream.Close();
                }

                container.Dispose();

                Trace.WriteLine("Scores saved");
            }
            catch (Exception e)
            {
                // Disposes the container if opening it succeeded, so a failed write still releases
                // it; the error is only traced, and the scores stay in memory.
                if (container != null)
                {
                    container.Dispose();
                }

                Trace.WriteLine("Error saving Leaderboard: " + e.ToString());
            }
        }

        /// <summary>
        /// Runs when the space warning closes and does nothing, so the skipped save waits for a
        /// later SaveScores call.
        /// </summary>
        private void reselectPromptCallback(IAsyncResult ar)
        {
        }
    }
}

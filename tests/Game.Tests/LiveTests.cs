/*
 * Checks the game's LIVE networking against a real hosted session. FullVersionHost takes pad One's
 * full-version game to the menu until Main.Live hosts. JoinOnPadTwo builds a second Live on pad
 * Two that searches, joins and trades its first packets with the host. The tests then write raw
 * packets with Send and SendScore, read them with ReadIncomingPackets or Receive, and check
 * notices, score lists and packet fields. GameHelper.ControllingPlayer is one static value that
 * both sides share, so every call on the second Live goes through OnPadTwo, and every test ends in
 * Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AvatarOnslaught;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace GameTests
{
    public class LiveTests
    {
        [Fact]
        public void FullVersionHostsExchangesScoresAndShowsSessionNotices()
        {
            // Hosting begins during the menu steps inside FullVersionHost, so Message already
            // reports it before any input here.
            GameDriver driver = FullVersionHost();
            Live other = null;
            try
            {
                Assert.Equal("Hosting a Session", Main.Live.Message);
                // A on the first main-menu row, Play, starts the game while the session stays
                // open.
                driver.Press(Buttons.A);
                driver.Step();

                other = JoinOnPadTwo(driver);
                Assert.Contains("\"Remote Two has joined the onslaught\"", driver.Frame);
                // The joiner holds the host's default world score "Player A", which shows that the
                // host answered the request for all scores sent during the join.
                Assert.Contains(other.WorldsBestNetworkList, s => s.GamerTag == "Player A");

                // waveNo and finalScore each carry one int; a single host frame turns both into
                // notices that name the sender.
                Send(other, Live.NetworkState.waveNo, 7);
                Send(other, Live.NetworkState.finalScore, 4321);
                driver.Step();
                Assert.Contains("\"Remote Two just got to wave 7\"", driver.Frame);
                Assert.Contains("\"Remote Two posted a score of 4321\"", driver.Frame);

                other.LeaveSession();
                driver.Step();
                Assert.Contains("\"Remote Two has left the onslaught\"", driver.Frame);

                // Start opens the pause menu, whose second row takes the game back to the menu;
                // the second main-menu row then opens the scoreboard.
                driver.Press(Buttons.Start);
                driver.Press(Buttons.DPadDown);
                driver.Press(Buttons.A);
                Assert.Equal(GameState.Menu, Main.GameState);
                driver.Press(Buttons.DPadDown);
                driver.Press(Buttons.A);
                Assert.Equal(menu.Scoreboard, Main.CurrentMenu);
                Assert.Contains("\"Remote Two\"", driver.Frame);
                // The joiner's 9999999 world score reached the host during the join and is merged
                // when the scoreboard opens; it beats every default, so it sits first.
                Assert.Equal("Remote Two", Main.Live.WorldsBest[0].GamerTag);
            }
            finally
            {
                // Runs even when an assert fails, so neither session is left open for the next
                // test.
                Close(driver, other);
            }
        }

        [Fact]
        public void ReadIncomingPacketsHandlesEachState()
        {
            GameDriver driver = FullVersionHost();
            Live other = null;
            try
            {
                other = JoinOnPadTwo(driver);
                // Each Live in these tests has one local gamer, at index 0.
                LocalNetworkGamer host = Main.Live.NetworkSession.LocalGamers[0];
                LocalNetworkGamer joiner = other.NetworkSession.LocalGamers[0];
                // Cleared so the counts below reflect only the packets sent in this test.
                Main.Live.WorldsBestNetworkList.Clear();

                // Unknown states are skipped; the same score sent twice is kept twice.
                Send(other, (Live.NetworkState)9, 1);
                SendScore(joiner, other.PacketWriter, "Remote Three", 300);
                SendScore(joiner, other.PacketWriter, "Remote Three", 300);
                Send(other, Live.NetworkState.waveNo, 12);
                Send(other, Live.NetworkState.finalScore, 650);
                // One call reads every queued packet in send order; IsDataAvailable being false
                // shows the stray state 9 and its int did not stop the loop.
                Main.Live.ReadIncomingPackets(host);
                Assert.False(host.IsDataAvailable);
                // Two entries, not one: the repeated score from the same tag was appended twice,
                // and index 1 is the second copy.
                Assert.Equal(2, Main.Live.WorldsBestNetworkList.Count);
                Assert.Equal("Remote Three", Main.Live.WorldsBestNetworkList[1].GamerTag);
                Assert.Equal(300, Main.Live.WorldsBestNetworkList[1].Points);
                // The notice list is private and is read by reflection; its last two entries are
                // the wave and score notices, in the order they were sent, and the wave notice is
                // yellow.
                IList notices = GameDriver.Get<IList>(Main.liveScoreMessageDisplay, "messages");
                Assert.Equal("Remote Two just got to wave 12", GameDriver.Get<string>(notices[notices.Count - 2], "Text"));
                Assert.Equal(Color.Yellow, GameDriver.Get<Color>(notices[notices.Count - 2], "Color"));
                Assert.Equal("Remote Two posted a score of 650", GameDriver.Get<string>(notices[notices.Count - 1], "Text"));

                // The request for all scores gets one sendScores packet per world score, in order.
                Main.Live.WorldsBest = new List<Score> { new Score("First", 50), new Score("Second", 40) };
                // requestAllScores carries no payload, so only the state int is written.
                Send(other, Live.NetworkState.requestAllScores);
                Main.Live.ReadIncomingPackets(host);
                // Cleared so that only the host's replies are counted, and the two replies keep
                // WorldsBest order: "First" at index 0, 40 points at index 1.
                other.WorldsBestNetworkList.Clear();
                other.ReadIncomingPackets(joiner);
                Assert.Equal(2, other.WorldsBestNetworkList.Count);
                Assert.Equal("First", other.WorldsBestNetworkList[0].GamerTag);
                Assert.Equal(40, other.WorldsBestNetworkList[1].Points);
            }
            finally
            {
                Close(driver, other);
            }
        }

        [Fact]
        public void WaveReportNewScoreAndFinalScoreAreSentToTheSession()
        {
            GameDriver driver = FullVersionHost();
            Live other = null;
            try
            {
                other = JoinOnPadTwo(driver);
                LocalNetworkGamer joiner = other.NetworkSession.LocalGamers[0];
                // One reader is reused for every Receive call below.
                PacketReader reader = new PacketReader();
                // Discards the packets left over from the join, so each Receive sees only packets
                // caused by this test.
                Drain(joiner);
                Main.Live.WorldsBestNetworkList.Clear();

                // Wave reports start when the fifth wave begins.
                WaveManager waves = new WaveManager();
                waves.LoadContent(driver.Game);
                waves.Reset();
                Player player = driver.Player;
                // After Reset the nth NextWave call starts wave n: the first four send nothing,
                // and the fifth sends wave 5.
                for (int i = 0; i < 4; i++) waves.NextWave(player);
                Assert.False(joiner.IsDataAvailable);
                waves.NextWave(player);
                // Receive without a tag reads the state and one int, and asserts that nothing
                // follows.
                Assert.Equal(new object[] { (int)Live.NetworkState.waveNo, 5 }, Receive(joiner, reader, false));
                Assert.False(joiner.IsDataAvailable);

                // A new best goes out as gamertag and points; a lower one and received ones do not.
                TopScoreManager scores = new TopScoreManager();
                scores.AddScore("Remote Three", 5000000);
                Assert.Equal(new object[] { (int)Live.NetworkState.sendScores, "Remote Three", 5000000 }, Receive(joiner, reader, true));
                // 10 is below the 5000000 already held for this tag, so the world list is not
                // raised and no packet goes out.
                scores.AddScore("Remote Three", 10);
                Main.Live.WorldsBestNetworkList.Add(new Score("Remote Four", 6000000));
                // Merging received scores sends nothing; Remote Four's 6000000 beats 5000000 and
                // goes to the top.
                scores.AddNetworkScores();
                Assert.False(joiner.IsDataAvailable);
                Assert.Equal("Remote Four", Main.Live.WorldsBest[0].GamerTag);

                // Game over sends the player's new best, then the final score.
                EndOfGame end = new EndOfGame();
                end.LoadContent(driver.Game);
                // The first argument, 777, is the score that both packets carry; the sender check
                // in Receive shows they are tagged with pad One's gamertag.
                end.Reset(777, 3, 20, 10);
                Assert.Equal(new object[] { (int)Live.NetworkState.sendScores, "Player One", 777 }, Receive(joiner, reader, true));
                Assert.Equal(new object[] { (int)Live.NetworkState.finalScore, 777 }, Receive(joiner, reader, false));
                Assert.False(joiner.IsDataAvailable);
            }
            finally
            {
                Close(driver, other);
            }
        }

        // Full version, pad One signed in to LIVE: Start searches, finds nothing and hosts.
        static GameDriver FullVersionHost()
        {
            GameDriver driver = new GameDriver();
            // Trial mode goes off before ToMenu, so the menu visit that follows starts the search
            // and then hosts.
            Guide.SimulateTrialMode = false;
            Gamer.SignedInGamers[PlayerIndex.One].IsSignedInToLive = true;
            driver.ToMenu();
            // Steps frames until the host session exists; 5 is passed as StepUntil's second
            // argument.
            driver.StepUntil(() => Main.Live.NetworkSession != null, 5);
            return driver;
        }

        // A second Live on pad Two finds Main's session and joins; one frame lets each side read the other.
        static Live JoinOnPadTwo(GameDriver driver)
        {
            // Pad Two must be signed in to LIVE for the second Live to search.
            SignedInGamer.SignIn(PlayerIndex.Two, "Remote Two").IsSignedInToLive = true;
            Live other = new Live(driver.Game, NetworkSessionType.PlayerMatch);
            // Added before the search, so this score exists when the host asks for all scores.
            other.WorldsBest.Add(new Score("Remote Two", 9999999));
            OnPadTwo(other.SearchForSession);
            OnPadTwo(() => other.Update(new GameTime()));
            // After its first update the joiner has found the session and sent the host its
            // request for all scores.
            Assert.Equal("Notifying the HOST that you want all the scores", other.Message);
            // The host's frame reads that request and sends its scores back; the second joiner
            // update then reads them.
            driver.Step();
            OnPadTwo(() => other.Update(new GameTime()));
            return other;
        }

        // The controlling player is one static value: each Live runs with its own pad.
        static void OnPadTwo(Action action)
        {
            // The previous value may be null; restoring it in finally keeps a throwing action from
            // leaving pad Two in control.
            PlayerIndex? controlling = GameHelper.ControllingPlayer;
            GameHelper.ControllingPlayer = PlayerIndex.Two;
            try
            {
                action();
            }
            finally
            {
                GameHelper.ControllingPlayer = controlling;
            }
        }

        /// <summary>
        /// Packet layout: the state as an int, then each payload int, sent from the Live's first
        /// local gamer; ReliableInOrder makes packets arrive in the order of the Send calls.
        /// </summary>
        static void Send(Live from, Live.NetworkState state, params int[] payload)
        {
            from.PacketWriter.Write((int)state);
            foreach (int value in payload) from.PacketWriter.Write(value);
            from.NetworkSession.LocalGamers[0].SendData(from.PacketWriter, SendDataOptions.ReliableInOrder);
        }

        /// <summary>
        /// Same layout as a sendScores packet: state int, gamertag string, points int. Receive with
        /// withTag reads exactly these three fields.
        /// </summary>
        static void SendScore(LocalNetworkGamer gamer, PacketWriter writer, string gamerTag, int points)
        {
            writer.Write((int)Live.NetworkState.sendScores);
            writer.Write(gamerTag);
            writer.Write(points);
            gamer.SendData(writer, SendDataOptions.ReliableInOrder);
        }

        // One packet as state, then gamertag and points (withTag) or one number; nothing may be left over.
        static object[] Receive(LocalNetworkGamer gamer, PacketReader reader, bool withTag)
        {
            // Every packet checked with this helper comes from the host, so the sender must be pad
            // One's gamertag.
            NetworkGamer sender;
            gamer.ReceiveData(reader, out sender);
            Assert.Equal("Player One", sender.Gamertag);
            object[] packet = withTag
                ? new object[] { reader.ReadInt32(), reader.ReadString(), reader.ReadInt32() }
                : new object[] { reader.ReadInt32(), reader.ReadInt32() };
            // The stream position must equal its length, so an extra field in the packet fails the
            // test.
            Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
            return packet;
        }

        /// <summary>
        /// Reads and throws away every queued packet.
        /// </summary>
        static void Drain(LocalNetworkGamer gamer)
        {
            PacketReader reader = new PacketReader();
            NetworkGamer sender;
            while (gamer.IsDataAvailable) gamer.ReceiveData(reader, out sender);
        }

        // Sessions outlive a Main in the network stand-in, so both sides leave.
        static void Close(GameDriver driver, Live other)
        {
            // other stays null when JoinOnPadTwo threw before returning.
            if (other != null) other.LeaveSession();
            Main.Live.LeaveSession();
            // Restores trial mode, which FullVersionHost turned off.
            Guide.SimulateTrialMode = true;
            driver.Dispose();
        }
    }
}

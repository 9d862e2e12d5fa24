/*
 * Manages one XNA network session used to share high scores: it hosts or joins a session
 * asynchronously and exchanges score packets with the other gamers. CreateSession and
 * SearchForSession start Begin* operations and wrap each IAsyncResult in a ThreadSession kept in
 * threads. The handlers attached to its OperationCompleted event finish the operation, store the
 * session and hook its events. Update must run every frame: it pumps the session, drains incoming
 * packets and polls the pending operations. Each packet written or read here starts with an int32
 * NetworkState tag, and Message holds the latest status text, which also serves as a
 * search-in-progress guard.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using LGSE;
using LGSE.Helpers;
using AvatarOnslaught;
#endregion


namespace AvatarOnslaught
{
    public class Live
    {
        /// <summary>
        /// Total slot count passed to BeginCreate when hosting; the same call reserves zero private
        /// slots, so all of them are public.
        /// </summary>
        const int maxGamers = 5;
        /// <summary>
        /// Caps the list ChooseGamers returns. At 1 the controlling gamer already fills it, so no
        /// other local gamer is ever added.
        /// </summary>
        const int maxLocalGamers = 1;

        /// <summary>
        /// Null whenever no session is active. The completion handlers set it, LeaveSession clears
        /// it, and Update skips all session work while it is null.
        /// </summary>
        NetworkSession networkSession;
        /// <summary>
        /// Kept between searches so the previous find result can be disposed before the next
        /// EndFind replaces it.
        /// </summary>
        AvailableNetworkSessionCollection availableSessions;


        public NetworkSession NetworkSession
        {
            get { return networkSession; }
            set { networkSession = value; }
        }


        public NetworkSessionType NetworkSessionType { get; set; }

        /// <summary>
        /// Collects scores received from peers, one entry per sendScores packet, in arrival order;
        /// entries are not checked for duplicates.
        /// </summary>
        public List<Score> WorldsBestNetworkList = new List<Score>();
        /// <summary>
        /// Local score list that is broadcast one packet per entry, both after joining and whenever
        /// a peer sends requestAllScores.
        /// </summary>
        public List<Score> WorldsBest = new List<Score>();
        public List<Score> FriendsBest = new List<Score>();

        public Score PersonalBest = new Score();
        public Score MyFriendsBest = new Score();
        public Leaderboard Leaderboard = new Leaderboard();

        /// <summary>
        /// Shared by every send in this class. Each packet is fully written and then sent before
        /// the next one is started, so the fields of two packets never mix.
        /// </summary>
        PacketWriter packetWriter = new PacketWriter();
        public PacketWriter PacketWriter
        {
            get { return packetWriter; }
            set { packetWriter = value; }
        }
        /// <summary>
        /// Reused for every ReceiveData call; each call refills it with the next packet.
        /// </summary>
        PacketReader packetReader = new PacketReader();

        /// <summary>
        /// Sent as an int32 in the first field of every packet, so the values are 0 to 3 in
        /// declaration order. Reordering or inserting members changes what peers decode.
        /// </summary>
        public enum NetworkState
        {
            requestAllScores,
            sendScores,
            waveNo,
            finalScore
        }

        /// <summary>
        /// Holds only the tag of the packet currently being read.
        /// </summary>
        NetworkState networkState;

        /// <summary>
        /// Status text for display. SearchForSession compares it to "Searching for a Session" to
        /// refuse a second search while one is pending.
        /// </summary>
        public String Message = "";

        /// <summary>
        /// Pending asynchronous create, find and join operations; Update polls every entry each
        /// frame.
        /// </summary>
        public List<ThreadSession> threads = new List<ThreadSession>();

        Game game;

        #region Initialise
        /// <summary>
        /// The game is passed to each ThreadSession.Update, and the session type drives
        /// BeginCreate, BeginFind and the privilege check in ChooseGamers.
        /// </summary>
        public Live(Game game, NetworkSessionType sessionType)
        {

            this.game = game;

            NetworkSessionType = sessionType;

        }

        #endregion

        #region Update
        public void Update(GameTime gameTime)
        {
            try
            {
                // Networking needs a signed-in profile, so with nobody signed in only the pending
                // operations below are polled.
                if (Gamer.SignedInGamers.Count > 0)
                {
                    if (networkSession != null)
                    {
                        try
                        {
                            // Pumps network traffic; the GamerJoined, GamerLeft, HostChanged and
                            // SessionEnded handlers fire during this call, on the game thread.
                            networkSession.Update();

                            // An ended session is disposed and cleared so the next frame starts
                            // with no session.
                            if (networkSession.SessionState == NetworkSessionState.Ended)
                            {
                                LeaveSession();
                            }
                        }
                        catch
                        {
                            // Any exception from the session update also drops the session rather
                            // than retrying it.
                            LeaveSession();
                        }

                        // Make sure we have read all the data from the local players.
                        foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                        {
                            ReadIncomingPackets(gamer); 
                            
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors anywhere in the session block are only logged, so a network failure does
                // not stop the game loop.
                Trace.WriteLine("LIVE Update Error: " + e);
   
                
            }

            // Runs outside the try block, so pending operations are polled even when nobody is
            // signed in or no session exists yet.
            if (threads.Count > 0)
            {
                for (int i = 0; i < threads.Count; i++)
                {
                    // An indexed loop re-reads Count on each pass. If a completion handler runs
                    // within this call and adds a new operation, that operation is reached in the
                    // same pass, whereas a foreach would throw on the modified list.
                    threads[i].Update(game);
                }
            }

        }
        #region Read Incoming Packets
        /// <summary>
        /// Drains every packet queued for one local gamer. The first int32 of each packet selects
        /// how the rest of the packet is read.
        /// </summary>
        public void ReadIncomingPackets(LocalNetworkGamer gamer)
        {
            while (gamer.IsDataAvailable)
            {
                NetworkGamer sender;


                
                
                // Fills packetReader with the next packet and reports which gamer sent it.
                gamer.ReceiveData(packetReader, out sender);

                // Discard any messages sent by the local gamer.
                if (!sender.IsLocal)
                {
                    // A tag that matches no case reads nothing more, and the rest of that packet
                    // is discarded when the next ReceiveData refills the reader.
                    networkState = (NetworkState)packetReader.ReadInt32();


                    switch (networkState)
                    {
                        // Answers with one sendScores packet per WorldsBest entry. SendData
                        // without a recipient goes to every gamer in the session, not only to the
                        // requester.
                        case NetworkState.requestAllScores:
                            Message = "Sending all the scores to " + sender.Gamertag;
                            foreach (Score score in WorldsBest)
                            {


                                packetWriter.Write((int)NetworkState.sendScores);

                                packetWriter.Write(score.GamerTag); 
                                packetWriter.Write(score.Points);

                                // Reliable, in-order delivery means peers receive every entry and
                                // add them in the order they were sent.
                                gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
                            }

                            break;

                        // The layout read here must match the writers: a string gamertag followed
                        // by int32 points.
                        case NetworkState.sendScores:
                            Message = "Receiving scores";
                            // Read the state of this remote gamer.
                            
                            Score networkScore = new Score();
                            networkScore.GamerTag = packetReader.ReadString();
                            networkScore.Points = packetReader.ReadInt32();

                            // For example, a peer with 3 scores that answers two requests adds 6
                            // entries.
                            WorldsBestNetworkList.Add(networkScore);

                            break;
                        case NetworkState.waveNo:
                            Message = "Received Wave No.";
                            
                            // The wave number is read inline as the packet's only payload after
                            // the tag.
                            Main.LiveDisplayMessage.ShowMessage(sender.Gamertag + " just got to wave " + packetReader.ReadInt32(), Color.Yellow);


                            break;

                        case NetworkState.finalScore:
                            Message = "Final score";
                            // The payload is a single int32 points value.
                            Main.LiveDisplayMessage.ShowMessage(sender.Gamertag + " posted a score of " + packetReader.ReadInt32(), Color.DarkBlue);
                            break;
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Create Session


        /// <summary>
        /// Starts hosting a new network session.
        /// </summary>
        public void CreateSession()
        {
            try
            {
                // Throws GamerPrivilegeException when the controlling player has no profile, and
                // the catch below only logs it.
                IEnumerable<SignedInGamer> gamers = ChooseGamers();


                

                // Create the session properties.
                NetworkSessionProperties properties = new NetworkSessionProperties();


                Message = "Setting up LIVE session...";

                // Begin an asynchronous network session create operation.
                IAsyncResult result = NetworkSession.BeginCreate(NetworkSessionType, gamers, maxGamers, 0, properties, null, null);

                // CreateSessionOperationCompleted finishes the create once the ThreadSession
                // reports completion.
                ThreadSession ts = new ThreadSession(result);

                ts.OperationCompleted += new EventHandler<OperationCompletedEventArgs>(CreateSessionOperationCompleted);


                // Only operations in threads are polled by Update, so without this line the
                // handler would never run.
                threads.Add(ts);

                Trace.WriteLine("Initializing to HOST a session");

            }
            catch (Exception e)
            {

                // A failure here is written to the console only. If it happens after the status
                // line above, Message keeps showing the setup text.
                Console.WriteLine("CreateSessionMenuEntrySelected: " + e);
            }

        }

        void CreateSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {

            try
            {
                // EndCreate either returns the new session or throws into the catch below.
                // Join-in-progress lets gamers enter mid-game, and host migration keeps the
                // session alive if the host leaves.
                networkSession = NetworkSession.EndCreate(e.AsyncResult);
                networkSession.AllowJoinInProgress = true;
                networkSession.AllowHostMigration = true;

                

                // hook session events
                networkSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(GamerJoined);
                // The same four handlers are hooked in JoinSessionCompleted, so hosts and joiners
                // react to session events identically.
                networkSession.GamerLeft   += new EventHandler<GamerLeftEventArgs>(GamerLeft);
                networkSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(NetworkSessionEnded);

                networkSession.HostChanged += new EventHandler<HostChangedEventArgs>(networkSession_HostChanged);

                Message = "Hosting a Session";
                Trace.WriteLine("Hosting a Game Session");
            }
            catch (Exception ex)
            {  
                // A session that was created but failed during setup is disposed and cleared so
                // Update does not pump it.
                if (networkSession != null)
                {
                    
                    networkSession.Dispose();
                    networkSession = null; 
                }
                Message = "Create Session Failed " + ex.Message;
                Trace.WriteLine("CreateSessionOperationCompleted: " + ex);
            }
        }
        #region Search

        /// <summary>
        /// Finds sessions of NetworkSessionType and joins the first one with room. SearchCompleted
        /// falls back to hosting when no session is found or every session is full.
        /// </summary>
        public void SearchForSession()
        {
            // Make sure a player is specified
            if (GameHelper.ControllingPlayer == null) return;
            // Trial mode blocks online play, and the search simply does nothing.
            if (Guide.IsTrialMode) return;
            if (Message == "Searching for a Session") return;

            // Joining needs the controlling player signed in to LIVE, not just signed in locally.
            if (Gamer.SignedInGamers[(PlayerIndex)GameHelper.ControllingPlayer].IsSignedInToLive)
            {
                // go on with the online stuff
                //
                Message = "Searching for a Session";
                IEnumerable<SignedInGamer> gamers = ChooseGamers();

                // Passing null search properties matches every available session of this type.
                IAsyncResult result = NetworkSession.BeginFind(NetworkSessionType, gamers, null, null, null);

                ThreadSession ts = new ThreadSession(result);

                ts.OperationCompleted += new EventHandler<OperationCompletedEventArgs>(SearchCompleted);

                threads.Add(ts);
            }
            else
            {
                Message = "Requires a LIVE account";
            }
        }


        /** --- session found? Attempt joining --- */
        void SearchCompleted(object sender, OperationCompletedEventArgs e)
        {
            // Ends with exactly one of three results: a join started, a new session being hosted,
            // or the error reported in Message.
            try
            {
                // The previous result is released before it is replaced, so only one collection is
                // held at a time.
                if (availableSessions != null)
                    availableSessions.Dispose();
                availableSessions = NetworkSession.EndFind(e.AsyncResult);


                // With nothing to join, this gamer becomes a host so others can find it.
                if (availableSessions.Count == 0)
                {
                    availableSessions.Dispose();
                    CreateSession();
                    return;
                }


                Message = "Found " + availableSessions.Count + " sessions";

                // Join the first available session
                // Otherwise you could enumerate them, let each player
                // select from a list, or whatever else you want
                foreach (AvailableNetworkSession availableSession in availableSessions)
                {
                    try
                    {
                        // Full sessions are skipped. The return after queuing one join means at
                        // most one join is started per search.
                        if (availableSession.OpenPublicGamerSlots > 0)
                        {
                            Message = "Joining session: " + availableSession.HostGamertag;

                            IAsyncResult result = NetworkSession.BeginJoin(availableSession, null, null);

                            ThreadSession ts = new ThreadSession(result);

                            ts.OperationCompleted += new EventHandler<OperationCompletedEventArgs>(JoinSessionCompleted);

                            threads.Add(ts);
                            return;
                        }
                    }
                    catch (Exception error)
                    {
                        // An error on one candidate is logged, and the loop moves on to the next
                        // session.
                        Trace.WriteLine("Error " + error);
                    }
                }

                // Every session found is full: host instead.
                CreateSession();
            }
            catch (Exception error)
            {
                // Covers EndFind failures and errors while hosting. Message reports the failure,
                // and no retry is made.
                Message = "Search Failed " + error.Message;
                Console.WriteLine("Error: " + error);
                
                
            }
        }

        void JoinSessionCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // Stored through the property, which sets the same field Update uses.
                NetworkSession = NetworkSession.EndJoin(e.AsyncResult);
                NetworkSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(GamerJoined);
                NetworkSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(GamerLeft);
                NetworkSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(NetworkSessionEnded);

                NetworkSession.HostChanged += new EventHandler<HostChangedEventArgs>(networkSession_HostChanged);

                Message = "Joined";

                // Only the first non-guest local gamer announces itself, because of the break
                // after its packets; guests send nothing.
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                   
                        if (gamer != null && !gamer.IsGuest)
                        {
                                Message = "Sending all my scores";
        
                            // Each score travels in its own sendScores packet, and a receiver
                            // appends each one to its WorldsBestNetworkList.
                            foreach (Score score in WorldsBest)
                            {
                           
                           
                                packetWriter.Write((int)NetworkState.sendScores);

                                packetWriter.Write(score.GamerTag); 
                                packetWriter.Write(score.Points);

                                gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
                               
                            }
          
                            // A lone requestAllScores packet asks the receiver to send its scores
                            // back.
                            packetWriter.Write((int)NetworkState.requestAllScores);
                            gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);

                                Message = "Notifying the HOST that you want all the scores";
                            break;
                        }
                     
                }

                // Handles anything already queued before the session is pumped once here, so
                // replies can arrive without waiting a frame.
                foreach (LocalNetworkGamer localGamer in NetworkSession.LocalGamers)
                {
                    ReadIncomingPackets(localGamer); 
                        
                }
                NetworkSession.Update();

            }

            catch (Exception error)
            {
                Console.WriteLine("Join Operation Completed Error: " + error);
               
            }

            

        }
      
        /// <summary>
        /// Fires during networkSession.Update when the host leaves and migration picks another
        /// gamer.
        /// </summary>
        void networkSession_HostChanged(object sender, HostChangedEventArgs e)
         {
            Message = e.NewHost + " is the new host as " + e.OldHost + " has left";
         }

    


        /// <summary>
        /// Event handler notifies us when another gamer joins the session.
        /// </summary>
        void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
           

            // Guards the indexing of SignedInGamers below, which needs a valid controlling player.
            if (GameHelper.ValidGamerProfileSignIn())
            {
                // Gamertags are compared so that the local gamer's own arrival is not announced.
                if (e.Gamer.Gamertag != Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag)
                {
                    
                    Message = "Gamer joined: " + e.Gamer.Gamertag;
                    Main.LiveDisplayMessage.ShowMessage(e.Gamer.Gamertag + " has joined the onslaught", Microsoft.Xna.Framework.Graphics.Color.Yellow);

                }
                
            }


        }


        /// <summary>
        /// Event handler notifies us when a remote gamer has left the session.
        /// </summary>
        void GamerLeft(object sender, GamerLeftEventArgs e)
        {
            if (GameHelper.ValidGamerProfileSignIn())
            {
                // A departure whose gamertag matches the controlling player is reported as
                // leaving, without the on-screen announcement.
                if (e.Gamer.Gamertag != Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag)
                {
                    Message = "Gamer left: " + e.Gamer.Gamertag;
                    Main.LiveDisplayMessage.ShowMessage(e.Gamer.Gamertag + " has left the onslaught", Microsoft.Xna.Framework.Graphics.Color.White);

                }
                else
                {
                    Message = "You left the network session";
                }
               

            }

        }

        /// <summary>
        /// Event handler notifies us when the network session has ended.
        /// </summary>
        void NetworkSessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
      

            // Three end reasons get specific text; every other reason falls to the default
            // message.
            switch (e.EndReason)
            {
                case NetworkSessionEndReason.ClientSignedOut:
                    Message = "Signed out";
                    break;


                case NetworkSessionEndReason.HostEndedSession:
                    Message = "Host ended session";
                    break;



                case NetworkSessionEndReason.RemovedByHost:
                    Message = "Removed by host";
                    break;

                default:
                    Message = "Error disconnected";
                    break;
            }


        }
        #endregion

        #endregion



        #region Code
        /// <summary>
        /// Helper chooses the best gamer objects for use in creating or joining
        /// a session. It tries to pick a local gamer if possible, but will resort
        /// to a remote one when necessary. Non-guest gamers are preferred over
        /// guests, because some games do not permit guest players to join a session.
        /// </summary>
        public IEnumerable<SignedInGamer> ChooseGamers()
        {
            // The order of this list matters to the session: index 0 is the preferred gamer.
            List<SignedInGamer> gamers = new List<SignedInGamer>();


            // Look up the gamer who pressed "start".
            SignedInGamer hostingGamer = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value];

            // Reached when the controlling player slot has no signed-in profile; CreateSession
            // catches the exception.
            if (hostingGamer == null)
            {
                throw new GamerPrivilegeException();
            }

            gamers.Add(hostingGamer);

            // In a LIVE session, look for other signed in gamers who might be able
            // to play. First preference is to look for a nonguest local gamer who
            // can join our session, or failing that a guest local gamer who can join.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                // The controlling gamer is added first, so with maxLocalGamers at 1 this breaks on
                // the first pass and the result holds that gamer alone.
                if (gamers.Count >= maxLocalGamers)
                    break;

                if (gamer != hostingGamer) // Make sure we haven't already used this gamer
                {
                    // For PlayerMatch sessions, a gamer not signed in to LIVE or without the
                    // online-session privilege is skipped.
                    if (NetworkSessionType == NetworkSessionType.PlayerMatch &&
                        (!gamer.IsSignedInToLive ||
                        !gamer.Privileges.AllowOnlineSessions))
                    {
                        continue;
                    }


                    // Add this gamer into our list of players.
                    if (hostingGamer.IsGuest && !gamer.IsGuest &&
                        gamers[0] == hostingGamer)
                    {
                        // Non-guests are preferred, so if hostingGamer
                        // is a guest and this one is not a guest, put
                        // it ahead of the less-desirable guest.
                        gamers.Insert(0, gamer);
                    }
                    else
                    {
                        // Just add this gamer to the end of our list.
                        gamers.Add(gamer);
                    }
                }
            }

            return gamers;
        }
        #endregion

        #region Leave Session

        /// <summary>
        /// Leaves the network session.
        /// </summary>
        public void LeaveSession()
        {
            // Leaving a session is the same as disposing it; the Live object itself stays usable
            // for a new create or search.
            Dispose(true);
            Trace.WriteLine("Disposing");
        }

        protected void Dispose(bool disposing)
        {
            // With disposing false, nothing is released.
            if (disposing)
            {
                // Leave the networkSession.
                if (networkSession != null)
                {
                    networkSession.Dispose();
                    networkSession = null; // Make sure we don't call Dispose twice
                }
            }
        }

        #endregion
    }
}

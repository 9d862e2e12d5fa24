// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Net.NetworkSession: matchmaking kept in this process.
// Each member holds its own NetworkSession on a shared session; Begin* operations complete at once and
// session events are raised at the member's next Update.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Exposes only LocalGamers, SessionState and the two Allow flags; XNA's AllGamers,
    /// RemoteGamers, Host, IsHost, StartGame and the synchronous Create, Find and Join are absent.
    /// </summary>
    public sealed class NetworkSession : IDisposable
    {
        // The sessions hosted in this process that can still be found.
        static readonly List<SharedSession> hosted = new List<SharedSession>();

        SharedSession shared;
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        readonly Dictionary<LocalNetworkGamer, NetworkGamer> remoteGamers = new Dictionary<LocalNetworkGamer, NetworkGamer>();
        readonly Queue<Action> pendingEvents = new Queue<Action>();
        NetworkSessionState state = NetworkSessionState.Lobby;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;
        public event EventHandler<HostChangedEventArgs> HostChanged;

        NetworkSession(SharedSession shared, IEnumerable<SignedInGamer> gamers)
        {
            this.shared = shared;
            foreach (SignedInGamer gamer in gamers)
            {
                localGamers.Add(new LocalNetworkGamer(this, gamer));
            }
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        public NetworkSessionState SessionState
        {
            get { return state; }
        }

        public bool AllowJoinInProgress
        {
            get { return shared != null && shared.AllowJoinInProgress; }
            set { if (shared != null) shared.AllowJoinInProgress = value; }
        }

        public bool AllowHostMigration
        {
            get { return shared != null && shared.AllowHostMigration; }
            set { if (shared != null) shared.AllowHostMigration = value; }
        }

        internal List<NetworkSession> Members
        {
            get { return shared != null ? shared.Members : new List<NetworkSession>(); }
        }

        // How a gamer of the session looks from this member: itself if local, else a remote gamer.
        internal NetworkGamer SeenAs(LocalNetworkGamer gamer)
        {
            if (gamer.Session == this)
            {
                return gamer;
            }
            NetworkGamer remote;
            if (!remoteGamers.TryGetValue(gamer, out remote))
            {
                remote = new NetworkGamer(gamer.Gamertag, gamer.IsGuest, false);
                remoteGamers.Add(gamer, remote);
            }
            return remote;
        }

        // Raises the session events that arrived since the last call.
        public void Update()
        {
            while (pendingEvents.Count > 0)
            {
                pendingEvents.Dequeue()();
            }
        }

        // Leaves the session: the others see its gamers leave, and the host moves or the session ends.
        public void Dispose()
        {
            if (shared == null)
            {
                return;
            }
            SharedSession session = shared;
            shared = null;
            state = NetworkSessionState.Ended;
            session.Members.Remove(this);

            foreach (NetworkSession member in session.Members)
            {
                NetworkSession m = member;
                foreach (LocalNetworkGamer gamer in localGamers)
                {
                    LocalNetworkGamer g = gamer;
                    m.pendingEvents.Enqueue(delegate
                    {
                        if (m.GamerLeft != null) m.GamerLeft(m, new GamerLeftEventArgs(m.SeenAs(g)));
                    });
                }
            }

            if (session.Host.Session != this)
            {
                return;
            }
            if (session.Members.Count > 0 && session.AllowHostMigration)
            {
                LocalNetworkGamer oldHost = session.Host;
                LocalNetworkGamer newHost = session.Members[0].localGamers[0];
                session.Host = newHost;
                foreach (NetworkSession member in session.Members)
                {
                    NetworkSession m = member;
                    m.pendingEvents.Enqueue(delegate
                    {
                        if (m.HostChanged != null) m.HostChanged(m, new HostChangedEventArgs(m.SeenAs(oldHost), m.SeenAs(newHost)));
                    });
                }
                return;
            }
            hosted.Remove(session);
            foreach (NetworkSession member in session.Members)
            {
                NetworkSession m = member;
                m.pendingEvents.Enqueue(delegate
                {
                    m.state = NetworkSessionState.Ended;
                    if (m.SessionEnded != null) m.SessionEnded(m, new NetworkSessionEndedEventArgs(NetworkSessionEndReason.HostEndedSession));
                });
            }
        }

        #region Matchmaking

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState)
        {
            return CompletedResult.Run(delegate
            {
                SharedSession session = new SharedSession();
                session.Type = sessionType;
                // maxGamers and privateGamerSlots are stored without the range checks XNA makes.
                session.MaxGamers = maxGamers;
                session.PrivateGamerSlots = privateGamerSlots;
                NetworkSession host = new NetworkSession(session, localGamers);
                session.Members.Add(host);
                session.Host = host.localGamers[0];
                hosted.Add(session);
                return host;
            }, callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return (NetworkSession)CompletedResult.End(result);
        }

        // Finds the sessions of this type hosted in this process that have open slots and none of these gamers.
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            // searchProperties is ignored.
            return CompletedResult.Run(delegate
            {
                List<SignedInGamer> gamers = new List<SignedInGamer>(localGamers);
                List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
                foreach (SharedSession session in hosted)
                {
                    if (session.Type == sessionType && session.OpenPublicGamerSlots > 0 && !session.HasAny(gamers))
                    {
                        found.Add(new AvailableNetworkSession(session, gamers));
                    }
                }
                return new AvailableNetworkSessionCollection(found);
            }, callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return (AvailableNetworkSessionCollection)CompletedResult.End(result);
        }

        // Joins with the gamers the session was found for; the members see them join at their next Update.
        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return CompletedResult.Run(delegate
            {
                SharedSession session = availableSession.Session;
                if (!hosted.Contains(session) || session.OpenPublicGamerSlots < availableSession.LocalGamers.Count)
                {
                    // XNA reports a full or missing session with NetworkSessionJoinException; here
                    // an InvalidOperationException is thrown, caught by CompletedResult and
                    // rethrown from EndJoin.
                    throw new InvalidOperationException("The session is full or has ended.");
                }
                NetworkSession joiner = new NetworkSession(session, availableSession.LocalGamers);
                foreach (NetworkSession member in session.Members)
                {
                    NetworkSession m = member;
                    foreach (LocalNetworkGamer gamer in joiner.localGamers)
                    {
                        LocalNetworkGamer g = gamer;
                        m.pendingEvents.Enqueue(delegate
                        {
                            if (m.GamerJoined != null) m.GamerJoined(m, new GamerJoinedEventArgs(m.SeenAs(g)));
                        });
                    }
                }
                // The joiner is added only after the loop, so it gets no GamerJoined for its own
                // gamers or for those already present, and BeginCreate raises none for the host's
                // gamers either; XNA raises GamerJoined for every gamer in the session, local ones
                // included.
                session.Members.Add(joiner);
                return joiner;
            }, callback, asyncState);
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return (NetworkSession)CompletedResult.End(result);
        }

        #endregion
    }

    // One hosted session, shared by its members' NetworkSession objects.
    class SharedSession
    {
        public NetworkSessionType Type;
        public int MaxGamers;
        public int PrivateGamerSlots;
        public bool AllowJoinInProgress;
        public bool AllowHostMigration;
        public LocalNetworkGamer Host;
        public readonly List<NetworkSession> Members = new List<NetworkSession>();

        public int OpenPublicGamerSlots
        {
            get
            {
                int gamers = 0;
                foreach (NetworkSession member in Members)
                {
                    gamers += member.LocalGamers.Count;
                }
                return Math.Max(0, MaxGamers - PrivateGamerSlots - gamers);
            }
        }

        public bool HasAny(List<SignedInGamer> gamers)
        {
            foreach (NetworkSession member in Members)
            {
                foreach (LocalNetworkGamer local in member.LocalGamers)
                {
                    foreach (SignedInGamer gamer in gamers)
                    {
                        if (gamer.Gamertag == local.Gamertag)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

    // An asynchronous operation that has already completed; End rethrows its failure.
    class CompletedResult : IAsyncResult
    {
        object result;
        Exception error;

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }

        public static IAsyncResult Run(Func<object> operation, AsyncCallback callback, object asyncState)
        {
            CompletedResult completed = new CompletedResult();
            completed.AsyncState = asyncState;
            try
            {
                completed.result = operation();
            }
            catch (Exception e)
            {
                completed.error = e;
            }
            if (callback != null)
            {
                callback(completed);
            }
            return completed;
        }

        public static object End(IAsyncResult asyncResult)
        {
            CompletedResult completed = (CompletedResult)asyncResult;
            if (completed.error != null)
            {
                throw completed.error;
            }
            return completed.result;
        }
    }

    /// <summary>
    /// Only OpenPublicGamerSlots and HostGamertag are exposed; XNA's CurrentGamerCount,
    /// OpenPrivateGamerSlots, QualityOfService and SessionProperties are absent.
    /// </summary>
    public sealed class AvailableNetworkSession
    {
        internal readonly SharedSession Session;
        internal readonly List<SignedInGamer> LocalGamers;

        internal AvailableNetworkSession(SharedSession session, List<SignedInGamer> localGamers)
        {
            Session = session;
            LocalGamers = localGamers;
        }

        public int OpenPublicGamerSlots
        {
            get { return Session.OpenPublicGamerSlots; }
        }

        public string HostGamertag
        {
            get { return Session.Host.Gamertag; }
        }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }

        public void Dispose()
        {
        }
    }
}

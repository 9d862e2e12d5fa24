// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Net enums, session properties and event arguments
// (the in-process matchmaking of NetworkSession.cs uses them).
using System;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        PlayerMatch
    }

    /// <summary>
    /// XNA also has the Creating and Playing states.
    /// </summary>
    public enum NetworkSessionState
    {
        Lobby,
        Ended
    }

    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost
    }

    [Flags]
    public enum SendDataOptions
    {
        Reliable = 1,
        ReliableInOrder = 3
    }

    /// <summary>
    /// Empty, unlike XNA's indexed collection of nullable ints, so no property can be set or
    /// matched.
    /// </summary>
    public class NetworkSessionProperties
    {
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            EndReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get; private set; }
    }

    public class HostChangedEventArgs : EventArgs
    {
        public HostChangedEventArgs(NetworkGamer oldHost, NetworkGamer newHost)
        {
            OldHost = oldHost;
            NewHost = newHost;
        }

        public NetworkGamer OldHost { get; private set; }
        public NetworkGamer NewHost { get; private set; }
    }
}

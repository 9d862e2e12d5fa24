// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices profiles: local profiles kept in memory.
// One profile starts signed in on pad One (gamertag from env XNA_GAMERTAG), not signed in to LIVE.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        BattlingPCs
    }

    public enum MessageBoxIcon
    {
        Alert
    }

    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException()
        {
        }
    }

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        // Internal so the other stand-ins in this assembly (network gamers) can derive from Gamer.
        internal Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public string Gamertag { get; private set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public override string ToString()
        {
            return Gamertag;
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> list)
            : base(list)
        {
        }
    }

    public sealed class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection()
            : base(new List<SignedInGamer>())
        {
            string gamertag = Environment.GetEnvironmentVariable("XNA_GAMERTAG");
            Items.Add(new SignedInGamer(PlayerIndex.One, string.IsNullOrEmpty(gamertag) ? "Player One" : gamertag));
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in Items)
                {
                    if (gamer.PlayerIndex == index)
                    {
                        return gamer;
                    }
                }
                return null;
            }
        }

        // Kept in pad order, one profile a pad.
        internal void Set(PlayerIndex index, SignedInGamer gamer)
        {
            SignedInGamer old = this[index];
            if (old != null)
            {
                Items.Remove(old);
            }
            if (gamer == null)
            {
                return;
            }
            int at = 0;
            while (at < Items.Count && Items[at].PlayerIndex < index)
            {
                at++;
            }
            Items.Insert(at, gamer);
        }
    }

    public sealed class SignedInGamer : Gamer
    {
        private readonly List<FriendGamer> friends = new List<FriendGamer>();
        private readonly PlayerIndex playerIndex;
        /// <summary>
        /// Each profile gets a random avatar here, while XNA gives the avatar that belongs to the
        /// profile.
        /// </summary>
        private readonly AvatarDescription avatar = AvatarDescription.CreateRandom();
        private readonly GamerPrivileges privileges;
        private readonly GamerPresence presence = new GamerPresence();

        internal SignedInGamer(PlayerIndex playerIndex, string gamertag)
            : base(gamertag)
        {
            this.playerIndex = playerIndex;
            privileges = new GamerPrivileges(this);
        }

        public PlayerIndex PlayerIndex { get { return playerIndex; } }
        public AvatarDescription Avatar { get { return avatar; } }
        public GamerPrivileges Privileges { get { return privileges; } }
        public GamerPresence Presence { get { return presence; } }

        // Settable as a test hook (read-only in XNA).
        public bool IsSignedInToLive { get; set; }
        /// <summary>
        /// This is settable here, while it is read-only in XNA.
        /// </summary>
        public bool IsGuest { get; set; }

        public FriendCollection GetFriends()
        {
            return new FriendCollection(new List<FriendGamer>(friends));
        }

        // Test hooks (not in XNA).
        public static SignedInGamer SignIn(PlayerIndex playerIndex, string gamertag)
        {
            SignedInGamer gamer = new SignedInGamer(playerIndex, gamertag);
            SignedInGamers.Set(playerIndex, gamer);
            return gamer;
        }

        public static void SignOut(PlayerIndex playerIndex)
        {
            SignedInGamers.Set(playerIndex, null);
        }

        public void AddFriend(string gamertag)
        {
            friends.Add(new FriendGamer(gamertag));
        }
    }

    public sealed class FriendGamer : Gamer
    {
        internal FriendGamer(string gamertag)
            : base(gamertag)
        {
        }
    }

    public sealed class FriendCollection : GamerCollection<FriendGamer>
    {
        internal FriendCollection(IList<FriendGamer> list)
            : base(list)
        {
        }
    }

    public sealed class GamerPrivileges
    {
        private readonly SignedInGamer gamer;

        internal GamerPrivileges(SignedInGamer gamer)
        {
            this.gamer = gamer;
        }

        public bool AllowOnlineSessions
        {
            // This follows LIVE sign-in alone here, while XNA reports whether the account itself
            // may play online sessions.
            get { return gamer.IsSignedInToLive; }
        }
    }

    public sealed class GamerPresence
    {
        internal GamerPresence()
        {
        }

        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }
}

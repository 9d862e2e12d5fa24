using System;
using System.Collections.Generic;

namespace AvatarOnslaught
{
    /// <summary>
    /// The saved score lists, written to Top100.xml. Every member stays null until set, and Main
    /// tests them for null after loading.
    /// </summary>
    [Serializable]
    public class Leaderboard
    {
        public List<Score> Top100;
        public List<Score> TopFriends;
        public Score PersonalBest;
        public Score FriendsBest;
    }
}

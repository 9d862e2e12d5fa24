using System;

namespace AvatarOnslaught
{
    /// <summary>
    /// One gamertag and points pair on a score list; serializable for the saved leaderboard.
    /// </summary>
    [Serializable]
    public class Score
    {
        public string GamerTag;
        public int Points;

        public Score()
        {
        }

        public Score(string gamerTag, int points)
        {
            GamerTag = gamerTag;
            Points = points;
        }
    }
}

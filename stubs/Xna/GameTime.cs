// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GameTime: the game clock of a frame (the real-time arguments are not kept).
using System;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public GameTime()
        {
        }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
    }
}

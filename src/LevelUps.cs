/*
 * Holds upgrade levels as process-wide static counters, each starting at zero and readable or
 * writable from anywhere without an instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace AvatarOnslaught
{
    public static class LevelUps
    {
         //Levels.
        public static int RunningSpeed = 0;
        public static int BalloonSpeed = 0;
        public static int RateOfFire = 0;
        public static int ReloadTime = 0;
        public static int Ammo = 0;
    }
}

/*
 * Holds global switches for music, sound effects and controller rumble, shared statically across
 * the game and all on by default.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace AvatarOnslaught
{
    public static class Settings
    {
        public static bool Music = true;
        public static bool SFX = true;
        public static bool Rumble = true;
    }
}

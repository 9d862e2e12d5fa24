// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// a 0..1 transition advanced by game time.
using System;
using Microsoft.Xna.Framework;

namespace LGSE.Helpers
{
    public class FadeTimer
    {
        public float TransitionPosition;

        // Moves the position by elapsed / duration in the given direction (1 or -1), clamped to 0..1.
        // Returns false once the end is reached.
        public bool UpdateTransition(GameTime gameTime, TimeSpan duration, int direction)
        {
            float delta = 1;
            if (duration > TimeSpan.Zero)
            {
                delta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / duration.TotalMilliseconds);
            }
            TransitionPosition += delta * direction;
            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }
            return true;
        }
    }
}

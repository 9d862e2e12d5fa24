/*
 * Plays a tinted full-screen splat: once enabled it zooms in over 0.2 s, then slides 100 pixels
 * down while fading over 3 s, and then disables and resets itself. Reset rewinds both stages and
 * sets the tint but does not enable, so callers set isEnabled as well. Draw expects a SpriteBatch
 * that is already begun.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Content;

namespace AvatarOnslaught
{
    class PaintSplat
    {
        Texture2D screenSplat;
        private float scale = 0;

        public bool isEnabled { get; set; }

        Fade zoomIn = new Fade();
        Fade slideDown = new Fade();

        Vector2 pos = new Vector2();
        byte alpha = 255;
        Color color = new Color();

        public PaintSplat()
        {
            this.isEnabled = false;
        }

        public void OnLoad(ContentManager content)
        {
            screenSplat = content.Load<Texture2D>("GUI/PoohSplat");
        }

        public void Reset(Color color)
        {
            zoomIn.TransitionPosition = 0;
            slideDown.TransitionPosition = 0;

            this.color = color;
        }

        public void Update(GameTime gameTime)
        {
            if (isEnabled)
            {
                // The slide stage starts only once the zoom-in has completed, so the two stages
                // run one after the other.
                zoomIn.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.20), 1);

                if (zoomIn.TransitionPosition >= 1)
                {
                    slideDown.UpdateTransition(gameTime, TimeSpan.FromSeconds(3), 1);
                }

                scale = MathHelper.SmoothStep(0, 1, zoomIn.TransitionPosition);
                pos.Y = MathHelper.SmoothStep(0, 100, slideDown.TransitionPosition);
                // The byte cast truncates, so alpha reads 0 as soon as the smoothed value drops
                // below 1, just before the slide fully completes.
                alpha = (byte)MathHelper.SmoothStep(255, 0, slideDown.TransitionPosition);

                if (alpha == 0)
                {
                    zoomIn.TransitionPosition = 0;
                    slideDown.TransitionPosition = 0;
                    isEnabled = false;
                    alpha = 255;
                    scale = 0;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (isEnabled)
            {
                // Centring the texture at its own half size plus pos, with a matching origin,
                // keeps it aligned to the screen corner at full scale while the zoom grows outward
                // from its centre.
                spriteBatch.Draw(screenSplat, new Vector2(screenSplat.Width / 2, screenSplat.Height / 2) + pos, new Rectangle(0, 0, screenSplat.Width, screenSplat.Height), new Color(color.R, color.G, color.B, alpha), 0, new Vector2(screenSplat.Width / 2, screenSplat.Height / 2), scale, SpriteEffects.None, 0);
            }
        }

        private class Fade
        {
            public float TransitionPosition;

            /// <summary>
            /// Adds elapsed time over duration, times direction. For example, a 16.7 ms frame over
            /// 0.2 s adds about 0.083, so the zoom takes about 12 frames. Returns false once the
            /// end in that direction is passed, after clamping to 0–1. A zero duration completes in
            /// one step.
            /// </summary>
            public bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
            {
                float transitionDelta;

                if (time == TimeSpan.Zero)
                    transitionDelta = 1;
                else
                    transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

                TransitionPosition += transitionDelta * direction;

                if (((direction < 0) && (TransitionPosition <= 0)) ||
                    ((direction > 0) && (TransitionPosition >= 1)))
                {
                    TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);

                    return false;
                }

                return true;
            }
        }
    }
}

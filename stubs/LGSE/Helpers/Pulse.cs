// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// a texture drawn centred on a point, its scale swinging between two values over a period.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Helpers
{
    public class Pulse
    {
        readonly Texture2D texture;
        readonly TimeSpan period;
        readonly float minScale;
        readonly float maxScale;
        TimeSpan time;

        public Pulse(Game game, string textureAsset, TimeSpan period, float minScale, float maxScale)
        {
            texture = game.Content.Load<Texture2D>(textureAsset);
            this.period = period;
            this.minScale = minScale;
            this.maxScale = maxScale;
        }

        public void Update(GameTime gameTime)
        {
            time += gameTime.ElapsedGameTime;
            if (period > TimeSpan.Zero && time >= period)
            {
                time = TimeSpan.FromTicks(time.Ticks % period.Ticks);
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 centre)
        {
            float phase = period > TimeSpan.Zero ? (float)(time.TotalSeconds / period.TotalSeconds) : 0;
            float scale = MathHelper.Lerp(minScale, maxScale, 0.5f - 0.5f * (float)Math.Cos(phase * MathHelper.TwoPi));
            Vector2 origin = new Vector2(texture.Width / 2, texture.Height / 2);
            spriteBatch.Draw(texture, centre, null, Color.White, 0, origin, scale, SpriteEffects.None, 0);
        }
    }
}

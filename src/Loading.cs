/*
 * Draws the loading screen background. While loading is true it also draws a spinning icon and a
 * centred LOADING label, and Update turns the icon by elapsed time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarOnslaught
{
    class Loading
    {
        Texture2D background;
        Texture2D spin;
        float rotation = 0;
        SpriteFont font;

        public Loading()
        {

        }

        public void LoadContent(Game game)
        {
            background = game.Content.Load<Texture2D>("Menu/Loading");
            spin = game.Content.Load<Texture2D>("Menu/Turning");
            font = game.Content.Load<SpriteFont>("Fonts/ArialBlackMedium");
        }

        public void Update(GameTime gameTime)
        {
            // Subtracting elapsed seconds turns the icon counter-clockwise at one radian per
            // second.
            rotation -= (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, bool loading)
        {
            spriteBatch.Begin();

            spriteBatch.Draw(background, new Vector2(), new Rectangle(0, 0, background.Width, background.Height), Color.White, 0, new Vector2(), 1, SpriteEffects.None, 0);

            // The origin at the texture's centre makes the icon spin in place around (1115, 600),
            // at 65% size.
            if(loading)
                spriteBatch.Draw(spin, new Vector2(1115, 600), new Rectangle(0, 0, spin.Width, spin.Height), Color.White, rotation, new Vector2(spin.Width / 2, spin.Height / 2), 0.65f, SpriteEffects.None, 0);

            // Half the measured text width is subtracted so the label is centred on x 640.
            if(loading)
                spriteBatch.DrawString(font, "LOADING", new Vector2(640 - font.MeasureString("LOADING").X / 2, 433), Color.Black);
            
            spriteBatch.End();
        }
    }
}

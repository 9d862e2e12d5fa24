/*
 * Draws the menu backdrop: a background texture tiled horizontally and scrolled at 15 pixels per
 * second inside its own sprite batch. A separate 3D pass draws the signed-in player's avatar over
 * a grass model, and that pass is skipped on the credits menu. The avatar description is read once
 * after each Reset, on the next Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using LGSE.Helpers;

namespace AvatarOnslaught
{
    class MenuBackground
    {

        MenuAvatar avatar;
        ModelEntity grass;
        Texture2D background;
        bool loadAvatar;
        float scroll;

        public MenuBackground()
        {
        }
        public void LoadContent(Game game)
        {
            this.background = game.Content.Load<Texture2D>("Background/Background");

            grass = new ModelEntity("Scenes/GrassPlane");
            grass.LoadContent(game);

            avatar = new MenuAvatar();
            avatar.LoadContent(game);

        }
        public void Reset()
        {
            loadAvatar = false;
        }
        public void Update(GameTime gameTime)
        {
            // Scroll grows without bound; DrawBackground wraps it by the texture width.
            scroll += 15f * (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (!loadAvatar)
            {
                // The flag is set first so the description is fetched only once, until Reset
                // clears it.
                loadAvatar = true;
                avatar.AvatarDescription =
                    Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Avatar;
            }
            avatar.Update(gameTime);
            grass.Update(gameTime);
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {

            spriteBatch.Begin();
            DrawBackground(new Vector2(scroll, 0), spriteBatch, background);
            spriteBatch.End();
        }
        public void Draw3D(GameTime gameTime, SpriteBatch spriteBatch)
        {

            if (Main.CurrentMenu != menu.Credits)
            {
                GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);
                avatar.Draw(gameTime, spriteBatch);
                DrawGrass(gameTime, spriteBatch);
            }
        }
        private void DrawBackground(Vector2 scrollOffset, SpriteBatch spriteBatch, Texture2D texture)
        {
            // Starts one tile left of the wrapped offset so the left edge is covered. With a
            // 1280-wide texture and scroll 100, xStart is 100 and then -1180, and tiles go at
            // -1180, 100, 1380 and so on while below the screen width.
            float xStart = (int)scrollOffset.X % texture.Width;
            if (xStart > 0)
                xStart -= texture.Width;

            for (int x = (int)xStart; x < Main.ScreenSize.Width; x += texture.Width)
            {
                // Each tile is drawn 1000 pixels tall, whatever the texture height.
                spriteBatch.Draw(texture, new Rectangle(x, (int)scrollOffset.Y, texture.Width, 1000), Color.White);
            }
        }
        public void DrawGrass(GameTime gameTime, SpriteBatch spriteBatch)
        {

            GameHelper.EnableAlphaDrawing(Main.Graphics.GraphicsDevice);
            grass.Draw(gameTime, spriteBatch);

        }


    }
}

/*
 * Shows a blue window that flips through six game images, one at a time. A loads the next image,
 * wrapping from the last back to the first; B returns to the main menu. Draw paints a tinted
 * panel, then the current image and a pulsing Next button. LoadContent must run before Update or
 * Draw, because those read the textures and the button it creates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LGSE.Helpers;


namespace AvatarOnslaught
{
    class OurGames : Window
    {
        /// <summary>
        /// Index into games; it selects the image Draw shows and stays between 0 and 5.
        /// </summary>
        int gameIndex;
        Texture2D[] games = new Texture2D[6];
        Pulse nextButton;

        public OurGames() : base(backgroundColor.blue)
        {

        }

        public override void LoadContent(Game game)
        {
            base.LoadContent(game);
            games[0] = game.Content.Load<Texture2D>("Menu/Games/AvatarCannon");
            games[1] = game.Content.Load<Texture2D>("Menu/Games/AvatarRockets");
            games[2] = game.Content.Load<Texture2D>("Menu/Games/myFishtank");
            games[3] = game.Content.Load<Texture2D>("Menu/Games/myChristmas");
            games[4] = game.Content.Load<Texture2D>("Menu/Games/Fireplace");
            games[5] = game.Content.Load<Texture2D>("Menu/Games/Lighthouse");
            nextButton = new Pulse(game, "Menu/Games/Next", TimeSpan.FromSeconds(0.7f), 0.9f, 1f);
            // The header is left empty, so the window shows no title.
            Header = "";
            size = new Size(960, 530);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Only a fresh press counts, so holding A advances by a single image.
            if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer.Value))
            {
                gameIndex++;
                if (gameIndex < 0)
                    gameIndex = games.Length - 1;
                // Wraps around: from index 5, A gives 6, which is past the last slot, so the index
                // goes back to 0.
                if (gameIndex > games.Length - 1)
                    gameIndex = 0;
            }
            if (Main.Input.IsNewButtonPress(Buttons.B, GameHelper.ControllingPlayer.Value))
            {
                Main.CurrentMenu = menu.Main;
            }
            nextButton.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            // The panel is 10 pixels taller than the window size and drawn in a translucent blue.
            spriteBatch.Draw(white, pos,
                new Rectangle(0, 0, size.Width, size.Height + 10),
                new Color(18, 90, 158, 189));
            // Draws the whole current image, placed 50 pixels left of and 60 pixels above the
            // screen origin.
            spriteBatch.Draw(games[gameIndex], new Vector2(-50, -60), new Rectangle(0, 0, games[gameIndex].Width, games[gameIndex].Height), Color.White);
            nextButton.Draw(gameTime, spriteBatch, new Vector2(1030, 610));
            spriteBatch.End();
        }
    }
}

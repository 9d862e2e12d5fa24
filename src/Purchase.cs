/*
 * Draws the full-screen purchase page and handles its buttons in two modes chosen by the inGame
 * flag. Outside a game, A and B both return to the main menu; inside a game, X sets the game state
 * to exit. In both modes Y starts a purchase. The back-to-dashboard button is updated and drawn
 * only in game.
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
    class Purchase
    {
        Texture2D help;
        Pulse buy;
        Pulse backToDash;

        public void LoadContent(Game game)
        {
            help = game.Content.Load<Texture2D>("Menu/PurchaseScreen");
            buy = new Pulse(game, "Menu/BuyNow", TimeSpan.FromSeconds(1.8f), 0.6f, 0.7f);
            backToDash = new Pulse(game, "Menu/BackToDash", TimeSpan.FromSeconds(3), 0.6f, 0.7f);
        }

        /// <summary>
        /// inGame should match the value passed to Draw, so the back-to-dashboard button is
        /// animated exactly when it is shown.
        /// </summary>
        public void Update(GameTime gameTime, bool inGame)
        {
            if (!inGame)
            {
                // A and B do the same thing here: both go back to the main menu.
                if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer))
                {
                    Main.CurrentMenu = menu.Main;
                }
                if (Main.Input.IsNewButtonPress(Buttons.B, GameHelper.ControllingPlayer))
                {
                    Main.CurrentMenu = menu.Main;
                }
            }
            else
            {
                if (Main.Input.IsNewButtonPress(Buttons.X, GameHelper.ControllingPlayer))
                {
                    Main.GameState = GameState.Exit;
                }
            }

            // Y is checked in both modes, so a purchase can start from either screen.
            if (Main.Input.IsNewButtonPress(Buttons.Y, GameHelper.ControllingPlayer))
            {
                GameHelper.Purchase();
            }
            buy.Update(gameTime);
            if (inGame)
            {
                backToDash.Update(gameTime);
            }

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, bool inGame)
        {
            spriteBatch.Begin();
            // The background image is drawn at the screen origin, with the buttons drawn on top of
            // it.
            spriteBatch.Draw(help, new Vector2(), Color.White);
            buy.Draw(gameTime, spriteBatch, new Vector2(1019, 526));
            if (inGame) backToDash.Draw(gameTime, spriteBatch, new Vector2(233, 538));
            spriteBatch.End();

        }

    }
}

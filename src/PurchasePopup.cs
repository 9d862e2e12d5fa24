/*
 * A small trial-mode popup that says upgrades are limited and offers a purchase. It draws and
 * takes input only while isVisible is set; Y starts a purchase and A closes it. The firstTime flag
 * makes the popup ignore the first A press after it appears, so it closes on the second. Each
 * Update hides the popup once the game is no longer in trial mode.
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
    class PurchasePopup : Window
    {
        Pulse continueButton;
        Pulse purchase;
        SpriteFont font;
        /// <summary>
        /// Set from outside to show the popup; cleared here by a second A press or when trial mode
        /// ends.
        /// </summary>
        public bool isVisible;
        /// <summary>
        /// False until the popup has seen one A press while visible. Hiding the popup resets it, so
        /// every showing starts over.
        /// </summary>
        bool firstTime;

        public PurchasePopup() : base(backgroundColor.blue)
        {
            size = new Size(420, 200);
            Header = "Purchase";
        }

        public override void LoadContent(Game game)
        {
            continueButton = new Pulse(game, "Menu/Continue", TimeSpan.FromSeconds(1), 1f, 1.1f);
            purchase = new Pulse(game, "GUI/Purchase", TimeSpan.FromSeconds(1), 0.83f, 0.92f);
            font = game.Content.Load<SpriteFont>("Fonts/ArialBlackMedium");
            base.LoadContent(game);
        }

        public override void Update(GameTime gameTime)
        {
            if (isVisible)
            {
                continueButton.Update(gameTime);
                purchase.Update(gameTime);
                base.Update(gameTime);
                if (Main.Input.IsNewButtonPress(Buttons.Y, GameHelper.ControllingPlayer.Value))
                {
                    GameHelper.Purchase();
                }
                if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer.Value))
                {
                    // First press: firstTime is false, so the popup stays open and firstTime
                    // becomes true. Second press: firstTime is true, so the popup is hidden.
                    if (firstTime) isVisible = false;
                    firstTime = true;
                }
            }
            else
            {
                firstTime = false;
            }
            // Checked every frame, visible or not, so once the game is bought the popup closes and
            // cannot reappear.
            if (!Guide.IsTrialMode) isVisible = false;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (isVisible)
            {
                base.Draw(gameTime, spriteBatch);

                spriteBatch.DrawString(font, "The trial mode is limited to two upgrades.\n\r               Press Y to unlock more", pos + new Vector2(33, 67), Color.White);

                // Continue sits 120 pixels in from the bottom-right corner and Purchase 120 pixels
                // in from the bottom-left, both 30 pixels above the bottom edge.
                continueButton.Draw(gameTime, spriteBatch, pos + new Vector2(size.Width, size.Height) - new Vector2(120, 30));
                purchase.Draw(gameTime, spriteBatch, pos + new Vector2(120, size.Height) - new Vector2(0, 30));
            }
        }
    }
}

/*
 * Runs the press-start screen. A Start press on any controller picks the player who controls the
 * game; if that player is signed in, it asks for a storage device, clears the live message and
 * searches for a session. If the player is not signed in, it opens the sign-in guide. The prompt
 * is drawn only until a controlling player is chosen.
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
    class Start
    {
        Pulse start;

        public void LoadContent(Game game)
        {
            start = new Pulse(game, "Menu/Press Start", TimeSpan.FromSeconds(1f), 0.95f, 1f);
        }

        public void Update(GameTime gameTime)
        {
            start.Update(gameTime);
            PlayerIndex player;

            // Passing null accepts Start from any controller, and player reports which controller
            // pressed it.
            if (Main.Input.IsNewButtonPress(Buttons.Start, null, out player))
            {
                if (Gamer.SignedInGamers[player]!= null)
                {
                    // From here on, other screens read input only from this player.
                    GameHelper.ControllingPlayer = player;
                    GameHelper.StorageDeviceManager.PromptForDevice();
                    Main.Live.Message = "";
                    Main.Live.SearchForSession();
                }
                else
                {
                    // Opens a one-pane sign-in only when the guide is not already showing, so
                    // repeated Start presses do not stack guide calls.
                    if (!Guide.IsVisible)
                    {
                        Guide.ShowSignIn(1, false);
                    }
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Once a controlling player is set, the prompt is no longer drawn.
            if (GameHelper.ControllingPlayer!= null) return;
            spriteBatch.Begin();
            start.Draw(gameTime, spriteBatch, new Vector2(640, 443));
            spriteBatch.End();
        }
    }
}

/*
 * Shows one full-screen help image and returns to the main menu when the controlling player newly
 * presses A or B. LoadContent must run before Draw.
 */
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
    class Help
    {
        Texture2D help;

        public void LoadContent(Game game)
        {
            help = game.Content.Load<Texture2D>("Menu/Help");
        }

        public void Update(GameTime gameTime)
        {
            // A and B lead to the same place; neither button has its own action on this screen.
            if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer))
            {
                Main.CurrentMenu = menu.Main;
            }
            if (Main.Input.IsNewButtonPress(Buttons.B, GameHelper.ControllingPlayer))
            {
                Main.CurrentMenu = menu.Main;
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            // Drawn at (0,0) at native size, untinted (White).
            spriteBatch.Draw(help, new Vector2(), Color.White);
            spriteBatch.End();
        }
    }
}

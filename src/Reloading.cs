/*
 * Draws a reload progress bar under a RELOADING label while the player is reloading. Elapsed
 * reload time accumulates inside Draw, so progress advances only on frames drawn with the GUI
 * shown.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace AvatarOnslaught
{
    class Reloading : Window
    {
        SpriteFont font;

        public float ReloadTime = 0;
        float reloadTime = 0;

        public Reloading()
            : base (backgroundColor.black)
        {
            size = new Size(250, 20);
            Header = "";
        }

        public override void LoadContent(Game game)
        {
            font = game.Content.Load<SpriteFont>("Fonts/ArialSmall");

            base.LoadContent(game);
        }

        public void Draw(Player player, GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Clearing the timer whenever the player is not reloading makes each reload start its
            // bar from empty.
            if (player.reloading == false)
            {
                reloadTime = 0;
                return;
            }

            Draw(gameTime, spriteBatch);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (Main.isGUIShown)
            {
                base.Draw(gameTime, spriteBatch);

                reloadTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Each LevelUps.ReloadTime point cuts a quarter second; for example, a base of 2
                // with two points gives 1.5 s.
                float time = ReloadTime - 0.25f * LevelUps.ReloadTime;

                if (reloadTime >= time)
                {
                    reloadTime = time;
                }

                // Capping the timer at time keeps the bar at most 240 pixels, inset 5 from each
                // side of the 250-wide window.
                spriteBatch.Draw(white, pos + new Vector2(5, 5), new Rectangle(0, 0, (int)MathHelper.Lerp(0, 240, reloadTime / time), 20), Color.Yellow);
                // Drawing the text first in black one pixel down-right, then in white, gives a
                // drop shadow.
                spriteBatch.DrawString(font, "RELOADING", pos + new Vector2(57, -30) + new Vector2(1, 1), Color.Black);
                spriteBatch.DrawString(font, "RELOADING", pos + new Vector2(57, -30), Color.White);
            }
        }
    }
}

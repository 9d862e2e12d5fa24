/*
 * Shows a repair prompt and progress bar while the player's hit box touches the sandbag Hitbox and
 * the sandbag has fewer than 10 bags. Holding X fills repairTime, and each time it passes 0.5 one
 * bag is added and the timer restarts. Update decides visibility and repair state, so it must run
 * before Draw each frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using LGSE.Helpers;
using Kensei.Dev;

namespace AvatarOnslaught
{
    class SandBagMenu : Window
    {
        SpriteFont font;
        /// <summary>
        /// Set by the caller; Update tests it against the player's hit box.
        /// </summary>
        public BoundingBox Hitbox;
        bool isVisible;
        Pulse repair;
        bool isRepairing;
        SoundEffectInstance sfxRepair;
        int numBags;
        /// <summary>
        /// Repair progress in seconds toward 0.5. It drains at half speed every frame.
        /// </summary>
        float repairTime;

        public SandBagMenu() : base(backgroundColor.black)
        {
            this.size = new Size(250, 20);
            this.Header = "";
        }
        public void Reset()
        {
            repairTime = 0;
        }
        public override void  LoadContent(Game game)
        {
            font = game.Content.Load<SpriteFont>("Fonts/ArialSmall");
            repair = new Pulse(game, "GUI/Repair", TimeSpan.FromSeconds(1f), 0.95f, 1f);

            sfxRepair = game.Content.Load<SoundEffect>("SFX/Repair_Sand_Bag").CreateInstance();

            base.LoadContent(game);
        }
        public void Update(Sandbags sandbag, Player player, GameTime gameTime)
        {

            // This value is overwritten at the end of Update, which places the window at (515,
            // 493).
            pos.Y = 567;
            if (player.HitBox.Intersects(Hitbox))
            {

                if (sandbag.numBags < 10)
                {
                    isVisible = true;
                    repair.Update(gameTime);


                    if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].Buttons.X == ButtonState.Pressed)
                    {
                        isRepairing = true;
                        // While X is held, the net gain per frame is dt minus the dt/2 decay
                        // below, so one bag takes about one second of holding. At 60 fps that is
                        // 1/120 per frame, about 60 frames.
                        repairTime = repairTime + (float)gameTime.ElapsedGameTime.TotalSeconds;
                        numBags = sandbag.numBags;

                        if (repairTime > .5)
                        {
                            repairTime = 0;
                            isRepairing = false;

                            sandbag.numBags++;
                            if(Settings.SFX)
                                sfxRepair.Play();
                               
                        }
                    }
                    else
                    {
                        isRepairing = false;
                    }
                }
                else
                {
                    isVisible = false;
                }

            }
            else
            {
                isVisible = false;
                isRepairing = false;
            }

            // The decay runs every frame, so releasing X drains progress back to 0 at half real
            // time instead of resetting it.
            repairTime = repairTime - ((float)gameTime.ElapsedGameTime.TotalSeconds / 2);
            if (repairTime < 0)
                repairTime = 0;

            pos = new Vector2(640 - size.Width / 2, 493);
        }
        public void Draw(Player player, GameTime gameTime, SpriteBatch spriteBatch)
        {

            Draw(gameTime, spriteBatch);
            // Also outlines Hitbox in red with Shape.Box.
            Shape.Box(Hitbox, Color.Red, false);
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {

            if (isVisible)
            {
                if (isRepairing)
                {
                    base.Draw(gameTime, spriteBatch);

                    if (Main.isGUIShown)
                    {
                        // Bar width maps repairTime / 0.5 onto 0 to 240 pixels; for example, 0.25
                        // gives 120.
                        spriteBatch.Draw(white, pos + new Vector2(5, 5), new Rectangle(0, 0, (int)MathHelper.Lerp(0, 240, (repairTime / .5f)), 20), new Color(20, 172, 255, 255));

                        spriteBatch.DrawString(font, "REPAIRING", pos + new Vector2(57, -30) + new Vector2(1, 1), Color.Black);
                        spriteBatch.DrawString(font, "REPAIRING", pos + new Vector2(57, -30), Color.White);
                    }
                }

                repair.Draw(gameTime, spriteBatch, new Vector2(640, 635));

            }

        }
    }
 
}

/*
 * Draws the in-game heads-up display each frame from a Player's state: score, wave number,
 * multiplier, lives, the higher of the player's score and a friend's best, and remaining
 * ammunition. LoadContent must run before Update or Draw, because it creates the fonts, textures,
 * the two Pulse effects and the Reloading indicator those methods use. Update only advances the
 * animated pieces. Draw rebuilds its text in reused StringBuilder fields and draws everything
 * between one Begin and End pair. In trial mode it also draws a countdown and raises
 * TrialTimeRanOut once the allowance is used up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using LGSE;
using LGSE.Helpers;
using Microsoft.Xna.Framework.Content;

namespace AvatarOnslaught
{
    class GUI
    {
        SpriteFont font;
        SpriteFont fontLarge;
        SpriteFont timer;

        Texture2D life;
        Texture2D showBullets;
        /// <summary>
        /// Pulse drawn under the ammo count, only while the player is not reloading.
        /// </summary>
        Pulse reload;
        Reloading reloading;
        /// <summary>
        /// Pulse drawn only in trial mode, next to the countdown.
        /// </summary>
        Pulse purchase;

        /// <summary>
        /// Set to true by Draw when the trial countdown reaches zero; this class never sets it back
        /// to false.
        /// </summary>
        public bool TrialTimeRanOut = false;

        /// <summary>
        /// Each builder is emptied with Remove(0, Length) and refilled on every Draw rather than
        /// replaced with new strings.
        /// </summary>
        StringBuilder strPoints = new StringBuilder();
        StringBuilder strMultiplier = new StringBuilder();
        StringBuilder strLives = new StringBuilder();
        StringBuilder strWave = new StringBuilder();
        StringBuilder strAmmo = new StringBuilder();

        public GUI()
        {
        }

        public void LoadContent(Game game)
        {
            font = game.Content.Load<SpriteFont>("Fonts/Army");
            fontLarge = game.Content.Load<SpriteFont>("Fonts/ArmyLarge");
            life = game.Content.Load<Texture2D>("GUI/Life");
            showBullets = game.Content.Load<Texture2D>("GUI/BulletImage");
            reload = new Pulse(game, "GUI/Reload", TimeSpan.FromSeconds(1), .9f, 1.0f);
            timer = game.Content.Load<SpriteFont>("Fonts/ArialSmall");
            purchase = new Pulse(game, "GUI/Purchase", TimeSpan.FromSeconds(1), .9f, 1.0f);
            reloading = new Reloading();
            reloading.LoadContent(game);
        }

        public void Update(GameTime gameTime)
        {
            purchase.Update(gameTime);
            reload.Update(gameTime);
            reloading.Update(gameTime);
        }

        /// <summary>
        /// WaveNum is only displayed; showReload decides whether the Reloading indicator is drawn
        /// this frame.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, int WaveNum, Player player, bool showReload)
        {
            spriteBatch.Begin();

            // strPoints first holds the player's score for the left block, then is refilled
            // further down for the best-score block on the right.
            strPoints.Remove(0, strPoints.Length);
            strPoints.AppendWithoutGarbage(player.Score);

            strMultiplier.Remove(0, strMultiplier.Length);
            strMultiplier.Append("x");
            strMultiplier.AppendWithoutGarbage(player.Multiplier);

            strLives.Remove(0, strLives.Length);
            strLives.Append("x");
            strLives.AppendWithoutGarbage(player.Lives);

            strWave.Remove(0, strWave.Length);
            strWave.Append("Wave ");
            strWave.AppendWithoutGarbage(WaveNum);

            spriteBatch.DrawString(font, "Score", new Vector2(67, 53), Color.Black);
            spriteBatch.DrawString(font, strPoints,
                new Vector2(67, 53 + font.LineSpacing), Color.Black);

            // Centered on x 640: a string measuring 100 pixels wide starts at x 590.
            spriteBatch.DrawString(font, strWave,
               new Vector2(640 - font.MeasureString(strWave).X/2, 53), Color.Black);

            // Drawn at 0.8 scale around x 367 and a quarter line lower than the wave text. The
            // centering uses the unscaled width, so the text sits slightly left of 367.
            spriteBatch.DrawString(font, strMultiplier,
                new Vector2(367 - font.MeasureString(strMultiplier).X/2, 53 + font.LineSpacing/4), Color.Black, 0, Vector2.Zero, .8f, 
                SpriteEffects.None, 0);

            // The life icon and count are hidden once Lives drops to zero or below.
            if (player.Lives > 0)
            {
                spriteBatch.Draw(life, new Vector2(807, 62), Color.Black);

                spriteBatch.DrawString(font, strLives,
                    new Vector2(853 - font.MeasureString(strLives).X / 2, 53 + font.LineSpacing/4), Color.Black, 0, Vector2.Zero, .8f, 
                    SpriteEffects.None, 0);
            }

            // Shows whichever is higher. A tie falls to the else branch, so the player's own tag
            // and score are shown.
            if (Main.Live.MyFriendsBest.Points > player.Score)
            {
                // Right-aligned so the text ends at x 1160: a tag 200 pixels wide starts at x 960.
                spriteBatch.DrawString(font, Main.Live.MyFriendsBest.GamerTag,
                    new Vector2(1280 - font.MeasureString(Main.Live.MyFriendsBest.GamerTag).X - 120, 53), Color.Black);

                strPoints.Remove(0, strPoints.Length);
                strPoints.AppendWithoutGarbage(Main.Live.MyFriendsBest.Points);

                spriteBatch.DrawString(font, strPoints,
                    new Vector2(1280 - font.MeasureString(strPoints).X - 120, 53 + font.LineSpacing), Color.Black);
            }
            else //assume player is best
            {
                // Requires GameHelper.ControllingPlayer to have a value, because .Value is read to
                // index the signed-in gamers.
                spriteBatch.DrawString(font, Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag,
                    new Vector2(1280 - font.MeasureString(Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag).X - 120, 53), Color.Black);

                strPoints.Remove(0, strPoints.Length);
                strPoints.AppendWithoutGarbage(player.Score);

                spriteBatch.DrawString(font, strPoints,
                    new Vector2(1280 - font.MeasureString(strPoints).X - 120, 53 + font.LineSpacing), Color.Black);
            }

            strAmmo.Remove(0, strAmmo.Length);

            // Copied from the player every frame, so the indicator always follows the player's
            // current ReloadTime.
            reloading.ReloadTime = player.ReloadTime;

            // Remaining shots are capacity minus shots fired, with capacity CatridgeSize + 2 *
            // LevelUps.Ammo. With size 10, Ammo 2 and 3 fired this shows "11/14". At zero, neither
            // the count nor the reload prompt is drawn.
            if (player.CatridgeSize + 2*LevelUps.Ammo - player.BulletNum > 0)
            {
                strAmmo.AppendWithoutGarbage(player.CatridgeSize + 2*LevelUps.Ammo - player.BulletNum);
                strAmmo.Append("/");
                strAmmo.AppendWithoutGarbage(player.CatridgeSize + 2*LevelUps.Ammo);

                if (!player.reloading)
                {
                    // Black text with a light gray copy one pixel down and right on top gives a
                    // shadowed look.
                    spriteBatch.DrawString(fontLarge, strAmmo,
                        new Vector2(1082 - fontLarge.MeasureString(strAmmo).X / 2, 580), Color.Black);

                    spriteBatch.DrawString(fontLarge, strAmmo,
                        new Vector2(1082 - fontLarge.MeasureString(strAmmo).X / 2, 580) + Vector2.One, Color.LightGray);
                }
                if (!player.reloading)
                    reload.Draw(gameTime, spriteBatch,
                        new Vector2(1082, 642));
            }

            if (showReload)
                reloading.Draw(player, gameTime, spriteBatch);

            // In trial mode, the countdown runs against total game time.
            if (Guide.IsTrialMode)
            {
#region Free Trial Sniplet
                // Total game time is subtracted from 5.5 minutes (330 s). After 100 s this leaves
                // 230 s, shown as 3:50.
                TimeSpan runTime = TimeSpan.FromSeconds(gameTime.TotalGameTime.TotalSeconds);
                runTime = TimeSpan.FromMinutes(5.5) - runTime;

                // At or past zero, only the flag is raised; the countdown keeps drawing.
                if (runTime.TotalSeconds <= 0)
                {
                    TrialTimeRanOut = true;
                }

                int minutes = runTime.Minutes;
                int seconds = runTime.Seconds;

                spriteBatch.DrawString(timer, "Remaining Time in Trial:",
                    new Vector2(67, 607), Color.Black);
                spriteBatch.DrawString(timer, "Remaining Time in Trial:",
                    new Vector2(67, 607) + Vector2.One, Color.White);

                // "{1:0#}" pads the seconds to two digits, so 3 minutes 5 seconds reads "3:05". It
                // is drawn at 1.8 scale with the same one-pixel shadow.
                spriteBatch.DrawString(timer, string.Format("{0}:{1:0#}", minutes, seconds),
                    new Vector2(143, 623), Color.Black, 0, Vector2.Zero, 1.8f, SpriteEffects.None, 0);
                spriteBatch.DrawString(timer, string.Format("{0}:{1:0#}", minutes, seconds),
                    new Vector2(143, 623) + Vector2.One, Color.White, 0, Vector2.Zero, 1.8f, SpriteEffects.None, 0);

                purchase.Draw(gameTime, spriteBatch, new Vector2(181, 595));
#endregion
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Clears only the reload indicator's time. Draw overwrites it from the player on its next
        /// call anyway.
        /// </summary>
        internal void Reset()
        {
            reloading.ReloadTime = 0;
        }

    }
}

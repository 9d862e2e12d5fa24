/*
 * A game-over panel that shows a finished run's four figures and records its score. Reset with
 * figures stores them, adds the score to the top-score lists, saves them, and may send it over the
 * network session. Nothing here sets isEnabled to true, so the owner must enable the panel after
 * that Reset for Update and Draw to do anything. LoadContent must run before the first enabled
 * Update or Draw, because it creates the dotted line and the continue button.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using LGSE.Helpers;

namespace AvatarOnslaught
{
    /// <summary>
    /// Game-over panel showing the finished run's score, wave, shots and hits. Showing it records
    /// the score; A from the controlling player raises Click to start a new run.
    /// </summary>
    class EndOfGame : Window
    {
        /// <summary>
        /// Gates both Update and Draw; the parameterless Reset clears it.
        /// </summary>
        public bool isEnabled = false;
        public delegate void FiredEvent(object sender);
        public event FiredEvent Click;

        Texture2D dottedLine;
        Pulse continueButton;
        TopScoreManager topScores = new TopScoreManager();

        int score;
        int wave;
        int shots;
        int hits;

        public EndOfGame()
            : base(backgroundColor.black)
        {
            this.Header = "Game Over";
            // Draw places the dotted line and the continue button from this size, so changing it
            // moves both.
            this.size = new Size(433, 300);
        }

        /// <summary>
        /// Hides the panel for a new run.
        /// </summary>
        public void Reset()
        {
            isEnabled = false;
        }

        /// <summary>
        /// Keeps the figures for display, adds the score to the lists and saves them, and posts it
        /// to the network session from each local gamer who is not a guest.
        /// </summary>
        public void Reset(int score, int wave, int shots, int hits)
        {
            this.score = score;
            this.wave = wave;
            this.shots = shots;
            this.hits = hits;

            // The score is added before SaveScores, so the saved lists already include this run.
            topScores.AddScore(GameHelper.GetSignedInGamerTag(), score);
            topScores.SaveScores();

            // With no network session the score is only recorded locally.
            if (Main.Live.NetworkSession != null)
            {
                foreach (LocalNetworkGamer gamer in Main.Live.NetworkSession.LocalGamers)
                {
                    if (gamer.IsGuest == false)
                    {
                        // Each packet is an int message type followed by the int score, so the
                        // receiver must read them in that order. The pair is written again on
                        // every loop pass because SendData empties the shared writer.
                        Main.Live.PacketWriter.Write((int)Live.NetworkState.finalScore);
                        Main.Live.PacketWriter.Write(score);
                        gamer.SendData(Main.Live.PacketWriter, SendDataOptions.Reliable);
                    }
                }
            }
        }

        public override void LoadContent(Game game)
        {
            dottedLine = game.Content.Load<Texture2D>("Menu/DottedLine");
            // The continue image's scale swings between 0.9 and 1 over a one-second period.
            continueButton = new Pulse(game, "Menu/Continue", TimeSpan.FromSeconds(1f), 0.9f, 1f);
            base.LoadContent(game);
        }

        public override void Update(GameTime gameTime)
        {
            if (!isEnabled)
                return;

            continueButton.Update(gameTime);
            base.Update(gameTime);

            // Only a press that was not already held last frame counts, so holding A raises Click
            // once.
            if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer))
                Click(this);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isEnabled)
                return;
            base.Draw(gameTime, spriteBatch);

            // Labels are right-aligned to x = 200 and the figures start at x = 233.
            spriteBatch.DrawString(headerDesc, "Score", this.pos + new Vector2(200 - headerDesc.MeasureString("Score").X, 80), Color.White);
            // Rows are one LineSpacing apart from y = 80. For example, a "Wave" label 50 px wide
            // starts at x = 150, so it ends at 200.
            spriteBatch.DrawString(headerDesc, "Wave", this.pos + new Vector2(200 - headerDesc.MeasureString("Wave").X, 80 + headerDesc.LineSpacing), Color.White);
            spriteBatch.DrawString(headerDesc, "Shots", this.pos + new Vector2(200 - headerDesc.MeasureString("Shots").X, 80 + (headerDesc.LineSpacing * 2)), Color.White);
            spriteBatch.DrawString(headerDesc, "Hits", this.pos + new Vector2(200 - headerDesc.MeasureString("Hits").X, 80 + (headerDesc.LineSpacing * 3)), Color.White);

            // Figures are left-aligned at x = 233, leaving a 33 px gap after the labels.
            spriteBatch.DrawString(headerDesc, score.ToString(), this.pos + new Vector2(233, 80), Color.White);
            spriteBatch.DrawString(headerDesc, wave.ToString(), this.pos + new Vector2(233, 80 + headerDesc.LineSpacing), Color.White);
            spriteBatch.DrawString(headerDesc, shots.ToString(), this.pos + new Vector2(233, 80 + (headerDesc.LineSpacing * 2)), Color.White);
            spriteBatch.DrawString(headerDesc, hits.ToString(), this.pos + new Vector2(233, 80 + (headerDesc.LineSpacing * 3)), Color.White);

            // For the 433 x 300 panel, the line starts at (33, 233) and its source rectangle is
            // 366 px wide, so it ends 34 px from the right edge.
            spriteBatch.Draw(dottedLine, this.pos + new Vector2(33, size.Height - 67), new Rectangle(0, 0, size.Width - 67, dottedLine.Height), Color.White);

            // The continue button is placed at (340, 267) from the panel's top left.
            continueButton.Draw(gameTime, spriteBatch, this.pos + new Vector2(size.Width - 93, size.Height - 33));
        }
    }
}

/*
 * Draws a centred panel with a tinted background and a centred header, laid out for a 1280x720
 * screen; subclasses set size and Header and call the base methods. ScoreboardMenu builds on it to
 * list the world or friends leaderboard from Main.Live. Y toggles between the lists, the right
 * thumbstick scrolls, and B raises the Click event. Update has to run before Draw, because
 * base.Update sets the panel position that all drawing is offset from.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarOnslaught
{
    internal class Window
    {
        protected Texture2D white;
        protected SpriteFont headerDesc;

        private SpriteFont header;                

        /// <summary>
        /// Panel size; subclasses replace it in their constructors, before Update centres the
        /// panel.
        /// </summary>
        protected Size size = new Size(367, 253);
        public enum backgroundColor { black, blue };        

        private Color backColor = new Color(0, 0, 0, 189);        
        protected Color blue = new Color(0, 59, 89, 255); 

        public string Header;        
        protected Vector2 pos = new Vector2();
        
        public Window(backgroundColor background)
        {
            switch (background)
            {
                case backgroundColor.black:
                    backColor = new Color(0, 0, 0, 189);
                    break;

                case backgroundColor.blue:
                    // The field initializer for blue has already run by this point, so blue holds
                    // its value here.
                    backColor = blue;
                    break;

            }
        }

        public virtual void LoadContent(Game game)
        {
            white = game.Content.Load<Texture2D>("Menu/white");
            header = game.Content.Load<SpriteFont>("Fonts/ArmyMenu");
            headerDesc = game.Content.Load<SpriteFont>("Fonts/Army");
        }

        public virtual void Update(GameTime gameTime)
        {
            // Centres the panel on a 1280x720 layout using integer halves; ScoreboardMenu's
            // 600x533 gives (340, 94).
            pos = new Vector2(640 - size.Width / 2, 360 - size.Height / 2);
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The white texture is tinted with backColor, using a source rectangle 10 pixels
            // taller than size.
            spriteBatch.Draw(white, pos, new Rectangle(0, 0, size.Width, size.Height + 10), backColor);
            // The header is centred horizontally in the panel, 23 pixels below its top.
            spriteBatch.DrawString(header, Header, pos + new Vector2(size.Width / 2 - header.MeasureString(Header).X / 2, 23), Color.White);
        }
    }


    internal class ScoreboardMenu : Window
    {
        private SpriteFont font, smallFont;
        public delegate void FiredEvent(object sender, Buttons button);
        public event FiredEvent Click;
        public bool isVisible;

        private Texture2D scrollbar, scrollbarIcon, dottedLine;

        private LGSE.Helpers.Pulse viewFriends, viewWorld, back;

        /// <summary>
        /// True shows the world list and false the friends list. Both lists share one scrollPos,
        /// which is not reset when the view toggles.
        /// </summary>
        private bool showingWorldsBest = true;

        /// <summary>
        /// Only Y is used, clamped to 0..300; it drives both the scrollbar icon and the list
        /// offset.
        /// </summary>
        private Vector2 scrollPos = new Vector2();
        
        public ScoreboardMenu() : base(backgroundColor.black)
        {
            this.Header = "Worlds Best";
            size = new Size(600, 533);
        }

        public override void LoadContent(Game game)
        {
            font = game.Content.Load<SpriteFont>("Fonts/ArialBlackMedium");
            viewFriends = new LGSE.Helpers.Pulse(game, "Menu/ViewFriendsBest", TimeSpan.FromSeconds(2), 1f, 1.1f);
            viewWorld = new LGSE.Helpers.Pulse(game, "Menu/ViewWorldsBest", TimeSpan.FromSeconds(2), 1f, 1.1f);
            back = new LGSE.Helpers.Pulse(game, "Menu/Back", TimeSpan.FromSeconds(2), 0.8f, 0.9f);
            scrollbar = game.Content.Load<Texture2D>("Menu/LargeScroll");
            scrollbarIcon = game.Content.Load<Texture2D>("Menu/ScrollBarIcon");
            dottedLine = game.Content.Load<Texture2D>("Menu/DottedLine");
            smallFont = game.Content.Load<SpriteFont>("Fonts/ArialBlackSmall");
            base.LoadContent(game);
        }        

        private void Input(GameTime gameTime)
        {
            // Pushing the stick up lowers scrollPos, and full deflection moves it 220 units per
            // second.
            scrollPos.Y -= Main.Input.CurrentGamePadStates[(int)LGSE.Helpers.GameHelper.ControllingPlayer.Value].ThumbSticks.Right.Y * (float)gameTime.ElapsedGameTime.TotalSeconds * 220;

            if (scrollPos.Y < 0)
                scrollPos.Y = 0;

            if (scrollPos.Y > 300)
                scrollPos.Y = 300;

            if (Main.Input.IsNewButtonPress(Buttons.Y, LGSE.Helpers.GameHelper.ControllingPlayer.Value))
            {
                showingWorldsBest = !showingWorldsBest;

                if (showingWorldsBest)
                    Header = "Worlds Best";
                else
                    Header = "Friends Best";
            }

            if (Main.Input.IsNewButtonPress(Buttons.B, LGSE.Helpers.GameHelper.ControllingPlayer.Value))
            {
                // Click is raised without a null check, so a handler must be attached before B can
                // be pressed here.
                Click(this, Buttons.B);
            }
        }
                

        public override void Update(GameTime gameTime)
        {
            Input(gameTime);

            viewFriends.Update(gameTime);
            viewWorld.Update(gameTime);
            back.Update(gameTime);

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            base.Draw(gameTime, spriteBatch);

            // Row index, used for the rank number and the vertical placement of each entry.
            int num = 0;

            if (showingWorldsBest)
            {
                foreach (Score s in Main.Live.WorldsBest)
                {
                    DrawScores(spriteBatch, num, s.GamerTag, s.Points);
                    num++;
                }
            }
            else
            {
                foreach (Score s in Main.Live.FriendsBest)
                {
                    DrawScores(spriteBatch, num, s.GamerTag, s.Points);
                    num++;
                }
            }

            spriteBatch.Draw(dottedLine, pos + new Vector2(33, 466), new Rectangle(0, 0, 536, dottedLine.Height), Color.White);
            
            //Scrollbar
            if (showingWorldsBest)
            {
                // The scrollbar appears only for more than 16 rows, the same limit at which
                // DrawScores starts offsetting rows.
                if (Main.Live.WorldsBest.Count > 16)
                {
                    spriteBatch.Draw(scrollbar, pos + new Vector2(553, 120), Color.White);
                    spriteBatch.Draw(scrollbarIcon, pos + new Vector2(550, 120) + scrollPos, Color.White);
                }
            }
            else
            {
                if (Main.Live.FriendsBest.Count > 16)
                {
                    spriteBatch.Draw(scrollbar, pos + new Vector2(553, 120), Color.White);
                    spriteBatch.Draw(scrollbarIcon, pos + new Vector2(550, 120) + scrollPos, Color.White);
                }
            }

            //Buttons
            if (showingWorldsBest)
                viewFriends.Draw(gameTime, spriteBatch, pos + new Vector2(186, size.Height - 33));
            else
                viewWorld.Draw(gameTime, spriteBatch, pos + new Vector2(186, size.Height - 33));

            // Back sits at the right of the bottom row, and the button to its left offers
            // whichever list is not shown.
            back.Draw(gameTime, spriteBatch, pos + new Vector2(460, size.Height - 33));
                        

            spriteBatch.End();
        }

        /// <summary>
        /// Places one row shifted by the scroll offset, fades it near the top and bottom of the
        /// list area, highlights the signed-in gamer in yellow and draws it only within the list
        /// band.
        /// </summary>
        private void DrawScores(SpriteBatch spriteBatch, int num, string name, int score)
        {
            Vector2 scrollOffset = new Vector2();


            if (showingWorldsBest)
            {
                // The scroll range 0-300 gives the whole offset. With 26 entries, the full offset
                // is 10 line spacings.
                if (Main.Live.WorldsBest.Count > 16)
                    scrollOffset = new Vector2(0, MathHelper.Lerp(0f, -((Main.Live.WorldsBest.Count - 16) * font.LineSpacing), scrollPos.Y / 300f));
            }
            else
            {
                if (Main.Live.FriendsBest.Count > 16)
                    scrollOffset = new Vector2(0, MathHelper.Lerp(0f, -((Main.Live.FriendsBest.Count - 16) * font.LineSpacing), scrollPos.Y / 300f));
            }

            Color textColor = Color.White;

            // posY is the row's screen Y used for fading; with pos.Y 94 and no scroll, row 0 sits
            // at 244, outside both fade bands.
            float posY = (pos + new Vector2(100, 150 + font.LineSpacing * num) + scrollOffset).Y;

            if (posY < 200 && posY > 180)
            {
                // The band is 20 pixels wide but the ratio divides by 30, so alpha stays below
                // full here. posY 190 gives SmoothStep at 1/3, about 0.26, which is alpha 66.
                textColor = new Color(255, 255, 255, (byte)MathHelper.SmoothStep(0f, 255f, (posY - 180) / 30));
            }

            if (posY > 520 && posY < 540)
            {
                // posY 530 gives 255 minus about 0.26 of 255, which is alpha 189.
                textColor = new Color(255, 255, 255, (byte)MathHelper.SmoothStep(255f, 0f, (posY - 520) / 30));
            }

            if (name == LGSE.Helpers.GameHelper.GetSignedInGamerTag())
            {
                // Keeps the fade alpha, so a highlighted row fades like the others.
                textColor = new Color(255, 255, 0, textColor.A);
            }


            // Rows are drawn only while this Y, 20 pixels above posY, lies strictly between 213
            // and 566, which hides rows scrolled outside the list area.
            if ((pos + new Vector2(420, 130 + font.LineSpacing * num) + scrollOffset).Y > 213 && (pos + new Vector2(420, 130 + font.LineSpacing * num) + scrollOffset).Y < 566)
            {
                // The rank is right-aligned to x 60 and the score to 100 pixels from the panel's
                // right edge, each measured with its own font.
                spriteBatch.DrawString(smallFont, (num + 1) + ".", pos + new Vector2(60 - smallFont.MeasureString((num + 1) + ".").X, 105 + font.LineSpacing * num) + scrollOffset, textColor);
                spriteBatch.DrawString(font, name, pos + new Vector2(67, 100 + font.LineSpacing * num) + scrollOffset, textColor);
                spriteBatch.DrawString(font, score.ToString(), pos + new Vector2(size.Width - 100 - font.MeasureString(score.ToString()).X, 100 + font.LineSpacing * num) + scrollOffset, textColor);
            }
        }
    }
}

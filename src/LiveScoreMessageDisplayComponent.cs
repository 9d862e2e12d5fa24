using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Helpers;

namespace AvatarOnslaught
{
    /// <summary>
    /// Stacks text notices at the top right. Each one fades in over 0.25 s, stays fully opaque
    /// until 3 s, fades out by 3.5 s and is then removed. Registered as the ILiveMessageDisplay
    /// service.
    /// </summary>
    public class LiveScoreMessageDisplayComponent : DrawableGameComponent, ILiveMessageDisplay
    {
        #region Fields

        // How long do messages appear for before fading out?
        static readonly TimeSpan fadeInTime = TimeSpan.FromSeconds(0.25);
        static readonly TimeSpan showTime = TimeSpan.FromSeconds(3);
        static readonly TimeSpan fadeOutTime = TimeSpan.FromSeconds(0.5);

        SpriteBatch spriteBatch;
        SpriteFont font;

        List<NotificationMessage> messages = new List<NotificationMessage>();

        // Private data for interthread communication between the drawing and
        // update threads. This is necessary because Update sometimes needs to
        // call back into the ShowMessage method, so we need to make sure the
        // message list is never modified by two threads at once.
        object syncObject = new object();

        #endregion

        public LiveScoreMessageDisplayComponent(Game game) : base(game)
        {
            // The game's service container accepts one provider per type, so creating a second
            // instance fails on this registration.
            game.Services.AddService(typeof(ILiveMessageDisplay), this);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>(@"Fonts\ArialBlackMedium");
        }

        public override void Update(GameTime gameTime)
        {
            // Update, CustomDraw and ShowMessage share this lock, so the list is never changed
            // while it is being walked.
            lock (syncObject)
            {
                int index = 0;
                // targetPosition counts the earlier messages still in their show phase; that count is
                // this message's target row.
                float targetPosition = 0;

                while (index < messages.Count)
                {
                    NotificationMessage message = messages[index];

                    // Animate this notification towards its target position.
                    float positionDifference = targetPosition - message.Position;

                    // Eases a fraction of the remaining gap each frame. At 60 fps that is 0.0167 *
                    // 2, or about 3.3%. Math.Min caps the step at 1 so a frame of 0.5 s or longer
                    // snaps to the target instead of overshooting.
                    float lerp = (float)gameTime.ElapsedGameTime.TotalSeconds * 2;

                    message.Position += positionDifference * Math.Min(lerp, 1);

                    // Update the age of this notification, and remove it from
                    // the list once it has faded out completely.
                    message.Age += gameTime.ElapsedGameTime;

                    // index is not advanced on removal, because RemoveAt shifts the next message
                    // into the same slot.
                    if (message.Age < showTime + fadeOutTime)
                    {
                        index++;

                        // Messages that have not yet faded out will take up a space
                        // on the screen, so we update targetPosition to make room for this message.
                        if (message.Age < showTime)
                        {
                            targetPosition++;
                        }
                    }
                    else
                    {
                        messages.RemoveAt(index);
                    }
                }
            }
        }

        public void CustomDraw(GameTime gameTime)
        {
            lock (syncObject)
            {
                
                // Returning inside the lock is fine because Begin has not been called yet.
                if (messages.Count == 0) return;

                // Right-align the text near the top right of the screen.
                Vector2 position = new Vector2(1160, 0);

                spriteBatch.Begin();

                foreach (NotificationMessage message in messages)
                {
                    // Compute the alpha value of this line of text.
                    byte alpha = 255;

                    if (message.Age < fadeInTime)
                    {
                        // Age 0.125 s gives 255 * 0.125 / 0.25 = 127.
                        alpha = (byte)(255 * message.Age.TotalSeconds / fadeInTime.TotalSeconds);
                    }
                    else if (message.Age > showTime)
                    {
                        // Update removes a message once it reaches 3.5 s, so this stays between 0
                        // and 0.5 s. For example, age 3.25 s leaves 0.25 s, which gives alpha 127.
                        TimeSpan alphaTime = showTime + fadeOutTime - message.Age;

                        alpha = (byte)(255 * alphaTime.TotalSeconds / fadeOutTime.TotalSeconds);
                    }

                    // Animate how far down this line is.
                    position.Y = 120 + message.Position * font.LineSpacing * 1;

                    Vector2 origin = font.MeasureString(message.Text);

                    // Only the width goes into the origin, so the top of the text stays on the
                    // row's y.
                    origin.Y = 0;

                    // Darker shadow version of the text.
                    spriteBatch.DrawString(font, message.Text, position, new Color(0, 0, 0, alpha), 0, origin, 1, 0, 0);

                    // Shiny top the text.
                    spriteBatch.DrawString(font, message.Text, position + new Vector2(1), new Color(message.Color.R, message.Color.G, message.Color.B, alpha), 0, origin, 1, 0, 0);
                }
                spriteBatch.End();
            }
        }


        /// <summary>
        /// Nothing is drawn here; notices appear only when the owner calls CustomDraw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
        }


        /// <summary>
        /// A new message starts one row below the current list and eases up into its row. Its color
        /// is black.
        /// </summary>
        public void ShowMessage(string message, params object[] parameters)
        {
            lock (syncObject)
            {
                // Where should the new message start?
                float position = messages.Count;

                // Add the new message to the collection.
                messages.Add(new NotificationMessage(string.Format(message, parameters), position, Color.Black));
            }
        }
        public void ShowMessage(string message, Microsoft.Xna.Framework.Graphics.Color color, params object[] parameters)
        {
            lock (syncObject)
            {
                // Where should the new message start?
                float position = messages.Count;

                // Add the new message to the collection.
                messages.Add(new NotificationMessage(string.Format(message, parameters), position, color));
            }
        }

        #region NotificationMessage class

        /// <summary>
        /// Position is a fractional row index that Update moves toward its target row.
        /// </summary>
        class NotificationMessage
        {
            public string Text;
            public float Position;
            public TimeSpan Age;
            public Microsoft.Xna.Framework.Graphics.Color Color;

            public NotificationMessage(string text, float position, Microsoft.Xna.Framework.Graphics.Color color)
            {
                Text = text;
                Position = position;
                Age = TimeSpan.Zero;
                Color = color;
            }
        }

        #endregion
    }
}

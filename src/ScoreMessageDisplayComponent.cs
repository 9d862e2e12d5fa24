/*
 * Keeps a queue of timed text notifications and registers itself as the game's IMessageDisplay
 * service. It draws only through CustomDraw, since the normal Draw does nothing. ShowMessage
 * appends a formatted message at the bottom slot. Update ages each message, eases it toward a slot
 * counted from the visible messages above it, and removes it 3.5 seconds after it was added. All
 * access to the list goes through syncObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LGSE;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarOnslaught
{
    /// <summary>
    /// Shows fading messages on the screen.
    /// </summary>
    public class ScoreMessageDisplayComponent : DrawableGameComponent, IMessageDisplay
    {
        class NotificationMessage
        {
            public string Text;  // message text
            public float Position;
            public TimeSpan Age; // total age of this message

            public Color Color;  // Add the message color

            public NotificationMessage(string text, float position, Color color)
            {
                Text = text;
                Position = position;
                Age = TimeSpan.Zero;

                Color = color;
            }
        }


        /// <summary>
        /// Timeline for each message: it fades in over 0.25 s, stays full until 3 s, then fades out
        /// until 3.5 s, when Update removes it.
        /// </summary>
        static readonly TimeSpan fadeInTime = TimeSpan.FromSeconds(0.25);
        static readonly TimeSpan showTime = TimeSpan.FromSeconds(3);
        static readonly TimeSpan fadeOutTime = TimeSpan.FromSeconds(0.5);

        SpriteBatch spriteBatch;
        SpriteFont font;

        /// <summary>
        /// Ordered oldest first; list order decides slot order on screen.
        /// </summary>
        List<NotificationMessage> messages = new List<NotificationMessage>();

        object syncObject = new object();


        public ScoreMessageDisplayComponent(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IMessageDisplay), this);
        }


        /// <summary>
        /// Load the fonts
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("Fonts\\ArialBlackMedium");
        }


        /// <summary>
        /// Update messages
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            lock (syncObject)
            {
                // Update all message positions
                int index = 0;
                // Target slot for the current message: the count of earlier messages still under 3
                // s old. A fading message gives up its slot, so later messages slide up over it.
                float moveTo = 0;

                while (index < messages.Count)
                {
                    var message = messages[index];
                    float force = moveTo - message.Position;

                    // Each frame the message moves a fraction of the remaining distance, 2 ×
                    // elapsed seconds capped at 1, which is about a thirtieth per frame at 60 fps.
                    float drag = (float)gameTime.ElapsedGameTime.TotalSeconds * 2;
                    message.Position += force * Math.Min(drag, 1);

                    // Increase age and remove messages that are too old
                    message.Age += gameTime.ElapsedGameTime;

                    if (message.Age < showTime + fadeOutTime)
                    {
                        index++;
                        // Age < ShowTime is visible message
                        if (message.Age < showTime)
                            moveTo++;
                    }
                    else
                    {
                        // The index is not advanced after removal, because the next message shifts
                        // into this index.
                        messages.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// The owner must call this each frame, because it is the component's only drawing path.
        /// </summary>
        public void CustomDraw(GameTime gameTime)
        {
            lock (syncObject)
            {
                // Draw all messages
                if (messages.Count == 0)
                    return;

                var position = new Vector2(67f, 7f);
                spriteBatch.Begin();
              
                foreach (var message in messages)
                {

                    // Set alpha blending value
                    // Fade to 255 on FadeInTime and fade to 0 on FadeOutTime
                    byte blending = 255;
                    if (message.Age < fadeInTime)
                    {
                        // Fade-in example: at 0.125 s the alpha is 255 * 0.125 / 0.25 = 127.
                        blending = (byte)(255 * message.Age.TotalSeconds / fadeInTime.TotalSeconds);
                    }
                    else if (message.Age > showTime)
                    {
                        // Remaining fade time: at age 3.25 s it is 0.25 s, which gives alpha 127.
                        TimeSpan age = showTime + fadeOutTime - message.Age;
                        blending = (byte)(255 * age.TotalSeconds / fadeOutTime.TotalSeconds);
                    }
                    
                    // Each slot is one font line below y = 120, so fractional positions produce
                    // the sliding motion.
                    position.Y = 120f + message.Position * font.LineSpacing * 1f;

 

                    // Draw message shadow
                    spriteBatch.DrawString(font, message.Text, position, new Color(0, 0, 0, blending), 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
                    // Draw message
                    spriteBatch.DrawString(font, message.Text, position + new Vector2(1f), new Color(message.Color.R,
                        message.Color.G, message.Color.B, blending), 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
                }
                

                spriteBatch.End();
                
            }
        }
        ///dont use the default draw call
        public override void Draw(GameTime gameTime)
        {
            
        }
        /// <summary>
        /// Show a message with parameters
        /// </summary>
        public void ShowMessage(string message, params object[] parameters)
        {
            lock (syncObject)
            {
                // A new message starts at the slot after all current ones, then eases up as older
                // ones expire.
                float position = messages.Count;
                messages.Add(new NotificationMessage(string.Format(message, parameters), position, Color.Black));
            }
        }
        /// <summary>
        /// Show a message at a specific color
        /// </summary>
        public void ShowMessage(string message, Color color, params object[] parameters)
        {
            lock (syncObject)
            {
                
                float position = messages.Count;
                messages.Add(new NotificationMessage(string.Format(message, parameters), position, color));
            }
        }
    }
}

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarOnslaught
{
    /// <summary>
    /// Run by Program when the game throws: shows the exception's type, message and stack trace,
    /// and exits when Back is pressed on any pad.
    /// </summary>
    public class CrashDebugGame : Game
    {
        Exception exception;
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;

        public CrashDebugGame(Exception exception)
        {
            this.exception = exception;
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("Fonts/Arial");
        }

        protected override void Update(GameTime gameTime)
        {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (GamePad.GetState(i).Buttons.Back == ButtonState.Pressed)
                    Exit();
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // Laid out from the top left of the title-safe area of a 1280x720 screen.
            Vector2 position = new Vector2(64, 36);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, "The game has crashed. Press Back to exit.", position, Color.White);
            position.Y += font.LineSpacing * 2;
            spriteBatch.DrawString(font, exception.GetType().FullName, position, Color.Yellow);
            position.Y += font.LineSpacing;
            spriteBatch.DrawString(font, exception.Message, position, Color.White);
            position.Y += font.LineSpacing * 2;
            spriteBatch.DrawString(font, exception.StackTrace, position, Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}

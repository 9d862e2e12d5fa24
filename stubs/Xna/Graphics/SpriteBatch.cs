// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Graphics.SpriteBatch: draws no pixels. Each Draw of
// a content texture adds [Name] to the frame line, each DrawString adds "text" (see GraphicsDevice).
using System;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        /// <summary>
        /// Begin and End are not paired or checked here, while XNA throws when Draw comes outside
        /// them or Begin repeats.
        /// </summary>
        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void End()
        {
        }

        private static void DrawTexture(Texture2D texture)
        {
            if (texture.Name != null)
            {
                GraphicsDevice.Record("[" + texture.Name + "]");
            }
        }

        private static void DrawText(string text)
        {
            GraphicsDevice.Record("\"" + text + "\"");
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            DrawTexture(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            DrawTexture(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            DrawTexture(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawTexture(texture);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            DrawText(text);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawText(text);
        }

        public void DrawString(SpriteFont spriteFont, StringBuilder text, Vector2 position, Color color)
        {
            DrawText(text.ToString());
        }

        public void DrawString(SpriteFont spriteFont, StringBuilder text, Vector2 position, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawText(text.ToString());
        }
    }
}

// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Graphics.SpriteFont: a fixed line spacing, and text
// measured by its length (16 px a character, LineSpacing a line).
using System;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        internal const float CharacterWidth = 16f;

        internal SpriteFont()
        {
            LineSpacing = 32;
        }

        public int LineSpacing { get; private set; }

        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.TrimEnd('\r').Length);
            }
            return new Vector2(longest * CharacterWidth, lines.Length * LineSpacing);
        }

        public Vector2 MeasureString(StringBuilder text)
        {
            return MeasureString(text.ToString());
        }
    }
}

// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Graphics.Color (in the Graphics namespace in 3.1):
// four bytes packed as XNA packs them (A in the high byte, then R, G, B).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    [Serializable]
    public struct Color
    {
        private uint packedValue;

        public Color(byte r, byte g, byte b)
            : this(r, g, b, (byte)255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            packedValue = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }

        public byte R
        {
            get { return (byte)(packedValue >> 16); }
        }

        public byte G
        {
            get { return (byte)(packedValue >> 8); }
        }

        public byte B
        {
            get { return (byte)packedValue; }
        }

        public byte A
        {
            get { return (byte)(packedValue >> 24); }
        }

        public static Color TransparentBlack { get { return new Color(0, 0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color Green { get { return new Color(0, 128, 0, 255); } }
        public static Color Blue { get { return new Color(0, 0, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
        public static Color LightBlue { get { return new Color(173, 216, 230, 255); } }
        public static Color LightYellow { get { return new Color(255, 255, 224, 255); } }
        public static Color LightGray { get { return new Color(211, 211, 211, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128, 255); } }
        public static Color DarkBlue { get { return new Color(0, 0, 139, 255); } }
    }
}

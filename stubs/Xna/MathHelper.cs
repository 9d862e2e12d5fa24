// Stand-in for XNA 3.1's Microsoft.Xna.Framework.MathHelper.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Holds three constants and four methods; XNA's ToDegrees, Hermite, Min and Max are absent.
    /// </summary>
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2);
        public const float PiOver4 = (float)(Math.PI / 4);

        public static float ToRadians(float degrees)
        {
            return degrees * (Pi / 180f);
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        public static float SmoothStep(float value1, float value2, float amount)
        {
            float t = Clamp(amount, 0f, 1f);
            return value1 + (value2 - value1) * (t * t * (3f - 2f * t));
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value > max)
                value = max;
            if (value < min)
                value = min;
            return value;
        }
    }
}

// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Vector2: a plain working 2D vector.
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public Vector2(float value)
        {
            X = value;
            Y = value;
        }

        public static Vector2 Zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 One
        {
            get { return new Vector2(1f, 1f); }
        }

        /// <summary>
        /// Only +, - and division by a float exist here; XNA's Vector2 also multiplies, negates and
        /// compares.
        /// </summary>
        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X - b.X, a.Y - b.Y);
        }

        public static Vector2 operator /(Vector2 value, float divider)
        {
            return new Vector2(value.X / divider, value.Y / divider);
        }
    }
}

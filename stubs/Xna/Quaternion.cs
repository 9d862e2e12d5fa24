// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Quaternion: the rotations the avatar blending uses.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Quaternion, this stub offers only the fields, the constructor,
    /// CreateFromYawPitchRoll, CreateFromRotationMatrix and Slerp. Identity, the operators,
    /// Normalize and the equality members are absent, so code that uses them does not compile
    /// against it.
    /// </summary>
    [Serializable]
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float sr = (float)Math.Sin(roll * 0.5f), cr = (float)Math.Cos(roll * 0.5f);
            float sp = (float)Math.Sin(pitch * 0.5f), cp = (float)Math.Cos(pitch * 0.5f);
            float sy = (float)Math.Sin(yaw * 0.5f), cy = (float)Math.Cos(yaw * 0.5f);
            return new Quaternion(
                cy * sp * cr + sy * cp * sr,
                sy * cp * cr - cy * sp * sr,
                cy * cp * sr - sy * sp * cr,
                cy * cp * cr + sy * sp * sr);
        }

        public static Quaternion CreateFromRotationMatrix(Matrix m)
        {
            Quaternion q;
            float trace = m.M11 + m.M22 + m.M33;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f);
                q.W = s * 0.5f;
                s = 0.5f / s;
                q.X = (m.M23 - m.M32) * s;
                q.Y = (m.M31 - m.M13) * s;
                q.Z = (m.M12 - m.M21) * s;
            }
            else if (m.M11 >= m.M22 && m.M11 >= m.M33)
            {
                float s = (float)Math.Sqrt(1f + m.M11 - m.M22 - m.M33);
                float half = 0.5f / s;
                q.X = 0.5f * s;
                q.Y = (m.M12 + m.M21) * half;
                q.Z = (m.M13 + m.M31) * half;
                q.W = (m.M23 - m.M32) * half;
            }
            else if (m.M22 > m.M33)
            {
                float s = (float)Math.Sqrt(1f + m.M22 - m.M11 - m.M33);
                float half = 0.5f / s;
                q.X = (m.M21 + m.M12) * half;
                q.Y = 0.5f * s;
                q.Z = (m.M32 + m.M23) * half;
                q.W = (m.M31 - m.M13) * half;
            }
            else
            {
                float s = (float)Math.Sqrt(1f + m.M33 - m.M11 - m.M22);
                float half = 0.5f / s;
                q.X = (m.M31 + m.M13) * half;
                q.Y = (m.M32 + m.M23) * half;
                q.Z = 0.5f * s;
                q.W = (m.M12 - m.M21) * half;
            }
            return q;
        }

        public static Quaternion Slerp(Quaternion q1, Quaternion q2, float amount)
        {
            float dot = q1.X * q2.X + q1.Y * q2.Y + q1.Z * q2.Z + q1.W * q2.W;
            bool flip = false;
            if (dot < 0f)
            {
                flip = true;
                dot = -dot;
            }
            float w1, w2;
            if (dot > 0.999999f)
            {
                w1 = 1f - amount;
                w2 = flip ? -amount : amount;
            }
            else
            {
                float angle = (float)Math.Acos(dot);
                float inv = (float)(1.0 / Math.Sin(angle));
                w1 = (float)Math.Sin((1f - amount) * angle) * inv;
                w2 = flip ? (float)-Math.Sin(amount * angle) * inv : (float)Math.Sin(amount * angle) * inv;
            }
            return new Quaternion(
                w1 * q1.X + w2 * q2.X,
                w1 * q1.Y + w2 * q2.Y,
                w1 * q1.Z + w2 * q2.Z,
                w1 * q1.W + w2 * q2.W);
        }

        public static void Slerp(ref Quaternion q1, ref Quaternion q2, float amount, out Quaternion result)
        {
            result = Slerp(q1, q2, amount);
        }
    }
}

// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// projecting a 3D point to the screen.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Helpers
{
    public static class Utils
    {
        // The point's screen position in pixels (X, Y) and its depth in the viewport's range (Z).
        public static Vector3 Project(Vector3 position, Viewport viewport, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = world * view * projection;
            float x = position.X * m.M11 + position.Y * m.M21 + position.Z * m.M31 + m.M41;
            float y = position.X * m.M12 + position.Y * m.M22 + position.Z * m.M32 + m.M42;
            float z = position.X * m.M13 + position.Y * m.M23 + position.Z * m.M33 + m.M43;
            float w = position.X * m.M14 + position.Y * m.M24 + position.Z * m.M34 + m.M44;
            if (w != 0)
            {
                x /= w;
                y /= w;
                z /= w;
            }
            return new Vector3(
                viewport.X + (x + 1) * 0.5f * viewport.Width,
                viewport.Y + (1 - y) * 0.5f * viewport.Height,
                viewport.MinDepth + z * (viewport.MaxDepth - viewport.MinDepth));
        }
    }
}

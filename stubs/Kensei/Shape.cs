// Replacement for the Kensei.Dev debug line renderer: draws nothing.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kensei.Dev
{
    public static class Shape
    {
        public static void Box(BoundingBox box, Color color, bool depthTest)
        {
        }
    }
}

// Stand-in for XNA 3.1's Microsoft.Xna.Framework.BoundingBox: axis-aligned box overlap tests.
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }

        public bool Intersects(BoundingBox box)
        {
            return Max.X >= box.Min.X && Min.X <= box.Max.X
                && Max.Y >= box.Min.Y && Min.Y <= box.Max.Y
                && Max.Z >= box.Min.Z && Min.Z <= box.Max.Z;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            Vector3 closest = Vector3.Min(Vector3.Max(sphere.Center, Min), Max);
            return (closest - sphere.Center).LengthSquared() <= sphere.Radius * sphere.Radius;
        }
    }
}

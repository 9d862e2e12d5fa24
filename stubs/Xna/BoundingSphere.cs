// Stand-in for XNA 3.1's Microsoft.Xna.Framework.BoundingSphere.
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;
    }
}

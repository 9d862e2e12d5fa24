// Replacement for the SkinnedModel sample's Keyframe: one bone's local transform at a time in a clip.
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class Keyframe
    {
        public int Bone { get; set; }

        public TimeSpan Time { get; set; }

        public Matrix Transform { get; set; }
    }
}

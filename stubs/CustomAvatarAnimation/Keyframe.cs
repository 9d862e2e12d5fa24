// Replacement for the Custom Avatar Animation sample's Keyframe: one avatar bone's transform at a time.
using System;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    public class Keyframe
    {
        public int Bone { get; set; }

        public TimeSpan Time { get; set; }

        public Matrix Transform { get; set; }
    }
}

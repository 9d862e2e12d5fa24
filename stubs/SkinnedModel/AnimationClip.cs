// Replacement for the SkinnedModel sample's AnimationClip: a named clip of keyframes sorted by time.
using System;
using System.Collections.Generic;

namespace SkinnedModel
{
    public class AnimationClip
    {
        public AnimationClip()
        {
            Keyframes = new List<Keyframe>();
        }

        public string Name { get; set; }

        public TimeSpan Duration { get; set; }

        public List<Keyframe> Keyframes { get; set; }
    }
}

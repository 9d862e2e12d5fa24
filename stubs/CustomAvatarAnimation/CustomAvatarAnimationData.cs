// Replacement for the Custom Avatar Animation sample's CustomAvatarAnimationData: a named avatar clip,
// loaded as content (XmlSerializer) from Content/Players/*.xml.
using System;
using System.Collections.Generic;

namespace CustomAvatarAnimation
{
    public class CustomAvatarAnimationData
    {
        public CustomAvatarAnimationData()
        {
            Keyframes = new List<Keyframe>();
        }

        public string Name { get; set; }

        public TimeSpan Length { get; set; }

        public List<Keyframe> Keyframes { get; set; }
    }
}

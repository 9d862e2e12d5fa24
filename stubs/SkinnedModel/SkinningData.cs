// Replacement for the SkinnedModel sample's SkinningData (a skinned model's Tag): clips, bind pose,
// inverse bind pose and parent index of each bone. Clips are kept in a list so XmlSerializer reads them.
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class SkinningData
    {
        public SkinningData()
        {
            Clips = new List<AnimationClip>();
            BindPose = new List<Matrix>();
            InverseBindPose = new List<Matrix>();
            SkeletonHierarchy = new List<int>();
        }

        public List<AnimationClip> Clips { get; set; }

        // The clips by name, in list order.
        [XmlIgnore]
        public Dictionary<string, AnimationClip> AnimationClips
        {
            get
            {
                Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
                foreach (AnimationClip clip in Clips)
                    clips[clip.Name] = clip;
                return clips;
            }
        }

        public List<Matrix> BindPose { get; set; }

        public List<Matrix> InverseBindPose { get; set; }

        // Parent bone index of each bone; -1 for the root.
        public List<int> SkeletonHierarchy { get; set; }
    }
}

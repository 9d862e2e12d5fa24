// Replacement for the sample's AvatarAnimationEx: plays an XNA AvatarAnimation preset with the same
// members as CustomAvatarAnimationPlayer (Update, BoneTransforms, CurrentPosition, Length).
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    public class AvatarAnimationEx
    {
        AvatarAnimation animation;

        public AvatarAnimationEx(AvatarAnimationPreset preset)
        {
            animation = new AvatarAnimation(preset);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return animation.BoneTransforms; }
        }

        public TimeSpan Length
        {
            get { return animation.Length; }
        }

        public TimeSpan CurrentPosition
        {
            get { return animation.CurrentPosition; }
            set { animation.CurrentPosition = value; }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            animation.Update(elapsedAnimationTime, loop);
        }
    }
}

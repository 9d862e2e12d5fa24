// Replacement for the Custom Avatar Animation sample's CustomAvatarAnimationPlayer: plays keyframes
// (sorted by time) onto the 71 avatar bones; a bone holds its latest key, identity before any.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    public class CustomAvatarAnimationPlayer
    {
        TimeSpan length;
        List<Keyframe> keyframes;
        TimeSpan currentPosition;
        Matrix[] bones = new Matrix[71];
        ReadOnlyCollection<Matrix> boneTransforms;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            this.length = length;
            this.keyframes = keyframes;
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
            SetBones();
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public TimeSpan Length
        {
            get { return length; }
        }

        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set
            {
                currentPosition = value;
                SetBones();
            }
        }

        // Looping wraps past Length; otherwise the position stops at Length. A zero Length stays at zero.
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = currentPosition + elapsedAnimationTime;
            if (length.Ticks <= 0)
                position = TimeSpan.Zero;
            else if (loop)
                position = new TimeSpan(position.Ticks % length.Ticks);
            else if (position > length)
                position = length;
            CurrentPosition = position;
        }

        void SetBones()
        {
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            foreach (Keyframe keyframe in keyframes)
            {
                if (keyframe.Time > currentPosition)
                    break;
                bones[keyframe.Bone] = keyframe.Transform;
            }
        }
    }
}

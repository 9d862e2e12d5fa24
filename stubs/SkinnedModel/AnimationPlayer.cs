// Replacement for the SkinnedModel sample's AnimationPlayer: plays a clip's keyframes and gives the
// bone, world and skin matrices at the current time.
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class AnimationPlayer
    {
        SkinningData skinningData;
        AnimationClip currentClip;
        bool loop;
        TimeSpan currentTime;
        Matrix[] boneTransforms;
        Matrix[] worldTransforms;
        Matrix[] skinTransforms;

        public AnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
            int count = skinningData.BindPose.Count;
            boneTransforms = new Matrix[count];
            worldTransforms = new Matrix[count];
            skinTransforms = new Matrix[count];
        }

        public void StartClip(AnimationClip clip, bool loop)
        {
            currentClip = clip;
            this.loop = loop;
            currentTime = TimeSpan.Zero;
            SetBoneTransforms();
        }

        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            if (relativeToCurrentTime)
                time += currentTime;

            // The time is wrapped when looping, clamped to the clip's end otherwise, and held at
            // zero for a clip of no length; the SkinnedModel sample instead always wraps relative
            // time and throws ArgumentOutOfRangeException when the time falls outside the clip.
            long duration = currentClip.Duration.Ticks;
            if (duration <= 0)
                time = TimeSpan.Zero;
            else if (loop)
                time = new TimeSpan(time.Ticks % duration);
            else if (time.Ticks > duration)
                time = currentClip.Duration;
            currentTime = time;

            SetBoneTransforms();

            worldTransforms[0] = boneTransforms[0] * rootTransform;
            for (int bone = 1; bone < worldTransforms.Length; bone++)
                worldTransforms[bone] = boneTransforms[bone] * worldTransforms[skinningData.SkeletonHierarchy[bone]];

            for (int bone = 0; bone < skinTransforms.Length; bone++)
                skinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
        }

        // Bind pose, then every keyframe up to the current time in order, so each bone holds its latest key.
        void SetBoneTransforms()
        {
            skinningData.BindPose.CopyTo(boneTransforms, 0);
            foreach (Keyframe keyframe in currentClip.Keyframes)
            {
                if (keyframe.Time > currentTime)
                    break;
                boneTransforms[keyframe.Bone] = keyframe.Transform;
            }
        }

        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }
    }
}

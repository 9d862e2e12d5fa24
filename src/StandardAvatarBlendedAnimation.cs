/*
 * Produces avatar bone matrices from one animation, or from a 250 ms cross-fade between two. Each
 * source may be a standard AvatarAnimation or a CustomAvatarAnimationPlayer. Play queues a target
 * and restarts it from zero. Update advances both sources, slerps rotations and lerps translations
 * bone by bone into avatarBones, and promotes the target once the blend completes. BoneTransforms
 * is a read-only view over that same array, so callers see each Update's result without a new
 * collection. Listed bones can be overridden from a second pose.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using CustomAvatarAnimation;

namespace AvatarOnslaught
{
    public class StandardAvatarBlendedAnimation
    {
        public System.Collections.ObjectModel.ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        /// <summary>
        /// AvatarRenderer.BoneCount entries; the blend loop reads this many bones from both sources,
        /// so every animation must supply at least that many transforms.
        /// </summary>
        Matrix[] avatarBones = new Matrix[AvatarRenderer.BoneCount];

        /// <summary>
        /// dualAnim, when not null, replaces the bones whose indices are in bone; bone must then be
        /// non-null, and every index must be below AvatarRenderer.BoneCount.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, IList<Matrix> dualAnim, List<int> bone)
        {
            if (playingCustom)
            {
                currentCustomAnimation.Update(elapsedAnimationTime, LoopAnimation);
            }
            else
            {
                currentAnimation.Update(elapsedAnimationTime, LoopAnimation);
            }

            // Play always clears one target field, so both are null only when no blend is pending.
            if (targetAnimation == null && targetCustomAnimation == null)
            {
                if (playingCustom)
                {
                    currentCustomAnimation.BoneTransforms.CopyTo(avatarBones, 0);
                }
                else
                {
                    currentAnimation.BoneTransforms.CopyTo(avatarBones, 0);
                }

                // Overrides are applied after the base pose is copied, so these bones follow
                // dualAnim instead of the animation.
                if (dualAnim != null)
                {
                    for (int i = 0; i < bone.Count; i++)
                    {
                        avatarBones[bone[i]] = dualAnim[bone[i]];
                    }
                }
            }
            else
            {
                if (targetCustom)
                {
                    targetCustomAnimation.Update(elapsedAnimationTime, LoopAnimation);
                }
                else
                {
                    targetAnimation.Update(elapsedAnimationTime, LoopAnimation);
                }
            
                IList<Matrix> currentBones;

                if (playingCustom)
                {
                    currentBones = currentCustomAnimation.BoneTransforms;
                }
                else
                {
                    currentBones = currentAnimation.BoneTransforms;
                }

                IList<Matrix> targetBones;

                if (targetCustom)
                {
                    targetBones = targetCustomAnimation.BoneTransforms;
                }
                else
                {
                    targetBones = targetAnimation.BoneTransforms;
                }

                // Blend time advances by the same elapsed time that is given to the animations.
                blendCurrentTime += elapsedAnimationTime;

                // For example, 100 ms into the 250 ms blend gives 0.4, which weights the target at
                // 40 percent.
                float blendAmount = (float)(blendCurrentTime.TotalSeconds / blendTotalTime.TotalSeconds);

                
                // At completion the target becomes current and the other kind's current is
                // cleared; this frame still blends at exactly 1, so it shows the target pose.
                if (blendAmount >= 1)
                {
                    if (targetCustom)
                    {
                        currentCustomAnimation = targetCustomAnimation;
                        targetCustomAnimation = null;
                        playingCustom = true;
                        currentAnimation = null;
                    }
                    else
                    {
                        currentAnimation = targetAnimation;
                        targetAnimation = null;
                        playingCustom = false;
                        currentCustomAnimation = null;
                    }

                    blendAmount = 1;
                }


                // Rotation and translation are blended separately; any scale in the source
                // matrices is dropped by rebuilding from a quaternion and a translation.
                for (int boneIndex = 0; boneIndex < avatarBones.Length; boneIndex++)
                {
                    Quaternion currentRotation = Quaternion.CreateFromRotationMatrix(currentBones[boneIndex]);
                    Quaternion targetRotation = Quaternion.CreateFromRotationMatrix(targetBones[boneIndex]);

                    Quaternion finalRotation;
                    Quaternion.Slerp(ref currentRotation, ref targetRotation, blendAmount, out finalRotation);

                    Vector3 currentTranslation = currentBones[boneIndex].Translation;
                    Vector3 targetTranslation = targetBones[boneIndex].Translation;

                    Vector3 finalTranslation;
                    Vector3.Lerp(ref currentTranslation, ref targetTranslation, blendAmount, out finalTranslation);

                    avatarBones[boneIndex] = Matrix.CreateFromQuaternion(finalRotation) *
                                        Matrix.CreateTranslation(finalTranslation);
                }

                if (dualAnim != null)
                {
                    for (int i = 0; i < bone.Count; i++)
                    {
                        avatarBones[bone[i]] = dualAnim[bone[i]];
                    }
                }
            }
        }

        AvatarAnimation currentAnimation;
        CustomAvatarAnimationPlayer currentCustomAnimation;
        AvatarAnimation targetAnimation;
        CustomAvatarAnimationPlayer targetCustomAnimation;

        TimeSpan blendCurrentTime;
        /// <summary>
        /// Fixed cross-fade length used for every Play.
        /// </summary>
        TimeSpan blendTotalTime = new TimeSpan(0, 0, 0, 0, 250);

        System.Collections.ObjectModel.ReadOnlyCollection<Matrix> boneTransforms;
        public bool LoopAnimation;

        bool playingCustom;
        bool targetCustom;


        /// <summary>
        /// Custom animations carry no expression, so a default AvatarExpression is returned for
        /// them.
        /// </summary>
        public AvatarExpression Expression
        {
            get
            {
                if (playingCustom)
                {
                    return new AvatarExpression();
                }
                else
                {
                    return currentAnimation.Expression;
                }
            }
        }

        public StandardAvatarBlendedAnimation(AvatarAnimation startingAnimation, bool loop)
        {
            LoopAnimation = loop;
            currentAnimation = startingAnimation;
            // Wraps the array rather than copying it, so BoneTransforms always shows the latest
            // pose.
            boneTransforms = new System.Collections.ObjectModel.ReadOnlyCollection<Matrix>(avatarBones);
            playingCustom = false;
        }

        public StandardAvatarBlendedAnimation(CustomAvatarAnimationPlayer startingAnimation, bool loop)
        {
            LoopAnimation = loop;
            currentCustomAnimation = startingAnimation;
            boneTransforms = new System.Collections.ObjectModel.ReadOnlyCollection<Matrix>(avatarBones);
            playingCustom = true;
        }

        public void Play(AvatarAnimation nextAnimation)
        {
            // Asking for the animation already playing does nothing. A call during a blend
            // replaces the target and restarts the blend from zero, while the current animation
            // stays the same.
            if (currentAnimation == nextAnimation)
            {
                return;
            }

            targetCustom = false;
            targetAnimation = nextAnimation;
            targetCustomAnimation = null;
            // The target always restarts from its first frame.
            targetAnimation.CurrentPosition = TimeSpan.Zero;

            blendCurrentTime = TimeSpan.Zero;
        }

        public void Play(CustomAvatarAnimationPlayer nextAnimation)
        {
            if (currentCustomAnimation == nextAnimation)
            {
                return;
            }

            targetCustom = true;
            targetCustomAnimation = nextAnimation;
            targetAnimation = null;
            targetCustomAnimation.CurrentPosition = TimeSpan.Zero;

            blendCurrentTime = TimeSpan.Zero;
        }
    }
}

/*
 * Drives an avatar's skeleton from one of three kinds of animation clip, and cross-fades to a
 * newly requested clip over a fixed 200 ms window. Each instance keeps a current clip and at most
 * one target clip. AnimType and TargetAnimType record which of the three typed fields in each slot
 * is in use. Play stores the target and resets both its position and the blend timer. Update then
 * advances both clips, slerps rotations and lerps translations bone by bone into avatarBones, and
 * promotes the target to current once the window has passed. Callers read the result through
 * BoneTransforms, which wraps that same array, so each Update's writes are visible without
 * copying.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using CustomAvatarAnimation;
using LGSE;

namespace AvatarOnslaught
{
    public class AvatarBlendedAnimation
    {
        /// <summary>
        /// Names which of the three typed fields holds a clip; AnimType refers to the current slot
        /// and TargetAnimType to the target slot.
        /// </summary>
        enum animType {Anim, AnimEx, Custom};

        /// <summary>
        /// Last id passed to the id-taking Play overloads; starting at -1 lets the first call with
        /// any other id through.
        /// </summary>
        int Id = -1;
        animType AnimType;
        animType TargetAnimType;


        /// <summary>
        /// Matrices providing the bone transforms for the original avatar model.
        /// </summary>
        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }


        /// <summary>
        /// Gets the current expression value, or null if there is none.
        /// </summary>
        public AvatarExpression Expression
        {
            get
            {
                // Only a current AvatarAnimation supplies an expression; the other two kinds, and
                // an unmatched AnimType, yield a new default AvatarExpression.
                switch (AnimType)
                {
                    case animType.Anim:
                        return currentAnimation.Expression;
                    case animType.AnimEx:
                        return new AvatarExpression();
                    case animType.Custom:
                        return new AvatarExpression();
                }
                return new AvatarExpression();
            }
        }


        /// <summary>
        /// Controls whether the current animation samples repeat back to the beginning.
        /// </summary>
        public bool LoopAnimation { get; set; }


        /// <summary>
        /// is the current animation completed 
        /// (CurrentPosition == Length  
        /// OR 
        /// CurrentPosition is zero and doesn't have to wait to Loop)
        /// </summary>
        public bool isEndOfAnimation { get; set; }

        // Current avatar animation state.
        Matrix[] avatarBones = new Matrix[AvatarRenderer.BoneCount];        
        /// <summary>
        /// Length of one cross-fade; blendAmount is elapsed blend time divided by this, so 100 ms
        /// into a blend gives 0.5.
        /// </summary>
        TimeSpan blendTotalTime = new TimeSpan(0, 0, 0, 0, 200);

        AvatarAnimation currentAnimation;
        AvatarAnimationEx currentAnimationEx;
        CustomAvatarAnimationPlayer currentCustomAnimation;
        
        AvatarAnimation targetAnimation;
        AvatarAnimationEx targetAnimationEx;
        CustomAvatarAnimationPlayer targetCustomAnimation;

        /// <summary>
        /// Time spent in the current blend, reset to zero by each Play that starts a new target.
        /// </summary>
        TimeSpan blendCurrentTime;
        ReadOnlyCollection<Matrix> boneTransforms;

        /// <summary>
        /// Each constructor fills only the current slot of its own kind and leaves every target
        /// null, so Update takes the static path until Play is called.
        /// </summary>
        public AvatarBlendedAnimation(AvatarAnimation startingAnimation, bool loop)
        {
            LoopAnimation = loop;
            currentAnimation = startingAnimation;

            // Create a read only collection wrapping the avatarBones array so that it can
            // be exposed as a public field.
            boneTransforms = new ReadOnlyCollection<Matrix>(avatarBones);

            AnimType = animType.Anim;
        }
        public AvatarBlendedAnimation(AvatarAnimationEx startingAnimation, bool loop)
        {
            LoopAnimation = loop;
            currentAnimationEx = startingAnimation;
            // Create a read only collection wrapping the avatarBones array so that it can
            // be exposed as a public field.
            boneTransforms = new ReadOnlyCollection<Matrix>(avatarBones);

            AnimType = animType.AnimEx;
        }
        public AvatarBlendedAnimation(CustomAvatarAnimationPlayer startingAnimation, bool loop)
        {
            LoopAnimation = loop;
            currentCustomAnimation = startingAnimation;            
            // Create a read only collection wrapping the avatarBones array so that it can
            // be exposed as a public field.
            boneTransforms = new ReadOnlyCollection<Matrix>(avatarBones);

            AnimType = animType.Custom;
        }

        /// <summary>
        /// Writes a rotation built from pos, read as yaw, pitch and roll in degrees, straight into
        /// bone 19 of the shared array; Update rewrites that same array, so whichever call runs
        /// later decides what bone 19 holds.
        /// </summary>
        public void UpdateHead(Vector3 pos)
        {
            // Angles are clamped before conversion to radians, for example (90, -50, 10) becomes
            // (68, -38, 10); note the pitch range is uneven, -38 to 40.
            pos.X = MathHelper.Clamp(pos.X, -68f, 68f);
            pos.Y = MathHelper.Clamp(pos.Y, -38f, 40f);
            pos.Z = MathHelper.Clamp(pos.Z, -25f, 25f);

            avatarBones[19] = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(pos.X), MathHelper.ToRadians(pos.Y), MathHelper.ToRadians(pos.Z));
        }

        /// <summary>
        /// Same as the full overload, with no dual-motion overlay.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime)
        {
            Update(elapsedAnimationTime, null, null);
        }
        // Advances the animation by the specified amount of time.
        public void Update(TimeSpan elapsedAnimationTime,IList<Matrix>dualAnim, List<int>bone)
        {
            // Advances the current clip first; a null current clip returns early, leaving
            // avatarBones as it was and also keeping any pending target from advancing or
            // blending.
            switch (AnimType)
            {
                case animType.Anim:
                    if (currentAnimation == null) return;
                    currentAnimation.Update(elapsedAnimationTime, LoopAnimation);
                    break;

                case animType.AnimEx:
                    if (currentAnimationEx == null) return;
                    currentAnimationEx.Update(elapsedAnimationTime, LoopAnimation);
                    break;

                case animType.Custom:
                    if (currentCustomAnimation == null) return;
                    currentCustomAnimation.Update(elapsedAnimationTime, LoopAnimation);
                    break;
            }
                

            // If this is just a static frame, set the bone data directly.
            if ((targetAnimation == null) && (targetCustomAnimation == null) && (targetAnimationEx == null))
            {
                switch (AnimType)
                {
                    case animType.Anim:                        
                        currentAnimation.BoneTransforms.CopyTo(avatarBones, 0);
                        // isEndOfAnimation is set only here and in the target check below, and
                        // cleared only by Play or the public setter, so once a non-looping clip
                        // reaches its Length the flag stays true.
                        if (!LoopAnimation && currentAnimation.CurrentPosition == currentAnimation.Length)
                            isEndOfAnimation = true;
                        break;

                    case animType.AnimEx:
                        currentAnimationEx.BoneTransforms.CopyTo(avatarBones, 0);
                        if (!LoopAnimation && currentAnimationEx.CurrentPosition == currentAnimationEx.Length)
                            isEndOfAnimation = true;
                        break;

                    case animType.Custom:
                        currentCustomAnimation.BoneTransforms.CopyTo(avatarBones, 0);
                        if (!LoopAnimation && currentCustomAnimation.CurrentPosition == currentCustomAnimation.Length)
                            isEndOfAnimation = true;
                        break;
                }
               

                // Overlays chosen bones from another pose; each entry of bone is an index used for
                // both dualAnim and avatarBones, so bone = {19, 20} copies dualAnim[19] and
                // dualAnim[20]. bone must be non-null whenever dualAnim is.
                if (dualAnim != null)
                {
                    //Dual Motion Animation
                    for (int i = 0; i < bone.Count; i++)
                    {
                        avatarBones[bone[i]] = dualAnim[bone[i]];
                    }
                }

                return;
            }

            // If the slot TargetAnimType points at is null, no blend is done this frame and
            // avatarBones keeps its previous values.
            switch (TargetAnimType)
            {
                case animType.Anim:
                    if (targetAnimation != null)
                        targetAnimation.Update(elapsedAnimationTime, LoopAnimation);
                    else
                        return;
                    break;

                case animType.AnimEx:
                    if (targetAnimationEx != null)
                        targetAnimationEx.Update(elapsedAnimationTime, LoopAnimation);
                    else
                        return;
                    break;

                case animType.Custom:
                    if (targetCustomAnimation != null)
                        targetCustomAnimation.Update(elapsedAnimationTime, LoopAnimation);
                    else
                        return;
                    break;
            }


            // The end flag is taken from the target rather than the current clip, since the target
            // is what keeps playing once the blend completes.
            switch (TargetAnimType)
            {                
                case animType.Anim:
                    if (!LoopAnimation && targetAnimation.CurrentPosition == targetAnimation.Length)
                        isEndOfAnimation = true;
                    break;
                case animType.AnimEx:
                    if (!LoopAnimation && targetAnimationEx.CurrentPosition == targetAnimationEx.Length)
                        isEndOfAnimation = true;
                    break;
                case animType.Custom:
                    if (!LoopAnimation && targetCustomAnimation.CurrentPosition == targetCustomAnimation.Length)
                        isEndOfAnimation = true;
                    break;
            }

            // from is the current clip's pose and to is the target's; both must hold at least
            // avatarBones.Length matrices, because the blend loop indexes them by bone.
            IList<Matrix> from, to;

            switch (AnimType)
            {
                case animType.Anim:
                    from = currentAnimation.BoneTransforms;
                    break;
                case animType.AnimEx:
                    from = currentAnimationEx.BoneTransforms;
                    break;
                case animType.Custom:
                    from = currentCustomAnimation.BoneTransforms;
                    break;
                default:
                    from = currentAnimation.BoneTransforms;
                    break;
            }

            switch (TargetAnimType)
            {
                case animType.Anim:
                    to = targetAnimation.BoneTransforms;
                    break;
                case animType.AnimEx:
                    to = targetAnimationEx.BoneTransforms;
                    break;
                case animType.Custom:
                    to = targetCustomAnimation.BoneTransforms;
                    break;
                default:
                    to = targetAnimation.BoneTransforms;
                    break;
            }

            // If a blend is in progress, remember how long until it completes.
            blendCurrentTime += elapsedAnimationTime;

            // With the 200 ms window and frames of about 16.7 ms, the first frame gives about
            // 0.083 and the twelfth about 1.0.
            float blendAmount = (float)(blendCurrentTime.TotalSeconds / blendTotalTime.TotalSeconds);

            // When the blend finishes, the target becomes the clip in use and the other two slots
            // are cleared. Play clears the targets of the other kinds, so none stays pending.
            if (blendAmount >= 1)
            {
                switch (TargetAnimType)
                {
                    case animType.Anim:
                        currentAnimation = targetAnimation;
                        targetAnimation = null;
                        AnimType = animType.Anim;
                        currentCustomAnimation = null;
                        currentAnimationEx = null;
                        break;
                    case animType.AnimEx:
                        currentAnimationEx = targetAnimationEx;
                        targetAnimationEx = null;
                        AnimType = animType.AnimEx;
                        currentCustomAnimation = null;
                        currentAnimation = null;
                        break;
                    case animType.Custom:
                        currentCustomAnimation = targetCustomAnimation;
                        targetCustomAnimation = null;
                        AnimType = animType.Custom;
                        currentAnimation = null;
                        currentAnimationEx = null;
                        break;
                }

                // from and to were captured before the swap, so clamping an overshoot such as 210
                // ms (1.05) down to 1 makes this last frame exactly the target pose.
                blendAmount = 1;
            }

            // Each bone matrix is split into a rotation quaternion and a translation, blended
            // separately, and rebuilt as rotation then translation, so any scale in the clips'
            // matrices is not carried into the result.
            for (int i = 0; i < avatarBones.Length; i++)
            {
                Quaternion fromRotation = Quaternion.CreateFromRotationMatrix(from[i]);
                Quaternion toRotation = Quaternion.CreateFromRotationMatrix(to[i]);
                Quaternion blendedRotation;
                Quaternion.Slerp(ref fromRotation, ref toRotation, blendAmount,out blendedRotation);

                Vector3 fromTranslation = from[i].Translation;
                Vector3 toTranslation = to[i].Translation;


                Vector3 blendedTranslation;
                Vector3.Lerp(ref fromTranslation, ref toTranslation, blendAmount, out blendedTranslation);

                    avatarBones[i] =  Matrix.CreateFromQuaternion(blendedRotation)
                                            * Matrix.CreateTranslation(blendedTranslation);
            }

            // The overlay runs after blending, so the chosen bones take dualAnim's values as they
            // are rather than a blend.
            if (dualAnim != null)
            {
                //Dual Motion Animation
                for (int i = 0; i < bone.Count; i++)
                {
                    avatarBones[bone[i]] = dualAnim[bone[i]];
                }
            }
        }
        /// <summary>
        /// Forwards only when id differs from the last one stored; Id is updated even if the inner
        /// Play then returns early, and the overloads without an id never change it.
        /// </summary>
        public void Play(AvatarAnimation nextAnimation, bool loop, int id)
        {
            if (Id != id)
            {
                Id = id;
                Play(nextAnimation,loop);
            }
        }
        public void Play(CustomAvatarAnimationPlayer nextAnimation,bool loop, int id)
        {
            if (Id != id)
            {
                Id = id;
                Play(nextAnimation, loop);
            }
        }

        /// <summary>
        /// Requesting the clip that is already current returns before LoopAnimation changes;
        /// requesting the clip already blending in updates LoopAnimation and TargetAnimType but
        /// keeps its blend timer and position.
        /// </summary>
        public void Play(AvatarAnimation nextAnimation, bool loop)
        {
            // If this animation is already playing, do nothing.
            if (currentAnimation == nextAnimation)
                return;

            this.LoopAnimation = loop;
            TargetAnimType = animType.Anim;
            // If this animation is currently blending in, do nothing.
            if (targetAnimation == nextAnimation)
                return;

            isEndOfAnimation = false;

            // Start blending between the current and new animations.
            targetAnimation = nextAnimation;
            // Any target of another kind is dropped, and blending restarts from the current clip's
            // pose rather than a half-blended one, so a blend interrupted midway starts over from
            // the current clip.
            targetAnimationEx = null;
            targetCustomAnimation = null;
            // The new clip starts from its beginning; the position is set on the object passed in,
            // so every holder of that reference sees it reset.
            targetAnimation.CurrentPosition = TimeSpan.Zero;

            blendCurrentTime = TimeSpan.Zero;
        }
        /// <summary>
        /// Same steps as the AvatarAnimation overload, applied to the custom player kind.
        /// </summary>
        public void Play(CustomAvatarAnimationPlayer nextAnimation, bool loop)
        {
            // If this animation is already playing, do nothing.
            if (currentCustomAnimation == nextAnimation)
                return;

            this.LoopAnimation = loop;
            TargetAnimType = animType.Custom;
            // If this animation is currently blending in, do nothing.
            if (targetCustomAnimation == nextAnimation)
                return;

            isEndOfAnimation = false;

            // Start blending between the current and new animations.
            targetCustomAnimation = nextAnimation;
            targetAnimation = null;
            targetAnimationEx = null;
            targetCustomAnimation.CurrentPosition = TimeSpan.Zero;

            blendCurrentTime = TimeSpan.Zero;
        }
        /// <summary>
        /// Same steps as the AvatarAnimation overload, applied to the AvatarAnimationEx kind.
        /// </summary>
        public void Play(AvatarAnimationEx nextAnimation, bool loop)
        {            
            // If this animation is already playing, do nothing.
            if (currentAnimationEx == nextAnimation)
                return;

            this.LoopAnimation = loop;
            TargetAnimType = animType.AnimEx;
            // If this animation is currently blending in, do nothing.
            if (targetAnimationEx == nextAnimation)
                return;

            isEndOfAnimation = false;

            // Start blending between the current and new animations.
            targetAnimationEx = nextAnimation;
            targetAnimation = null;
            targetCustomAnimation = null;
            targetAnimationEx.CurrentPosition = TimeSpan.Zero;

            blendCurrentTime = TimeSpan.Zero;
        }
    }
}

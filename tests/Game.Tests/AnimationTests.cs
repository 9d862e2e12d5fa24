/*
 * Checks how the two avatar blenders mix hand-built clips into bone matrices. Each test builds
 * CustomAvatarAnimationPlayer clips through Clip and Key, passes them to an AvatarBlendedAnimation
 * or a StandardAvatarBlendedAnimation with Play, and advances time with Update. It then compares
 * BoneTransforms with the expected matrices through AssertNear. The expected poses encode the
 * blend lengths: 100 ms into the player's blend gives half of Turned, and 100 ms into the enemy's
 * blend gives 0.4 of it. A keyless clip leaves its bones at Identity, so a bone's matrix shows
 * which clip, and which moment of it, the pose came from.
 */
using System;
using System.Collections.Generic;
using AvatarOnslaught;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace GameTests
{
    public class AnimationTests
    {
        /// <summary>
        /// In XNA's row-vector order this turns first and then moves: a quarter turn about Y plus 2
        /// units along X. A half-way blend should therefore read as a 45 degree turn and 1 unit
        /// along X, which checks both the rotation slerp and the translation lerp.
        /// </summary>
        static readonly Matrix Turned = Matrix.CreateRotationY(MathHelper.ToRadians(90)) * Matrix.CreateTranslation(2, 0, 0);
        /// <summary>
        /// A plain 3-unit rise, keyed on a different bone from Turned, so a pose shows whether that
        /// clip's key has been reached.
        /// </summary>
        static readonly Matrix Raised = Matrix.CreateTranslation(0, 3, 0);

        [Fact]
        public void PlayerBlendTakes200MsAndEndsOnlyWithoutLooping()
        {
            // This clip has no keys, so every bone of idle stays at Identity, which the first
            // assertion relies on.
            CustomAvatarAnimationPlayer idle = Clip(1000);
            // This clip is 300 ms long and has bone 5 at Turned from its very first moment.
            CustomAvatarAnimationPlayer throwing = Clip(300, Key(5, 0, Turned));
            AvatarBlendedAnimation blend = new AvatarBlendedAnimation(idle, true);
            blend.Update(Ms(16));
            AssertNear(Matrix.Identity, blend.BoneTransforms[5]);

            // Halfway: rotation slerped to 45 degrees, translation lerped to half.
            blend.Play(throwing, false, 1);
            // This is half of the 200 ms blend. Throwing's key sits at time 0, so the target pose
            // is Turned throughout and only the blend weight changes.
            blend.Update(Ms(100));
            AssertNear(Matrix.CreateRotationY(MathHelper.ToRadians(45)) * Matrix.CreateTranslation(1, 0, 0), blend.BoneTransforms[5]);

            // The same id, or the clip already blending in, does not restart the blend.
            blend.Play(idle, false, 1);
            // Id 2 is new, but throwing is already the clip blending in, so this call is ignored
            // as well. The next 100 ms finish the blend that began at the first Play.
            blend.Play(throwing, false, 2);
            // The second 100 ms completes the 200 ms blend, so bone 5 is exactly Turned.
            blend.Update(Ms(100));
            AssertNear(Turned, blend.BoneTransforms[5]);
            // Throwing has now played 200 of its 300 ms, so the target clip advances while it
            // blends in.
            Assert.False(blend.isEndOfAnimation);
            // The third 100 ms brings throwing to its 300 ms length; without looping it stops
            // there and raises the end flag.
            blend.Update(Ms(100));
            Assert.True(blend.isEndOfAnimation);
            Assert.Equal(throwing.Length, throwing.CurrentPosition);

            // A new blend clears the end flag; a looping clip wraps and never ends.
            blend.Play(idle, true, 3);
            Assert.False(blend.isEndOfAnimation);
            // A full 200 ms blend back to idle, whose bones are Identity.
            blend.Update(Ms(200));
            AssertNear(Matrix.Identity, blend.BoneTransforms[5]);
            // Idle restarted at 0 on this Play. 200 + 1500 = 1700 ms, which wraps once past its
            // 1000 ms length to 700 ms.
            blend.Update(Ms(1500));
            Assert.False(blend.isEndOfAnimation);
            Assert.Equal(Ms(700), idle.CurrentPosition);
        }

        [Fact]
        public void EnemyBlendTakes250MsKeepsDualBonesAndLoopsByFlag()
        {
            CustomAvatarAnimationPlayer walk = Clip(1000);
            // Bone 6 is keyed only from 200 ms, so it shows whether run has advanced while it
            // blends in.
            CustomAvatarAnimationPlayer run = Clip(300, Key(5, 0, Turned), Key(6, 200, Raised));
            // These 71 matrices, each a 9-unit move along Z, act as a second pose; only the bones
            // listed in topBones are copied from it.
            Matrix[] top = new Matrix[71];
            for (int i = 0; i < top.Length; i++) top[i] = Matrix.CreateTranslation(0, 0, 9);
            List<int> topBones = new List<int> { 7 };
            StandardAvatarBlendedAnimation blend = new StandardAvatarBlendedAnimation(walk, true);

            blend.Play(run);
            blend.Update(Ms(100), top, topBones);
            // 100 ms of a 250 ms blend is a weight of 0.4. That gives 90 × 0.4 = 36 degrees and 2
            // × 0.4 = 0.8 units along X, the expected matrix below.
            float angle = MathHelper.ToRadians(90) * 0.4f;
            AssertNear(Matrix.CreateRotationY(angle) * Matrix.CreateTranslation(0.8f, 0, 0), blend.BoneTransforms[5]);
            // Bone 7 is listed in topBones, so it takes top[7] unblended.
            AssertNear(top[7], blend.BoneTransforms[7]);

            // The target keeps playing while it blends in: its key at 200 ms shows at the end.
            blend.Update(Ms(150), null, null);
            // The 150 extra ms complete the 250 ms blend. Run now stands at 250 ms, past bone 6's
            // key at 200 ms.
            AssertNear(Turned, blend.BoneTransforms[5]);
            AssertNear(Raised, blend.BoneTransforms[6]);
            // With no top pose passed, bone 7 falls back to run, which has no key for it.
            AssertNear(Matrix.Identity, blend.BoneTransforms[7]);

            // Looping wraps to the clip's start; without looping it holds the last pose.
            blend.Update(Ms(100), null, null);
            // Run is at 350 of its 300 ms and loops to 50 ms, which is before bone 6's key; bone
            // 5's key at 0 still holds.
            AssertNear(Matrix.Identity, blend.BoneTransforms[6]);
            AssertNear(Turned, blend.BoneTransforms[5]);
            // Looping is a settable property here, whereas the player blend takes it with each
            // Play.
            blend.LoopAnimation = false;
            // 400 ms carries run from 50 ms past its end. The assertions show that it holds at its
            // 300 ms length, with bone 6 Raised, as its last pose.
            blend.Update(Ms(400), null, null);
            blend.Update(Ms(100), null, null);
            AssertNear(Raised, blend.BoneTransforms[6]);
            Assert.Equal(run.Length, run.CurrentPosition);
        }

        [Fact]
        public void PlayerBlendCutShortByAClipOfAnotherKindLeavesNothingPending()
        {
            CustomAvatarAnimationPlayer idle = Clip(1000);
            CustomAvatarAnimationPlayer run = Clip(1000, Key(6, 400, Raised));
            AvatarBlendedAnimation blend = new AvatarBlendedAnimation(idle, true);

            // A standard preset animation starts blending in over idle.
            blend.Play(new AvatarAnimation(AvatarAnimationPreset.Stand7), true);
            blend.Update(Ms(50));
            // After 50 ms a custom clip of the other kind cuts that blend short.
            blend.Play(run, true);
            // Run starts at 0 here. By the assertion 200 + 300 = 500 ms of it have played, which
            // is past its 400 ms key on bone 6.
            blend.Update(Ms(200));

            // The pose keeps following the clip now in use: its key at 400 ms shows.
            blend.Update(Ms(300));
            AssertNear(Raised, blend.BoneTransforms[6]);
        }

        [Fact]
        public void EnemyBlendTakesClipsOfEitherKindMidBlendAndIgnoresTheCurrentOne()
        {
            CustomAvatarAnimationPlayer walk = Clip(1000);
            CustomAvatarAnimationPlayer run = Clip(300, Key(5, 0, Turned));
            AvatarAnimation stand = new AvatarAnimation(AvatarAnimationPreset.Stand7);
            StandardAvatarBlendedAnimation blend = new StandardAvatarBlendedAnimation(walk, true);

            // Custom playing: the current clip asked for again, then a custom clip replacing a
            // standard target.
            blend.Play(stand);
            // Walk is the clip playing, so asking for it again is ignored and stand keeps blending
            // in.
            blend.Play(walk);
            blend.Update(Ms(100), null, null);
            // Run, a custom clip, replaces the standard target mid-blend. After 250 + 16 ms, bone
            // 5 shows run's key.
            blend.Play(run);
            blend.Update(Ms(250), null, null);
            blend.Update(Ms(16), null, null);
            AssertNear(Turned, blend.BoneTransforms[5]);

            // Standard playing: the same, the other way round.
            blend.Play(stand);
            // 250 ms lets stand take over fully.
            blend.Update(Ms(250), null, null);
            blend.Play(walk);
            // Stand is the clip playing, so this call is ignored and walk stays the target.
            blend.Play(stand);
            blend.Update(Ms(100), null, null);
            // A standard preset replaces the custom target mid-blend. Once it completes, bone 5 no
            // longer holds run's Turned.
            blend.Play(new AvatarAnimation(AvatarAnimationPreset.Stand3));
            blend.Update(Ms(250), null, null);
            blend.Update(Ms(16), null, null);
            AssertNear(Matrix.Identity, blend.BoneTransforms[5]);
        }

        /// <summary>
        /// Every clip gets the name "test", and its keys are copied into a new list.
        /// </summary>
        static CustomAvatarAnimationPlayer Clip(int lengthMs, params Keyframe[] keys)
        {
            return new CustomAvatarAnimationPlayer("test", Ms(lengthMs), new List<Keyframe>(keys));
        }

        static Keyframe Key(int bone, int atMs, Matrix transform)
        {
            Keyframe key = new Keyframe();
            key.Bone = bone;
            key.Time = Ms(atMs);
            key.Transform = transform;
            return key;
        }

        static TimeSpan Ms(int ms)
        {
            return TimeSpan.FromMilliseconds(ms);
        }

        /// <summary>
        /// All 16 elements must match within 1e-4 absolute. A failure names the element's index in
        /// the row-major order of Elements.
        /// </summary>
        static void AssertNear(Matrix expected, Matrix actual)
        {
            float[] e = Elements(expected);
            float[] a = Elements(actual);
            for (int i = 0; i < 16; i++)
            {
                Assert.True(Math.Abs(e[i] - a[i]) < 1e-4f, "element " + i + ": expected " + e[i] + ", got " + a[i]);
            }
        }

        static float[] Elements(Matrix m)
        {
            return new float[] { m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44 };
        }
    }
}

/*
 * Controls the player's avatar. It reads the gamepad to strafe along X, fire pooled bullets and
 * reload. It animates the avatar by blending a stick-speed strafe cycle with an upper-body throw
 * or strafe. LoadContent must run first, because it builds the four custom animations, the bullet
 * pool, the held bullet, the sound instances and the shadow and target models. Each Update places
 * the target, applies input, advances bullets, blends animations and converts bones to world space
 * so the held bullet follows bone 36. It then moves the avatar and rebuilds WorldMatrix and
 * HitBox. LevelUps values shorten the shot interval and reload time and raise capacity and speed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using LGSE.Helpers;
using System.Collections;
using System.Collections.ObjectModel;
using CustomAvatarAnimation;

namespace AvatarOnslaught
{
    class Player : AvatarBase
    {
        public int Lives = 3;
        public int Score = 0;
        public int Multiplier = 1;
        public int Shots = 0;
        public int Hits = 0;

        /// <summary>
        /// Chooses the upper-body animation used once the throw has finished. Its int value indexes
        /// customAnimations, so the enum values must match the load order there.
        /// </summary>
        Animation topAnimation = Animation.StrafeLeft;
        AvatarBlendedAnimation blended = null;
        /// <summary>
        /// Index 0 is throw, 1 strafe left, 2 strafe right and 3 faint, in the order LoadContent
        /// fills them.
        /// </summary>
        CustomAvatarAnimationPlayer[] customAnimations;

        public BoundingBox HitBox = new BoundingBox();
        /// <summary>
        /// Fixed pool of 25 bullets. Shoot reuses the first one not in flight, and
        /// CollideWithBullet scans it for hits.
        /// </summary>
        Bullet[] fuddGunBullet = new Bullet[25];
        /// <summary>
        /// Effective capacity is CatridgeSize + 2 * LevelUps.Ammo; the GUI uses the same formula.
        /// </summary>
        public int CatridgeSize = 10;
        /// <summary>
        /// Base seconds between shots. The interval used is RateOfFire - 0.05 *
        /// LevelUps.RateOfFire.
        /// </summary>
        public float RateOfFire = .5f;
        /// <summary>
        /// Base reload seconds, reduced by 0.25 per LevelUps.ReloadTime point.
        /// </summary>
        public float ReloadTime = 2.3f;
        Bullet bulletInHand;
        /// <summary>
        /// Shots fired since the last completed reload; reaching capacity starts a reload.
        /// </summary>
        public int BulletNum = 0;
        /// <summary>
        /// While true, Shoot does nothing and the held bullet is neither updated nor drawn.
        /// </summary>
        public bool reloading = false;
        /// <summary>
        /// World-space matrix for every avatar bone, rewritten each frame by BonesToWorldSpace.
        /// </summary>
        List<Matrix> bonesWorldSpace;
        ModelEntity shadowModel = new ModelEntity("Effects/ShadowPlane");

        SoundEffectInstance[] sfxThrow = new SoundEffectInstance[6];
        ModelEntity target;

        /// <summary>
        /// Seconds since the last successful shot; compared against the fire interval.
        /// </summary>
        private float timeBetweenShots = 0;
        /// <summary>
        /// Seconds spent in the current reload, returned to zero when it completes.
        /// </summary>
        float reloadTime = 0;
        TimeSpan walkTime;
        /// <summary>
        /// Makes Update copy the signed-in gamer's avatar description only on its first call.
        /// </summary>
        bool loadAvatar = false;
        int buttonPressCount;

        public override void LoadContent(Game game)
        {
            customAnimations = new CustomAvatarAnimationPlayer[4];
            var animationData = game.Content.Load<CustomAvatarAnimationData>("Players/Throw");
            customAnimations[0] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = game.Content.Load<CustomAvatarAnimationData>("Players/Strafe Left");
            customAnimations[1] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = game.Content.Load<CustomAvatarAnimationData>("Players/Strafe Right");
            customAnimations[2] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = game.Content.Load<CustomAvatarAnimationData>("Players/Faint");
            customAnimations[3] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            // Starts on strafe right; Update switches the blended base animation when the stick
            // moves.
            blended = new AvatarBlendedAnimation(customAnimations[2], true);

            for (int i = 0; i < fuddGunBullet.Length; i++)
            {
                fuddGunBullet[i] = new Bullet();
                fuddGunBullet[i].LoadContent(game);
                fuddGunBullet[i].enemyBullet = false;
            }

            bulletInHand = new Bullet();
            bulletInHand.LoadContent(game);
            bulletInHand.isInHand = true;

            shadowModel.LoadContent(game);
            shadowModel.Scale = 5;

            // Filled with identity matrices so BonesToWorldSpace can assign by index. A List given
            // only a capacity still has Count zero.
            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                bonesWorldSpace.Add(Matrix.Identity);
            }

            for (int i = 0; i < sfxThrow.Length; i++)
            {
                // Loads SFX/Throw1 through SFX/Throw6 and keeps one replayable instance of each.
                sfxThrow[i] = game.Content.Load<SoundEffect>("SFX/Throw" + (i+1)).CreateInstance();
            }

            target = new ModelEntity("Weapons/Target");
            target.LoadContent(game);

            base.LoadContent(game);
        }

        /// <summary>
        /// Determines if one of the player's bullets hit the given box
        /// </summary>
        public bool CollideWithBullet(BoundingBox bb)
        {
            // Stops at the first active bullet inside the box and deactivates it. Each call
            // therefore consumes at most one bullet, and a bullet scores only once.
            for (int i = 0; i < fuddGunBullet.Length; i++)
            {
                if (fuddGunBullet[i].isShooting == true &&
                    fuddGunBullet[i].boundingBox.Intersects(bb))
                {
                    fuddGunBullet[i].isShooting = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets all data for a new game
        /// </summary>
        public void Reset()
        {
            Lives = 3;
            Score = 0;
            Multiplier = 1;
            Shots = 0;
            Hits = 0;
            BulletNum = 0;
            reloading = false;
            reloadTime = 0;
            timeBetweenShots = 0;
            for (int i = 0; i < fuddGunBullet.Length; i++)
            {
                fuddGunBullet[i].Reset();
            }
        }

        /// <summary>
        /// Read inputs from the user and handle them appropriately
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        protected override void UpdateInput(GameTime gameTime)
        {
            // Fires on the frame the right trigger crosses 0.25 from below, provided the interval
            // has passed. With RateOfFire 0.5 and LevelUps.RateOfFire 2 the interval is 0.4 s.
            if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].Triggers.Right > .25f)
            {
                if (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].Triggers.Right < .25f &&
                    timeBetweenShots >= RateOfFire - .05 * LevelUps.RateOfFire)
                {
                        Shoot(gameTime);
                }
            }

            // Time is added after the press check, so a fresh press tests the time gathered up to
            // the last frame.
            timeBetweenShots += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Holding the trigger keeps firing whenever the interval has elapsed. A successful
            // Shoot zeroes the counter, so holding gives one shot per interval.
            if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].Triggers.Right > .25f &&
                    timeBetweenShots >= RateOfFire - .05 * LevelUps.RateOfFire)
            {
                Shoot(gameTime);
            }

            // B starts a reload at any time, even with a full clip.
            if (Main.Input.IsNewButtonPress(Buttons.B, GameHelper.ControllingPlayer.Value))
            {
                reloading = true;
            }

            base.UpdateInput(gameTime);
        }

        private void Shoot(GameTime gameTime)
        {
            // If reloading, or if all 25 pooled bullets are in flight, nothing happens and
            // timeBetweenShots keeps growing.
            if (!reloading)
            {
                for (int i = 0; i < fuddGunBullet.Length; i++)
                {
                    if (fuddGunBullet[i].isShooting == false)
                    {
                        // The bullet starts slightly right of the avatar's position.
                        fuddGunBullet[i].Shoot(Position + new Vector3(.15f, 0, 0), true);
                        Shots++;
                        timeBetweenShots = 0;
                        BulletNum++;

                        Main.Rumble = new Vector2(.55f, .45f);

                        // Restarting the throw at zero makes Update blend the throw onto the upper
                        // body until it reaches its end.
                        topAnimation = Animation.Throw;
                        customAnimations[0].CurrentPosition = TimeSpan.Zero;

                        if (Settings.SFX)
                        {
                            // Any of the six loaded throw sounds is picked.
                            sfxThrow[GameHelper.Random.Next(sfxThrow.Length)].Play();
                        }

                        // The last shot of a clip starts the reload immediately. With capacity 14,
                        // the 14th shot sets reloading.
                        if (BulletNum >= CatridgeSize + 2 * LevelUps.Ammo)
                        {
                            reloading = true;
                        }
                        break;
                    } 
                }
            }
        }

        /// <summary>
        /// Checks to see if player can reload yet
        /// </summary>
        public void UpdateReload(GameTime gameTime)
        {
            // Accumulates time only while reloading. With ReloadTime 2.3 and LevelUps.ReloadTime
            // 2, the clip refills after 1.8 s. Then BulletNum and the timer return to zero.
            if (reloading)
            {
                reloadTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (reloadTime >= ReloadTime - .25f * LevelUps.ReloadTime)
                {
                    reloadTime = 0;
                    BulletNum = 0;
                    reloading = false;
                }
            }
        }

        /// <summary>
        /// Allows the player to update the player's state.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        public override void Update(GameTime gameTime)
        {
            // The target model follows the player at a fixed offset, mostly 2.3 units along
            // negative Z.
            target.Scale = 1;
            target.Position = Position + new Vector3(.16f, .15f, -2.3f);
            target.Update(gameTime);

            if (!loadAvatar)
            {
                loadAvatar = true;
                // Needs ControllingPlayer set and signed in, since .Value indexes the signed-in
                // gamers.
                if (this.AvatarDescription != Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Avatar)
                {
                    this.AvatarDescription = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Avatar;
                }
            }

            UpdateInput(gameTime);

            //update our bullets globally
            for (int i = 0; i < fuddGunBullet.Length; i++)
                fuddGunBullet[i].Update(gameTime);

            // A deadzone of 0.1 on the left stick. Inside it, the previous strafe animation and
            // topAnimation stay as they were.
            if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.X > .1f)
            {
                blended.Play(customAnimations[2], true);
                topAnimation = Animation.StrafeRight;
            }
            if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.X < -.1f)
            {
                topAnimation = Animation.StrafeLeft;
                blended.Play(customAnimations[1], true);
            }

            // X is held within [-3.5, 5.204035]. Clamping runs before this frame's movement
            // further down, so the stored X can pass a bound by one step until the next Update.
            if (Position.X < -3.5f)
            {
                Position.X = -3.5f;
            }
            if (Position.X > 5.204035f)
            {
                Position.X = 5.204035f;
            }
            // The camera tracks the player along X only.
            Main.Camera.Position.X = Position.X;

            if (avatarRenderer.IsLoaded)
            {
                avatarRenderer.World = WorldMatrix;
                avatarRenderer.Projection = Main.Camera.ProjectionMatrix;
                avatarRenderer.View = Main.Camera.ViewMatrix;

                // The upper-body animation runs at three times real time.
                TimeSpan time = new TimeSpan(gameTime.ElapsedGameTime.Ticks * 3);
                switch (topAnimation)
                {
                    case Animation.Throw:
                        customAnimations[0].Update(time, false);
                        break;
                    case Animation.StrafeLeft:
                        customAnimations[0].Update(time, false);
                        break;
                    case Animation.StrafeRight:
                        customAnimations[0].Update(time, false);
                        break;
                    case Animation.Faint:
                        break;
                    default:
                        break;
                }

                    //walking animation
                    if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.X < 0)
                    {
                        // The walk cycle advances by elapsed time times twice the stick's
                        // magnitude. At stick -0.5 a 16.7 ms frame advances it 16.7 ms; full tilt
                        // advances it 33.3 ms.
                        walkTime = new TimeSpan((long)(gameTime.ElapsedGameTime.Ticks * (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.X * -1f * 2.0f)));
                    }
                    else
                    {
                        walkTime = new TimeSpan((long)(gameTime.ElapsedGameTime.Ticks * (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.X * 2.0f)));
                    }

                    // While the throw is still playing, its bone transforms drive BackLower and
                    // the bones under it. Afterwards the animation chosen by topAnimation does.
                    if (customAnimations[0].CurrentPosition != customAnimations[0].Length)
                    {
                        blended.Update(walkTime, customAnimations[0].BoneTransforms,
                            FindInfluencedBones(AvatarBone.BackLower, avatarRenderer.ParentBones));
                    }
                    else
                    {
                        blended.Update(walkTime, customAnimations[(int)topAnimation].BoneTransforms, 
                            FindInfluencedBones(AvatarBone.BackLower, avatarRenderer.ParentBones));
                    }

                // Updating bone positions
                BonesToWorldSpace(avatarRenderer, blended.BoneTransforms, bonesWorldSpace);
                if (!reloading)
                {
                    bulletInHand.Color = Main.NextColor;
                    bulletInHand.Update(gameTime);
                    // The held bullet takes bone 36's world transform plus a small local offset,
                    // which is why the bones are converted to world space first. It is left
                    // unchanged while reloading.
                    bulletInHand.offsetMatrix = bonesWorldSpace[36] * Matrix.CreateTranslation(new 
                        Vector3(-.025f, -.075f, -.03f));
                }

            }
            // Speed per full stick tilt is 2.5 + LevelUps.RunningSpeed / 2.2 units per second, so
            // 2.5 with no upgrades.
            Position.X += Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.X * (float)gameTime.ElapsedGameTime.TotalSeconds * (2.5f + LevelUps.RunningSpeed / 2.2f);

            // Update our world matrix and collision box
            WorldMatrix = Matrix.CreateScale(Scale) *
                Matrix.CreateFromYawPitchRoll(
                    MathHelper.ToRadians(Rotation.Y),
                    MathHelper.ToRadians(Rotation.X),
                    MathHelper.ToRadians(Rotation.Z)) *
                Matrix.CreateTranslation(Position);
            // HitBox is rebuilt from two local corners after WorldMatrix, so it reflects this
            // frame's position.
            HitBox = recalculateBoundingBox(new Vector3(-.18f, 0 , .2f), new Vector3(.18f, 1.2f ,-.25608954f));

            shadowModel.Position = Position;
            // The shadow sits just above the ground at Y 0.01 under the player's X and Z.
            shadowModel.Position.Y = .01f;
            shadowModel.Update(gameTime);
        }

        /// <summary>
        /// Using the AvatarRenderer.ParentBones array we look through the skeleton to identify the bones influenced by the given bone. It does this by 
        /// adding every bone whose parent is already in the list.
        /// </summary>
        private List<int> FindInfluencedBones(AvatarBone avatarBone, ReadOnlyCollection<int> parentBones)
        {
            // Works in one forward pass from the start bone. It relies on every parent having a
            // lower index than its children, so a child's parent is already listed when the child
            // is reached.
            List<int> influencedBones = new List<int>();
            influencedBones.Add((int)avatarBone);

            for (int i = influencedBones[0]+1; i < parentBones.Count; i++)
                if (influencedBones.Contains(parentBones[i]))
                    influencedBones.Add(i);

            return influencedBones;
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Draw.</param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            for (int i = 0; i < fuddGunBullet.Length; i++)
                fuddGunBullet[i].Draw(gameTime, spriteBatch);

            if (!reloading)
            {
                bulletInHand.Draw(gameTime, spriteBatch);
            }

            if (isVisible)
            {
                if (avatarRenderer.IsLoaded)
                {
                    if (Main.Input.IsNewButtonPress(Buttons.A, null))
                    {
                        buttonPressCount++;
                    }
                    avatarRenderer.AmbientLightColor = new Vector3(AmbientColour);
                    avatarRenderer.Draw(blended.BoneTransforms, blended.Expression);
                }
                // Alpha drawing is enabled before the shadow and target. These draw whenever
                // isVisible is set, even before the avatar renderer has loaded.
                GameHelper.EnableAlphaDrawing(Main.Graphics.GraphicsDevice);
                shadowModel.Draw(gameTime, spriteBatch);
                target.Draw(gameTime, spriteBatch);
            }
        }

        protected BoundingBox recalculateBoundingBox(Vector3 point1, Vector3 point2)
        {
            // Both corners are transformed to world space, then sorted per axis. Local Z of 0.2
            // and -0.256 swap into min and max so that min ≤ max on every axis.
            Vector3 min1 = Vector3.Transform(point1, WorldMatrix);
            Vector3 max1 = Vector3.Transform(point2, WorldMatrix);

            // The original min is saved because min1 is overwritten before max1 is fixed up.
            Vector3 oldMin1 = min1;

            if (max1.X < min1.X) min1.X = max1.X;
            if (max1.Y < min1.Y) min1.Y = max1.Y;
            if (max1.Z < min1.Z) min1.Z = max1.Z;

            if (max1.X < oldMin1.X) max1.X = oldMin1.X;
            if (max1.Y < oldMin1.Y) max1.Y = oldMin1.Y;
            if (max1.Z < oldMin1.Z) max1.Z = oldMin1.Z;

            return new BoundingBox(min1, max1);
        }

        /// <summary>
        /// For each bone, world = animated local transform × bind pose × parent's world. Root bones
        /// (parent -1) use the renderer's World matrix. Parents must come before children in index
        /// order.
        /// </summary>
        private static void BonesToWorldSpace(AvatarRenderer renderer, ReadOnlyCollection<Matrix>  bones, List<Matrix> boneToUpdate)
        {
            IList<Matrix> bindPose = renderer.BindPose;

            IList<int> parents = renderer.ParentBones;

            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                Matrix parentbone = (parents[i] != -1) ?
                boneToUpdate[parents[i]] : renderer.World;
                boneToUpdate[i] = Matrix.Multiply(Matrix.Multiply(bones[i], bindPose[i]), parentbone);
            }
        }
    }
}

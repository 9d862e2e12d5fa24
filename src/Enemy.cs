/*
 * Drives one enemy avatar, from spawn through death, as it advances along the positive Z axis.
 * Reset(Enemy[]) retries random spawn positions until the new hit box overlaps no visible enemy
 * and no live enemy is in its lane. It then picks the walk or run animation and a randomised speed
 * for the EnemyType. LoadContent must run before Reset, Update or Draw, because it creates the
 * animation players, blended animation, shadow and riot shield that they use. Each Update moves
 * the enemy, blends a top-body animation over the base one, and rebuilds the world matrix and then
 * the hit box in that order. Shoot starts a fading score popup that the three-argument Draw
 * renders.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using LGSE;
using LGSE.Helpers;
using CustomAvatarAnimation;

#endregion

namespace AvatarOnslaught
{
    class Enemy : AvatarBase
    {
        #region Fields
        /// <summary>
        /// Base animation player; each frame Update feeds it the top animation's bone transforms
        /// for the bones under BackLower.
        /// </summary>
        StandardAvatarBlendedAnimation blended;
        /// <summary>
        /// Indexed by casting EnemyAnimation to int, so Walk, Run, Throw and Faint must map to
        /// slots 0 to 3 as loaded in LoadContent.
        /// </summary>
        CustomAvatarAnimationPlayer[] customAnimations;

		/// <summary>
		/// Flat shadow that Update pins just above the ground under the enemy.
		/// </summary>
		ModelEntity shadowModel = new ModelEntity("Effects/ShadowPlane");

        public bool isAlive = false;
        public EnemyType EnemyType = new EnemyType();

        /// <summary>
        /// Seconds spent dead while still visible; once past 3 the enemy is hidden.
        /// </summary>
        float deadTime = 0;
        /// <summary>
        /// World-space box, rebuilt from WorldMatrix in Update and during spawn placement, and
        /// compared with other enemies' boxes in FindEmptySpot.
        /// </summary>
        public BoundingBox HitBox = new BoundingBox();
        public float Speed = 0.7f;
        /// <summary>
        /// Created in LoadContent; Reset() and Update dereference it, so they need LoadContent
        /// first.
        /// </summary>
        RiotShield riotShield;

        /// <summary>
        /// Animation playing on the whole body; Throw hands control back to it when it ends.
        /// </summary>
        EnemyAnimation currentAnimation;
        /// <summary>
        /// Animation whose bone transforms override the bones under BackLower; Throw is the only
        /// value Update advances separately.
        /// </summary>
        EnemyAnimation topAnimation;

        /// <summary>
        /// Drives the rise and fade of the score popup; Shoot rewinds it to 0.
        /// </summary>
        FadeTimer fadeScoreUp = new FadeTimer();

        /// <summary>
        /// Score last passed to Shoot, shown in the popup as "+points".
        /// </summary>
        int points = 0;
        /// <summary>
        /// Set by Shoot; while true, Update advances the fade timer.
        /// </summary>
        bool hit = false;

        /// <summary>
        /// Reused for the popup text, cleared and refilled on each draw.
        /// </summary>
        StringBuilder strPoints = new StringBuilder();

        /// <summary>
        /// Sized to BoneCount in LoadContent, because BonesToWorldSpace writes entries by index.
        /// </summary>
        List<Matrix> bonesWorldSpace;

		SoundEffect sfxSmoke;

		/// <summary>
		/// Tells how many times an enemy has been hit
		/// </summary>
		public int NumberHits = 0;

		/// <summary>
		/// Elapsed time passed to the blended animation each frame.
		/// </summary>
		TimeSpan animationTime;
        #endregion

        #region Methods

        /// <summary>
        /// Shot enemy
        /// </summary>
        /// <param name="score">Score this time</param>
        public void Shoot(int score)
        {
            // Storing the score and rewinding the timer to 0 restarts the popup even if an earlier
            // one is still fading.
            points = score;
            fadeScoreUp.TransitionPosition = 0;
            hit = true;
        }

        /// <summary>
        /// Resets the enemy
        /// </summary>
        public void Reset()
        {
            // Returns the enemy to the hidden, idle state it has after LoadContent; Reset(Enemy[])
            // brings it back into play.
            deadTime = 0;
            Speed = 0.7f;
            isAlive = false;
            isVisible = false;

            // Raises the riot shield again so a reused cannon starts with it up.
            riotShield.beingHit = false;
			NumberHits = 0;
        }

        /// <summary>
        /// Places the enemy at Z = -22 with an X drawn uniformly from -3.4 up to 5.204035, then
        /// activates it and sets its animations and speed by type.
        /// </summary>
        public void Reset(Enemy[] enemies)
        {
            Position = new Vector3(MathHelper.Lerp(-3.4f, 5.204035f, (float)GameHelper.Random.NextDouble()), 0, -22f);
            WorldMatrix = Matrix.CreateScale(Scale) * Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateTranslation(Position);
            HitBox = recalculateBoundingBox(new Vector3(-0.18f, 0, 0.1717565f), new Vector3(0.18f, 1.2f, -0.156f));

            // Each attempt draws a fresh X and rebuilds WorldMatrix before the hit box, because
            // recalculateBoundingBox reads WorldMatrix. An attempt is accepted only when both
            // FindEmptySpot and isEnemyInLine pass.
            bool flagFoundSpot = false;
            while (!flagFoundSpot)
            {
                Position = new Vector3(MathHelper.Lerp(-3.4f, 5.204035f, (float)GameHelper.Random.NextDouble()), 0, -22f);
                WorldMatrix = Matrix.CreateScale(Scale) * Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateTranslation(Position);
                HitBox = recalculateBoundingBox(new Vector3(-0.18f, 0, 0.1717565f), new Vector3(0.18f, 1.2f, -0.156f));

                flagFoundSpot = FindEmptySpot(enemies);
                if (flagFoundSpot)
                { 
                    // Also make sure the enemies do not catch up with each other
                    if (!isEnemyInLine(enemies))
                        flagFoundSpot = true;
                    else 
                        flagFoundSpot = false;
                }
                // FindEmptySpot checks the buldingbox intersections with the other
                // enemies that are visible, if they don't intersect, we found a spot
            }

            // Set only after placement, so the boxes tested in the loop use the rotation the enemy
            // already had.
            Rotation.Y = 180;
            isAlive = true;
            isVisible = true;
            if (EnemyType == EnemyType.soldier)
            {
                ChangeAnimation(EnemyAnimation.Walk, true);
                ChangeTopAnimation(EnemyAnimation.Walk, true);
                // Soldiers and grenaders move at 0.57 to about 0.737 units per second, since
                // NextDouble()/6 adds up to 1/6.
                Speed = 0.57f + (float)GameHelper.Random.NextDouble() / 6f;
            }
            // Runners start between 1.7 and 1.95 units per second, since NextDouble()/4 adds less
            // than 0.25.
            if (EnemyType == EnemyType.runner)
            {
                ChangeAnimation(EnemyAnimation.Run, true);
                ChangeTopAnimation(EnemyAnimation.Run, true);
                Speed = 1.7f + (float)GameHelper.Random.NextDouble() / 4f;
            }
            // Cannons are the slowest, starting between 0.35 and about 0.517 units per second,
            // until their second hit boosts them in Update.
            if (EnemyType == EnemyType.cannon)
            {
                ChangeAnimation(EnemyAnimation.Walk, true);
                ChangeTopAnimation(EnemyAnimation.Walk, true);
                Speed = 0.35f + (float)GameHelper.Random.NextDouble() / 6f;
            }
            if (EnemyType == EnemyType.grenader)
            {
                ChangeAnimation(EnemyAnimation.Walk, true);
                ChangeTopAnimation(EnemyAnimation.Walk, true);
                Speed = 0.57f + (float)GameHelper.Random.NextDouble() / 6f;
            }
        }

        /// <summary>
        /// Parses through the list of enemies and checks whether
        /// another enemy is in line with it.
        /// </summary>
        /// <returns>True if there is an enemy in line, False if there isn't one</returns>
        private bool isEnemyInLine(Enemy[] enemies)
        {
            // Parse through the enemies
            foreach (Enemy enemy in enemies)
            {
                // Check if the enemy is visible and alive
                if (enemy.isVisible && enemy.isAlive)
                {
                    // Ok we have an enemy that is visible and 
                    // that is not this one. Let's see if they're
                    // in the same lane.
                    if (enemy != this && Position.X > enemy.Position.X - 0.15f && 
                        Position.X < enemy.Position.X + 0.15711772f)
                        return true;
                        
                }
            }
            // The lane test skips dead enemies even when they are still visible. For another enemy
            // at X = 1.0, any X strictly between 0.85 and about 1.157 counts as in line.
            return false;
        }

        /// <summary>
        /// Returns false as soon as any other visible enemy's hit box intersects this one. Dead
        /// enemies that are still visible therefore keep blocking their space.
        /// </summary>
        private bool FindEmptySpot(Enemy[] enemies)
        {
            foreach (Enemy enemy in enemies)
            {
                if (enemy.isVisible)
                {
                    if (enemy != this)
                    {
                        if (enemy.HitBox.Intersects(HitBox))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the content of the entity
        /// </summary>
        /// <param name="game">The game from it is loaded</param>
        public override void LoadContent(Game game)
        {
            // Five slots are allocated; Walk, Run, Throw and Faint fill indices 0 to 3 to match
            // the EnemyAnimation casts.
            customAnimations = new CustomAvatarAnimationPlayer[5];
            #region Walk
            CustomAvatarAnimationData animationData =
                game.Content.Load<CustomAvatarAnimationData>("Players/Walk");

            customAnimations[0] =
                new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            #endregion
            #region Run
            animationData =
                game.Content.Load<CustomAvatarAnimationData>("Players/Run");
            customAnimations[1] =
                new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            #endregion
            #region Throw

            animationData =
                game.Content.Load<CustomAvatarAnimationData>("Players/Throw");

            customAnimations[2] =
                new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            #endregion
            #region Faint
            animationData =
                game.Content.Load<CustomAvatarAnimationData>("Players/Faint");

            customAnimations[3] =
                new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            #endregion

            // Starts the base animation on Walk with looping on.
            blended = new StandardAvatarBlendedAnimation(customAnimations[0], true);

            // Stays hidden until Reset(Enemy[]) spawns it.
            isVisible = false;

            shadowModel.LoadContent(game);
            shadowModel.Scale = 3.0f;

            // Filled with identity matrices rather than left empty, because BonesToWorldSpace
            // assigns boneToUpdate[i] and indexing an empty List throws.
            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                bonesWorldSpace.Add(Matrix.Identity);

            sfxSmoke = game.Content.Load<SoundEffect>(@"SFX/Smoke_Hiss");

            // Load the riot shield
            riotShield = new RiotShield();
            riotShield.LoadContent(game);

            base.LoadContent(game);
        }

        #region Animations
        /// <summary>
        /// Switches the whole-body animation and records it, so a finishing Throw can return to it.
        /// </summary>
        public void ChangeAnimation(EnemyAnimation animation, bool looped)
        {
            currentAnimation = animation;
            blended.Play(customAnimations[(int)animation]);
			blended.LoopAnimation = looped;
        }

        /// <summary>
        /// Only records the choice; Update reads topAnimation to pick whose bone transforms
        /// override the upper body. The looped argument is not read here.
        /// </summary>
        public void ChangeTopAnimation(EnemyAnimation animation, bool looped)
        {
            topAnimation = animation;
        }
        #endregion

        /// <summary>
        /// Updates the entity
        /// </summary>
        /// <param name="gameTime">Gametime</param>
        public override void Update(GameTime gameTime)
        {
            #region Update Position
            // Dead enemies stop moving. At Speed 0.7 and a 1/60 s frame, Z grows by about 0.0117.
            if (isAlive)
                Position.Z += (float)gameTime.ElapsedGameTime.TotalSeconds * Speed;
            #endregion

            // Animation work is skipped until the avatar renderer has loaded.
            if (avatarRenderer.IsLoaded)
            {
                #region Animations
                switch (topAnimation)
                {
                    case EnemyAnimation.Throw:
                        #region Throw
                        // Passing twice the elapsed time plays the throw at double speed, without
                        // looping.
                        customAnimations[(int)EnemyAnimation.Throw].Update
                            (gameTime.ElapsedGameTime + gameTime.ElapsedGameTime,false);

                        // Only when the throw's position equals its length exactly does the top
                        // body return to the current animation. The throw is then rewound, so the
                        // next throw starts from the beginning.
                        if (customAnimations[(int)EnemyAnimation.Throw].CurrentPosition ==
                            customAnimations[(int)EnemyAnimation.Throw].Length)
                        {
                            topAnimation = currentAnimation;
                            customAnimations[(int)EnemyAnimation.Throw].CurrentPosition = TimeSpan.Zero;
                        }
                        break;
                    #endregion
                    case EnemyAnimation.Walk:
                        break;
                    case EnemyAnimation.Run:
                        break;
                    case EnemyAnimation.Faint:
                        break;
                }

                // Scaling the ticks by 1 keeps the base animation at real time; another factor
                // would speed it up or slow it down.
                animationTime = new TimeSpan((long)(gameTime.ElapsedGameTime.Ticks * (1f)));

                // The influenced-bone list is rebuilt every frame from BackLower and the
                // renderer's parent bones, so the top animation drives BackLower and every bone
                // below it.
                blended.Update(animationTime, customAnimations[(int)topAnimation].BoneTransforms,
                    FindInfluencedBones(AvatarBone.BackLower, avatarRenderer.ParentBones));
                #endregion
            }

            // Update the riot shield
            riotShield.Position = this.Position + new Vector3(0f, -0.4f, 0.2f);
            // The shield follows the enemy at a fixed offset, placed before its own Update.
            riotShield.Update(gameTime);

            //Update worldposition
            WorldMatrix = Matrix.CreateScale(Scale) *
                Matrix.CreateFromYawPitchRoll
                    (MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X),
                     MathHelper.ToRadians(Rotation.Z)) *
                Matrix.CreateTranslation(Position);

            // Update the boundingbox for the head and the body
            if (EnemyType == EnemyType.cannon)
            {
                // The cannon has a riot shield. Make sure that it lowers the riot
                // shield when it has been hit once
                if (NumberHits == 1)
                    riotShield.beingHit = true;

                // Before the second hit the cannon's box is 0.6 wide to cover the shield; after
                // that it uses the same 0.4-wide box as other types.
                if (NumberHits < 2)
                {
                    HitBox = recalculateBoundingBox(new Vector3(-0.3f, 0, 0.5f), new Vector3(0.3f, 1.2f, -0.2f));
                }
                else
                {
                    HitBox = recalculateBoundingBox(new Vector3(-0.2f, 0, 0.5f), new Vector3(0.2f, 1.2f, -0.2f));

                    // Boost the cannon's ass
                    if (NumberHits == 2)
                    {
                        // Raising NumberHits to 3 makes this boost run once, giving 1.6 to 1.85
                        // units per second with the run animation.
                        NumberHits++;
                        ChangeAnimation(EnemyAnimation.Run, true);
                        ChangeTopAnimation(EnemyAnimation.Run, true);
                        Speed = 1.6f + (float)GameHelper.Random.NextDouble() / 4f;
                    }
                }
            }
            else
            {
                // Built after WorldMatrix, so the box matches this frame's position.
                HitBox = recalculateBoundingBox(new Vector3(-0.2f, 0, 0.5f), new Vector3(0.2f, 1.2f, -0.2f));
            }

            #region Visibility
            // The shadow is updated only while visible, which includes the dead-but-visible
            // period.
            if (isVisible)
            {
                if (!isAlive)
                {
                    // A dead enemy stays visible for just over 3 seconds of accumulated frame
                    // time, then disappears and its timer resets for reuse.
                    deadTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (deadTime > 3)
                    {
                        Position.Y += (float)gameTime.ElapsedGameTime.TotalSeconds * 2;
                        deadTime = 0;
                        isVisible = false;
                    }
                }

                // Follows the enemy in X and Z but sits at Y = 0.01, just above the ground.
                shadowModel.Position = Position;
                shadowModel.Position.Y = 0.01f;
                shadowModel.Update(gameTime);
            }
            #endregion
            #region When Hit Show Score
            if (hit)
            {
                // Advances the popup fade with a 3-second duration.
                fadeScoreUp.UpdateTransition(gameTime, TimeSpan.FromSeconds(3), 1);
            }
            #endregion
        }

        /// <summary>
        /// Draws the Score for the particular hit
        /// </summary>
        /// <param name="gameTime">Gametime</param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, SpriteFont font)
        {
            #region Draw text on top of spot where enemy got hit
            // Draws only while the fade is unfinished and a hit is pending. The text is built by
            // hand, without string formatting.
            if (fadeScoreUp.TransitionPosition < 1 && hit)
            {
                // Projects the enemy's position to screen space to anchor the popup.
                Vector3 screenPos = Utils.Project(Position, Main.Graphics.GraphicsDevice.Viewport, Main.Camera.ProjectionMatrix, Main.Camera.ViewMatrix, WorldMatrix);

                strPoints.Remove(0, strPoints.Length);
                strPoints.Append("+");
                strPoints.AppendWithoutGarbage(points);
                spriteBatch.Begin();

                // The popup fades and rises as the transition grows. At 0.5, alpha is 127 (127.5
                // truncated) and the text sits 65 pixels above the projected point rather than 50.
                byte alpha = (byte)MathHelper.Lerp(255, 0, fadeScoreUp.TransitionPosition);
                // A black copy is drawn first and the yellow copy 2 pixels right and down, so the
                // black one shows as a drop shadow. Both are centred horizontally by the measured
                // text width.
                spriteBatch.DrawString(font, strPoints, new Vector2
                    (screenPos.X - font.MeasureString(strPoints).X / 2, screenPos.Y - 50 - (fadeScoreUp.TransitionPosition * 30)),
                    new Color(0, 0, 0, alpha));
                spriteBatch.DrawString(font, strPoints, new Vector2
                    (screenPos.X - font.MeasureString(strPoints).X / 2, screenPos.Y - 50 - (fadeScoreUp.TransitionPosition * 30)) + new Vector2(2, 2),
                    new Color(255, 230, 5, alpha));
                spriteBatch.End();
                if (fadeScoreUp.TransitionPosition == 1)
                    hit = false;
            }
            #endregion
        }

        /// <summary>
        /// Draws the Enemy
        /// </summary>
        /// <param name="gameTime">Gametime</param>
        /// <param name="spriteBatch">The spritebatch</param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
			// Hidden enemies and enemies whose renderer is not yet loaded draw nothing, not even
			// their shadow.
			if (isVisible && avatarRenderer.IsLoaded)
            {
                avatarRenderer.World = WorldMatrix;
                avatarRenderer.Projection = Main.Camera.ProjectionMatrix;
                avatarRenderer.View = Main.Camera.ViewMatrix;

                avatarRenderer.AmbientLightColor = new Vector3(AmbientColour);

                // Draws the blended bone transforms, so the top-body override from Update is
                // included.
                avatarRenderer.Draw(blended.BoneTransforms, customExpression);

                // Render the riot shield if needed
                if (EnemyType == EnemyType.cannon && NumberHits < 2)
                    riotShield.Draw(gameTime, spriteBatch);

                shadowModel.Draw(gameTime, spriteBatch);
            }
        }
        #endregion

        /// <summary>
        /// Calculates boundingbox on the current world position
        /// </summary>
        /// <param name="point1">First point of boundingbox</param>
        /// <param name="point2">Second point of boundingbox</param>
        /// <returns></returns>
        protected BoundingBox recalculateBoundingBox(Vector3 point1, Vector3 point2)
        {
            // Both corners are transformed before sorting, because a rotated world matrix can flip
            // them. With Scale 1, yaw 180 and position (1,0,-22), corners (-0.2,0,0.5) and
            // (0.2,1.2,-0.2) become (1.2,0,-22.5) and (0.8,1.2,-21.8).
            Vector3 p1 = Vector3.Transform(point1, this.WorldMatrix);
            Vector3 p2 = Vector3.Transform(point2, this.WorldMatrix);
            Vector3 tmpP = p1;

            // p1 takes the per-axis minimum and p2 the maximum, using tmpP as the unchanged first
            // corner. The example box is therefore (0.8,0,-22.5) to (1.2,1.2,-21.8), as
            // BoundingBox expects.
            if (p2.X < p1.X)
                p1.X = p2.X;
            if (p2.Y < p1.Y)
                p1.Y = p2.Y;
            if (p2.Z < p1.Z)
                p1.Z = p2.Z;

            if (p2.X < tmpP.X)
                p2.X = tmpP.X;
            if (p2.Y < tmpP.Y)
                p2.Y = tmpP.Y;
            if (p2.Z < tmpP.Z)
                p2.Z = tmpP.Z;

            return new BoundingBox(p1, p2);
        }
		
		/// <summary>
		/// Update bones to world space for a procedural animation
		/// </summary>
		/// <param name="renderer">Renderer on which the model is rendered</param>
		/// <param name="bones">Bones' worldtransforms</param>
		/// <param name="boneToUpdate">List to be updated by this function</param>
        private static void BonesToWorldSpace(AvatarRenderer renderer, ReadOnlyCollection<Matrix> bones, List<Matrix> boneToUpdate)
        {
            // Each bone's world matrix is its animated local transform times its bind pose times
            // its parent's world matrix. Root bones, with parent -1, use the renderer's World.
            IList<Matrix> bindPose = renderer.BindPose;
            IList<int> parentBones = renderer.ParentBones;
            // A single forward pass works only if every parent index is below its child's index,
            // so each parent's entry is already written.
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                Matrix parentMatrix = (parentBones[i] == -1) ? renderer.World : boneToUpdate[parentBones[i]];
                boneToUpdate[i] = Matrix.Multiply(Matrix.Multiply(bones[i], bindPose[i]), parentMatrix);
            }
        }

        /// <summary>
        /// Find all influenced bones for a particular avatar bone
        /// </summary>
        /// <param name="avatarBone">avatar bone to find influenced bones for</param>
        /// <param name="parentBones">a list of parent bones for all bones</param>
        /// <returns>a list of bones indices influenced by the selected bone</returns>
        private List<int> FindInfluencedBones(AvatarBone avatarBone, ReadOnlyCollection<int> parentBones)
        {
            // Starts from the chosen bone, then adds every later bone whose parent is already
            // listed. If bone 5 parents 7 and 7 parents 9, the list becomes 5, 7, 9.
            List<int> influencedBones = new List<int>();
            influencedBones.Add((int)avatarBone);
            // Scanning only upward from the chosen bone relies on children having higher indices
            // than their parents.
            for (int i = influencedBones[0] + 1; i < parentBones.Count; ++i)
            {
                if (influencedBones.Contains(parentBones[i]))
                    influencedBones.Add(i);
            }
            return influencedBones;
        }
    }
}

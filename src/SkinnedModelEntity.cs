/*
 * Draws a skinned, animated model that spins on its own. LoadContent loads the model, requires the
 * SkinningData tag and loops the first clip found. Each Draw advances the animation by the frame
 * time scaled by animSpeed, turns the model, rebuilds worldMatrix and renders every mesh with the
 * camera's matrices. recalculateBoundingBox lets subclasses turn two model-space corners into a
 * world-space box using the latest worldMatrix.
 */
#region Using Statements
using System;
using LGSE;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
#endregion

namespace AvatarOnslaught
{
    class SkinnedModelEntity : Entity
    {
        #region Declerations
        /// <summary>
        /// Supplies the skin transforms that Draw uploads as the Bones parameter.
        /// </summary>
        protected AnimationPlayer animation;
        protected Matrix[] modelTransforms;
        /// <summary>
        /// Multiplies elapsed time before the animation advances: 1 is normal speed and 2 is double
        /// speed.
        /// </summary>
        protected float animSpeed;
        protected Model model;
        protected Color color;
        /// <summary>
        /// Rebuilt in every Draw, so recalculateBoundingBox uses the transform from the last frame
        /// drawn.
        /// </summary>
        protected Matrix worldMatrix = Matrix.Identity;
        String filename;

        public BoundingBox boundingBox = new BoundingBox();
        #endregion

        #region Initialise and Load
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filename">File name of the model</param>
        public SkinnedModelEntity(String filename)
        {
            this.filename = filename;
        }
        public override void LoadContent(Microsoft.Xna.Framework.Game game)
        {
            model = game.Content.Load<Model>(filename);
            
            
            SkinningData skinningData = model.Tag as SkinningData;

            // Only models whose Tag carries SkinningData can be animated; any other model stops
            // loading with an exception.
            if (skinningData == null)
            {
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");
            }

            animation = new AnimationPlayer(skinningData);


            string firstClip = "";
            // Takes whichever clip the dictionary enumerates first and stops.
            foreach (var entry in skinningData.AnimationClips)
            {
                firstClip = entry.Key;
                break;
            }


            AnimationClip clip = skinningData.AnimationClips[firstClip];
            // The clip starts looping at normal speed.
            animation.StartClip(clip, true);
            animSpeed = 1;

            base.LoadContent(game);
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
        #endregion

        #region Draw
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // For example, a 1/60 s frame is about 166,667 ticks; at animSpeed 0.5 the animation
            // advances about 83,333 ticks.
            TimeSpan animationTime = new TimeSpan((long)(animSpeed * gameTime.ElapsedGameTime.Ticks));



            // The spin happens in Draw, at 35 degrees per second about X and 50 about Y, so it
            // only advances on frames that are drawn.
            Rotation.X += 35 * (float)gameTime.ElapsedGameTime.TotalSeconds;
            Rotation.Y += 50 * (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Rotation is applied first, then scale, then translation, so the model spins and
            // scales about its own origin before being placed at Position.
            worldMatrix = Matrix.CreateFromYawPitchRoll(
                MathHelper.ToRadians(Rotation.Y),
                MathHelper.ToRadians(Rotation.X),
                MathHelper.ToRadians(Rotation.Z)) *
                Matrix.CreateScale(Scale) *
                Matrix.CreateTranslation(Position);

            // Advances the clip by the scaled time and uses worldMatrix as the root transform for
            // the skin.
            animation.Update(animationTime, true, worldMatrix);


            // Renders with the shared camera from Main.
            Draw(gameTime, Main.Camera);
        }

        public void Draw(GameTime gameTime, Camera camera)
        {
            Matrix[] bones = animation.GetSkinTransforms();

            foreach (ModelMesh mesh in model.Meshes)
            {


                // Look up mesh information
                foreach (Effect effect in mesh.Effects)
                {
                    // Set effect information
                    effect.Parameters["AmbientColor"].SetValue(new Vector3(color.R, color.G, color.B));
                    // Every effect on the model must expose AmbientColor, Bones, View and
                    // Projection parameters. AmbientColor receives the raw byte channels, from 0
                    // to 255.
                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);

                }

                // Draw the mesh, using the effects set above
                mesh.Draw();
            }
        }
        #endregion

        #region Functions and Subroutines
        /// <summary>
        /// Transforms both corners into world space, then takes the minimum and maximum of each
        /// component. For example, (2,0,5) and (1,3,4) give min (1,0,4) and max (2,3,5).
        /// </summary>
        protected BoundingBox recalculateBoundingBox(Vector3 point1, Vector3 point2)
        {
            Vector3 min = Vector3.Transform(point1, worldMatrix);
            Vector3 max = Vector3.Transform(point2, worldMatrix);

            // Saves the transformed first corner before min is overwritten, so max can still be
            // compared with its original values.
            Vector3 vMin = min;
            if (max.X < min.X)
            {
                min.X = max.X;
            }

            if (max.Y < min.Y)
            {
                min.Y = max.Y;
            }

            if (max.Z < min.Z)
            {
                min.Z = max.Z;
            }


            if (max.X < vMin.X)
            {
                max.X = vMin.X;
            }

            if (max.Y < vMin.Y)
            {
                max.Y = vMin.Y;
            }

            if (max.Z < vMin.Z)
            {
                max.Z = vMin.Z;
            }

            return new BoundingBox(min, max);
        }
        #endregion
    }
}

/*
 * Draws an avatar entity. LoadContent builds a renderer for a random avatar with a looping
 * standing animation. Update advances that animation and rebuilds WorldMatrix from the inherited
 * Scale, Rotation and Position, and Draw passes that matrix and the shared camera matrices to the
 * renderer. Update and Draw do nothing until the renderer reports it has loaded, and Draw shows
 * the state left by the last Update. Setting AvatarDescription swaps in a new renderer, and
 * LoadAvatar reads a description from a text file of byte values.
 */
using System;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarOnslaught
{
    class AvatarBase : AvatarOnslaught.Entity
    {
        protected AvatarDescription avatarDescription;
        protected AvatarRenderer avatarRenderer;
        public AvatarDescription AvatarDescription
        {
            get
            {
                return avatarDescription;
            }
            // Disposes the previous renderer before replacing it, so one renderer is held per
            // avatar; the new one starts unloaded, and Update and Draw skip it until it finishes
            // loading.
            set
            {
                avatarDescription = value;

                if (avatarRenderer != null)
                    avatarRenderer.Dispose();
                avatarRenderer = new AvatarRenderer(value);
            }
        }

        public Matrix WorldMatrix;
        public float AmbientColour;

        public AvatarBase()
        {
            isVisible = true;
            AmbientColour = 0.5F;
            // Draws the avatar at half size; Entity's default scale is 1.
            Scale = 0.5F;
        }

        public override void LoadContent(Game game)
        {
            avatarAnimation = new AvatarAnimation(AvatarAnimationPreset.Stand7);
            avatarRenderer = new AvatarRenderer(AvatarDescription.CreateRandom(), true);

            base.LoadContent(game);
        }

        protected AvatarAnimation avatarAnimation;

        public override void Update(GameTime gameTime)
        {
            if (avatarRenderer.IsLoaded)
            {
                // The second argument makes the animation loop once it reaches its end.
                avatarAnimation.Update(gameTime.ElapsedGameTime, true);

                // Scale first, then rotation about the model's own origin, then translation, so
                // the avatar turns in place before being moved; Rotation holds degrees, with Y as
                // yaw, X as pitch and Z as roll.
                WorldMatrix = Matrix.CreateScale(Scale) *
                                Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) *
                                Matrix.CreateTranslation(Position);
            }

            base.Update(gameTime);
        }

        protected AvatarExpression customExpression = new AvatarExpression();

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (isVisible)
            {
                if (avatarRenderer.IsLoaded)
                {
                    avatarRenderer.World = WorldMatrix;
                    avatarRenderer.Projection = Main.Camera.ProjectionMatrix;
                    avatarRenderer.View = Main.Camera.ViewMatrix;
                    avatarRenderer.AmbientLightColor = new Vector3(AmbientColour);
                    avatarRenderer.Draw(avatarAnimation.BoneTransforms, customExpression);
                }
            }
        }

        /// <summary>
        /// Load an avatar from an xml file.
        /// </summary>
        /// <param name="filename">Filename to load from.</param>
        protected AvatarDescription LoadAvatar(string filename)
        {
            string line;
            AvatarDescription avatarDescription = AvatarDescription.CreateRandom();
            byte[] avatarBytes = new byte[1021];

            if (File.Exists(filename))
            {
                StreamReader sr = null;
                try
                {
                    int i = 0;
                    sr = new StreamReader(filename);
                    while ((line = sr.ReadLine()) != null)
                    {
                        avatarBytes[i] = Convert.ToByte(line);
                        i++;
                    }

                    avatarDescription = new AvatarDescription(avatarBytes);
                    return avatarDescription;
                }
                finally
                {
                    if (sr != null)
                        sr.Close();
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("File does not exist to LoadAvatar: " + filename);
            }

            return avatarDescription;
        }
    }
}

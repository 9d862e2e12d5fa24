/*
 * Shows one avatar, built from a stored description or at random, with a preset animation. The
 * avatar is placed in the scene through the public Rotation, Scale and Position fields. Update
 * rebuilds the world matrix from those fields and takes view and projection from the shared
 * Main.Camera, then advances the animation. Draw renders the current bone poses and facial
 * expression, so Update should run first each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using SkinnedModel;

namespace AvatarOnslaught
{
	class CreditsAvatar
	{
		AvatarDescription avatarDesc;
		AvatarRenderer avatarRenderer;
		AvatarAnimation avatarAnimation;

		public Vector3 Rotation;
		public float Scale = 9.2f;
		public Vector3 Position;

		public CreditsAvatar(byte[] avatarDescription, AvatarAnimationPreset preset)
		{
			// A null description gives a random avatar instead of failing.
			if (avatarDescription != null)
			{
				this.avatarDesc = new AvatarDescription(avatarDescription);
			}
			else
			{
				this.avatarDesc = AvatarDescription.CreateRandom();
			}
			this.avatarRenderer = new AvatarRenderer(this.avatarDesc, true);
			this.avatarAnimation = new AvatarAnimation(preset);
		}

		public void Update(GameTime gameTime)
		{
			// Rotation is given in degrees per axis; scaling and rotating come before translation,
			// so the avatar turns about its own origin before moving to Position.
			Matrix world = Matrix.CreateScale(Scale) *
						   Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y),
														MathHelper.ToRadians(Rotation.X),
														MathHelper.ToRadians(Rotation.Z)) *
						   Matrix.CreateTranslation(Position);

			this.avatarRenderer.World = world;
			this.avatarRenderer.Projection = Main.Camera.ProjectionMatrix;
			this.avatarRenderer.View = Main.Camera.ViewMatrix;

			// The animation clock stays still until the renderer has finished loading.
			if (this.avatarRenderer.IsLoaded)
            {
                this.avatarAnimation.Update(gameTime.ElapsedGameTime, true);
            }
		}

		public void Draw(GameTime gameTime)
		{
			avatarRenderer.Draw(avatarAnimation.BoneTransforms,
								avatarAnimation.Expression);
		}
	}
}

/*
 * Renders one avatar for the menu, placed and scaled in the constructor and playing the Stand3
 * animation. Update rebuilds its world matrix and copies the shared camera's matrices into the
 * renderer, and Draw poses it with the animation's current bones. Both do nothing until the
 * renderer reports it is loaded.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.ObjectModel;

namespace AvatarOnslaught
{
    class MenuAvatar : AvatarBase
    {
        int bone = 0;
        public MenuAvatar()
        {
            this.isVisible = true;
            this.Scale = 9.2f;
            // Rotation is in degrees; Update converts each axis with ToRadians.
            this.Rotation.Y = 150;
            this.Position.X = 3.9650462f;
            this.Position.Z = -5.250219f;
            this.Position.Y = 1.1f;
        }

        public override void LoadContent(Microsoft.Xna.Framework.Game game)
        {
            avatarAnimation = new AvatarAnimation(AvatarAnimationPreset.Stand3);

            base.LoadContent(game);
        }

        public override void Update(GameTime gameTime)
        {
            // Scale is applied first, then yaw-pitch-roll, then translation, so the avatar is
            // sized and turned about its own origin before being moved to Position.
            if (avatarRenderer.IsLoaded)
            {
                //Create world matrix
                WorldMatrix = Matrix.CreateScale(this.Scale) *
                        Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z))
                        * Matrix.CreateTranslation(Position);

                //Update the avatar renderer's properties
                avatarRenderer.World = WorldMatrix;
                avatarRenderer.Projection = Main.Camera.ProjectionMatrix;
                avatarRenderer.View = Main.Camera.ViewMatrix;

                //Update the avatar animations if the model is loaded
                if (avatarRenderer.IsLoaded == true)
                    avatarAnimation.Update(gameTime.ElapsedGameTime, true);
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (avatarRenderer.IsLoaded)
            {
                avatarRenderer.Draw(avatarAnimation.BoneTransforms, avatarAnimation.Expression);
            }
        }

        /// <summary>
        /// Converts animation bone transforms into world space. Each bone's local transform is
        /// combined with its bind pose, then with its parent's already computed world transform, or
        /// with the renderer's World for a root bone (parent -1). This works only if every parent
        /// index is lower than its child's, and boneToUpdate must already hold BoneCount entries
        /// because it is written by index.
        /// </summary>
        private static void BonesToWorldSpace(AvatarRenderer renderer, ReadOnlyCollection<Matrix> bones, List<Matrix> boneToUpdate)
        {
            IList<Matrix> bindPoseBones = renderer.BindPose;
            IList<int> parentBone = renderer.ParentBones;

            for (int i = 0; i < AvatarRenderer.BoneCount; ++i)
            {
                Matrix parent = (parentBone[i] != -1) ? boneToUpdate[parentBone[i]] : renderer.World;

                boneToUpdate[i] = Matrix.Multiply(Matrix.Multiply(bones[i], bindPoseBones[i]), parent);
            }
        }
    }
}

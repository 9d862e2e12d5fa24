using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarOnslaught
{
    /// <summary>
    /// Entity drawn as a static model through its BasicEffects. Rotation is kept in degrees (Y yaw,
    /// X pitch, Z roll); Update rebuilds the world matrix, and Draw draws whether or not the
    /// entity is visible.
    /// </summary>
    class ModelEntity : Entity
    {
        protected Model model;
        protected Matrix[] modelTransforms;
        protected Matrix worldMatrix = Matrix.Identity;
        protected Vector3 color = Vector3.One;
        String filename;

        public ModelEntity(String filename)
        {
            this.filename = filename;
        }

        public override void LoadContent(Game game)
        {
            model = game.Content.Load<Model>(filename);

            modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            base.LoadContent(game);
        }

        public override void Update(GameTime gameTime)
        {
            worldMatrix = Matrix.CreateScale(Scale) *
                Matrix.CreateFromYawPitchRoll(
                MathHelper.ToRadians(Rotation.Y),
                MathHelper.ToRadians(Rotation.X),
                MathHelper.ToRadians(Rotation.Z)) *
                Matrix.CreateTranslation(Position);

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = modelTransforms[mesh.ParentBone.Index] * worldMatrix;
                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;
                    effect.DiffuseColor = color;
                }

                mesh.Draw();
            }
        }
    }
}

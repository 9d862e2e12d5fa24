/*
 * Draws a shield model whose texture switches to a splash image while beingHit is set. It uses its
 * own BasicEffect setup with the view and projection from Main.Camera. LoadContent must run before
 * Draw so that both textures are loaded.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace AvatarOnslaught
{
    class RiotShield : ModelEntity
    {
        Texture2D splash;
        Texture2D normal;
        public bool beingHit = false;

        public RiotShield()
            : base("Weapons/ShieldMesh")
        {
            Scale = 0.4f;
        }

        public override void LoadContent(Game game)
        {
            splash = game.Content.Load<Texture2D>("Weapons/ShieldSplash");
            normal = game.Content.Load<Texture2D>("Weapons/Shield");
            base.LoadContent(game);

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }


        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Replaces the base drawing; the shield's placement comes from worldMatrix.
            DrawModel(model, modelTransforms, Scale, Rotation, Position);
           
        }

        private void DrawModel(Model model, Matrix[] transforms, float scale, Vector3 rotation, Vector3 position)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                // The loop assumes every mesh effect is a BasicEffect; any other effect type
                // throws.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // beingHit is read again on every draw, so setting or clearing it switches the
                    // texture on the next frame.
                    if (beingHit)
                    {
                        effect.Texture = splash;
                    }
                    else
                    {
                        effect.Texture = normal;
                    }
                    effect.PreferPerPixelLighting = false;
                    // Tints the whole shield with the entity's color.
                    effect.DiffuseColor = color;
                    effect.VertexColorEnabled = false;
                    
                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;

                    // The bone transform is applied before worldMatrix so each mesh keeps its place
                    // within the model.
                    effect.World = transforms[mesh.ParentBone.Index] * worldMatrix;
                }

                mesh.Draw();
            }
        }
    }
}

/*
 * Draws a red line on the floor whose opacity rises as the nearest living enemy's distance falls,
 * redrawing the model with that alpha each frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;


namespace AvatarOnslaught
{
    class Line : ModelEntity
    {
        public float alpha = 0;

        public Line()
            : base ("Level/AvatarLine")
        {
            this.Position.Y = 0.01f;
            this.Position.Z = -2.5f;
        }

        public void Update(GameTime gameTime, WaveManager waveManager)
        {
            // Starting at 100 means that with no living enemies the line rests at its base
            // opacity. Depth is negated, so enemies further along negative Z give larger
            // distances.
            float distance = 100;

            foreach(Enemy enemy in waveManager.enemies)
            {
                if (enemy.isAlive && -enemy.Position.Z < distance)
                    distance = -enemy.Position.Z;
            }

            if (distance < 15)
            {
                // SmoothStep clamps its amount to 0–1. A distance of 10 or more gives 0.15,
                // matching the else branch; 3.5 gives 0.575; -3 or less gives full opacity 1.
                alpha = MathHelper.SmoothStep(1.0f, 0.15f, (distance + 3) / 13);
            }
            else
            {
                alpha = 0.15f;
            }

            this.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect eff in mesh.Effects)
                {
                    eff.PreferPerPixelLighting = true;

                    eff.DiffuseColor = new Vector3(1, 0, 0);
                    
                    eff.Alpha = alpha;

                    eff.VertexColorEnabled = false;
                    eff.View = Main.Camera.ViewMatrix;
                    eff.Projection = Main.Camera.ProjectionMatrix;
                    // Each mesh is placed by its bone's transform within the model, then by the
                    // entity's world matrix.
                    eff.World = modelTransforms[mesh.ParentBone.Index] * worldMatrix;
                }
                mesh.Draw();
            }
        }
    }
}

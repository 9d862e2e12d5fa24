/*
 * Shows a sandbag pile that shrinks as it is hit. Ten models are loaded, and numBags picks the one
 * that Update positions and Draw renders, from the tenth when full down to the first after enough
 * hits. Update also rebuilds a translation-only world matrix and an axis-aligned HitBox from fixed
 * local corners. numBags must stay between 1 and 10 for the array index to be valid.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarOnslaught
{
    class Sandbags
    {

         ModelEntity[] bags = new ModelEntity[10];
         public int numBags = 10;

        public Vector3 Position;
        Matrix WorldMatrix;
        public BoundingBox HitBox = new BoundingBox();

        public void LoadContent(Game game)
        {
             for (int i = 0; i < bags.Length; i++)
            {
                bags[i] = new ModelEntity("Sandbags/" + (i + 1).ToString());
                bags[i].LoadContent(game);
            }
        }

        public void Reset()
        {
            numBags = 10;
        }

        /// <summary>
        /// Clamps at 1 so bags[numBags - 1] stays in range; after nine hits, further calls change
        /// nothing.
        /// </summary>
        public void Hit()
        {
            numBags--;
            if (numBags < 1)
                numBags = 1;
        }

        public void Update(GameTime gameTime)
        {
            bags[numBags-1].Position = Position;
            bags[numBags-1].Update(gameTime);

            // Must come before the hit box, which is transformed by this matrix.
            WorldMatrix = Matrix.CreateScale(1) * Matrix.CreateTranslation(Position);

            HitBox = recalculateBoundingBox(new Vector3(-0.7323752F, 0.0F, 0.50657773F), new Vector3(0.73732275F, 0.9870306F, -0.4911008F));
           
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            bags[numBags - 1].Draw(gameTime, spriteBatch);
        }

        protected BoundingBox recalculateBoundingBox(Vector3 point1, Vector3 point2)
        {
            Vector3 min = Vector3.Transform(point1, WorldMatrix);
            Vector3 max = Vector3.Transform(point2, WorldMatrix);
            // originalMin keeps the first transformed point so max can take its values after min
            // has been overwritten. The Z corners arrive reversed: at Position Z = 0, 0.507 and
            // -0.491 become min -0.491 and max 0.507.
            Vector3 originalMin = min;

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

            if (max.X < originalMin.X)
            {
                max.X = originalMin.X;
            }

            if (max.Y < originalMin.Y)
            {
                max.Y = originalMin.Y;
            }

            if (max.Z < originalMin.Z)
            {
                max.Z = originalMin.Z;
            }

            return new BoundingBox(min, max);
        }
    }
}

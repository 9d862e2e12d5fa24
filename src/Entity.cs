/*
 * Base for game objects: holds position, rotation (read as degrees by subclasses), scale and
 * visibility, and offers overridable LoadContent, Update and Draw hooks, with Update first running
 * the UpdateInput hook.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;

namespace AvatarOnslaught
{
    public class Entity
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public float Scale = 1.0F;
        public bool isVisible;

        public virtual void LoadContent(Game game)
        {
        }

        protected virtual void UpdateInput(GameTime gameTime)
        {
        }

        public virtual void Update(GameTime gameTime)
        {
            UpdateInput(gameTime);
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
        }
    }
}

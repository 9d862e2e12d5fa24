/*
 * Builds a model entity that loads a bullet model at five times its size and carries its own
 * shadow plane. LoadContent loads the shadow before the base model, and Update moves the shadow
 * under the entity only while isShooting is set, then runs the base update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using LGSE.Particles;

namespace AvatarOnslaught
{
	class Cannon : ModelEntity
	{
            public float Speed = 1.5f;
            bool directionUp = true;
            public bool isShooting = false;
	    public BoundingSphere HitBox = new BoundingSphere();
            /// <summary>
            /// Separate entity for the flat shadow; it gets its own LoadContent and Update calls
            /// from this class.
            /// </summary>
            ModelEntity shadowModel = new ModelEntity("Effects/ShadowPlane");
            
            public Cannon() : base( "Weapons/FuddGunBulletModel")
	    {
                this.Scale = 5f;
	    }
            public override void LoadContent(Game game)
	    {
                shadowModel.LoadContent(game);
                base.LoadContent(game);
	    }
            public override void Update(GameTime gameTime)
            {
                
                if (isShooting)
                {
                    shadowModel.Scale=2f;
                    shadowModel.Position = this.Position;
                    // Copies the entity's X and Z but pins Y at 0.01, a little above zero, so the
                    // shadow stays flat on the ground whatever the entity's height.
                    shadowModel.Position.Y = 0.01f;
                    shadowModel.Update(gameTime);
                }
                
                base.Update(gameTime);
            }
	}
}

/*
 * Animates a grenade model rolling forward and bouncing. Reset shows it at X -50 with an upward
 * push. Update slows its forward speed from 4 to 0 over 3.5 s while it bounces and spins, then
 * lays it flat and sets isFinished. It stays hidden after LoadContent until Reset is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;


namespace AvatarOnslaught
{
    class SmokeGranade : ModelEntity
    {
        private float GRAVITY = -0.098f;
        private const float FRICTION = 0.010035f;
        private float velocity = 0;

        public bool isFinished = false;

        float rollTime = 0;

        public SmokeGranade()
            : base("Weapons/Granade")
        {
            this.Scale = 0.1f;
        }

        public override void LoadContent(Game game)
        {
            base.LoadContent(game);

            this.isVisible = false;
        }
        public void Reset()
        {
            this.isFinished = false;
            this.isVisible = true;
            this.rollTime = 0;

            this.Position.X = -50;

            velocity = 2;
        }

        public override void Update(GameTime gameTime)
        {
            if (isVisible == false)
                return;

            this.rollTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (rollTime > 3.5f)
            {
                rollTime = 3.5f;
            }

            float speed = MathHelper.Lerp(4, 0, rollTime / 3.5f);

            if (speed == 0)
            {
                this.isFinished = true;
            }
            
            if (speed > 0)
            {
                Position.Z += (float)gameTime.ElapsedGameTime.TotalSeconds * speed;

                // Together these add a net -0.087965 to velocity every frame, regardless of frame
                // time.
                velocity += GRAVITY;
                velocity += FRICTION;

                // Below -1.2 the vertical velocity reverses and keeps 76% of its size, so each
                // bounce is lower than the last.
                if (Position.Y < -1.2f)
                {
                    velocity *= -0.76f;
                }

                Position.Y += velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Spin slows along with speed; for example, at rollTime 1.75 the grenade moves 2
                // units per second and turns 150 per second.
                Rotation.X += (float)gameTime.ElapsedGameTime.TotalSeconds * MathHelper.Lerp(300, 0, rollTime / 3.5f);
            }
            else
            {
                Rotation.X = 90;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (this.isVisible)
                base.Draw(gameTime, spriteBatch);
        }
    }
}

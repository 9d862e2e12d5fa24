/*
 * Models a balloon projectile that is either held in a hand or fired along the Z axis. While held,
 * Update and Draw only rebuild its world matrix from Position, and Draw adds offsetMatrix and
 * advances its animation. Shoot places the bullet, picks its colour and builds the state that
 * Update then moves each frame until it passes Z -22. A shadow plane follows the flying bullet on
 * the ground. LoadContent must run before Draw, since it also loads the shadow model.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LGSE.Helpers;

namespace AvatarOnslaught
{
    class Bullet : SkinnedModelEntity
    {
        /// <summary>
        /// Multiplies the base travel rate of 5 units per second in Update, in both directions.
        /// </summary>
        public float Speed = 1.5f;
        /// <summary>
        /// Multiplied onto the world matrix only in Draw while isInHand, so the held balloon
        /// follows whatever frame the caller supplies.
        /// </summary>
        public Matrix offsetMatrix;
        private bool directionUp = true;
        public bool isShooting = false; //active?
        public bool isInHand = false;
        public BoundingSphere HitBox = new BoundingSphere(); //hit area

        /// <summary>
        /// Drawn flat at Y 0.01 under the flying bullet; it is only repositioned while shooting.
        /// </summary>
        ModelEntity shadowModel = new ModelEntity("Effects/ShadowPlane");
        public Color Color { get { return color; } set { color = value; } }
        /// <summary>
        /// Chooses where Shoot gets the colour, and whether Update and Draw hold the bullet back
        /// after firing.
        /// </summary>
        public bool enemyBullet = true;
        /// <summary>
        /// Milliseconds counted since Shoot, used only for enemy bullets; Shoot resets it to zero.
        /// </summary>
        private float delayShoot = 0f;

        public Bullet() : base("Weapons/Balloon")
        {

        }

        public override void LoadContent(Game game)
        {
            shadowModel.LoadContent(game);
            base.LoadContent(game);
        }

        protected override void UpdateInput(GameTime gameTime)
        {
            base.UpdateInput(gameTime);
        }

        //sets active to false
        public void Reset() 
        {
            isShooting = false;
        }

        public void Shoot(Vector3 position, bool directionUp)
        {
            this.directionUp = directionUp;
            Position.X = position.X;
            Position.Z = position.Z;
            // Height is fixed at 0.5 whatever Y the caller passes; only X and Z come from
            // position.
            Position.Y = 0.5f;
            isShooting = true;
            delayShoot = 0;
            // Enemy bullets pick one of four colours at random. Player bullets take the
            // preselected Main.NextColor and then roll the colour for the next player shot.
            if (enemyBullet)
            {
                switch (GameHelper.Random.Next(4))
                {
                    case 0:
                        color = Color.Red;
                        break;
                    case 1:
                        color = Color.Blue;
                        break;
                    case 2:
                        color = Color.Yellow;
                        break;
                    case 3:
                        color = Color.Green;
                        break;
                }
            }
            else
            {
                color = Main.NextColor;

                switch (GameHelper.Random.Next(4))
                {
                    case 0:
                        Main.NextColor = Color.Red;
                        break;
                    case 1:
                        Main.NextColor = Color.Blue;
                        break;
                    case 2:
                        Main.NextColor = Color.Yellow;
                        break;
                    case 3:
                        Main.NextColor = Color.Green;
                        break;
                }
            }

            // Built here so the world matrix matches the new position before the first Update
            // moves the bullet.
            worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) *
            Matrix.CreateScale(Scale) *
            Matrix.CreateTranslation(Position);

            HitBox.Center = Position;
            HitBox.Radius = 0.09f;
            // The fixed corners are the balloon's local extents; they are passed again each time
            // the position changes.
            boundingBox = recalculateBoundingBox(new Vector3(-0.040623f, -0.04f, 0.04167985f), new Vector3(0.03891293f, 0.039269686f, -0.037044443f));
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            Vector3 PosDiff = Vector3.Zero;

            // A held bullet only follows Position; it never moves on its own or retires.
            if (isInHand)
            {
                worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) *
                    Matrix.CreateScale(Scale) *
                    Matrix.CreateTranslation(Position);
            }
            else
            {
                if (isShooting)
                {
                    if (enemyBullet == true)
                    {
                        // Until more than 0.3 accumulated milliseconds have passed, an enemy
                        // bullet neither moves nor draws; Draw checks the same bound.
                        delayShoot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (delayShoot <= 0.3f)
                        {
                            return;
                        }
                    }
                    // Upward shots speed up with LevelUps.BalloonSpeed. With BalloonSpeed 2, Speed
                    // 1.5 and a 1/60 s frame, Z changes by -(5 + 1) * 1.5 / 60 = -0.15. A downward
                    // shot moves 5 * 1.5 / 60 = 0.125.
                    if (directionUp == true)
                    {
                        PosDiff.Z = -(5 + (LevelUps.BalloonSpeed / 2f)) * Speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    else
                    {
                        PosDiff.Z = 5 * Speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }

                    Position += PosDiff;
                    boundingBox = recalculateBoundingBox(new Vector3(-0.040623f, -0.04f, 0.04167985f), new Vector3(0.03891293f, 0.039269686f, -0.037044443f));

                    //update shadowplane
                    shadowModel.Position = Position;
                    shadowModel.Position.Y = 0.01f;
                    shadowModel.Update(gameTime);

                    // Crossing Z -22 retires the bullet and also clears Main.Multiplier.
                    if (Position.Z <= -22)
                    {
                        isShooting = false;
                        Main.Multiplier = false;
                    }


                    // The hit sphere follows the bullet with radius 0.09, so collision checks use
                    // this frame's position.
                    HitBox.Center = Position;
                    HitBox.Radius = 0.09f;
                }
            }
        }


        

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (isInHand)
            {
                // Animation time is scaled by animSpeed; at 0.5, a 16 ms frame advances the
                // animation by 8 ms.
                TimeSpan elapsedTime = new TimeSpan((long)(animSpeed * gameTime.ElapsedGameTime.Ticks));

                worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) *
                    Matrix.CreateScale(Scale) *
                    Matrix.CreateTranslation(Position) * offsetMatrix;

                //update animation
                animation.Update(elapsedTime, true, worldMatrix);
                // The held balloon is rendered through the camera-taking Draw overload, not
                // through base.Draw.
                Draw(gameTime, Main.Camera);
            }
            else
            {
                if (isShooting)
                {
                    if (enemyBullet == true && delayShoot <= 0.3f)
                    {
                        return;
                    }
                    base.Draw(gameTime, spriteBatch);
                    // Alpha blending is enabled after the balloon is drawn, so that only the
                    // shadow plane is drawn with it.
                    GameHelper.EnableAlphaDrawing(Main.Graphics.GraphicsDevice);
                    shadowModel.Draw(gameTime, spriteBatch); 
                } 
            }
            
        }

        
    }
}

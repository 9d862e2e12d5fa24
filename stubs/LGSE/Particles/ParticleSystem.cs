// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// a particle system component. Particles move and age in Update; CustomDraw draws each live one's
// texture with a SpriteBatch at its projected screen position.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Helpers;

namespace LGSE.Particles
{
    public abstract class ParticleSystem : DrawableGameComponent
    {
        class Particle
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public float Age;
            public float Duration;
            public Color Color;
            public float StartSize;
            public float EndSize;
            public float Rotation;
            public float RotateSpeed;
        }

        readonly ContentManager content;
        readonly ParticleSettings settings = new ParticleSettings();
        readonly List<Particle> particles = new List<Particle>();
        readonly Random random = new Random();
        Texture2D texture;
        SpriteBatch spriteBatch;
        Matrix view = Matrix.Identity;
        Matrix projection = Matrix.Identity;

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        protected override void LoadContent()
        {
            InitializeSettings(settings);
            texture = content.Load<Texture2D>(settings.TextureName);
            spriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        // Adds a particle unless MaxParticles are alive; extra ones are dropped.
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (particles.Count >= settings.MaxParticles)
            {
                return;
            }
            Particle p = new Particle();
            p.Position = position;
            float horizontal = Between(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity);
            double angle = random.NextDouble() * Math.PI * 2;
            p.Velocity = velocity + new Vector3(horizontal * (float)Math.Cos(angle),
                Between(settings.MinVerticalVelocity, settings.MaxVerticalVelocity),
                horizontal * (float)Math.Sin(angle));
            p.Duration = (float)settings.Duration.TotalSeconds * (1 + settings.DurationRandomness * (float)(random.NextDouble() * 2 - 1));
            float t = (float)random.NextDouble();
            p.Color = new Color(Lerp(settings.MinColor.R, settings.MaxColor.R, t), Lerp(settings.MinColor.G, settings.MaxColor.G, t),
                Lerp(settings.MinColor.B, settings.MaxColor.B, t), Lerp(settings.MinColor.A, settings.MaxColor.A, t));
            p.StartSize = Between(settings.MinStartSize, settings.MaxStartSize);
            p.EndSize = Between(settings.MinEndSize, settings.MaxEndSize);
            p.RotateSpeed = Between(settings.MinRotateSpeed, settings.MaxRotateSpeed);
            particles.Add(p);
        }

        // Ages the particles, drops those past their duration and moves the rest under gravity.
        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.Age += dt;
                if (p.Age >= p.Duration)
                {
                    particles.RemoveAt(i);
                    continue;
                }
                p.Velocity += settings.Gravity * dt;
                p.Position += p.Velocity * dt;
                p.Rotation += p.RotateSpeed * dt;
            }
            base.Update(gameTime);
        }

        // Draws each live particle in front of the camera, growing from its start to its end size and fading out.
        public void CustomDraw(GameTime gameTime)
        {
            if (particles.Count == 0 || texture == null)
            {
                return;
            }
            Viewport viewport = GraphicsDevice.Viewport;
            Vector2 origin = new Vector2(texture.Width / 2, texture.Height / 2);
            SpriteBlendMode blend = settings.DestinationBlend == Blend.One ? SpriteBlendMode.Additive : SpriteBlendMode.AlphaBlend;
            spriteBatch.Begin(blend, SpriteSortMode.Deferred, SaveStateMode.None);
            foreach (Particle p in particles)
            {
                float distance = -Vector3.Transform(p.Position, view).Z;
                if (distance <= 0)
                {
                    continue;
                }
                Vector3 screen = Utils.Project(p.Position, viewport, projection, view, Matrix.Identity);
                float life = p.Age / p.Duration;
                float size = MathHelper.Lerp(p.StartSize, p.EndSize, life);
                float pixels = size * projection.M22 * viewport.Height * 0.5f / distance;
                Color color = new Color(p.Color.R, p.Color.G, p.Color.B, (byte)(p.Color.A * (1 - life)));
                spriteBatch.Draw(texture, new Vector2(screen.X, screen.Y), null, color, p.Rotation, origin,
                    pixels / texture.Height, SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }

        float Between(float min, float max)
        {
            return MathHelper.Lerp(min, max, (float)random.NextDouble());
        }

        static byte Lerp(byte a, byte b, float t)
        {
            return (byte)(a + (b - a) * t);
        }
    }
}

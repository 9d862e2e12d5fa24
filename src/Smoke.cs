/*
 * Sets up the smoke particle system using the Particles/Smoke texture: up to 15 soft, nearly
 * opaque particles that drift and rise. Only the settings are chosen here, and the base particle
 * system emits and draws them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LGSE.Particles;

namespace AvatarOnslaught
{
    public class Smoke : ParticleSystem
    {
        public Smoke(Game game, ContentManager content) : base(game, content)
        {

        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/Smoke";

            // At most 15 particles exist at once.
            settings.MaxParticles = 15;

            // Each particle lives about 9 seconds, varied by up to 10 percent.
            settings.Duration = TimeSpan.FromSeconds(9);

            settings.DurationRandomness = .10f;

            settings.MinRotateSpeed = 0;
            settings.MaxRotateSpeed = .5f;

            // Sideways drift is small, at most 0.07 per second.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = .07f;

            settings.MinVerticalVelocity = .04f;
            settings.MaxVerticalVelocity = .09f;

            // Set gravity upside down, so the particles will 'fall' upward.
            settings.Gravity = new Vector3(0, .15f, 0);

            settings.MinColor = new Color(255, 255, 255, 200);
            settings.MaxColor = new Color(255, 255, 255, 205);

            settings.MinStartSize = 1;
            settings.MaxStartSize = 1;

            // Particles grow tenfold, from size 1 to size 10.
            settings.MinEndSize = 10;
            settings.MaxEndSize = 10;

            // Use particle blend.SourceAlpha,blend.One.
            settings.SourceBlend = Blend.SourceAlpha;
            // Additive blending, so overlapping smoke grows brighter.
            settings.DestinationBlend = Blend.One;
        }
    }
}

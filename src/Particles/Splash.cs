/*
 * Configures a small particle effect of at most five light-blue water sprites that rise, fall
 * under gravity and grow over a lifetime of about 1.2 s. The LGSE base particle system does the
 * simulation and drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Particles;

namespace AvatarOnslaught.Particles
{
    public class Splash : LGSE.Particles.ParticleSystem
    {
        public Splash(Game game, ContentManager content)
            : base(game, content)
        {

        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/Water";

            settings.MaxParticles = 5;

            settings.Duration = TimeSpan.FromSeconds(1.2f);
            settings.DurationRandomness = .2f;
            
            settings.MinRotateSpeed = 0;
            settings.MaxRotateSpeed = .5f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = .05f;

            settings.MinVerticalVelocity = .04f;
            settings.MaxVerticalVelocity = .09f;

            settings.Gravity = new Vector3(0, -.65f, 0);

            // Only alpha differs between the two colours, from 200 to 255, so every particle has
            // the same light-blue hue.
            settings.MinColor = new Color(Color.LightBlue.R, Color.LightBlue.G, Color.LightBlue.B, 200);
            settings.MaxColor = new Color(Color.LightBlue.R, Color.LightBlue.G, Color.LightBlue.B, 255);

            settings.MinStartSize = .25f;
            settings.MaxStartSize = .5f;

            settings.MinEndSize = 1f;
            settings.MaxEndSize = 1.4f;

            // SourceAlpha with One adds each particle's alpha-weighted colour to what is behind
            // it, so overlapping particles brighten rather than hide each other.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}

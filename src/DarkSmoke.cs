/*
 * Configures a particle system of slow smoke puffs: up to 30 particles, each living about 8 s,
 * pushed along +Y by gravity while they grow from 0.5 to 10 and spin slowly, drawn with ordinary
 * alpha blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LGSE.Particles;

namespace AvatarOnslaught
{
	public class DarkSmoke : ParticleSystem
	{
		public DarkSmoke(Game game, ContentManager content) : base(game, content) { }

		protected override void InitializeSettings(ParticleSettings settings)
		{
			settings.TextureName = "Particles/Smoke2";

			settings.MaxParticles = 30;

			settings.Duration = TimeSpan.FromSeconds(8);
			settings.DurationRandomness = 0.1f;


			settings.MinRotateSpeed = 0.0f;
			settings.MaxRotateSpeed = 0.5f;

			settings.MinHorizontalVelocity = 0f;
			settings.MaxHorizontalVelocity = 0.07f;
			settings.MinVerticalVelocity = 0.04f;
			settings.MaxVerticalVelocity = 0.09f;
			settings.Gravity = new Vector3(0, 0.15f, 0);

			// The two colours differ only in alpha, so puffs vary only in opacity, from 170 to
			// 255.
			settings.MinColor = new Color(255, 255, 255, 170);
			settings.MaxColor = new Color(255f, 255f, 255f, 255);


			settings.MinStartSize = 0.5f;
			settings.MaxStartSize = 0.5f;

			settings.MinEndSize = 10f;
			settings.MaxEndSize = 10f;
			settings.SourceBlend = Blend.SourceAlpha;
			settings.DestinationBlend = Blend.InverseSourceAlpha;
		}
	}
}

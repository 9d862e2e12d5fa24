// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// the settings a particle system's InitializeSettings fills in.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Particles
{
    public class ParticleSettings
    {
        public string TextureName;
        public int MaxParticles = 100;
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public float DurationRandomness;
        public float MinRotateSpeed;
        public float MaxRotateSpeed;
        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;
        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;
        public Vector3 Gravity;
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;
        public float MinStartSize = 1;
        public float MaxStartSize = 1;
        public float MinEndSize = 1;
        public float MaxEndSize = 1;
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}

// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// the bloom post-process. Nothing is rendered here, so its Draw shows nothing.
using Microsoft.Xna.Framework;

namespace LGSE.Component
{
    public class BloomComponent : DrawableGameComponent
    {
        public BloomComponent(Game game)
            : base(game)
        {
        }

        public BloomSettings Settings { get; set; }

        public override void Draw(GameTime gameTime)
        {
        }
    }

    public class BloomSettings
    {
        public string Name;
        public float BloomThreshold;
        public float BlurAmount;
        public float BloomIntensity;
        public float BaseIntensity;
        public float BloomSaturation;
        public float BaseSaturation;

        public BloomSettings(string name, float bloomThreshold, float blurAmount, float bloomIntensity,
            float baseIntensity, float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }
    }
}

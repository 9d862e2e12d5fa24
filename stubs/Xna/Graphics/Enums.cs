// Stand-in for XNA 3.1's graphics enumerations (Microsoft.Xna.Framework.Graphics), the members used.
namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat
    {
        Color = 1,
    }

    /// <summary>
    /// This enum has no named members here, while XNA names None and the sample counts.
    /// </summary>
    public enum MultiSampleType
    {
    }

    public enum RenderTargetUsage
    {
        DiscardContents,
    }

    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive,
    }

    public enum SpriteSortMode
    {
        Deferred,
        Immediate,
    }

    public enum SaveStateMode
    {
        None,
    }

    public enum SpriteEffects
    {
        None = 0,
    }

    public enum Blend
    {
        One = 2,
        SourceAlpha = 5,
        InverseSourceAlpha = 6,
    }
}

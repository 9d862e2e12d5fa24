// Stand-in for XNA 3.1's textures (Microsoft.Xna.Framework.Graphics): GraphicsResource, Texture,
// Texture2D, RenderTarget2D, ResolveTexture2D. No pixels; a content texture keeps its asset Name.
namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource
    {
        public string Name { get; set; }
    }

    public abstract class Texture : GraphicsResource
    {
    }

    public class Texture2D : Texture
    {
        private readonly int width;
        private readonly int height;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height)
        {
        }

        public bool IsContentLost
        {
            get { return false; }
        }
    }

    public class RenderTarget2D : GraphicsResource
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality, RenderTargetUsage usage)
        {
            texture = new Texture2D(graphicsDevice, width, height);
        }

        public bool IsContentLost
        {
            get { return false; }
        }

        // The target's texture has no Name, so drawing it adds nothing to the frame line.
        public Texture2D GetTexture()
        {
            return texture;
        }
    }
}

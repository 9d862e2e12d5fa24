// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Graphics.GraphicsDevice: draws no pixels. It keeps
// the frame line (hook, not in XNA): what the frame's sprites drew, shown by Present().
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        // Items drawn in the current frame, in order of first appearance.
        private static readonly List<string> frameItems = new List<string>();
        private static readonly HashSet<string> frameSeen = new HashSet<string>();
        private static readonly object frameSync = new object();

        // Hook, not in XNA: the line of the last presented frame.
        public static string LastFrameLine = "";

        private readonly PresentationParameters presentationParameters = new PresentationParameters();
        private readonly RenderState renderState = new RenderState();
        private readonly TextureCollection textures = new TextureCollection();

        internal GraphicsDevice(int backBufferWidth, int backBufferHeight)
        {
            Viewport = new Viewport { X = 0, Y = 0, Width = backBufferWidth, Height = backBufferHeight, MinDepth = 0, MaxDepth = 1 };
        }

        public PresentationParameters PresentationParameters
        {
            get { return presentationParameters; }
        }

        public RenderState RenderState
        {
            get { return renderState; }
        }

        public TextureCollection Textures
        {
            get { return textures; }
        }

        public Viewport Viewport { get; private set; }

        internal static void Record(string item)
        {
            lock (frameSync)
            {
                if (frameSeen.Add(item))
                {
                    frameItems.Add(item);
                }
            }
        }

        /// <summary>
        /// This clears nothing here, while XNA fills the render target with the color.
        /// </summary>
        public void Clear(Color color)
        {
        }

        /// <summary>
        /// The target is ignored here, while XNA sends later drawing to it, or to the back buffer
        /// for null.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
        }

        /// <summary>
        /// This copies nothing here, while XNA copies the back buffer into the texture.
        /// </summary>
        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
        }

        // Ends the frame: stores its line and prints it when it differs from the previous frame's.
        public void Present()
        {
            string line;
            lock (frameSync)
            {
                line = string.Join(" ", frameItems);
                frameItems.Clear();
                frameSeen.Clear();
            }
            if (line != LastFrameLine)
            {
                Console.WriteLine(line);
            }
            LastFrameLine = line;
        }
    }

    public class PresentationParameters
    {
        /// <summary>
        /// These always hold their defaults here (format 0, which is not Color, and multisample
        /// type and quality 0), while XNA reports the device's settings.
        /// </summary>
        public SurfaceFormat BackBufferFormat { get; }
        public MultiSampleType MultiSampleType { get; }
        public int MultiSampleQuality { get; }
    }

    // The render states are kept but change nothing.
    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public bool AlphaTestEnable { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
    }

    public sealed class TextureCollection
    {
        private readonly Texture[] textures = new Texture[16];

        public Texture this[int index]
        {
            get { return textures[index]; }
            set { textures[index] = value; }
        }
    }

    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }
    }

    public sealed class GraphicsAdapter
    {
        private static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        public static GraphicsAdapter DefaultAdapter
        {
            get { return defaultAdapter; }
        }

        // The display reported here is a 1280x720 one.
        public DisplayMode CurrentDisplayMode
        {
            get { return new DisplayMode(1280, 720); }
        }
    }

    public class DisplayMode
    {
        internal DisplayMode(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }
}

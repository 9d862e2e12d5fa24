// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GraphicsDeviceManager: registers itself with the
// game's services and makes a GraphicsDevice stand-in of the preferred back-buffer size.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public interface IGraphicsDeviceManager
    {
        void CreateDevice();
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService, IGraphicsDeviceManager
    {
        private GraphicsDevice device;

        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.Services.AddService(typeof(IGraphicsDeviceManager), this);
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool PreferMultiSampling { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return device; }
        }

        void IGraphicsDeviceManager.CreateDevice()
        {
            // PreferMultiSampling is ignored here, while XNA weighs it when it creates the device.
            device = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}

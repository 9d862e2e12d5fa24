// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Game: the fixed-step loop without a window.
// Hooks not in XNA: RunOneFrame() (one Update and one Draw, no waiting) and ExitRequested.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        private readonly GameComponentCollection components = new GameComponentCollection();
        private readonly GameServiceContainer services = new GameServiceContainer();
        private readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        private readonly object initSync = new object();
        private bool inRun;
        private bool started;
        private TimeSpan totalGameTime;

        public Game()
        {
            Content = new ContentManager(services);
            IsFixedTimeStep = true;
            // The setter below is private, unlike XNA's public TargetElapsedTime, so this step is
            // the only one used.
            TargetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            components.ComponentAdding += ComponentAdding;
        }

        public GameComponentCollection Components
        {
            get { return components; }
        }

        public GameServiceContainer Services
        {
            get { return services; }
        }

        public ContentManager Content { get; private set; }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        /// <summary>
        /// This is stored but not read here, since Run always paces at TargetElapsedTime, while XNA
        /// with IsFixedTimeStep false steps by the real elapsed time.
        /// </summary>
        public bool IsFixedTimeStep { get; set; }
        public TimeSpan TargetElapsedTime { get; private set; }

        public bool ExitRequested { get; private set; }

        // As in XNA, a component added before start-up waits for Initialize, and one added after it
        // is initialised at once (here before it joins the list, so no frame sees it half made).
        private void ComponentAdding(IGameComponent component)
        {
            bool initNow;
            lock (initSync)
            {
                initNow = inRun;
                if (!initNow)
                {
                    notYetInitialized.Add(component);
                }
            }
            if (initNow)
            {
                component.Initialize();
            }
        }

        protected virtual void Initialize()
        {
            while (true)
            {
                IGameComponent component;
                lock (initSync)
                {
                    if (notYetInitialized.Count == 0)
                    {
                        break;
                    }
                    component = notYetInitialized[0];
                    notYetInitialized.RemoveAt(0);
                }
                component.Initialize();
            }
            if (GraphicsDevice != null)
            {
                LoadContent();
            }
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void BeginRun()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            // Components update in the order they were added, while XNA sorts them by UpdateOrder,
            // which these interfaces lack.
            foreach (IUpdateable component in components.Snapshot().OfType<IUpdateable>())
            {
                if (component.Enabled)
                {
                    component.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            // Components are likewise drawn in the order they were added rather than by XNA's
            // DrawOrder.
            foreach (IDrawable component in components.Snapshot().OfType<IDrawable>())
            {
                if (component.Visible)
                {
                    component.Draw(gameTime);
                }
            }
        }

        public void Exit()
        {
            ExitRequested = true;
        }

        // Start-up on the first call, then one Update and one Draw of TargetElapsedTime each.
        public void RunOneFrame()
        {
            if (!started)
            {
                started = true;
                IGraphicsDeviceManager manager = (IGraphicsDeviceManager)services.GetService(typeof(IGraphicsDeviceManager));
                if (manager != null)
                {
                    manager.CreateDevice();
                }
                Initialize();
                // Unlike XNA, components added during LoadContent are initialised now, not left out.
                IGameComponent[] pending;
                lock (initSync)
                {
                    inRun = true;
                    pending = notYetInitialized.ToArray();
                    notYetInitialized.Clear();
                }
                foreach (IGameComponent component in pending)
                {
                    component.Initialize();
                }
                BeginRun();
            }

            totalGameTime += TargetElapsedTime;
            GameTime gameTime = new GameTime(totalGameTime, TargetElapsedTime, totalGameTime, TargetElapsedTime);
            Update(gameTime);
            if (!ExitRequested)
            {
                Draw(gameTime);
                if (GraphicsDevice != null)
                {
                    GraphicsDevice.Present();
                }
            }
        }

        // Runs frames paced to real time (60 a second) until Exit().
        public void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan due = TimeSpan.Zero;
            while (!ExitRequested)
            {
                // Unlike XNA's fixed step, which runs extra Updates without drawing to catch up
                // when behind, each pass here runs one Update and one Draw, and time lost beyond
                // half a second is dropped.
                RunOneFrame();
                due += TargetElapsedTime;
                TimeSpan wait = due - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
                else if (wait < TimeSpan.FromSeconds(-0.5))
                {
                    // Far behind (a slow frame): carry on from now rather than hurry to catch up.
                    due = clock.Elapsed;
                }
            }
        }

        public void Dispose()
        {
            if (started)
            {
                UnloadContent();
            }
            Content.Unload();
        }
    }
}

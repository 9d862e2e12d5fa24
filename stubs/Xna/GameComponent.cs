// Stand-in for XNA 3.1's game component types (Microsoft.Xna.Framework): IGameComponent, IUpdateable,
// IDrawable, GameComponent and DrawableGameComponent.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    public interface IUpdateable
    {
        bool Enabled { get; }
        void Update(GameTime gameTime);
    }

    public interface IDrawable
    {
        bool Visible { get; }
        void Draw(GameTime gameTime);
    }

    public class GameComponent : IGameComponent, IUpdateable
    {
        private Game game;

        public GameComponent(Game game)
        {
            this.game = game;
            Enabled = true;
        }

        public Game Game
        {
            get { return game; }
        }

        /// <summary>
        /// Enabled is always true, because the setter is private here, while XNA's GameComponent
        /// lets Enabled be set to stop updates.
        /// </summary>
        public bool Enabled { get; private set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class DrawableGameComponent : GameComponent, IDrawable
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public bool Visible { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        // As in XNA: initialising loads the content once a graphics device exists.
        public override void Initialize()
        {
            base.Initialize();
            if (GraphicsDevice != null)
            {
                LoadContent();
            }
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void LoadContent()
        {
        }
    }
}

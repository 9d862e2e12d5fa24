/*
 * Draws a full-screen splat over the scene. Reset starts it; Update fades it in over 0.1 seconds,
 * then out over 3 seconds, and then turns itself off. Draw copies the back buffer into a texture
 * and redraws it through the MultiplyFade effect, with the overlay in texture slot 1 and an alpha
 * taken from the timer. LoadContent must run before the first enabled Draw.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;

namespace AvatarOnslaught
{
	class WaterSplat
	{
		private ResolveTexture2D resolveTarget;
		private Texture2D overlay;
		private Effect multiply;
		private float timer;
		/// <summary>
		/// True while fading in, false while fading out; timer counts seconds within the current
		/// phase.
		/// </summary>
		private bool direction = true;

		public bool isEnabled;

		public WaterSplat()
		{
			this.isEnabled = false;
		}

		public void Reset()
		{
			this.timer = 0;
			this.direction = true;
			this.isEnabled = true;
		}

		public void LoadContent(Game game)
		{
			this.overlay = game.Content.Load<Texture2D>("GUI/PoohSplat");
			this.multiply = game.Content.Load<Effect>("Effects/MultiplyFade");
		}

		public void Update(GameTime gameTime)
		{
			
			if (isEnabled)
			{
				timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

				if (direction)
				{
					// After 0.1 s the fade-in ends and the timer restarts for the fade-out.
					if (timer > 0.1f)
					{
						direction = false;
						timer = 0;
					}
				}
				else
				{
					if (timer > 3)
					{
						direction = true;
						timer = 0;
						this.isEnabled = false;
					}
				}
			}
		}

		public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			if (this.isEnabled)
			{
				// Rebuilt on first use and whenever the device drops its contents.
				if (resolveTarget == null || resolveTarget.IsContentLost)
				{
					resolveTarget = new ResolveTexture2D(
						  Main.Graphics.GraphicsDevice,
						  Main.ScreenSize.Width,
						  Main.ScreenSize.Height,
						  1,
						  SurfaceFormat.Color);
				}

				Main.Graphics.GraphicsDevice.ResolveBackBuffer(resolveTarget);

				Main.Graphics.GraphicsDevice.Textures[1] = overlay;

				spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate,
						   SaveStateMode.None);

				if (direction)
				{
					// Fade-in alpha, for example timer 0.05 gives timer / 0.1 = 0.5, so alpha 0.5.
					multiply.Parameters["alpha"].SetValue(MathHelper.SmoothStep(0, 1, timer / 0.1f));
				}
				else
				{
					// Fade-out alpha, for example timer 1.5 gives 1.5 / 3 = 0.5, so alpha 0.5.
					multiply.Parameters["alpha"].SetValue(MathHelper.SmoothStep(1, 0, timer / 3));
				}
				// Immediate sort mode draws the sprite at once, so this pass's shader applies to
				// it.
				multiply.Begin();
				multiply.CurrentTechnique.Passes[0].Begin();

				spriteBatch.Draw(resolveTarget,
						  new Rectangle(0, 0, Main.ScreenSize.Width, Main.ScreenSize.Height),
						  Color.White);

				spriteBatch.End();

				multiply.CurrentTechnique.Passes[0].End();
				multiply.End();
			}
		}
	}
}

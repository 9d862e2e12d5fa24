/*
 * Shows the banner between waves: its text slams from 7× scale onto the screen centre, shakes,
 * then shrinks, rises and fades. For waves after the first, a two-step bonus is announced through
 * Main.DisplayMessage and added to the caller's score. A caller loads content, calls a Reset
 * overload and sets isEnabled. It then calls Update and Draw each frame until Update clears
 * isEnabled at the end of the fly-up.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using LGSE.Helpers;

namespace AvatarOnslaught
{
	class EndOfWave
	{
		public bool isEnabled = false;
		SpriteFont waveFont;
		SpriteFont waveBonus;
		SoundEffect sfxSmash;
		public enum State { WaveBonus, FlyIn, Vibrate, FlyUp }
		public State state;
		/// <summary>
		/// Bonus progress: 0 before the wave bonus, 1 before the multiplied bonus, 2 after it is
		/// scored.
		/// </summary>
		int step = 0;

		Vector2 randomMovement = Vector2.Zero;
		FadeTimer scaleTimer = new FadeTimer();
		FadeTimer landTimer = new FadeTimer();
		float scale = 0f;
		byte alpha = 255;
		FadeTimer pointsTimer = new FadeTimer();
		int Multiplier;
		int WaveNum;
		int total = 0;
		/// <summary>
		/// While true, the banner reads "Defend the Line" in two colours and Update skips the bonus
		/// steps.
		/// </summary>
		public bool isFirstWave = true;
		/// <summary>
		/// Clears the banner without setting a phase or wave; sfxSmash must already be loaded when
		/// SFX are on, since it is played here.
		/// </summary>
		public void Reset()
		{
			isEnabled = false;
			scaleTimer.TransitionPosition = 0f;
			landTimer.TransitionPosition = 0f;
			alpha = 255;
			pointsTimer.TransitionPosition = 0f;
			step = 0;
			total = 0;
			randomMovement = Vector2.Zero;
			if (Settings.SFX)
				sfxSmash.Play();
		}

		/// <summary>
		/// Starts a banner at FlyIn for the given wave and multiplier but leaves isEnabled to the
		/// caller.
		/// </summary>
		public void Reset(int multiplier, int waveNumber)
		{
			Multiplier = multiplier;
			WaveNum = waveNumber;
			scaleTimer.TransitionPosition = 0f;
			landTimer.TransitionPosition = 0f;
			randomMovement = Vector2.Zero;
			state = State.FlyIn;
			if (Settings.SFX)
				sfxSmash.Play();
			alpha = 255;
			pointsTimer.TransitionPosition = 0f;
			step = 0;
			total = 0;
		}

		public void LoadContent(Game game)
		{
			waveFont = game.Content.Load<SpriteFont>("Fonts/ArmyLarge");
			sfxSmash = game.Content.Load<SoundEffect>("SFX/Menu/LogoSfx");
			waveBonus = game.Content.Load<SpriteFont>("Fonts/Army");
		}

		/// <summary>
		/// The score is passed by ref so the bonus lands in the caller's field. The phases take
		/// 0.55 + 0.8 + 0.55 = 1.9 s, longer than the two 0.7 s bonus steps, so both are scored
		/// before the banner disables itself.
		/// </summary>
		public void Update(GameTime gameTime, ref int score)
		{
			if (!isEnabled)
				return;
			if (!isFirstWave)
			{
				pointsTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(.7f), 1);
				// Each bonus step waits for a full 0.7 s of pointsTimer. The step field counts the
				// steps, and the bonus is added once, at step 1.
				if (step == 0 && pointsTimer.TransitionPosition == 1f)
				{
					Main.DisplayMessage.ShowMessage("Wave x End of Wave Bonus Points", Color.LightYellow);
					// Example: WaveNum 4 with multiplier 3 gives a total of 400 and adds 1200; the
					// text reads "4 x 100 = 400".
					total = WaveNum * 100;
					Main.DisplayMessage.ShowMessage(WaveNum + " x 100 = " + total, Color.Yellow);
					pointsTimer.TransitionPosition = 0f;
					step++;
				}
				if (step == 1 && pointsTimer.TransitionPosition == 1f)
				{
					Main.DisplayMessage.ShowMessage("Multiplier x Wave Bonus", Color.LightYellow);
					int bonus = Multiplier * total;
					Main.DisplayMessage.ShowMessage(Multiplier + " x " + total + " = " + bonus, Color.Yellow);
					score += bonus;
					pointsTimer.TransitionPosition = 0f;
					step++;
				}
			}
			if (step == 2 && pointsTimer.TransitionPosition == 1f)
			{
				step++;
			}
			float offset = 0f;
			switch (state)
			{
				case State.FlyIn:
					scaleTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.55f), 1);
					scale = MathHelper.Lerp(7f, 1f, scaleTimer.TransitionPosition);
					if (scaleTimer.TransitionPosition == 1f)
						state = State.Vibrate;
					break;
				case State.Vibrate:
					landTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.8f), 1);
					// Shake amplitude falls from 4 pixels to none over 0.8 s, with a new random
					// offset each frame.
					offset = MathHelper.Lerp(4f, 0f, landTimer.TransitionPosition);
					randomMovement = new Vector2(GameHelper.RandomNumberBetween(-offset, offset), GameHelper.RandomNumberBetween(-offset, offset));
					if (landTimer.TransitionPosition == 1f)
					{
						// scaleTimer is reused for the fly-up, so it restarts from 0 here.
						scaleTimer.TransitionPosition = 0f;
						state = State.FlyUp;
					}
					break;
				case State.FlyUp:
					scaleTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.55f), 1);
					// Halfway, at position 0.5, scale is 0.757, the text sits 144 pixels up and
					// alpha is 127 once the byte cast truncates 127.5.
					scale = MathHelper.Lerp(1f, 0.514f, scaleTimer.TransitionPosition);
					randomMovement = new Vector2(0, MathHelper.SmoothStep(0, -288f, scaleTimer.TransitionPosition));
					alpha = (byte)MathHelper.Lerp(255f, 0f, scaleTimer.TransitionPosition);
					if (scaleTimer.TransitionPosition == 1f)
						isEnabled = false;
					break;
			}
		}

		public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			if (!isEnabled)
				return;
			string text = "";
			if (isFirstWave)
				text = "Defend the Line";
			else text = "Wave " + WaveNum;
			if (isFirstWave)
			{
				Color one = new Color(0, 0, 0, alpha);
				Color two = new Color(127, 0, 0, alpha);
				// Using half the measured size as origin centres the text on (640, 360) at any
				// scale. The dark red copy, drawn second and 2 pixels down-right, leaves the black
				// one showing as an edge.
				spriteBatch.DrawString(waveFont, text, new Vector2(640f + randomMovement.X, 360f + randomMovement.Y), one, 0f, waveFont.MeasureString(text) / 2f, scale, SpriteEffects.None, 0);
				spriteBatch.DrawString(waveFont, text, new Vector2(640f + randomMovement.X, 360f + randomMovement.Y) + new Vector2(2, 2), two, 0f, waveFont.MeasureString(text) / 2f, scale, SpriteEffects.None, 0);
			}
			else
				spriteBatch.DrawString(waveFont, text, new Vector2(640f + randomMovement.X, 360f + randomMovement.Y), new Color(0, 0, 0, alpha), 0f, waveFont.MeasureString(text) / 2f, scale, SpriteEffects.None, 0);

		}
	}
}

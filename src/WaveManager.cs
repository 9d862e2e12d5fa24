/*
 * Runs the enemy waves of a match. Each wave grows fractional per-type unit counts and spawns
 * units into a pool of 16 enemies as slots free up. Those units fire from a pool of 5 bullets or
 * throw a smoke grenade, and hits on sandbags, the player and enemies are resolved here. When the
 * field empties, the level-up menu and then the EndOfWave banner run before NextWave starts the
 * next wave; once player.Lives drops below zero the EndOfGame screen takes over. LoadContent must
 * run before Reset or Update, since both walk the pools it fills.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using LGSE.Helpers;

namespace AvatarOnslaught
{
	class WaveManager
	{
		/// <summary>
		/// Custom accessor over the private delegate resetEvent; endofgame_Click invokes it
		/// directly, so a game-over click with no subscriber would throw.
		/// </summary>
		public event FiredEvent ResetEvent
		{
			add { resetEvent += value; }
			remove { resetEvent -= value; }
		}
		/// <summary>
		/// Number of waves started by NextWave; it is 0 after Reset, so the next Update starts wave
		/// 1 at once.
		/// </summary>
		public int ActiveWave = 0;
		/// <summary>
		/// Fractional unit counts, multiplied by Incrementer on each NextWave and truncated to
		/// whole units; NumShields feeds the cannon count.
		/// </summary>
		public float NumSoldiers = 2f;
		public float NumRunners = 0.7f;
		public float NumShields = 0.6f;
		public float NumGrenaders = 0.3f;
		public float Speed = 1f;
		/// <summary>
		/// The 16 slots cap how many enemies are on the field at once.
		/// </summary>
		public Enemy[] enemies = new Enemy[16];
		float Incrementer = 1.28f;
		/// <summary>
		/// Units of each type still to spawn in the current wave.
		/// </summary>
		int RemSoldiers = 0;
		int RemRunners = 0;
		int RemCannons = 0;
		int RemGrenaders = 0;
		/// <summary>
		/// TotalUnits is the wave's planned size and AddedUnits how many have spawned; Update keeps
		/// calling AddUnits while AddedUnits is below TotalUnits.
		/// </summary>
		int TotalUnits = 0;
		int AddedUnits = 0;
		Bullet[] enemyBullets = new Bullet[5];
		float timeBetweenSoldierShots = 0f;
		public Sandbags[] sandbags = new Sandbags[3];
		WaterSplat waterSplat = new WaterSplat();
		SpriteFont points;
		EndOfWave endofwave = new EndOfWave();
		EndOfGame endofgame = new EndOfGame();
		public LevelUpMenu levelUpMenu = new LevelUpMenu();
		int bonusLife = 0;
		SoundEffectInstance breachLine;
		SoundEffect extraLife;
		SoundEffectInstance[] sfxHit = new SoundEffectInstance[3];
		SoundEffectInstance[] sfxEnemyHit = new SoundEffectInstance[4];
		SoundEffectInstance sfxSandBag;
		public delegate void FiredEvent(object sender);
		FiredEvent resetEvent;
		//Smoke Granades
		bool isSmokeEnabled = false;
		/// <summary>
		/// With the fields around it, this tracks one grenade at a time. isSmokeEnabled and
		/// smokePos describe the cloud it leaves, smokeLength is the cloud's age in seconds, and
		/// delayTime and delayDarkSmoke pace its light and dark puffs.
		/// </summary>
		SmokeGranade smokeGranade;
		float delayTime = 0f;
		float delayDarkSmoke = 0f;
		Vector3 smokePos;
		float smokeLength = 0f;

		/// <summary>
		/// The counts and Incrementer set here, not the field initialisers, drive growth, so wave
		/// one gets (int)(2.2 × 1.3) = 2 soldiers.
		/// </summary>
		public void Reset()
		{
			Main.isGUIShown = true;
			NumSoldiers = 2.2f;
			NumRunners = 0.7f;
			NumShields = 0.6f;
			NumGrenaders = 0.3f;
			Speed = 1f;
			smokeGranade.Reset();
			isSmokeEnabled = false;
			smokeLength = 0f;
			smokePos = new Vector3(0, 100, 0);
			bonusLife = 0;
			ActiveWave = 0;
			endofgame.Reset();
			endofwave.Reset();
			endofwave.isFirstWave = true;
			levelUpMenu.ResetMenu();
			Incrementer = 1.3f;
			RemSoldiers = 0;
			RemRunners = 0;
			RemCannons = 0;
			RemGrenaders = 0;
			TotalUnits = 0;
			AddedUnits = 0;
			timeBetweenSoldierShots = 0f;
			foreach (Enemy e in enemies)
				e.Reset();
			foreach (Bullet b in enemyBullets)
				b.Reset();
			foreach (Sandbags s in sandbags)
				s.Reset();
		}

		/// <summary>
		/// Counts grow before truncation, so growth compounds: soldiers go 2.86, 3.72, 4.83 over
		/// the first three waves, spawning 2, 3 and 4.
		/// </summary>
		public void NextWave(Player player)
		{
			NumSoldiers *= Incrementer;
			NumRunners *= Incrementer;
			NumShields *= Incrementer;
			NumGrenaders *= Incrementer;
			RemSoldiers = (int)NumSoldiers;
			RemRunners = (int)NumRunners;
			RemCannons = (int)NumShields;
			RemGrenaders = (int)NumGrenaders;
			// ActiveWave is tested before it is incremented, so only soldiers come for the first
			// three waves; runners join from the fourth, cannons from the sixth and grenaders from
			// the ninth.
			if (ActiveWave < 3)
			{
				RemRunners = 0;
				RemCannons = 0;
				RemGrenaders = 0;
			}
			if (ActiveWave < 5)
			{
				RemCannons = 0;
				RemGrenaders = 0;
			}
			if (ActiveWave < 8)
			{
				RemGrenaders = 0;
			}
			TotalUnits = RemSoldiers + RemRunners + RemCannons + RemGrenaders;
			AddedUnits = 0;
			AddUnits();
			ActiveWave++;
			// bonusLife passes 3 on every fourth call, so a life is granted at waves 4, 8, 12 and
			// so on.
			bonusLife++;
			if (bonusLife > 3)
			{
				player.Lives++;
				bonusLife = 0;
				Main.LiveDisplayMessage.ShowMessage("+ Extra Life", Color.White);
				if (Settings.SFX)
					extraLife.Play();
			}
			// From wave 5 on, each non-guest local gamer reliably sends the wave number, preceded
			// by the waveNo state tag.
			if (ActiveWave > 4 && Main.Live.NetworkSession != null)
			{
				foreach (LocalNetworkGamer gamer in Main.Live.NetworkSession.LocalGamers)
				{
					if (gamer.IsGuest == false)
					{
						Main.Live.PacketWriter.Write((int)Live.NetworkState.waveNo);
						Main.Live.PacketWriter.Write(ActiveWave);
						gamer.SendData(Main.Live.PacketWriter, SendDataOptions.Reliable);
					}
				}
			}
		}

		/// <summary>
		/// Fills each hidden slot with a unit whose type is rolled from six values: cannon,
		/// grenader and runner get one each, soldier three. When the rolled type has none left, it
		/// falls back to soldier, then cannon, grenader and runner.
		/// </summary>
		public void AddUnits()
		{
			for (int x = 0; x < enemies.Length; x++)
			{
				// Each spawn moves one unit from a Rem counter to AddedUnits, so once AddedUnits
				// equals TotalUnits all counters are zero and remaining slots stay empty.
				if (AddedUnits > TotalUnits)
					return;
				if (!enemies[x].isVisible)
				{
					int random = GameHelper.Random.Next(6);
					if (random == 0 && RemCannons > 0)
					{
						AddedUnits++;
						enemies[x].EnemyType = EnemyType.cannon;
						enemies[x].Reset(enemies);
						RemCannons--;
					}
					else if (random == 1 && RemGrenaders > 0)
					{
						AddedUnits++;
						enemies[x].EnemyType = EnemyType.grenader;
						enemies[x].Reset(enemies);
						RemGrenaders--;
					}
					else if (random == 2 && RemRunners > 0)
					{
						AddedUnits++;
						enemies[x].EnemyType = EnemyType.runner;
						enemies[x].Reset(enemies);
						RemRunners--;
					}
					else if (random == 3 && RemSoldiers > 0)
					{
						AddedUnits++;
						enemies[x].EnemyType = EnemyType.soldier;
						enemies[x].Reset(enemies);
						RemSoldiers--;
					}
					else if (random == 4 && RemSoldiers > 0)
					{
						AddedUnits++;
						enemies[x].EnemyType = EnemyType.soldier;
						enemies[x].Reset(enemies);
						RemSoldiers--;
					}
					else if (random == 5 && RemSoldiers > 0)
					{
						AddedUnits++;
						enemies[x].EnemyType = EnemyType.soldier;
						enemies[x].Reset(enemies);
						RemSoldiers--;
					}
					else if (RemSoldiers > 0)
					{
						AddedUnits++;
						enemies[x].EnemyType = EnemyType.soldier;
						enemies[x].Reset(enemies);
						RemSoldiers--;
					}
					else if (RemCannons > 0)
					{
						AddedUnits++;
						enemies[x].EnemyType = EnemyType.cannon;
						enemies[x].Reset(enemies);
						RemCannons--;
					}
					else if (RemGrenaders > 0)
					{
						AddedUnits++;
						enemies[x].EnemyType = EnemyType.grenader;
						enemies[x].Reset(enemies);
						RemGrenaders--;
					}
					else if (RemRunners > 0)
					{
						AddedUnits++;
						enemies[x].EnemyType = EnemyType.runner;
						enemies[x].Reset(enemies);
						RemRunners--;
					}
				}
			}
		}

		public void LoadContent(Game game)
		{
			for (int x = 0; x < enemies.Length; x++)
			{
				enemies[x] = new Enemy();
				enemies[x].LoadContent(game);
				enemies[x].ChangeAnimation(EnemyAnimation.Walk, true);
			}
			for (int x = 0; x < enemyBullets.Length; x++)
			{
				enemyBullets[x] = new Bullet();
				enemyBullets[x].LoadContent(game);
				enemyBullets[x].isShooting = false;
			}
			waterSplat.LoadContent(game);
			for (int x = 0; x < sandbags.Length; x++)
			{
				sandbags[x] = new Sandbags();
				sandbags[x].LoadContent(game);
			}
			sandbags[0].Position = new Vector3(-3.36f, 0f, -1.84f);
			sandbags[1].Position = new Vector3(.8f, 0f, -1.84f);
			sandbags[2].Position = new Vector3(5.18f, 0f, -1.84f);
			points = game.Content.Load<SpriteFont>("Fonts/Arial");
			extraLife = game.Content.Load<SoundEffect>("SFX/Life_UP");
			endofwave.LoadContent(game);
			endofgame.LoadContent(game);
			endofgame.Click += new EndOfGame.FiredEvent(endofgame_Click);
			levelUpMenu.LoadContent(game);
			for (int x = 0; x < sfxHit.Length; x++)
			{
				sfxHit[x] = game.Content.Load<SoundEffect>("SFX/Splash" + (x + 1)).CreateInstance();
			}
			for (int x = 0; x < sfxEnemyHit.Length; x++)
			{
				sfxEnemyHit[x] = game.Content.Load<SoundEffect>("SFX/fs_general_dirt_0" + (x + 1)).CreateInstance();
			}
			breachLine = game.Content.Load<SoundEffect>("SFX/Breach_Line").CreateInstance();
			sfxSandBag = game.Content.Load<SoundEffect>("SFX/fs_general_dirt_02").CreateInstance();
			smokeGranade = new SmokeGranade();
			smokeGranade.LoadContent(game);
		}

		void endofgame_Click(object sender)
		{
			Main.isGUIShown = true;
			endofgame.isEnabled = false;
			resetEvent(this);
		}

		/// <summary>
		/// Returns a random visible, living enemy's index, or -1 when there is none. It redraws
		/// random slots until one qualifies, which ends because at least one does; with 4 of 16
		/// eligible it averages 4 draws.
		/// </summary>
		int PickRandomEnemy()
		{
			int numberAvailable = 0;
			foreach (Enemy e in enemies)
				if (e.isVisible && e.isAlive)
					numberAvailable++;
			if (numberAvailable <= 0)
				return -1;
			int i = GameHelper.Random.Next(enemies.Length);
			while (!FindAvailableEnemy(i))
				i = GameHelper.Random.Next(enemies.Length);
			return i;
		}

		bool FindAvailableEnemy(int i)
		{
			if (enemies[i].isVisible && enemies[i].isAlive)
				return true;
			return false;
		}

		/// <summary>
		/// Play runs while player.Lives is 0 or more, and the end-of-game screen otherwise. The
		/// Y-button check, water splat and level-up menu update in both cases.
		/// </summary>
		public void Update(GameTime gameTime, Player player)
		{
			int num = 0;
			Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Presence.PresenceMode = GamerPresenceMode.BattlingPCs;
			Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Presence.PresenceValue = player.Score;
			if (player.Lives > -1)
			{
				foreach (Enemy enemy in enemies)
					if (enemy.isVisible)
						num++;
				// A wave still spawning counts as one extra enemy, so a briefly empty field does
				// not end it early.
				if (AddedUnits < TotalUnits)
				{
					num++;
					AddUnits();
				}
				// ActiveWave is 1 right after the first NextWave, so this plays the Defend the
				// Line banner once, with no bonus, then clears isFirstWave.
				if (ActiveWave == 1 && endofwave.isFirstWave)
				{
					if (!endofwave.isEnabled)
					{
						endofwave.state = EndOfWave.State.FlyIn;
						endofwave.isEnabled = true;
						Main.isGUIShown = true;
					}
					endofwave.Update(gameTime, ref player.Score);
					if (!endofwave.isEnabled)
					{
						endofwave.isFirstWave = false;
						Main.isGUIShown = true;
					}
				}
				// An empty field ends the wave in stages over many frames. The level-up menu shows
				// with the GUI hidden until it reports complete. Then the banner runs with its
				// bonus, and only when the banner disables itself does the next wave start and
				// isComplete clear.
				if (num == 0)
				{
					if (ActiveWave > 0)
					{
						if (!levelUpMenu.isComplete && !levelUpMenu.isVisible)
						{
							levelUpMenu.isVisible = true;
							levelUpMenu.Reset();
							Main.isGUIShown = false;
						}
						if (levelUpMenu.isComplete)
						{
							if (!endofwave.isEnabled)
							{
								endofwave.isEnabled = true;
								// ActiveWave + 1 is the wave about to start, used for the banner
								// text and the 100-per-wave bonus.
								endofwave.Reset(player.Multiplier, ActiveWave + 1);
								Main.isGUIShown = true;
							}
							endofwave.Update(gameTime, ref player.Score);
							if (!endofwave.isEnabled)
							{
								NextWave(player);
								levelUpMenu.isComplete = false;
								Main.isGUIShown = true;
							}
						}
					}
					else NextWave(player);
				}
				timeBetweenSoldierShots += (float)gameTime.ElapsedGameTime.TotalSeconds;
				// The fire interval shrinks by 0.1 s per wave from 2 s to a floor of 0.5 s: it is
				// 1.5 s at wave 5 and 0.5 s from wave 15 on.
				float shotInterval = 2f - (ActiveWave * .1f);
				if (shotInterval < .5f)
					shotInterval = .5f;
				if (timeBetweenSoldierShots > shotInterval)
				{
					timeBetweenSoldierShots = 0f;
					// There is one attempt per interval: the loop breaks after the first idle
					// bullet whose picked enemy is not a cannon. A cannon pick moves on to the
					// next idle bullet with a new pick.
					foreach (Bullet bullet in enemyBullets)
					{
						if (!bullet.isShooting)
						{
							int enemyIndex = PickRandomEnemy();
							if (enemyIndex > -1 && enemies[enemyIndex].EnemyType != EnemyType.cannon)
							{
								if (enemies[enemyIndex].EnemyType == EnemyType.grenader)
								{
									// A grenader with Z below -9 throws the grenade instead of a
									// bullet, and only when no grenade or smoke is active;
									// otherwise the attempt is used up.
									if (enemies[enemyIndex].Position.Z < -9f && !isSmokeEnabled && !smokeGranade.isVisible)
									{
										smokeGranade.Reset();
										smokeGranade.Position = enemies[enemyIndex].Position + new Vector3(-.15f, -.8f, 0f);
									}
								}
								else
								{
									bullet.Shoot(enemies[enemyIndex].Position + new Vector3(-.15f, 0f, 0f), false);
									enemies[enemyIndex].ChangeTopAnimation(EnemyAnimation.Throw, false);
								}
								break;
							}
						}
					}
				}

				// A finished grenade places the cloud at its X, height 0.1 and Z less 0.3. The
				// cloud lasts 16 s of game time before smoke and grenade are hidden.
				if (smokeGranade.isVisible && smokeGranade.isFinished)
				{
					isSmokeEnabled = true;
					smokePos = new Vector3(smokeGranade.Position.X, .1f, smokeGranade.Position.Z - .3f);
				}
				smokeGranade.Update(gameTime);
				if (isSmokeEnabled)
				{
					smokeLength += (float)gameTime.ElapsedGameTime.TotalSeconds;
					if (smokeLength > 16f)
					{
						smokeLength = 0f;
						isSmokeEnabled = false;
						smokeGranade.isVisible = false;
					}
					delayTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
					delayDarkSmoke += (float)gameTime.ElapsedGameTime.TotalSeconds;
					// Light puffs come every 0.5 s and dark ones every 0.3 s while the cloud
					// lasts.
					if (delayTime > .5f)
					{
						delayTime = 0f;
						Main.Smoke.AddParticle(smokePos, new Vector3(.7f, .01f, 0f));
					}
					if (delayDarkSmoke > .3f)
					{
						delayDarkSmoke = 0f;
						Main.DarkSmoke.AddParticle(smokePos, new Vector3(.68f, .01f, 0f));
					}
				}

				Main.Smoke.SetCamera(Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);
				Main.DarkSmoke.SetCamera(Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);
				Main.Splash.SetCamera(Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);

				foreach (Bullet bullet in enemyBullets)
					bullet.Update(gameTime);
				foreach (Bullet bullet in enemyBullets)
				{
					// A bullet is freed for reuse once its Z passes 0.
					if (bullet.Position.Z > 0f)
					{
						bullet.isShooting = false;
					}
					if (bullet.isShooting)
					{
						for (int x = 0; x < sandbags.Length; x++)
						{
							if (bullet.boundingBox.Intersects(sandbags[x].HitBox))
							{
								// A sandbag stops the bullet only while it holds more than one
								// bag. At one bag the inner break exits without stopping it, so
								// the bullet can still reach the player.
								if (sandbags[x].numBags > 1)
								{
									if (Settings.SFX)
										sfxSandBag.Play();
									sandbags[x].Hit();
									bullet.isShooting = false;
									Main.Splash.AddParticle(bullet.Position + new Vector3(0, 0.05f, -1), new Vector3(0.35f, 0.01f, 0));
									Main.Splash.AddParticle(bullet.Position + new Vector3(0, 0.05f, -1), new Vector3(-0.35f, 0.01f, 0));
									Main.Splash.AddParticle(bullet.Position + new Vector3(0, 0.05f, -1), Vector3.Zero);
									break;
								}
								break;
							}
						}
						if (player.HitBox.Intersects(bullet.HitBox))
						{
							// A hit costs a life, clears the streak flag and starts a full rumble
							// and the water splat.
							player.Lives--;
							bullet.isShooting = false;
							Main.Multiplier = false;
							Main.Rumble = new Vector2(1f, 1f);
							if (Settings.SFX)
								sfxHit[GameHelper.Random.Next(sfxHit.Length)].Play();
							waterSplat.isEnabled = true;
							waterSplat.Reset();
						}
					}
				}

				for (int x = 0; x < enemies.Length; x++)
				{
					if (enemies[x].isVisible && enemies[x].isAlive)
					{
						if (player.CollideWithBullet(enemies[x].HitBox))
						{
							// Cannons take two hits with only a splash and fall on the third;
							// continue also skips this enemy's Update for that frame.
							if (enemies[x].EnemyType == EnemyType.cannon)
							{
								enemies[x].NumberHits++;
								if (enemies[x].NumberHits < 3)
								{
									Main.Splash.AddParticle(enemies[x].Position + new Vector3(0f, .5f, .5f), new Vector3(0.35f, 0.01f, 0));
									Main.Splash.AddParticle(enemies[x].Position + new Vector3(0f, .5f, .5f), new Vector3(-0.35f, 0.01f, 0));
									Main.Splash.AddParticle(enemies[x].Position + new Vector3(0f, .5f, .5f), Vector3.Zero);
									continue;
								}
							}
							enemies[x].ChangeAnimation(EnemyAnimation.Faint, false);
							enemies[x].isAlive = false;
							// The Lerp factor is 0 at Z 3 and 1 at Z -16 and is truncated before
							// multiplying, so Z -6.5 gives (int)5.5 = 5 points, times
							// player.Multiplier.
							int score = (int)MathHelper.Lerp(1f, 10f, (enemies[x].Position.Z - 3) / (-19)) * player.Multiplier;
							player.Score += score;
							player.Hits++;
							enemies[x].Shoot(score);
							Main.Splash.AddParticle(enemies[x].Position + new Vector3(0f, .5f, .2f), new Vector3(0.35f, 0.01f, 0));
							Main.Splash.AddParticle(enemies[x].Position + new Vector3(0f, .5f, .2f), new Vector3(-0.35f, 0.01f, 0));
							Main.Splash.AddParticle(enemies[x].Position + new Vector3(0f, .5f, .2f), Vector3.Zero);
							if (Settings.SFX)
								sfxEnemyHit[GameHelper.Random.Next(sfxEnemyHit.Length)].Play();
							// Main.Multiplier marks a streak: a kill while it is set raises
							// player.Multiplier, and a hit on the player or an enemy passing the
							// line clears it.
							if (Main.Multiplier)
								player.Multiplier++;
							Main.Multiplier = true;
						}
						// An enemy whose Z exceeds this threshold costs a life and is removed
						// without scoring.
						if (enemies[x].Position.Z > -2.91999841f)
						{
							player.Lives--;
							enemies[x].isAlive = false;
							enemies[x].isVisible = false;
							Main.Multiplier = false;
							if (Settings.SFX)
								breachLine.Play();
						}
					}
					enemies[x].Update(gameTime);
				}
				for (int x = 0; x < sandbags.Length; x++)
					sandbags[x].Update(gameTime);
			}
			else
			{
				// The first game-over frame switches music and fills the end screen with score,
				// wave reached, shots and hits.
				if (!endofgame.isEnabled)
				{
					Main.musicPlayer.ChangeSong("EndScreen");
					endofgame.Reset(player.Score, ActiveWave + 1, player.Shots, player.Hits);
				}
				endofgame.isEnabled = true;
				endofgame.Update(gameTime);
				Main.isGUIShown = false;
			}
			if (!endofgame.isEnabled)
			{
				if (Main.Input.IsNewButtonPress(Buttons.Y, GameHelper.ControllingPlayer))
					GameHelper.Purchase();
			}
			waterSplat.Update(gameTime);
			levelUpMenu.Update(gameTime);
		}

		/// <summary>
		/// Enemies are drawn in two passes so every score label sits over all enemy sprites;
		/// particles draw after the sprites and the water splat last.
		/// </summary>
		public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			foreach (Bullet bullet in enemyBullets)
				bullet.Draw(gameTime, spriteBatch);
			for (int x = 0; x < sandbags.Length; x++)
				sandbags[x].Draw(gameTime, spriteBatch);
			foreach (Enemy enemy in enemies)
				enemy.Draw(gameTime, spriteBatch);
			foreach (Enemy enemy in enemies)
				enemy.Draw(gameTime, spriteBatch, points);
			smokeGranade.Draw(gameTime, spriteBatch);
			Main.DarkSmoke.CustomDraw(gameTime);
			Main.Smoke.CustomDraw(gameTime);
			Main.Splash.CustomDraw(gameTime);
			waterSplat.Draw(gameTime, spriteBatch);
		}

		/// <summary>
		/// This method begins and ends its own batch, so it must not be called while the same
		/// SpriteBatch is already begun.
		/// </summary>
		public void Draw2D(GameTime gameTime, SpriteBatch spriteBatch)
		{
			spriteBatch.Begin();
			endofwave.Draw(gameTime, spriteBatch);
			endofgame.Draw(gameTime, spriteBatch);
			levelUpMenu.Draw(gameTime, spriteBatch);
			spriteBatch.End();
		}
	}
}

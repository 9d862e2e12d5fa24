/*
 * Runs one play session. LoadContent builds the level, player, wave manager, sandbag menus, pause
 * menu, GUI and looping sounds, and Update advances them each frame unless the game is paused or
 * the trial has expired. Draw builds the frame from three 2D layers in render targets, with the 3D
 * scene drawn between them. Reset starts a new run and also fires on the wave manager's
 * ResetEvent, so the player, waves, level-up counters, sandbag menus, GUI and high-score flags
 * return to their start together. The three sandbag menus are paired by index with
 * waveManager.sandbags 0, 1 and 2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using LGSE.Helpers;

namespace AvatarOnslaught
{
    internal class Gameplay
    {
        //Entities
        private Texture2D background;
        /// <summary>
        /// One land mesh entity, drawn three times per frame by moving it between draws.
        /// </summary>
        private ModelEntity level;
        private Line line;
        private Player player;

        //2D Helpers
        private RenderTarget2D renderTarget;
        /// <summary>
        /// renderTarget holds the scrolling background or the purchase screen. renderTargetFront
        /// holds the sandbag menus, GUI, wave 2D overlay and pause menu, and renderTargetTop holds
        /// the score messages. All three are 1280x720 and are stretched to ScreenSize when shown.
        /// </summary>
        private RenderTarget2D renderTargetFront;
        private RenderTarget2D renderTargetTop;

        //SFX
        private SoundEffectInstance instThunder;
        /// <summary>
        /// Plays looped from LoadContent onward; Update only changes its volume, so it is audible
        /// only with SFX on and the line's alpha above 0.3.
        /// </summary>
        private SoundEffectInstance heartbeat;

        //SandBags
        private SandBagMenu leftSandBagMenu;
        private SandBagMenu middleSandBagMenu;
        private SandBagMenu rightSandBagMenu;

        //Misc
        private Pause pauseMenu = new Pause();
        private GUI gui = new GUI();
        /// <summary>
        /// Created only in trial mode; Update and Draw use it only when the trial is active and its
        /// time has run out.
        /// </summary>
        private Purchase purchase;

        //Wave
        public int WaveNumber = 1;
        private WaveManager waveManager = new WaveManager();

        //Live
        private SpriteFont font;
        private SoundEffect sfxHighScore;
        /// <summary>
        /// Index into Main.Live.WorldsBest of the next entry the current score has to beat,
        /// counting down from the last entry; it becomes -1 once the top entry is passed.
        /// </summary>
        private int playerPos;
        /// <summary>
        /// Make the high-score sound play at most once per run for the personal best and once for
        /// the friends best; Reset clears them.
        /// </summary>
        private bool playHighScore = false;
        private bool playFriendsHighScore = false;

        /// <summary>
        /// Background scroll offset in pixels, grown in Draw and never wrapped here; DrawBackground
        /// reduces it modulo the texture width.
        /// </summary>
        private float scroll = 0;

        public void LoadContent(Game game)
        {
            level = new ModelEntity("Level/LandMesh");
            level.LoadContent(game);

            line = new Line();
            line.LoadContent(game);

            background = game.Content.Load<Texture2D>("Background/Background");

            player = new Player();
            player.LoadContent(game);

            waveManager.LoadContent(game);
            // When the wave manager fires ResetEvent, the whole session is reset through Reset.
            waveManager.ResetEvent += new WaveManager.FiredEvent(waveManager_ResetEvent);

            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                purchase = new Purchase();
                purchase.LoadContent(game);
            }

            //Pause
            pauseMenu.LoadContent(game);
            pauseMenu.Click += new Pause.FiredEvent(pauseMenu_Click);

            //Thunder
            instThunder = game.Content.Load<SoundEffect>("SFX/Thunder_storm").CreateInstance();

            //GUI
            gui.LoadContent(game);

            //SandBagMenu
            leftSandBagMenu = new SandBagMenu();
            leftSandBagMenu.LoadContent(game);
            middleSandBagMenu = new SandBagMenu();
            middleSandBagMenu.LoadContent(game);
            rightSandBagMenu = new SandBagMenu();
            rightSandBagMenu.LoadContent(game);

            //HeartBeat
            heartbeat = game.Content.Load<SoundEffect>("SFX/Heartbeat slow").CreateInstance();
            heartbeat.IsLooped = true;
            // Started at load and muted straight away; from then on only its volume is changed,
            // and Play is not called again.
            heartbeat.Play();
            heartbeat.Volume = 0f;


            //Live
            font = game.Content.Load<SpriteFont>("Fonts/DebugText");

            sfxHighScore = game.Content.Load<SoundEffect>("SFX/HighScore");
        }

        private void waveManager_ResetEvent(object sender)
        {
            Reset();
        }

        /// <summary>
        /// Item 0 resumes, and item 1 unpauses, switches to the main menu and changes to the menu
        /// music. The pause menu is reset after every click, whatever the id.
        /// </summary>
        private void pauseMenu_Click(object sender, Microsoft.Xna.Framework.Input.Buttons button, int MenuItemId)
        {
            //Resume
            if (MenuItemId == 0)
                Main.isPaused = false;

            //Back
            if (MenuItemId == 1)
            {
                Main.isPaused = false;
                Main.GameState = GameState.Menu;
                Main.musicPlayer.ChangeSong("Menu");
            }

            pauseMenu.Reset();
        }

        public void LoadAvatar()
        {
            // Requires ControllingPlayer to be set and that player to be signed in, because Value
            // and the SignedInGamers index are read without checks.
            player.AvatarDescription = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Avatar;
        }

        public void Reset()
        {
            player.Reset();
            waveManager.Reset();
            WaveNumber = 1;
            Main.isGUIShown = true;
            // LevelUps is static, so its upgrade levels would carry into the next run unless they
            // are zeroed here.
            LevelUps.Ammo = 0;
            LevelUps.BalloonSpeed = 0;
            LevelUps.RateOfFire = 0;
            LevelUps.ReloadTime = 0;
            LevelUps.RunningSpeed = 0;
            leftSandBagMenu.Reset();
            middleSandBagMenu.Reset();
            rightSandBagMenu.Reset();
            gui.Reset();
            playHighScore = false;
            playFriendsHighScore = false;

            // Tracking starts at the bottom of the world board as it stands at reset time; with an
            // empty board this gives -1, and the overtaking check in Update never runs.
            playerPos = Main.Live.WorldsBest.Count-1;
        }

        public void Update(GameTime gameTime)
        {
            // With SFX off, both instances are muted before the trial check, so they also stay
            // silent on the purchase screen.
            if (!Settings.SFX)
            {
                heartbeat.Volume = 0f;
                instThunder.Volume = 0f;
            }

            // Once trial time has run out, only the purchase screen is updated and the game itself
            // is frozen.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode && gui.TrialTimeRanOut)
            {
                purchase.Update(gameTime, true);
                return;
            }

            // Sandbag hitboxes are rebuilt every frame from fixed world corners, which
            // recalculateBoundingBox orders into min and max.
            leftSandBagMenu.Hitbox = recalculateBoundingBox(new Vector3(-3.8460858f, 0f, -2.2824297f), new Vector3(-2.9509997f, 1.1122620f, 0.50941753f));
            middleSandBagMenu.Hitbox = recalculateBoundingBox(new Vector3(0.39433587f, 0f, -2.4397678f), new Vector3(1.2305759f, 1.0874312f, 0.61234784f));
            rightSandBagMenu.Hitbox = recalculateBoundingBox(new Vector3(4.7918940f, 0f, -2.16015f), new Vector3(5.6936393f, 1.0771976f, 0.65175486f));

            if (Main.isPaused)
            {
                pauseMenu.Update(gameTime);
            }
            else
            {

                // While lives are above -1 the level and player update. At -1 or below they stop,
                // but waves, the line, the GUI and the sandbag menus still update.
                if (player.Lives > -1)
                {
                    level.Update(gameTime);
                    // Reload keeps running while the level-up menu is open, even though the rest
                    // of player.Update is suspended.
                    player.UpdateReload(gameTime);

                    if (!waveManager.levelUpMenu.isVisible)
                        player.Update(gameTime);
                }

                waveManager.Update(gameTime, player);
                line.Update(gameTime, waveManager);

                if (Settings.SFX)
                {
                    instThunder.Volume = 1f;
                    // The heartbeat follows the line's alpha: it plays at full volume above 0.3
                    // and is silent otherwise.
                    if (line.alpha > 0.3f)
                        heartbeat.Volume = 1f;
                    else
                        heartbeat.Volume = 0f;

                    // Thunder restarts whenever it has finished and no music is playing, so it
                    // loops in the gaps between songs.
                    if (MediaPlayer.State == MediaState.Stopped && instThunder.State == SoundState.Stopped)
                        instThunder.Play();
                }
                else
                    heartbeat.Volume = 0f;

                gui.Update(gameTime);

                // Menu i is paired with waveManager.sandbags[i], so the order of these three calls
                // must match that array.
                leftSandBagMenu.Update(waveManager.sandbags[0], player, gameTime);
                middleSandBagMenu.Update(waveManager.sandbags[1], player, gameTime);
                rightSandBagMenu.Update(waveManager.sandbags[2], player, gameTime);

                if (Settings.SFX)
                {
                    // Each comparison fires once per run, and both can fire in the same frame,
                    // which plays the sound twice.
                    if (player.Score > Main.Live.PersonalBest.Points && !playHighScore)
                    {
                        playHighScore = true;
                        sfxHighScore.Play(0.7f, 0f, 0f);
                    }

                    if (player.Score > Main.Live.MyFriendsBest.Points && !playFriendsHighScore)
                    {
                        playFriendsHighScore = true;
                        sfxHighScore.Play(0.7f, 0f, 0f);
                    }
                }

                // Moves at most one place up the world board per frame. With three entries,
                // playerPos starts at 2. A score above entry 2 moves it to 1, then to 0. Beating
                // entry 0 shows the message and leaves playerPos at -1, which ends the checks.
                if (playerPos >= 0 && player.Score > Main.Live.WorldsBest[playerPos].Points)
                {
                    if (playerPos == 0)
                    {
                        // If the top entry is the signed-in gamer's own score, passing it counts
                        // as a personal best rather than overtaking someone.
                        if (Main.Live.WorldsBest[playerPos].GamerTag != GameHelper.GetSignedInGamerTag())
                            Main.LiveDisplayMessage.ShowMessage("You just overtook " + Main.Live.WorldsBest[playerPos].GamerTag, Color.Red);
                        else
                            Main.LiveDisplayMessage.ShowMessage("NEW PERSONAL BEST !", Color.Yellow);
                    }

                    playerPos--;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Render targets are created on first use and rebuilt whenever the device reports
            // their content lost.
            if (renderTarget == null || renderTarget.IsContentLost)
            {
                renderTarget = new RenderTarget2D(
                    Main.Graphics.GraphicsDevice,
                    1280,
                    720,
                    1,
                    Main.Graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                    Main.Graphics.GraphicsDevice.PresentationParameters.MultiSampleType,
                    Main.Graphics.GraphicsDevice.PresentationParameters.MultiSampleQuality,
                    RenderTargetUsage.DiscardContents);
            }

            if (renderTargetFront == null || renderTargetFront.IsContentLost)
            {
                renderTargetFront = new RenderTarget2D(
                    Main.Graphics.GraphicsDevice,
                    1280,
                    720,
                    1,
                    Main.Graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                    Main.Graphics.GraphicsDevice.PresentationParameters.MultiSampleType,
                    Main.Graphics.GraphicsDevice.PresentationParameters.MultiSampleQuality,
                    RenderTargetUsage.DiscardContents);
            }

            if (renderTargetTop == null || renderTargetTop.IsContentLost)
            {
                renderTargetTop = new RenderTarget2D(
                    Main.Graphics.GraphicsDevice,
                    1280,
                    720,
                    1,
                    Main.Graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                    Main.Graphics.GraphicsDevice.PresentationParameters.MultiSampleType,
                    Main.Graphics.GraphicsDevice.PresentationParameters.MultiSampleQuality,
                    RenderTargetUsage.DiscardContents);
            }

            // For an expired trial, the purchase screen is drawn into renderTarget and stretched
            // to the screen, and nothing else is drawn.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode && gui.TrialTimeRanOut)
            {
                Main.Graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);
                Main.Graphics.GraphicsDevice.Clear(Color.TransparentBlack);
                purchase.Draw(gameTime, spriteBatch, true);

                Main.Graphics.GraphicsDevice.SetRenderTarget(0, null);
                spriteBatch.Begin();
                spriteBatch.Draw(renderTarget.GetTexture(), new Rectangle(0, 0, Main.ScreenSize.Width, Main.ScreenSize.Height), Color.White);
                spriteBatch.End();

                return;
            }

            // Scroll advances 15 pixels per second of elapsed game time, whatever the frame rate.
            scroll += 15f * (float)gameTime.ElapsedGameTime.TotalSeconds;
            Main.Graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);
            Main.Graphics.GraphicsDevice.Clear(Color.TransparentBlack);
            spriteBatch.Begin();
            DrawBackground(new Vector2(scroll, 0f), spriteBatch, background);
            spriteBatch.End();

            // The background layer is complete here; it is shown first, underneath the 3D scene.
            Main.Graphics.GraphicsDevice.SetRenderTarget(0, null);

            Main.Graphics.GraphicsDevice.SetRenderTarget(0, renderTargetFront);
            Main.Graphics.GraphicsDevice.Clear(Color.TransparentBlack);
            spriteBatch.Begin();
            leftSandBagMenu.Draw(gameTime, spriteBatch);
            middleSandBagMenu.Draw(gameTime, spriteBatch);
            rightSandBagMenu.Draw(gameTime, spriteBatch);
            spriteBatch.End();

            // These are issued while renderTargetFront is bound, so their output lands in the
            // front layer that goes over the 3D scene.
            gui.Draw(gameTime, spriteBatch, waveManager.ActiveWave, player, !waveManager.levelUpMenu.isVisible);
            waveManager.Draw2D(gameTime, spriteBatch);


            if (Main.isPaused)
            {
                pauseMenu.Draw(gameTime, spriteBatch);
            }

            Main.Graphics.GraphicsDevice.SetRenderTarget(0, null);

            // Score messages go into their own layer, which Draw never puts on screen; DrawNoBloom
            // shows it.
            Main.Graphics.GraphicsDevice.SetRenderTarget(0, renderTargetTop);
            Main.Graphics.GraphicsDevice.Clear(Color.TransparentBlack);
            Main.scoreMessageDisplay.CustomDraw(gameTime);
            Main.liveScoreMessageDisplay.CustomDraw(gameTime);

            Main.Graphics.GraphicsDevice.SetRenderTarget(0, null);
            spriteBatch.Begin();
            spriteBatch.Draw(renderTarget.GetTexture(), new Rectangle(0, 0, Main.ScreenSize.Width, Main.ScreenSize.Height), Color.White);
            spriteBatch.End();

            // SpriteBatch leaves device states set for 2D, so 3D drawing is re-enabled before the
            // meshes.
            GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);

            // The one mesh is moved, updated and drawn at X 0, -26.3 and 26.3. Its Position is
            // left at the last offset, and that is where the next level.Update call in Update
            // finds it.
            level.Position.X = 0;
            level.Position.Z = 0;
            level.Position.Y = 0;
            level.Update(gameTime);
            level.Draw(gameTime, spriteBatch);

            level.Position.X = -26.3f;
            level.Position.Z = 0.5f;
            level.Position.Y = -0.4f;
            level.Update(gameTime);
            level.Draw(gameTime, spriteBatch);

            level.Position.X = 26.3f;
            level.Position.Z = 0;
            level.Position.Y = 0;
            level.Update(gameTime);
            level.Draw(gameTime, spriteBatch);

            // Alpha drawing is switched on for the line, player and wave entities, which are drawn
            // after the opaque land.
            GameHelper.EnableAlphaDrawing(Main.Graphics.GraphicsDevice);

            

            line.Draw(gameTime, spriteBatch);
            player.Draw(gameTime, spriteBatch);
            waveManager.Draw(gameTime, spriteBatch);

            spriteBatch.Begin();
            // The front layer is drawn last, so the menus, GUI and pause overlay sit above the 3D
            // scene.
            spriteBatch.Draw(renderTargetFront.GetTexture(), new Rectangle(0, 0, Main.ScreenSize.Width, Main.ScreenSize.Height), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Shows the score-message layer filled by Draw. It has to run after Draw in the same
        /// frame, because renderTargetTop is created and filled there.
        /// </summary>
        public void DrawNoBloom(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(renderTargetTop.GetTexture(), new Rectangle(0, 0, Main.ScreenSize.Width, Main.ScreenSize.Height), Color.White);
            spriteBatch.End();
        }

        private void DrawBackground(Vector2 scrollOffset, SpriteBatch spriteBatch, Texture2D texture)
        {
            // Reduces the offset to within one texture width and shifts it to zero or below, so
            // the first tile starts at or left of the screen edge. With a 1280-wide texture and a
            // 1280-wide screen, scroll 100 gives 100, then -1180, and tiles are drawn at -1180 and
            // 100. The int cast drops the fraction, so the background moves in whole pixels.
            float cur_x = ((int)scrollOffset.X % texture.Width);

            if (cur_x > 0) cur_x -= texture.Width;

            for (int x = (int)cur_x; x < Main.ScreenSize.Width; x += texture.Width)
            {
                spriteBatch.Draw(texture, new Vector2(x, scrollOffset.Y), Color.White);
            }
        }

        /// <summary>
        /// Turns two opposite corners, given in any order, into a BoundingBox from the per-axis
        /// minimum and maximum; the identity transform leaves the points unchanged. tmp keeps
        /// point1's original values so the maximum pass can still use them after point1 has been
        /// lowered. For example, X values 5 and 2 give min 2 and max 5.
        /// </summary>
        protected BoundingBox recalculateBoundingBox(Vector3 point1, Vector3 point2)
        {
            Vector3 vectorPoint1 = Vector3.Transform(point1, Matrix.Identity);
            Vector3 vectorPoint2 = Vector3.Transform(point2, Matrix.Identity);

            //Swap round values if they are wrong way around.
            Vector3 tmp = vectorPoint1;

            if (vectorPoint2.X < vectorPoint1.X)
                vectorPoint1.X = vectorPoint2.X;

            if (vectorPoint2.Y < vectorPoint1.Y)
                vectorPoint1.Y = vectorPoint2.Y;

            if (vectorPoint2.Z < vectorPoint1.Z)
                vectorPoint1.Z = vectorPoint2.Z;

            if (vectorPoint2.X < tmp.X)
                vectorPoint2.X = tmp.X;

            if (vectorPoint2.Y < tmp.Y)
                vectorPoint2.Y = tmp.Y;

            if (vectorPoint2.Z < tmp.Z)
                vectorPoint2.Z = tmp.Z;

            return new BoundingBox(vectorPoint1, vectorPoint2);
        }
    }
}

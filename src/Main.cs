using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using LGSE;
using LGSE.Component;

using System.Diagnostics;
using AvatarOnslaught.Particles;

using LGSE.Helpers;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework.Input;
using System.Threading;
using Microsoft.Xna.Framework.Net;
using LGSE.Managers;

namespace AvatarOnslaught
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Main : Game
    {
        public static ScreenSize ScreenSize = new ScreenSize(1280, 720);

        public static GraphicsDeviceManager Graphics;
        public static Camera Camera;
        public static BloomComponent BloomComponent;
        public static IMessageDisplay DisplayMessage;
        public static ILiveMessageDisplay LiveDisplayMessage;

        public static Smoke Smoke;
        public static DarkSmoke DarkSmoke;
        public static Splash Splash;
        public static Live Live;

        public static SoundBank SoundBank;
        public static AudioCategory MusicCategory;
        public static Vector2 Rumble;
        RenderTarget2D renderTarget;
        RenderTarget2D renderTargetFront;

        AudioEngine engine;
        WaveBank waveBank;
        SpriteBatch spriteBatch;

        Gameplay gameplay = new Gameplay();
        Menu mainMenu = new Menu();
        Options optionsMenu = new Options();
        Loading loadingMenu = new Loading();
        Start startMenu = new Start();
        ScoreboardMenu scoreboardMenu = new ScoreboardMenu();

        public static InputState Input = new InputState();
        public static GameState GameState = GameState.Loading;
        public static MusicPlayer musicPlayer;

        public static bool isPaused = false;

        ThreadStart threadStarter;
        public static Color NextColor = Color.Red;
        public static bool isGUIShown = true;

        MenuBackground menuBackground = new MenuBackground();

        public static bool Multiplier = false;

        public static menu CurrentMenu = menu.Main;

        Help help;
        Purchase purchase;
        Credits credits;
        OurGames ourGames;
        #region Networking

        float retryTime;

        #endregion

        #region Post Processing
        ResolveTexture2D resolveTarget;
        Texture2D overlay;

        Effect multiply;
        #endregion

        TopScoreManager topScores = new TopScoreManager();

        #region ScoreDisplay
        public static ScoreMessageDisplayComponent scoreMessageDisplay;
        public static LiveScoreMessageDisplayComponent liveScoreMessageDisplay;
        #endregion

        public Main()
        {
            Graphics = new GraphicsDeviceManager(this);

           

            // Any display of 720 lines or more gets a 1920x1080 back buffer. The render targets
            // below stay 1280x720 and are stretched to ScreenSize when drawn.
            if ( Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height >= 720) ScreenSize = new ScreenSize(1920, 1080);
            Graphics.PreferredBackBufferWidth = ScreenSize.Width;
            Graphics.PreferredBackBufferHeight = ScreenSize.Height;
            Graphics.PreferMultiSampling = true;

            IsFixedTimeStep = true;
            Content.RootDirectory = "Content";

            BloomComponent = new BloomComponent(this);
            // The constructor fills every setting, then the lines below overwrite all but the
            // name. The overwritten values are the ones that take effect.
            BloomComponent.Settings = new BloomSettings("Standard", 0.97f, 2, 0.4f, 1.2f, 1, 1.1f);

            BloomComponent.Settings.BlurAmount = 1f;
            BloomComponent.Settings.BloomIntensity = 0.56216216f;
            BloomComponent.Settings.BloomSaturation = 0.23783784f;
            BloomComponent.Settings.BloomThreshold = 0.42162162f;
            BloomComponent.Settings.BaseIntensity = 0.62702703f;
            BloomComponent.Settings.BaseSaturation = 0.51891893f;

           

            BloomComponent.Visible = false;
            Components.Add(BloomComponent);

            scoreMessageDisplay = new ScoreMessageDisplayComponent(this);
            liveScoreMessageDisplay = new LiveScoreMessageDisplayComponent(this);
            Components.Add(new GamerServicesComponent(this));
            
            Components.Add(scoreMessageDisplay);
            Components.Add(liveScoreMessageDisplay);
            
        }

        protected override void Initialize()
        {
            #region Camera
            Camera = new Camera();

            Camera.NearClip = 0.01f;
            Camera.FarClip = 1000;
            Camera.FixedCamera = false;

            Camera.Position = new Vector3(-3.313072f, 1.83206f, 2.624751f);
            Camera.LookAt = new Vector3(-0.01339756f, -0.2683592f, -0.9632257f);
            #endregion

            Live = new Live(this, NetworkSessionType.PlayerMatch);
            threadStarter = new ThreadStart(delegate
            {
                // SetProcessorAffinity is an Xbox 360 call. It pins the loading thread to hardware
                // thread 4, away from the thread running Update and Draw.
                Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });
                LoadThreaded();
            });


            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //Added for post processing
            overlay = Content.Load<Texture2D>("PostProcessing/Overlay");
            multiply = Content.Load<Effect>("Effects/Multiply");



            DisplayMessage = (IMessageDisplay)Services.GetService(
                typeof(IMessageDisplay));

            LiveDisplayMessage = (ILiveMessageDisplay)Services.GetService(
                typeof(ILiveMessageDisplay));





            loadingMenu.LoadContent(this);

            engine = new AudioEngine("Content/xMusic.xgs");
            SoundBank = new SoundBank(engine, "Content/Sound Bank.xsb");
            waveBank = new WaveBank(engine, "Content/Wave Bank.xwb");

            help = new Help();
            help.LoadContent(this);

            purchase = new Purchase();
            purchase.LoadContent(this);

            credits = new Credits();
            credits.LoadContent(this);

            ourGames = new OurGames();
            ourGames.LoadContent(this);

            GameHelper.StorageDeviceManager = new StorageDeviceManager(this);
            Components.Add(GameHelper.StorageDeviceManager);
            GameHelper.StorageDeviceManager.DeviceSelected += new EventHandler(StorageDeviceManager_DeviceSelected);

            MusicCategory = engine.GetCategory("Music");
            musicPlayer = new MusicPlayer();
            musicPlayer.PlaySong("Menu");

            // The thread starts last, so the content manager, audio and storage manager are set up
            // before LoadThreaded uses them.
            Thread thread = new Thread(threadStarter);
            thread.Name = "Loading_Thread";

            thread.Start();
        }

        void StorageDeviceManager_DeviceSelected(object sender, EventArgs e)
        {
            // The flag blocks re-entry while loading runs and is set again at the end, so a later
            // device selection reloads the scores.
            if (loadOnce)
            {
                loadOnce = false;
                Trace.WriteLine("Main - LoadHiScores");
                StorageContainer container = null;
                string fileName;
                PreLoaded preLoaded = new PreLoaded();
                preLoaded.PreLoadedList = new List<TopPreLoaded>();

                #region I/O Enabled 360
                // Reset the players colors and etc
                menuBackground.Reset();
                gameplay.LoadAvatar();
                

                try
                {

                    container = GameHelper.StorageDeviceManager.Device.OpenContainer("AvatarOnslaught");
                    fileName = Path.Combine(container.Path, "Top100.xml");

                    // The container is disposed after the read, or at once with no saved file.
                    if (File.Exists(fileName))
                    {
                        Trace.WriteLine("Loading: " + fileName);
                        FileStream stream = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.Read);
                        XmlSerializer serializer = new XmlSerializer(typeof(Leaderboard));
                        Live.Leaderboard = (Leaderboard)serializer.Deserialize(stream);
                        stream.Close();
                    }

                    container.Dispose();
                }
                catch (Exception e2)
                {
                    if (container != null)
                    {
                        container.Dispose();
                        container = null;
                    }
                    Trace.WriteLine("Error loading Leaderboard files" + e2);
                }
                #endregion

                #region LIVE
                if (Live.Leaderboard != null)
                {
                    if (Live.Leaderboard.Top100 != null)
                    {
                        Live.WorldsBest = new List<Score>();
                        for (int i = 0; i < Live.Leaderboard.Top100.Count; i++)
                        {
                            Live.WorldsBest.Add(new Score(Live.Leaderboard.Top100[i].GamerTag, Live.Leaderboard.Top100[i].Points));
                        }
                    }

                    if (Live.Leaderboard.TopFriends != null)
                    {
                        Live.FriendsBest = Live.Leaderboard.TopFriends;
                    }
                    else
                    {
                        Live.FriendsBest = new List<Score>();
                        Live.FriendsBest.Add(new Score(GameHelper.GetSignedInGamerTag(), 0));
                    }
                }
                #endregion

                #region Lets load in the stored top 100 list
                // With no saved world list, the bundled score file fills it. If that file is also
                // absent, one default record is used.
                if (Live.WorldsBest.Count == 0)
                {
                    try
                    {
                        fileName = "Content/PreLoadedScores.xml";
                        if (File.Exists(fileName))
                        {
                            Trace.WriteLine("Loading: " + fileName);
                            FileStream stream = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.Read);
                            XmlSerializer serializer = new XmlSerializer(typeof(PreLoaded));
                            preLoaded = (PreLoaded)serializer.Deserialize(stream);
                            stream.Close();
                        }
                        else
                        {
                            Trace.WriteLine("Unable to find PreLoadedScores.XML, creating a single defualt record instead");
                            //there is no PreLoadedScores in this spot, so lets atleast add a board entry
                            TopPreLoaded tpl = new TopPreLoaded();
                            // This fixed score gives the board a non-empty top entry when no
                            // bundled file exists.
                            tpl.Score = 120312;
                            tpl.GamerTag = "TopPlayer";
                            preLoaded.PreLoadedList.Add(tpl);
                        }

                        for (int i = 0; i < preLoaded.PreLoadedList.Count; i++)
                        {
                            Live.WorldsBest.Add(new Score(preLoaded.PreLoadedList[i].GamerTag, preLoaded.PreLoadedList[i].Score));
                        }

                        // The list is sorted again after this block, so both paths end with the
                        // highest points first.
                        Live.WorldsBest = Live.WorldsBest.OrderByDescending(x => x.Points).ToList<Score>();

                    }
                    catch (Exception e2)
                    {
                        if (container != null)
                        {
                            container.Dispose();
                            container = null;
                        }
                        Trace.WriteLine("Error loading Leaderboard files" + e2);
                    }
                }
                #endregion

                Live.WorldsBest = Live.WorldsBest.OrderByDescending(x => x.Points).ToList<Score>();

                #region Personal Best
                if (Live.Leaderboard.PersonalBest == null)
                {
                    Live.PersonalBest = new Score(Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag, 0);
                }
                else
                {
                    Live.PersonalBest = Live.Leaderboard.PersonalBest;
                }
                #endregion

                #region Friends Best
                if (Live.Leaderboard.FriendsBest == null)
                {
                    Live.MyFriendsBest = new Score(Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag, 0);
                }
                else
                {
                    Live.MyFriendsBest = Live.Leaderboard.FriendsBest;
                }
                #endregion

                #region Override FriendsBest if we have a higher PersonalBest
                // The friends' best shown is never lower than the player's own best.
                if (Live.PersonalBest.Points > Live.MyFriendsBest.Points) Live.MyFriendsBest = Live.PersonalBest;
                #endregion

                GameState = GameState.Menu;
                loadOnce = true;
            }
        }

        private void optionsMenu_Click(object sender, Buttons button, int MenuItemId)
        {
            switch (MenuItemId)
            {
                case 0:
                  
                    Settings.SFX = !Settings.SFX;

                    break;
                case 1:
                    Settings.Music = !Settings.Music;

                    if (Settings.Music)
                    {
                        musicPlayer.ChangeSong("Music");
                    }
                    else
                    {
                        // Music is stopped only while the sound bank is in use, and it stops at
                        // once with no fade.
                        if (SoundBank.IsInUse) MusicCategory.Stop(AudioStopOptions.Immediate);
                    }
                    break;

                case 2:
                    #region
                    Settings.Rumble = !Settings.Rumble;

                    #endregion
                    break;

                case 3:
                    CurrentMenu = menu.Main;
                    break;
            };
        }

        private void menu_Click(object sender, Buttons button, int MenuItemId)
        {

            
            #region fix for trial & Scores
            // The full version hides one menu entry, so indices from 2 upward shift by one to
            // reuse the same case numbers. For example, full-version item 2 becomes 3 (Options).
            if (!Guide.IsTrialMode) if (MenuItemId > 1) MenuItemId++;
            #endregion

            if (button == Buttons.A) 
            {
                switch (MenuItemId)
                {
                    case 0:
                        GameState = GameState.Gameplay;
                        // Starting a game resets the camera to the gameplay view, because the menu
                        // state moves it every frame.
                        Main.Camera.Position = new Vector3(-3.313072f, 1.83206f, 2.624751f);
                        Main.Camera.LookAt = new Vector3(-0.01339756f, -0.2683592f, -0.9632257f);

                        gameplay.Reset();
                        musicPlayer.ChangeSong("Music");
                    
                        break;
                    case 1:
                        CurrentMenu = menu.Scoreboard;
                        // Opening the scoreboard merges the network scores and saves the result
                        // before showing it.
                        topScores.AddNetworkScores();
                        topScores.SaveScores();
                        break;
                    case 2:
                        CurrentMenu = menu.Purchase;
                        break;
                    case 3:
                        CurrentMenu = menu.Options;
                        optionsMenu.Reset(); 
                        break;
                    case 4:
                        CurrentMenu = menu.Help;
                        break;
                    case 5:
                        CurrentMenu = menu.Games;
                        break;
                    case 6:
                        CurrentMenu = menu.Credits;
                        break;
                    case 7:
                        CurrentMenu = menu.Exit;
                        this.Exit();
                        break;
                }

            }

            // B signs the player out of the session view. It clears all score data and the
            // controlling player, then returns to Start, which asks for a controller again.
            if (button == Buttons.B )
            {
                Live.Leaderboard = new Leaderboard();
                    Live.WorldsBest = new List<Score>();
                    Live.FriendsBest = new List<Score>();
                    Live.MyFriendsBest = new Score();
                    Live.WorldsBestNetworkList = new List<Score>();
                    Live.PersonalBest = new Score();
                GameHelper.ControllingPlayer = null;
                GameState = GameState.Start;
            }
        }

        void LoadThreaded()
        {
            try
            {
                #region Load Content
                gameplay.LoadContent(this);
                startMenu.LoadContent(this);
                mainMenu.LoadContent(this);
                mainMenu.Click += new Menu.FiredEvent(menu_Click);

                optionsMenu.LoadContent(this);
                optionsMenu.Click += new Options.FiredEvent(optionsMenu_Click);

                Smoke = new Smoke(this, Content);
                this.Components.Add(Smoke);
                DarkSmoke = new DarkSmoke(this, Content);
                this.Components.Add(DarkSmoke);
                Splash = new Splash(this, Content);
                this.Components.Add(Splash);
                #endregion

                #region Main Menu
                menuBackground.LoadContent(this);
                #endregion

                #region Finish Loading
                // Start is shown before the scoreboard has loaded. The scoreboard screen is only
                // reachable later, from the main menu.
                GameState = GameState.Start;
                #endregion

                #region load scoreboard
                scoreboardMenu = new ScoreboardMenu();
                scoreboardMenu.LoadContent(this);
                scoreboardMenu.Click += new ScoreboardMenu.FiredEvent(scoreboardMenu_Click);
                #endregion

            }
            catch (Exception e)
            {
                // Rewrapping keeps the full inner stack trace in the message text of the new
                // exception.
                throw new Exception(e.ToString());
            }
        }

        void scoreboardMenu_Click(object sender, Buttons button)
        {
            if (button == Buttons.B)
            {
                CurrentMenu = menu.Main;
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        bool loadOnce = true;

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {

            #region Adjust rumble
            if (Settings.Rumble)
            {
                float x = Rumble.X, y = Rumble.Y;
                // Rumble decays at 3 units per second, so full strength (1) fades out in about
                // 0.33 s, or 0.05 per frame at 60 fps.
                x -= 3 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                y -= 3 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Clamping keeps both motors within the 0 to 1 range that SetVibration takes, so
                // values added elsewhere can't overshoot.
                Rumble = new Vector2(MathHelper.Clamp(x, 0, 1), MathHelper.Clamp(y, 0, 1));

                if (GameHelper.ValidGamerProfileSignIn())
                {
                    GamePad.SetVibration((PlayerIndex)GameHelper.ControllingPlayer, Rumble.X, Rumble.Y);
                }
            }
            else
            {
                // With rumble off, the stored strength is zeroed so nothing accumulates to fire
                // when it is switched back on.
                Rumble = Vector2.Zero;
            }

            #endregion

            engine.Update();

            // While the Guide is open, only audio, Live and the components keep running, and input
            // and game logic are skipped.
            if (Guide.IsVisible)
            {
                Live.Update(gameTime);
                base.Update(gameTime);
                return;
            }

            Live.Update(gameTime);

            // If the controlling gamer signs out, control is dropped and the game returns to
            // Start. Draw repeats this check because it also casts ControllingPlayer.
            if (GameHelper.ControllingPlayer != null)
            {
                if (Gamer.SignedInGamers[(PlayerIndex)GameHelper.ControllingPlayer] == null)
                {
                    GameHelper.ControllingPlayer = null;
                    CurrentMenu = menu.Main;
                    GameState = GameState.Start;
                }
            }

            Input.Update();

            #region
            // When there is no session in the full version, a new session search starts every 15
            // seconds.
            if (!Guide.IsTrialMode && Live.NetworkSession == null)
            {
                retryTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (retryTime > 15)
                {
                    Live.SearchForSession();
                    retryTime = 0;
                }
            }
            #endregion

            #region Begin Update
            Camera.UpdateCamera(gameTime, GraphicsDevice, Input);
            #endregion

            #region Pause
            // Start toggles pause only during gameplay and only on the controlling player's pad.
            if (GameState == GameState.Gameplay)
                if (Input.IsNewButtonPress(Buttons.Start, (PlayerIndex)GameHelper.ControllingPlayer))
                    isPaused = !isPaused;
            #endregion


            musicPlayer.Update(gameTime);

            #region Game State Update
            switch (GameState)
            {
                case GameState.Loading:
                    loadingMenu.Update(gameTime);
                    break;
                case GameState.Start:
                    // The loading screen keeps updating during Start because it is still drawn
                    // behind the start screen.
                    loadingMenu.Update(gameTime);
                    startMenu.Update(gameTime);
                    break;

                case GameState.Menu:
                    menuBackground.Update(gameTime);
                    // The menu camera is fixed every frame, overriding UpdateCamera above.
                    Main.Camera.Position = new Vector3(0.8861039f, 3.253279f, 17.67929f);
                    Main.Camera.LookAt = new Vector3(-0.002464742f, 0.2735455f, -0.9618559f);
                    switch (CurrentMenu)
                    {
                        case menu.Exit:
                            break;
                        case menu.Main:
                            mainMenu.Update(gameTime);
                            break;
                        case menu.Scoreboard:
                            scoreboardMenu.Update(gameTime);
                            break;
                        case menu.Purchase:
                            purchase.Update(gameTime, false);
                            // Once the game is bought, the purchase screen closes back to the main
                            // menu.
                            if (!Guide.IsTrialMode) CurrentMenu = menu.Main;
                            break;
                        case menu.Options:
                            optionsMenu.Update(gameTime);
                            break;
                        case menu.Games:
                            ourGames.Update(gameTime);
                            break;
                        case menu.Help:
                            help.Update(gameTime);
                            break;

                        case menu.Credits:
                            credits.Update(gameTime);
                            break;
                        default:
                            break;
                    };

                    break;
                case GameState.Gameplay:
                        gameplay.Update(gameTime);

                    break;
                case GameState.Exit:
                    this.Exit();
                    break;
            };
            #endregion

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            if (GameHelper.ControllingPlayer != null)
            {
                if (Gamer.SignedInGamers[(PlayerIndex)GameHelper.ControllingPlayer] == null)
                {
                    GameHelper.ControllingPlayer = null;
                    CurrentMenu = menu.Main;
                    GameState = GameState.Start;
                }
            }

            GraphicsDevice.Clear(Color.Black);

            #region Validate and Prepare the RenderTargets
            // Render targets are rebuilt when their content is lost, for example after a device
            // reset.
            if (renderTarget == null || renderTarget.IsContentLost)
            {
                renderTarget = new RenderTarget2D(Graphics.GraphicsDevice, 1280, 720, 1, Graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                    Graphics.GraphicsDevice.PresentationParameters.MultiSampleType, Graphics.GraphicsDevice.PresentationParameters.MultiSampleQuality, RenderTargetUsage.DiscardContents);
            }


            #endregion
            #region Game State Draw
            switch (GameState)
            {
                case GameState.Loading:
                    Graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);
                    Graphics.GraphicsDevice.Clear(Color.TransparentBlack);
                    loadingMenu.Draw(gameTime, spriteBatch, true);
                    Graphics.GraphicsDevice.SetRenderTarget(0, null);
                    spriteBatch.Begin();
                    spriteBatch.Draw(renderTarget.GetTexture(), new Rectangle(0, 0, ScreenSize.Width, ScreenSize.Height), Color.White);
                    spriteBatch.End();
                    break;
                case GameState.Start:
                    Graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);
                    Graphics.GraphicsDevice.Clear(Color.TransparentBlack);
                    // The flag tells the loading screen whether a controlling player has been
                    // chosen.
                    if (GameHelper.ControllingPlayer != null) loadingMenu.Draw(gameTime, spriteBatch, true); else loadingMenu.Draw(gameTime, spriteBatch, false);
                    startMenu.Draw(gameTime, spriteBatch);
                    Graphics.GraphicsDevice.SetRenderTarget(0, null);
                    spriteBatch.Begin();
                    spriteBatch.Draw(renderTarget.GetTexture(), new Rectangle(0, 0, ScreenSize.Width, ScreenSize.Height), Color.White);
                    spriteBatch.End();
                    break;
                case GameState.Menu:
                    Graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);
                    Graphics.GraphicsDevice.Clear(Color.TransparentBlack);
                    menuBackground.Draw(gameTime, spriteBatch);
                    Graphics.GraphicsDevice.SetRenderTarget(0, null);
                    if (renderTargetFront == null || renderTargetFront.IsContentLost)
                    {
                        renderTargetFront = new RenderTarget2D(Graphics.GraphicsDevice, 1280, 720, 1, Graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                           Graphics.GraphicsDevice.PresentationParameters.MultiSampleType, Graphics.GraphicsDevice.PresentationParameters.MultiSampleQuality, RenderTargetUsage.DiscardContents);
                    }
                    GraphicsDevice.SetRenderTarget(0, renderTargetFront);
                    GraphicsDevice.Clear(Color.TransparentBlack);


                    switch (CurrentMenu)
                    {
                        case menu.Main:
                            mainMenu.Draw(gameTime, spriteBatch);
                            break;
                        case menu.Scoreboard:
                            scoreboardMenu.Draw(gameTime, spriteBatch);
                            break;
                        case menu.Purchase:
                            purchase.Draw(gameTime, spriteBatch, false);
                            break;
                        case menu.Options:
                            optionsMenu.Draw(gameTime, spriteBatch);
                            break;
                        case menu.Help:
                            help.Draw(gameTime, spriteBatch);
                            break;
                        case menu.Games:
                            ourGames.Draw(gameTime, spriteBatch);
                            break;
                        case menu.Credits:
                            credits.Draw(gameTime, spriteBatch);
                            // The credits screen also draws grass in 3D, which needs 3D render
                            // states after the sprite drawing.
                            GameHelper.Enable3DDrawing(GraphicsDevice);
                            menuBackground.DrawGrass(gameTime, spriteBatch);
                            break;
                        case menu.Exit:
                            break;
                        default:
                            break;
                    };

                    // The layers are composed in order: the background target, then the 3D menu
                    // scene drawn directly, then the front target of menu sprites on top.
                    Graphics.GraphicsDevice.SetRenderTarget(0, null);
                    GraphicsDevice.Clear(Color.Black);
                    spriteBatch.Begin();
                    spriteBatch.Draw(renderTarget.GetTexture(), new Rectangle(0, 0, ScreenSize.Width, ScreenSize.Height), Color.White);
                    spriteBatch.End();
                    menuBackground.Draw3D(gameTime, spriteBatch);
                    spriteBatch.Begin();
                    spriteBatch.Draw(renderTargetFront.GetTexture(), new Rectangle(0, 0, ScreenSize.Width, ScreenSize.Height), Color.White);
                    spriteBatch.End();
                    break;


                case GameState.Gameplay:
                    gameplay.Draw(gameTime, spriteBatch); break;
            };

            #endregion

            // The bloom component is hidden so base.Draw never draws it. It runs here instead,
            // after the scene and before DrawNoBloom, so gameplay elements drawn afterwards stay
            // unbloomed.
            BloomComponent.Draw(gameTime);

            if (GameState == GameState.Gameplay)
            {
                gameplay.DrawNoBloom(spriteBatch);
            }

            #region Post Processing

            #region Set up the resolve target
            if (resolveTarget == null || resolveTarget.IsContentLost)
            {
                resolveTarget = new ResolveTexture2D(GraphicsDevice, ScreenSize.Width, ScreenSize.Height, 1, SurfaceFormat.Color);
            }
            // Copies the finished frame, including bloom and the no-bloom gameplay layer, into a
            // texture so the overlay pass can read it back as its input.
            GraphicsDevice.ResolveBackBuffer(resolveTarget);

            #endregion

            #region Setup the device, begin the multiply, draw the resolved target, render the overlay

            // SpriteBatch binds the texture it draws to sampler 0, so the overlay goes in slot 1
            // for the multiply effect to read next to the resolved frame.
            GraphicsDevice.Textures[1] = overlay; //This is the overlay - DONT CHANGE THIS LINE!!!

            // Blend mode None makes the multiplied image fully replace the back buffer instead of
            // blending over the frame it was taken from.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

            // In immediate mode SpriteBatch sets its own shader at Begin, so the effect begun after
            // it replaces that shader and the quad is drawn with the multiply shader active.
            multiply.Begin();
            multiply.CurrentTechnique.Passes[0].Begin();

            spriteBatch.Draw(resolveTarget, new Rectangle(0, 0, ScreenSize.Width, ScreenSize.Height), Color.White);
            spriteBatch.End();

            multiply.CurrentTechnique.Passes[0].End();
            multiply.End();

            #endregion

            #endregion


            base.Draw(gameTime);
        }
    }
}

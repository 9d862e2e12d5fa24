using System;
using System.IO;
using System.Reflection;
using System.Threading;
using AvatarOnslaught;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>
    /// Runs the real Main frame by frame on the stand-ins, with a fresh storage folder and pad One
    /// signed in, and presses buttons through the pad stand-in.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        public readonly Main Game;
        public readonly string StorageDir;

        public GameDriver()
        {
            StorageDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XNA_STORAGE_DIR", StorageDir);
            Guide.SimulateTrialMode = true;
            for (PlayerIndex p = PlayerIndex.Two; p <= PlayerIndex.Four; p++)
            {
                SignedInGamer.SignOut(p);
                GamePad.SetState(p, new GamePadState());
            }
            SignedInGamer.SignIn(PlayerIndex.One, "Player One");
            Release();
            // The game keeps its state in statics that a new Main does not reset.
            Main.GameState = GameState.Loading;
            Main.CurrentMenu = menu.Main;
            Main.isPaused = false;
            GameHelper.ControllingPlayer = null;
            Settings.Music = Settings.SFX = Settings.Rumble = true;
            // Enemy lanes and shots are random: a fixed seed makes every run play the same.
            GameHelper.Random = new Random(1);
            Game = new Main();
        }

        public string Frame
        {
            get { return GraphicsDevice.LastFrameLine; }
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Game.RunOneFrame();
        }

        public void StepUntil(Func<bool> done, int maxFrames = 20000)
        {
            for (int i = 0; !done(); i++)
            {
                if (i == maxFrames) throw new TimeoutException("condition not reached in " + maxFrames + " frames");
                Game.RunOneFrame();
            }
        }

        /// <summary>Holds the pad's state for one frame, then releases it for one frame.</summary>
        public void Hold(GamePadState state, PlayerIndex pad = PlayerIndex.One)
        {
            GamePad.SetState(pad, state);
            Step();
            Release(pad);
            Step();
        }

        public void Press(Buttons button, PlayerIndex pad = PlayerIndex.One)
        {
            Hold(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button), pad);
        }

        public void Release(PlayerIndex pad = PlayerIndex.One)
        {
            GamePad.SetState(pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0));
        }

        /// <summary>Loads, presses Start on pad One and waits for the main menu.</summary>
        public GameDriver ToMenu()
        {
            WaitForLoading();
            StepUntil(() => Main.GameState == GameState.Start);
            Press(Buttons.Start);
            StepUntil(() => Main.GameState == GameState.Menu);
            Step();
            return this;
        }

        /// <summary>From the main menu, A on Play and waits for the first frame of the game.</summary>
        public GameDriver ToGameplay()
        {
            ToMenu();
            Press(Buttons.A);
            Step();
            return this;
        }

        /// <summary>
        /// Starts the game and waits for its loading thread, which subscribes to the scoreboard last
        /// of all, without stepping frames, so loading takes no game time off the trial clock.
        /// </summary>
        public void WaitForLoading()
        {
            Step();
            if (!SpinWait.SpinUntil(() => Get<Delegate>(Get<object>(Game, "scoreboardMenu"), "Click") != null, 60000))
                throw new TimeoutException("loading did not finish");
        }

        public Gameplay Gameplay
        {
            get { return Get<Gameplay>(Game, "gameplay"); }
        }

        public WaveManager Waves
        {
            get { return Get<WaveManager>(Gameplay, "waveManager"); }
        }

        public Player Player
        {
            get { return Get<Player>(Gameplay, "player"); }
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)FindField(owner.GetType(), field).GetValue(owner);
        }

        public static void Set(object owner, string field, object value)
        {
            FindField(owner.GetType(), field).SetValue(owner, value);
        }

        static FieldInfo FindField(Type type, string field)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null) return info;
            }
            throw new MissingFieldException(field);
        }

        public void Dispose()
        {
            Game.Dispose();
            Guide.SimulateTrialMode = true;
            if (Directory.Exists(StorageDir)) Directory.Delete(StorageDir, true);
        }
    }
}

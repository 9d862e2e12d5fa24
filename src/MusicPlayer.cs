/*
 * Plays music cues and fades the music category's volume. A timer ramps between 0 and 2 seconds,
 * and the volume is set to timer / 2. ChangeSong starts a fade-out, and the queued cue starts once
 * the timer reaches zero. Update must be called every frame for fades, song changes and restarts
 * to happen.
 */
using Microsoft.Xna.Framework;

namespace AvatarOnslaught
{
    public class MusicPlayer
    {
        private float timer = 0;
        public bool FadeOut = false;
        private string nextSong = "";
        public bool songHasChanged = false;

        public MusicPlayer()
        {
        }

        public void PlaySong(string songName)
        {
            if (Settings.Music)
            {
                Main.SoundBank.PlayCue(songName);
            }
        }

        public void ChangeSong(string songName)
        {
            FadeOut = true;
            nextSong = songName;
            songHasChanged = true;
        }

        public void ChangeSong()
        {
        }

        public void Update(GameTime gameTime)
        {
            if (Settings.Music)
            {
                if (FadeOut)
                {
                    timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }

                // Clamping to 2 makes a full fade take two seconds; for example, a timer of 1
                // gives volume 0.5.
                if (timer > 2)
                {
                    timer = 2;
                }

                if (timer < 0)
                {
                    timer = 0;

                    // The song swaps only at silence: any cue still in use is stopped at once,
                    // then the next cue plays and the fade turns back up.
                    if (songHasChanged)
                    {
                        if (Main.SoundBank.IsInUse)
                        {
                            Main.MusicCategory.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                        }
                        Main.SoundBank.PlayCue(nextSong);
                        songHasChanged = false;
                        FadeOut = false;
                    }
                }
                // Restarts the "Music" cue whenever nothing in the sound bank is in use.
                if (!Main.SoundBank.IsInUse)
                {
                    Main.SoundBank.PlayCue("Music");
                }
                Main.MusicCategory.SetVolume(timer / 2.0f);
            }
            else
            {
                // With music disabled, anything playing is stopped and the volume is forced to
                // zero every frame.
                if (Main.SoundBank.IsInUse)
                {
                    Main.MusicCategory.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                } 
                Main.MusicCategory.SetVolume(0.0f);
            }

        }
    }
}

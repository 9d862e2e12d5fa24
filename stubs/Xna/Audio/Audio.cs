// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Audio: silent. Reads no files; XACT cues and categories are
// tracked in memory, sound effects have no length.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        Immediate
    }

    public enum SoundState
    {
        Playing,
        Stopped
    }

    public class AudioEngine
    {
        // The XACT project is not read; every cue is taken to be in the bank's music category.
        internal const string CueCategory = "Music";

        // Names of the categories of the cues now playing, one entry per cue, with the bank that plays it.
        internal readonly List<KeyValuePair<string, SoundBank>> playingCues = new List<KeyValuePair<string, SoundBank>>();

        public AudioEngine(string settingsFile)
        {
        }

        public void Update()
        {
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory(this, name);
        }
    }

    public struct AudioCategory
    {
        private AudioEngine engine;
        private string name;

        internal AudioCategory(AudioEngine engine, string name)
        {
            this.engine = engine;
            this.name = name;
        }

        public void Stop(AudioStopOptions options)
        {
            string stopped = name;
            lock (engine.playingCues)
            {
                engine.playingCues.RemoveAll(cue => cue.Key == stopped);
            }
        }

        public void SetVolume(float volume)
        {
        }
    }

    public class SoundBank
    {
        private AudioEngine engine;

        public SoundBank(AudioEngine audioEngine, string filename)
        {
            engine = audioEngine;
        }

        // A placeholder cue has no length: it plays until its category is stopped.
        public void PlayCue(string name)
        {
            lock (engine.playingCues)
            {
                engine.playingCues.Add(new KeyValuePair<string, SoundBank>(AudioEngine.CueCategory, this));
            }
        }

        public bool IsInUse
        {
            get
            {
                lock (engine.playingCues)
                {
                    return engine.playingCues.Exists(cue => cue.Value == this);
                }
            }
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }

    public sealed class SoundEffect
    {
        // Called by the content stand-in to make a silent placeholder for an asset.
        internal SoundEffect(string name)
        {
        }

        public bool Play()
        {
            return true;
        }

        public bool Play(float volume, float pitch, float pan)
        {
            return true;
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance();
        }
    }

    public sealed class SoundEffectInstance
    {
        private bool playing;

        internal SoundEffectInstance()
        {
            Volume = 1;
        }

        public float Volume { get; set; }
        public bool IsLooped { get; set; }

        // A blank sound has no length: only a looped instance keeps playing.
        public SoundState State
        {
            get { return playing && IsLooped ? SoundState.Playing : SoundState.Stopped; }
        }

        public void Play()
        {
            playing = true;
        }
    }
}

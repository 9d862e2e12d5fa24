// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Media.MediaPlayer: plays nothing, so always Stopped.
namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped
    }

    public static class MediaPlayer
    {
        public static MediaState State
        {
            get { return MediaState.Stopped; }
        }
    }
}

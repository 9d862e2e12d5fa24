// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// the back buffer size the game draws to.
namespace LGSE
{
    public struct ScreenSize
    {
        public int Width;
        public int Height;

        public ScreenSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}

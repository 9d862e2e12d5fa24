/*
 * Holds an integer width and height pair.
 */
namespace AvatarOnslaught
{
    class Size
    {
        public int Width;
        public int Height;
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}

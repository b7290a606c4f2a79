/*
 * Screen area: position, 16-bit width and height, and four edge coordinates.
 */
namespace App.Resources {
    internal struct ScreenRegion {
        public int X;
        public int Y;
        public short Width;
        public short Height;
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}

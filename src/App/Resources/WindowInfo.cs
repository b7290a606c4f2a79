/*
 * Window title, description, size and position, with size and position as signed integers.
 */
namespace App.Resources {
    internal struct WindowInfo {
        internal string Title;
        internal string Description;
        internal int Width;
        internal int Height;
        internal int X;
        internal int Y;
    }
}

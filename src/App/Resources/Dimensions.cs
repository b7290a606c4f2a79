/*
 * Width and height as unsigned 32-bit values, so neither can be negative.
 */
namespace App.Resources {
    internal struct Dimensions {
        internal uint Width;
        internal uint Height;
    }
}

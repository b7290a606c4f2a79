/*
 * Holds two unsigned 32-bit values, Start and End, as one range.
 */
namespace App.Resources {
    internal struct BlockRange {
        internal uint Start;
        internal uint End;
    }
}

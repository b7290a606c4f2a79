/*
 * Four unsigned 32-bit parts held together as one value.
 */
namespace App.Resources {
    internal struct Quad {
        internal uint Part1;
        internal uint Part2;
        internal uint Part3;
        internal uint Part4;
    }
}

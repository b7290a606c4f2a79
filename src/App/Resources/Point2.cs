/*
 * X and Y as unsigned 32-bit values, so neither can be negative.
 */
namespace App.Resources {
    internal struct Point2 {
        internal uint X;
        internal uint Y;
    }
}

/*
 * Two directions numbered from 1; the default value 0 names neither.
 */
namespace App.Resources {
    internal enum Direction : int {
        Forward = 1,
        Backward = 2,
    }
}

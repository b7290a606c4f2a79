/*
 * A 32-bit Value alongside separate 16-bit Major and Minor numbers.
 */
namespace App.Resources {
    internal struct FileVersion {
        internal uint Value;
        internal ushort Major;
        internal ushort Minor;
    }
}

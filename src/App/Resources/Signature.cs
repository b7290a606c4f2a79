/*
 * Timestamp and size plus four 16-bit version parts: major, minor, build, revision.
 */
namespace App.Resources {
    internal struct Signature {
        internal uint Timestamp;
        internal uint Size;
        internal ushort Major;
        internal ushort Minor;
        internal ushort Build;
        internal ushort Revision;
    }
}

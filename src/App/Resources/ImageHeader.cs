/*
 * Image header fields: an eight-byte Palette, then stride, size, offset, flags, pixel counts,
 * depth, planes and colours.
 */
namespace App.Resources {
    internal struct ImageHeader {
        public Bytes8 Palette;
        public uint Stride;
        public uint Size;
        public uint Offset;
        public uint Flags;
        public uint XPixels;
        public uint YPixels;
        public short Depth;
        public short Planes;
        public uint Colors;
    }
}

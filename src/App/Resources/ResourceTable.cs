/*
 * Packed table with version, count, flags, offset, size and seven Span bounds, 72 bytes in all.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Pack = 1 leaves no gaps: Bounds starts at byte 8, Offset at 16 and Left at 24.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct ResourceTable {
        public int Version;
        public ushort Count;
        public ushort Flags;
        public Span Bounds;
        public uint Offset;
        public uint Size;
        public Span Left;
        public Span Right;
        public Span Top;
        public Span Bottom;
        public Span Min;
        public Span Max;
    }
}

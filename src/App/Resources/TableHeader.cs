/*
 * Packed header of 224 bytes: version bytes, sizes and counts, reserved words, 16-bit settings,
 * four bounds, base and limit values, then the SlotGrid.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Pack = 1 fixes the offsets: Size at 4, Reserved1 at 20, Unit at 40, Left at 52, Level at 68,
    /// Base at 72 and Slots at 96.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct TableHeader {
        public ushort Signature;
        public byte Major;
        public byte Minor;
        public uint Size;
        public uint Offset;
        public uint Count;
        public uint Flags;
        public uint Reserved1;
        public uint Reserved2;
        public uint Reserved3;
        public uint Reserved4;
        public uint Reserved5;
        public ushort Unit;
        public ushort Scale;
        public ushort Shift;
        public ushort Mask;
        public ushort Style;
        public ushort Weight;
        public uint Left;
        public uint Top;
        public uint Right;
        public uint Bottom;
        public ushort Level;
        public ushort Group;
        public uint Base;
        public uint Limit;
        public uint Step;
        public uint Origin;
        public uint Extent;
        public uint Ratio;
        /// <summary>
        /// Slots fills the last 128 bytes, 96 to 223, so any field added before it shifts every
        /// slot.
        /// </summary>
        public SlotGrid Slots;
    }
}

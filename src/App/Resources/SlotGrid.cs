/*
 * Sixteen packed Span slots in fixed order, 128 bytes in all.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Each Span is 8 bytes, so slot n starts at 8 × (n − 1): ImportTable at 8, BaseRelocationTable
    /// at 40, ClrHeader at 112.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct SlotGrid {
        internal Span Slot1;
        internal Span ImportTable;
        internal Span Slot3;
        internal Span Slot4;
        internal Span Slot5;
        internal Span BaseRelocationTable;
        internal Span Slot7;
        internal Span Slot8;
        internal Span Slot9;
        internal Span Slot10;
        internal Span Slot11;
        internal Span Slot12;
        internal Span Slot13;
        internal Span Slot14;
        internal Span ClrHeader;
        internal Span Slot16;
    }
}

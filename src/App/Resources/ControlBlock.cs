/*
 * Five packed unsigned 32-bit fields forming a fixed 20-byte block.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Pack = 1 puts Checksum at byte 0 and Reserved at byte 16.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct ControlBlock {
        internal uint Checksum;
        internal uint Flags;
        internal uint Length;
        internal uint Offset;
        internal uint Reserved;
    }
}

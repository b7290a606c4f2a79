/*
 * Packed pair of unsigned 32-bit values, Low then High, 8 bytes in all.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct Span {
        public uint Low;
        public uint High;
    }
}

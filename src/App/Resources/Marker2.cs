/*
 * Packed wrapper around one unsigned 32-bit Tag, exactly 4 bytes.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct Marker2 {
        internal uint Tag;
    }
}

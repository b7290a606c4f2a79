/*
 * Four packed 16-bit margins, 8 bytes in all.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Pack = 1 puts Left at byte 0 and Bottom at byte 6.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct Margins {
        public ushort Left;
        public ushort Top;
        public ushort Right;
        public ushort Bottom;
    }
}

/*
 * Ten unsigned 16-bit columns packed with no padding, giving a fixed 20-byte block.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Pack = 1 keeps the fields back to back, so Column1 sits at byte 0 and Column10 at byte 18.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct ColumnSet {
        public ushort Column1;
        public ushort Column2;
        public ushort Column3;
        public ushort Column4;
        public ushort Column5;
        public ushort Column6;
        public ushort Column7;
        public ushort Column8;
        public ushort Column9;
        public ushort Column10;
    }
}

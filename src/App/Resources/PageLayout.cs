/*
 * Packed page layout of fourteen cells, margins, width, height, ten columns and flags, 64 bytes in
 * all.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// With Pack = 1 the cells fill bytes 0 to 27, Margins 28 to 35, Width and Height 36 to 39,
    /// Columns 40 to 59 and Flags 60 to 63.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct PageLayout {
        public ushort Cell1;
        public ushort Cell2;
        public ushort Cell3;
        public ushort Cell4;
        public ushort Cell5;
        public ushort Cell6;
        public ushort Cell7;
        public ushort Cell8;
        public ushort Cell9;
        public ushort Cell10;
        public ushort Cell11;
        public ushort Cell12;
        public ushort Cell13;
        public ushort Cell14;
        public Margins Margins;
        public ushort Width;
        public ushort Height;
        public ColumnSet Columns;
        public uint Flags;
    }
}

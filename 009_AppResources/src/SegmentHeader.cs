namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Packed header: id, then the file header and table header in order.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct SegmentHeader {
        public uint Id;
        public FileHeader Info;
        public TableHeader Details;
    }
}

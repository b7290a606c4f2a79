namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Packed PE32 NT headers: signature, then the file header and the optional header in order.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct SegmentHeader {
        public uint Signature;
        public FileHeader FileHeader;
        public TableHeader OptionalHeader;
    }
}

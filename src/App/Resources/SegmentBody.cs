namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Packed PE32+ NT headers: signature, file header and the 64-bit optional header.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct SegmentBody {
        public uint Signature;
        public FileHeader FileHeader;
        public OptionalHeader32 OptionalHeader;
    }
}

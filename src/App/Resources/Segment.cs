/*
 * Packed segment: a loaded flag followed by its header and its body.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct Segment {
        internal bool IsLoaded;
        internal SegmentHeader Header;
        internal SegmentBody Body;
    }
}

/*
 * Sequential Unicode layout for passing dialog values to native code.
 */
namespace App.Resources {
    #region Using directives

    using System.Runtime.InteropServices;

    #endregion

    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct ComDialogData {
        internal int Width;
        internal int Height;
        internal long Timestamp;
        /// <summary>
        /// Path crosses as a pointer to a null-terminated UTF-16 string, not as inline characters.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        internal string Path;
        internal int Mode;
    }
}

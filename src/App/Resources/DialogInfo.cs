/*
 * Sequential Unicode layout holding a size, flags, a Guid and two strings.
 */
namespace App.Resources {
    #region Using directives

    using System;
    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// CharSet.Unicode makes Title and Message marshal as UTF-16 strings.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct DialogInfo {
        internal int Size;
        internal int Flags;
        internal Guid Id;
        internal string Title;
        internal string Message;
    }
}

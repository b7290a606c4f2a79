/*
 * Combinable access-right bits, one power of two per right.
 */
namespace App.Resources {
    #region Using directives

    using System;

    #endregion

    [Flags]
    internal enum AccessFlags : int {
        Read = 1,
        Write = 2,
        Execute = 4,
        Delete = 8,
        Append = 16,
        Modify = 32,
        Admin = 64,
        /// <summary>
        /// Equals Read | Write | Execute: 1 + 2 + 4 = 7.
        /// </summary>
        ReadWrite = 7,
    }
}

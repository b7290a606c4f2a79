/*
 * Combinable file-access bits, one power of two per right.
 */
namespace App.Resources {
    #region Using directives

    using System;

    #endregion

    [Flags]
    internal enum FileAccessFlags : int {
        Read = 1,
        Write = 2,
        Execute = 4,
        Delete = 8,
        Append = 16,
        Modify = 32,
        Share = 64,
        Lock = 128,
        /// <summary>
        /// 255 covers the eight bits from Read to Lock but not Extra (256).
        /// </summary>
        Mask = 255,
        Extra = 256,
    }
}

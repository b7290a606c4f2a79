/*
 * Two combinable bits, Public (1) and Hidden (2); both together give 3.
 */
namespace App.Resources {
    #region Using directives

    using System;

    #endregion

    [Flags]
    internal enum ExportFlags : int {
        Public = 1,
        Hidden = 2,
    }
}

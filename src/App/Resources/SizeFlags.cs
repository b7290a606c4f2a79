/*
 * Combinable size bits: Small 1, Medium 2, Large 4.
 */
namespace App.Resources {
    #region Using directives

    using System;

    #endregion

    [Flags]
    internal enum SizeFlags : int {
        Small = 1,
        Medium = 2,
        Large = 4,
    }
}

/*
 * Sets an enabled state, an own Guid and a parent Guid.
 */
namespace App.Resources {
    #region Using directives

    using System;

    #endregion

    public interface IIdentifiable {
        void SetEnabled(bool _);
        void SetGuid(Guid _);
        void SetParentGuid(Guid _);
    }
}

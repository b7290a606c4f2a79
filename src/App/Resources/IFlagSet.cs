/*
 * Queries a flag by integer value, as set or as enabled.
 */
namespace App.Resources {
    #region Using directives


    #endregion

    public interface IFlagSet {
        bool IsSet(int _);
        bool IsEnabled(int _);
    }
}

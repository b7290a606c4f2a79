/*
 * Asks whether a table entry can be accepted and whether a named item can be opened or saved.
 */
namespace App.Resources {
    #region Using directives


    #endregion

    public interface IAcceptor {

        bool CanAccept(TableEntry _);
        bool CanOpen(string _);
        bool CanSave(string _);
    }
}

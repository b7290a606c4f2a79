/*
 * Supplies one value as an untyped object.
 */
namespace App.Resources {
    #region Using directives

	using JalveVex.ILOMD.Options;

    #endregion

    public interface IValueSource {
	    object GetValue();
    }
}

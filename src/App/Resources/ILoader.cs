/*
 * Loads from an ArrayList, with Initialize and Reset hooks.
 */
namespace App.Resources {
    #region Using directives

    using System.Collections;

    #endregion

	public interface ILoader {

		void Load(ArrayList _);

        void Initialize();

        void Reset();
    }
}

/*
 * Source of project data: root table entries, the solution and its projects, BoxedValue contexts
 * and a tag, plus Commit and Attach.
 */
namespace App.Resources {
    #region Using directives

	using  JalveVex.ILOMD.Options;

    #endregion

    public interface IProjectSource {
        [System.Runtime.CompilerServices.SpecialName]
        bool IsLoaded();

        /// <summary>
        /// Single and array getters come in pairs: GetRoot with GetRoots, GetProject with
        /// GetProjects, GetContext with GetContexts.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        TableEntry GetRoot();

        [System.Runtime.CompilerServices.SpecialName]
        TableEntry[] GetRoots();

        [System.Runtime.CompilerServices.SpecialName]
        BoxedValue GetContext();

        [System.Runtime.CompilerServices.SpecialName]
        Solution GetSolution();

        [System.Runtime.CompilerServices.SpecialName]
        Project[] GetProjects();

        [System.Runtime.CompilerServices.SpecialName]
        Project GetProject();

        [System.Runtime.CompilerServices.SpecialName]
        BoxedValue[] GetContexts();

        [System.Runtime.CompilerServices.SpecialName]
        object GetTag();
        void Commit();


		void Attach(TableEntry _);
	}
}

/*
 * Writes a root table entry and, for a project, a file and a header named by a string.
 */
namespace App.Resources {
    #region Using directives

    using JalveVex.ILOMD.Options;

    #endregion

	public interface IProjectWriter {

		void WriteRoot(TableEntry _);


		void WriteProjectFile(Project _, string _1);


		void WriteProjectHeader(Project _, string _1);
	}
}

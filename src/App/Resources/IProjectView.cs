/*
 * View that adds and removes projects and solutions, reports the selection, takes an IValueSource
 * and shows INodes.
 */
namespace App.Resources {
    #region Using directives

    using System.Windows.Forms;
    using JalveVex.ILOMD.Options;

    #endregion

	public interface IProjectView {

		void AddProject(Project _);


		void RemoveProject(Project _);


		void AddSolution(Solution _);

		void RemoveSolution(Solution _);

		object GetSelection();


		void SetValueSource(IValueSource _);


		/// <summary>
		/// Each Project maps to a Control through this get and set pair.
		/// </summary>
		Control GetProjectControl(Project _);
		void SetProjectControl(Project _, Control _1);

        void ShowNode(INode _);
	}
}

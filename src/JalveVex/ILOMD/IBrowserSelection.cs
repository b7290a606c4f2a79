using App.Resources;

namespace JalveVex.ILOMD
{
	/// <summary>
	/// The host's assembly browser and what is selected in it, for the plug-ins and panels.
	/// </summary>
	public interface IBrowserSelection
	{
		/// <summary>The browser control (an AssemblyBrowser).</summary>
		object GetBrowser();

		/// <summary>The item of the focused node; null where it shows no metadata item.</summary>
		TableEntry GetSelectedItem();

		/// <summary>The items of all selected nodes; null when none is selected.</summary>
		TableEntry[] GetSelectedItems();

		/// <summary>The project: the assemblies open in the browser.</summary>
		JalveVex.ILOMD.Options.Project GetProject();
	}
}

using App.Resources;

namespace Diagnostics.Tasks
{
	/// <summary>An assembly of the project (the assemblies open in the browser).</summary>
	internal class ProjectNode
	{
		private readonly BoxedValue assembly;

		public ProjectNode(BoxedValue assembly)
		{
			this.assembly = assembly;
		}

		public BoxedValue GetAssembly()
		{
			return assembly;
		}

		/// <summary>The assembly's file, whose Metadata() holds the tables the reports read.</summary>
		public PeFile GetModule()
		{
			return assembly.MetadataReader();
		}
	}

	/// <summary>A project node that names its source: the assembly's file.</summary>
	internal class ProjectItemNode : ProjectNode
	{
		public ProjectItemNode(BoxedValue assembly) : base(assembly)
		{
		}

		public string GetSourceName()
		{
			return System.IO.Path.GetFileName(GetAssembly().Location());
		}
	}

	/// <summary>The project's assemblies: the one the browser's selection is in, and all.</summary>
	internal interface IProjectNodeService
	{
		ProjectNode GetActiveNode();

		ProjectNode[] GetAllNodes();

		JalveVex.ILOMD.Options.Project GetProject();
	}

	/// <summary>
	/// The document area: the holder control of a named document (created when asked), and
	/// calls handed to the UI thread.
	/// </summary>
	internal interface IUiInvoker
	{
		object GetImplementation(string name, System.Guid uid, System.Type type, bool create);

		object Invoke(System.Delegate method, object[] args);
	}

	internal delegate void UpdateRefCtrlInfoTablePageDelegate(ViewNode view, System.Collections.Hashtable values);
}

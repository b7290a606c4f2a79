using System.Collections.Generic;
using System.IO;

namespace JalveVex.ILOMD.Options
{
	/// <summary>
	/// The project: the assemblies the user works on, named relative to its folder, and the folder
	/// its outputs are saved to.
	/// </summary>
	public partial class Project
	{
		private readonly string folder;
		public readonly List<AssemblyFileName> AssemblyList = new List<AssemblyFileName>();
		public string SaveToDirectory = string.Empty;

		public Project(string folder)
		{
			this.folder = folder;
		}

		/// <summary>The project's name: its assemblies' file names.</summary>
		public string GetName()
		{
			return string.Join(", ", AssemblyList.ConvertAll(assembly => Path.GetFileName(assembly.Name)));
		}

		/// <summary>The path relative to the project's folder as a full path.</summary>
		public string GetAbsolutePath(string path)
		{
			return Path.GetFullPath(Path.Combine(folder, path));
		}
	}

	/// <summary>An assembly of the project, by its file name.</summary>
	public partial class AssemblyFileName
	{
		public AssemblyFileName(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}

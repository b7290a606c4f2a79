using System.Collections;
using JalveVex.ILOMD.Options;

// What the decompiler manager's decompile-to-file path reads of the assemblies, only
// as far as it takes the manager to compile.
namespace App.Resources
{
	/// <summary>A namespace as a browser item; the browser's namespace nodes carry none, so nothing is one.</summary>
	internal interface NamespaceItem
	{
	}

	/// <summary>A referenced assembly by the file it resolves to.</summary>
	internal class ResourceEntry
	{
		private readonly string path;

		internal ResourceEntry(string path)
		{
			this.path = path;
		}

		public string GetPath()
		{
			return path;
		}
	}

	public partial class BoxedValue
	{
		/// <summary>The decompiler names an assembly by its assembly name (the row of the item gives none).</summary>
		public override string GetName()
		{
			return AssemblyName();
		}

		/// <summary>The referenced assemblies that resolve to a file.</summary>
		internal ResourceEntry[] GetReferences()
		{
			ArrayList entries = new ArrayList();
			foreach (AssemblyReference reference in GetAssemblyReferences())
			{
				BoxedValue assembly = ValueBoxer.LoadAssembly(reference);
				if (assembly != null)
					entries.Add(new ResourceEntry(assembly.Location()));
			}
			return (ResourceEntry[])entries.ToArray(typeof(ResourceEntry));
		}
	}

	public partial class ValueBoxer
	{
		/// <summary>Opens an assembly once and keeps it, unchecked.</summary>
		public static BoxedValue Load(string file)
		{
			return Load(file, false);
		}

		/// <summary>Opens an assembly of the project's once and keeps it, unchecked.</summary>
		public static BoxedValue Load(string file, Project project)
		{
			return Load(file, false);
		}
	}

	public partial class MetadataType
	{
		/// <summary>A type in a decompile map is written; the class selector leaves the unticked ones out of the map.</summary>
		public bool IsExcluded()
		{
			return false;
		}
	}
}

using System;
using System.IO;
using System.Reflection;
using App.Resources;

namespace App.Shared
{
	/// <summary>
	/// What the assembly locator asks of the program: the folders to search (those of the open
	/// assemblies and their subfolders), what a file is, and whether the user may be asked.
	/// </summary>
	public class ReferenceFolders : IAssemblyInfo
	{
		public AssemblyOptions Mode { get; set; }

		public string ResolveAlias(string name)
		{
			return ConversionUtilities.ExpandEnvironmentVariables(name);
		}

		/// <summary>The simple name a file stands for: its name without the extension.</summary>
		public string ResolveLocation(string name)
		{
			return Path.GetFileNameWithoutExtension(name);
		}

		public Version ParseVersion(string name)
		{
			return TypeNameFormatter.ParseAssemblyName(name).Version;
		}

		public AssemblyName ToAssemblyName(string name)
		{
			return AssemblyName.GetAssemblyName(name);
		}

		/// <summary>The folders of the open assemblies, each with its subfolders (a trailing *).</summary>
		public string[] ListEntries()
		{
			return Array.ConvertAll(ValueBoxer.GetResolveContext(), folder => folder + "*");
		}
	}
}

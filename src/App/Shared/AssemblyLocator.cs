using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;

namespace App.Shared
{
	public partial class AssemblyLocator
	{
		public partial class ProgramFilesPaths
		{
			/// <summary>
			/// The assembly's file in the program's folder under Program Files, or null when it is not there.
			/// </summary>
			public static string GetString(string assemblyTokenName, IAssemblyInfo senior)
			{
				AssemblyName name = TypeNameFormatter.ParseAssemblyName(assemblyTokenName);
				if (name == null || string.IsNullOrEmpty(name.Name) || ProgramFilesDirectory == null)
				{
					return null;
				}
				string file = Path.Combine(ProgramFilesDirectory, name.Name + DllExtension);
				return File.Exists(file) ? file : null;
			}
		}
	}

	/// <summary>
	/// The cache: each assembly's full name with the path the user or the search gave it; a name
	/// without a path is one the user cancelled. It is read from the settings file on first use.
	/// </summary>
	public partial class AssemblyNameCache
	{
		public static Hashtable GetPaths()
		{
			if (paths == null)
			{
				paths = new Hashtable();
				XmlDocument doc = XmlHelpers.LoadXmlDocument(configPath);
				XmlNode section = doc.DocumentElement.SelectSingleNode(sectionName);
				if (section != null)
				{
					foreach (XmlNode node in section.ChildNodes)
					{
						XmlAttribute name = node.Attributes[TextConstants.DEFAULT_colName];
						XmlAttribute path = node.Attributes[valueName];
						paths[name != null ? name.Value : XmlConvert.DecodeName(node.Name)] = path != null ? path.Value : null;
					}
				}
			}
			return paths;
		}

		public static void set_good(string assemblyTokenName, string path)
		{
			GetPaths()[assemblyTokenName] = path;
			HasChanges = true;
		}

		public static void set_bad(string assemblyTokenName)
		{
			GetPaths()[assemblyTokenName] = null;
			HasChanges = true;
		}
	}
}

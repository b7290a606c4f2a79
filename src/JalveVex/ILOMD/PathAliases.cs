using System;

namespace JalveVex.ILOMD
{
	/// <summary>Paths of a project's assemblies that name a folder by an alias (%variable%).</summary>
	internal static class PathAliases
	{
		internal static bool IsAlias(string path)
		{
			int start = path.IndexOf('%');
			return start != -1 && path.IndexOf('%', start + 1) != -1;
		}

		/// <summary>The path with each alias replaced by the folder it stands for.</summary>
		internal static string Expand(string path)
		{
			return Environment.ExpandEnvironmentVariables(path);
		}
	}
}

using System;
using System.IO;

namespace JalveVex.Utils
{
	internal static class PathUtilities
	{
		/// <summary>
		/// A path that can be written to: not empty, of valid characters, and an existing folder
		/// or a file in an existing folder.
		/// </summary>
		public static bool IsValidPath(string path)
		{
			if (string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				return false;
			try
			{
				string full = Path.GetFullPath(path);
				return Directory.Exists(full) || Directory.Exists(Path.GetDirectoryName(full));
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}

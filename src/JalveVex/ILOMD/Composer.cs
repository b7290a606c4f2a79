using System;
using System.IO;

namespace JalveVex.ILOMD
{
	/// <summary>Builds the names of the files and folders that decompiling to files writes.</summary>
	internal static class Composer
	{
		/// <summary>The longest full path the file system takes.</summary>
		private const int MaxPath = 259;

		/// <summary>A path with both kinds of separator turned into this system's, trimmed.</summary>
		internal static string PathFormat(string path)
		{
			return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).Trim();
		}

		/// <summary>Each of the characters in the text becomes an underscore.</summary>
		internal static string StringsReplace(string text, char[] characters)
		{
			foreach (char ch in characters)
			{
				text = text.Replace(ch, '_');
			}
			return text;
		}

		/// <summary>
		/// The file name, its name part shortened so that the full path in the folder stays within
		/// the longest path; the extension is kept.
		/// </summary>
		internal static string FitFileName(string folder, string fileName)
		{
			int room = MaxPath - Path.Combine(folder, fileName).Length;
			if (room >= 0)
			{
				return fileName;
			}
			string extension = Path.GetExtension(fileName);
			string name = Path.GetFileNameWithoutExtension(fileName);
			return name.Substring(0, Math.Max(1, name.Length + room)) + extension;
		}
	}
}

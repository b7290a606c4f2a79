/*
 * Provides MSBuild task helpers for semicolon-separated file lists. NormalizeInput turns entries
 * into full paths under the project file's folder, and DoPreValidation checks each entry and logs
 * the first failure at high importance. Normalizing first makes relative entries resolve against
 * the project folder rather than the process working directory when File.Exists runs.
 */
namespace JalveVex.Build.Tasks
{
	using System;
	using System.IO;
	using Microsoft.Build.Utilities;
	using Microsoft.Build.Framework;
	using System.Globalization;

	public class TaskBase : Task
	{
		#region fields
		internal static char InputSeperator = ';';
		/// <summary>
		/// Both entries include the leading dot, matching what Path.GetExtension returns.
		/// </summary>
		internal static string[] AllowedStrongKeyExtensions = new string[] { ".dll", ".exe" };
		#endregion

		#region public overriden methods
		public override bool Execute()
		{
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion

		#region private/internal methods
		/// <summary>
		/// Lowercases both sides, so ".DLL" matches ".dll"; a null or empty list accepts any
		/// extension.
		/// </summary>
		private static bool CheckForExtensions(string[] acceptableExtensions, string extension)
		{
			if (acceptableExtensions == null || acceptableExtensions.Length == 0)
			{
				return true;
			}

			string validExtension = extension.ToLower();
			for (int i = 0; i < acceptableExtensions.Length; ++i)
			{
				if (acceptableExtensions[i].ToLower().Equals(validExtension))
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region protected methods
		/// <summary>
		/// Checks run in order (empty name, existence, extension) and stop at the first failing
		/// entry.
		/// </summary>
		protected bool DoPreValidation(string input, string[] allowedExtensions)
		{
			if (input == null)
			{
				this.Log.LogMessage(MessageImportance.High, "Input is Null.");
				return false;
			}

			// A trailing separator, as in "a.dll;", yields an empty last entry that is rejected
			// below.
			string[] fileList = input.Split(InputSeperator);
			for (int i = 0; i < fileList.Length; ++i)
			{
				string file = fileList[i];
				if (file == null || file == string.Empty)
				{
					this.Log.LogMessage(MessageImportance.High, "File name (with index={0}) not specified.", i);
					return false;
				}
				if (!File.Exists(file))
				{
					this.Log.LogMessage(MessageImportance.High, "File {0} doesn't exists.", file);
					return false;
				}
				if (allowedExtensions != null && allowedExtensions.Length > 0)
				{
					string extension = Path.GetExtension(file);
					if (!CheckForExtensions(allowedExtensions, extension))
					{
						this.Log.LogMessage(MessageImportance.High, "FileName:{0}, has invalid extension, supported following extensions only: ({1})", file, string.Join(CultureInfo.InvariantCulture.TextInfo.ListSeparator, allowedExtensions));
						return false;
					}
				}
			}
			return true;
		}


		/// <summary>
		/// Null or empty input returns null, which DoPreValidation then reports as null input.
		/// </summary>
		protected string NormalizeInput(string input)
		{
			if (input == null || input == string.Empty)
			{
				return null;
			}

			string[] fileList = input.Split(InputSeperator);
			// Paths are combined with the project file's folder; rooted entries stay as given, and
			// "..\a.dll" collapses to a full path. An empty entry stays empty for DoPreValidation to
			// report.
			string projectPath = Path.GetDirectoryName(this.BuildEngine.ProjectFileOfTaskNode);
			for (int i = 0; i < fileList.Length; i++)
			{
				if (fileList[i].Length > 0)
					fileList[i] = System.IO.Path.GetFullPath(System.IO.Path.Combine(projectPath, fileList[i]));
			}

			// Rejoins with the same separator, keeping entry order and count.
			return string.Join(InputSeperator.ToString(), fileList);
		}
		#endregion
	}
}

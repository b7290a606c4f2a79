/*
 * Shared helpers for MSBuild tasks that take semicolon-separated file lists. ValidateFileList
 * checks that each entry is non-empty, exists on disk and, if extensions are given, has one of
 * them; it logs a high-importance message and returns false at the first failure. ResolvePaths
 * rewrites each entry against the project file's directory and joins the entries again.
 */
using System;
using System.IO;

using Microsoft.Build.Framework;
using T_Task = Microsoft.Build.Utilities.Task;

namespace JalveVex.Build.Tasks
{
    using T_String = System.String;

    public class TaskBase : T_Task
    {
        /// <summary>
        /// Throws on every call, so a usable task must override it.
        /// </summary>
        public override Boolean Execute()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Both ValidateFileList and ResolvePaths split on this character, and ResolvePaths also
        /// joins on it.
        /// </summary>
        internal static Char Separator = ';';
        internal static String[] AssemblyExtensions = new T_String[] { ".dll", ".exe" };

        /// <summary>
        /// A null or empty list accepts any extension. Otherwise the match ignores case: "App.EXE"
        /// gives ".EXE", which becomes ".exe" and matches AssemblyExtensions.
        /// </summary>
        static Boolean HasAllowedExtension(T_String[] extensions, T_String extension)
        {
            if (extensions == null || extensions.Length == 0)
                return true;
            T_String lowered = extension.ToLower();
            for (Int32 index = 0; index < extensions.Length; index++)
            {
                if (extensions[index].ToLower().Equals(lowered))
                    return true;
            }
            return false;
        }

        protected Boolean ValidateFileList(T_String fileList, T_String[] extensions)
        {
            if (fileList == null)
            {
                Log.LogMessage(MessageImportance.High, "Input is Null.");
                return false;
            }
            // Split keeps empty entries, so "a.dll;;b.dll" or a trailing ';' fails the empty-name
            // check.
            T_String[] files = fileList.Split(Separator);
            for (Int32 index = 0; index < files.Length; index++)
            {
                T_String file = files[index];
                if (file == null || file == String.Empty)
                {
                    Log.LogMessage(MessageImportance.High, "File name (with index={0}) not specified.", index);
                    return false;
                }
                if (!File.Exists(file))
                {
                    Log.LogMessage(MessageImportance.High, "File {0} doesn't exists.", file);
                    return false;
                }
                if (extensions != null && extensions.Length != 0)
                {
                    T_String extension = Path.GetExtension(file);
                    if (!HasAllowedExtension(extensions, extension))
                    {
                        Log.LogMessage(MessageImportance.High, "FileName:{0}, has invalid extension, supported following extensions only: ({1})", file,
                            String.Join(System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator, extensions));
                        return false;
                    }
                }
            }
            return true;
        }


        protected T_String ResolvePaths(T_String fileList)
        {
            if (fileList != null && fileList != String.Empty)
            {
                T_String[] files = fileList.Split(Separator);
                // Each entry is passed to MakeAbsolute with the directory of the project file
                // running this task.
                var projectDirectory = Path.GetDirectoryName(BuildEngine.ProjectFileOfTaskNode);

                for (int index = 0; index < files.Length; index++)
                {
                    files[index] = files[index].MakeAbsolute(projectDirectory);
                }
                // Keeps the input order. Null or empty input returns null, not an empty string.
                return String.Join(Separator.ToString(), files);
            }
            return null;
        }
    }
}

namespace App.Resources
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Helpers the metadata model shares: text of names and bytes, assembly file look-up and the
    /// text of exceptions.
    /// </summary>
    public class DiagnosticsHost
    {
        public static class ByteFormat
        {
            /// <summary>
            /// Control and other unprintable characters are written as \uXXXX so that obfuscated
            /// names stay readable; null stays null.
            /// </summary>
            public static string CleanName(string name)
            {
                if (name == null)
                {
                    return null;
                }
                StringBuilder result = new StringBuilder(name.Length);
                foreach (char c in name)
                {
                    if (char.IsControl(c) || char.IsWhiteSpace(c) && c != ' ' || char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.OtherNotAssigned)
                    {
                        result.Append("\\u").Append(((int)c).ToString("X4"));
                    }
                    else
                    {
                        result.Append(c);
                    }
                }
                return result.ToString();
            }

            /// <summary>
            /// The bytes as characters, each unprintable one shown as the replacement.
            /// </summary>
            public static string ToText(byte[] bytes, char replacement)
            {
                StringBuilder result = new StringBuilder(bytes.Length);
                foreach (byte b in bytes)
                {
                    result.Append(b >= 32 && b < 127 ? (char)b : replacement);
                }
                return result.ToString();
            }

            public static string ToHexString(byte[] bytes)
            {
                return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
            }

            public static string ToHexSeparated(byte[] bytes)
            {
                return BitConverter.ToString(bytes).Replace('-', ' ');
            }

            /// <summary>
            /// Encloses the text in the quote character, escaping the quote, the backslash and
            /// unprintable characters.
            /// </summary>
            public static string Quote(string text, char quote)
            {
                StringBuilder result = new StringBuilder().Append(quote);
                foreach (char c in text)
                {
                    if (c == quote || c == '\\')
                    {
                        result.Append('\\').Append(c);
                    }
                    else
                    {
                        result.Append(CleanName(c.ToString()));
                    }
                }
                return result.Append(quote).ToString();
            }
        }

        public static class AssemblyNameResolver
        {
            /// <summary>
            /// Finds the file of an assembly by its display name: in the given folders, then the
            /// folders of the loaded assemblies (context), then the runtime's folder and its
            /// Facades. Null when none has it, unless throwIfMissing.
            /// </summary>
            public static string Resolve(string assemblyName, string[] folders, string[] context, bool throwIfMissing)
            {
                string name = new System.Reflection.AssemblyName(assemblyName).Name;
                string runtime = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
                foreach (string[] list in new string[][] { folders, context, new string[] { runtime, Path.Combine(runtime, "Facades") } })
                {
                    if (list == null)
                    {
                        continue;
                    }
                    foreach (string folder in list)
                    {
                        foreach (string extension in new string[] { ".dll", ".exe" })
                        {
                            string file = Path.Combine(folder, name + extension);
                            if (File.Exists(file))
                            {
                                return file;
                            }
                        }
                    }
                }
                if (throwIfMissing)
                {
                    throw new FileNotFoundException(assemblyName);
                }
                return null;
            }
        }

        public static class ExceptionInfo
        {
            /// <summary>
            /// The exception's type, message and stack trace, with those of its inner exceptions.
            /// </summary>
            public static string GetDetails(Exception ex)
            {
                return ex.ToString();
            }
        }

        public static class ExceptionText
        {
            /// <summary>
            /// The messages of the exception and its inner exceptions, one per line.
            /// </summary>
            public static string Describe(Exception ex)
            {
                StringBuilder result = new StringBuilder();
                for (Exception e = ex; e != null; e = e.InnerException)
                {
                    result.AppendLine(e.Message);
                }
                return result.ToString().TrimEnd();
            }
        }
    }
}

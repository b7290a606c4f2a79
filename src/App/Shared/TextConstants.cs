using System;
using System.IO;

namespace App.Shared
{
	/// <summary>
	/// The texts of the shared helpers and dialogs, each holding what its name says.
	/// </summary>
	public static class TextConstants
	{
		public const string delimiter = ".";
		public const string namespace_divider = " : ";
		public const string nested_divider = "+";
		public const string name_divider = " ";
		public const string param_divider = ", ";
		public const string value_divider = ",";
		public const string open_string = "[";
		public const string close_string = "]";
		public const string array_suffix = "[]";
		public const string pointer_suffix = "*";
		public const string byref_suffix = "&";
		public const string NULL_C = "null";
		public const string void_name = "void";
		public const string string_name = "string";
		public const string bool_name = "bool";
		public const string char_name = "char";
		public const string sbyte_name = "sbyte";
		public const string byte_name = "byte";
		public const string short_name = "short";
		public const string ushort_name = "ushort";
		public const string int_name = "int";
		public const string uint_name = "uint";
		public const string long_name = "long";
		public const string ulong_name = "ulong";
		public const string float_name = "float";
		public const string double_name = "double";
		public const string decimal_name = "decimal";
		public const string AssemblyName_Version = "Version";
		public const string AssemblyName_Culture = "Culture";
		public const string AssemblyName_PublicKeyToken = "PublicKeyToken";
		public const string AssemblyName_CodeBase = "CodeBase";
		public const string DEFAULT_colName = "Name";
		public const string DEFAULT_colProduct = "Product";
		public const string DEFAULT_colPath = "Path";
		public const string DEFAULT_colToken = "Token";
		public const string option_txt_slow = "{0}: {1}\r\n{2}: {3}\r\n{4}: {5}\r\n{6}: {7}";
		public const string option_txt_fast = "{0}: {1}\r\n{2}: {3}\r\n{4}: {5}\r\n{6}: {7}\r\n{8}: {9}";
		public const string dialog_title = "Locate assembly";
		public const string program_files_folder = "Security";
		public const string invalid_node_name = "assembly";
		public const string cache_section = "AssemblyPaths";
		public const string cache_value = "path";
		/// <summary>The settings file that keeps the located assemblies' paths.</summary>
		public static readonly string cache_file = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Security"), "AssemblyPaths.xml");
	}
}

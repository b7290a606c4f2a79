namespace App
{
	/// <summary>
	/// The resource exporter's texts: its two table names (hidden texts, shown by their names) and
	/// the extension of the resource files it reads, upper case as it compares it.
	/// </summary>
	internal static partial class ResourceLookup
	{
		internal static object zn() { return "zn"; }

		internal static object zo() { return "zo"; }

		internal static object xv() { return "xv"; }
	}
}

namespace JalveVex.ILOMD
{
	/// <summary>Names of items as windows and files take them.</summary>
	internal static class NameHelper
	{
		/// <summary>The name without the spaces around it; none for null.</summary>
		internal static string Trim(string name)
		{
			return name == null ? string.Empty : name.Trim();
		}
	}
}

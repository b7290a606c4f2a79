/// <summary>
/// Texts the parts reach by descriptive names; each holds the words its name says.
/// </summary>
internal static partial class ResourceStrings
{
	internal static string GroupedValuesCaption() { return "Grouped values"; }
	internal static string GroupedValuesStatus() { return "Grouped values of {0}"; }
	internal static string FlaggedValuesCaption() { return "Flagged values"; }
	internal static string FlaggedValuesStatus() { return "Flagged values of {0}"; }
	internal static string ProjectReportCaption() { return "Project report"; }
	internal static string ProjectReportStatus() { return "Project report of {0}"; }
}

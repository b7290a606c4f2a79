namespace App
{
	/// <summary>
	/// What the program says about itself.
	/// </summary>
	internal static class AboutInfo
	{
		/// <summary>
		/// The demo version's notice in the engine's output; the build log adapter takes it out of
		/// the lines it passes on.
		/// </summary>
		internal const string DemoRestriction = " (demo restriction)";
	}
}

using System;

namespace JalveVex.ILOGUI
{
	[Flags]
	public enum InsertDecompilationOptions
	{
		None = 0,
		InsertDecompilerSyntaxScheme = 1
	}

	/// <summary>The host's settings that the plug-ins read.</summary>
	public class Settings
	{
		private InsertDecompilationOptions insertDecompilationOptions = InsertDecompilationOptions.InsertDecompilerSyntaxScheme;

		public InsertDecompilationOptions GetInsertDecompilationOptions()
		{
			return insertDecompilationOptions;
		}
	}
}

using System;

namespace JalveVex.ILOGUI
{
	[Flags]
	public enum InsertDecompilationOptions
	{
		None = 0,
		InsertDecompilerSyntaxScheme = 1
	}

	/// <summary>
	/// The settings of the program's window, which the host hands to its parts
	/// (IHostContext.GetSettings, IUserInterface.GetSettings).
	/// </summary>
	public class Settings
	{
		private InsertDecompilationOptions insertDecompilationOptions = InsertDecompilationOptions.InsertDecompilerSyntaxScheme;

		public InsertDecompilationOptions GetInsertDecompilationOptions()
		{
			return insertDecompilationOptions;
		}
	}
}

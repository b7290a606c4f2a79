using App.BuildLogging;
using Microsoft.Build.Framework;

namespace JalveVex.Build.Tasks
{
	/// <summary>
	/// Checks that each file of Files (';'-separated, relative to the project) exists and is a .dll or .exe.
	/// </summary>
	public class CheckAssemblies : TaskBase
	{
		[Required]
		public string Files { get; set; }

		public override bool Execute()
		{
			TaskLogAdapter messages = new TaskLogAdapter(Log);
			string input = NormalizeInput(Files);
			if (!DoPreValidation(input, AllowedStrongKeyExtensions))
			{
				return false;
			}
			messages.AddFormatted(input.Split(InputSeperator).Length + " file(s) checked: " + input, JalveVex.Common.SyntaxId.defaulttext);
			return true;
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using App;
using App.BuildLogging;
using JalveVex.Build.Tasks;
using Microsoft.Build.Framework;
using Xunit;

namespace Security.Tests
{
	public class BuildTaskTests : IBuildEngine
	{
		private readonly List<BuildMessageEventArgs> messages = new List<BuildMessageEventArgs>();
		private readonly string folder = Path.Combine(Path.GetTempPath(), "BuildTaskTests." + Guid.NewGuid().ToString("N"));

		/// <summary>A task as the examples' CheckAssemblies: normalises Files, then validates it, logging through TaskLogAdapter.</summary>
		private class CheckTask : TaskBase
		{
			public string Files;
			public override bool Execute()
			{
				string input = NormalizeInput(Files);
				bool ok = DoPreValidation(input, AllowedStrongKeyExtensions);
				new TaskLogAdapter(Log).AddLine(ok ? "checked" + AboutInfo.DemoRestriction : null);
				new TaskLogAdapter(Log).AddFormatted("done" + AboutInfo.DemoRestriction, JalveVex.Common.SyntaxId.defaulttext);
				return ok;
			}
		}

		[Theory]
		[InlineData("a.dll;b.EXE", true, "checked")]
		[InlineData("a.dll;missing.dll", false, "doesn't exists")]
		[InlineData("a.dll;c.txt", false, "invalid extension")]
		[InlineData("a.dll;", false, "(with index=1) not specified")]
		public void TheFileListIsValidatedAgainstTheProjectFolder(string files, bool valid, string message)
		{
			Directory.CreateDirectory(folder);
			foreach (string name in new[] { "a.dll", "b.EXE", "c.txt" })
				File.WriteAllText(Path.Combine(folder, name), "");
			Assert.Equal(valid, new CheckTask { BuildEngine = this, Files = files }.Execute());
			// The task's line loses the demo notice, the null line is dropped, formatted text is logged at High.
			Assert.Equal(2, messages.Count);
			Assert.Contains(message, messages[0].Message);
			Assert.DoesNotContain(AboutInfo.DemoRestriction, messages[0].Message);
			Assert.Equal(MessageImportance.High, messages[1].Importance);
		}

		public bool ContinueOnError { get { return false; } }
		public int LineNumberOfTaskNode { get { return 0; } }
		public int ColumnNumberOfTaskNode { get { return 0; } }
		public string ProjectFileOfTaskNode { get { return Path.Combine(folder, "check.proj"); } }
		public bool BuildProjectFile(string projectFileName, string[] targetNames, IDictionary globalProperties, IDictionary targetOutputs) { return false; }
		public void LogErrorEvent(BuildErrorEventArgs e) { }
		public void LogWarningEvent(BuildWarningEventArgs e) { }
		public void LogMessageEvent(BuildMessageEventArgs e) { messages.Add(e); }
		public void LogCustomEvent(CustomBuildEventArgs e) { }
	}
}

using System.IO;
using App;
using Xunit;

// The tests share the reader's settings and WinForms controls: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainWindowKeepsTheCommandLineFilesAndWritesToItsMessagesPane()
		{
			using (var form = new MainForm(new[] { "a.dll", "b.exe" }))
			{
				Assert.Equal(new[] { "a.dll", "b.exe" }, form.FilesToOpen);
				Assert.Same(form, form.GetService(typeof(System.IServiceProvider)));
				form.Messages.Add("one ");
				form.Messages.AddLine("line");
				form.Messages.AddFormatted("red", System.Drawing.Color.Red);
				Assert.Equal("one line" + System.Environment.NewLine + "red", form.Messages.Text.Replace("\n", System.Environment.NewLine));
				form.Messages.Clear();
				Assert.Equal("", form.Messages.Text);
			}
		}

		[Fact]
		public void FnvHashSeparatesNullFromEmptyAndFollowsFnv1a()
		{
			Assert.Equal(0u, FnvHash.ComputeHash(null));
			Assert.Equal(2166136261u, FnvHash.ComputeHash(""));
			Assert.Equal(0xE40C292Cu, FnvHash.ComputeHash("a"));
		}
	}
}

using System.Linq;
using System.IO;
using System.Windows.Forms;
using App;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using Xunit;

namespace Security.Tests
{
	public class CallTreeTests
	{

		private static NodeBase[] Paste(string text, params string[] openedLater)
		{
			using (var form = new MainForm(new[] { PeFileTests.SamplePath }))
			{
				form.OpenFiles(form.FilesToOpen);
				var control = new MethodTreeControl(form);
				form.OpenFiles(openedLater);
				var tree = (AssemblyBrowser)control.Controls["panel1"].Controls[0];
				// The focused node is reported to the host through the grid's window.
				tree.Handle.ToInt64();
				control.Controls["txt"].Text = text;
				((Button)control.Controls["btn"]).PerformClick();
				return tree.Rows.Items.Cast<NodeBase>().ToArray();
			}
		}

		private static string Token(string method)
		{
			return "0x" + typeof(Sample.Extra.Helper).GetMethod(method).MetadataToken.ToString("X8");
		}

		[Fact]
		public void PastedTraceLinesGiveTheCallTreeOfTheOutermostWithTheNextLineInBold()
		{
			BrowserNode greet = (BrowserNode)Paste("Helper --> Sample.dll\\Sample.Extra.Helper.Hello()\r\nHelper --> Sample.dll\\Sample.Extra.Helper.Greet(StringKeyword)").Single();
			Assert.Equal("Helper --> Sample.Extra.Helper.Greet(StringKeyword)", greet.Text);
			greet.Expanded = true;
			BrowserNode[] calls = greet.Items.Cast<BrowserNode>().ToArray();
			Assert.Equal(new[] { "Helper --> Sample.Extra.Helper.Hello()", "String --> System.String.Concat(StringKeyword, StringKeyword, StringKeyword)" }, calls.Select(n => n.Text));
			Assert.Equal(new[] { true, false }, calls.Select(n => n.IsBold));
		}

		[Fact]
		public void ATraceLineOfAnAssemblyOpenedAfterTheWindowWasMadeGetsItsTree()
		{
			NodeBase area = Paste("Shape --> SampleRef.dll\\SampleRef.Shape.Area()", Path.Combine(Path.GetDirectoryName(PeFileTests.SamplePath), "SampleRef.dll")).Single();
			Assert.Equal("Shape --> SampleRef.Shape.Area()", area.Text);
		}

		[Fact]
		public void AssemblyTokenLinesNestFromTheLastLineAndExpandToTheEnd()
		{
			NodeBase greet = Paste("!!\r\nSample;" + Token("Hello") + "\r\nSample;" + Token("Greet")).Single();
			Assert.Equal("Helper --> Sample.Extra.Helper.Hello()", greet.Items.Cast<NodeBase>().Single().Text);
		}

		[Theory]
		[InlineData("NoSuch;0x06000001", "Assembly 'NoSuch' not found in project or solution references")]
		[InlineData("Sample;0x06009999", "Class 'Sample' not found in member '0x06009999'. Check spelling")]
		[InlineData("Sample;Hello", "Class 'Sample' not found in member 'Hello'. Check spelling")]
		public void AnAssemblyTokenLineThatNamesNothingIsShownAsNotFound(string line, string shown)
		{
			Assert.Equal(shown, Paste("!!\r\n" + line).Single().Text);
		}

		[Fact]
		public void ATraceLineOfNoKnownTypeGivesNoTree()
		{
			Assert.Empty(Paste("at Sample.Extra.Helper.Greet(String name) in C:\\src\\Widgets.cs:line 12"));
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using Search;
using Xunit;

namespace Security.Tests
{
	/// <summary>Find in the active view (FindDialog) and the assembly search (AssemblySearchPanel).</summary>
	public class SearchTests
	{

		private static T Get<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		private static void Click(Form form, string menu, string item)
		{
			((ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(m => m.Text == menu).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == item)).PerformClick();
		}

		/// <summary>Runs a find and gives the messages it showed.</summary>
		private static List<string> Find(Control panel, string text, bool wholeWords = false, bool caseSensitive = false, bool up = false)
		{
			var shown = new List<string>();
			Action<string> display = UiFeedback.Display;
			UiFeedback.Display = shown.Add;
			try
			{
				Get<TextBox>(panel, "_searchStringEdit").Text = text;
				Get<CheckBox>(panel, "_wholeWords").Checked = wholeWords;
				Get<CheckBox>(panel, "_ignoreCase").Checked = caseSensitive;
				Get<RadioButton>(panel, up ? "_up" : "_down").Checked = true;
				Get<Button>(panel, "_find").PerformClick();
			}
			finally
			{
				UiFeedback.Display = display;
			}
			return shown;
		}

		[Fact]
		public void FindInTheBrowserGoesDownUpAndWrapsAndSaysWhenThereIsNone()
		{
			using (var form = new MainForm(new[] { PeFileTests.SamplePath }))
			{
				form.Show();
				form.Browser.Rows.Items[0].Expanded = true;
				Click(form, "&Search", "&Find...");
				FindDialog panel = form.Controls.Find("_", true).OfType<FindDialog>().Single();

				Find(panel, "sample");
				Assert.Same(form.Browser.Rows.Items[0], form.Browser.Selected);
				Find(panel, "sample");
				Assert.Equal("Sample", form.Browser.Selected.Text);
				Find(panel, "sample");
				Assert.Equal("Sample.Extra", form.Browser.Selected.Text);
				Find(panel, "sample", up: true);
				Assert.Equal("Sample", form.Browser.Selected.Text);
				Assert.Equal(new[] { UiFeedback.NotFoundMessage }, Find(panel, "nowhere"));
				Assert.Equal("Sample", form.Browser.Selected.Text);
			}
		}

		/// <summary>Rows: 0 "Alpha", 1 "beta", 2 "Alphabet", 3 "ALPHA x"; -1 is no selection or not found.</summary>
		[Theory]
		[InlineData("alpha", false, false, false, -1, 0)] // down from no selection: the first row
		[InlineData("alpha", false, false, true, -1, 3)] // up from no selection: the last row
		[InlineData("alpha", false, false, false, 0, 2)] // down skips the selected row
		[InlineData("alpha", false, false, true, 2, 0)] // up
		[InlineData("alpha", false, false, false, 3, 0)] // wraps past the last row
		[InlineData("alpha", false, false, true, 0, 3)] // wraps past the first row going up
		[InlineData("alpha", true, false, false, 0, 0)] // whole word: only the selected row, found again
		[InlineData("ALPHA", false, true, false, 0, 3)] // case-sensitive
		[InlineData("gamma", false, false, false, 1, -1)] // none
		[InlineData("alpha", true, true, false, -1, -1)] // none, from no selection
		public void GridSearchRules(string text, bool wholeWords, bool caseSensitive, bool up, int selected, int expected)
		{
			using (var form = new Form())
			{
				var grid = new AdvGrid { Dock = DockStyle.Fill };
				grid.Columns.Items.Add(new Column("Name", "Name"));
				foreach (string row in new[] { "Alpha", "beta", "Alphabet", "ALPHA x" })
					grid.Rows.Items.Add(new NodeBase(row));
				var panel = new FindDialog(null, grid) { Dock = DockStyle.Top };
				form.Controls.Add(grid);
				form.Controls.Add(panel);
				form.Show();
				if (selected >= 0)
					grid.Selected = grid.Rows.Items[selected];

				List<string> shown = Find(panel, text, wholeWords, caseSensitive, up);
				Assert.Equal(expected == -1 ? new[] { UiFeedback.NotFoundMessage } : new string[0], shown);
				Assert.Equal(expected == -1 ? selected : expected, grid.Selected == null ? -1 : grid.Rows.Items.IndexOf(grid.Selected));
			}
		}

		[Theory]
		[InlineData("run", false, false, false, 0)] // down from the start, any case
		[InlineData("run", true, true, false, 11)] // whole word and case: not "Run", not "runner"
		[InlineData("run", false, false, true, 11)] // up from the start wraps to the last
		[InlineData("walk", false, false, false, -1)] // none
		public void EditorSearchRules(string text, bool wholeWords, bool caseSensitive, bool up, int expected)
		{
			using (var form = new Form())
			{
				var editor = new SyntaxDocument(null) { Dock = DockStyle.Fill, Text = "Run runner run" };
				var panel = new FindDialog(null, editor) { Dock = DockStyle.Top };
				form.Controls.Add(editor);
				form.Controls.Add(panel);
				form.Show();

				List<string> shown = Find(panel, text, wholeWords, caseSensitive, up);
				Assert.Equal(expected == -1 ? new[] { UiFeedback.NotFoundMessage } : new string[0], shown);
				Assert.Equal(expected == -1 ? "" : "run", editor.Selection.SelectedText.ToLower());
				Assert.Equal(Math.Max(expected, 0), editor.Position.X);
			}
		}

		[Fact]
		public void UpInATextBoxWrapsToTheEnd()
		{
			using (var form = new Form())
			{
				var box = new RichTextBox { Dock = DockStyle.Fill, Text = "a run" };
				var panel = new FindDialog(null, box) { Dock = DockStyle.Top };
				form.Controls.Add(box);
				form.Controls.Add(panel);
				form.Show();

				Assert.Empty(Find(panel, "run", up: true));
				Assert.Equal(2, box.SelectionStart);
			}
		}

		[Fact]
		public void AssemblySearchListsEachHitAndAHitSelectsItsNodeInTheBrowser()
		{
			using (var form = new MainForm(new[] { PeFileTests.SamplePath }))
			{
				form.Show();
				Click(form, "&Search", "&Search assemblies...");
				Get<TextBox>(form, "mBrowserResult").Text = "Run";
				Get<Button>(form, "mFindNext").PerformClick();
				AdvGrid hits = Get<AdvGrid>(form, "fGrid");
				Assert.Equal(new[] { "Run|IWidget", "Run|Widget", "Sample.IWidget.Run|Gadget" }, hits.Rows.Items.Cast<NodeBase>().Select(n => n[0] + "|" + n[1].ToString().Split(new[] { "Separator" }, StringSplitOptions.None).Last()).OrderBy(s => s));

				hits.Selected = hits.Rows.Items.Cast<NodeBase>().First(n => n[1].ToString().EndsWith("SeparatorWidget"));
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(hits, new object[] { new KeyEventArgs(Keys.Return) });
				var selected = (MethodNode)form.Browser.Selected;
				Assert.Equal("Run", selected.Item.Name());
				Assert.Equal("Widget", ((MemberDescriptor)selected.ConnectedTo).DeclaringType.Name());

				Get<TextBox>(form, "mBrowserResult").Text = "";
				Get<Button>(form, "mFindNext").PerformClick();
				Assert.Equal(3, hits.Rows.Items.Count);
			}
		}

		[Theory]
		[InlineData("widget", false, false, "IWidget Widget")] // types only, part of the name, any case
		[InlineData("widget", true, false, "Widget")] // the whole name
		[InlineData("Name", false, true, "get_Name Name get_Name Name Sample.IWidget.get_Name Sample.IWidget.Name")] // members too
		[InlineData("Run", true, false, "")] // members left out
		public void BrowserSearchRules(string text, bool wholeName, bool inNames, string expected)
		{
			var browser = new AssemblyBrowser();
			browser.AddAssembly(PeFileTests.SamplePath);
			BrowserNode[] found = NodeSearcher.SearchForNodes(browser, text, wholeName, inNames);
			Assert.Equal(expected, string.Join(" ", found.Select(n => n.Item.Name())));
		}
	}
}

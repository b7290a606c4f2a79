using System.Drawing;
using System.Reflection;
using System.Drawing.Printing;
using System.Windows.Forms;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Printing;
using Xunit;

namespace Security.Tests
{
	/// <summary>FlyGrid's view: rows under scrolling, editing, tab order and page splitting.</summary>
	public class FlyGridViewTests
	{
		private class TestGrid : FlyGrid
		{
			public bool Tab(bool forward) => ColumnNodeTabSelection(forward);
			public void Click(NodeBase node, int col) => OnNodeClick(ActivePort, node, col);
		}

		private static TestGrid MakeGrid(Form form, int rows)
		{
			var grid = new TestGrid { Dock = DockStyle.Fill };
			grid.Columns.Items.AddRange(new Column[] { new HierachyColumn("Name", "Name"), new Column("Size", "Size"), new Column("Note", "Note") });
			for (int i = 0; i < rows; i++)
				grid.Rows.Items.Add(new NodeBase("n" + i, i, ""));
			form.ClientSize = new Size(400, 200);
			form.Controls.Add(grid);
			form.Show();
			return grid;
		}

		[Fact]
		public void RowsMapToNodesUnderScrolling()
		{
			using (var form = new Form())
			{
				var grid = MakeGrid(form, 40);
				FlyGridViewPort port = grid.ActivePort;
				int pitch = grid.Rows.DefaultRowHeight + 1;
				Point firstRow = new Point(60, grid.Columns.HeadersHeight + pitch / 2);
				Assert.Equal("n0", port.HitTest(firstRow).Node.Text);

				port.SetTopRow(10);
				Assert.Equal("n10", port.HitTest(firstRow).Node.Text);
				Assert.Equal("n12", port.HitTest(new Point(60, firstRow.Y + 2 * pitch)).Node.Text);
				Assert.Equal(grid.Columns.HeadersHeight + 2 * pitch, port.InternalGetRectangle(12, port.Bounds).Y);

				// Scrolling past the end stops with the last page full.
				port.SetTopRow(1000);
				Assert.Equal(40 - port.VisibleRowsCount, port.TopRow);
				grid.Selected = grid.Rows.Items[0];
				Assert.Equal(0, port.TopRow);
			}
		}

		/// <summary>Clicks as "row" (plain), "C row" (Control) or "S row" (Shift).</summary>
		[Theory]
		[InlineData(true, "1 C3", "n1 n3")]
		[InlineData(true, "1 C3 C1", "n3")]
		[InlineData(true, "1 S3", "n1 n2 n3")]
		[InlineData(true, "1 C3 S5", "n3 n4 n5")]
		[InlineData(true, "1 S3 4", "n4")]
		[InlineData(false, "1 C3 S5", "n5")]
		public void ClicksSelectByModifierKeysOnlyWithMultiSelect(bool multiSelect, string clicks, string selected)
		{
			using (var form = new Form())
			{
				var grid = MakeGrid(form, 6);
				if (multiSelect)
					grid.Options |= GridOptions.MultiSelect;
				foreach (string click in clicks.Split(' '))
				{
					Keys keys = click[0] == 'C' ? Keys.Control : click[0] == 'S' ? Keys.Shift : Keys.None;
					grid.FocusNodeBy(grid.ActivePort, grid.Rows.Items[click[click.Length - 1] - '0'], 0, keys);
				}
				var names = new System.Collections.Generic.List<string>();
				foreach (NodeBase node in grid.Rows.Items)
					if (node.Selected)
						names.Add(node.Text);
				Assert.Equal(selected, string.Join(" ", names));
			}
		}

		[Fact]
		public void ExpandedNestedGridIsPaintedInItsRowAndOwnsItsRows()
		{
			using (var form = new Form())
			{
				var grid = MakeGrid(form, 3);
				var nested = new NestedGridNode(grid, "nested", 0, "") { NestedHeight = 50 };
				nested.NestedColumns.Items.Add(new Column("File", "File"));
				nested.NestedRows.Items.Add(new NodeBase("inner"));
				grid.Rows.Items.Add(nested);
				grid.Rows.Items.Add(new NodeBase("after", 0, ""));
				nested.Expanded = true;
				form.Refresh();
				Application.DoEvents();

				FlyGridViewPort port = grid.ActivePort, inner = nested.NestedInternal;
				Rectangle holderRow = port.InternalGetRectangle(3, port.Bounds);
				Assert.Equal(new Rectangle(port.Bounds.X + port.RowHeaderWidth + grid.Rows.HeadersWidth, port.Bounds.Y + holderRow.Y + grid.Rows.DefaultRowHeight,
					port.GetClientRect(port.Bounds).Width - port.RowHeaderWidth - grid.Rows.HeadersWidth, nested.NestedHeight), inner.Bounds);
				Assert.Same(nested, port.HitTest(new Point(60, holderRow.Bottom - 2)).Node);
				Assert.Equal("after", port.HitTest(new Point(60, holderRow.Bottom + 2)).Node.Text);
				Assert.Same(inner, grid.GetPort(nested.NestedRows.Items[0]));
				Assert.Equal("inner", inner.HitTest(new Point(30, nested.NestedColumns.HeadersHeight + 3)).Node.Text);
			}
		}

		[Fact]
		public void EditsCommitConvertedValuesAndEscapeCancels()
		{
			using (var form = new Form())
			{
				var grid = MakeGrid(form, 3);
				NodeBase node = grid.Rows.Items[1];
				Column size = grid.Columns.Items[1];
				grid.Focus();
				grid.Selected = node;
				grid.FocusRow(grid.ActivePort, 1, 1);
				Assert.True(grid.Editor.Visible);
				Assert.Equal("1", grid.Editor.Text);

				grid.Editor.Focus();
				grid.Editor.Text = "7";
				Assert.True(grid.OnEscape(grid.Editor));
				Assert.Equal("1", grid.Editor.Text);
				Assert.Equal(1, size.GetValue(node));

				grid.Editor.Text = "7";
				Assert.True(grid.Commit());
				Assert.Equal(7, size.GetValue(node));
				Assert.True(node.Modified);

				// Text the cell's type can't take is refused and the value stays.
				grid.Editor.Text = "seven";
				Assert.False(grid.Commit());
				Assert.Equal(7, size.GetValue(node));

				// Down in the editor of a row without children goes to the next row.
				grid.OnEscape(grid.Editor);
				Raise(grid.Editor, "OnKeyDown", new KeyEventArgs(Keys.Down));
				Assert.Equal(2, grid.Rows.FocusedRow);

				// A click on another row, then one in its editor within the double-click time, is
				// a double click: it spins the value.
				grid.Options |= GridOptions.SpinCellValueOnDblClick;
				size.EditorStyle = EditorStyle.Spin;
				grid.Click(node, 1);
				Raise(grid.Editor, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
				Assert.Equal(8, size.GetValue(node));
			}
		}

		private static void Raise(Control control, string handler, System.EventArgs e)
		{
			typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
		}

		[Fact]
		public void DialogButtonClickAndDropDownPickReachTheCell()
		{
			using (var form = new Form())
			{
				var grid = MakeGrid(form, 3);
				Column size = grid.Columns.Items[1], note = grid.Columns.Items[2];
				note.EditorStyle = EditorStyle.Dialog;
				grid.DialogButtonClick += (s, port, column, node) => column.SetValue(node, "from dialog");
				grid.Focus();
				grid.Selected = grid.Rows.Items[1];
				grid.FocusRow(grid.ActivePort, 1, 2);
				var click = new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0);
				Raise(grid.DialogButton, "OnMouseDown", click);
				Raise(grid.DialogButton, "OnMouseUp", click);
				Assert.Equal("from dialog", note.GetValue(grid.Rows.Items[1]));

				// A drop-down of numbers: the item picked is stored as a number.
				size.EditorStyle = EditorStyle.DropDown;
				size.ValueList = new object[] { 10, 20, 30 };
				grid.FocusRow(grid.ActivePort, 1, 1);
				var pick = new Timer { Interval = 50 };
				pick.Tick += delegate
				{
					pick.Stop();
					grid.DropDownListBox.ClickedIndex = 2;
					grid.OnListClick(grid.DropDownListBox, System.EventArgs.Empty);
				};
				pick.Start();
				grid.PopupDialog(grid.ActivePort, 1, 1);
				Assert.Equal(30, size.GetValue(grid.Rows.Items[1]));
			}
		}

		[Fact]
		public void TabMovesAlongColumnsThenRowsAndBackFromTheAddNewRow()
		{
			using (var form = new Form())
			{
				var grid = MakeGrid(form, 2);
				grid.Rows.Items.Add(new AddNewNode());
				grid.Selected = grid.Rows.Items[0];
				Assert.True(grid.Tab(true));
				Assert.Equal(1, grid.Columns.CurrentColumn);
				grid.Tab(true);
				grid.Tab(true);
				Assert.Equal(1, grid.Rows.FocusedRow);
				Assert.Equal(0, grid.Columns.CurrentColumn);

				grid.Selected = grid.Rows.Items[2];
				grid.Columns.CurrentColumn = 0;
				Assert.True(grid.Tab(false));
				Assert.Equal(1, grid.Rows.FocusedRow);
				Assert.Equal(2, grid.Columns.CurrentColumn);
			}
		}

		[Fact]
		public void PrintSplitsColumnsIntoPagesUpToEndColumn()
		{
			using (var form = new Form())
			{
				var grid = MakeGrid(form, 3);
				foreach (Column c in grid.Columns.Items)
					c.Width = 400;
				var settings = new PrintSettings { Options = PrintOptions.None, EndCol = 1 };
				var printer = new GridPrinter(grid.ActivePort, settings);
				var preview = new PreviewPrintController();
				printer.PrintDocument.PrintController = preview;
				printer.PrintDocument.Print();
				Assert.Equal(2, preview.GetPreviewPageInfo().Length);

				settings.EndCol = -1;
				printer.PrintDocument.Print();
				Assert.Equal(3, preview.GetPreviewPageInfo().Length);
			}
		}
	}
}

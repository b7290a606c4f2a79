using System;
using System.Drawing;
using System.Windows.Forms;

using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Printing;

// FlyGrid in a window: expand (+/- or double-click), select, edit a cell (Note: text, Kind:
// drop-down, Owner: dialog button, Size: spin), group and filter (toolbar or the Kind header's
// filter button), sort (click a header) and open the print preview. Ctrl-click and Shift-click
// select several rows; "Archive" expands to a grid of its own.
static class Program
{
	[STAThread]
	static void Main()
	{
		Application.EnableVisualStyles();
		Application.Run(new DemoForm());
	}
}

class DemoForm : Form
{
	private readonly FlyGrid grid = new FlyGrid();
	private readonly Column kind, owner;

	public DemoForm()
	{
		Text = "FlyGrid demo";
		ClientSize = new Size(820, 460);
		HierachyColumn name = new HierachyColumn("Name", "Name") { Width = 220, ShowCheckBoxes = true };
		kind = new Column("Kind", "Kind") { Width = 110, EditorStyle = EditorStyle.DropDown, AllowFiltering = true,
			ValueList = new object[] { "Folder", "Document", "Image" } };
		Column size = new Column("Size", "Size") { Width = 80, EditorStyle = EditorStyle.Spin, TextAlign = ContentAlignment.MiddleRight };
		owner = new Column("Owner", "Owner") { Width = 130, EditorStyle = EditorStyle.Dialog };
		Column note = new Column("Note", "Note") { Width = 220 };
		grid.Columns.Items.AddRange(new Column[] { name, kind, size, owner, note });

		NodeBase docs = new NodeBase("Documents", "Folder", 3, "ann", "");
		docs.Items.Add(new NodeBase("report.txt", "Document", 12, "ann", "draft"));
		docs.Items.Add(new NodeBase("plan.txt", "Document", 4, "bob", ""));
		NodeBase photos = new NodeBase("Photos", "Folder", 2, "bob", "");
		photos.Items.Add(new NodeBase("sea.png", "Image", 640, "bob", "holiday"));
		photos.Items.Add(new NodeBase("hill.png", "Image", 512, "ann", ""));
		NestedGridNode archive = new NestedGridNode(grid, "Archive", "Folder", 2, "ann", "a grid of its own");
		archive.NestedColumns.Items.AddRange(new Column[] { new Column("File", "File") { Width = 160 }, new Column("Year", "Year") { Width = 80 } });
		archive.NestedRows.Items.AddRange(new NodeBase[] { new NodeBase("old.txt", 2019), new NodeBase("older.txt", 2015) });
		grid.Rows.Items.AddRange(new NodeBase[] { docs, photos, archive, new NodeBase("readme.txt", "Document", 1, "ann", "") });
		grid.Options |= GridOptions.MultiSelect;
		docs.Expanded = true;
		grid.Dock = DockStyle.Fill;
		grid.DialogButtonClick += OnDialogButton;

		ToolStrip bar = new ToolStrip();
		bar.Items.Add("Expand all", null, delegate { grid.Rows.ExpandAll(); });
		bar.Items.Add("Group by Kind", null, delegate { grid.Rows.Group(GroupOptions.SeparateGroups | GroupOptions.IncludeColumnName, kind); });
		bar.Items.Add("Group by Kind, Owner", null, delegate { grid.Rows.Group(GroupOptions.SeparateGroups, kind, owner); });
		bar.Items.Add("Ungroup", null, delegate { grid.Rows.Ungroup(); });
		bar.Items.Add("Only images", null, delegate { kind.Filter = new Filter(ConditionOperator.Equals, "Image"); });
		bar.Items.Add("No filter", null, delegate { kind.Filter = null; });
		bar.Items.Add("Print preview", null, delegate { grid.Print(new PrintSettings { Header = "\tFlyGrid demo", Footer = "\tPage %PN% of %PC%" }); });
		Controls.Add(grid);
		Controls.Add(bar);
	}

	/// <summary>The Owner column's dialog: a small form that edits the value.</summary>
	private void OnDialogButton(object sender, FlyGridViewPort port, Column column, NodeBase node)
	{
		using (Form dialog = new Form())
		{
			TextBox box = new TextBox { Text = column.GetTextValue(node), Dock = DockStyle.Top };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			dialog.Text = column.Caption;
			dialog.ClientSize = new Size(240, 60);
			dialog.Controls.Add(box);
			dialog.Controls.Add(ok);
			dialog.AcceptButton = ok;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				column.SetValue(node, box.Text);
			}
		}
	}
}

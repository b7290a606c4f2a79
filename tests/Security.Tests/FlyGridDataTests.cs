using System.Collections.Generic;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using Xunit;

namespace Security.Tests
{
	/// <summary>FlyGrid's data model: the node tree, rows, grouping and filtering.</summary>
	public class FlyGridDataTests
	{
		private readonly FlyGrid grid = new FlyGrid();
		private readonly Column name = new HierachyColumn("Name", "Name");
		private readonly Column kind = new Column("Kind", "Kind");
		private readonly Column owner = new Column("Owner", "Owner");

		public FlyGridDataTests()
		{
			grid.Columns.Items.AddRange(new[] { name, kind, owner });
			grid.Rows.Items.AddRange(new[] {
				new NodeBase("a", "Doc", "ann"), new NodeBase("b", "Doc", "bob"),
				new NodeBase("c", "Img", "bob"), new NodeBase("d", null, "ann") });
		}

		private List<string> Shown()
		{
			var shown = new List<string>();
			for (int row = 0; row < grid.Rows.GetRowCount(); row++)
				shown.Add(name.GetTextValue(grid.Rows.GetNodeFromRow(row)));
			return shown;
		}

		private List<string> Leaves(NodeBase parent)
		{
			var leaves = new List<string>();
			foreach (NodeBase n in parent.Items)
			{
				if (n is ISeparatorNode) leaves.AddRange(Leaves(n));
				else leaves.Add(n.Text);
			}
			return leaves;
		}

		[Fact]
		public void TreeRowsFollowExpandingAndNavigationWalksAllNodes()
		{
			NodeBase a = grid.Rows.Items[0];
			a.Items.Add(new NodeBase("a1", "Doc", "ann"));
			Assert.Equal(new[] { "a", "b", "c", "d" }, Shown());
			a.Expanded = true;
			Assert.Equal(new[] { "a", "a1", "b", "c", "d" }, Shown());
			Assert.Equal(1, grid.Rows.GetRowFromNode(a.Items[0]));
			Assert.Equal("a1", a.GetNext().Text);
			Assert.Equal("a1", grid.Rows.Items[1].GetPrev().Text);
			Assert.Equal("d", grid.Rows.RootNode.GetLast().Text);
			Assert.Equal(1, a.Items[0].Level);

			// Nodes that leave the tree are no longer focused.
			grid.Selected = a.Items[0];
			grid.Rows.Items.Clear();
			Assert.Null(grid.Selected);
		}

		[Fact]
		public void GroupingByOneAndTwoColumnsKeepsEveryRowAndUngroupRestoresThem()
		{
			// d's kind is null: it gets a group of its own, captioned empty.
			grid.Rows.Group(GroupOptions.SeparateGroups, kind);
			Assert.Equal(new[] { "Doc", "Img", "" }, Shown().FindAll(s => s == "Doc" || s == "Img" || s == ""));
			Assert.Equal(new[] { "a", "b", "c", "d" }, Leaves(grid.Rows.RootNode));

			grid.Rows.Ungroup();
			grid.Rows.Group(GroupOptions.SeparateGroups, kind, owner);
			// Doc holds a single node (a) when b arrives with another owner: b must not be dropped.
			Assert.Equal(new[] { "a", "b", "c", "d" }, Leaves(grid.Rows.RootNode));
			Assert.Equal(new[] { "ann", "bob" }, new[] { grid.Rows.Items[0].Items[0].Text, grid.Rows.Items[0].Items[1].Text });

			grid.Rows.Ungroup();
			Assert.Equal(new[] { "a", "b", "c", "d" }, Shown());
		}

		[Fact]
		public void FiltersEqualsBlankAndNonBlankAndRecheckGroupHeads()
		{
			kind.Filter = new Filter(ConditionOperator.Equals, "Doc");
			Assert.Equal(new[] { "a", "b" }, Shown());
			kind.Filter = new Filter(FilterMode.Blanks);
			Assert.Equal(new[] { "d" }, Shown());
			kind.Filter = new Filter(ConditionOperator.NonBlank, null);
			Assert.Equal(new[] { "a", "b", "c" }, Shown());
			kind.Filter = null;
			Assert.Equal(4, grid.Rows.GetRowCount());

			grid.Rows.Group(GroupOptions.SeparateGroups, kind);
			kind.Filter = new Filter(ConditionOperator.Equals, "Img");
			Assert.Equal(new[] { "Img", "c" }, Shown());
			// The Doc head was hidden with all its rows; it must come back with them.
			kind.Filter = new Filter(ConditionOperator.Equals, "Doc");
			Assert.Equal(new[] { "Doc", "a", "b" }, Shown());
		}

		[Fact]
		public void ReplacingAColumnRaisesRemovedThenInserted()
		{
			var events = new List<string>();
			grid.Columns.Items.ColumnRemoved += (i, c) => events.Add("removed " + ((Column)c).Caption);
			grid.Columns.Items.ColumnInserted += (i, c) => events.Add("inserted " + ((Column)c).Caption);
			grid.Columns.Items[1] = new Column("Type", "Kind");
			Assert.Equal(new[] { "removed Kind", "inserted Type" }, events);
			Assert.Null(kind.Owner);
			Assert.Equal("Doc", grid.Columns.Items[1].GetTextValue(grid.Rows.Items[0]));
		}
	}
}

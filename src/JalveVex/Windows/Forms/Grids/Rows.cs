using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using JalveVex.Collections;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Grids
{
	/// <summary>
	/// The grid's rows: the node tree under the root, the list of rows shown (expanded and not
	/// filtered nodes in tree order), focus, selection and update batching.
	/// </summary>
	public class Rows
	{
		private FlyGrid grid;
		private Columns columns;
		private RootNode root;
		private List<NodeBase> rows = new List<NodeBase>();
		private Dictionary<NodeBase, int> rowOfNode = new Dictionary<NodeBase, int>();
		private bool dirty = true;
		private int updateCount;
		private NodeBase focusedNode;
		private ArrayList selection = new ArrayList();
		internal NodeBase anchorNode;
		public Column AnchorCol;
		public RowsOptions Options = RowsOptions.ShowIndicators;
		public int DefaultRowHeight = 18;
		public int HeadersWidth = 18;
		public Color HeadersColor = SystemColors.Control;

		public Rows(FlyGrid grid, Columns columns)
		{
			this.grid = grid;
			this.columns = columns;
			RootNode = new RootNode();
		}

		public FlyGrid FlyGrid
		{
			get { return grid; }
		}

		public Columns Columns
		{
			get { return columns; }
		}

		/// <summary>The invisible node whose children are the top-level rows.</summary>
		public NodeBase RootNode
		{
			get { return root; }
			set
			{
				root = (RootNode)value;
				root.rows = this;
				OnNodesChanged();
			}
		}

		public NodeCollection Items
		{
			get { return root.Items; }
		}

		#region Row list

		public void ResetNodes()
		{
			dirty = true;
		}

		/// <summary>Called on every change of the tree: rebuilds the rows later and redraws.</summary>
		internal void OnNodesChanged()
		{
			dirty = true;
			if (updateCount == 0 && grid != null)
			{
				foreach (NodeBase node in selection.ToArray())
				{
					if (node.Owner != root)
					{
						SetSelected(node, false);
					}
				}
				if (focusedNode != null && focusedNode.Owner != root)
				{
					SetFocusedNode(null);
				}
				grid.OnRowsChanged();
			}
		}

		private void Build()
		{
			if (!dirty)
			{
				return;
			}
			dirty = false;
			rows.Clear();
			rowOfNode.Clear();
			if (root.HasChildren)
			{
				AddRows(root.Items);
			}
		}

		private void AddRows(NodeCollection nodes)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				NodeBase node = nodes[i];
				if (node == null || node.Filtered)
				{
					continue;
				}
				rowOfNode[node] = rows.Count;
				rows.Add(node);
				if (node.Expanded && node.HasChildren)
				{
					AddRows(node.Items);
				}
			}
		}

		public int GetRowCount()
		{
			Build();
			return rows.Count;
		}

		public bool HasNodes
		{
			get { return GetRowCount() > 0; }
		}

		public NodeBase GetNodeFromRow(int row)
		{
			Build();
			return row >= 0 && row < rows.Count ? rows[row] : null;
		}

		public int GetRowFromNode(NodeBase node)
		{
			Build();
			int row;
			return node != null && rowOfNode.TryGetValue(node, out row) ? row : -1;
		}

		/// <summary>The row's height: an expanded nested grid row holds its grid below its cells.</summary>
		internal int InternalGetRowHeight(int row)
		{
			NestedGridNode nested = GetNodeFromRow(row) as NestedGridNode;
			return nested != null && nested.Expanded ? DefaultRowHeight + nested.NestedHeight : DefaultRowHeight;
		}

		#endregion

		#region Focus and selection

		public NodeBase FocusedNode
		{
			get { return focusedNode; }
		}

		public int FocusedRow
		{
			get { return GetRowFromNode(focusedNode); }
		}

		/// <summary>
		/// Focuses a shown node (or none); the focused node becomes the only selected one unless
		/// it is part of a multiple selection. False when the node is not shown.
		/// </summary>
		public bool SetFocusedNode(NodeBase node)
		{
			return SetFocusedNode(node, null);
		}

		/// <param name="keys">The modifier keys of the user's click or move, or null when the
		/// program focuses the node. With GridOptions.MultiSelect, Control adds or removes the node
		/// and makes it the anchor, and Shift selects the rows from the anchor to it; a plain click
		/// or move selects the node alone.</param>
		internal bool SetFocusedNode(NodeBase node, Keys? keys)
		{
			if (node != null && GetRowFromNode(node) == -1)
			{
				return false;
			}
			if (node == focusedNode && !keys.HasValue)
			{
				return true;
			}
			bool multi = node != null && keys.HasValue && grid != null && (grid.Options & GridOptions.MultiSelect) != 0;
			NodeBase old = focusedNode;
			focusedNode = node;
			if (multi && (keys.Value & Keys.Shift) != 0 && anchorNode != null && GetRowFromNode(anchorNode) != -1)
			{
				ClearSelection(true);
				int from = GetRowFromNode(anchorNode), to = GetRowFromNode(node);
				for (int row = Math.Min(from, to); row <= Math.Max(from, to); row++)
				{
					SetSelected(GetNodeFromRow(row), true);
				}
			}
			else if (multi && (keys.Value & Keys.Control) != 0)
			{
				SetSelected(node, !node.Selected);
				anchorNode = node;
				grid.Invalidate();
			}
			else if (node != null && (keys.HasValue || !HasMultipleSelection(node)))
			{
				ClearSelection(multi);
				SetSelected(node, true);
				anchorNode = node;
			}
			if (grid != null && node != old)
			{
				grid.InvalidateNode(grid.ActivePort, old);
				grid.InvalidateNode(grid.ActivePort, node);
				grid.OnNodeFocusChange(node);
			}
			return true;
		}

		public ArrayList SelectionList
		{
			get { return selection; }
		}

		public bool HasSelection
		{
			get { return selection.Count > 0; }
		}

		/// <summary>True when the node is one of several selected nodes.</summary>
		public bool HasMultipleSelection(NodeBase node)
		{
			return selection.Count > 1 && selection.Contains(node);
		}

		internal void SetSelected(NodeBase node, bool value)
		{
			if (node.Selected == value)
			{
				return;
			}
			node.SetState(NodeState.Selected, value);
			if (value)
			{
				selection.Add(node);
			}
			else
			{
				selection.Remove(node);
			}
			if (grid != null)
			{
				grid.InvalidateNode(grid.ActivePort, node);
			}
		}

		public void ClearSelection(bool invalidate)
		{
			ClearSelection(invalidate, false);
		}

		/// <summary>Unselects every node, or every node but the focused one.</summary>
		public void ClearSelection(bool invalidate, bool keepFocused)
		{
			foreach (NodeBase node in selection.ToArray())
			{
				if (!(keepFocused && node == focusedNode))
				{
					SetSelected(node, false);
				}
			}
			if (invalidate && grid != null)
			{
				grid.Invalidate();
			}
		}

		public void RevertChanges(NodeBase node)
		{
			node.RevertChanges();
		}

		#endregion

		#region Updates

		public bool IsUpdating
		{
			get { return updateCount > 0; }
		}

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0)
			{
				OnNodesChanged();
			}
		}

		#endregion

		#region Tree operations

		/// <summary>Expands every node, loading children through NodeExpandChanging on the way.</summary>
		public void ExpandAll()
		{
			BeginUpdate();
			try
			{
				SetExpanded(root.Items, true);
			}
			finally
			{
				EndUpdate();
			}
		}

		private void SetExpanded(NodeCollection nodes, bool value)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				NodeBase node = nodes[i];
				if (node.HasChildren)
				{
					node.Expanded = value;
					SetExpanded(node.Items, value);
				}
			}
		}

		/// <summary>Sorts the nodes of every level by a column's values.</summary>
		public void Sort(Column column, SortOrder order)
		{
			if (order == SortOrder.None)
			{
				return;
			}
			int sign = order == SortOrder.Ascending ? 1 : -1;
			UniversalComparer values = new UniversalComparer();
			Sort(root, Comparer<object>.Create((x, y) => sign * values.Compare(column.GetValue((NodeBase)x), column.GetValue((NodeBase)y))));
			OnNodesChanged();
		}

		private void Sort(NodeBase node, IComparer comparer)
		{
			if (!node.HasChildren)
			{
				return;
			}
			ArrayList list = node.Items.InnerList as ArrayList;
			if (list != null)
			{
				list.Sort(comparer);
			}
			foreach (NodeBase child in node.Items)
			{
				Sort(child, comparer);
			}
		}

		/// <summary>Groups the top-level rows by the values of one or more columns.</summary>
		public void Group(GroupOptions options, params Column[] columns)
		{
			new NodeGrouper(this, options).Group(columns);
		}

		/// <summary>Puts every grouped row back at the top level and drops the group nodes.</summary>
		public void Ungroup()
		{
			BeginUpdate();
			try
			{
				new NodeGrouper(this).Ungroup(root);
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>Marks the nodes that fail the columns' filters; marked nodes are not shown.</summary>
		public void ApplyFilter()
		{
			new NodeFilter(this).FilterNodes();
			OnNodesChanged();
		}

		#endregion
	}
}

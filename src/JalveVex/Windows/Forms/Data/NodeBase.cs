using System;
using System.Collections;

using JalveVex.Collections;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms.Data
{
	/// <summary>State bits of a node; Focused is not stored, it is the rows' focused node.</summary>
	[Flags]
	public enum NodeState
	{
		None = 0,
		Expanded = 0x1,
		Selected = 0x2,
		Checked = 0x4,
		Grayed = 0x8,
		Filtered = 0x10,
		Modified = 0x20,
		HasChildren = 0x40,
	}

	/// <summary>A row of the grid: its cells, its child nodes and its state.</summary>
	public class NodeBase
	{
		private object[] values;
		private object[] originalValues;
		private NodeCollection items;
		internal NodeBase parent;
		private NodeState state;
		private bool radioCheck;
		private object tag;

		public NodeBase()
		{
		}

		/// <summary>Cell values in the order of the grid's field map (column order).</summary>
		public NodeBase(params object[] values)
		{
			this.values = values;
		}

		#region Cells

		/// <summary>The cell at a field map index; out of range reads give null.</summary>
		public object this[int index]
		{
			get { return values != null && index >= 0 && index < values.Length ? values[index] : null; }
			set
			{
				if (index < 0)
				{
					return;
				}
				if (values == null || index >= values.Length)
				{
					object[] grown = new object[index + 1];
					if (values != null)
					{
						values.CopyTo(grown, 0);
					}
					values = grown;
				}
				values[index] = value;
			}
		}

		public virtual object GetCellValue(Column column)
		{
			return this[column.Owner != null ? column.Owner.FieldMapIndexOf(column) : -1];
		}

		/// <summary>
		/// Sets a cell; the first change keeps the values it replaced so RevertChanges can put
		/// them back, and marks the node modified.
		/// </summary>
		public virtual void SetCellValue(Column column, object value)
		{
			int index = column.Owner != null ? column.Owner.FieldMapIndexOf(column) : -1;
			if (index < 0 || Equals(this[index], value))
			{
				return;
			}
			if (originalValues == null)
			{
				originalValues = values != null ? (object[])values.Clone() : new object[0];
			}
			this[index] = value;
			Modified = true;
			Invalidate();
		}

		/// <summary>Puts back the values held before the first change.</summary>
		public virtual void RevertChanges()
		{
			if (originalValues != null)
			{
				values = originalValues;
				originalValues = null;
			}
			Modified = false;
			Invalidate();
		}

		/// <summary>The text of the first cell.</summary>
		public virtual string Text
		{
			get { return this[0] as string; }
			set
			{
				this[0] = value;
				Invalidate();
			}
		}

		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		#endregion

		#region Tree

		public NodeCollection Items
		{
			get
			{
				if (items == null)
				{
					items = CreateItems();
				}
				return items;
			}
		}

		protected virtual NodeCollection CreateItems()
		{
			VirtualRootNode root = Owner as VirtualRootNode;
			return root != null ? new VirtualNodeCollection(root, this) : new NodeCollection(this);
		}

		/// <summary>True when the node's text is drawn in bold.</summary>
		public virtual bool IsBold
		{
			get { return false; }
		}

		/// <summary>True when the node has child nodes, or was told it has some not yet loaded.</summary>
		public bool HasChildren
		{
			get { return (items != null && items.Count > 0) || GetState(NodeState.HasChildren); }
			set
			{
				SetState(NodeState.HasChildren, value);
				Invalidate();
			}
		}

		public NodeBase Parent
		{
			get { return parent; }
		}

		/// <summary>The root the node hangs under (the node itself when it has no parent).</summary>
		public NodeBase Owner
		{
			get
			{
				NodeBase n = this;
				while (n.parent != null)
				{
					n = n.parent;
				}
				return n;
			}
		}

		public Rows Rows
		{
			get
			{
				RootNode root = Owner as RootNode;
				return root != null ? root.rows : null;
			}
		}

		public FlyGrid FlyGrid
		{
			get { return Rows != null ? Rows.FlyGrid : null; }
		}

		/// <summary>Depth below the root: 0 for a top-level node.</summary>
		public int Level
		{
			get
			{
				int level = -1;
				for (NodeBase n = parent; n != null; n = n.parent)
				{
					level++;
				}
				return level;
			}
		}

		public bool HasAsParent(NodeBase node)
		{
			for (NodeBase n = parent; n != null; n = n.parent)
			{
				if (n == node)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>The first child.</summary>
		public NodeBase GetFirst()
		{
			return items != null && items.Count > 0 ? items[0] : null;
		}

		/// <summary>The last node of the subtree in tree order (the deepest last child).</summary>
		public NodeBase GetLast()
		{
			NodeBase n = this;
			while (n.items != null && n.items.Count > 0)
			{
				n = n.items[n.items.Count - 1];
			}
			return n == this ? null : n;
		}

		/// <summary>The next node in tree order, over collapsed nodes too; null after the last.</summary>
		public NodeBase GetNext()
		{
			NodeBase first = GetFirst();
			if (first != null)
			{
				return first;
			}
			for (NodeBase n = this; n.parent != null; n = n.parent)
			{
				NodeCollection siblings = n.parent.Items;
				int index = siblings.IndexOf(n);
				if (index + 1 < siblings.Count)
				{
					return siblings[index + 1];
				}
			}
			return null;
		}

		/// <summary>The previous node in tree order; null before the first.</summary>
		public NodeBase GetPrev()
		{
			if (parent == null)
			{
				return null;
			}
			int index = parent.Items.IndexOf(this);
			if (index > 0)
			{
				NodeBase prev = parent.Items[index - 1];
				NodeBase last = prev.GetLast();
				return last != null ? last : prev;
			}
			return parent.parent != null ? parent : null;
		}

		#endregion

		#region State

		public bool GetState(NodeState flag)
		{
			return (state & flag) != 0;
		}

		public void SetState(NodeState flag, bool value)
		{
			if (value)
			{
				state |= flag;
			}
			else
			{
				state &= ~flag;
			}
		}

		/// <summary>
		/// Expanding asks NodeExpandChanging first, so children can be loaded, then rebuilds the
		/// rows.
		/// </summary>
		public bool Expanded
		{
			get { return GetState(NodeState.Expanded); }
			set
			{
				if (value == Expanded)
				{
					return;
				}
				Rows rows = Rows;
				if (rows != null && rows.FlyGrid != null)
				{
					rows.FlyGrid.OnNodeExpandChanging(this);
				}
				SetState(NodeState.Expanded, value);
				if (rows != null)
				{
					rows.OnNodesChanged();
				}
			}
		}

		public bool Selected
		{
			get { return GetState(NodeState.Selected); }
			set
			{
				if (Rows != null)
				{
					Rows.SetSelected(this, value);
				}
				else
				{
					SetState(NodeState.Selected, value);
				}
			}
		}

		public bool Focused
		{
			get { return Rows != null && Rows.FocusedNode == this; }
		}

		public bool Checked
		{
			get { return GetState(NodeState.Checked); }
			set
			{
				if (value == Checked)
				{
					return;
				}
				SetState(NodeState.Checked, value);
				Invalidate();
				if (FlyGrid != null)
				{
					FlyGrid.OnNodeCheckedChange(this);
				}
			}
		}

		public bool Grayed
		{
			get { return GetState(NodeState.Grayed); }
			set
			{
				SetState(NodeState.Grayed, value);
				Invalidate();
			}
		}

		public bool RadioCheck
		{
			get { return radioCheck; }
			set { radioCheck = value; }
		}

		public bool Filtered
		{
			get { return GetState(NodeState.Filtered); }
			set
			{
				SetState(NodeState.Filtered, value);
				if (Rows != null)
				{
					Rows.OnNodesChanged();
				}
			}
		}

		public bool Modified
		{
			get { return GetState(NodeState.Modified); }
			set
			{
				SetState(NodeState.Modified, value);
				if (!value)
				{
					originalValues = null;
				}
			}
		}

		private void Invalidate()
		{
			Rows rows = Rows;
			if (rows != null && rows.FlyGrid != null && !rows.IsUpdating)
			{
				rows.FlyGrid.InvalidateNode(rows.FlyGrid.ActivePort, this);
			}
		}

		#endregion
	}

	/// <summary>The invisible node that holds a grid's top-level nodes.</summary>
	public class RootNode : NodeBase
	{
		internal Rows rows;
	}

	/// <summary>
	/// A root whose rows are asked for on demand: the count and each node come from the overrides.
	/// </summary>
	public class VirtualRootNode : RootNode
	{
		protected internal virtual int OnGetCount(NodeBase holder)
		{
			return 0;
		}

		protected internal virtual NodeBase OnGetNode(NodeBase holder, int index)
		{
			return null;
		}
	}

	/// <summary>A node that only separates or heads other nodes; it has no cells of its own.</summary>
	public interface ISeparatorNode
	{
	}

	/// <summary>The row a new node is typed into.</summary>
	public interface IAddNewNode
	{
	}

	/// <summary>A node that holds a grid of its own.</summary>
	public interface INestedGridNode
	{
	}

	/// <summary>The root of a nested grid, and the node that holds it.</summary>
	public interface INestedRoot
	{
		NodeBase Holder { get; }
	}

	/// <summary>The root of a nested grid's rows.</summary>
	internal class NestedRootNode : RootNode, INestedRoot
	{
		private readonly NodeBase holder;

		internal NestedRootNode(NodeBase holder)
		{
			this.holder = holder;
		}

		public NodeBase Holder
		{
			get { return holder; }
		}
	}

	/// <summary>A node whose cells can't be edited.</summary>
	public interface IReadOnlyNode
	{
	}

	/// <summary>The heading node of one group, captioned with the group's key.</summary>
	public class GroupNode : NodeBase, ISeparatorNode
	{
		private string caption;

		/// <param name="column">When given, the caption starts with the column's caption.</param>
		public GroupNode(string key, Column column)
		{
			this.caption = column != null ? column.Caption + ": " + key : key;
			Expanded = true;
		}

		public override string Text
		{
			get { return caption; }
		}

		/// <summary>The caption shows in the tree column only.</summary>
		public override object GetCellValue(Column column)
		{
			return column is HierachyColumn ? caption : null;
		}
	}

	public class AddNewNode : NodeBase, IAddNewNode
	{
	}

	/// <summary>
	/// A row that, expanded, shows a grid of its own (NestedColumns, NestedRows) in a port inside
	/// the row, NestedHeight pixels high, below the row's own cells.
	/// </summary>
	public class NestedGridNode : NodeBase, INestedGridNode
	{
		internal FlyGridViewPort NestedInternal;
		public int NestedHeight = 120;

		public NestedGridNode(FlyGrid grid, params object[] values)
			: base(values)
		{
			Columns columns = new Columns(grid);
			NestedInternal = new FlyGridViewPort(grid, false, new Rows(grid, columns), columns) { holder = this };
			NestedRows.RootNode = new NestedRootNode(this);
			HasChildren = true;
		}

		public Columns NestedColumns
		{
			get { return NestedInternal.Columns; }
		}

		public Rows NestedRows
		{
			get { return NestedInternal.Rows; }
		}

		/// <summary>Records where the nested port is painted within the given port.</summary>
		internal void UpdateNestedPaintBounds(FlyGridViewPort context, FlyGridViewPort port)
		{
			port.FlyGrid.RegisterRectOnContext(context, port);
		}
	}
}

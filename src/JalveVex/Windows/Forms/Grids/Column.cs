using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Grids
{
	/// <summary>A column of the grid: its header, width, editor and how it reads and writes cells.</summary>
	public class Column : IDisposable
	{
		private string caption = string.Empty;
		private string fieldName = string.Empty;
		private int width = 100;
		private bool visible = true;
		private SortOrder sortOrder = SortOrder.None;
		private Filter filter;

		public Column()
		{
		}

		public Column(string caption, string fieldName)
		{
			this.caption = caption;
			this.fieldName = fieldName;
		}

		#region Events

		public event ColumnChangedHandler Changed;
		public event SortOrderChangingHandler SortOrderChanging;
		public event SortOrderChangedHandler SortOrderChanged;
		public event ColumnPropertyChangedHandler ColumnVisibilityChanged;
		public event ColumnPropertyChangedHandler ColumnWidthChanged;
		public event EventHandler ColumnFitChanged;
		public event ColumnFieldNameChangingHandler FieldNameChanging;
		public event ColumnFieldNameChangedHandler FieldNameChanged;
		public event FilterSummaryChangedHandler FilterChanged;
		public event FilterSummaryChangedHandler SummaryChanged;

		#endregion

		#region Properties

		[Browsable(false)]
		public Columns Owner;

		public bool ReadOnly;
		public bool AllowSelect = true;
		public bool AllowFiltering;
		public EditorStyle EditorStyle;
		public ContentAlignment TextAlign = ContentAlignment.MiddleLeft;
		public ContentAlignment CaptionAlign = ContentAlignment.MiddleLeft;
		public Image Image;
		public ContentAlignment ImageAlign = ContentAlignment.MiddleLeft;
		public Font HeaderFont;
		public Color BackColor = SystemColors.Control;
		public Color ForeColor = SystemColors.ControlText;
		public Color SummaryBackColor = SystemColors.Control;
		public Color SummaryForeColor = SystemColors.ControlText;
		public StringFormat StringFormat = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter };
		public ColumnState State;
		/// <summary>The values a drop-down editor offers.</summary>
		public object[] ValueList;

		public string Caption
		{
			get { return caption; }
			set
			{
				caption = value;
				OnChanged(InvalidationMode.Header, false);
			}
		}

		public string FieldName
		{
			get { return fieldName; }
			set
			{
				if (value == fieldName)
				{
					return;
				}
				if (FieldNameChanging != null && !FieldNameChanging(this, value))
				{
					return;
				}
				fieldName = value;
				if (FieldNameChanged != null)
				{
					FieldNameChanged(this);
				}
			}
		}

		public int Width
		{
			get { return width; }
			set
			{
				value = Math.Max(value, 4);
				if (value != width)
				{
					width = value;
					if (ColumnWidthChanged != null)
					{
						ColumnWidthChanged(this);
					}
				}
			}
		}

		public bool Visible
		{
			get { return visible; }
			set
			{
				if (value != visible)
				{
					visible = value;
					if (ColumnVisibilityChanged != null)
					{
						ColumnVisibilityChanged(this);
					}
				}
			}
		}

		/// <summary>Setting it sorts the rows by this column unless a handler says it sorted them.</summary>
		public SortOrder SortOrder
		{
			get { return sortOrder; }
			set
			{
				if (value == sortOrder)
				{
					return;
				}
				bool sorted = false;
				if (SortOrderChanging != null)
				{
					SortOrderChanging(this, value, ref sorted);
				}
				sortOrder = value;
				if (SortOrderChanged != null)
				{
					SortOrderChanged(this);
				}
			}
		}

		public Filter Filter
		{
			get { return filter; }
			set
			{
				filter = value;
				if (FilterChanged != null)
				{
					FilterChanged(this);
				}
			}
		}

		private void OnChanged(InvalidationMode mode, bool refreshMap)
		{
			if (Changed != null)
			{
				Changed(this, mode, refreshMap);
			}
		}

		#endregion

		#region Values

		/// <summary>The value of this column in the focused node.</summary>
		public object CurrentValue
		{
			get { return Owner != null && Owner.FlyGrid != null ? GetValue(Owner.FlyGrid.Rows.FocusedNode) : null; }
		}

		public object GetValue(NodeBase node)
		{
			return node != null ? node.GetCellValue(this) : null;
		}

		/// <summary>
		/// Writes a cell; text typed for a cell that holds another type is converted to that type
		/// first, so a failed conversion throws and the edit is refused.
		/// </summary>
		public virtual void SetValue(NodeBase node, object value)
		{
			object current = GetValue(node);
			string text = value as string;
			if (text != null && current != null && !(current is string))
			{
				value = TypeDescriptor.GetConverter(current.GetType()).ConvertFromString(text);
			}
			node.SetCellValue(this, value);
		}

		public string GetTextValue(NodeBase node)
		{
			return GetTextValue(GetValue(node));
		}

		public virtual string GetTextValue(object value)
		{
			return value == null || value is DBNull ? string.Empty : Convert.ToString(value);
		}

		public virtual string GetEditValue(NodeBase node)
		{
			return GetTextValue(node);
		}

		public void IncrementValue(object sender, NodeBase node, FlyGrid grid)
		{
			StepValue(node, grid, 1);
		}

		public void DecrementValue(object sender, NodeBase node, FlyGrid grid)
		{
			StepValue(node, grid, -1);
		}

		/// <summary>
		/// Moves a cell to the next or previous entry of its value list, or a number up or down
		/// by one.
		/// </summary>
		private void StepValue(NodeBase node, FlyGrid grid, int step)
		{
			if (node == null)
			{
				return;
			}
			object value = GetValue(node);
			object[] list = grid.OnGetValueList(node, this);
			if (list != null && list.Length > 0)
			{
				int index = Array.IndexOf(list, value) + step;
				SetValue(node, list[(index % list.Length + list.Length) % list.Length]);
			}
			else if (value is IConvertible && !(value is string) && !(value is bool))
			{
				SetValue(node, Convert.ChangeType(Convert.ToDecimal(value) + step, value.GetType()));
			}
		}

		#endregion

		#region Editing and clicks

		/// <summary>Returns true when the click was handled by the column itself.</summary>
		public virtual bool OnCellClick(FlyGrid grid, NodeBase node, Point location)
		{
			return false;
		}

		/// <summary>Edits the value in a dialog of the column's own; false leaves it to DialogButtonClick.</summary>
		public virtual bool OnEditValue(FlyGrid grid, NodeBase node)
		{
			return false;
		}

		/// <summary>Lets a column set up the editor before it is shown on one of its cells.</summary>
		public virtual void OnEditorSetup(InternalEdit editor)
		{
		}

		/// <summary>The part of the cell the editor covers, in the port's coordinates.</summary>
		public virtual Rectangle GetEditableCellRect(FlyGridViewPort context, FlyGridViewPort port, NodeBase node)
		{
			return port.InternalGetRectangle(port.Columns.GetColumnIndex(this), port.Rows.GetRowFromNode(node), port.Bounds);
		}

		/// <summary>The filter button at the right end of a header.</summary>
		internal Rectangle GetFilterRectangleInternal(Rectangle header)
		{
			if (!AllowFiltering)
			{
				return Rectangle.Empty;
			}
			int w = Math.Min(14, header.Width);
			return new Rectangle(header.Right - w, header.Y, w, header.Height);
		}

		#endregion

		public virtual void Dispose()
		{
			Changed = null;
			SortOrderChanging = null;
			SortOrderChanged = null;
			ColumnVisibilityChanged = null;
			ColumnWidthChanged = null;
			ColumnFitChanged = null;
			FieldNameChanging = null;
			FieldNameChanged = null;
			FilterChanged = null;
			SummaryChanged = null;
		}
	}

	/// <summary>The column that draws the tree: indentation, lines, expand buttons and check boxes.</summary>
	public class HierachyColumn : Column
	{
		public const int Indent = 16;
		public bool ShowCheckBoxes;
		public bool CheckBoxesReadOnly;

		public HierachyColumn()
		{
		}

		public HierachyColumn(string caption, string fieldName) : base(caption, fieldName)
		{
		}

		/// <summary>The width taken by the indentation, the expand button and the check box.</summary>
		public int GetTreeWidth(NodeBase node)
		{
			return (node.Level + 1) * Indent + (ShowCheckBoxes ? DrawManager.CheckBoxWidth() + 3 : 0);
		}

		/// <summary>The expand button of a node in a cell.</summary>
		public Rectangle GetOutlineRect(Rectangle cell, NodeBase node)
		{
			return new Rectangle(cell.X + node.Level * Indent + (Indent - 9) / 2, cell.Y + (cell.Height - 9) / 2, 9, 9);
		}

		public Rectangle GetCheckBoxRect(Rectangle cell, NodeBase node)
		{
			int size = DrawManager.CheckBoxWidth();
			return new Rectangle(cell.X + (node.Level + 1) * Indent + 1, cell.Y + (cell.Height - size) / 2, size, size);
		}

		public void OnCheckBoxClick(FlyGrid grid, NodeBase node)
		{
			node.Checked = !node.Checked;
		}

		public override Rectangle GetEditableCellRect(FlyGridViewPort context, FlyGridViewPort port, NodeBase node)
		{
			Rectangle r = base.GetEditableCellRect(context, port, node);
			int tree = Math.Min(GetTreeWidth(node), r.Width);
			r.X += tree;
			r.Width -= tree;
			return r;
		}
	}
}

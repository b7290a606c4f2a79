using System;
using System.Drawing;
using System.Windows.Forms;

using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Grids
{
	/// <summary>A scroll bar of a port (a real ScrollBar control of the grid, or none for a print port).</summary>
	public class ScrollBarInfo
	{
		internal readonly ScrollBar Bar;

		internal ScrollBarInfo(ScrollBar bar)
		{
			this.Bar = bar;
		}

		public bool Visible
		{
			get { return Bar != null && Bar.Visible; }
		}

		public int Left
		{
			get { return Bar != null ? Bar.Left : 0; }
		}

		public int Right
		{
			get { return Bar != null ? Bar.Right : 0; }
		}
	}

	public enum HitArea
	{
		None,
		Corner,
		ColumnHeader,
		ColumnEdge,
		FilterButton,
		RowHeader,
		Cell,
		Outline,
		CheckBox,
	}

	/// <summary>What lies under a point of a port.</summary>
	public class HitTestInfo
	{
		public HitArea Area;
		public int Row = -1;
		public int Col = -1;
		public NodeBase Node;
		public Rectangle CellRect;
		public Rectangle portBounds;
	}

	/// <summary>
	/// One view of the rows and columns: its bounds, the first row and column shown, the
	/// rectangles of rows, cells and columns, scrolling and the keys that move the focus.
	/// Rectangles are in the port's own coordinates (its top left corner is 0, 0).
	/// </summary>
	public class FlyGridViewPort : IDisposable
	{
		private FlyGrid grid;
		private Rows rows;
		private Columns columns;
		private bool preview;
		private Rectangle bounds;
		private int topRow;
		private int leftCol;
		private GridDrawInfo drawInfo;
		private ScrollBarInfo vScroll;
		private ScrollBarInfo hScroll;
		internal NestedGridNode holder;

		public FlyGridViewPort(FlyGrid grid, bool preview, Rows rows, Columns columns)
			: this(grid, preview, rows, columns, null, null)
		{
		}

		internal FlyGridViewPort(FlyGrid grid, bool preview, Rows rows, Columns columns, VScrollBar vBar, HScrollBar hBar)
		{
			this.grid = grid;
			this.preview = preview;
			this.rows = rows;
			this.columns = columns;
			this.vScroll = new ScrollBarInfo(vBar);
			this.hScroll = new ScrollBarInfo(hBar);
		}

		#region Properties

		public FlyGrid FlyGrid { get { return grid; } }
		public Rows Rows { get { return rows; } }
		public Columns Columns { get { return columns; } }
		public bool Preview { get { return preview; } }
		/// <summary>True for the port of a nested grid, whose Holder is the row that shows it.</summary>
		public bool Nested { get { return holder != null; } }
		public NestedGridNode Holder { get { return holder; } }
		public ScrollBarInfo VScrollBar { get { return vScroll; } }
		public ScrollBarInfo HScrollBar { get { return hScroll; } }

		public Rectangle Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		public Rectangle PaintBounds
		{
			get { return bounds; }
		}

		internal GridDrawInfo GridDrawInfo
		{
			get
			{
				if (drawInfo == null)
				{
					drawInfo = new GridDrawInfo(this, preview);
				}
				return drawInfo;
			}
		}

		public int RowCount { get { return rows.GetRowCount(); } }
		public int ColumnCount { get { return columns.VisibleColumns.Length; } }

		public int TopRow
		{
			get { return topRow; }
			set { topRow = Math.Max(0, value); }
		}

		public int LeftCol
		{
			get { return Math.Max(leftCol, columns.LeftFixedInfo.RightCol); }
		}

		internal Point InternalLocation
		{
			get { return new Point(-WidthOf(columns.LeftFixedInfo.RightCol, LeftCol), -topRow * RowPitch); }
		}

		internal int HeaderHeight
		{
			get { return (columns.Options & ColumnsOptions.ShowHeaders) != 0 ? columns.HeadersHeight : 0; }
		}

		internal int RowHeaderWidth
		{
			get { return (rows.Options & RowsOptions.ShowIndicators) != 0 ? rows.HeadersWidth : 0; }
		}

		internal int RowPitch
		{
			get { return rows.DefaultRowHeight + grid.HorzLineWidth; }
		}

		/// <summary>The rows that fit whole in the port.</summary>
		public int VisibleRowsCount
		{
			get { return Math.Max(1, RowsFitting(topRow, 1)); }
		}

		/// <summary>How many rows fit whole from a row on, counted down (step 1) or up (step -1).</summary>
		private int RowsFitting(int row, int step)
		{
			int room = GetClientRect(bounds).Height - HeaderHeight, count = 0;
			for (int r = row; r >= 0 && r < RowCount; r += step, count++)
			{
				room -= rows.InternalGetRowHeight(r) + grid.HorzLineWidth;
				if (room < 0)
				{
					break;
				}
			}
			return count;
		}

		/// <summary>The top of a row, rows being of their own heights.</summary>
		private int RowTop(int row)
		{
			int y = HeaderHeight;
			for (int r = topRow; r < row; r++)
			{
				y += rows.InternalGetRowHeight(r) + grid.HorzLineWidth;
			}
			for (int r = row; r < topRow; r++)
			{
				y -= rows.InternalGetRowHeight(r) + grid.HorzLineWidth;
			}
			return y;
		}

		#endregion

		#region Rectangles

		/// <summary>The port less its scroll bars, at 0, 0.</summary>
		public Rectangle GetClientRect(Rectangle rect)
		{
			return new Rectangle(0, 0,
				rect.Width - (vScroll.Visible ? vScroll.Bar.Width : 0),
				rect.Height - (hScroll.Visible ? hScroll.Bar.Height : 0));
		}

		/// <summary>The part of a rectangle left for the scrolled columns.</summary>
		public Rectangle ApplyFixedArea(Rectangle rect)
		{
			int left = RowHeaderWidth + columns.LeftFixedInfo.Width;
			rect.X += left;
			rect.Width -= left + columns.RightFixedInfo.Width;
			return rect;
		}

		/// <summary>Width of the visible columns from one index up to another, lines included.</summary>
		private int WidthOf(int from, int to)
		{
			int width = 0;
			Column[] cols = columns.VisibleColumns;
			for (int i = Math.Max(0, from); i < to && i < cols.Length; i++)
			{
				width += cols[i].Width + grid.VertLineWidth;
			}
			return width;
		}

		/// <summary>Left edge of a visible column; scrolled-out columns lie left of the fixed area.</summary>
		private int ColumnLeft(int col)
		{
			FixedInfo lf = columns.LeftFixedInfo, rf = columns.RightFixedInfo;
			int x = RowHeaderWidth;
			if (col < lf.RightCol)
			{
				return x + WidthOf(0, col);
			}
			if (!rf.IsEmpty && col >= rf.LeftCol)
			{
				return GetClientRect(bounds).Width - rf.Width + WidthOf(rf.LeftCol, col);
			}
			x += lf.Width;
			return col < LeftCol ? x - WidthOf(col, LeftCol) : x + WidthOf(LeftCol, col);
		}

		public Rectangle GetColumnRect(Rectangle rect, int col)
		{
			Column c = columns.GetColumnFromCellIndex(col);
			return new Rectangle(ColumnLeft(col), 0, c != null ? c.Width : 0, rect.Height);
		}

		/// <summary>A row across all columns.</summary>
		internal Rectangle InternalGetRectangle(int row, Rectangle rect)
		{
			int width = WidthOf(0, columns.VisibleColumns.Length);
			return new Rectangle(RowHeaderWidth, RowTop(row), width, rows.InternalGetRowHeight(row));
		}

		/// <summary>One cell.</summary>
		internal Rectangle InternalGetRectangle(int col, int row, Rectangle rect)
		{
			Rectangle r = InternalGetRectangle(row, rect);
			Rectangle c = GetColumnRect(rect, col);
			return new Rectangle(c.X, r.Y, c.Width, r.Height);
		}

		public Rectangle GetEditableCellRect(int col, NodeBase node)
		{
			Column column = columns.GetColumnFromCellIndex(col);
			return column != null ? column.GetEditableCellRect(this, this, node) : Rectangle.Empty;
		}

		internal int GetTotalWidth(int leftCol)
		{
			FixedInfo lf = columns.LeftFixedInfo, rf = columns.RightFixedInfo;
			return RowHeaderWidth + lf.Width + WidthOf(leftCol, rf.IsEmpty ? ColumnCount : rf.LeftCol) + rf.Width;
		}

		/// <summary>The first scrolled column that is not shown whole (the count when all are).</summary>
		internal int GetFullLastVisible(Rectangle rect)
		{
			Rectangle area = ApplyFixedArea(GetClientRect(rect));
			int end = columns.RightFixedInfo.IsEmpty ? ColumnCount : columns.RightFixedInfo.LeftCol;
			for (int i = LeftCol; i < end; i++)
			{
				Rectangle c = GetColumnRect(rect, i);
				if (c.Right > area.Right)
				{
					return i;
				}
			}
			return end;
		}

		/// <summary>The first column to show so that a column is the last one shown whole.</summary>
		internal int GetLeftColForCol(int col)
		{
			int room = ApplyFixedArea(GetClientRect(bounds)).Width;
			int left = col;
			int width = WidthOf(col, col + 1);
			while (left > columns.LeftFixedInfo.RightCol && width + WidthOf(left - 1, left) <= room)
			{
				left--;
				width += WidthOf(left, left + 1);
			}
			return left;
		}

		#endregion

		#region Scrolling

		/// <summary>Scrolls to a column, counted from the first column that is not fixed.</summary>
		public void SetHorzScrollOffset(int offset)
		{
			int first = columns.LeftFixedInfo.RightCol;
			int end = columns.RightFixedInfo.IsEmpty ? ColumnCount : columns.RightFixedInfo.LeftCol;
			leftCol = Math.Max(first, Math.Min(first + offset, end - 1));
			UpdateScrollBars();
			Invalidate();
		}

		/// <summary>Scrolls so that a row is first, as far as the rows below allow.</summary>
		internal void SetTopRow(int row)
		{
			topRow = Math.Max(0, Math.Min(row, RowCount - Math.Max(1, RowsFitting(RowCount - 1, -1))));
			UpdateScrollBars();
			Invalidate();
		}

		internal void ResetVisibleRowsCount()
		{
			UpdateScrollBars();
		}

		/// <summary>Shows the scroll bars that are needed and sets their range and position.</summary>
		internal void UpdateScrollBars()
		{
			ScrollBar v = vScroll.Bar, h = hScroll.Bar;
			if (v == null || h == null)
			{
				return;
			}
			for (int pass = 0; pass < 2; pass++)
			{
				v.Visible = RowCount > VisibleRowsCount;
				int end = columns.RightFixedInfo.IsEmpty ? ColumnCount : columns.RightFixedInfo.LeftCol;
				int maxOffset = end > 0 ? GetLeftColForCol(end - 1) - columns.LeftFixedInfo.RightCol : 0;
				h.Visible = maxOffset > 0;
				h.Maximum = Math.Max(0, maxOffset);
				h.LargeChange = 1;
			}
			v.LargeChange = VisibleRowsCount;
			v.Maximum = Math.Max(0, RowCount - 1);
			v.Value = Math.Min(topRow, v.Maximum);
			h.Value = Math.Min(LeftCol - columns.LeftFixedInfo.RightCol, h.Maximum);
			v.Bounds = new Rectangle(bounds.Right - v.Width, bounds.Top, v.Width, bounds.Height - (h.Visible ? h.Height : 0));
			h.Bounds = new Rectangle(bounds.Left, bounds.Bottom - h.Height, bounds.Width - (v.Visible ? v.Width : 0), h.Height);
		}

		/// <summary>Expands the node's parents and scrolls its row into view.</summary>
		internal void InternalEnsureVisible(NodeBase node)
		{
			for (NodeBase p = node.Parent; p != null && p.Parent != null; p = p.Parent)
			{
				p.Expanded = true;
			}
			int row = rows.GetRowFromNode(node);
			if (row == -1)
			{
				return;
			}
			if (row < topRow)
			{
				SetTopRow(row);
			}
			else if (row >= topRow + VisibleRowsCount)
			{
				SetTopRow(row - VisibleRowsCount + 1);
			}
		}

		#endregion

		#region Invalidation

		public void Invalidate()
		{
			if (!preview)
			{
				grid.Invalidate(bounds);
			}
		}

		internal void InvalidateRow(int row)
		{
			if (preview || row < topRow || row > topRow + VisibleRowsCount)
			{
				return;
			}
			Rectangle r = InternalGetRectangle(row, bounds);
			r = new Rectangle(bounds.X, bounds.Y + r.Y, bounds.Width, r.Height + grid.HorzLineWidth);
			grid.Invalidate(r);
		}

		#endregion

		#region Hit testing and keys

		/// <summary>What lies at a point given in the port's coordinates.</summary>
		public HitTestInfo HitTest(Point p)
		{
			HitTestInfo hi = new HitTestInfo();
			hi.portBounds = bounds;
			Rectangle client = GetClientRect(bounds);
			if (!client.Contains(p))
			{
				return hi;
			}
			for (int i = 0; i < ColumnCount; i++)
			{
				Rectangle c = GetColumnRect(client, i);
				if (p.X >= c.Left && p.X < c.Right + grid.VertLineWidth && p.X >= RowHeaderWidth)
				{
					hi.Col = i;
					break;
				}
			}
			if (p.Y < HeaderHeight)
			{
				hi.Area = hi.Col == -1 ? HitArea.Corner : HitArea.ColumnHeader;
				if (hi.Col != -1)
				{
					Rectangle c = GetColumnRect(new Rectangle(0, 0, client.Width, HeaderHeight), hi.Col);
					hi.CellRect = c;
					if (p.X >= c.Right - 3)
					{
						hi.Area = HitArea.ColumnEdge;
					}
					else if (columns.VisibleColumns[hi.Col].GetFilterRectangleInternal(c).Contains(p))
					{
						hi.Area = HitArea.FilterButton;
					}
				}
				return hi;
			}
			hi.Row = topRow;
			for (int y = HeaderHeight + rows.InternalGetRowHeight(topRow) + grid.HorzLineWidth; y <= p.Y && hi.Row < RowCount; )
			{
				hi.Row++;
				y += rows.InternalGetRowHeight(hi.Row) + grid.HorzLineWidth;
			}
			hi.Node = rows.GetNodeFromRow(hi.Row);
			if (hi.Node == null)
			{
				hi.Row = -1;
				return hi;
			}
			if (p.X < RowHeaderWidth)
			{
				hi.Area = HitArea.RowHeader;
				return hi;
			}
			if (hi.Col == -1)
			{
				return hi;
			}
			hi.Area = HitArea.Cell;
			hi.CellRect = InternalGetRectangle(hi.Col, hi.Row, bounds);
			HierachyColumn hc = columns.VisibleColumns[hi.Col] as HierachyColumn;
			if (hc != null)
			{
				Rectangle outline = hc.GetOutlineRect(hi.CellRect, hi.Node);
				outline.Inflate(3, 3);
				if (hi.Node.HasChildren && outline.Contains(p))
				{
					hi.Area = HitArea.Outline;
				}
				else if (hc.ShowCheckBoxes && hc.GetCheckBoxRect(hi.CellRect, hi.Node).Contains(p))
				{
					hi.Area = HitArea.CheckBox;
				}
			}
			return hi;
		}

		/// <summary>
		/// The keys that move the focus, expand and collapse, check, edit and cancel. Keys from the
		/// editor or a button are first raised as the grid's own KeyDown.
		/// </summary>
		internal void OnKeyDown(object sender, KeyEventArgs ke, bool fromChild)
		{
			if (sender != grid)
			{
				grid.RaiseKeyDown(ke);
			}
			if (ke.Handled)
			{
				return;
			}
			bool inEditor = sender is TextBoxBase;
			int row = rows.FocusedRow;
			int col = columns.CurrentColumn;
			NodeBase node = rows.FocusedNode;
			Column column = columns.GetColumnFromCellIndex(col);
			HierachyColumn tree = column as HierachyColumn;
			switch (ke.KeyCode)
			{
				case Keys.Up:
					MoveTo(row - 1, col);
					break;
				case Keys.Down:
					MoveTo(row + 1, col);
					break;
				case Keys.PageUp:
					MoveTo(row - VisibleRowsCount, col);
					break;
				case Keys.PageDown:
					MoveTo(row + VisibleRowsCount, col);
					break;
				case Keys.Home:
				case Keys.End:
					if (ke.Control)
					{
						MoveTo(ke.KeyCode == Keys.Home ? 0 : RowCount - 1, col);
					}
					else if (!inEditor)
					{
						MoveTo(row, ke.KeyCode == Keys.Home ? 0 : ColumnCount - 1);
					}
					else
					{
						return;
					}
					break;
				case Keys.Right:
				case Keys.Left:
					if (inEditor && !AtTextEnd((TextBoxBase)sender, ke.KeyCode == Keys.Left))
					{
						return;
					}
					bool right = ke.KeyCode == Keys.Right;
					if (tree != null && node != null && right && node.HasChildren && !node.Expanded)
					{
						node.Expanded = true;
					}
					else if (tree != null && node != null && !right && node.Expanded)
					{
						node.Expanded = false;
					}
					else if (tree != null && node != null && !right && node.Parent != null && node.Parent.Parent != null)
					{
						grid.FocusNode(this, node.Parent, col, true);
					}
					else
					{
						MoveTo(row, right ? col + 1 : col - 1);
					}
					break;
				case Keys.Add:
				case Keys.Subtract:
					if (node == null || inEditor)
					{
						return;
					}
					node.Expanded = ke.KeyCode == Keys.Add;
					break;
				case Keys.Space:
					if (node == null || inEditor || tree == null || !tree.ShowCheckBoxes || tree.CheckBoxesReadOnly)
					{
						return;
					}
					tree.OnCheckBoxClick(grid, node);
					break;
				case Keys.F2:
					grid.OnF2(sender as Control);
					break;
				case Keys.Enter:
					if (!grid.OnReturn(sender as Control) && !inEditor)
					{
						return;
					}
					grid.Commit();
					break;
				case Keys.Escape:
					if (!grid.OnEscape(sender as Control))
					{
						return;
					}
					break;
				default:
					return;
			}
			ke.Handled = true;
		}

		private static bool AtTextEnd(TextBoxBase box, bool start)
		{
			return box.SelectionLength == 0 && (start ? box.SelectionStart == 0 : box.SelectionStart >= box.TextLength);
		}

		private void MoveTo(int row, int col)
		{
			row = Math.Max(0, Math.Min(row, RowCount - 1));
			col = Math.Max(0, Math.Min(col, ColumnCount - 1));
			NodeBase node = rows.GetNodeFromRow(row);
			if (node != null)
			{
				grid.FocusNodeBy(this, node, col, Control.ModifierKeys);
			}
		}

		#endregion

		public void Dispose()
		{
			if (drawInfo != null)
			{
				drawInfo.Dispose();
			}
		}
	}
}

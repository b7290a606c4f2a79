using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Grids.Drawing
{
	/// <summary>Paints a port: headers, row headers, cells with the tree, and grid lines.</summary>
	internal static class GridPainter
	{
		/// <summary>
		/// Paints the rows from the top row (or startRow) and the columns shown (or startCol to
		/// endCol, fixed ones always), in the port's coordinates.
		/// </summary>
		internal static void PaintGrid(GridDrawInfo info)
		{
			Graphics g = info.g;
			FlyGridViewPort port = info.grid;
			FlyGrid grid = port.FlyGrid;
			Column[] cols = port.Columns.VisibleColumns;
			Rectangle client = info.ClientRect;
			info.context = port;
			if (info.startCol != -1)
			{
				port.SetHorzScrollOffset(info.startCol - port.Columns.LeftFixedInfo.RightCol);
			}
			g.FillRectangle(info.backBrush, client);

			List<int> order = ColumnsToDraw(info, cols.Length);
			int firstRow = info.startRow != -1 ? info.startRow : port.TopRow;
			int lastRow = info.endRow != -1 ? info.endRow : port.RowCount - 1;
			int bottom = port.HeaderHeight;
			bool horzLines = (grid.Options & GridOptions.ShowHorzLines) != 0;
			bool rowSelect = (grid.Options & GridOptions.RowSelect) != 0;
			List<NestedGridNode> nestedShown = new List<NestedGridNode>();
			using (Pen linePen = new Pen(SystemColors.ControlLight))
			{
				for (int r = firstRow; r <= lastRow; r++)
				{
					Rectangle rowRect = port.InternalGetRectangle(r, client);
					if (rowRect.Y >= client.Bottom)
					{
						break;
					}
					NodeBase node = port.Rows.GetNodeFromRow(r);
					info.node = node;
					info.row = r;
					rowRect.Width = Math.Max(0, client.Width - rowRect.X);
					int rowBottom = rowRect.Bottom;
					NestedGridNode nested = node as NestedGridNode;
					if (nested != null && nested.Expanded)
					{
						// The nested grid takes the row below its cells, within this port's bounds.
						rowRect.Height = port.Rows.DefaultRowHeight;
						Rectangle area = Rectangle.FromLTRB(rowRect.X + port.Rows.HeadersWidth, rowRect.Bottom, client.Right, rowBottom);
						area.Offset(port.Bounds.Location);
						nested.NestedInternal.Bounds = area;
						nested.UpdateNestedPaintBounds(grid.ActiveRootPort, nested.NestedInternal);
						nestedShown.Add(nested);
					}
					info.rowRect = rowRect;
					DrawRowBackground(info, rowRect);
					foreach (int c in order)
					{
						info.col = c;
						info.currentColumn = cols[c];
						info.cellRect = port.InternalGetRectangle(c, r, client);
						info.cellRect.Height = rowRect.Height;
						info.cellSelected = node.Selected && (rowSelect || c == info.FocusedColumn);
						info.Text = cols[c].GetTextValue(node);
						DrawCell(info);
					}
					if (port.RowHeaderWidth > 0)
					{
						Rectangle rh = new Rectangle(0, rowRect.Y, port.RowHeaderWidth, rowRect.Height);
						DrawManager.Paint(grid, g, grid.GetLayout(port, port, node, rh), rh, PaintAs.AsRow, info);
					}
					if (horzLines)
					{
						g.DrawLine(linePen, port.RowHeaderWidth, rowBottom, client.Right, rowBottom);
					}
					bottom = rowBottom + grid.HorzLineWidth;
				}
				Rectangle header = new Rectangle(0, 0, client.Width, port.HeaderHeight);
				foreach (int c in order)
				{
					Rectangle cr = port.GetColumnRect(header, c);
					if ((grid.Options & GridOptions.ShowVertLines) != 0)
					{
						g.DrawLine(linePen, cr.Right, port.HeaderHeight, cr.Right, bottom);
					}
					if (port.HeaderHeight > 0)
					{
						DrawHeader(info, cols[c], new Rectangle(cr.X, 0, cr.Width + grid.VertLineWidth, port.HeaderHeight));
					}
				}
			}
			if (port.HeaderHeight > 0 && port.RowHeaderWidth > 0)
			{
				Rectangle corner = new Rectangle(0, 0, port.RowHeaderWidth, port.HeaderHeight);
				DrawManager.Paint(grid, g, grid.GetCornerLayout(corner, false, port.Rows.HeadersColor), corner, PaintAs.AsColumn, info);
			}
			foreach (NestedGridNode nested in nestedShown)
			{
				PaintNested(info, nested.NestedInternal);
			}
		}

		/// <summary>Paints a nested grid's port over its rectangle in the row that holds it.</summary>
		private static void PaintNested(GridDrawInfo info, FlyGridViewPort nested)
		{
			Graphics g = info.g;
			FlyGridViewPort port = info.grid;
			GraphicsState state = g.Save();
			GridDrawInfo nestedInfo = null;
			try
			{
				g.TranslateTransform(nested.Bounds.X - port.Bounds.X, nested.Bounds.Y - port.Bounds.Y);
				g.IntersectClip(new Rectangle(Point.Empty, nested.Bounds.Size));
				nestedInfo = port.FlyGrid.PrepareInfo(nested, g, nested.Bounds);
				PaintGrid(nestedInfo);
				g.DrawRectangle(SystemPens.ControlDark, 0, 0, nested.Bounds.Width - 1, nested.Bounds.Height - 1);
			}
			finally
			{
				if (nestedInfo != null && nestedInfo.Font != null)
				{
					nestedInfo.Font.Dispose();
				}
				g.Restore(state);
			}
		}

		/// <summary>The scrolled columns shown (up to endCol when set), then the fixed ones over them.</summary>
		private static List<int> ColumnsToDraw(GridDrawInfo info, int count)
		{
			FlyGridViewPort port = info.grid;
			FixedInfo lf = port.Columns.LeftFixedInfo, rf = port.Columns.RightFixedInfo;
			int end = rf.IsEmpty ? count : rf.LeftCol;
			List<int> order = new List<int>();
			for (int i = port.LeftCol; i < end && (info.endCol == -1 || i <= info.endCol); i++)
			{
				if (port.GetColumnRect(info.ClientRect, i).X >= info.ClientRect.Right)
				{
					break;
				}
				order.Add(i);
			}
			for (int i = lf.LeftCol; i < lf.RightCol; i++)
			{
				order.Add(i);
			}
			for (int i = rf.LeftCol; i < rf.RightCol; i++)
			{
				order.Add(i);
			}
			return order;
		}

		private static void DrawHeader(GridDrawInfo info, Column column, Rectangle rect)
		{
			FlyGrid grid = info.grid.FlyGrid;
			Graphics g = info.g;
			DrawManager.Paint(grid, g, grid.GetLayout(info.grid, info.grid, column, rect), rect, PaintAs.AsColumn, info);
			if (column.SortOrder != SortOrder.None && (info.grid.Columns.Options & ColumnsOptions.ShowSortOrderMark) != 0)
			{
				Rectangle arrow = new Rectangle(rect.X + 2, rect.Y, DrawManager.GetSortArrowWidth(), rect.Height);
				if (column.SortOrder == SortOrder.Ascending)
				{
					DrawManager.DrawUpArrow(g, arrow, SystemColors.ControlDark);
				}
				else
				{
					DrawManager.DrawDownArrow(g, arrow, SystemColors.ControlDark);
				}
			}
			Rectangle filter = column.GetFilterRectangleInternal(rect);
			if (!filter.IsEmpty)
			{
				bool active = column.Filter != null && column.Filter.FilterString != string.Empty;
				DrawManager.DrawDownArrow(g, filter, active ? SystemColors.HotTrack : SystemColors.ControlDark);
			}
		}

		/// <summary>Fills a row; a selected row is highlighted when the grid selects whole rows.</summary>
		internal static void DrawRowBackground(CellDrawInfo info, Rectangle rect)
		{
			FlyGrid grid = info.grid.FlyGrid;
			bool highlight = info.node != null
				? info.node.Selected && (grid.Options & GridOptions.RowSelect) != 0
				: info.cellSelected;
			info.g.FillRectangle(highlight ? SelectionBrush(info) : info.backBrush, rect);
		}

		private static Brush SelectionBrush(CellDrawInfo info)
		{
			return info.Focused || info.node == null ? SystemBrushes.Highlight : SystemBrushes.Control;
		}

		/// <summary>Draws one cell: the tree part in the tree column, then the text.</summary>
		internal static void DrawCell(CellDrawInfo info)
		{
			Graphics g = info.g;
			FlyGrid grid = info.grid.FlyGrid;
			Column column = info.currentColumn;
			NodeBase node = info.node;
			Rectangle text = info.cellRect;
			HierachyColumn tree = column as HierachyColumn;
			if (tree != null && node != null)
			{
				DrawTree(info, tree, info.cellRect);
				int width = Math.Min(tree.GetTreeWidth(node), text.Width);
				text.X += width;
				text.Width -= width;
			}
			Color color = grid.ForeColor;
			if (info.cellSelected && !grid.IsEditedCell(node, info.col))
			{
				Brush selection = SelectionBrush(info);
				g.FillRectangle(selection, text);
				color = selection == SystemBrushes.Highlight ? SystemColors.HighlightText : SystemColors.ControlText;
			}
			else if (node != null && grid.ShouldRenderReadOnly(node))
			{
				color = grid.GrayTextColor;
			}
			if (string.IsNullOrEmpty(info.Text) || text.Width <= 0)
			{
				return;
			}
			using (StringFormat sf = new StringFormat(StringFormatFlags.LineLimit))
			using (Brush brush = new SolidBrush(color))
			{
				sf.Alignment = DrawManager.TranslateAlignment(column.TextAlign);
				sf.LineAlignment = StringAlignment.Center;
				sf.Trimming = StringTrimming.EllipsisCharacter;
				Font font = node is ISeparatorNode || (node != null && node.IsBold) ? new Font(info.Font, FontStyle.Bold) : info.Font;
				g.DrawString(info.Text, font, brush, new Rectangle(text.X + 2, text.Y, text.Width - 4, text.Height), sf);
				if (font != info.Font)
				{
					font.Dispose();
				}
			}
		}

		/// <summary>Tree lines to the node and its parents' later siblings, the expand button and the check box.</summary>
		private static void DrawTree(CellDrawInfo info, HierachyColumn tree, Rectangle cell)
		{
			Graphics g = info.g;
			NodeBase node = info.node;
			int half = HierachyColumn.Indent / 2;
			int mid = cell.Y + cell.Height / 2;
			using (Pen pen = new Pen(SystemColors.GrayText))
			{
				pen.DashStyle = DashStyle.Dot;
				int level = node.Level;
				int x = cell.X + level * HierachyColumn.Indent + half;
				g.DrawLine(pen, x, cell.Y, x, HasNextSibling(node) ? cell.Bottom : mid);
				g.DrawLine(pen, x, mid, x + half, mid);
				NodeBase p = node.Parent;
				for (int l = level - 1; l >= 0 && p != null; l--, p = p.Parent)
				{
					if (HasNextSibling(p))
					{
						int px = cell.X + l * HierachyColumn.Indent + half;
						g.DrawLine(pen, px, cell.Y, px, cell.Bottom);
					}
				}
			}
			if (node.HasChildren)
			{
				Rectangle box = tree.GetOutlineRect(cell, node);
				g.FillRectangle(SystemBrushes.Window, box);
				g.DrawRectangle(SystemPens.GrayText, box);
				int cy = box.Y + box.Height / 2, cx = box.X + box.Width / 2;
				g.DrawLine(SystemPens.WindowText, box.X + 2, cy, box.Right - 2, cy);
				if (!node.Expanded)
				{
					g.DrawLine(SystemPens.WindowText, cx, box.Y + 2, cx, box.Bottom - 2);
				}
			}
			if (tree.ShowCheckBoxes && !(node is ISeparatorNode))
			{
				DrawManager.DrawCheckBox(g, tree.GetCheckBoxRect(cell, node), node);
			}
		}

		private static bool HasNextSibling(NodeBase node)
		{
			NodeBase parent = node.Parent;
			return parent != null && parent.Items.IndexOf(node) < parent.Items.Count - 1;
		}
	}
}

using System;
using System.Collections;

namespace JalveVex.Windows.Forms.Grids
{
	/// <summary>The fixed columns at one side: their visible index range and width.</summary>
	public struct FixedInfo
	{
		public int LeftCol;
		public int RightCol;
		public int Width;

		public bool IsEmpty
		{
			get { return RightCol <= LeftCol; }
		}
	}

	/// <summary>
	/// The grid's columns: the collection, the visible ones in order, the current column, the
	/// fixed ones and the field map (the cell index each column reads).
	/// </summary>
	public class Columns
	{
		private FlyGrid grid;
		private ColumnCollection items;
		private Column[] visibleColumns;
		private int currentColumn;
		public int LeftFixedColumns;
		public int RightFixedColumns;
		public ColumnsOptions Options = ColumnsOptions.ShowHeaders | ColumnsOptions.ShowSortOrderMark;
		public int HeadersHeight = 20;

		public Columns(FlyGrid grid)
		{
			this.grid = grid;
			items = new ColumnCollection(this);
			items.ColumnInserted += delegate(int index, object column)
			{
				((Column)column).Owner = this;
				Changed();
			};
			items.ColumnRemoved += delegate(int index, object column)
			{
				((Column)column).Owner = null;
				Changed();
			};
			items.ColumnChanged += delegate { Changed(); };
			items.ColumnWidthChanged += delegate { Changed(); };
			items.ColumnFilterChanged += delegate { if (grid != null) grid.Rows.ApplyFilter(); };
			items.ColumnSortOrderChanging += OnSortOrderChanging;
		}

		public FlyGrid FlyGrid
		{
			get { return grid; }
		}

		public ColumnCollection Items
		{
			get { return items; }
		}

		public Column[] VisibleColumns
		{
			get
			{
				if (visibleColumns == null)
				{
					ArrayList list = new ArrayList();
					foreach (Column c in items)
					{
						if (c.Visible)
						{
							list.Add(c);
						}
					}
					visibleColumns = (Column[])list.ToArray(typeof(Column));
				}
				return visibleColumns;
			}
		}

		/// <summary>The visible index of the focused column.</summary>
		public int CurrentColumn
		{
			get { return Math.Max(0, Math.Min(currentColumn, VisibleColumns.Length - 1)); }
			set { currentColumn = value; }
		}

		public FixedInfo LeftFixedInfo
		{
			get { return GetFixedInfo(0, Math.Min(LeftFixedColumns, VisibleColumns.Length)); }
		}

		public FixedInfo RightFixedInfo
		{
			get { return GetFixedInfo(Math.Max(0, VisibleColumns.Length - RightFixedColumns), VisibleColumns.Length); }
		}

		private FixedInfo GetFixedInfo(int left, int right)
		{
			FixedInfo info = new FixedInfo();
			info.LeftCol = left;
			info.RightCol = right;
			for (int i = left; i < right; i++)
			{
				info.Width += VisibleColumns[i].Width + (grid != null ? grid.VertLineWidth : 0);
			}
			return info;
		}

		/// <summary>
		/// The cell index a column reads: that of the first column with the same field name, or
		/// the column's own position when it has none; -1 for a column not here.
		/// </summary>
		public int FieldMapIndexOf(Column column)
		{
			int index = items.IndexOf(column);
			if (index == -1 || string.IsNullOrEmpty(column.FieldName))
			{
				return index;
			}
			for (int i = 0; i < index; i++)
			{
				if (items[i].FieldName == column.FieldName)
				{
					return i;
				}
			}
			return index;
		}

		public Column GetColumnFromFieldName(string fieldName)
		{
			foreach (Column c in items)
			{
				if (c.FieldName == fieldName)
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>The visible index of a column, -1 when it is hidden or not here.</summary>
		public int GetColumnIndex(Column column)
		{
			return Array.IndexOf(VisibleColumns, column);
		}

		public Column GetColumnFromCellIndex(int index)
		{
			return index >= 0 && index < VisibleColumns.Length ? VisibleColumns[index] : null;
		}

		public void RecalculateColumns()
		{
			visibleColumns = null;
			items.shouldRefreshMap = false;
		}

		private void Changed()
		{
			RecalculateColumns();
			if (grid != null)
			{
				grid.OnColumnsChanged();
			}
		}

		/// <summary>A new sort order on one column sorts the rows by it and clears the others' marks.</summary>
		private void OnSortOrderChanging(object column, System.Windows.Forms.SortOrder value, ref bool sorted)
		{
			if (sorted || grid == null || value == System.Windows.Forms.SortOrder.None)
			{
				return;
			}
			foreach (Column c in items)
			{
				if (c != column)
				{
					c.SortOrder = System.Windows.Forms.SortOrder.None;
				}
			}
			grid.Rows.Sort((Column)column, value);
			sorted = true;
		}
	}
}

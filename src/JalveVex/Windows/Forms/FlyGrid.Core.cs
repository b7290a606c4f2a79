using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;

using JalveVex.Windows.Drawing;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Editors;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Grids.Drawing;
using JalveVex.Windows.Forms.Printing;

namespace JalveVex.Windows.Forms
{
	/// <summary>A control that is placed in a rectangle of its own.</summary>
	public interface IObjectWithBounds
	{
		Rectangle Bounds { get; }
	}

	/// <summary>The grid under the name the find panels and the VS tool window use.</summary>
	public class AdvGrid : FlyGrid
	{
	}

	/// <summary>A control that holds grid columns.</summary>
	public interface IColumnsHolder
	{
		Columns Columns { get; }
	}

	/// <summary>
	/// The core of the grid: its parts (rows, columns, the port, the editor and its buttons),
	/// painting, mouse, keys and scrolling, and the events callers subscribe to.
	/// </summary>
	public partial class FlyGrid
	{
		#region Fields

		internal static readonly Point InvalidPosition = new Point(-1, -1);

		private Rows rows;
		private Columns columns;
		private FlyGridViewPort rootPort;
		private FlyGridViewPort activePort;
		private VScrollBar vBar;
		private HScrollBar hBar;
		private GridOptions options = GridOptions.Default;
		private GridStyle style = GridStyle.Flat;
		private IStylist stylist;
		private GridStates gridStates;
		private int initCount;
		private InternalEdit edit;
		private InternalListBox dropDownListBox;
		private DropDownHolder dropDownHolder;
		private CellButton dropDownButton;
		private CellButton dialogButton;
		private SpinButton spinButton;
		private ToolTip toolTip;
		private string toolTipText;
		private Brush backgroundBrush;
		private short errorState;
		private string originalTextValue;
		private NodeBase modifiedNode;
		private NodeBase lastClickedEntry;
		private Point lastMouseDown = InvalidPosition;
		private Keys? selectKeys;
		private long rowSelectTime;
		private bool onClickLostFocus;
		private Hashtable cxtsStore;
		private Bitmap newIndicator, editIndicator, rowIndicator, rtlRowIndicator;
		private Column resizeColumn;
		private int resizeStartX, resizeStartWidth;

		#endregion

		public FlyGrid()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
			columns = new Columns(this);
			rows = new Rows(this, columns);
			vBar = new VScrollBar();
			hBar = new HScrollBar();
			vBar.Visible = hBar.Visible = false;
			vBar.Scroll += delegate(object s, ScrollEventArgs e) { HideEditor(); rootPort.SetTopRow(e.NewValue); };
			hBar.Scroll += delegate(object s, ScrollEventArgs e) { HideEditor(); rootPort.SetHorzScrollOffset(e.NewValue); };
			Controls.Add(vBar);
			Controls.Add(hBar);
			rootPort = new FlyGridViewPort(this, false, rows, columns, vBar, hBar);
			SetConstants();
		}

		#region Properties

		public Rows Rows
		{
			get { return rows; }
		}

		public Columns Columns
		{
			get { return columns; }
		}

		public GridOptions Options
		{
			get { return options; }
			set
			{
				options = value;
				SetConstants();
			}
		}

		public GridStyle Style
		{
			get { return style; }
			set
			{
				style = value;
				Invalidate();
			}
		}

		public IStylist Stylist
		{
			get { return stylist; }
			set
			{
				stylist = value;
				Invalidate();
			}
		}

		/// <summary>The port that has the focus (the grid's own port until another is focused).</summary>
		public FlyGridViewPort ActivePort
		{
			get { return activePort ?? rootPort; }
			set { activePort = value; }
		}

		internal FlyGridViewPort ActiveRootPort
		{
			get { return rootPort; }
		}

		internal FlyGridViewPort InternalFocusedPort
		{
			get { return rootPort; }
		}

		/// <summary>The focused node; setting it shows and focuses the node.</summary>
		[Browsable(false)]
		public NodeBase Selected
		{
			get { return rows.FocusedNode; }
			set
			{
				if (value == null)
				{
					rows.SetFocusedNode(null);
					return;
				}
				ActivePort.InternalEnsureVisible(value);
				if (!FocusNode(ActivePort, value, ActivePort.Columns.CurrentColumn, true))
				{
					rows.SetFocusedNode(value);
				}
			}
		}

		public bool IsUpdating
		{
			get { return rows.IsUpdating; }
		}

		internal bool Initializing
		{
			get { return initCount > 0; }
		}

		internal bool FocusInside
		{
			get { return ContainsFocus; }
		}

		internal int LineWidth
		{
			get { return 1; }
		}

		internal int HorzLineWidth
		{
			get { return (options & GridOptions.ShowHorzLines) != 0 ? LineWidth : 0; }
		}

		internal int VertLineWidth
		{
			get { return (options & GridOptions.ShowVertLines) != 0 ? LineWidth : 0; }
		}

		internal Color GrayTextColor
		{
			get { return SystemColors.GrayText; }
		}

		internal Brush BackgroundBrush
		{
			get
			{
				if (backgroundBrush == null)
				{
					backgroundBrush = new SolidBrush(BackColor);
				}
				return backgroundBrush;
			}
		}

		internal NodeBase ModifiedNode
		{
			get { return modifiedNode; }
			set
			{
				modifiedNode = value;
				if (value != null)
				{
					value.Modified = true;
					InvalidateIndicator(ActivePort, value);
				}
			}
		}

		/// <summary>True when the editor holds text that differs from the cell, or a drop-down pick waits.</summary>
		internal bool NeedsCommit
		{
			get
			{
				return edit != null && edit.Node != null
					&& (edit.Text != originalTextValue || GetGridState(GridStates.DropDownCommit));
			}
		}

		#endregion

		#region Editor parts

		public InternalEdit Editor
		{
			get
			{
				if (edit == null)
				{
					edit = new InternalEdit();
					edit.TextChanged += OnEditChange;
					edit.GotFocus += OnEditGotFocus;
					edit.LostFocus += OnChildLostFocus;
					edit.KeyDown += OnEditKeyDown;
					edit.KeyPress += OnEditKeyPress;
					edit.MouseDown += OnEditMouseDown;
					edit.ImeModeChanged += OnEditImeModeChanged;
					Controls.Add(edit);
				}
				return edit;
			}
		}

		internal InternalListBox DropDownListBox
		{
			get
			{
				if (dropDownListBox == null)
				{
					dropDownListBox = new InternalListBox();
					dropDownListBox.SelectedIndexChanged += OnListChange;
					dropDownListBox.MouseUp += OnListMouseUp;
					dropDownListBox.DrawItem += OnListDrawItem;
					dropDownListBox.KeyDown += OnListKeyDown;
				}
				return dropDownListBox;
			}
		}

		internal Control DropDownButton
		{
			get { return dropDownButton ?? (dropDownButton = CreateButton(new CellButton(true))); }
		}

		internal Control DialogButton
		{
			get { return dialogButton ?? (dialogButton = CreateButton(new CellButton(false))); }
		}

		internal SpinButton SpinButton
		{
			get
			{
				if (spinButton == null)
				{
					spinButton = CreateButton(new SpinButton());
					spinButton.UpButton += delegate(object s, EventArgs e) { OnSpinBtnClick(s, true); };
					spinButton.DownButton += delegate(object s, EventArgs e) { OnSpinBtnClick(s, false); };
				}
				return spinButton;
			}
		}

		private T CreateButton<T>(T button) where T : Control
		{
			button.Visible = false;
			if (!(button is SpinButton))
			{
				button.MouseDown += OnBtnMouseDown;
				button.MouseUp += OnBtnMouseUp;
			}
			button.KeyDown += OnBtnKeyDown;
			Controls.Add(button);
			return button;
		}

		/// <summary>Shows the editor or a button over a cell; the text box is centred in the cell's height.</summary>
		internal void ShowEditor(Control control, FlyGridViewPort port, Rectangle rect)
		{
			TextBoxBase box = control as TextBoxBase;
			if (box != null && box.PreferredHeight < rect.Height)
			{
				rect.Y += (rect.Height - box.PreferredHeight) / 2;
				rect.Height = box.PreferredHeight;
			}
			control.Bounds = rect;
			control.Visible = true;
		}

		internal void HideEditor()
		{
			HideEditor(false);
		}

		/// <summary>
		/// Commits a pending edit of the focused node, then hides the editor, its buttons and the
		/// drop-down; a refused commit keeps them. The grid takes the focus when the editor had
		/// it, or when asked.
		/// </summary>
		internal void HideEditor(bool focusGrid)
		{
			if (edit == null)
			{
				return;
			}
			if (NeedsCommit && errorState == 0 && !InValueSet() && edit.Node == rows.FocusedNode && !Commit())
			{
				return;
			}
			bool hadFocus = edit.ContainsFocus;
			CloseDropDown();
			edit.Visible = false;
			edit.Node = null;
			foreach (Control button in new Control[] { dropDownButton, dialogButton, spinButton })
			{
				if (button != null)
				{
					button.Visible = false;
				}
			}
			if ((hadFocus || focusGrid) && CanFocus)
			{
				Focus();
			}
		}

		/// <summary>Shows the cell's text anew in the editor, as the cell now holds it.</summary>
		internal void UpdateEditor(FlyGridViewPort port)
		{
			NodeBase node = port.Rows.FocusedNode;
			Column column = port.Columns.GetColumnFromCellIndex(port.Columns.CurrentColumn);
			if (node != null && column != null && edit != null && edit.Node == node)
			{
				originalTextValue = column.GetEditValue(node);
				edit.Text = originalTextValue;
			}
			InvalidateNode(port, node);
		}

		/// <summary>
		/// Opens a list under a cell and waits until an item is picked or the focus leaves the
		/// editor and the list, so the caller can read the item picked. The editor keeps the
		/// focus while it is shown.
		/// </summary>
		internal void DropDownControl(FlyGridViewPort port, Column col, Control ctl, bool resizable, Rectangle rect, bool editFilter)
		{
			if (dropDownHolder == null)
			{
				dropDownHolder = new DropDownHolder();
				Controls.Add(dropDownHolder);
			}
			DropDownHolder holder = dropDownHolder;
			holder.port = port;
			holder.Column = col;
			Size size = ctl.Size;
			if (ctl.Parent != holder)
			{
				holder.Controls.Clear();
				holder.Controls.Add(ctl);
			}
			ctl.Location = Point.Empty;
			ctl.Size = size;
			int y = rect.Bottom;
			if (y + size.Height > ClientSize.Height && rect.Y - size.Height >= 0)
			{
				y = rect.Y - size.Height;
			}
			holder.Bounds = new Rectangle(Math.Max(0, Math.Min(rect.X, ClientSize.Width - size.Width)), y, size.Width, size.Height);
			holder.Visible = true;
			holder.BringToFront();
			bool inEditor = edit != null && edit.Visible;
			if (inEditor)
			{
				edit.Focus();
			}
			else
			{
				ctl.Focus();
			}
			// The grid or the button that opened the list lets the mouse go, so the list gets the clicks.
			Capture = false;
			if (dropDownButton != null)
			{
				dropDownButton.Capture = false;
			}
			InternalListBox list = ctl as InternalListBox;
			while (holder.Visible && !IsDisposed && (ctl.ContainsFocus || (inEditor && edit.Focused))
				&& (list == null || list.ClickedIndex == -1))
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			CloseDropDown();
		}

		internal void CloseDropDown()
		{
			if (dropDownHolder == null || !dropDownHolder.Visible || GetGridState(GridStates.DropDownClosing))
			{
				return;
			}
			SetGridState(GridStates.DropDownClosing, true);
			try
			{
				dropDownHolder.Visible = false;
				if (edit != null && edit.Visible)
				{
					edit.Focus();
				}
				else
				{
					Focus();
				}
			}
			finally
			{
				SetGridState(GridStates.DropDownClosing, false);
			}
		}

		/// <summary>Opens a column's filter list: all, blanks, non-blanks and each value in the column.</summary>
		internal void ShowFilterList(FlyGridViewPort port, int col, Rectangle header)
		{
			Column column = port.Columns.VisibleColumns[col];
			ArrayList items = new ArrayList();
			items.Add(new FilterHelper("(All)", null));
			items.Add(new FilterHelper("(Blanks)", new Filter(FilterMode.Blanks)));
			items.Add(new FilterHelper("(NonBlanks)", new Filter(FilterMode.NonBlanks)));
			ArrayList values = new ArrayList();
			for (NodeBase n = rows.RootNode.GetFirst(); n != null; n = n.GetNext())
			{
				object value = column.GetValue(n);
				if (value != null && !(n is ISeparatorNode) && !values.Contains(value))
				{
					values.Add(value);
				}
			}
			values.Sort(new UniversalComparer());
			foreach (object value in values)
			{
				items.Add(new FilterHelper(column.GetTextValue(value), new Filter(ConditionOperator.Equals, value)));
			}
			header.Offset(port.Bounds.Location);
			HideEditor(true);
			SetGridState(GridStates.FilterLaunched, true);
			try
			{
				int index = DropDownValuesList(port, column, null, items.ToArray(), false, header, false);
				if (index != -1)
				{
					column.Filter = ((FilterHelper)items[index]).Filter;
				}
			}
			finally
			{
				SetGridState(GridStates.FilterLaunched, false);
			}
		}

		protected internal virtual object[] OnGetValueList(NodeBase node, Column col)
		{
			if (col.ValueList != null)
			{
				return col.ValueList;
			}
			object value = col.GetValue(node);
			return value is Enum ? new ArrayList(Enum.GetValues(value.GetType())).ToArray() : null;
		}

		protected virtual bool OnIsReadOnly(NodeBase node)
		{
			return node is ISeparatorNode || node is IReadOnlyNode;
		}

		/// <summary>True for the cell the editor is shown on.</summary>
		internal bool IsEditedCell(NodeBase node, int col)
		{
			return edit != null && edit.Visible && edit.Node == node && col == columns.CurrentColumn;
		}

		internal bool ShouldRenderReadOnly(NodeBase node)
		{
			return OnIsReadOnly(node);
		}

		internal bool IsTextEditable(FlyGridViewPort port, NodeBase node)
		{
			Column column = port.Columns.GetColumnFromCellIndex(port.Columns.CurrentColumn);
			return column != null && !column.ReadOnly && node != null && !OnIsReadOnly(node);
		}

		/// <summary>On a read-only cell, swallows the characters that would change the text.</summary>
		private bool FilterReadOnlyEditKeyPress(char c)
		{
			return !char.IsControl(c) || c == '\b' || c == (char)22 || c == (char)24;
		}

		private void F2Selection(FlyGridViewPort port, bool caretAtEnd)
		{
			if (edit != null && edit.Visible)
			{
				edit.Focus();
				if (caretAtEnd)
				{
					edit.SelectionStart = edit.TextLength;
				}
				else
				{
					edit.SelectAll();
				}
			}
		}

		private void UnfocusSelection()
		{
			Focus();
		}

		private void ResetValue(NodeBase node)
		{
			rows.RevertChanges(node);
		}

		private HorizontalAlignment TranslateAlignment(ContentAlignment alignment)
		{
			return DrawManager.TranslateAlignmentHorizontalAlignment(alignment);
		}

		private Font GetBaseFont()
		{
			return Font;
		}

		#endregion

		#region States

		internal bool GetGridState(GridStates state)
		{
			return (gridStates & state) != 0;
		}

		internal void SetGridState(GridStates state, bool value)
		{
			gridStates = value ? gridStates | state : gridStates & ~state;
		}

		internal bool InValueSet()
		{
			return GetGridState(GridStates.InValueSet);
		}

		#endregion

		#region Events

		[Category("Action")]
		public event NodeClickHandler NodeClick;
		[Category("Action")]
		public event NodeClickHandler NodeDblClick;
		[Category("Action")]
		public event NodeHandler NodeFocusChange;
		[Category("Action")]
		public event NodeHandler NodeExpandChanging;
		[Category("Action")]
		public event NodeHandler NodeCheckedChange;

		internal void OnNodeExpandChanging(NodeBase node)
		{
			if (NodeExpandChanging != null)
			{
				NodeExpandChanging(this, node);
			}
		}

		internal void OnNodeCheckedChange(NodeBase node)
		{
			if (NodeCheckedChange != null)
			{
				NodeCheckedChange(this, node);
			}
		}

		internal void OnNodeFocusChange(NodeBase node)
		{
			if (NodeFocusChange != null)
			{
				NodeFocusChange(this, node);
			}
		}

		protected virtual bool OnToolTipShow(HitTestInfo hi, ref string text)
		{
			return true;
		}

		protected internal virtual void OnBeginPrint(PrintEventArgs e)
		{
		}

		protected internal virtual void OnEndPrint(PrintEventArgs e)
		{
		}

		protected internal virtual void OnPrintPage(PrintPageEventArgs e)
		{
		}

		#endregion

		#region Init, update, services

		public void BeginInit()
		{
			initCount++;
		}

		public void EndInit()
		{
			if (initCount > 0 && --initCount == 0)
			{
				rows.ResetNodes();
				Refresh(true);
				// Refresh leaves a grid that had and has no rows unpainted, though it may show old ones
				OnRowsChanged();
			}
		}

		public void BeginUpdate()
		{
			rows.BeginUpdate();
		}

		public void EndUpdate()
		{
			rows.EndUpdate();
		}

		public new object GetService(Type service)
		{
			return service.IsInstanceOfType(this) ? this : base.GetService(service);
		}

		/// <summary>Prints the grid, with the dialogs and preview the settings ask for.</summary>
		public bool Print(PrintSettings settings)
		{
			return new GridPrinter(ActivePort, settings).Print();
		}

		#endregion

		#region Layout and invalidation

		/// <summary>Sizes rows and headers by the font and lays out the port.</summary>
		private void SetConstants()
		{
			rows.DefaultRowHeight = Font.Height + 4;
			columns.HeadersHeight = Font.Height + 8;
			ReArrangeControls();
		}

		private void ReArrangeControls()
		{
			if (rootPort == null)
			{
				return;
			}
			rootPort.Bounds = ViewsBounds;
			rootPort.SetTopRow(rootPort.TopRow);
		}

		private void SetVertScrollbarLengthOnPorts()
		{
			rootPort.UpdateScrollBars();
		}

		private void SetTopRowOnPorts(int row)
		{
			rootPort.SetTopRow(row);
		}

		private void SetHorzScrollOffsetOnPorts(int offset)
		{
			rootPort.SetHorzScrollOffset(offset);
		}

		private NodeBase GetDefaultNode()
		{
			return rows.GetNodeFromRow(0);
		}

		private void InvalidateRows(int rowStart, int rowEnd)
		{
			if (rowEnd == -1)
			{
				rowEnd = rootPort.TopRow + rootPort.VisibleRowsCount;
			}
			for (int row = rowStart; row <= Math.Max(rowStart, rowEnd); row++)
			{
				rootPort.InvalidateRow(row);
			}
		}

		internal void InvalidateNode(FlyGridViewPort port, NodeBase node)
		{
			if (port != null && node != null)
			{
				port.InvalidateRow(port.Rows.GetRowFromNode(node));
			}
		}

		private void InvalidateIndicator(FlyGridViewPort port, NodeBase node)
		{
			InvalidateNode(port, node);
		}

		/// <summary>After a change of the tree: keeps the scroll position in range and redraws.</summary>
		internal void OnRowsChanged()
		{
			if (Initializing || rootPort == null)
			{
				return;
			}
			HideEditor();
			rootPort.SetTopRow(rootPort.TopRow);
			Invalidate();
		}

		internal void OnColumnsChanged()
		{
			if (rootPort == null)
			{
				return;
			}
			HideEditor();
			rootPort.UpdateScrollBars();
			Invalidate();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			ReArrangeControls();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			SetConstants();
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			if (backgroundBrush != null)
			{
				backgroundBrush.Dispose();
				backgroundBrush = null;
			}
			base.OnBackColorChanged(e);
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			GraphicsState state = e.Graphics.Save();
			GridDrawInfo info = null;
			try
			{
				e.Graphics.TranslateTransform(rootPort.Bounds.X, rootPort.Bounds.Y);
				e.Graphics.IntersectClip(new Rectangle(Point.Empty, rootPort.Bounds.Size));
				info = PrepareInfo(rootPort, e.Graphics, e.ClipRectangle);
				GridPainter.PaintGrid(info);
			}
			finally
			{
				if (info != null && info.Font != null)
				{
					info.Font.Dispose();
				}
				e.Graphics.Restore(state);
			}
			base.OnPaint(e);
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (edit != null && edit.HookMouseDown && !edit.DisableMouseHook)
			{
				edit.Focus();
				return;
			}
			if (!ContainsFocus)
			{
				Focus();
			}
			FlyGridViewPort port = PortAt(e.Location);
			Point p = new Point(e.X - port.Bounds.X, e.Y - port.Bounds.Y);
			HitTestInfo hi = port.HitTest(p);
			lastMouseDown = e.Location;
			try
			{
				switch (hi.Area)
				{
					case HitArea.ColumnEdge:
						resizeColumn = port.Columns.VisibleColumns[hi.Col];
						resizeStartX = e.X;
						resizeStartWidth = resizeColumn.Width;
						SetGridState(GridStates.ResizeCol, true);
						Capture = true;
						break;
					case HitArea.FilterButton:
						ShowFilterList(port, hi.Col, hi.CellRect);
						break;
					case HitArea.ColumnHeader:
						Column column = port.Columns.VisibleColumns[hi.Col];
						column.SortOrder = column.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
						break;
					case HitArea.Outline:
						OnNodeOutlineClick(port, hi.Node, hi.Col);
						break;
					case HitArea.CheckBox:
						OnNodeCheckBoxClick(port, hi.Node, hi.Col);
						break;
					case HitArea.RowHeader:
						FocusNodeBy(port, hi.Node, port.Columns.CurrentColumn, ModifierKeys);
						break;
					case HitArea.Cell:
						OnMouseClick(port, hi.Node, hi.Col, p.X, p.Y, e.Clicks, e.Button);
						break;
				}
			}
			finally
			{
				lastMouseDown = InvalidPosition;
			}
		}

		/// <summary>The port under a point: an expanded nested grid's port where it is shown, else the grid's own.</summary>
		private FlyGridViewPort PortAt(Point p)
		{
			FlyGridViewPort port = rootPort;
			while (true)
			{
				NestedGridNode nested = port.HitTest(new Point(p.X - port.Bounds.X, p.Y - port.Bounds.Y)).Node as NestedGridNode;
				if (nested == null || !nested.Expanded || !nested.NestedInternal.Bounds.Contains(p))
				{
					return port;
				}
				port = nested.NestedInternal;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (GetGridState(GridStates.ResizeCol))
			{
				resizeColumn.Width = resizeStartWidth + e.X - resizeStartX;
				return;
			}
			FlyGridViewPort port = ActivePort;
			HitTestInfo hi = port.HitTest(new Point(e.X - port.Bounds.X, e.Y - port.Bounds.Y));
			Cursor = hi.Area == HitArea.ColumnEdge ? Cursors.VSplit : Cursors.Default;
			if (hi.Area == HitArea.Cell)
			{
				string text = port.Columns.VisibleColumns[hi.Col].GetTextValue(hi.Node);
				Rectangle rect = port.GetEditableCellRect(hi.Col, hi.Node);
				if (ShouldDisplayTooltip(rect, hi, ref text))
				{
					if (text != toolTipText)
					{
						if (toolTip == null)
						{
							toolTip = new ToolTip();
						}
						toolTip.Show(text, this, rect.X + port.Bounds.X, rect.Bottom + port.Bounds.Y);
						toolTipText = text;
					}
					return;
				}
			}
			HideTooltip();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (GetGridState(GridStates.ResizeCol))
			{
				SetGridState(GridStates.ResizeCol, false);
				Capture = false;
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			HideTooltip();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			HideEditor();
			rootPort.SetTopRow(rootPort.TopRow - e.Delta / 120 * SystemInformation.MouseWheelScrollLines);
		}

		private void HideTooltip()
		{
			if (toolTip != null && toolTipText != null)
			{
				toolTip.Hide(this);
			}
			toolTipText = null;
		}

		#endregion

		#region Keys and focus

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Home:
				case Keys.End:
				case Keys.Enter:
				case Keys.Escape:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if ((keyData & Keys.KeyCode) == Keys.Tab && (keyData & (Keys.Control | Keys.Alt)) == 0
				&& ColumnNodeTabSelection((keyData & Keys.Shift) == 0))
			{
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled)
			{
				ActivePort.OnKeyDown(this, e, false);
			}
		}

		/// <summary>Raises KeyDown for a key pressed in the editor or a button.</summary>
		internal void RaiseKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
		}

		/// <summary>A character typed on the grid starts editing the focused cell with it.</summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (!e.Handled && !char.IsControl(e.KeyChar) && edit != null && edit.Visible && !edit.ReadOnly)
			{
				edit.Focus();
				edit.SelectedText = e.KeyChar.ToString();
				e.Handled = true;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		/// <summary>Commits a pending edit when the focus leaves the grid or its editor.</summary>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (NeedsCommit && !onClickLostFocus && !InValueSet() && errorState == 0
				&& (dropDownHolder == null || !dropDownHolder.Visible))
			{
				Commit();
			}
			Invalidate();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (backgroundBrush != null)
				{
					backgroundBrush.Dispose();
				}
				if (toolTip != null)
				{
					toolTip.Dispose();
				}
				columns.Items.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using JalveVex.Windows;
using JalveVex.Windows.Drawing;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Design;
using JalveVex.Windows.Forms.Editors;
using JalveVex.Windows.Forms.Grids;

#if (!PocketPC)
using ControlDesigner = System.Windows.Forms.Design.ControlDesigner;
#endif

namespace JalveVex.Windows.Forms
{
	public partial class FlyGrid : SplitViews, ISupportInitialize, IServiceProvider, IStylistSupport, IObjectWithBounds, IColumnsHolder
	{
		#region Properties and indexers (34)

		private void PrepareDropDownList(FlyGridViewPort port, Column col,
			InternalListBox ctl, object curVal, object[] list, Rectangle bounds)
		{
			int width = 0;
			ctl.ClickedIndex = -1;
			ctl.Items.Clear();

			Graphics g = ctl.CreateGraphics();
			int index = -1;

			SizeF textSize = SizeF.Empty;

			if (list != null && list.Length != 0) {
				index = Array.IndexOf<object>(list, curVal);

				for (int i = 0; i < list.Length; i++) {
					object enumVal = list[i];
					string itemText = (enumVal == null) ? string.Empty : (enumVal is string ? enumVal as string : col.GetTextValue(enumVal));
					ctl.Items.Add(enumVal);

					textSize = g.MeasureString(itemText, Font);
					width = Math.Max(textSize.ToSize().Width, width);
				}
			}

			width += 2 + g.MeasureString
				  ("W", Font).ToSize().Width + SystemInformation.VerticalScrollBarWidth;

			ctl.SelectedIndex = index != -1 ? index : -1;

			int rows = list != null 
				? port.Rows.DefaultRowHeight * list.Length : DropDownListBox.PreferredHeight;

			ctl.Height = Math.Max(g.MeasureString("gW", Font).ToSize().Height + 2, 
				Math.Min(200, rows));
			ctl.Width = Math.Max(width, bounds.Width);
		}

		internal int DropDownValuesList(FlyGridViewPort port, Column col,
			object curVal, object[] list, bool resizable, Rectangle locationRect, bool editFilter)
		{
			int colIndex = Array.IndexOf(port.Columns.VisibleColumns, col);
			Rectangle restictingBounds = GetRectOnContext(ActiveRootPort, port);

			Rectangle rect = locationRect.IsEmpty 
				? port.InternalGetRectangle(colIndex, port.Rows.FocusedRow, restictingBounds) : locationRect;

			if (locationRect.IsEmpty) {
				rect.Offset(restictingBounds.Location);
			}

			PrepareDropDownList(port, col, DropDownListBox, curVal, list, rect);
			DropDownControl(port, col, DropDownListBox, resizable, rect, editFilter);

			return DropDownListBox.ClickedIndex;
		}

		#endregion Properties and indexers

		#region Events (3)

		/// <summary>
		/// Occurs when the user clicks a cell button colum cell.
		/// </summary>
		[Category("Action"),
		Description("Occurs when the user clicks a cell button colum cell.")]
		public event DialogButtonClickHandler DialogButtonClick;

		internal void OnDialogButtonClick(FlyGridViewPort port, Column col, NodeBase node)
		{
			if (DialogButtonClick != null) {
				DialogButtonClick(this, port, col, node);
			}
		}

		internal void PopupDialog(FlyGridViewPort port, int col, int row)
		{
			NodeBase node = port.Rows.GetNodeFromRow(row);

			if (node != null) {
				if (dropDownHolder != null && dropDownHolder.GetUsed()) {
					CloseDropDown();
					return;
				}
				bool atAddNewNode = node.HasChildren;

				Column column = port.Columns.VisibleColumns[col];
				EditorStyle style = column.EditorStyle;

				switch (style) {
					case EditorStyle.DropDown:
					case EditorStyle.DropDownResizable:
						ISupportsCustomDropDown customDropDown = column as ISupportsCustomDropDown;
						if (customDropDown != null) {
							customDropDown.EditInDropDown(this, node);
							return;
						}

						object[] list = OnGetValueList(node, column);
						if (list != null && list.Length != 0) {
							object value = column.GetTextValue(node);

							DropDownValuesList(port, column,
								value, list, false, Rectangle.Empty, true);
						}
						break;
					case EditorStyle.Dialog:
						try {
							this.SetGridState(GridStates.InValueSet, true);

							Editor.DisableMouseHook = true;

							ISupportsCustomDropDown customEditor = column as ISupportsCustomDropDown;
							if (customEditor != null) {
								customEditor.EditInDropDown(this, node);
							} else if (!column.OnEditValue(this, node)) {
								OnDialogButtonClick(port, column, node);
							}
						} finally {
							this.SetGridState(GridStates.InValueSet, false);

							Editor.DisableMouseHook = false;
						}

						base.Refresh();
						if (this.FocusInside) {
							FocusNode(port, node, port.Columns.CurrentColumn, false);
						}

						break;
					default:
						break;
				}
			}
		}

		#endregion Events

		#region Methods (24)

		/// <summary>
		/// Select a cell at the beginning of the node below the focused node
		/// or at the first column of the next "row", if the focused node is the last or before the AddNew node.
		/// </summary>
		/// <param name="shiftNotPressed">True to move forward, false to move backward.</param>
		/// <returns>True if the focus was moved.</returns>
		protected virtual bool ColumnNodeTabSelection(bool shiftNotPressed)
		{
			Rows rows = ActivePort.Rows;
			Columns columns = ActivePort.Columns;
			Column[] visibleColumns = columns.VisibleColumns;

			if (rows.FocusedNode != null) {
				if (shiftNotPressed) {
					if (columns.CurrentColumn < visibleColumns.Length - 1) {
						HideEditor();
						rows.ClearSelection(false, false);
						rows.anchorNode = rows.FocusedNode;
						rows.AnchorCol = visibleColumns[columns.CurrentColumn + 1];

						rows.anchorNode.Selected = true;
						
						FocusNode(ActivePort, rows.FocusedNode, columns.CurrentColumn + 1, true);
						return true;
					} else {
						NodeBase newnode = rows.GetNodeFromRow(rows.FocusedRow + 1);
						if (newnode != null) {
							rows.ClearSelection(false, false);
							rows.AnchorCol = visibleColumns[0];
							rows.anchorNode = newnode;

							newnode.Selected = true;
							
							FocusNode(ActivePort, newnode, 0, true);
							return true;
						}
					}
				} else {
					if (columns.CurrentColumn > 0) {
						HideEditor();
						rows.ClearSelection(false, false);
						rows.AnchorCol = visibleColumns[columns.CurrentColumn - 1];
						rows.anchorNode = rows.FocusedNode;

						rows.anchorNode.Selected = true;
						
						FocusNode(ActivePort, rows.FocusedNode, columns.CurrentColumn - 1, true);
						return true;
					} else {
						NodeBase newnode = rows.GetNodeFromRow(rows.FocusedRow - 1),
							oldnode = rows.FocusedNode;
						int oldrow = rows.FocusedRow;

						if (newnode != null) {
							rows.ClearSelection(false, false);

							if (oldnode is AddNewNode) {
								int row = oldrow - 1;
								oldnode = rows.GetNodeFromRow(row);

								FocusRow(ActivePort, row, visibleColumns.Length - 1);
								if (oldnode != null) {
									oldnode.Selected = false;
								}

								newnode = rows.GetNodeFromRow(row);

								if (newnode != null) {
									rows.AnchorCol = visibleColumns[visibleColumns.Length - 1];
									rows.anchorNode = newnode;

									rows.anchorNode.Selected = true;
									
									FocusNode(ActivePort, newnode, visibleColumns.Length - 1, true);
								}
							} else {
								rows.AnchorCol = visibleColumns[visibleColumns.Length - 1];
								rows.anchorNode = newnode;

								rows.anchorNode.Selected = true;
								FocusNode(ActivePort, newnode, visibleColumns.Length - 1, true);
							}
							return true;
						}
					}
				}
			}

			return false;
		}

		public override void Refresh()
		{
			Refresh(false, -1, -1);
			base.Invalidate();
		}

		/// <summary>
		/// Do a full refresh of the grid. If fullRefresh is true, revaluate the columns.
		/// </summary>
		/// <param name="fullRefresh">If true, will recalculate the columns parameters and visibility
		/// This should be done if the underlying source changed or if columns changed.</param>
		internal virtual void Refresh(bool fullRefresh)
		{
			Refresh(fullRefresh, -1, -1);
		}

		/// <summary>
		/// Refresh the grid from the row with the specified index.
		/// </summary>
		/// <param name="fullRefresh">If true, will recalculate the columns parameters and visibility
		/// This should be done if the underlying source changed or if columns changed.</param>
		/// <param name="rowStart">The index of the first row to refresh.</param>
		/// <param name="rowEnd">The index of the last row to refresh. If the ending row
		/// is before the starting row only the starting row is refreshed, if -1 refresh till the last row.</param>
		private void Refresh(bool fullRefresh, int rowStart, int rowEnd)
		{
			if (!Initializing) {
				this.SetGridState(GridStates.NeedsRefresh, true);

				NodeBase toBeFocusedNode = null;

				if (rowStart == -1) {
					rowStart = 0;
				}

				if (fullRefresh) {
					if (Rows.HasNodes && !InValueSet() && !Commit()) {
						OnEscape(this);
					}

					int oldRowsCount = Rows.GetRowCount();

					int oldRow = Rows.FocusedNode != null ? Rows.FocusedRow : -1;

					if (fullRefresh) {
						Rows rows = ActivePort != null ? ActivePort.Rows : null;

						if (rows != null && rows.SelectionList.Count > 0 && rows.HasSelection) {
							rows.ClearSelection(true);
						}
					}

					if (oldRowsCount > 0 && !GetGridState(GridStates.NoDefault)) {
						HideEditor(true);
					}

					Rows.SetFocusedNode(null);

					this.SetGridState(GridStates.IsNewSelection, true);

					Rows.ResetNodes();

					Columns.RecalculateColumns();

					int newRowsCount = Rows.GetRowCount();

					// Update the vertical scroll bar lenght. No need to do this unless
					// the length shrunk.
					if (newRowsCount > 0) {
						if (newRowsCount < oldRowsCount) {
							SetVertScrollbarLengthOnPorts();

							SetTopRowOnPorts(0);
						}

						SetConstants();

						SetHorzScrollOffsetOnPorts(0);

						if (toBeFocusedNode == null) {
							toBeFocusedNode = GetDefaultNode();
							if (toBeFocusedNode == null) {
								this.SetGridState(GridStates.NoDefault, false);
							}
						}

						InvalidateRows(rowStart, rowEnd);

						if (oldRow != -1) {
							toBeFocusedNode = Rows.GetNodeFromRow(oldRow);
						}

						if (toBeFocusedNode == null) {
							Rows.SetFocusedNode(Rows.GetNodeFromRow(0));
						} else {
							Rows.SetFocusedNode(toBeFocusedNode);
						}
					} else if (oldRowsCount == 0) {
						return;
					}

					SetConstants();
				}

				if (!Rows.HasNodes) {
					HideEditor(ActivePort.Rows.FocusedRow != -1);

					SetTopRowOnPorts(0);

					ActivePort.Rows.SetFocusedNode(null);
					base.Invalidate();
					return;
				}

				if (fullRefresh) {
					base.Invalidate();
				} else {
					InvalidateRows(rowStart, rowEnd);
				}
			}
		}
		/// <summary>
		/// Reset the FlyGrid's node value for the current cell.
		/// </summary>
		public void Reset()
		{
			NodeBase node = ActivePort.Rows.FocusedNode;

			if (node != null) {
				ResetValue(node);

				FocusRow(ActivePort, ActivePort.Rows.FocusedRow, ActivePort.Columns.CurrentColumn);
			}
		}

		private void SelectEdit(bool caretAtEnd)
		{
			if (edit != null) {
				Editor.SelectAll();
			}
		}

		/// <summary>
		/// Occurs when focus node is changing.
		/// </summary>
		[Category("Action"),
		Description("Occurs when focus node is changing.")]
		public event NodeCellFocusChangingHandler NodeCellFocusChanging;

		/// <summary>
		/// Occurs after a change on focus node was made.
		/// </summary>
		[Category("Action"),
		Description("Occurs after focus node changing.")]
		public event NodeCellFocusChangeHandler NodeCellFocusChange;

		protected void OnNodeCellFocusChange(FlyGridViewPort port, NodeBase node, int col)
		{
			if (NodeCellFocusChange != null) {
				NodeCellFocusChange(this, port, node, col);
			}
		}

		protected bool OnNodeCellFocusChanging(FlyGridViewPort port, NodeBase node, int col)
		{
			if (NodeCellFocusChanging == null) {
				return true;
			}

			return NodeCellFocusChanging(this, port, node, col);
		}

		/// <summary>
		/// Give focus to the node at row and a col on the port.
		/// </summary>
		protected internal bool FocusNode(FlyGridViewPort port, NodeBase node, int col, bool fPageIn)
		{
			bool retval = false;

			if (port != null) {
				ActivePort = port;

				if (node == null) {
					return retval;
				}

				int row = port.Rows.GetRowFromNode(node);

				if (row >= 0 && OnNodeCellFocusChanging(port, node, col)) {
					try {
						int fullVisibleRows = port.VisibleRowsCount;

						if (port.TopRow - row <= 0
						&& row - port.TopRow < fullVisibleRows - 1 || !fPageIn) {
							if (row != -1) {
								int curL = port.LeftCol;

								retval = FocusRow(port, row, col);

								if (retval && curL != port.LeftCol) {
									retval = FocusNode(port, node, col, false);
								}
							}

							return retval;
						}

						port.InternalEnsureVisible(node);

						retval = FocusRow(port, row, col);
					} finally {
						OnNodeCellFocusChange(port, node, col);
					}
				}
			}
			return retval;
		}

		/// <summary>
		/// Focuses a node the user clicked or moved to, selecting by the modifier keys held
		/// (Rows.SetFocusedNode).
		/// </summary>
		internal bool FocusNodeBy(FlyGridViewPort port, NodeBase node, int col, Keys keys)
		{
			selectKeys = keys;
			try
			{
				return FocusNode(port, node, col, true);
			}
			finally
			{
				selectKeys = null;
			}
		}

		internal void FocusCol(FlyGridViewPort port, int col)
		{
			Rectangle rect = port.GetClientRect(GetRectOnContext(ActiveRootPort, port));

			int fullLastVisibleCol = port.GetFullLastVisible(rect);
			int prevColumn = port.Columns.CurrentColumn;

			Column column = port.Columns.GetColumnFromCellIndex(col);

			// Change the current column only if it allows select.
			if (column != null && !column.AllowSelect) {
				return;
			}

			if ((options & GridOptions.PixelHorzScrollbar) != 0
				|| ((col < port.LeftCol && col >= 0) || (col >= fullLastVisibleCol))) {
				if ((options & GridOptions.PixelHorzScrollbar) == 0) {
					int newLeftCol = col < port.LeftCol ? col :
						port.GetLeftColForCol(col);

					if (!port.Columns.LeftFixedInfo.IsEmpty) {
						newLeftCol -= port.Columns.LeftFixedColumns;
					}

					if (!port.Columns.RightFixedInfo.IsEmpty) {
						newLeftCol -= port.Columns.RightFixedColumns;
					}

					port.SetHorzScrollOffset(newLeftCol);
				} else {
					if (port.Columns.VisibleColumns.Length > 1) {
						// Left Fixed Columns
						int beginCol = port.Columns.LeftFixedInfo.IsEmpty ? 0 : port.Columns.LeftFixedInfo.RightCol;

						// Right Fixed Columns
						int endCol = port.Columns.RightFixedInfo.IsEmpty ? port.Columns.VisibleColumns.Length : port.Columns.RightFixedInfo.LeftCol;

						// Normal Columns
						int offset = 0;

						Rectangle lessFixedRect = port.ApplyFixedArea(rect);
						for (int i = beginCol; i < endCol; i++) {
							Column c = port.Columns.VisibleColumns[i];

							if (i == col) {
								Editor.TextAlign = DrawManager.TranslateAlignmentHorizontalAlignment(c.TextAlign);

								int left, right, overlap;

								Point loc = port.InternalLocation;
								left = -loc.X;
								right = lessFixedRect.Width;

								overlap = left + right;

								// The column right but Beyond the left end of the viewable area
								if (offset < left) {
									port.SetHorzScrollOffset(offset);
									// Missed the right end(i.e. viewable area is between the left and right end of the 
									// column, so don't scroll
								} else if ((offset + c.Width) <= overlap && (offset >= left)) {
									break;
									// too wide, to scroll in
								} else if (c.Width > right) {
									port.SetHorzScrollOffset(offset);
									// just scroll so we can see the part of the column
								} else {
									int toAdd = (offset + c.Width) - right + 1;

									if ((options & GridOptions.ShowVertLines) != 0) {
										toAdd += LineWidth;
									}

									port.SetHorzScrollOffset(toAdd);
								}
								break;
							}

							offset += c.Width;

							if ((options & GridOptions.ShowVertLines) != 0) {
								offset += LineWidth;
							}
						}
					}
				}
			}
			port.Columns.CurrentColumn = col;
		}

		internal void InvalidateRootPort()
		{
			FlyGridViewPort port = InternalFocusedPort as FlyGridViewPort;

			if (port != null) {
				port.Invalidate();
			}
		}


		/// <summary>
		/// Gets the port for the specified node. Searchs for the port containing it.
		/// </summary>
		public FlyGridViewPort GetPort(NodeBase node)
		{
			if (node != null) {
				INestedRoot root = node.Owner as INestedRoot;
				if (root != null) {
					NestedGridNode holder = root.Holder as NestedGridNode;

					if (holder != null) {
						return holder.NestedInternal;
					}
				}

				return InternalFocusedPort as FlyGridViewPort;
			}

			return null;
		}

		/// <summary>
		/// Give focus to the row and a col on the port.
		/// </summary>
		internal bool FocusRow(FlyGridViewPort port, int row, int col)
		{
			bool retval = false;
			bool needReSelect = port.Columns.VisibleColumns.Length != 0;

			if (needReSelect) {
				//if this ( FocusRow(port, row, col) ) is called from Commit() 
				// (by unchecking of execution only under if (NeedsCommit)) then we have
				// infinite loop (see GotFocus())
				if (!GetGridState(GridStates.IsNewSelection) &&
					!GetGridState(GridStates.DropDownClosing)) {
					if (errorState != 0 || row != port.Rows.FocusedRow && !Commit()) {
						needReSelect = false;
					}
				}
			}

			if (needReSelect) {
				NodeBase newnode = port.Rows.GetNodeFromRow(row);
				int oldrow = port.Rows.FocusedRow, oldcol = col;

				if (GetGridState(GridStates.IsNewSelection) && port.Rows.FocusedNode == null) {
					HideEditor();
				}

				oldcol = port.Columns.CurrentColumn;

				// return if the focused row and col have not changed
				if (port.Rows.SetFocusedNode(newnode, selectKeys)) {
					retval = true;

					port.ResetVisibleRowsCount();

					if ((row < 0 || row >= port.TopRow + port.VisibleRowsCount || row < port.TopRow) ||
						(col != port.Columns.CurrentColumn)) {
						// Keep a left col to compare with later.
						int leftCol = port.LeftCol;

						HideEditor();

						FocusCol(port, col);

						if (leftCol != port.LeftCol) {
							return retval;
						}
					}

					if (newnode != null) {
						if (oldcol != port.Columns.CurrentColumn || port.Rows.FocusedRow != row ||
							!newnode.Equals(port.Rows.FocusedNode)) {
							HideEditor();
						} else if (dropDownHolder != null && dropDownHolder.Visible) {
							CloseDropDown();
						} else {
							HideEditor();
						}

						Column column = port.Columns.GetColumnFromCellIndex(port.Columns.CurrentColumn);
						Rectangle cellRect = port.GetEditableCellRect(port.Columns.CurrentColumn, newnode);

						if (!OnIsReadOnly(newnode) && column != null && !column.ReadOnly
							&& !(newnode is IReadOnlyNode)) {
							if ((int)column.EditorStyle != 0 && !ShouldRenderReadOnly(newnode)) {
								Control dropButton = null;

								switch (column.EditorStyle) {
									case EditorStyle.DropDown:
									case EditorStyle.DropDownResizable:
										dropButton = DropDownButton;
										break;
									case EditorStyle.Dialog:
										dropButton = DialogButton;
										break;
									case EditorStyle.Spin:
										dropButton = SpinButton;
										break;
								}

								Size sizeDropButton = new Size(
									SystemInformation.VerticalScrollBarArrowHeight, cellRect.Height);

								Rectangle rectButtonEditor = new Rectangle(
									RightToLeft == RightToLeft.Yes ? cellRect.Left : cellRect.Right - sizeDropButton.Width, cellRect.Y,
									sizeDropButton.Width,
									cellRect.Height);

								if (FocusInside && port.Rows.HasMultipleSelection(newnode) == false) {
									Rectangle root = GetRectOnContext(ActiveRootPort, port);

									if (root.IsEmpty && port.Holder != null) {
										port.Holder.UpdateNestedPaintBounds(ActiveRootPort, port);

										root = port.PaintBounds;
									}

									if (!root.IsEmpty) {
										rectButtonEditor.Offset(RightToLeft == RightToLeft.Yes
											? 0 : root.Location.X, root.Location.Y);

										rectButtonEditor = CheckEditorRectangle(port, rectButtonEditor, true);
										ShowEditor(dropButton, port, rectButtonEditor);

										dropButton.BringToFront();

										sizeDropButton = dropButton.Size;

										if (RightToLeft == RightToLeft.Yes) {
											cellRect.X += sizeDropButton.Width;
										}

										cellRect.Width -= sizeDropButton.Width;

										dropButton.Invalidate();
									}
								}
							}

							string textValue = column.GetEditValue(newnode);

							if (GetGridState(GridStates.IsNewSelection) || !Editor.Focused) {
								if (textValue != null && !textValue.Equals(Editor.Text)) {
									originalTextValue = textValue;

									Editor.ResetMask();

									Editor.Text = textValue;
									Editor.SelectionStart = 0;
									Editor.SelectionLength = 0;

									Editor.TextAlign = TranslateAlignment(column.TextAlign);
								}
							}

							if (GetGridState(GridStates.ResizeCol) || !FocusInside) {
								Editor.Visible = false;
							} else if (ActivePort.Rows.HasMultipleSelection(newnode) == false) {
								bool shouldRenderReadOnly = ShouldRenderReadOnly(newnode);

								Editor.ReadOnly = shouldRenderReadOnly;

								if (IsTextEditable(ActivePort, newnode) && FocusInside) {
									Rectangle root = GetRectOnContext(
										InternalFocusedPort as FlyGridViewPort, port);

									if (root.IsEmpty) {
										root = port.Bounds;
									}

									cellRect.Offset(RightToLeft == RightToLeft.Yes
										? 0 : root.Location.X, root.Location.Y);

									cellRect = CheckEditorRectangle(port, cellRect, false);

									InternalEdit e = Editor;

									e.Node = newnode;

									e.ForeColor = shouldRenderReadOnly ? GrayTextColor : ForeColor;
									e.BackColor = BackColor;
									e.Font = Font;

									column.OnEditorSetup(e);

									ShowEditor(e, port, cellRect);
								}
							}
						}

						if (oldrow != row) {
							port.InvalidateRow(row);
						}
						port.InvalidateRow(oldrow);
						this.SetGridState(GridStates.IsNewSelection, false);
					}
				}
			}

			return retval;
		}

		private Rectangle CheckEditorRectangle(FlyGridViewPort port, Rectangle rectangle, bool doNotChangeWidth)
		{
			if (RightToLeft == RightToLeft.No) {
				if (rectangle.Right > port.Bounds.Right ||
					(port.VScrollBar.Visible && rectangle.Right > port.VScrollBar.Left)) {
					if (port.VScrollBar.Visible) {
						if (doNotChangeWidth) {
							rectangle.X -= rectangle.Right - port.VScrollBar.Left;
						} else {
							rectangle.Width -= rectangle.Right - port.VScrollBar.Left;
						}
					} else {
						if (doNotChangeWidth) {
							rectangle.X = rectangle.X - (rectangle.Right - port.Bounds.Right);
						} else {
							rectangle.Width = rectangle.Width - (rectangle.Right - port.Bounds.Right);
						}
					}
				}
			}

			if (RightToLeft == RightToLeft.Yes) {
				if (rectangle.Left < port.Bounds.Left ||
					(port.VScrollBar.Visible && rectangle.Left < port.VScrollBar.Right)) {
					if (port.VScrollBar.Visible) {
						rectangle.Width -= port.VScrollBar.Right - rectangle.Left;
						rectangle.X = port.VScrollBar.Right;
					} else {
						if (rectangle.Left < port.Bounds.Left) {
							rectangle.Width = rectangle.Width - (port.Bounds.Left - rectangle.Left);
							rectangle.X = port.Bounds.Left;
						}
					}
				}
			}

			return rectangle;
		}

		private int CalculateRowsToDraw(FlyGridViewPort context, FlyGridViewPort port, int startRow, int maxRow, int start, int height)
		{
			Rectangle rootRect = GetRectOnContext(context, port);

			Rectangle nextRow = port.InternalGetRectangle(startRow + 1, rootRect);

			int curTop = nextRow.Y, end = start + height;

			int pixelRowHeight = port.Rows.DefaultRowHeight;

			if ((options & GridOptions.ShowHorzLines) != 0) {
				pixelRowHeight += LineWidth;
			}

			int i = startRow + 1;

			for (; i < maxRow; i++) {
				if (curTop < start || curTop > end) {
					break;
				}

				curTop += pixelRowHeight;
			}

			return i - startRow;
		}

		#endregion Methods


		private void SetCommitError(short error)
		{
			SetCommitError(error, error == 1);
		}

		private void SetCommitError(short error, bool capture)
		{
			errorState = error;

			if (error != 0) {
				CancelSplitterMove(Point.Empty);
			}

			Editor.HookMouseDown = capture;
		}

		internal void RemoveFromContexts(FlyGridViewPort port)
		{
			if (port != null) {
				var enumerator = ContextsStore.GetEnumerator();

				while (enumerator.MoveNext()) {
					Hashtable cxt = enumerator.Value as Hashtable;

					cxt.Remove(port);
				}
			}
		}

		internal Rectangle GetRectOnContext(FlyGridViewPort context, FlyGridViewPort port)
		{
			if (port != null) {
				if (port.Nested == false) {
					return port.Bounds;
				}

				if (context != null) {
					Hashtable cxt = ContextsStore[context] as Hashtable;
					if (cxt != null && cxt.Contains(port)) {
						return (Rectangle)cxt[port];
					}
				}
			}

			return Rectangle.Empty;
		}

		internal void RegisterRectOnContext(FlyGridViewPort context, FlyGridViewPort port)
		{
			if (context != null) {
				Hashtable cxt = ContextsStore[context] as Hashtable;

				if (cxt == null) {
					cxt = new Hashtable();

					ContextsStore[context] = cxt;
				}

				cxt[port] = port.PaintBounds;
			}
		}

		#region -=[ ContextStore ]=-

		internal Hashtable ContextsStore
		{
			get
			{
				if (cxtsStore == null) {
					cxtsStore = new Hashtable();
				}

				return cxtsStore;
			}
		}

		#endregion   Contexory store

		#region -=[ Committing & Errors ]=-


		internal bool _Commit()
		{
			this.onClickLostFocus = true;

			try {
				return Commit();
			} finally {
				this.onClickLostFocus = false;
			}
		}

		/// <summary>
		/// Commits the edit and returns true if the edit passed validation.
		/// </summary>
		/// <returns>True if the edit passed validation(or not needed to commit), false otherwise.</returns>
		internal bool Commit()
		{
			if (errorState == 2) {
				return false;
			}
			if (NeedsCommit == false) {
				SetCommitError(0);
				return true;
			}

			if (InValueSet()) {
				return false;
			}

			if (ActivePort.Rows.FocusedNode == null) {
				return true;
			}

			bool	retval = false;

			try {
				string text = Editor.IsTextEmpty() ? string.Empty : Editor.Text;

				retval = CommitText(ActivePort, text);

			} finally {
				if (retval == false) {
					Editor.Focus();
					SelectEdit(false);
				} else {
					SetCommitError(0);
				}
			}
			return retval;
		}

		private bool CommitValue(object value)
		{
			NodeBase nodeFocused = ActivePort.Rows.FocusedNode;

			if (nodeFocused == null && ActivePort.Rows.FocusedRow != -1) {
				nodeFocused = ActivePort.Rows.GetNodeFromRow(ActivePort.Rows.FocusedRow);
			}

			if (nodeFocused == null) {
				return true;
			}

			int childCount = nodeFocused.HasChildren ? nodeFocused.Items.Count : 0;

			bool captureMouse = Editor.HookMouseDown;

			try {
				this.SetGridState(GridStates.InValueSet, true);

				if (nodeFocused != null) {
					CloseDropDown();
				}

				try {
					Editor.DisableMouseHook = true;

					if (ActivePort != null) {
						Columns cols = ActivePort.Columns;

						Column col = cols.VisibleColumns[cols.CurrentColumn];

						ISupportsTranslateValue supportsTranslateValue = col as ISupportsTranslateValue;

						if (supportsTranslateValue != null) {
							value = supportsTranslateValue.TranslateToValue(value);
						}

						col.SetValue(nodeFocused, value);
					}

					if ((ActivePort.Rows.Options & RowsOptions.ShowIndicators) != 0) {
						InvalidateIndicator(ActivePort, modifiedNode);
					}
				} finally {
					Editor.DisableMouseHook = false;

					Editor.HookMouseDown = captureMouse;
				}
			} catch {
				SetCommitError(1);
				return false;
			} finally {
				this.SetGridState(GridStates.InValueSet, false);
			}

			SetCommitError(0);

			if (nodeFocused is IAddNewNode) {
				nodeFocused = ActivePort.Rows.FocusedNode;
			}

			UpdateEditor(ActivePort);
			originalTextValue = Editor.Text;

			//If List was Added
			if ((nodeFocused.HasChildren ? nodeFocused.Items.Count : 0) != childCount) {
				ActivePort.Rows.ResetNodes();
				FocusNode(ActivePort, nodeFocused, ActivePort.Columns.CurrentColumn, true);
			}

			return true;
		}

		/// <summary>
		/// Commit a passed string value to the focused node on a port.
		/// </summary>
		/// <param name="port">The port whose focused to receive the commit.</param>
		/// <param name="text">The string to commit(used as base for value conversion).</param>
		/// <returns>True if the value was committed, false otherwise.</returns>
		protected internal virtual bool CommitText(FlyGridViewPort port, string text)
		{
			object value = null;

			NodeBase nodeFocused = port.Rows.FocusedNode;

			if (nodeFocused == null && port.Rows.FocusedRow != -1) {
				nodeFocused = port.Rows.GetNodeFromRow(port.Rows.FocusedRow);
			}

			if (nodeFocused == null) {
				return true;
			}

			try {
				value = text;
			} catch {
				SetCommitError(1);
				// don't release the mouse capture
				return false;
			}
			SetCommitError(0);

			return CommitValue(value);
		}

		#endregion

		internal void ReverseFocus()
		{
			if (ActivePort.Rows.FocusedNode == null) {
				Focus();
			} else {
				FocusNode(ActivePort, ActivePort.Rows.FocusedNode, ActivePort.Columns.CurrentColumn, true);

				if (DialogButton.Visible) {
					DialogButton.Focus();
				} else if (DropDownButton.Visible) {
					DropDownButton.Focus();
				} else if (Editor.Visible) {
					Editor.SelectAll();

					Editor.Focus();
				}
			}
		}
	}
}

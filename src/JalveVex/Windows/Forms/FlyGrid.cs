/*
 * Handles input from the grid's child editing controls (the text editor, its spin and dialog
 * buttons and the drop-down list) and turns it into focus moves, value changes and commits on the
 * active viewport. It also builds the header layouts and selection rectangles that painting uses.
 * Child events mostly funnel into OnKeyDown, which forwards to ActivePort, or into
 * Commit/CommitText, FocusRow and FocusNode. Grid state flags such as InValueSet,
 * BtnLaunchedEditor, DropDownCommit and FilterLaunched are shared between handlers to guard
 * re-entry and to carry a press or a list choice from one event to the next. errorState and
 * originalTextValue shape how the editor reacts to Escape and to getting focus. Clicks on nodes
 * stamp rowSelectTime, so that a later mouse-down in the editor can be read as the second half of
 * a double-click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using JalveVex.Windows.Drawing;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms
{
	using Drawing;
	using Grids;
	using Grids.Drawing;

	/// <summary>
	/// Represents a FlyGrid control.  Implements all the logic and painting for the FlyGrid Control.
	/// </summary>
	public partial class FlyGrid : Grids.SplitViews, ISupportInitialize, IStylistSupport
	{
		#region Event capturing

		/// <summary>
		/// Applies one spin step to the focused node's value in the current column: up increments,
		/// otherwise decrements, with the grid passed as owner. The commit error is reset first.
		/// InValueSet stays set across the change and the editor refresh, and it is cleared in
		/// finally even if the column throws.
		/// </summary>
		private void OnSpinBtnClick(object sender, bool up)
		{
			SetCommitError(0);
			try
			{
				SetGridState( GridStates.InValueSet, true );
				// CurrentColumn is used as an index into VisibleColumns here and throughout this
				// class.
				Column column = ActivePort.Columns.VisibleColumns[ActivePort.Columns.CurrentColumn];
				if (up)
					column.IncrementValue(sender, ActivePort.Rows.FocusedNode, this);
				else
					column.DecrementValue(sender, ActivePort.Rows.FocusedNode, this);

				// The editor is refreshed with the new value while InValueSet is still set.
				UpdateEditor(ActivePort);
			}
			finally
			{
				SetGridState( GridStates.InValueSet, false );
			}
		}

		/// <summary>
		/// Opens the popup dialog for the focused row and current column. While BtnLaunchedEditor
		/// is set it returns at once, so a second launch cannot start while a dialog is open. For
		/// the dialog button, a failed Commit cancels the launch, so a pending edit must commit
		/// before the dialog opens.
		/// </summary>
		internal void OnBtnClick(object sender, EventArgs e)
		{
			if (GetGridState( GridStates.BtnLaunchedEditor ))
			{
				return;
			}

			if (sender == DialogButton)
			{
				if (!Commit())
					return;
			}

			SetCommitError(0);
			try
			{
				SetGridState(GridStates.BtnLaunchedEditor, true);
				// PopupDialog runs with the flag set, and the finally clears it even if the dialog
				// throws.
				PopupDialog(ActivePort, ActivePort.Columns.CurrentColumn, ActivePort.Rows.FocusedRow);
			}
			finally
			{
				SetGridState(GridStates.BtnLaunchedEditor, false);
			}
		}

		private void OnBtnKeyDown(object sender, KeyEventArgs ke)
		{
			OnKeyDown(sender, ke);
		}

		private void OnBtnMouseDown(object sender, MouseEventArgs e)
		{
			// The mouse-down sets the flag so the later mouse-up knows the press began on this
			// button. OnBtnMouseUp clears it before calling OnBtnClick.
			SetGridState(GridStates.BtnLaunchedEditor, true);
		}

		private void OnBtnMouseUp(object sender, MouseEventArgs e)
		{
			// This return value means that we have not clicked down in the button yet, so
			// do not perform our OnBtnClick
			if (!GetGridState(GridStates.BtnLaunchedEditor))
				return;

			// OnBtnClick returns at once while BtnLaunchedEditor is set, so the flag is cleared
			// first.
			SetGridState(GridStates.BtnLaunchedEditor, false);
			OnBtnClick(sender, e);
		}

		/// <summary>
		/// Any child control losing focus is handled as the grid itself losing focus, with null
		/// event arguments.
		/// </summary>
		private void OnChildLostFocus(object sender, EventArgs e)
		{
			OnLostFocus(null);
		}

		/// <summary>
		/// Copies the drop-down's selected item text into the editor and refocuses it with
		/// SelectEdit(false), unless the list reports it is inside InSetSelectedIndex.
		/// DropDownCommit is set in both cases; OnListClick and OnEscape clear it.
		/// </summary>
		private void OnListChange(object sender, System.EventArgs e)
		{
			if (!DropDownListBox.InSetSelectedIndex())
			{
				object selectedItem = DropDownListBox.SelectedItem;
				if (selectedItem != null)
				{
					Editor.Text = selectedItem.ToString();
				}
					// Keep the focus setting for the edit control
				Editor.Focus();
				SelectEdit(false);
			}
			SetGridState(GridStates.DropDownCommit, true);
		}

		/// <summary>
		/// The index under the release is stored as ClickedIndex because OnListClick reads
		/// ClickedIndex, not SelectedIndex; the grid then takes the focus back from the list.
		/// </summary>
		internal void OnListMouseUp(object sender, MouseEventArgs me)
		{
			(sender as InternalListBox).ClickedIndex = ((sender as InternalListBox)).SelectedIndex;
			OnListClick(sender, me);
			Focus();
		}		
		
		/// <summary>
		/// Commits the clicked list item to the focused cell of the port that owns the drop-down,
		/// and does nothing while FilterLaunched is set. An empty list hides the editor, clears the
		/// error and refocuses the same cell. A ClickedIndex of -1 commits nothing.
		/// </summary>
		internal void OnListClick(object sender, System.EventArgs e)
		{
			if (!GetGridState(GridStates.FilterLaunched))
			{
				NodeBase node = dropDownHolder.port.Rows.GetNodeFromRow(dropDownHolder.port.Rows.FocusedRow);

				if (DropDownListBox.Items.Count == 0)
				{
					HideEditor();
					SetCommitError(0);
					FocusRow(dropDownHolder.port, dropDownHolder.port.Rows.FocusedRow, dropDownHolder.port.Columns.CurrentColumn);
				}
				else
				{					
					if (DropDownListBox.ClickedIndex != -1)
					{
						object value = DropDownListBox.Items[DropDownListBox.ClickedIndex];
						SetGridState(GridStates.DropDownCommit, false);
						// Items that are not strings are committed as their text. A failed commit
						// clears the error and refocuses the cell.
						if ((null != value) && (!CommitText(dropDownHolder.port, Convert.ToString(value))))
						{
							SetCommitError(0);
							FocusRow(dropDownHolder.port, dropDownHolder.port.Rows.FocusedRow, dropDownHolder.port.Columns.CurrentColumn);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Owner-draws a drop-down item with the grid's cell painter so entries look like cells of
		/// the column. The column is the holder's Column if set, else the port's current visible
		/// column. Text is the string itself, ToString for a FilterHelper, the column's
		/// GetTextValue for other values, and empty for null. A negative index, a sender that is
		/// not an InternalListBox, or a parent that is not a DropDownHolder draws nothing.
		/// </summary>
		internal void OnListDrawItem(object sender, DrawItemEventArgs die)
		{
			if ((die!=null?die.Index:-1) != -1)
			{
				InternalListBox ilb = sender as InternalListBox;
				DropDownHolder dh = ilb != null ? ilb.Parent as DropDownHolder : null;
				if (dh != null)
				{
					die.DrawBackground();
					die.DrawFocusRectangle();

					Rectangle impactRectangle = die.Bounds;
					FlyGridViewPort port=dh.port;
					if (port != null)
					{
						Column currentColumn = dh.Column != null ? dh.Column : port.Columns.VisibleColumns[port.Columns.CurrentColumn];
						if (currentColumn != null)
						{
							object value=die.Index >= 0 && die.Index < ilb.Items.Count ? ilb.Items[die.Index] : null;
							string stringValue = value != null
								? (value is string ? value as string : value is FilterHelper ? value.ToString() : currentColumn.GetTextValue(value))
								: string.Empty;

							// The draw info has no node and uses the item bounds as both cell and
							// row rectangle; row carries the list index and cellSelected follows
							// the item's Selected state.
							CellDrawInfo cellDrawInfo = new CellDrawInfo(port);
							cellDrawInfo.Init(
								die.Graphics, 
								impactRectangle,
								null,
								this.Font,
								-1);

							cellDrawInfo.node = null;
							cellDrawInfo.Text = stringValue;
							cellDrawInfo.cellRect = impactRectangle;
							cellDrawInfo.rowRect = impactRectangle;
							cellDrawInfo.row = die.Index;
							cellDrawInfo.cellSelected = (die.State & DrawItemState.Selected) != 0;
							cellDrawInfo.currentColumn = currentColumn;

							GridPainter.DrawRowBackground(cellDrawInfo, impactRectangle);
							GridPainter.DrawCell(cellDrawInfo);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Enter commits the highlighted item the way a mouse release does, by copying
		/// SelectedIndex into ClickedIndex before OnListClick. Every key, Enter included, is then
		/// passed on to the grid's key handling.
		/// </summary>
		private void OnListKeyDown(object sender, KeyEventArgs ke)
		{
			if (ke.KeyCode == Keys.Enter) //13 == Enter
			{
				(sender as InternalListBox).ClickedIndex = ((sender as InternalListBox)).SelectedIndex;
				OnListClick(null, null);
			}
			OnKeyDown(sender, ke);
		}
		
		/// <summary>
		/// The commit error is reset and the tooltip hidden on each change. The focused node
		/// becomes ModifiedNode only when the editor is not inside InSetText, so text set through
		/// that path does not mark the row.
		/// </summary>
		private void OnEditChange(object sender, EventArgs e)
		{
			// Reset any error state we are in to indicate the change we just made is like any other change we've made
			SetCommitError(0, Editor.Focused);
			HideTooltip();

			if (!Editor.InSetText())
			{
				NodeBase node=ActivePort.Rows.FocusedNode;
				ModifiedNode = node;
			}
		}
		
		/// <summary>
		/// A hidden editor hands the focus straight back to the grid. Otherwise errorState decides:
		/// 1 turns on HookMouseDown, 2 returns without repainting, and any other value clears the
		/// commit error when NeedsCommit is true. The focused node is then repainted; with no
		/// focused node, the focused row and column are refocused instead.
		/// </summary>
		private void OnEditGotFocus(object sender, EventArgs e)
		{
			if (!Editor.Visible)
			{
				Focus();
				return;
			}

			switch(errorState)
			{
				case 1:
					if (Editor.Visible)
					{
						Editor.HookMouseDown = true;
					}
					break;

				// Error set, do nothing, return focus immediately
				case 2:
					return;

				default:
					if (NeedsCommit)
						SetCommitError(0, true);
					break;
			}

			if (ActivePort.Rows.FocusedNode != null)
			{
				InvalidateNode(ActivePort, ActivePort.Rows.FocusedNode);
			}
			else
			{
				FocusRow(ActivePort, ActivePort.Rows.FocusedRow, ActivePort.Columns.CurrentColumn);
			}
		}
		
		/// <summary>
		/// Mirrors the editor's IME mode onto the grid, setting the property only when the two
		/// differ.
		/// </summary>
		private void OnEditImeModeChanged(object sender, EventArgs e)
		{
			if (ImeMode != edit.ImeMode)
			{
				ImeMode = edit.ImeMode;
			}
		}
		
		/// <summary>
		/// Decides which editor keys reach the grid's key handling. For Left or Shift+Left,
		/// (ke.Modifiers &amp; ~Keys.Shift) is zero, so the key passes on; for Ctrl+Left it is
		/// non-zero, so the method returns and the key stays with the editor.
		/// </summary>
		private void OnEditKeyDown(object sender, KeyEventArgs ke)
		{
			if (!ke.Alt)
			{
				if (ke.KeyCode==Keys.Up || ke.KeyCode==Keys.Down)
				{
					NodeBase node=ActivePort.Rows.FocusedNode;
					// Up/Down on a row without children, or a read-only one, go to the grid and
					// move the focus. On a writable row with children they are marked handled once
					// the column's value list is read, so the focus stays.
					if (!node.HasChildren || OnIsReadOnly(node))
					{
						OnKeyDown(sender, ke);
						return;
					}
					Column col=ActivePort.Columns.VisibleColumns[ActivePort.Columns.CurrentColumn];
					col.GetValue(node);
					object[] arr=OnGetValueList(node, col);
					ke.Handled=true;
					if (arr!=null)
					{
						OnKeyDown(sender, ke);
					}
				}
			}

			if (ke.KeyCode==Keys.Left || ke.KeyCode==Keys.Right)
			{
				if ((ke.Modifiers & ~Keys.Shift)!=0)
				{
					return;
				}
			}

			OnKeyDown(sender, ke);
		}

		/// <summary>
		/// When the focused cell's text is not editable, FilterReadOnlyEditKeyPress decides for
		/// each character whether the key press is swallowed. With no active port or focused node,
		/// nothing is filtered.
		/// </summary>
		private void OnEditKeyPress(object sender, KeyPressEventArgs ke)
		{
			if (ActivePort!=null)
			{
				NodeBase node=ActivePort.Rows.FocusedNode;
				if (node==null)
				{
					return;
				}

				if (!IsTextEditable( ActivePort, node ))
				{
					ke.Handled=FilterReadOnlyEditKeyPress(ke.KeyChar);
				}
			}
		}
		
		/// <summary>
		/// Turns editor clicks into row double-clicks. An even click count reported by the editor
		/// double-clicks the focused row and selects all the text. Otherwise, if OnNodeClick
		/// stamped rowSelectTime, a press within the system double-click time of that stamp counts
		/// as the second click on the row.
		/// </summary>
		private void OnEditMouseDown(object sender, MouseEventArgs me)
		{
			if (!FocusInside)
			{
				FocusNode(ActivePort, ActivePort.Rows.FocusedNode, ActivePort.Columns.CurrentColumn, false);
			}

			if (me.Clicks>0 && me.Clicks%2==0)
			{
				DoubleClickRow(ActivePort.Rows.FocusedRow, false, ActivePort.Columns.CurrentColumn);
				Editor.SelectAll();
			}
			if (rowSelectTime == 0)
				return;

			// Ticks are 100 ns, so dividing by TicksPerMillisecond gives milliseconds; with a
			// double-click time of 500, a press 300 ms after the row click qualifies and one at
			// 600 ms does not.
			if ((DateTime.Now.Ticks - rowSelectTime) / TimeSpan.TicksPerMillisecond < SystemInformation.DoubleClickTime)
			{
				DoubleClickRow(ActivePort.Rows.FocusedRow, false, ActivePort.Columns.CurrentColumn);
				// A mouse-up is sent to the editor at the press point, packed with Y in the high
				// word and X in the low word; for X=10 and Y=5 the value is 5<<16|10 = 327690.
				NativeMethods.SendMessage(new HandleRef(Editor, Editor.Handle), NativeMethods.WM_LBUTTONUP, 0, me.Y << 16 | (me.X & 0x0000FFFF));
				Editor.SelectAll();
				// Zeroing the stamp stops the next press from being read as another double-click.
				rowSelectTime = 0;
			}
		}

		#endregion

		#region Utility functions

		/// <summary>
		/// Handles an unmodified F2. From the grid it shows the editor on the focused cell if it is
		/// hidden and then calls F2Selection; from any other control it calls UnfocusSelection. It
		/// returns false only while a modifier key is held, leaving the key unhandled.
		/// </summary>
		internal bool OnF2(Control sender)
		{
			if (ModifierKeys != Keys.None)
			{
				return false;
			}

			if (sender == this)
			{
				if (!Editor.Visible && ActivePort!=null)
				{
					FocusRow( ActivePort, ActivePort.Rows.FocusedRow, ActivePort.Columns.CurrentColumn );
				}
				F2Selection(ActivePort, true);
			}
			else
			{
				UnfocusSelection();
			}
			
			return true;
		}

		/// <summary>
		/// Enter from a child control closes the drop-down under InValueSet, which is cleared in
		/// finally, and is reported handled; Enter on the grid itself returns false.
		/// </summary>
		internal bool OnReturn(Control sender)
		{
			if (sender != this)
			{
				SetGridState( GridStates.InValueSet, true );
				try
				{
					CloseDropDown();
					return true;
				}
				finally
				{
					SetGridState( GridStates.InValueSet, false );
				}
			}
			return false;
		}

		/// <summary>
		/// Escape with Ctrl or Alt is left unhandled. From the focused editor it always returns
		/// true: with errorState 0 it restores originalTextValue, clears the node's Modified flag
		/// and gives focus to the grid; with an error it tries to commit the original value before
		/// leaving. In every other case a modified editor node is reverted, a child sender also
		/// closes the drop-down, and false is returned.
		/// </summary>
		internal bool OnEscape(Control sender)
		{
			if ((ModifierKeys & (Keys.Control | Keys.Alt))!=0)
			{
				return false;
			}
			// Clearing DropDownCommit first drops any list choice made before Escape.
			SetGridState( GridStates.DropDownCommit, false );
			if ((sender== Editor)  && Editor.Focused)
			{
				switch (errorState)
				{
					case 0:
						Editor.Text = originalTextValue;

						// Take the currently edited node out of the updated state since we didn't commit
						if (Editor.Node != null)
						{
							Editor.Node.Modified = false;
						}
						Focus();
						return true;

					// We don't need to restore the previous value, but we want to commit the change with the previous text
					default:
						// This is the case where the user does not know that his new value cannot be set
						if (NeedsCommit)
						{
							bool result = false;
							Editor.Text = originalTextValue;

							// if the original text value and the current value are the same the current code in commit text
							// will not call commit, and will not change the error state so we need to check for that
							bool changeValue = true;
							if (ActivePort.Rows.FocusedNode != null)
							{
								object columnValue = ActivePort.Columns.VisibleColumns[ActivePort.Columns.CurrentColumn].CurrentValue;
								string columnStringValue = columnValue != null ? columnValue.ToString() : string.Empty;
								// If the original text was "5" and the column's CurrentValue still
								// prints as "5", no commit is attempted and result counts as
								// success.
								changeValue = originalTextValue != columnStringValue;
							}

							// try to commit the original value in case we had an error, since we don't want to loose our place
							if (changeValue)
							{
								// Exceptions from the commit are swallowed and leave result false,
								// which keeps the editor focused with its text selected.
								try
								{
									result = CommitText(ActivePort, originalTextValue);
								}
								catch
								{
								}
							}
							else 
							{
								result = true;
							}
							if (!result)
							{
								Editor.Focus();
								SelectEdit(false);
								return true;
							}
						}
						SetCommitError(0);
						Focus();
						return true;
				}
			}
			else
			{
				if (Editor.Node != null && Editor.Node.Modified)
				{
					// RevertChanges undoes the node's edits and UpdateEditor reloads the editor
					// from them.
					ActivePort.Rows.RevertChanges(Editor.Node);
					UpdateEditor(ActivePort);
				}
				if (sender != this)
				{
					CloseDropDown();
					Focus();
				}
			}
			// Escape was not completely handled
			return false;
		}

		internal void OnKeyDown(object sender, KeyEventArgs ke)
		{
			// Every key routed to the grid goes to the active port with true as the last argument;
			// with no active port the key is dropped.
			ActivePort?.OnKeyDown(sender, ke, true);
		}

		/// <summary>
		/// Told the grid a row has double clicked
		/// </summary>
		/// <param name="row">Clicked Row</param>
		/// <param name="toggleExpand">Whether or not to collapse rows</param>
		/// <param name="col">Currently focused column</param>
		public virtual void DoubleClickRow(int row, bool toggleExpand, int col)
		{
			// Works in order: focus the node and column if needed; toggle expansion for a
			// hierarchy or separator cell when ExpandCollapseNodeOnDblClick is on and toggleExpand
			// holds for a node with children; else spin a writable DropDown or Spin cell when
			// SpinCellValueOnDblClick is on, decrementing with Shift; else give focus and
			// selection to a visible editor. The toggle and the spin each return once they act. A
			// row with no node is ignored.
			NodeBase node=ActivePort.Rows.GetNodeFromRow(row);
			if (node==null)
				return;
			if (!node.Focused || (ActivePort.Columns.CurrentColumn != col))
			{
				FocusNode(ActivePort, node, col, true);
			}

			// Toggle if they double clicked on a hierarchial node
			if (((Options & GridOptions.ExpandCollapseNodeOnDblClick) != 0) && 
				((ActivePort.Columns.GetColumnFromCellIndex(col) is HierachyColumn) || (node is ISeparatorNode))) 
			{
				if (toggleExpand && node.HasChildren)
				{
					node.Expanded=!node.Expanded;
					return;
				}
			}

			if ((Options & GridOptions.SpinCellValueOnDblClick) != 0)
			{
				Column currentColumn = ActivePort.Columns.VisibleColumns[col];
				if (!currentColumn.ReadOnly && !OnIsReadOnly(node))
				{
					if (currentColumn.EditorStyle == EditorStyle.DropDown || currentColumn.EditorStyle == EditorStyle.Spin)
					{
						if (ModifierKeys == Keys.Shift)
						{
							currentColumn.DecrementValue(this, node, this);
						}
						else
						{
							currentColumn.IncrementValue(this, node, this);
						}
						UpdateEditor(ActivePort);
						return;
					}
				}
			}

			// Select the text and get the focus since they are editing
			if (Editor.Visible)
			{
				Editor.Focus();
				SelectEdit(false);
			}
		}

		protected internal virtual bool OnMouseClick(FlyGridViewPort port, NodeBase node, int col, int x, int y, int count, MouseButtons button)
		{
			// Only the left button is handled. An even, positive count goes to OnNodeDoubleClick
			// and any other count to OnNodeClick, so 3 clicks count as a single click and 4 as a
			// double. Col -1 returns false.
			if ((button & MouseButtons.Left) != MouseButtons.Left)
				return false;
			if (col != -1)
			{
				// Determine the type of event and send the node to the correct event handling method 
				if ((count > 0) && (count % 2 == 0)) 
					OnNodeDoubleClick(port, node, col);
				else 
					OnNodeClick(port, node, col);
				return true;
			}
			return false;
		}
		
		internal bool ShouldDisplayTooltip(Rectangle rectangle,
			HitTestInfo hi, ref string str)
		{
			// Lets the OnToolTipShow handler veto or replace the tip text. Empty text or a veto
			// gives no tip, and replaced text is always shown. Unchanged text shows only if its
			// measured size overflows the rectangle shrunk by one pixel per side, or if text laid
			// out from the rectangle's corner crosses the port's left or right edge; e.g. text 120
			// wide in a 100-wide cell gives 120 > 98.
			string oriStr=str;
			if (OnToolTipShow( hi, ref str))
			{
				if (str==null || str==string.Empty)
				{
					return false;
				}
				if (str!=oriStr)
				{
					return true;
				}
				SizeF strSize=new Size(-1, -1);

				Rectangle strRect;
				using (Graphics graph = CreateGraphics())
				{
					strSize = graph.MeasureString(str, GetBaseFont());
				}
				strRect = new Rectangle(rectangle.Location, strSize.ToSize());
				rectangle.Inflate(-1, -1);
				return ((float)strSize.Width > rectangle.Width) || (((float)strSize.Height > rectangle.Height)) ||
					(strRect.Left < hi.portBounds.Left || strRect.Right > hi.portBounds.Right);
			}
			return false;
		}

		internal bool ShouldDisplayTooltip(FlyGridViewPort context, FlyGridViewPort port, string str, int row, int col )
		{
			// Only the width is checked: the text is measured in the base font plus 2 pixels
			// against the editable cell of the row's node, so 99 plus 2 = 101 overflows a 100-wide
			// cell.
			if (str==null || str==string.Empty) 
				return false;
			Column currentColumn = port.Columns.VisibleColumns[col];
			Rectangle cellRect = currentColumn.GetEditableCellRect(context, port, port.Rows.GetNodeFromRow(row));
			int width=-1;
			using (var graph=CreateGraphics())
			{
				width = graph.MeasureString(str, GetBaseFont())
					.ToSize().Width + 2;
			}
			return width > cellRect.Width;				
		}
				

		#endregion		
		
		public override RightToLeft RightToLeft
		{
			get
			{
				return base.RightToLeft;
			}
			set
			{
				// Setting the same value does nothing; a change re-arranges the child controls
				// between BeginInit and EndInit, and EndInit runs even if ReArrangeControls
				// throws.
				if (base.RightToLeft!=value)
				{
					BeginInit();
					try
					{
						base.RightToLeft=value;
						ReArrangeControls();
					}
					finally
					{
						EndInit();
					}
				}
			}
		}

		internal DrawLayout GetCornerLayout(Rectangle rect, bool asEdge, Color bkColor)
		{
			// The corner cell is centered in control-text color, drawn pressed when asEdge is true
			// and always with the Default state added.
			return new DrawLayout(Handle, null, null, ContentAlignment.MiddleCenter,
					ContentAlignment.MiddleCenter, Font,
					bkColor, SystemColors.ControlText,
					Style, (asEdge ? ColumnState.Pressed : ColumnState.None) | ColumnState.Default, 
					null, RightToLeft, rect);

		}

		internal DrawLayout GetSummaryLayout(Column col, Rectangle r)
		{
			// Summary cells use the column's summary colors, or the control color and the grid's
			// ForeColor when no column is given.
			return new DrawLayout(Handle, null, null, ContentAlignment.MiddleCenter,
					ContentAlignment.MiddleCenter, null,
					col != null ? col.SummaryBackColor : SystemColors.Control, 
					col != null ? col.SummaryForeColor : ForeColor,
					Style, ColumnState.None, 
					null, RightToLeft, r);
		}

		internal DrawLayout GetLayout(FlyGridViewPort context, FlyGridViewPort port, object obj, Rectangle rect)
		{
			// Builds the header layout for whatever obj is: null gives a blank control-colored
			// cell, a Column its caption header, a NodeBase a row header with its indicator, and
			// any other object DrawLayout.Empty. Every built layout takes the port's Preview flag.
			var layout=DrawLayout.Empty;
			GetRectOnContext(context, port);
			if (obj==null)
			{
				var cell = rect;

				layout=new DrawLayout(Handle, null, null, ContentAlignment.MiddleCenter,
					ContentAlignment.MiddleCenter, null,
					SystemColors.Control, ForeColor,
					Style, ColumnState.None, 
					null, RightToLeft, cell);
				layout.preview=port.Preview;
				return layout;
			}

			Column column = obj as Column;
			if (column != null)
			{
				var cell = rect;
				var columns = column.Owner;

				// Offset by the width of the arrow if we are drawing sorting text clues
				if ((column.SortOrder != SortOrder.None) && ((columns.Options & ColumnsOptions.ShowSortOrderMark) != 0))
				{
					// The sort mark's width, from the stylist when one is set, plus 4 pixels is
					// cut from the left; an arrow of 8 moves the caption 12 pixels right and
					// narrows it by 12.
					int arrowWidth = (stylist != null ? stylist.GetSortArrowWidth() : DrawManager.GetSortArrowWidth()) + 4;
					cell.X += arrowWidth;
					cell.Width -= arrowWidth; 
				}

				// Offset by the arrow width of filtering is allowed
				if (column.AllowFiltering)
				{
					// The filter button's width is taken off the right side only, since X is left
					// unchanged.
					int offsetWidth = column.GetFilterRectangleInternal(cell).Width;
					cell.Width -= offsetWidth;
				}

				var state = column.State & ColumnState.DrawMask;
				layout = new DrawLayout(Handle, column.Caption, column.Image,
					column.CaptionAlign, column.ImageAlign,
					column.HeaderFont != null ? column.HeaderFont : Font, 
					column.BackColor, column.ForeColor,
					Style, state, 
					column.StringFormat, RightToLeft, cell);
				layout.preview = port.Preview;
				return layout;
			}


			NodeBase entry = obj as NodeBase;
			if (entry != null)
			{
				// Indicator precedence is: add-new node, then modified, then focused, then a
				// nested-grid node that is a parent of Selected. Each bitmap is loaded from
				// resources on first use and kept in a field; the right-to-left arrow is a
				// mirrored clone of the row indicator.
				Image indicator = null;
				var rows = port.Rows;
				if ((rows.Options & RowsOptions.ShowIndicators) != 0)
				{
					if (entry is IAddNewNode)
					{
						if (newIndicator==null)
						{
							newIndicator=new Bitmap(new MemoryStream(FlyGridResource.newIndicator));
							newIndicator.MakeTransparent();
						}
						indicator = newIndicator;
					}
					else if (entry.Modified )
					{
						if (editIndicator==null)
						{
							editIndicator=new Bitmap(new MemoryStream(FlyGridResource.editIndicator));
							editIndicator.MakeTransparent();
						}
						indicator = editIndicator;
					}
					else if (entry.Focused)
					{
						if (rowIndicator == null)
						{
							rowIndicator=new Bitmap(new MemoryStream(FlyGridResource.rowIndicator));
							rowIndicator.MakeTransparent();
						}
						if (RightToLeft == RightToLeft.Yes)
						{
							if (rtlRowIndicator == null)
							{
								rtlRowIndicator=rowIndicator.Clone() as Bitmap;
								rtlRowIndicator.RotateFlip(RotateFlipType.RotateNoneFlipX);
							}
							indicator=rtlRowIndicator;
						}
						else
						{
							indicator=rowIndicator;
						}
					}
					else if (entry is INestedGridNode)
					{
						if (Selected != null && Selected.HasAsParent(entry))
						{
							if (rowIndicator == null)
							{
								rowIndicator=new Bitmap(new MemoryStream(FlyGridResource.rowIndicator));
								rowIndicator.MakeTransparent();
							}
							if (RightToLeft == RightToLeft.Yes)
							{
								if (rtlRowIndicator == null)
								{
									rtlRowIndicator=rowIndicator.Clone() as Bitmap;
									rtlRowIndicator.RotateFlip(RotateFlipType.RotateNoneFlipX);
								}
								indicator=rtlRowIndicator;
							}
							else
							{
								indicator=rowIndicator;
							}
						}
					}

				}
				Rectangle cell = rect;
				// An expanded nested grid node's header is cut to the default row height.
				if ((entry is NestedGridNode) && entry.Expanded)
				{
					cell.Height = rows.DefaultRowHeight;
				}

				// Display the indicator bitmap
				Image entryImage = indicator;

				layout = new DrawLayout(Handle, null, entryImage, ContentAlignment.MiddleLeft, 
					ContentAlignment.MiddleCenter, Font, 
					rows.HeadersColor,
					ForeColor,
					Style, ColumnState.None, 
					null, RightToLeft, cell);
				layout.preview = port.Preview;
			}
			return layout;
		}

		internal Rectangle GetSelectionRect(FlyGridViewPort context, FlyGridViewPort port)
		{
			// With MultiSelect only the visible rows, TopRow for VisibleRowsCount rows, are
			// scanned for the first and last selected node; RowSelect spans whole rows, otherwise
			// the span runs from the anchor column to the current column. Without MultiSelect it
			// is the focused row or cell. A null port gives Rectangle.Empty.
			Rectangle rect = Rectangle.Empty;
			if (port != null)
			{
				var cell = GetRectOnContext( context, port );
				if ((options & GridOptions.MultiSelect) != 0)
				{
					int firstRow = -1;
					int lastRow = -1;
					for (int i = port.TopRow; i < port.TopRow + port.VisibleRowsCount; i++) 
					{
						NodeBase node = port.Rows.GetNodeFromRow(i);
						if ((node != null) && node.Selected)
						{
							if (firstRow == -1) firstRow = i;
							else lastRow = i;
						}
					}
					// A single selected row leaves lastRow at -1, so it takes firstRow's value.
					if (lastRow == -1) lastRow = firstRow;

					int anchorCol = port.Columns.CurrentColumn;
					if (port.Rows.AnchorCol != null)
					{
						anchorCol = port.Columns.GetColumnIndex(port.Rows.AnchorCol);
					}

					if ((options & GridOptions.RowSelect)!=0)
					{
						var firstArea = port.InternalGetRectangle( firstRow, cell );

						if (lastRow != firstRow)
						{
							var lastArea = port.InternalGetRectangle( lastRow, cell );
							// The height runs from the first row's top to the last row's bottom:
							// first at Y=20 and last at Y=80 with height 20 give 80-20+20 = 80.
							rect = new Rectangle( firstArea.X, firstArea.Y, firstArea.Width, (lastArea.Y - firstArea.Y) + lastArea.Height );
						}
						else
						{
							rect = firstArea;
						}
					}
					else
					{
						var firstArea = port.InternalGetRectangle( anchorCol, firstRow, cell );
						if (lastRow != firstRow)
						{
							var lastArea = port.InternalGetRectangle( anchorCol, lastRow, cell );
							rect = new Rectangle( firstArea.X, firstArea.Y, firstArea.Width, (lastArea.Y - firstArea.Y) + lastArea.Height );
						}
						else
						{
							rect=firstArea;
						}
						int currentColumn = port.Columns.CurrentColumn;
						// With the anchor left of the current column, the right edge stretches to
						// the current column's right. Otherwise the left edge moves to the current
						// column and the width grows by the distance moved; rect X=200 with width
						// 50 and the column at X=100 gives X=100 and width 150.
						if (anchorCol != currentColumn)
						{
							var c=port.GetColumnRect(cell, currentColumn);
							if (anchorCol < currentColumn)
								rect.Width = (c.X - rect.X) + c.Width;
							else
							{
								rect.Width = (rect.X - c.X) + rect.Width;
								rect.X = c.X;
							}
						}
					}
				}
				else
				{
					if ((options & GridOptions.RowSelect)!=0)
					{
						rect = port.InternalGetRectangle( port.Rows.FocusedRow, cell );
					}
					else
					{
						rect=port.InternalGetRectangle( ActivePort.Columns.CurrentColumn, port.Rows.FocusedRow, cell );
					}
				}
			}
			return rect;
		}

		internal GridDrawInfo PrepareInfo(GridDrawInfo dci, Graphics g, Rectangle r)
		{
			// After Init, the port's scroll position, sizes, scrollbars, focus and client
			// rectangle of its paint bounds are copied into the draw info; the font is a clone of
			// the grid's Font.
			dci.Init(g, r);
			dci.TopRow = dci.grid.TopRow;
			dci.LeftCol = dci.grid.LeftCol;
			dci.VisibleRows = dci.grid.RowCount;
			dci.Location = dci.grid.InternalLocation;
			dci.TotalWidth = dci.grid.GetTotalWidth(dci.grid.LeftCol);
			dci.VScrollBar = dci.grid.VScrollBar;
			dci.HScrollBar = dci.grid.HScrollBar;
			dci.RightToLeft = (RightToLeft==RightToLeft.Yes);
			dci.FocusedRow = dci.grid.Rows.FocusedRow;
			dci.FocusedColumn = dci.grid.Columns.CurrentColumn;
			Rectangle rect = dci.grid.GetClientRect(dci.grid.PaintBounds);
			dci.ClientRect = rect;
			dci.ClientSize = rect.Size;

			dci.Font = this.Font.Clone() as Font;
			return dci;
		}
		
		internal GridDrawInfo PrepareInfo(FlyGridViewPort port, Graphics g, Rectangle r)
		{
			// Fills the port's own GridDrawInfo rather than a new one.
			return PrepareInfo(port.GridDrawInfo, g, r);
		}

		protected virtual void OnNodeDoubleClick(FlyGridViewPort port, NodeBase node, int col)
		{
			// NodeDblClick is raised only when the cell index maps to a column; the double-click
			// then toggles expansion only if the node has children.
			lastClickedEntry = node;
			if (NodeDblClick != null)
			{
				Column c = port.Columns.GetColumnFromCellIndex(col);
				if (c != null)
				{
					NodeDblClick(this, node, c);
				}
			}

			int row = port.Rows.GetRowFromNode(node);
			DoubleClickRow(row, node.HasChildren, col);
		}

		protected virtual void OnNodeCheckBoxClick(FlyGridViewPort port, NodeBase node, int col)
		{
			// The checkbox click is passed on only for a hierarchy column whose checkboxes are not
			// read-only.
			HierachyColumn c = port.Columns.VisibleColumns[col] as HierachyColumn;
			if (c != null && (!c.CheckBoxesReadOnly))
			{
				c.OnCheckBoxClick(this, node);
			}
		}
		protected virtual void OnNodeOutlineClick(FlyGridViewPort port, NodeBase node, int col)
		{
			// Expansion is toggled under a wait cursor, restored in finally. The node is scrolled
			// into view and, if the port has no focused node, takes the focus in the current
			// column.
			Cursor prev = Cursor;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				node.Expanded = !node.Expanded;
				if (port != null)
				{
					port.InternalEnsureVisible(node);
					if (port.Rows.FocusedNode == null)
					{
						FocusNode(port, node, port.Columns.CurrentColumn, false);
					}
				}
			}
			finally
			{
				Cursor=prev;
			}
		}

		protected virtual void OnNodeClick(FlyGridViewPort port, NodeBase node, int col)
		{
			// Focuses the clicked node using the current modifier keys, raises NodeClick, then
			// offers the cell to the column's OnCellClick. When the column does not handle it and
			// neither node nor column is read-only, the editor gets the focus and the stored
			// mouse-down point is replayed into it as a press and release.
			NodeBase previous = port.Rows.FocusedNode;
			lastClickedEntry = node;
			FocusNodeBy(port, lastClickedEntry, col, ModifierKeys);

			Column c = port.Columns.VisibleColumns[col];
			if (NodeClick != null)
			{
				NodeClick(this, node, c);
			}
			// "OnCellClick" is provided to allow UI programmers to access individual cells for column information.
			if (!c.OnCellClick(this, node, lastMouseDown) && (!OnIsReadOnly(node))&& (!c.ReadOnly))
			{
				// Focus the edit control
				this.Editor.Focus();

				if (lastMouseDown != InvalidPosition)
				{
					rowSelectTime = 0;

					// Apply the last click location to the edit control
					Point edPortPoint=PointToScreen(lastMouseDown);
					// The point goes from grid client coordinates through the screen to editor
					// coordinates before being packed into the message.
					edPortPoint=this.Editor.PointToClient(edPortPoint);
					NativeMethods.SendMessage(new HandleRef(this.Editor, this.Editor.Handle), NativeMethods.WM_LBUTTONDOWN, 0, edPortPoint.Y << 16 | (edPortPoint.X & 0x0000FFFF));
					NativeMethods.SendMessage(new HandleRef(this.Editor, this.Editor.Handle), NativeMethods.WM_LBUTTONUP, 0, edPortPoint.Y << 16 | (edPortPoint.X & 0x0000FFFF));
				}
			}

			// Store off the previous node so we can note the time between clicks, used to 
			// determine if we have double clicked.
			if (node != previous)
			{
				// The stamp is set only when the click moved to another node; a repeat click on
				// the same node zeroes it, so OnEditMouseDown will not read the next editor press
				// as a double-click.
				rowSelectTime = DateTime.Now.Ticks;
			}
			else
			{
				rowSelectTime = 0;
			}
		}
	}
}

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms
{
	/// <summary>The text box laid over the focused cell.</summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class InternalEdit : TextBox
	{
		private bool inSetText;

		/// <summary>The node whose cell is being edited.</summary>
		public NodeBase Node;
		/// <summary>Set while a commit error is shown: a click on the grid returns to the editor.</summary>
		public bool HookMouseDown;
		/// <summary>Set while a value is written or a dialog is open; HookMouseDown is not acted on then.</summary>
		public bool DisableMouseHook;

		public InternalEdit()
		{
			BorderStyle = BorderStyle.None;
			AutoSize = false;
			Visible = false;
		}

		/// <summary>Text set by code, as opposed to typed, is marked so it does not count as an edit.</summary>
		public override string Text
		{
			get { return base.Text; }
			set
			{
				inSetText = true;
				try
				{
					base.Text = value;
				}
				finally
				{
					inSetText = false;
				}
			}
		}

		public bool InSetText()
		{
			return inSetText;
		}

		public bool IsTextEmpty()
		{
			return TextLength == 0;
		}

		/// <summary>Drops the selection left from the previous cell before new text comes in.</summary>
		public void ResetMask()
		{
			SelectionLength = 0;
		}

		/// <summary>Hands a message to the text box's own window procedure.</summary>
		internal void Deliver(ref Message m)
		{
			WndProc(ref m);
		}
	}

	/// <summary>The list shown under a cell by a drop-down editor or a column filter.</summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class InternalListBox : ListBox
	{
		private bool inSetSelectedIndex;

		/// <summary>The item chosen by a click or Enter, -1 for none.</summary>
		public int ClickedIndex = -1;

		public InternalListBox()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
			IntegralHeight = false;
			BorderStyle = BorderStyle.FixedSingle;
		}

		public override int SelectedIndex
		{
			get { return base.SelectedIndex; }
			set
			{
				inSetSelectedIndex = true;
				try
				{
					base.SelectedIndex = value;
				}
				finally
				{
					inSetSelectedIndex = false;
				}
			}
		}

		public bool InSetSelectedIndex()
		{
			return inSetSelectedIndex;
		}
	}

	/// <summary>The panel that holds a drop-down list under its cell.</summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class DropDownHolder : Control
	{
		internal FlyGridViewPort port;
		internal Column Column;

		public DropDownHolder()
		{
			Visible = false;
		}

		/// <summary>True while the drop-down is open.</summary>
		public bool GetUsed()
		{
			return Visible;
		}
	}

	/// <summary>A column that edits its values in a drop-down of its own.</summary>
	public interface ISupportsCustomDropDown
	{
		void EditInDropDown(FlyGrid grid, NodeBase node);
	}

	/// <summary>A column that turns the edited value into the value it stores.</summary>
	public interface ISupportsTranslateValue
	{
		object TranslateToValue(object value);
	}

	internal static class NativeMethods
	{
		internal const int WM_LBUTTONDOWN = 0x0201;
		internal const int WM_LBUTTONUP = 0x0202;

		/// <summary>
		/// Delivers a message straight to the editor's window procedure (there is no user32 to
		/// send it through under Mono); other windows are not sent to.
		/// </summary>
		internal static IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, int lParam)
		{
			InternalEdit edit = hWnd.Wrapper as InternalEdit;
			if (edit == null)
			{
				return IntPtr.Zero;
			}
			Message m = Message.Create(hWnd.Handle, msg, (IntPtr)wParam, (IntPtr)lParam);
			edit.Deliver(ref m);
			return m.Result;
		}
	}
}

namespace JalveVex.Windows.Forms.Editors
{
	/// <summary>The drop-down and dialog buttons at the right end of an edited cell.</summary>
	[System.ComponentModel.ToolboxItem(false)]
	internal class CellButton : Control
	{
		private readonly bool dropDown;
		private bool pushed;

		internal CellButton(bool dropDown)
		{
			this.dropDown = dropDown;
			Visible = false;
			SetStyle(ControlStyles.Selectable, false);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			pushed = true;
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			pushed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (dropDown)
			{
				ControlPaint.DrawComboButton(e.Graphics, ClientRectangle, pushed ? ButtonState.Pushed : ButtonState.Normal);
				return;
			}
			ControlPaint.DrawButton(e.Graphics, ClientRectangle, pushed ? ButtonState.Pushed : ButtonState.Normal);
			TextRenderer.DrawText(e.Graphics, "...", Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}
}

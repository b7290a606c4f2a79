using System;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Common;
using JalveVex.ILOMD;

namespace App
{
	/// <summary>
	/// The main window's messages pane: the IILOMessages the parts write their output to.
	/// </summary>
	public class MessagesPane : RichTextBox, IILOMessages
	{
		public MessagesPane()
		{
			ReadOnly = true;
			WordWrap = false;
			Font = new Font(FontFamily.GenericMonospace, 9f);
		}

		public void AddLine(string msg)
		{
			Add(msg + Environment.NewLine);
		}

		public void Add(string msg)
		{
			// Lines from a task that ends after the window closed go nowhere.
			if (IsDisposed)
				return;
			if (InvokeRequired)
				Invoke((MethodInvoker)delegate { Add(msg); });
			else
				AppendText(msg);
		}

		public void Activate()
		{
			Focus();
		}

		public void AddFormatted(string msg, SyntaxId id)
		{
			Add(msg);
		}

		public void AddFormatted(string msg, Color color)
		{
			if (IsDisposed)
				return;
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)delegate { AddFormatted(msg, color); });
				return;
			}
			SelectionStart = TextLength;
			SelectionColor = color;
			AppendText(msg);
			SelectionColor = ForeColor;
		}

		public new void Clear()
		{
			base.Clear();
		}

		public bool IsRtf
		{
			get { return true; }
		}

		public void BeginUpdate()
		{
		}

		public void EndUpdate()
		{
		}
	}
}

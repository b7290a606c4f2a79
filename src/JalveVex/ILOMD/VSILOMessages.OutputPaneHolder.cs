/*
 * Sends message text to a Visual Studio output pane as plain text: font, color and syntax-coloring
 * arguments are accepted but not passed on, and the update bracket calls do nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using JalveVex.ILOMD;
using JalveVex.Common;
using JalveVex.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
namespace JalveVex.ILOMD
{
	public class VSILOMessages : OutputPaneHolder, IILOMessages
	{
		public VSILOMessages(IVsOutputWindowPane pane)
		{
			outputPane = pane;
		}
		public void EndUpdate() { }
		public bool IsRtf { get { return false; } }
		public void Activate() { outputPane.Activate(); }
		public void AddFormatted(string msg,Font font, SyntaxId id)
		{
			Color col = SyntaxDocument.LexColor(id);
			AddFormatted(msg,font, col);
		}
		public void AddFormatted(string msg,Font font,Color color)
		{
			outputPane.OutputStringThreadSafe(msg);
			// DoEvents processes pending window messages after each write, before control returns
			// to the caller.
			System.Windows.Forms.Application.DoEvents();
		}
		public Font Font {get{return null;}}
		public void Clear()
		{
			outputPane.Clear();
		}
		public void AddLine(string msg)
		{
			// AddLine adds a CRLF to end the line, while Add writes the text unchanged.
			outputPane.OutputStringThreadSafe(msg + "\r\n");
			System.Windows.Forms.Application.DoEvents();
		}
		public void Add(string msg)
		{
			outputPane.OutputStringThreadSafe(msg);
			System.Windows.Forms.Application.DoEvents();
		}
		public void BeginUpdate() { }
	}
}

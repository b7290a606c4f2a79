/*
 * Sends message text from the IILOMessages interface into a Visual Studio output window pane as
 * plain text, ignoring font and color and treating BeginUpdate and EndUpdate as no-ops.
 */
namespace JalveVex.ILOMD
{
	using System.Drawing;
	using System.Windows.Forms;

	using SyntaxId = JalveVex.Common.SyntaxId;

	using IVsOutputWindowPane = Microsoft.VisualStudio.Shell.Interop.IVsOutputWindowPane;

	public class VSILOMessages : UserControl, IILOMessages
	{
		private IVsOutputWindowPane pane;

		public VSILOMessages(IVsOutputWindowPane pane)
		{
			this.pane = pane;
		}

		#region IILOMessages Members

		public void EndUpdate()
		{
		}

		public bool IsRtf
		{
			get { return false; }
		}

		public new void Activate()
		{
			pane.Activate();
		}

		public void AddFormatted(string msg, Font font, SyntaxId id)
		{
			// The color is worked out only so the call can reach the Color overload, which writes
			// the text without using it.
			Color color = JalveVex.Windows.Forms.SyntaxDocument.LexColor(id);
			AddFormatted(msg, font, color);
		}

		public void AddFormatted(string msg, Font font, Color color)
		{
			pane.OutputStringThreadSafe(msg);
			// Pumps pending window messages after each write.
			Application.DoEvents();
		}

		public Font Font
		{
			get { return null; }
		}
		public void Clear()
		{
			pane.Clear();
		}
		public void AddLine(string msg)
		{
			// Only AddLine appends CRLF to end the line; Add and AddFormatted write the text
			// exactly as given.
			pane.OutputStringThreadSafe(msg+"\r\n");
			Application.DoEvents();
		}
		public void Add(string msg)
		{
			pane.OutputStringThreadSafe(msg);
			Application.DoEvents();
		}

		public void BeginUpdate()
		{
		}

		#endregion
	}
}

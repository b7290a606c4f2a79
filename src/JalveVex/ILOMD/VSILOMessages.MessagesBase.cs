/*
 * Sends message text to a Visual Studio output window pane given at construction, as plain text
 * only; after each write, Windows Forms DoEvents processes pending window messages before
 * returning.
 */
namespace JalveVex.ILOMD
{
	using Microsoft.VisualStudio.Shell.Interop;
	using System.Drawing;
	using System.Windows.Forms;
	using EnvDTE;
	using JalveVex.Win32;
	using JalveVex.VSIP.Helper;
	using JalveVex.Utils;

	public class VSILOMessages : MessagesBase, IILOMessages
	{
		/// <summary>
		/// Pane that every call writes to; it must not be null.
		/// </summary>
		private IVsOutputWindowPane S = null;

		public VSILOMessages(IVsOutputWindowPane pane)
		{
			S = pane;

		}

		public void EndUpdate()
		{
		}

		public bool IsRtf
		{
			get{return false;}
		}
		public void Activate()
		{
			S.Activate();
		}

		public void AddFormatted(string msg, Font font, JalveVex.Common.SyntaxId id)
		{
			// The color looked up here is passed on, but the color overload writes only the text.
			System.Drawing.Color c = JalveVex.Windows.Forms.SyntaxDocument.LexColor(id);
			AddFormatted(msg,  font,  c);
		}
		public void AddFormatted(string msg, Font font, Color color)
		{
            // Font and color are not applied.
            S.OutputStringThreadSafe(msg);
            System.Windows.Forms.Application.DoEvents();
		}

		public System.Drawing.Font Font
		{
			get{return null;}
		}
		public void Clear()
		{
			S.Clear();
		}

		public void AddLine(string msg)
		{
            // Appends CRLF so each call ends its own line, unlike Add.
            S.OutputStringThreadSafe(msg + "\r\n");
            System.Windows.Forms.Application.DoEvents();
		}


		public void Add(string msg)
		{
            S.OutputStringThreadSafe(msg);
            System.Windows.Forms.Application.DoEvents();
		}


		/// <summary>
		/// BeginUpdate and EndUpdate do nothing, so each write reaches the pane at once.
		/// </summary>
		public void BeginUpdate()
		{
		}



	}

}

#if VS2017 || VS2019
using Microsoft.VisualStudio.Shell.Interop;
#else
using Microsoft.VisualStudio.Shell.Interop;
#endif
using JalveVex.Common;
using JalveVex.Windows.Forms;

namespace JalveVex.ILOMD
	{
	public class VSILOMessages : Plugin.MessagesAdapter, IILOMessages
		{
		public VSILOMessages(IVsOutputWindowPane pane)
			{
			this.pane = pane;
			}
		public void EndUpdate()
			{
			}
		public bool IsRtf
			{
			get { return false; }
			}
		public void Activate()
			{
			pane.Activate();
			}
		public void AddFormatted(string msg, SyntaxId id)
			{
			var color = JalveVex.Windows.Forms.SyntaxDocument.LexColor(id);
			AddFormatted(msg, color);
			}
		public void AddFormatted(string msg,System.Drawing.Color color )
			{
			pane.OutputStringThreadSafe(msg);
			System.Windows.Forms.Application.DoEvents();
			}

		public void Clear()
			{
			pane.Clear();
			}
		public void AddLine(string msg)
			{
			pane.OutputStringThreadSafe(msg + "\r\n");
			System.Windows.Forms.Application.DoEvents();
			}
		public void Add(string msg)
			{
			pane.OutputStringThreadSafe(msg);
			System.Windows.Forms.Application.DoEvents();
			}
		public void BeginUpdate()
			{
			}
		}
	}

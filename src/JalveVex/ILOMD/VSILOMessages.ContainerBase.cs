/*
 * Adapts a Visual Studio output window pane to IILOMessages as plain text. Each write goes to
 * OutputStringThreadSafe and then calls Application.DoEvents to process pending window messages.
 */
namespace JalveVex.ILOMD {
	using Microsoft.VisualStudio.Shell.Interop; 
	using Microsoft.VisualStudio.OLE.Interop; 
	using JalveVex.Controls; 
	using System.Drawing; 
	using System.Windows.Forms; 
	using JalveVex.Common; 
	using JalveVex.Windows.Forms; 
	using JalveVex.IL.RTF; 
	public class VSILOMessages : JalveVex.ContainerBase, IILOMessages { 
		public VSILOMessages(IVsOutputWindowPane pane) {
			g=pane; 
		}
		public void EndUpdate() {
		}
		/// <summary>
		/// Reports plain text, which fits AddFormatted ignoring its font and color.
		/// </summary>
		public bool IsRtf {
			get {	
				return false; 
			}
		}
		public void Activate() {
			g.Activate(); 
		}
		public void AddFormatted(string msg, Font font, SyntaxId id)
		{
			// The color is looked up only to pick the overload below, which drops it.
			var c=JalveVex.Windows.Forms.SyntaxDocument.LexColor(id);
			AddFormatted(msg,font,c);
			}
		public void AddFormatted(string msg, Font font, Color color)
		{
				g.OutputStringThreadSafe(msg); 
				Application.DoEvents(); 
		}
		public Font Font {
			get {	
				return null;
			}
			
		}
		public void Clear() {
			g.Clear(); 
		}
		public void AddLine(string msg) {
			// Adds a CRLF line ending, while Add writes the text unchanged.
			g.OutputStringThreadSafe(msg+"\r\n"); 
			Application.DoEvents(); 
		}
		public void Add(string msg) {
			g.OutputStringThreadSafe(msg); 
			Application.DoEvents(); 
		}
		public void BeginUpdate() {
		}
	}
}

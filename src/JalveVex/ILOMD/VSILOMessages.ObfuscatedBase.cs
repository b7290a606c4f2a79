/*
 * Sends messages to a Visual Studio output window pane through the IILOMessages interface. Every
 * write goes through OutputStringThreadSafe as plain text, with font and color dropped, which
 * matches IsRtf returning false. Each write then pumps pending window messages.
 */
using System.Drawing;
using System.Windows.Forms;

using Microsoft.VisualStudio.Shell.Interop;

namespace JalveVex.ILOMD {
	public partial class VSILOMessages : __n2f0fd1e89b8de1d57292742e.__n2d4d53936e2209a2a02ec4fb, IILOMessages {

		/// <summary>
		/// Stores the pane in v for the write, Clear and Activate members.
		/// </summary>
		public VSILOMessages( Microsoft.VisualStudio.Shell.Interop.IVsOutputWindowPane pane ) {
			v = pane;
		}
#region IILOMessages
		public void EndUpdate() {
		}
		public bool IsRtf { get { return false ; } }
		public void Activate() {
			v.Activate();
		}
		public void AddFormatted( string msg, Font font, JalveVex.Common.SyntaxId id ) {
			// The syntax id becomes a color only to reach the overload below, which ignores it.
			Color color = JalveVex.Windows.Forms.SyntaxDocument.LexColor( id );
			AddFormatted( msg, font, color );
		}
		public void AddFormatted( string msg, Font font, Color color ) {
			v.OutputStringThreadSafe( msg );
			Application.DoEvents(); // for responsibility
		}
		public Font Font { get { return null ; } }
		public void Clear() {
		    v.Clear();
		}
		public void AddLine( string msg ) {
		    // Appends CRLF so that each call ends its own line in the pane.
		    v.OutputStringThreadSafe( msg + "\r\n" );
			Application.DoEvents(); // for responsibility
		}
		public void Add( string msg ) {
		    v.OutputStringThreadSafe( msg );
			Application.DoEvents(); // for responsibility
		}
		public void BeginUpdate() {
		}
#endregion IILOMessages
	}
}

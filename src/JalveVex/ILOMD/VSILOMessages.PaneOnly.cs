/*
 * Sends message text to a Visual Studio output window pane as plain text: each add method writes
 * the string to the pane given to the constructor and then pumps pending window messages, while
 * fonts and colors are accepted but dropped.
 */
using System.Windows.Forms;
using System.Drawing;

using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell; 
using Microsoft.Win32;

using JalveVex.Windows.Forms; 

using JalveVex.AsmBrowser;
namespace JalveVex.ILOMD
{
    /// <summary>
    /// Writes into a Visual Studio output window pane
    /// </summary>
    public partial class VSILOMessages:IILOMessages
    {
        public VSILOMessages(IVsOutputWindowPane pane)
        {
            D=pane; 
        }
        public void EndUpdate()
        { }
        public bool IsRtf
        { get {return false;}}
        public void Activate()
        {
            D.Activate(); 
        }
        public void AddFormatted(string msg, Font font,Common.SyntaxId id)
        {
            // The syntax id only picks a color, and the overload below ignores it.
            Color c=SyntaxDocument.LexColor(id); 
            AddFormatted(msg,font, c); 
        }
        public void AddFormatted(string msg, Font font,Color color)
        {
            D.OutputStringThreadSafe (msg);
            // Processing pending window messages here lets the interface repaint between writes.
            Application.DoEvents();
        }
        public Font Font
        { get { return null; } }
        public void Clear()
        { D.Clear(); }
        public void AddLine(string msg)
        {
            // The appended CRLF makes each call end its own line in the pane.
            D.OutputStringThreadSafe (msg + "\r\n");
            Application.DoEvents();
        }
        public void Add(string msg)
        {
            D.OutputStringThreadSafe (msg);
            Application.DoEvents();
        }

        /// <summary>
        /// Like EndUpdate, this does nothing, so the two can be called in any order or not at all.
        /// </summary>
        public void BeginUpdate()
        { }
    }
}

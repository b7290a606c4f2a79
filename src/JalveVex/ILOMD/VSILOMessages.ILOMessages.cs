/*
 * Sends message text to the Visual Studio output window pane passed to the constructor. Every add
 * method writes plain text only and ignores the font and color, then pumps the Windows Forms
 * message queue.
 */
using Microsoft.VisualStudio.Shell.Interop;
using JalveVex.Common;
using System.Drawing;
using System.Windows.Forms;

namespace JalveVex.ILOMD
{
 using JalveVex.Windows.Forms;
 /// <summary>
 /// Implementation of <see cref="IILOMessages"/> for Visual Studio.
 /// </summary>
 public class VSILOMessages : ILOMessages, IILOMessages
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
   public bool IsRtf { get { return false; } }
   public void Activate()
   {
    pane.Activate();
   }

   public void AddFormatted(string msg, Font font, SyntaxId id)
   {
    // The syntax id is turned into a color only to reuse the color overload, which drops the color
    // anyway.
    Color c = SyntaxDocument.LexColor(id);
    AddFormatted(msg, font, c);
   }

   public void AddFormatted(string msg, Font font, Color color)
   {
    pane.OutputStringThreadSafe(msg);
    // DoEvents runs pending window messages after each write.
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
    // Only this method appends CRLF; Add writes the text unchanged.
    pane.OutputStringThreadSafe(msg + "\r\n");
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

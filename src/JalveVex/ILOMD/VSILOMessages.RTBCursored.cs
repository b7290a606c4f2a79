/*
 * Sends IILOMessages output as plain text to a Visual Studio output window pane kept from the
 * constructor. Color and font arguments change nothing, and the update-bracketing calls are empty.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using JalveVex.Common;
using JalveVex.ILOMD;
using JalveVex.Windows.Forms;

namespace JalveVex.ILOMD
{
public class VSILOMessages:RTBCursored,IILOMessages
{
	public VSILOMessages(IVsOutputWindowPane pane)
	{
		Z=pane;
	}
	
	#region IILOMessages Members

	public void EndUpdate()
	{
	}

	public bool IsRtf
	{
		get { return false; }
	}

	public void Activate()
	{
		Z.Activate();
	}
	
	public void AddFormatted(string msg, Font font, SyntaxId id)
	{
		Color color=SyntaxDocument.LexColor(id);
		AddFormatted(msg,font,color);
	}
	
	public void AddFormatted(string msg, Font font, Color color)
	{
		Z.OutputStringThreadSafe(msg);
		// Processes queued window messages after each write, so the interface can update between
		// writes.
		Application.DoEvents();
	}

	public Font Font
	{
		get
		{
			return null;
		}
	}

	public void Clear()
	{
		Z.Clear();
	}

	public void AddLine(string msg)
	{
		// Appends CR LF so that each call ends its own line in the pane.
		Z.OutputStringThreadSafe(msg+"\r\n");
		Application.DoEvents();
	}

	public void Add(string msg)
	{
		Z.OutputStringThreadSafe(msg);
		Application.DoEvents();
	}

	public void BeginUpdate()
	{
	}

	#endregion

}//class VSILOMessages

}//namespace

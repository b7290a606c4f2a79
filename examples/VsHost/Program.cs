using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.ILOMD;
using JalveVex.VSIntegrator;
using Microsoft.VisualStudio.Shell.Interop;

/// <summary>
/// Visual Studio's part for the package's tool window and output pane, which can't run
/// here: it creates the tool window as Visual Studio does, with the package as its service provider,
/// shows the window in a Form, gives VSILOMessages an output pane that prints and answers F1 with
/// a help service that prints the keyword.
/// VsHost.exe [assembly…] opens the assemblies in the window's browser.
/// </summary>
static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		TextBox output = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Bottom, Height = 160 };
		VSILOMessages messages = new VSILOMessages(new OutputPane(output));

		SpicesIntegrator package = new SpicesIntegrator();
		((IServiceContainer)package).AddService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsHelpService), new HelpSystem(messages));
		BrowserToolWindow window = new BrowserToolWindow();
		window.Package = package;
		window.OnToolWindowCreated();

		Form frame = new Form { Text = window.Caption, Size = new Size(900, 650) };
		frame.Controls.Add((Control)window.Window);
		frame.Controls.Add(output);
		window.GetInfoGrid(true);
		messages.Activate();
		foreach (string path in args)
		{
			package.AsmBrowserFactory.GetBrowser(false).AddAssembly(path);
			messages.AddLine("Opened " + path);
		}
		messages.AddFormatted("Assembly Browser ready\r\n", JalveVex.Common.SyntaxId.reswords);
		Application.Run(frame);
	}

	/// <summary>Visual Studio's help service: prints the keyword asked for.</summary>
	class HelpSystem : IVsHelpSystem
	{
		private const int S_OK = 0, E_NOTIMPL = unchecked((int)0x80004001);
		private readonly VSILOMessages messages;

		public HelpSystem(VSILOMessages messages) { this.messages = messages; }
		public int KeywordSearch(string keyword, IntPtr flags, IntPtr reserved) { messages.AddLine("F1 help: " + keyword); return S_OK; }
		public int ActivateHelpSystem(IntPtr flags) { return E_NOTIMPL; }
		public int ALinkSearch(string aLink, IntPtr flags, IntPtr reserved) { return E_NOTIMPL; }
		public int DisplayTopicFromIdentifier(string file, IntPtr id, IntPtr command) { return E_NOTIMPL; }
		public int DisplayTopicFromURL(string url, IntPtr command) { return E_NOTIMPL; }
		public int FullTextSearchDlg(string query, IntPtr flags, IntPtr reserved) { return E_NOTIMPL; }
		public int GetCurrentURL(out string url) { url = null; return E_NOTIMPL; }
		public int KeywordSearchDlg(string keyword, IntPtr flags, IntPtr reserved) { return E_NOTIMPL; }
		public int Reserved(VHS_COMMAND command, VsHelpErrors error) { return E_NOTIMPL; }
	}

	/// <summary>The output window's pane: writes to the text box and to standard output.</summary>
	class OutputPane : IVsOutputWindowPane
	{
		private const int S_OK = 0, E_NOTIMPL = unchecked((int)0x80004001);
		private readonly TextBox box;
		private string name = "Assembly Browser";

		public OutputPane(TextBox box) { this.box = box; }
		public int OutputString(string text) { box.AppendText(text); Console.Write(text); return S_OK; }
		public int OutputStringThreadSafe(string text) { return OutputString(text); }
		public int Activate() { box.Visible = true; return S_OK; }
		public int Hide() { box.Visible = false; return S_OK; }
		public int Clear() { box.Clear(); return S_OK; }
		public int GetName(ref string paneName) { paneName = name; return S_OK; }
		public int SetName(string paneName) { name = paneName; return S_OK; }
		public int FlushToTaskList() { return E_NOTIMPL; }
		public int OutputTaskItemString(string text, VSTASKPRIORITY priority, VSTASKCATEGORY category, string subcategory, int bitmap, string file, uint line, string itemText) { return E_NOTIMPL; }
		public int OutputTaskItemStringEx(string text, VSTASKPRIORITY priority, VSTASKCATEGORY category, string subcategory, int bitmap, string file, uint line, string itemText, string lookupKeyword) { return E_NOTIMPL; }
	}
}

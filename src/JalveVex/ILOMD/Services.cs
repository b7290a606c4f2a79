using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace JalveVex.ILOMD
{
	/// <summary>The host's menus and toolbar, rebuilt from the plug-ins' items.</summary>
	internal interface IMenuRefresher
	{
		void RefreshMenus();
	}

	/// <summary>Runs tasks off the UI thread, one after another.</summary>
	internal interface ITaskScheduler
	{
		void QueueTask(ProgressTask task, ThreadPriority priority);
	}

	/// <summary>The host's window as the plug-ins see it: messages, status line, prompts, looks.</summary>
	internal interface IUserInterface : IMenuRefresher
	{
		IILOMessages GetMessageWindow();
		void AddMessage(string message);
		void SetStatus(string text);
		bool PromptForFileName(string title, string filter, ref string fileName);
		object GetSettings();
		Color GetBackColor();
		Font GetFont();
	}

	/// <summary>Holds the browser's redraw while a batch of work changes what it shows.</summary>
	internal interface IUpdateScope
	{
		void BeginUpdate();
		void EndUpdate();
		JalveVex.ILOMD.Options.Project GetActiveProject();
	}

	/// <summary>
	/// The host's document windows, found or made by name. kind says what the window is: an
	/// ISourceWindow, an IILOMessages, or an empty Control for a view the caller puts in.
	/// </summary>
	internal interface IMessageWindowFactory
	{
		object GetWindow(string name, Bitmap image, Type kind, bool activate);
		object Invoke(Delegate method, object[] args);
	}

	internal interface IToolTipService
	{
		void SetToolTip(Control control, string text);
	}

	/// <summary>A document window of source text: written to as IILOMessages, it serves its ISyntaxDocument.</summary>
	internal interface ISourceWindow : IILOMessages, IServiceProvider
	{
	}
}

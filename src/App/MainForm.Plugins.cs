using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JalveVex.ILOMD;
using JalveVex.Windows.Forms;
using TD.SandBar;

namespace App
{
	/// <summary>
	/// The main window as the plug-ins' host: it makes the decompiler plug-in, turns its items into
	/// the Decompiler menu and the toolbar, opens the files it knows in document windows, runs its
	/// tasks on the scheduler and answers the services it asks for. Calls from the scheduler's
	/// thread are handed to the window's thread.
	/// </summary>
	public partial class MainForm : IUserInterface, IUpdateScope, IMessageWindowFactory, IToolTipService
	{
		private readonly ToolStrip toolbar = new ToolStrip();
		private readonly ToolStripMenuItem pluginMenu = new ToolStripMenuItem("&Decompiler");
		private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();
		private readonly ToolTip toolTips = new ToolTip();
		private TaskScheduler scheduler;
		private DecompilerBase plugin;
		private int updates;

		private void AddPlugins(MenuStrip menu)
		{
			scheduler = new TaskScheduler(this);
			StatusStrip statusBar = new StatusStrip();
			statusBar.Items.Add(status);
			Controls.Add(statusBar);
			Controls.Add(toolbar);
			menu.Items.Add(pluginMenu);
			documents.ImageList = new ImageList();
			plugin = new DecompilerManager();
			plugin.SetServiceProvider(this);
			RefreshMenus();
		}

		/// <summary>The plug-in's view of a file with one of its extensions, in a document window; false for other files.</summary>
		private bool OpenFileView(string path)
		{
			if (Array.IndexOf(plugin.Extensions, Path.GetExtension(path)) < 0)
				return false;
			ShowDocument(Path.GetFileName(path), plugin.GetFileImage(path), plugin.OpenFileView(path), true);
			return true;
		}

		/// <summary>The Decompiler menu and the toolbar made anew from the plug-in's items.</summary>
		public void RefreshMenus()
		{
			if (IsHandleCreated)
				BeginInvoke((MethodInvoker)BuildMenus);
			else
				BuildMenus();
		}

		private void BuildMenus()
		{
			pluginMenu.DropDownItems.Clear();
			toolbar.Items.Clear();
			foreach (DecompilerMenuItem item in plugin.GetMenuItems())
			{
				pluginMenu.DropDownItems.Add(CreateItem(item));
				if (item.Type == MenuType.Button)
					toolbar.Items.Add(CreateItem(item));
			}
			IPluginConfigurable configurable = plugin as IPluginConfigurable;
			if (configurable != null && configurable.IsConfigurable())
				pluginMenu.DropDownItems.Add(new ToolStripMenuItem("&Configure...", null, delegate { configurable.Configure(); RefreshMenus(); }));
		}

		internal static ToolStripItem CreateItem(DecompilerMenuItem item)
		{
			if (item.IsSeparator)
				return new ToolStripSeparator();
			MenuButtonItem result = new MenuButtonItem(item.Text, item.Image, item.Click);
			result.ToolTipText = item.ToolTipText;
			result.CheckOnClick = item.CheckOnClick;
			result.Checked = item.Checked;
			if (item.Items != null)
			{
				foreach (DecompilerMenuItem subItem in item.Items)
					result.Items.Add(CreateItem(subItem));
			}
			return result;
		}

		private Control ShowDocument(string name, Image image, Control content, bool activate)
		{
			TabPage page = new TabPage(name);
			page.Name = name;
			if (image != null)
			{
				documents.ImageList.Images.Add(name, image);
				page.ImageKey = name;
			}
			content.Dock = DockStyle.Fill;
			page.Controls.Add(content);
			documents.TabPages.Add(page);
			if (activate)
				documents.SelectedTab = page;
			return content;
		}

		private void OnOwnThread(MethodInvoker action)
		{
			// A task still running when the window closes has nothing left to show its output in.
			if (IsDisposed || Disposing)
				return;
			if (InvokeRequired)
				Invoke(action);
			else
				action();
		}

		/// <summary>
		/// The document window of that name, made when there is none: an editor document, or an
		/// empty panel when kind is Control.
		/// </summary>
		public object GetWindow(string name, Bitmap image, Type kind, bool activate)
		{
			object window = null;
			OnOwnThread(delegate
			{
				TabPage page = documents.TabPages[name];
				if (page != null)
				{
					window = page.Controls[0];
					if (activate)
						documents.SelectedTab = page;
				}
				else
					window = ShowDocument(name, image, kind == typeof(Control) ? new Panel() : (Control)new SyntaxDocument(this), activate);
			});
			return window;
		}

		public void SetToolTip(Control control, string text)
		{
			OnOwnThread(delegate { toolTips.SetToolTip(control, text); });
		}

		public IILOMessages GetMessageWindow()
		{
			return messages;
		}

		public void AddMessage(string message)
		{
			messages.AddLine(message);
		}

		public void SetStatus(string text)
		{
			OnOwnThread(delegate { status.Text = text; });
		}

		public bool PromptForFileName(string title, string filter, ref string fileName)
		{
			string name = fileName;
			bool ok = false;
			OnOwnThread(delegate
			{
				using (SaveFileDialog dialog = new SaveFileDialog())
				{
					dialog.Title = title;
					// The plug-in's filter is made of hidden texts, which are no "name|pattern" list
					// here; the dialog then lists all files.
					try
					{
						dialog.Filter = filter;
					}
					catch (ArgumentException)
					{
					}
					// The dialog opens in the folder the file goes to (made now: Mono's dialog
					// opens a folder that does not exist yet in the last one it showed).
					string folder = Path.GetDirectoryName(name);
					if (folder.Length != 0)
						Directory.CreateDirectory(folder);
					dialog.InitialDirectory = folder;
					dialog.FileName = Path.GetFileName(name);
					ok = dialog.ShowDialog(this) == DialogResult.OK;
					name = dialog.FileName;
				}
			});
			if (ok)
				fileName = name;
			return ok;
		}

		public object GetSettings()
		{
			return settings;
		}

		public Color GetBackColor()
		{
			return SystemColors.Window;
		}

		public Font GetFont()
		{
			return messages.Font;
		}

		public JalveVex.ILOMD.Options.Project GetActiveProject()
		{
			return GetProject();
		}

		/// <summary>The window shows the wait cursor while a scope is open.</summary>
		public void BeginUpdate()
		{
			OnOwnThread(delegate { UseWaitCursor = ++updates > 0; });
		}

		public void EndUpdate()
		{
			OnOwnThread(delegate { UseWaitCursor = --updates > 0; });
		}
	}
}

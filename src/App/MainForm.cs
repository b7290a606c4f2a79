using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using App.Resources;
using JalveVex.ILOMD;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;

namespace App
{
	/// <summary>
	/// The main window: the host of the parts. It holds the browser area, the document area and
	/// the messages pane, and answers the services the parts ask for.
	/// </summary>
	public partial class MainForm : Form, IServiceProvider, IBrowserSelection, INotificationService
	{
		private readonly string[] filesToOpen;
		private readonly AssemblyBrowser browser = new AssemblyBrowser();
		private readonly TabControl documents = new TabControl();
		private readonly MessagesPane messages = new MessagesPane();

		public MainForm(string[] files)
		{
			filesToOpen = files ?? new string[0];
			Text = "Security";
			Size = new Size(1000, 700);

			var menu = new MenuStrip();
			var file = new ToolStripMenuItem("&File");
			file.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, OnOpen, Keys.Control | Keys.O));
			file.DropDownItems.Add(new ToolStripSeparator());
			file.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, (s, e) => Close()));
			menu.Items.Add(file);
			var search = new ToolStripMenuItem("&Search");
			search.DropDownItems.Add(new ToolStripMenuItem("&Find...", null, OnFind, Keys.Control | Keys.F));
			search.DropDownItems.Add(new ToolStripMenuItem("&Search assemblies...", null, OnSearchAssemblies, Keys.Control | Keys.Shift | Keys.F));
			menu.Items.Add(search);
			menu.Items.Add(ReportsMenu());
			var tools = new ToolStripMenuItem("&Tools");
			tools.DropDownItems.Add(new ToolStripMenuItem("&Call Tree from Stack Trace...", null, OnMethodTree));
			tools.DropDownItems.Add(new ToolStripMenuItem("&Export Strings and Resources...", null, OnExportResources));
			menu.Items.Add(tools);

			var right = new SplitContainer { Dock = DockStyle.Fill, Orientation = System.Windows.Forms.Orientation.Horizontal };
			documents.Dock = DockStyle.Fill;
			messages.Dock = DockStyle.Fill;
			right.Panel1.Controls.Add(documents);
			documentArea = right.Panel1;
			right.Panel2.Controls.Add(messages);

			var main = new SplitContainer { Dock = DockStyle.Fill };
			browser.Dock = DockStyle.Fill;
			main.Panel1.Controls.Add(browser);
			browserArea = main.Panel1;
			main.Panel2.Controls.Add(right);

			Controls.Add(main);
			AddPlugins(menu);
			Controls.Add(menu);
			MainMenuStrip = menu;
			BoxedValue.RuntimeSettings.Messages = messages;
			Load += (s, e) => { main.SplitterDistance = 320; right.SplitterDistance = right.Height * 2 / 3; OpenFiles(filesToOpen); };
		}

		/// <summary>The assemblies named on the command line, opened once the browser is there.</summary>
		public string[] FilesToOpen { get { return filesToOpen; } }

		public MessagesPane Messages { get { return messages; } }

		public AssemblyBrowser Browser { get { return browser; } }

		private void OnOpen(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog { Filter = "Assemblies (*.dll;*.exe)|*.dll;*.exe|All files (*.*)|*.*", Multiselect = true })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenFiles(dialog.FileNames);
			}
		}

		/// <summary>
		/// Opens each file in the browser; one that is no assembly is refused with a line in the
		/// messages pane.
		/// </summary>
		public void OpenFiles(string[] files)
		{
			foreach (string path in files)
			{
				try
				{
					if (OpenFileView(path))
						continue;
					browser.AddAssembly(path);
					((IProjectProvider)this).GetProject();
				}
				catch (Exception ex)
				{
					messages.AddLine(path + ": " + ex.Message);
				}
			}
		}

		public object GetBrowser()
		{
			return browser;
		}

		public TableEntry GetSelectedItem()
		{
			BrowserNode node = browser.Selected as BrowserNode;
			return node != null ? node.Item : null;
		}

		public TableEntry[] GetSelectedItems()
		{
			ArrayList items = new ArrayList();
			CollectSelected(browser.Rows.Items, items);
			return items.Count != 0 ? (TableEntry[])items.ToArray(typeof(TableEntry)) : null;
		}

		public JalveVex.ILOMD.Options.Project GetProject()
		{
			return ((IProjectProvider)this).GetProject();
		}

		private static void CollectSelected(JalveVex.Collections.NodeCollection nodes, ArrayList items)
		{
			foreach (NodeBase node in nodes)
			{
				BrowserNode browserNode = node as BrowserNode;
				if (browserNode != null && browserNode.Selected && browserNode.Item != null)
					items.Add(browserNode.Item);
				if (node.Expanded)
					CollectSelected(node.Items, items);
			}
		}

		// Search (jobs 10, 11): the find panel above the documents works on the active view (the
		// browser, or the editor, grid or list of the document tab); the assembly search panel
		// below the browser; Hide(Id) hides a panel.
		private Control browserArea, documentArea, findView;
		private FindDialog findPanel;
		private Search.AssemblySearchPanel searchPanel;

		private void OnFind(object sender, EventArgs e)
		{
			if (findPanel == null || !findPanel.ContainsFocus)
			{
				findView = documents.ContainsFocus ? FindView(documents.SelectedTab) ?? browser : browser;
				if (findPanel != null)
					findPanel.Dispose();
				findPanel = new FindDialog(this, findView) { Dock = DockStyle.Top };
				documentArea.Controls.Add(findPanel);
			}
			findPanel.SelectNextControl(findPanel, true, true, true, false);
		}

		/// <summary>The first editor, grid or list of a document tab.</summary>
		private static Control FindView(Control parent)
		{
			if (parent == null || parent is SyntaxDocument || parent is RichTextBox || parent is ListView || parent is AdvGrid)
				return parent;
			foreach (Control child in parent.Controls)
			{
				Control view = FindView(child);
				if (view != null)
					return view;
			}
			return null;
		}

		private void OnSearchAssemblies(object sender, EventArgs e)
		{
			if (searchPanel == null)
			{
				searchPanel = new Search.AssemblySearchPanel(this) { Dock = DockStyle.Bottom, Height = 280 };
				browserArea.Controls.Add(searchPanel);
			}
			searchPanel.Visible = true;
			searchPanel.SelectNextControl(searchPanel, true, true, true, false);
		}

		public void Hide(Guid id)
		{
			if (searchPanel != null && searchPanel.Id == id)
			{
				searchPanel.Visible = false;
				browser.Focus();
			}
			if (findPanel != null && findPanel.Id == id)
			{
				findPanel.Dispose();
				findPanel = null;
				findView.Focus();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && BoxedValue.RuntimeSettings.Messages == messages)
				BoxedValue.RuntimeSettings.Messages = null;
			base.Dispose(disposing);
		}

		public object GetService(Type serviceType)
		{
			return serviceType.IsInstanceOfType(this) ? this : serviceType.IsInstanceOfType(scheduler) ? scheduler : null;
		}
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using App.Resources;
using Diagnostics.Tasks;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;

namespace App
{
	/// <summary>
	/// The Reports menu: the reports of Diagnostics.Tasks (each in a document tab) and export to
	/// XML doc, run on the project, which is the assemblies open in the browser; their lines go to the
	/// messages pane.
	/// </summary>
	public partial class MainForm : IProjectNodeService, IUiInvoker, XmlDocExport.IOutputPane
	{
		private readonly JalveVex.Info.Informer informer = new JalveVex.Info.Informer();

		private ToolStripMenuItem ReportsMenu()
		{
			var reports = new ToolStripMenuItem("&Reports");
			reports.DropDownItems.Add("&Interface implementations", null, (s, e) => RunTask(new GroupedValuesTask("Interface implementations" + ActiveName(), this, informer)));
			reports.DropDownItems.Add("Type &flags", null, (s, e) => RunTask(new FlaggedValuesTask("Type flags" + ActiveName(), this, informer)));
			reports.DropDownItems.Add("&Project report", null, (s, e) => RunTask(new ProjectReportTask("Project report", this, informer, true)));
			reports.DropDownItems.Add(new ToolStripSeparator());
			reports.DropDownItems.Add("Export to &XML doc...", null, OnExportXmlDoc);
			return reports;
		}

		private string ActiveName()
		{
			ProjectItemNode node = (ProjectItemNode)((IProjectNodeService)this).GetActiveNode();
			return node != null ? " - " + node.GetSourceName() : string.Empty;
		}

		/// <summary>Runs a report or an export; its status line goes to the messages pane.</summary>
		internal void RunTask(ReportTaskBase task)
		{
			task.Run();
			if (task.GetStatusMessage() != null)
				messages.AddLine(task.GetStatusMessage());
		}

		/// <summary>Asks for the target file or folder and the encoding, then exports the selected assembly.</summary>
		private void OnExportXmlDoc(object sender, EventArgs e)
		{
			ProjectNode node = ((IProjectNodeService)this).GetActiveNode();
			if (node == null)
			{
				messages.AddLine("Select an assembly to export.");
				return;
			}
			using (var dialog = new Form { Text = "Export to XML doc", FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(460, 104) })
			{
				var path = new TextBox { Text = Path.ChangeExtension(node.GetAssembly().Location(), ".xml"), Bounds = new Rectangle(10, 10, 440, 24) };
				var encoding = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(10, 42, 200, 24) };
				encoding.Items.AddRange(new object[] { "utf-8", "utf-16", "us-ascii", "iso-8859-1" });
				encoding.SelectedIndex = 0;
				var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(290, 72, 75, 26) };
				var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(375, 72, 75, 26) };
				dialog.Controls.AddRange(new Control[] { path, encoding, ok, cancel });
				dialog.AcceptButton = ok;
				dialog.CancelButton = cancel;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					RunTask(new XmlDocExport.XmlDocExportCommand(node.GetAssembly().AssemblyName(), this, new JalveVex.Documenter.Browser.NRDocExplorer(node.GetAssembly()), path.Text, Encoding.GetEncoding((string)encoding.SelectedItem)));
			}
		}

		/// <summary>The assembly the browser's selection is in; null when nothing is selected.</summary>
		ProjectNode IProjectNodeService.GetActiveNode()
		{
			for (NodeBase n = browser.Selected; n != null; n = n.Parent)
			{
				BrowserNode node = n as BrowserNode;
				if (node != null && node.Item is BoxedValue)
					return new ProjectItemNode((BoxedValue)node.Item);
			}
			return null;
		}

		ProjectNode[] IProjectNodeService.GetAllNodes()
		{
			return Array.ConvertAll(browser.GetAssemblies(), assembly => (ProjectNode)new ProjectItemNode(assembly));
		}

		/// <summary>The project, named by its assemblies' files.</summary>
		JalveVex.ILOMD.Options.Project IProjectNodeService.GetProject()
		{
			return ((IProjectProvider)this).GetProject();
		}

		/// <summary>The document tab of that name and uid, added when asked to create it.</summary>
		object IUiInvoker.GetImplementation(string name, Guid uid, Type type, bool create)
		{
			string key = uid + name;
			TabPage page = documents.TabPages[key];
			if (page == null && create)
			{
				page = new TabPage(name) { Name = key };
				documents.TabPages.Add(page);
			}
			if (page != null)
				documents.SelectedTab = page;
			return type.IsInstanceOfType(page) ? page : null;
		}

		object IUiInvoker.Invoke(Delegate method, object[] args)
		{
			return InvokeRequired ? Invoke(method, args) : method.DynamicInvoke(args);
		}

		void XmlDocExport.IOutputPane.ShowInfo(string text)
		{
			messages.Add(text);
		}
	}
}

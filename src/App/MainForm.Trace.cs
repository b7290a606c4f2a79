using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using App.Resources;
using Diagnostics.Tasks;
using JalveVex.ILOMD.Options;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;

namespace App
{
	/// <summary>
	/// The call tree's tool window, and what the main window answers it: the project (the open
	/// assemblies), where a member is shown (the browser), the settings and the log (the messages pane).
	/// </summary>
	public partial class MainForm : IProjectProvider, IHostContext
	{
		private Form methodTree;
		private Project project;
		private readonly JalveVex.ILOGUI.Settings settings = new JalveVex.ILOGUI.Settings();

		private void OnMethodTree(object sender, EventArgs e)
		{
			if (methodTree == null || methodTree.IsDisposed)
			{
				MethodTreeControl control = new MethodTreeControl(this);
				methodTree = new Form { Text = "Call Tree", FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, Owner = this, StartPosition = FormStartPosition.Manual, ClientSize = control.Size };
				methodTree.Location = new Point(Right - methodTree.Width - 20, Top + 60);
				control.Dock = DockStyle.Fill;
				methodTree.Controls.Add(control);
			}
			methodTree.Show();
			methodTree.Activate();
		}

		/// <summary>Saves the selected assembly's string literals and resources for translation (ResourceExporter).</summary>
		private void OnExportResources(object sender, EventArgs e)
		{
			ProjectNode node = ((IProjectNodeService)this).GetActiveNode();
			if (node == null)
			{
				messages.AddLine("Select an assembly to export.");
				return;
			}
			using (var dialog = new SaveFileDialog { Filter = "XML files (*.xml)|*.xml", FileName = Path.GetFileNameWithoutExtension(node.GetAssembly().Location()) + ".strings.xml" })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					ResourceExporter.BuildDataSet(node.GetAssembly()).WriteXml(dialog.FileName);
					messages.AddLine(dialog.FileName + ": strings and resources of " + node.GetAssembly().AssemblyName());
				}
			}
		}

		/// <summary>
		/// The open assemblies, in the folder of the first one: one project, which each assembly
		/// opened later joins (OpenFiles), so a window that read it once finds them too.
		/// </summary>
		Project IProjectProvider.GetProject()
		{
			BoxedValue[] assemblies = browser.GetAssemblies();
			project = project ?? new Project(assemblies.Length != 0 ? Path.GetDirectoryName(assemblies[0].Location()) : Environment.CurrentDirectory);
			foreach (BoxedValue assembly in assemblies)
			{
				if (!project.AssemblyList.Exists(known => known.Name == assembly.Location()))
					project.AssemblyList.Add(new AssemblyFileName(assembly.Location()));
			}
			return project;
		}

		/// <summary>Selects the member's node in the browser: its assembly, namespace, outer types, type, member.</summary>
		void IProjectProvider.ShowMember(TableEntry member)
		{
			MemberItem item = member as MemberItem;
			MetadataType type = item != null ? item.OuterType() : null;
			if (type == null)
			{
				return;
			}
			List<object> path = new List<object> { member };
			for (; type != null; type = type.IsNested() ? type.OuterType() : null)
			{
				path.Insert(0, type);
			}
			path.Insert(0, ((MetadataType)path[0]).Namespace().Length != 0 ? ((MetadataType)path[0]).Namespace() : "-");
			path.Insert(0, member.Module());
			NodeBase parent = null;
			foreach (object step in path)
			{
				if (parent != null)
				{
					parent.Expanded = true;
				}
				BrowserNode found = null;
				foreach (NodeBase node in parent == null ? browser.Rows.Items : parent.Items)
				{
					BrowserNode candidate = node as BrowserNode;
					if (candidate != null && (candidate.Item == step || (candidate.Item == null && candidate.Text == step as string)))
					{
						found = candidate;
					}
				}
				if (found == null)
				{
					return;
				}
				parent = found;
			}
			browser.Selected = parent;
		}

		object IHostContext.GetSettings()
		{
			return settings;
		}

		object IHostContext.GetOptions()
		{
			return settings;
		}

		void IHostContext.Log(string message)
		{
			messages.AddLine(message);
		}

		void IHostContext.LogException(Exception ex)
		{
			messages.AddLine(DiagnosticsHost.ExceptionInfo.GetDetails(ex));
		}
	}
}

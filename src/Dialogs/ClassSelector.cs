using System.Collections;
using System.Windows.Forms;
using App.Resources;
using JalveVex.Collections;
using JalveVex.ILOMD;
using JalveVex.ILOMD.Options;
using JalveVex.Windows.Forms;

namespace Dialogs
{
	/// <summary>
	/// Picks the types to decompile to files in the SelectionDialog: the project's assemblies in a
	/// browser with check boxes; the ticked types come back as assembly name → namespace → types.
	/// </summary>
	internal static class ClassSelector
	{
		public static Hashtable SelectClasses(string title, string text, IUserInterface ui, Project project)
		{
			using (App.SelectionDialog dialog = new App.SelectionDialog())
			{
				AssemblyBrowser browser = new AssemblyBrowser();
				dialog.Text = title;
				dialog.InfoTextBox.Text = text;
				dialog.Browser = browser;
				foreach (AssemblyFileName file in project.AssemblyList)
					browser.AddAssembly(project.GetAbsolutePath(file.Name));
				if (dialog.ShowDialog(ui as IWin32Window) != DialogResult.OK)
					return null;
				Hashtable classes = new Hashtable();
				CollectTypes(browser.Rows.Items, classes);
				return classes;
			}
		}

		private static void CollectTypes(NodeCollection nodes, Hashtable classes)
		{
			foreach (BrowserNode node in nodes)
			{
				MetadataType type = node.Item as MetadataType;
				// A nested type ticked with its outer type is written within it, not on its own.
				TypeNode outer = node.Parent as TypeNode;
				if (type != null && node.Checked && (outer == null || !outer.Checked))
				{
					string assemblyName = type.GetOwnerAssembly().GetName();
					Hashtable namespaces = classes[assemblyName] as Hashtable;
					if (namespaces == null)
						classes[assemblyName] = namespaces = new Hashtable();
					string nameSpace = type.GetOuterNamespace() ?? string.Empty;
					ArrayList types = namespaces[nameSpace] as ArrayList;
					if (types == null)
						namespaces[nameSpace] = types = new ArrayList();
					types.Add(type);
				}
				CollectTypes(node.Items, classes);
			}
		}
	}
}

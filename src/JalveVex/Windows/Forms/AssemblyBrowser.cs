using System;
using System.Collections;

using App.Resources;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms
{
	/// <summary>
	/// What the assembly browser lists below each assembly.
	/// </summary>
	[Flags]
	public enum DisplayOptions
	{
		Assemblies = 1,
		AllTypes = 2,
		MemberTypes = 4,
		AllMembers = 8,
		ResourceTypes = 16,
	}

	/// <summary>
	/// The tree of open assemblies: assembly, namespaces, types (nested types under their outer
	/// type), then members. Children are read when a node is first expanded.
	/// </summary>
	public class AssemblyBrowser : AdvGrid
	{
		private DisplayOptions displayOptions = DisplayOptions.Assemblies | DisplayOptions.AllTypes | DisplayOptions.MemberTypes | DisplayOptions.AllMembers;

		public AssemblyBrowser()
		{
			Options |= GridOptions.MultiSelect;
			Columns.Items.Add(new HierachyColumn("Name", "Name") { Width = 400, ReadOnly = true });
			NodeExpandChanging += delegate(object sender, NodeBase node)
			{
				BrowserNode browserNode = node as BrowserNode;
				if (ClearNodesOnCollapse && node.Expanded)
				{
					node.Items.Clear();
					if (browserNode != null)
					{
						browserNode.Unpopulate();
					}
				}
				else if (browserNode != null)
				{
					browserNode.Populate();
				}
			};
		}

		/// <summary>True when a node that collapses drops its child nodes, to read them again on the next expand.</summary>
		public bool ClearNodesOnCollapse { get; set; }

		public DisplayOptions DisplayOptions
		{
			get { return displayOptions; }
			set { displayOptions = value; }
		}

		/// <summary>
		/// Opens the assembly at path and adds it to the tree; a file that is no assembly throws
		/// and leaves the tree as it was.
		/// </summary>
		public BrowserNode AddAssembly(string path)
		{
			BoxedValue assembly = ValueBoxer.LoadAssembly(path);
			if (assembly == null)
			{
				throw new System.IO.FileNotFoundException(path);
			}
			foreach (NodeBase node in Rows.Items)
			{
				BrowserNode open = node as BrowserNode;
				if (open != null && open.Item == assembly)
				{
					return open;
				}
			}
			BrowserNode added = new BrowserNode(assembly, this, assembly.GetDisplayText());
			Rows.Items.Add(added);
			return added;
		}

		/// <summary>The assemblies open in the tree, in their order.</summary>
		public BoxedValue[] GetAssemblies()
		{
			ArrayList assemblies = new ArrayList();
			foreach (NodeBase node in Rows.Items)
			{
				BrowserNode open = node as BrowserNode;
				if (open != null && open.Item is BoxedValue)
				{
					assemblies.Add(open.Item);
				}
			}
			return (BoxedValue[])assemblies.ToArray(typeof(BoxedValue));
		}
	}
}

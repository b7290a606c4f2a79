using System;
using System.Collections;
using App;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;

namespace Search
{
	/// <summary>A search panel the host shows and hides by its Id.</summary>
	public interface ISearchHost
	{
		Guid Id { get; }
		void Close();
	}

	/// <summary>Finds the type and member nodes of the assembly browser.</summary>
	public static class NodeSearcher
	{
		/// <summary>
		/// The type nodes (and, with inNames, member nodes too) whose name holds the text, or equals
		/// it with wholeName; case is ignored. Every assembly is read in full.
		/// </summary>
		public static BrowserNode[] SearchForNodes(AssemblyBrowser browser, string text, bool wholeName, bool inNames)
		{
			ArrayList found = new ArrayList();
			if (browser != null)
			{
				Collect(browser.Rows.Items, text, wholeName, inNames, found);
			}
			return (BrowserNode[])found.ToArray(typeof(BrowserNode));
		}

		private static void Collect(JalveVex.Collections.NodeCollection nodes, string text, bool wholeName, bool inNames, ArrayList found)
		{
			foreach (NodeBase node in nodes)
			{
				BrowserNode browserNode = node as BrowserNode;
				if (browserNode == null)
				{
					continue;
				}
				if ((browserNode is TypeNode || inNames && browserNode is MemberNode) && IsMatch(browserNode.Item.Name(), text, wholeName))
				{
					found.Add(browserNode);
				}
				browserNode.Populate();
				Collect(browserNode.Items, text, wholeName, inNames, found);
			}
		}

		internal static bool IsMatch(string name, string text, bool wholeName)
		{
			return wholeName ? string.Equals(name, text, StringComparison.OrdinalIgnoreCase) : name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>The node of the browser that stands for the reference, or null when it is gone.</summary>
		public static BrowserNode SearchNode(AssemblyBrowser browser, MemberDescriptor reference)
		{
			return browser != null ? Find(browser.Rows.Items, reference) : null;
		}

		private static BrowserNode Find(JalveVex.Collections.NodeCollection nodes, MemberDescriptor reference)
		{
			foreach (NodeBase node in nodes)
			{
				BrowserNode browserNode = node as BrowserNode;
				if (browserNode != null && browserNode.ConnectedTo == reference)
				{
					return browserNode;
				}
				BrowserNode inner = Find(node.Items, reference);
				if (inner != null)
				{
					return inner;
				}
			}
			return null;
		}
	}

	/// <summary>The result grid's texts: one for each column, read from the hit's reference.</summary>
	public static class GridUtils
	{
		private static readonly string[] Editors = { "Name", "Type", "Assembly" };

		public static string[] GetEditors()
		{
			return Editors;
		}

		public static void SetReadOnly(FlyGrid grid, bool readOnly)
		{
			foreach (JalveVex.Windows.Forms.Grids.Column column in grid.Columns.Items)
			{
				column.ReadOnly = readOnly;
			}
		}

		/// <summary>Fills texts in the order of the editors; imageId is 0 for a type, 1 for a member.</summary>
		public static void FillTexts(object reference, string[] editors, string[] texts, out int imageId)
		{
			MemberDescriptor descriptor = (MemberDescriptor)reference;
			bool isType = descriptor.MemberName == null || descriptor.IsNestedMember;
			imageId = isType ? 0 : 1;
			for (int i = 0; i < texts.Length && i < editors.Length; i++)
			{
				switch (editors[i])
				{
					case "Name":
						texts[i] = descriptor.MemberName ?? descriptor.DeclaringType.Name();
						break;
					case "Type":
						texts[i] = descriptor.MemberName != null ? descriptor.DeclaringType.FullName() : descriptor.DeclaringType.Namespace();
						break;
					case "Assembly":
						texts[i] = descriptor.DeclaringType.AssemblyName();
						break;
				}
			}
		}
	}
}

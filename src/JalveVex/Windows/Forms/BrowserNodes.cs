using System;
using System.Collections;

using App.Resources;
using App;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms
{
	/// <summary>
	/// A node of the assembly browser: an assembly or a namespace here, a type or member in the
	/// subclasses. Item is the metadata item it shows.
	/// </summary>
	public class BrowserNode : NodeBase
	{
		internal readonly TableEntry Item;
		private readonly AssemblyBrowser browser;
		private object connectedTo;
		private bool populated;
		private ArrayList namespaceTypes;

		internal BrowserNode(TableEntry item, AssemblyBrowser browser, string text) : base(text)
		{
			Item = item;
			this.browser = browser;
			HasChildren = item != null;
		}

		/// <summary>A namespace node over the given top-level types.</summary>
		internal BrowserNode(ArrayList types, AssemblyBrowser browser, string name) : this((TableEntry)null, browser, name)
		{
			namespaceTypes = types;
			HasChildren = true;
		}

		public AssemblyBrowser AssemblyBrowser
		{
			get { return browser; }
		}

		public object ConnectedTo
		{
			get { return connectedTo; }
			set { connectedTo = value; }
		}

		/// <summary>Bold draws the node's text in bold.</summary>
		public NodeFlags NodeFlags { get; set; }

		public override bool IsBold
		{
			get { return (NodeFlags & NodeFlags.Bold) != 0; }
		}

		/// <summary>The item's identity, as its assembly writes it.</summary>
		public string SerializableName
		{
			get { return Item != null ? Item.Identity() : Text; }
		}

		public string AssemblyName
		{
			get
			{
				for (NodeBase n = this; n != null; n = n.Parent)
				{
					BrowserNode node = n as BrowserNode;
					if (node != null && node.Item is BoxedValue)
					{
						return node.Item.AssemblyName();
					}
				}
				return null;
			}
		}

		public bool IsExpandable(AssemblyBrowser browser)
		{
			return HasChildren;
		}

		/// <summary>Adds the children once.</summary>
		public void Populate()
		{
			if (!populated)
			{
				populated = true;
				AddChildren(browser != null ? browser.DisplayOptions : DisplayOptions.AllTypes | DisplayOptions.AllMembers);
				if (Items.Count == 0)
				{
					HasChildren = false;
				}
			}
		}

		/// <summary>The children are read again on the next expand.</summary>
		internal void Unpopulate()
		{
			populated = false;
			HasChildren = Item != null || namespaceTypes != null;
		}

		protected virtual void AddChildren(DisplayOptions options)
		{
			BoxedValue assembly = Item as BoxedValue;
			if (assembly != null)
			{
				SortedList namespaces = new SortedList(StringComparer.Ordinal);
				foreach (MetadataType type in assembly.GetTypeDefinitions(false))
				{
					ArrayList types = namespaces[type.Namespace()] as ArrayList;
					if (types == null)
					{
						namespaces[type.Namespace()] = types = new ArrayList();
					}
					types.Add(type);
				}
				foreach (DictionaryEntry entry in namespaces)
				{
					Items.Add(new BrowserNode((ArrayList)entry.Value, browser, ((string)entry.Key).Length != 0 ? (string)entry.Key : "-"));
				}
			}
			else if (namespaceTypes != null && (options & DisplayOptions.AllTypes) != 0)
			{
				foreach (MetadataType type in namespaceTypes)
				{
					Items.Add(new TypeNode(type, browser));
				}
			}
		}
	}

	public class TypeNode : BrowserNode
	{
		internal TypeNode(MetadataType type, AssemblyBrowser browser) : base(type, browser, type.GetDisplayText())
		{
			ConnectedTo = type.IsNested() ? new MemberDescriptor(type.OuterType(), type.Name(), true) : new MemberDescriptor(type, null, false);
		}

		protected override void AddChildren(DisplayOptions options)
		{
			MetadataType type = (MetadataType)Item;
			foreach (MetadataType nested in type.NestedTypes())
			{
				Items.Add(new TypeNode(nested, AssemblyBrowser));
			}
			if ((options & DisplayOptions.AllMembers) == 0)
			{
				return;
			}
			foreach (FieldDefinition field in type.Fields())
			{
				Items.Add(new FieldNode(field, type, AssemblyBrowser));
			}
			foreach (MethodEntity method in type.Methods())
			{
				Items.Add(BoxedValue.IsConstructorName(method.Name(), method.AccessAttributes()) ? (BrowserNode)new ConstructorNode(method, type, AssemblyBrowser) : new MethodNode(method, type, AssemblyBrowser));
			}
			foreach (PropertyDefinition property in type.Properties())
			{
				Items.Add(new PropertyNode(property, type, AssemblyBrowser));
			}
			foreach (EventDefinition e in type.Events())
			{
				Items.Add(new EventNode(e, type, AssemblyBrowser));
			}
		}
	}

	/// <summary>A type's member: a leaf of the tree.</summary>
	public abstract class MemberNode : BrowserNode
	{
		internal MemberNode(TableEntry member, MetadataType type, AssemblyBrowser browser) : base(member, browser, member.GetDisplayText())
		{
			ConnectedTo = new MemberDescriptor(type, member.Name(), false);
			HasChildren = false;
		}

		/// <summary>A member standing for itself (ConnectedTo), as the call tree lists them.</summary>
		internal MemberNode(TableEntry member, AssemblyBrowser browser) : base(member, browser, member != null ? member.Name() : string.Empty)
		{
			ConnectedTo = member;
			HasChildren = false;
		}

		protected override void AddChildren(DisplayOptions options)
		{
		}
	}

	public class FieldNode : MemberNode
	{
		internal FieldNode(FieldDefinition field, MetadataType type, AssemblyBrowser browser) : base(field, type, browser) { }
	}

	public class MethodNode : MemberNode
	{
		internal MethodNode(MethodEntity method, MetadataType type, AssemblyBrowser browser) : base(method, type, browser) { }

		internal MethodNode(TableEntry method, AssemblyBrowser browser) : base(method, browser) { }
	}

	public class ConstructorNode : MemberNode
	{
		internal ConstructorNode(MethodEntity method, MetadataType type, AssemblyBrowser browser) : base(method, type, browser) { }
	}

	public class PropertyNode : MemberNode
	{
		internal PropertyNode(PropertyDefinition property, MetadataType type, AssemblyBrowser browser) : base(property, type, browser) { }
	}

	public class EventNode : MemberNode
	{
		internal EventNode(EventDefinition e, MetadataType type, AssemblyBrowser browser) : base(e, type, browser) { }
	}

	/// <summary>Stands in the tree where no assembly is open.</summary>
	public class NoAssemblyNode : BrowserNode
	{
		public NoAssemblyNode(AssemblyBrowser browser) : base((TableEntry)null, browser, "(no assembly)")
		{
		}
	}

	/// <summary>A row of texts, one a column, as the search results list them; Tag holds its image id.</summary>
	public class TreeViewNode : NodeBase
	{
		public TreeViewNode(string[] texts, int imageId) : base((object[])texts)
		{
			Tag = imageId;
		}
	}
}

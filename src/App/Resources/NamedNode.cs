/*
 * Creates a progress task node described by the item's name, and stores the manager, item and
 * context in fields.
 */
using CodeModel;
using NodeBase = JalveVex.ILOMD.ProgressTask;

namespace App.Resources
{
	internal partial class NamedNode : NodeBase
	{
		internal NamedNode(JalveVex.ILOMD.DecompilerManager manager, object item, object context) : base(string.Empty, StringTable.DecodeTextAt8470Len34())
		{
			NamedItem namedItem=item as NamedItem;
			// Null items and items that are not NamedItem yield an empty name.
			string name=(object)namedItem!=null?namedItem.GetName():string.Empty;
			SetDescription(string.Format(StringTable.DecodeTextAt20854Len42(), name));
			this.manager=manager;
			this.item=item;
			this.context=context;
		}
	}
}

using System;
using System.Collections;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Collections
{
	/// <summary>
	/// The child nodes of one node. Adding a node makes this collection's owner its parent, and
	/// every change tells the rows to rebuild their row list.
	/// </summary>
	public class NodeCollection : ExtendedCollection
	{
		private NodeBase owner;

		public NodeCollection(NodeBase owner)
		{
			this.CheckOnNull = true;
			this.owner = owner;
		}

		public virtual NodeBase this[int index]
		{
			get { return InnerList[index] as NodeBase; }
			set
			{
				NodeBase old = this[index];
				if (old != value)
				{
					RemoveAt(index);
					Insert(index, value);
				}
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((NodeBase)value).parent = owner;
			base.OnInsertComplete(index, value);
			NodesChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			NodeBase node = (NodeBase)value;
			if (node.parent == owner)
			{
				node.parent = null;
			}
			base.OnRemoveComplete(index, value);
			NodesChanged();
		}

		protected override void OnClear()
		{
			foreach (NodeBase node in InnerList)
			{
				if (node.parent == owner)
				{
					node.parent = null;
				}
			}
			base.OnClear();
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			NodesChanged();
		}

		private void NodesChanged()
		{
			Rows rows = owner != null ? owner.Rows : null;
			if (rows != null)
			{
				rows.OnNodesChanged();
			}
		}
	}
}

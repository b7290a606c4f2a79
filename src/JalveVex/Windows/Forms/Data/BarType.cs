/*
 * Presents a node list whose count and items come on demand from a VirtualRootNode, plus a
 * comparer that puts null and DBNull first. Count asks the parent on every call, and the indexer
 * fetches missing items through OnGetNode and caches them in an array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JalveVex.Windows.Forms.Data {
	using Grids;
	using Grids.Drawing;
	using Collections;
	internal class VirtualNodeCollection : NodeCollection, IEnumerable {
		private VirtualRootNode parent;
		/// <summary>
		/// The node whose children this collection lists, passed to every parent callback; the
		/// one-argument constructor uses the root itself.
		/// </summary>
		private NodeBase holder;
		private NodeBase[] nodes;
		internal VirtualNodeCollection(VirtualRootNode parent,NodeBase holder) : base(parent) {
			this.parent=parent;
			this.holder=holder;
		}
		internal VirtualNodeCollection(VirtualRootNode parent) : this(parent,parent) { }
		public override void Clear() {
			if(nodes!=null) nodes=null;
		}
		public override int Count {
			get { return parent!=null ? parent.OnGetCount(holder) : 0; }
		}
		/// <summary>
		/// Grows the cache to the current Count and keeps existing entries at their indices; it
		/// never shrinks it, so a cache of 3 with Count 5 becomes 5 slots with the first 3 copied.
		/// </summary>
		private void CheckCount() {
			int c=Count;
			if(nodes==null) nodes=new NodeBase[c];
			else if(nodes.Length<c) {
				NodeBase[] na=new NodeBase[c];
				nodes.CopyTo(na,0);
				nodes=na;
			}
		}
		public override IList InnerList {
			get {
				CheckCount();
				return nodes;
			}
		}
		public override NodeBase this[int index] {
			get {
				CheckCount();
				NodeBase r=nodes[index];
				// A null slot means not yet fetched; a null result is not stored, so it is asked
				// for again next time.
				if(r==null){
					r=parent!=null ? parent.OnGetNode(holder,index) : null;
					if(r!=null) nodes[index]=r;
				}
				return r;
			}
			set {
			}
		}

		public override int IndexOf(object value) {
			if(nodes!=null) return Array.IndexOf<object>(nodes,value); 
			return -1;
		}
		public override bool Contains(object value) {
			return IndexOf(value)!=-1;
		}
		public override IEnumerator GetEnumerator() {
			return new VirtualCollectionEnumerator(this);
		}
		internal class VirtualCollectionEnumerator : IEnumerator {
			private int current;
			private int max;
			private VirtualNodeCollection collection;
			
			internal VirtualCollectionEnumerator(VirtualNodeCollection collection) {
			   this.collection = collection;
			   Reset();
			}
			public void Reset() { 
			   current = -1;
			   // Count is read once here, so later changes are seen only after Reset.
			   max=collection!=null ? collection.Count : 0;
			}
			public object Current {
				get { return collection!=null ? collection[current] : null; }
			}
			public bool MoveNext() {
				current++;
				return (current < max);
			}
		}
	}

	internal  class UniversalComparer : IComparer {
		public int Compare(object x, object y) {
			if(x==y) return 0;// both are either null or equal
			// Null or DBNull sorts before any other value; two DBNull.Value instances are the same
			// reference and already returned 0 above.
			if(x==null || x is DBNull) return -1;
			if(y==null || y is DBNull) return 1;
			return Comparer.Default.Compare(x,y);
		}
	}
}

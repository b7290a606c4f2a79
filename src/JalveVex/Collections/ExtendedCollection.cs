using System;
using System.Collections;

namespace JalveVex.Collections
{
	/// <summary>
	/// A list with virtual members, the insert/remove/clear hooks of CollectionBase, and a
	/// CollectionChanged event that can be suspended.
	/// </summary>
	[Serializable]
	public class ExtendedCollection : IList, IDisposable
	{
		private ArrayList list = new ArrayList();
		private int suspended;
		private bool checkOnNull;

		public event EventHandler CollectionChanged;

		public virtual IList InnerList
		{
			get { return list; }
		}

		protected bool CheckOnNull
		{
			get { return checkOnNull; }
			set { checkOnNull = value; }
		}

		public bool IsSuspended
		{
			get { return suspended > 0; }
		}

		public void Suspend()
		{
			suspended++;
		}

		public void Resume()
		{
			if (suspended > 0)
			{
				suspended--;
			}
			OnResume();
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnChanged()
		{
			if (CollectionChanged != null && !IsSuspended)
			{
				CollectionChanged(this, EventArgs.Empty);
			}
		}

		public virtual int Count
		{
			get { return InnerList.Count; }
		}

		public virtual int Add(object value)
		{
			int index = Count;
			Insert(index, value);
			return index;
		}

		public virtual void AddRange(ICollection values)
		{
			foreach (object value in values)
			{
				Add(value);
			}
		}

		public virtual void Insert(int index, object value)
		{
			if (checkOnNull && value == null)
			{
				throw new ArgumentNullException("value");
			}
			OnInsert(index, value);
			InnerList.Insert(index, value);
			OnInsertComplete(index, value);
		}

		public virtual void Remove(object value)
		{
			int index = IndexOf(value);
			if (index != -1)
			{
				RemoveAt(index);
			}
		}

		public virtual void RemoveAt(int index)
		{
			object value = InnerList[index];
			OnRemove(index, value);
			InnerList.RemoveAt(index);
			OnRemoveComplete(index, value);
		}

		public virtual void Clear()
		{
			OnClear();
			InnerList.Clear();
			OnClearComplete();
		}

		public virtual int IndexOf(object value)
		{
			return InnerList.IndexOf(value);
		}

		public virtual bool Contains(object value)
		{
			return InnerList.Contains(value);
		}

		public virtual IEnumerator GetEnumerator()
		{
			return InnerList.GetEnumerator();
		}

		public void CopyTo(Array array, int index)
		{
			InnerList.CopyTo(array, index);
		}

		protected virtual void OnInsert(int index, object value) { }
		protected virtual void OnInsertComplete(int index, object value) { OnChanged(); }
		protected virtual void OnRemove(int index, object value) { }
		protected virtual void OnRemoveComplete(int index, object value) { OnChanged(); }
		protected virtual void OnClear() { }
		protected virtual void OnClearComplete() { OnChanged(); }

		public virtual void Dispose()
		{
			CollectionChanged = null;
		}

		object IList.this[int index]
		{
			get { return InnerList[index]; }
			set { InnerList[index] = value; }
		}

		bool IList.IsReadOnly { get { return false; } }
		bool IList.IsFixedSize { get { return false; } }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
	}
}

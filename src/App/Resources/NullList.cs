using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace App.Resources
{
    /// <summary>
    /// An IList that stores nothing: Count is always 0, indexer reads give null and enumeration
    /// returns a null enumerator.
    /// </summary>
    [ComVisible(false)]
    public class NullList : IList, ICollection, IEnumerable
    {
        public int Count
        {
            get
            {
                return 0;
            }
        }

        public void Clear()
        {
        }

        public void RemoveAt(int index)
        {
        }

        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// IsReadOnly is true, yet Add and Insert are still accepted.
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        public object this[int index]
        {
            set
            {
            }
            get
            {
                return null;
            }
        }

        public bool Contains(object value)
        {
            return false;
        }

        /// <summary>
        /// Does not store the value; it is formatted and written to the console. A non-string value
        /// throws InvalidCastException.
        /// </summary>
        public int Add(object value)
        {
            Console.WriteLine(DiagnosticsHost.ByteFormat.CleanName((string) value));
            return 0;
        }

        public void Remove(object value)
        {
        }

        public int IndexOf(object value)
        {
            // Always 0, even though Contains is always false.
            return 0;
        }

        /// <summary>
        /// The index is ignored; Insert behaves like Add.
        /// </summary>
        public void Insert(int index, object value)
        {
            Add(value);
        }

        void ICollection.CopyTo(Array array, int index)
        {
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// foreach over this list throws NullReferenceException, because no enumerator is returned.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return null;
        }
    }
}

/*
 * Returns the keys of an internal Hashtable as strings in ascending order, copying and sorting
 * them again on every GetEnumerator call.
 */
using System;
using System.Collections;

namespace App.Resources
{
    internal class SortedKeys : IEnumerable
    {
        private IDictionary items = new Hashtable();

        public SortedKeys()
        {
        }

        public virtual IEnumerator GetEnumerator()
        {
            string[] keys = new string[ items.Keys.Count ];
            items.Keys.CopyTo( keys, 0 );
            Array.Sort<string>( keys );
            return keys.GetEnumerator();
        }
    }
}

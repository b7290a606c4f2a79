using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace App.Resources
{
    /// <summary>
    /// Holds a method's entries together with the dependency types and substitution pairs handed in
    /// by the caller; the arrays are stored as given, not copied here.
    /// </summary>
    [ComVisible(false), DefaultMember("Item")]
    public partial class EntryList : IEnumerable
    {
        private int count;
        private ushort elementType;
        private MetadataType[] keys;
        private EntryRecord[] records;
        private PairBase[] pairs;
        private MethodEntity owner;
        public readonly bool Enabled = true;

        /// <summary>
        /// The count comes from the tk argument as passed and is not checked against the length of
        /// methodBodies.
        /// </summary>
        internal EntryList(MethodEntity p, int tk, ushort elem_type, MetadataType[] dependencies, PairBase[] substitutions, EntryRecord[] methodBodies)
        {
            this.owner = p;
            this.count = tk;
            this.elementType = elem_type;
            this.keys = dependencies;
            this.pairs = substitutions;
            this.records = methodBodies;
        }

        /// <summary>
        /// Enabled defaults to true, so only this overload can turn it off.
        /// </summary>
        internal EntryList(MethodEntity p, int tk, ushort elem_type, MetadataType[] dependencies, PairBase[] substitutions, EntryRecord[] methodBodies, bool addUsedItems) : this(p, tk, elem_type, dependencies, substitutions, methodBodies)
        {
            this.Enabled = addUsedItems;
        }

        /// <summary>
        /// Enumerates the records array only, so a null methodBodies makes enumeration throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.records.GetEnumerator();
        }

        [SpecialName]
        public int GetCount()
        {
            return this.count;
        }

        public EntryRecord[] GetRecords() { return this.records; }
        public PairBase[] GetHandlers() { return this.pairs; }
        public MethodEntity GetMethod() { return this.owner; }
        public int GetMaxStack() { return this.elementType; }

        [SpecialName]
        public MetadataType[] GetKeys()
        {
            return this.keys;
        }
    }
}

namespace App.Resources
{
    /// <summary>
    /// The statistics of a loaded assembly: row counts of its main tables, the number of
    /// namespaces and the metadata version text.
    /// </summary>
    public class MetadataCache
    {
        public int TypeCount;
        public int TypeReferenceCount;
        public int AssemblyReferenceCount;
        public int EventCount;
        public int FieldCount;
        public int ResourceCount;
        public int MemberReferenceCount;
        public int MethodCount;
        public int PropertyCount;
        public int NamespaceCount;
        public string MetadataVersion;
    }
}

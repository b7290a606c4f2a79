namespace App.Resources
{
    /// <summary>
    /// Base of every metadata item (the assembly, its rows and the synthetic types): an identity
    /// in a loaded assembly, a name, a kind and a token.
    /// </summary>
    public partial class TableEntry
    {
        /// <summary>
        /// The item's token; -1 when it has no row.
        /// </summary>
        public virtual int Index()
        {
            return -1;
        }

        public virtual BoxedValue Module()
        {
            return null;
        }

        public virtual string Name()
        {
            return null;
        }

        public virtual string FullName()
        {
            return Name();
        }

        public virtual MetadataKind Kind()
        {
            return MetadataKind.None;
        }

        internal virtual string BuildDisplayName()
        {
            return QualifiedName();
        }

        public virtual int MetadataToken()
        {
            return Index();
        }

        public virtual string AssemblyName()
        {
            BoxedValue module = Module();
            return module != null ? module.AssemblyName() : null;
        }

        public virtual string QualifiedName()
        {
            return FullName();
        }

        public virtual BoxedValue AsAssembly()
        {
            return Module();
        }

        /// <summary>
        /// The key that names the item in its assembly's NameFormatter.
        /// </summary>
        internal virtual string Identity()
        {
            return Module() != null ? Module().FormatItemNameDefault(this) : Name();
        }

        public virtual RawValueBlock[] RawValues()
        {
            return new RawValueBlock[0];
        }

        public override string ToString()
        {
            return Name();
        }

        public string GetFullName()
        {
            return FullName();
        }

        public string GetDisplayText()
        {
            return BuildDisplayName();
        }

        /// <summary>
        /// The CustomAttribute rows whose parent is this item.
        /// </summary>
        public CustomAttribute[] GetCustomAttributes()
        {
            return AsAssembly() != null ? AsAssembly().GetCustomAttributesFor(this) : new CustomAttribute[0];
        }
    }
}

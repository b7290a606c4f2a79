namespace App.Resources
{
    using MetadataTables = MetadataModule.MetadataTables;

    /// <summary>
    /// Method or member reference whose access and static checks decode
    /// System.Reflection.MethodAttributes from MethodFlags.
    /// </summary>
    public class MethodEntity : ReferenceEntity
    {
        protected byte[] signatureBytes;
        internal MethodContext context;
        private MethodEntity resolvedMethod;
        private bool isResolved;
        private MetadataItem[] items;
        private EntryList entries;
        private MethodEntity.ResolutionState state;
        private PermissionFlags permissions = PermissionFlags.All;

        internal MethodEntity(CodeStore store, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        internal MethodEntity(CodeStore store, MetadataType parent, MetadataTables.TableRow row, int token)
            : base(store, parent, row, token)
        { }

        [System.Runtime.CompilerServices.SpecialName]
        public bool HasSignature()
        {
            return signatureBytes != null && signatureBytes.Length != 0;
        }

        public override byte[] RawSignature()
        {
            return Row.Column(4).Bytes();
        }

        public virtual string NamespacedName()
        {
            string result = Name();
            // Overwrites the cached outer type on every call.
            Signature = OuterType();
            if (Signature != null)
            {
                result = Signature.DisplayName() + (string)StringTable.NamespaceSeparator() + result;
            }
            return result;
        }

        public virtual MetadataType ContextType()
        {
            return Context().Owner;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool HasThis()
        {
            return Context().HasThis;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPrivate()
        {
            return (MethodFlags() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.Private;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPublic()
        {
            // MemberAccessMask compared with PrivateScope means an access value of zero. Public
            // has its own value.
            return (MethodFlags() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.PrivateScope;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFamily()
        {
            return (MethodFlags() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.Family;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAssembly()
        {
            return (MethodFlags() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.Assembly;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFamilyAndAssembly()
        {
            return (MethodFlags() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.FamANDAssem;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFamilyOrAssembly()
        {
            return (MethodFlags() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.FamORAssem;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsStatic()
        {
            return (MethodFlags() & System.Reflection.MethodAttributes.Static) == System.Reflection.MethodAttributes.Static;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAbstract()
        {
            return (MethodFlags() & System.Reflection.MethodAttributes.Abstract) == System.Reflection.MethodAttributes.Abstract;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsSpecialName()
        {
            return (MethodFlags() & System.Reflection.MethodAttributes.SpecialName) == System.Reflection.MethodAttributes.SpecialName;
        }

        public MethodEntity Resolve()
        {
            return Module2.ResolveMethod(this);
        }

        internal enum ResolutionState
        {
            Unresolved = 0,
            Resolving = 1,
            Resolved = 2
        }
    }
}

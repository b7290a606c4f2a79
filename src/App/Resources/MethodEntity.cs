/*
 * Wraps a MethodDef row: RVA, implementation flags, attributes, name and signature come from
 * columns 0, 1, 2, 3 and 4. The decoded signature, generic arguments and owner type are read from
 * the module on first use and cached. Access and implementation queries mask the flag words with
 * the System.Reflection enums. SetInstantiation stores a MethodSpec blob and drops the decoded
 * signature, so the next Context call decodes again; subclasses for other rows override the column
 * readers.
 */
namespace App.Resources
{
    using MetadataTables = PeFile.MetadataReader;

    public partial class MethodEntity : ReferenceEntity
    {
        /// <summary>
        /// Holds the instantiation blob set by SetInstantiation; HasSignature tests it, not the
        /// row's signature column.
        /// </summary>
        protected byte[] signatureBytes;
        /// <summary>
        /// Cached decoded signature; null means Context must ask the module. SyntheticMethod fills
        /// it in its constructor.
        /// </summary>
        internal ParameterSignature context;
        private MethodEntity resolvedMethod;
        private bool isResolved;
        private MetadataItem[] items;
        private EntryList entries;
        private MethodEntity.ResolutionState state;
        private PermissionFlags permissions = PermissionFlags.All;

        internal MethodEntity(BoxedValue store, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        internal MethodEntity(BoxedValue store, MetadataType parent, MetadataTables.TableRow row, int token)
            : base(store, parent, row, token)
        { }

        [System.Runtime.CompilerServices.SpecialName]
        public bool HasSignature()
        {
            return signatureBytes != null && signatureBytes.Length != 0;
        }

        public override byte[] RawSignature()
        {
            return Row.GetCell(4).AsBlob();
        }

        public virtual string NamespacedName()
        {
            string result = Name();
            // The owner is cached in Signature; e.g. owner "Outer" and name "Run" give "Outer",
            // the namespace separator, then "Run".
            Signature = OuterType();
            if (Signature != null)
            {
                result = Signature.DisplayName() + (string)StringTable.NamespaceSeparator() + result;
            }
            return result;
        }

        public virtual MetadataType ContextType()
        {
            return Context().TypeRef;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool HasThis()
        {
            // The decoded signature's ReturnType member carries the calling-convention flags, as
            // CallFlags also reads it, so HasThis is tested there and not in the attribute flags.
            return (Context().ReturnType & OptionFlags.HasThis) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPrivate()
        {
            // The access bits form a three-bit value, not separate flags, so each access check
            // masks with MemberAccessMask and compares for equality.
            return (AccessAttributes() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.Private;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPublic()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.Public;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFamily()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.Family;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAssembly()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.Assembly;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFamilyAndAssembly()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.FamANDAssem;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFamilyOrAssembly()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.FamORAssem;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsStatic()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.Static) == System.Reflection.MethodAttributes.Static;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAbstract()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.Abstract) == System.Reflection.MethodAttributes.Abstract;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsSpecialName()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.SpecialName) == System.Reflection.MethodAttributes.SpecialName;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsVirtual()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.Virtual) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFinal()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.Final) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsNewSlot()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.NewSlot) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPinvokeImpl()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.PinvokeImpl) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsRuntimeSpecialName()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.RTSpecialName) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool HasSecurity()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.HasSecurity) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsUnmanagedExport()
        {
            return (AccessAttributes() & System.Reflection.MethodAttributes.UnmanagedExport) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsCompilerControlled()
        {
            // Compiler-controlled is the zero access value, so a method with no access bits
            // answers true.
            return (AccessAttributes() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.PrivateScope;
        }

        /// <summary>
        /// Column 1 of a MethodDef row.
        /// </summary>
        public System.Reflection.MethodImplAttributes GetImplAttributes()
        {
            // Read as a signed 16-bit value and cast to ushort before widening, so a high bit
            // stays a flag: 0x8000 read as -32768 becomes 32768, not a negative int with all upper
            // bits set.
            return (System.Reflection.MethodImplAttributes)(ushort)Row.GetCell(1).AsInt16();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsCilCode()
        {
            // The code type is a two-bit value, so it is masked and compared for equality: IL is
            // 0, Runtime another value.
            return (GetImplAttributes() & System.Reflection.MethodImplAttributes.CodeTypeMask) == System.Reflection.MethodImplAttributes.IL;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsRuntime()
        {
            return (GetImplAttributes() & System.Reflection.MethodImplAttributes.CodeTypeMask) == System.Reflection.MethodImplAttributes.Runtime;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsManaged()
        {
            return (GetImplAttributes() & System.Reflection.MethodImplAttributes.ManagedMask) == System.Reflection.MethodImplAttributes.Managed;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsInternalCall()
        {
            return (GetImplAttributes() & System.Reflection.MethodImplAttributes.InternalCall) != 0;
        }

        /// <summary>
        /// The body starts with a fat header: the low two bits of its first byte are 3.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFatBody()
        {
            // HasBody is checked first so an RVA of 0 is never read; only one byte of the body is
            // fetched.
            return HasBody() && (Module2.MetadataReader().ReadMethodBody(GetRva(), 1)[0] & 3) == 3;
        }

        public MethodEntity Resolve()
        {
            // Only MethodDefinition instances go through the module's resolution; any other method
            // is returned as it is.
            return this is MethodDefinition ? Module2.ResolveMethod((MethodDefinition)this) : this;
        }

        internal enum ResolutionState
        {
            Unresolved = 0,
            Resolving = 1,
            Resolved = 2
        }

        /// <summary>
        /// Column 2 of a MethodDef row.
        /// </summary>
        public virtual System.Reflection.MethodAttributes AccessAttributes()
        {
            // Same ushort cast as in GetImplAttributes, so bits such as 0x8000 stay positive.
            return (System.Reflection.MethodAttributes)(ushort)Row.GetCell(2).AsInt16();
        }

        public BoxedValue DeclaringAssembly
        {
            get { return Module2; }
        }

        /// <summary>
        /// The decoded signature, read once.
        /// </summary>
        public ParameterSignature Context()
        {
            if (context == null)
            {
                // Decoded by the module on first use; later calls reuse it until SetInstantiation
                // clears it.
                context = Module2.ReadMethodHeader(this);
            }
            return context;
        }

        public ParameterItem[] GetParameters()
        {
            return Context().Parameters;
        }

        public MetadataType ReturnType()
        {
            return Context().TypeRef;
        }

        public OptionFlags CallFlags()
        {
            return Context().ReturnType;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsVarArg()
        {
            return (CallFlags() & OptionFlags.VarArg) != 0;
        }

        /// <summary>
        /// Column 0 of a MethodDef row.
        /// </summary>
        public int GetRva()
        {
            // Rows of other tables and rowless methods report an RVA of 0, so HasBody is false for
            // them.
            return Row != null && Row.Table().Kind() == MetadataTables.TableKind.MethodDef ? Row.GetCell(0).AsInt32() : 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool HasBody()
        {
            return GetRva() != 0;
        }

        /// <summary>
        /// A MethodSpec's instantiation blob; the generic arguments are decoded from it.
        /// </summary>
        internal void SetInstantiation(byte[] blob)
        {
            signatureBytes = blob;
            // Clearing the cache makes the next Context call decode again with the new blob.
            context = null;
        }

        internal byte[] GetInstantiationBlob()
        {
            return signatureBytes;
        }

        public MetadataItem[] GenericArguments()
        {
            // Cached only once the module exists; with no module nothing is stored and null is
            // returned.
            if (items == null && Module2 != null)
            {
                items = Module2.GetGenericParameters(this);
            }
            return items;
        }

        internal void SetGenericArguments(MetadataItem[] arguments)
        {
            items = arguments;
        }

        /// <summary>
        /// A method made without its type is owned by the TypeDef whose method list holds it.
        /// </summary>
        public override MetadataType OuterType()
        {
            if (Signature == null && Row != null && Row.Table().Kind() == MetadataTables.TableKind.MethodDef)
            {
                // Only MethodDef rows ask the module for their owner; the result is cached in
                // Signature, and other rows keep the owner they were built with.
                Signature = Module2.FindDeclaringType(MetadataToken(), 5);
            }
            return Signature;
        }

        /// <summary>
        /// Column 3 of a MethodDef row.
        /// </summary>
        public override string Name()
        {
            // Rowless methods have no name here; SyntheticMethod overrides this with its stored
            // name.
            return Row != null ? DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(3).AsString()) : null;
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.Method;
        }
    }
}

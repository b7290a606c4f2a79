using MetadataTables = MetadataModule.MetadataTables;

namespace App.Resources
{
    /// <summary>
    /// Stands for a TypeRef or TypeSpec row. The constructor that takes a parent passes only the
    /// store, row and token to the base.
    /// </summary>
    public class TypeReference : MetadataType
    {
        private MetadataType resolvedType;

        internal TypeReference(CodeStore store, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        internal TypeReference(CodeStore store, MetadataType parent, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        public override string RawName()
        {
            if (Row.Table().Kind() != MetadataTables.TableKind.TypeSpec)
            {
                return DiagnosticsHost.ByteFormat.GetString(Row.Column(1).StringData());
            }
            // TypeSpec rows have no name column, so the name is parsed from the blob in column 0.
            byte[] signature = Row.Column(0).Bytes();
            return ((DebugMethodImpl)this).GetStore().ParseType(signature, Signature).RawName();
        }

        public override string Namespace()
        {
            string typeNamespace = DiagnosticsHost.ByteFormat.GetString(Row.Column(2).StringData());
            if (typeNamespace == null)
            {
                MetadataType actualParentType;
                // The loop runs to the outermost enclosing type, so the last namespace it reads is
                // the one kept. A null found partway does not stop the walk.
                for (actualParentType = OuterType(); actualParentType != null; actualParentType = actualParentType.OuterType())
                {
                    typeNamespace = actualParentType.Namespace();
                }
            }
            return typeNamespace;
        }

        public override MetadataType[] ReferencingTypes()
        {
            if (Module2 != null)
            {
                MetadataTables.MetadataTable referenceTable = Module2.Metadata().Tables().GetTable(MetadataTables.TableKind.TypeRef);
                if (referenceTable == null)
                    return null;
                System.Collections.ArrayList result = new System.Collections.ArrayList();
                int i;
                for (i = 0; i < referenceTable.Count(); i++)
                {
                    // Selects the TypeRef rows whose column 0 token equals this token, which are
                    // references scoped to this one.
                    if (referenceTable.Row(i).Column(0).TokenValue() == GetToken())
                    {
                        result.Add(Module2.GetTypeReference((MetadataType)this, MetadataTables.MakeToken(referenceTable.Kind(), i)));
                    }
                }
                MetadataType[] resultType = (TypeReference[])result.ToArray(typeof(TypeReference));
                return resultType;
            }
            return null;
        }

        public override CodeStore Module()
        {
            return Module2.StoreFor(this);
        }

        public DebugMethodImpl ResolutionScope()
        {
            return Module2.GetResolutionScope((MemberItem)this);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public MetadataType ResolvedType()
        {
            if (resolvedType == null)
            {
                resolvedType = Module2.ResolveType(this);
            }
            return resolvedType;
        }

        /// <summary>
        /// Returns the resolved type's enclosing type, not its declared base. Resolution is cached
        /// just as in ResolvedType.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override MetadataType BaseType()
        {
            if (resolvedType == null)
            {
                resolvedType = Module2.ResolveType(this);
            }
            if (resolvedType != null)
            {
                return resolvedType.EnclosingType();
            }
            return null;
        }
    }
}

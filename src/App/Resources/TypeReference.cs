/*
 * Reads a TypeRef or TypeSpec row and resolves it to a type through the module, caching the result
 * that BaseType and GetInterfaceMap follow. Names come from the row's columns for TypeRef rows and
 * from the decoded signature for TypeSpec rows. Its module is derived from the row through
 * BoxedValue.AssemblyFromRow, while resolution and scope go through Module2.
 */
using MetadataTables = App.Resources.PeFile.MetadataReader;

namespace App.Resources
{
    public partial class TypeReference : MetadataType
    {
        private MetadataType resolvedType;

        internal TypeReference(BoxedValue store, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        internal TypeReference(BoxedValue store, MetadataType parent, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        public override string RawName()
        {
            // TypeSpec rows have no name column; their column 0 blob is decoded through the
            // module, with Signature as context, and the decoded type's raw name is used.
            if (Row.Table().Kind() != MetadataTables.TableKind.TypeSpec)
            {
                return DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(1).AsString());
            }
            byte[] signature = Row.GetCell(0).AsBlob();
            return Module().DecodeTypeSignature(signature, Signature).RawName();
        }

        public override string Namespace()
        {
            string typeNamespace = DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(2).AsString());
            if (typeNamespace == null)
            {
                MetadataType actualParentType;
                // Each enclosing type overwrites the result, so the outermost one's namespace is
                // returned: for C nested in B nested in A, the loop reads B's and then A's.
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
                MetadataTables.MetadataTable referenceTable = Module2.MetadataReader().Metadata().GetTable(MetadataTables.TableKind.TypeRef);
                if (referenceTable == null)
                    return null;
                System.Collections.ArrayList result = new System.Collections.ArrayList();
                int i;
                for (i = 0; i < referenceTable.RowCount(); i++)
                {
                    // Column 0 is compared with this token, so the result lists the TypeRef rows
                    // scoped to this reference; there is no result without a module or TypeRef
                    // table.
                    if (referenceTable.RowAt(i).GetCell(0).AsInt32() == MetadataToken())
                    {
                        result.Add(Module2.GetTypeReference(MetadataTables.MakeToken(referenceTable.Kind(), i), false));
                    }
                }
                MetadataType[] resultType = (TypeReference[])result.ToArray(typeof(TypeReference));
                return resultType;
            }
            return null;
        }

        public override BoxedValue Module()
        {
            return BoxedValue.AssemblyFromRow(Row);
        }

        public TableEntry ResolutionScope()
        {
            return Module2.ResolveReference((MemberItem)this);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public MetadataType ResolvedType()
        {
            // A null result is not stored, so an unresolved reference is retried on every call.
            if (resolvedType == null)
            {
                resolvedType = Module2.ResolveType(this);
            }
            return resolvedType;
        }

        /// <summary>
        /// Returns the resolved type's declared base type. Resolution is cached
        /// just as in ResolvedType.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override MetadataType BaseType()
        {
            // Shares the resolvedType cache with ResolvedType; an unresolved reference has no base
            // type.
            if (resolvedType == null)
            {
                resolvedType = Module2.ResolveType(this);
            }
            if (resolvedType != null)
            {
                return resolvedType.BaseType();
            }
            return null;
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.TypeRef;
        }
    }
}

/*
 * Reads a method reference row: the name from column 1 and the signature blob from column 2, the
 * layout of a MemberRef row. It finds the owning type either through the reference's parent column
 * or, for a FieldDef token, by the TypeDef row whose member run covers it. FullName joins the
 * name, the owner's full name and a scope chosen by the owner's kind. Its access attributes are
 * the constant PrivateScope, so MethodEntity's access checks report compiler-controlled, while
 * being static is decided by the signature's calling flags.
 */
namespace App.Resources
{
    using System;
    using System.Reflection;

    using MetadataTables = PeFile.MetadataReader;

    public class MethodDefinition : MethodEntity
    {

        internal MethodDefinition(BoxedValue store, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        {
        }

        internal MethodDefinition(BoxedValue store, MetadataType parent, MetadataTables.TableRow row, int token)
            : base(store, parent, row, token)
        {
        }

        protected override MetadataKind DefinitionKind()
        {
            return MetadataKind.Method;
        }

        public override byte[] RawSignature()
        {
            return Row.GetCell(2).AsBlob();
        }

        public override string Name()
        {
            return DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(1).AsString());
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override System.Reflection.MethodAttributes AccessAttributes()
        {
            return System.Reflection.MethodAttributes.PrivateScope;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsStatic()
        {
            // With no HasThis bit in the decoded signature's call flags the method counts as
            // static; the Static attribute bit can't be used since AccessAttributes is constant.
            return (CallFlags() & OptionFlags.HasThis) == 0;
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.MethodRef;
        }

        public override MetadataType OuterType()
        {
            // The owner is found once and cached in Signature; a row of any kind other than
            // FieldDef or MemberRef leaves it null, so the lookup runs again on each call.
            if (Signature == null)
            {
                MetadataTables.TableRow row = Module2.MetadataReader().Metadata().GetRow(MetadataToken());
                if (row == null)
                {
                    // A token with no row is treated as a malformed image and throws instead of
                    // returning null.
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.MissingRow, MetadataTables.FormatToken(MetadataToken())));
                }
                if (row.Table().Kind() == MetadataTables.TableKind.FieldDef)
                {
                    int rowIndex = MetadataTables.GetRowIndex(MetadataToken());
                    MetadataTables.MetadataTable typeTable = Module2.MetadataReader().Metadata().GetTable(MetadataTables.TableKind.TypeDef);
                    int typeIndex = 0;
                    int firstMember = -1;
                    typeIndex = 0;
                    // Walks TypeDef rows until column 4, the start of each type's run, passes this
                    // row's index; the type just before that row owns it. e.g. column 4 values 1,
                    // 4, 9 with index 5 stop at row 2, so row 1 is the owner; if no value passes,
                    // the last TypeDef row is taken.
                    for (; typeIndex < typeTable.RowCount(); typeIndex++)
                    {
                        firstMember = typeTable.RowAt(typeIndex).GetCell(4).AsInt32();
                        if (firstMember > rowIndex)
                        {
                            break;
                        }
                    }
                    if (firstMember > rowIndex)
                    {
                        rowIndex = typeIndex - 1;
                    }
                    else
                    {
                        rowIndex = typeTable.RowCount() - 1;
                    }
                    Signature = (MetadataType)Module2.GetItem(MetadataTables.MakeToken(typeTable.Kind(), rowIndex));
                }
                else if (row.Table().Kind() == MetadataTables.TableKind.MemberRef)
                {
                    // Column 0 is the parent token: a type parent is the owner directly, a method
                    // parent lends its own owner, and any other parent leaves Signature null.
                    int parentToken = row.GetCell(0).AsInt32();
                    Module2.MetadataReader().Metadata().GetRow(parentToken);
                    TableEntry parent = Module2.GetItem(parentToken);
                    if (parent is MetadataType)
                    {
                        Signature = parent as MetadataType;
                    }
                    else if (parent is MethodEntity)
                    {
                        Signature = (parent as MethodEntity).OuterType();
                    }
                }
            }
            return Signature;
        }

        public override string FullName()
        {
            string result = Name();
            // Signature is refreshed from OuterType before it is printed.
            Signature = ((MemberItem)this).OuterType();
            if (Signature != null)
            {
                result += (string)StringTable.ScopeSeparator() + ((TableEntry)Signature).FullName();
            }
            TableEntry scope = null;
            if (Signature != null)
            {
                // Owners that are references print the scope the module resolves for this method;
                // owners of kind Type or Method print the module's display text; other kinds add
                // no scope.
                if (((TableEntry)Signature).Kind() == MetadataKind.TypeRef
                 || ((TableEntry)Signature).Kind() == MetadataKind.ModuleRef
                 || ((TableEntry)Signature).Kind() == MetadataKind.AssemblyRef)
                {
                    scope = OwningScope();
                }
                else if (((TableEntry)Signature).Kind() == MetadataKind.Type
                      || ((TableEntry)Signature).Kind() == MetadataKind.Method)
                {
                    scope = Module();
                }
            }
            if (scope != null)
            {
                result += (string)StringTable.ScopeSeparator() + scope.GetDisplayText();
            }
            return result;
        }

        public TableEntry OwningScope()
        {
            return Module2.ResolveReference((MemberItem)this);
        }

        public override RawValueBlock[] RawValues()
        {
            return Module2.GetPermissionsFor((TableEntry)this);
        }
    }
}

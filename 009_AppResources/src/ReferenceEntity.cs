namespace App.Resources
{
    using MetadataTables = MetadataModule.MetadataTables;

    public class ReferenceEntity : MemberItem
    {
        internal ReferenceEntity(CodeStore store, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        internal ReferenceEntity(CodeStore store, MetadataType parent, MetadataTables.TableRow row, int token)
            : base(store, parent, row, token)
        { }

        public virtual byte[] RawSignature()
        {
            // The signature column is looked up by name, so derived classes that know the column
            // index override this.
            return Row.Column((string)StringTable.SignatureColumnName()).Bytes();
        }
    }
}

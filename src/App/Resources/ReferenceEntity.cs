/*
 * Base for entities that keep a signature blob in their row. This version finds the signature
 * column by the name StringTable gives; subclasses override it with fixed column numbers.
 */
namespace App.Resources
{
    using MetadataTables = PeFile.MetadataReader;

    public class ReferenceEntity : MemberItem
    {
        internal ReferenceEntity(BoxedValue store, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        internal ReferenceEntity(BoxedValue store, MetadataType parent, MetadataTables.TableRow row, int token)
            : base(store, parent, row, token)
        { }

        public virtual byte[] RawSignature()
        {
            return Row.GetCell((string)StringTable.SignatureColumnName()).AsBlob();
        }
    }
}

using System.Reflection;

namespace App.Resources
{
    public partial class BoxedValue
    {
        /// <summary>
        /// The TypeDef whose member list (column 4 for fields, 5 for methods) holds the token: the
        /// last type whose list starts at or before it.
        /// </summary>
        internal MetadataType FindDeclaringType(int token, int listColumn)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeDef);
                int owner = -1;
                for (int i = 0; i < table.RowCount(); i++)
                {
                    int first = table.RowAt(i).GetCell(listColumn).AsInt32();
                    if (PeFile.MetadataReader.GetRowIndex(first) <= PeFile.MetadataReader.GetRowIndex(token) && (i + 1 == table.RowCount() || PeFile.MetadataReader.GetRowIndex(table.RowAt(i + 1).GetCell(listColumn).AsInt32()) > PeFile.MetadataReader.GetRowIndex(token)))
                    {
                        owner = i;
                    }
                }
                return owner == -1 ? null : GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), owner)) as MetadataType;
            }
        }

        /// <summary>
        /// A type is hidden when it is neither public nor nested public.
        /// </summary>
        internal static bool IsHidden(MetadataType type)
        {
            if (type == null || type.Row == null)
            {
                return false;
            }
            TypeAttributes visibility = type.TypeFlags() & TypeAttributes.VisibilityMask;
            return visibility != TypeAttributes.Public && visibility != TypeAttributes.NestedPublic;
        }
    }
}

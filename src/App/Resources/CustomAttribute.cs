namespace App.Resources {
    public partial class CustomAttribute {
        private CustomAttributeArgument[] arguments;
        /// <summary>
        /// The value blob, column 2 of the row.
        /// </summary>
        public byte[] ValueBlob() {
            return Row.GetCell(2).AsBlob();
        }
        /// <summary>
        /// The attribute's constructor, a MethodDef or MemberRef named by column 1.
        /// </summary>
        public TableEntry Constructor() {
            if (constructorEntity == null) {
                constructorEntity = Module2.GetItem(Row.GetCell(1).AsInt32());
            }
            return constructorEntity;
        }
        /// <summary>
        /// The fixed and named arguments decoded from the value blob, once.
        /// </summary>
        public CustomAttributeArgument[] Arguments() {
            if (arguments == null) {
                arguments = CustomAttributeSerializer.ParseArguments(Constructor() as MethodEntity, ValueBlob());
            }
            return arguments;
        }
        public TableEntry Owner() {
            return parentEntity;
        }
        internal void SetOwner(TableEntry owner) {
            parentEntity = owner;
        }
        /// <summary>
        /// A packed length as in SerString: the byte 0xFF stands for a null string and gives -1.
        /// </summary>
        internal static int ReadPackedLength(System.IO.BinaryReader reader) {
            if (reader.ReadByte() == 0xFF) {
                return -1;
            }
            reader.BaseStream.Position--;
            return PeFile.MetadataReader.ReadCompressedInt(reader);
        }
        public partial class CustomAttributeArgument {
            /// <summary>
            /// Named arguments are marked as a field or a property.
            /// </summary>
            public bool IsNamed() {
                return Kind == CustomAttributeElementType.Field || Kind == CustomAttributeElementType.Property;
            }
        }
    }
}

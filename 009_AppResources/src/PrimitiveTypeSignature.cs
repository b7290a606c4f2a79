namespace App.Resources
{
    /// <summary>
    /// Built-in type identified by a signature element-type code. Its size and name come from
    /// CodeStore helpers.
    /// </summary>
    public class PrimitiveTypeSignature : MetadataType
    {
        private byte elementType = 0xff;

        public PrimitiveTypeSignature(byte typeCode)
            : base(null, null, -1)
        {
            elementType = typeCode;
        }

        public override int ClassSize()
        {
            return CodeStore.GetElementSize(elementType);
        }

        public override CodeStore Module()
        {
            return null;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override MetadataType BaseType()
        {
            return null;
        }

        public override string Namespace()
        {
            return null;
        }

        protected override bool ComputeIsValueType()
        {
            return ClrType().IsValueType;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte ElementTypeCode()
        {
            return elementType;
        }

        public override string DisplayName()
        {
            return CodeStore.NameBuilder.ElementTypeName(elementType);
        }
    }
}

/*
 * Maps an element-type code to its size, keyword and runtime type, answering as a rowless type
 * with no module, base type or namespace. Whether it is a value type follows from the runtime type
 * ClrType picks. Because the base chain is empty, the inherited DerivesFrom and IsEnum answer
 * false.
 */
namespace App.Resources
{
    /// <summary>
    /// Built-in type identified by a signature element-type code. Its size and name come from
    /// BoxedValue helpers.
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
            return BoxedValue.GetPrimitiveSize(elementType);
        }

        public override BoxedValue Module()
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
            // e.g. code 0x08 maps to int and answers true, 0x0E maps to string and answers false,
            // and unlisted codes map to object and answer false.
            return ClrType().IsValueType;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte ElementTypeCode()
        {
            return elementType;
        }

        public override string DisplayName()
        {
            return BoxedValue.NameFormatter.GetCorTypeKeyword(elementType);
        }

        /// <summary>
        /// The runtime type of the element type code (ECMA-335 II.23.1.16).
        /// </summary>
        public System.Type ClrType()
        {
            switch (elementType)
            {
                case 0x01: return typeof(void);
                case 0x02: return typeof(bool);
                case 0x03: return typeof(char);
                case 0x04: return typeof(sbyte);
                case 0x05: return typeof(byte);
                case 0x06: return typeof(short);
                case 0x07: return typeof(ushort);
                case 0x08: return typeof(int);
                case 0x09: return typeof(uint);
                case 0x0A: return typeof(long);
                case 0x0B: return typeof(ulong);
                case 0x0C: return typeof(float);
                case 0x0D: return typeof(double);
                case 0x0E: return typeof(string);
                case 0x16: return typeof(System.TypedReference);
                case 0x18: return typeof(System.IntPtr);
                case 0x19: return typeof(System.UIntPtr);
                // Any code not listed here, including the 0xff default, maps to object.
                default: return typeof(object);
            }
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.CorType;
        }
    }
}

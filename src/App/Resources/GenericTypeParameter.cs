/*
 * Stands for a generic parameter of a type, numbered by position. Once the related type is
 * preloaded or carries generic arguments, it is named from the argument that type has at that
 * position, and otherwise from a marker and the position. With no row, the inherited Name and
 * FullName both fall back to DisplayName.
 */
namespace App.Resources
{
    public class GenericTypeParameter : MetadataType
    {
        /// <summary>
        /// Zero-based index into the related type's generic arguments.
        /// </summary>
        private byte position;
        private MetadataType argumentType;

        public GenericTypeParameter(byte number, MetadataType type)
            : base(null, null, -1)
        {
            position = number;
            argumentType = type;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetArgumentType(MetadataType type)
        {
            argumentType = type;
        }

        /// <summary>
        /// The module is the related type's; there is none until a non-null type is given to the
        /// constructor or to SetArgumentType.
        /// </summary>
        public override BoxedValue Module()
        {
            if (argumentType == null)
            {
                return null;
            }
            return argumentType.Module();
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
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte ElementTypeCode()
        {
            return 0x13;
        }

        public override string DisplayName()
        {
            if (argumentType != null)
            {
                // The argument list is read only when the related type is preloaded or has generic
                // arguments; otherwise the marker and the position are used.
                if (argumentType.IsPreloaded() || argumentType.HasGenericArguments())
                {
                    object argument = argumentType.GenericArguments()[position];
                    if (argument is MetadataType)
                    {
                        return (argument as MetadataType).DisplayName();
                    }
                    if (argument is GenericParamItem)
                    {
                        return ((TableEntry)(argument as GenericParamItem)).FullName();
                    }
                    // Arguments of other kinds print as the marker followed by their ToString
                    // text.
                    return (string)StringTable.GenericMarker() + argument.ToString();
                }
            }
            return (string)StringTable.GenericMarker() + position.ToString();
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.GenericVarType;
        }
    }
}

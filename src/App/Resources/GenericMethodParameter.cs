/*
 * Stands for a generic parameter of a method, numbered by its position, and names it from the
 * owning method's generic arguments when it can. It has no row or token (the base constructor gets
 * null and -1), so its module comes from the owner method and its namespace, base type and
 * defining type are null. Name, FullName and BuildDisplayName all end at DisplayName. DisplayName
 * puts a marker string before either the position or the name of the argument bound at that
 * position.
 */
namespace App.Resources
{
    using System;

    public class GenericMethodParameter : MetadataType
    {
        /// <summary>
        /// Zero-based index into the owner method's generic argument list; DisplayName uses it both
        /// as that index and as fallback text.
        /// </summary>
        private byte position;
        private MethodEntity ownerMethod;

        public GenericMethodParameter(byte number, MethodEntity method)
            : base(null, null, -1)
        {
            position = number;
            ownerMethod = method;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte Position()
        {
            return position;
        }

        /// <summary>
        /// NotPublic is 0, so every flag test inherited from MetadataType sees an empty flag word
        /// for this parameter.
        /// </summary>
        protected override System.Reflection.TypeAttributes Visibility()
        {
            return System.Reflection.TypeAttributes.NotPublic;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public MethodEntity OwnerMethod()
        {
            return ownerMethod;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void OwnerMethod(MethodEntity value)
        {
            ownerMethod = value;
        }

        public override int Index()
        {
            return -1;
        }

        /// <summary>
        /// With no owner method there is no module, so the parameter answers null instead of
        /// failing.
        /// </summary>
        public override BoxedValue Module()
        {
            if (ownerMethod == null)
            {
                return null;
            }
            return ownerMethod.Module();
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.GenericMethodVarType;
        }

        public override MetadataType DefiningType()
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

        public override string FullName()
        {
            return Name();
        }

        internal override string BuildDisplayName()
        {
            return FullName();
        }

        protected override bool ComputeIsValueType()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Type ElementClrType()
        {
            return typeof(object);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte ElementTypeCode()
        {
            return 0x1E;
        }

        public override string Name()
        {
            return DisplayName();
        }

        public override string DisplayName()
        {
            // Only an owner with HasThis set has its arguments consulted; otherwise the result is
            // the marker plus the position, e.g. the marker followed by "1" for position 1.
            string result = (string)StringTable.MethodGenericMarker();
            if (ownerMethod != null && ownerMethod.HasThis())
            {
                object[] arguments;
                object argument;
                arguments = ownerMethod.GenericArguments();
                // A null or empty argument list gives null, which falls to the last branch and
                // prints the position.
                argument = arguments != null && arguments.Length > 0 ? arguments[position] : null;
                if (argument is GenericMethodParameter)
                {
                    // An argument that is itself a method generic parameter prints this
                    // parameter's position, not that parameter's name, so no further lookup is
                    // made.
                    result += position.ToString();
                }
                else if (argument is MetadataType)
                {
                    result += (argument as MetadataType).DisplayName();
                }
                else if (argument is GenericParamItem)
                {
                    result += ((TableEntry)(argument as GenericParamItem)).FullName();
                }
                else
                {
                    result += position.ToString();
                }
            }
            else
            {
                result += position.ToString();
            }
            return result;
        }

        public override RawValueBlock[] RawValues()
        {
            return null;
        }
    }
}

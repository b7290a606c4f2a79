/*
 * Presents a wrapped member as a derived type whose names are the member's names plus an
 * element-name suffix. The kind field decides which of IsArray, IsByRef and IsPointer answers
 * true. It has no row of its own, so module and scope come from the wrapped member.
 */
namespace App.Resources
{
    using System;

    public partial class NamedTypeWrapper : MetadataType
    {
        private MemberItem wrappedItem;
        private MessageKind kind;
        /// <summary>
        /// Suffix added to the wrapped member's names, e.g. a wrapped "Int32" with suffix "[]"
        /// displays as "Int32[]".
        /// </summary>
        private string elementName = string.Empty;
        /// <summary>
        /// Row index given by the second constructor, returned by Index3; -1 when none was given.
        /// </summary>
        private int index = -1;

        public NamedTypeWrapper(MemberItem item, string name, MessageKind category)
            : base(null, null, -1)
        {
            wrappedItem = item;
            elementName = name;
            kind = category;
        }

        public NamedTypeWrapper(MemberItem item, string name, MessageKind category, int rowIndex)
            : this(item, name, category)
        {
            index = rowIndex;
        }

        internal MemberItem UnwrappedType()
        {
            return WrappedType();
        }

        public override BoxedValue Module()
        {
            return WrappedType().Module();
        }

        public int Index3()
        {
            return index;
        }

        public override string RawName()
        {
            return wrappedItem.DisplayName() + elementName;
        }

        public override string DisplayName()
        {
            return wrappedItem.DisplayName() + elementName;
        }

        public override string Name()
        {
            string resultName = string.Empty;

            // A wrapped type gives its name plus the suffix, a wrapped synthetic method gives its
            // decoded signature formatted with the suffix, and any other member gives an empty
            // string.
            if (wrappedItem is MetadataType)
            {
                resultName = wrappedItem.Name() + elementName;
            }
            else if (wrappedItem is SyntheticMethod)
            {
                resultName = BoxedValue.NameFormatter.FormatSignature((wrappedItem as SyntheticMethod).Context(), elementName);
            }
            return resultName;
        }

        public override string FullName()
        {
            string resultName = Name();

            // A wrapped type of kind Type adds its module's display text after the scope
            // separator, and a wrapped TypeRef adds its resolution scope; other members get no
            // scope.
            if (wrappedItem.Kind() == MetadataKind.Type
                && wrappedItem.Module() != null)
            {
                resultName += (string)StringTable.ScopeSeparator() + wrappedItem.Module().GetDisplayText();
            }
            else if (wrappedItem.Kind() == MetadataKind.TypeRef
                && (wrappedItem as TypeReference).ResolutionScope() != null)
            {
                resultName += (string)StringTable.ScopeSeparator() + (wrappedItem as TypeReference).ResolutionScope().GetDisplayText();
            }

            return resultName;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual MessageKind Kind4()
        {
            return kind;
        }

        /// <summary>
        /// Setter paired with Kind4; it overloads Kind by its parameter only.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void Kind(MessageKind value)
        {
            kind = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual string ElementName()
        {
            return elementName;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void ElementName(string value)
        {
            elementName = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual MemberItem WrappedType()
        {
            return wrappedItem;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsArray()
        {
            return kind == MessageKind.Array;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsByRef()
        {
            return kind == MessageKind.ByRef;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsPointer()
        {
            return kind == MessageKind.Pointer;
        }

        internal override string BuildDisplayName()
        {
            // A wrapper with no wrapped member builds an empty name.
            if (wrappedItem != null)
            {
                return wrappedItem.BuildDisplayName() + elementName;
            }
            return string.Empty;
        }

        public override RawValueBlock[] RawValues()
        {
            return null;
        }
    }
}

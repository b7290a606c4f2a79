/*
 * Presents a System.Type loaded by the runtime as a rowless MetadataType, answering size, names,
 * base type and shape queries from the Type itself. A null Type gives neutral answers: size -1,
 * empty name and namespace, no base type, and false for every shape test.
 */
using System;

namespace App.Resources
{
    public partial class RuntimeTypeReference : MetadataType
    {
        private Type runtimeType;

        public RuntimeTypeReference(Type type)
            : base(null, null, -1)
        {
            runtimeType = type;
        }

        public override int ClassSize()
        {
            if (runtimeType != null)
            {
                // Marshal.SizeOf gives the unmanaged size and throws for types it can't marshal.
                return System.Runtime.InteropServices.Marshal.SizeOf(runtimeType);
            }
            return -1;
        }

        public override string ToString()
        {
            return GetDisplayText();
        }

        public override string DisplayName()
        {
            if (runtimeType != null)
            {
                return runtimeType.Name;
            }
            return string.Empty;
        }

        public override BoxedValue Module()
        {
            return null;
        }

        public override string Namespace()
        {
            if (runtimeType != null)
            {
                return runtimeType.Namespace;
            }
            // A missing Type gives an empty namespace here, where the metadata-backed types give
            // null.
            return string.Empty;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override MetadataType BaseType()
        {
            if (runtimeType != null)
            {
                // A new wrapper is made on each call. For System.Object the runtime base is null,
                // so the wrapper holds null and its own BaseType returns null, which ends a
                // DerivesFrom walk one step later.
                return new RuntimeTypeReference(runtimeType.BaseType);
            }
            return null;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsArray()
        {
            if (runtimeType != null)
            {
                return runtimeType.IsArray;
            }
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsByRef()
        {
            if (runtimeType != null)
            {
                return runtimeType.IsByRef;
            }
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsPointer()
        {
            if (runtimeType != null)
            {
                return runtimeType.IsPointer;
            }
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsValueType()
        {
            // IsValueType is overridden directly, so ComputeIsValueType is not used for these
            // types.
            if (runtimeType != null)
            {
                return runtimeType.IsValueType;
            }
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsEnum()
        {
            if (runtimeType != null)
            {
                return runtimeType.IsEnum;
            }
            return false;
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.RuntimeType;
        }
    }
}

/*
 * Wraps field rows and field reference rows. FieldDefinition reads its flags from column 0, its
 * name from column 1 and its signature blob from column 2, and every flag test masks the result of
 * GetAttributes. Owner lookups go through the module and are stored in the inherited Signature
 * member; OuterType, GetFullName and FullName all read that member and also overwrite it.
 * FieldReference uses the same columns but reports PrivateScope, which is zero, as its attributes,
 * so the flag tests it inherits see no flags set.
 */
namespace App.Resources {
    public partial class FieldDefinition : ReferenceEntity {
        /// <summary>
        /// Caches the result of GetFieldData, which may be null; a separate loaded flag records
        /// that the lookup has already been done.
        /// </summary>
        private byte[] initialValue;
        private bool initialValueLoaded;

        internal FieldDefinition(BoxedValue module, PeFile.MetadataReader.TableRow row, int index)
            : base(module, row, index) {
        }

        internal FieldDefinition(BoxedValue module, MetadataType owner, PeFile.MetadataReader.TableRow row, int index)
            : base(module, owner, row, index) {
        }

        public override byte[] RawSignature()
        {
            return Row.GetCell(2).AsBlob();
        }

        /// <summary>
        /// Puts the owner's name and the name separator before the field name, giving Owner +
        /// separator + field; with no owner only the bare name is returned. Calling this stores the
        /// owner in Signature as a side effect.
        /// </summary>
        public virtual string GetFullName() {
            string s = Name();
            this.Signature = OuterType();
            if (this.Signature != null) {
                s = ((TableEntry)this.Signature).Name() + (string)StringTable.GetNameSeparator() + s;
            }
            return s;
        }

        /// <summary>
        /// The access tests compare the masked access bits for equality because access levels are
        /// values within FieldAccessMask, not single bits. With a plain bit test, a FamORAssem
        /// field (5) would pass the check for Private (1).
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPrivate() {
            return (GetAttributes() & System.Reflection.FieldAttributes.FieldAccessMask) == System.Reflection.FieldAttributes.Private;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsNotPrivateScope() {
            return (GetAttributes() & System.Reflection.FieldAttributes.PrivateScope) == 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFamily() {
            return (GetAttributes() & System.Reflection.FieldAttributes.FieldAccessMask) == System.Reflection.FieldAttributes.Family;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAssembly() {
            return (GetAttributes() & System.Reflection.FieldAttributes.FieldAccessMask) == System.Reflection.FieldAttributes.Assembly;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFamilyAndAssembly() {
            return (GetAttributes() & System.Reflection.FieldAttributes.FieldAccessMask) == System.Reflection.FieldAttributes.FamANDAssem;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsFamilyOrAssembly() {
            return (GetAttributes() & System.Reflection.FieldAttributes.FieldAccessMask) == System.Reflection.FieldAttributes.FamORAssem;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsStatic() {
            return (GetAttributes() & System.Reflection.FieldAttributes.Static) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsSpecialName() {
            return (GetAttributes() & System.Reflection.FieldAttributes.SpecialName) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPublic() {
            return (GetAttributes() & System.Reflection.FieldAttributes.FieldAccessMask) == System.Reflection.FieldAttributes.Public;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsLiteral() {
            return (GetAttributes() & System.Reflection.FieldAttributes.Literal) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsInitOnly() {
            return (GetAttributes() & System.Reflection.FieldAttributes.InitOnly) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsRuntimeSpecialName() {
            return (GetAttributes() & System.Reflection.FieldAttributes.RTSpecialName) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPinvokeImpl() {
            return (GetAttributes() & System.Reflection.FieldAttributes.PinvokeImpl) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool HasFieldMarshal() {
            return (GetAttributes() & System.Reflection.FieldAttributes.HasFieldMarshal) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool HasDefault() {
            return (GetAttributes() & System.Reflection.FieldAttributes.HasDefault) != 0;
        }

        /// <summary>
        /// Only fields flagged HasDefault are looked up for a constant; every other field, and
        /// every FieldReference, yields null.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public object GetConstant() {
            if ((GetAttributes() & System.Reflection.FieldAttributes.HasDefault) != 0) {
                return Module2.GetConstantValue(this);
            }
            return null;
        }

        /// <summary>
        /// Loads the value once through the module and returns the same array on later calls, even
        /// when that array is null.
        /// </summary>
        internal byte[] GetInitialValue() {
            if (!initialValueLoaded) {
                initialValue = Module().GetFieldData(this);
                initialValueLoaded = true;
            }
            return initialValue;
        }

        /// <summary>
        /// Column 0 of a Field row.
        /// </summary>
        public virtual System.Reflection.FieldAttributes GetAttributes()
        {
            // Reads a 16-bit cell and widens it through ushort, so a set high bit is not
            // sign-extended into the enum.
            return (System.Reflection.FieldAttributes)(ushort)Row.GetCell(0).AsInt16();
        }

        /// <summary>
        /// The type decoded from the field signature.
        /// </summary>
        public MetadataType FieldType()
        {
            return Module2.DecodeFieldSignature(this, RawSignature());
        }

        /// <summary>
        /// A field made without its type is owned by the TypeDef whose field list holds it.
        /// </summary>
        public override MetadataType OuterType()
        {
            // Looks up the owner only for rows from the FieldDef table and only while nothing is
            // cached; for any other row it returns whatever Signature holds, which may be null.
            if (Signature == null && Row != null && Row.Table().Kind() == PeFile.MetadataReader.TableKind.FieldDef)
            {
                Signature = Module2.FindDeclaringType(MetadataToken(), 4);
            }
            return Signature;
        }

        /// <summary>
        /// Column 1 of a Field row.
        /// </summary>
        public override string Name()
        {
            return DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(1).AsString());
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.Field;
        }
    }

    public class FieldReference : FieldDefinition {
        internal FieldReference(BoxedValue module, PeFile.MetadataReader.TableRow row, int index) 
            : base(module, row, index) {
        }
        
        internal FieldReference(BoxedValue module, MetadataType owner, PeFile.MetadataReader.TableRow row, int index)
            : base(module, owner, row, index) {
        }

        protected override MetadataKind DefinitionKind()
        {
            return MetadataKind.Field;
        }

        public override byte[] RawSignature()
        {
            return Row.GetCell(2).AsBlob();
        }

        public override string Name()
        {
            return DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(1).AsString());
        }

        /// <summary>
        /// A reference row carries no flags, so PrivateScope (zero) is reported. As a result
        /// IsStatic, HasDefault and the access tests return false, and IsNotPrivateScope returns
        /// true.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override System.Reflection.FieldAttributes GetAttributes()
        {
            return System.Reflection.FieldAttributes.PrivateScope;
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.FieldRef;
        }
        
        /// <summary>
        /// Builds the name, a separator and the owner's Kind (its enum name, not the owner's name),
        /// then a separator and a display text when one is found. Owners of reference kinds are
        /// resolved through the module, while Type or Method owners use this entry's Module. A
        /// missing owner leaves just the name, and other owner kinds stop after the Kind.
        /// </summary>
        public override string FullName() {
            string s = Name();
            this.Signature = OuterType();
            if (this.Signature != null) {
                s += (string)StringTable.GetSeparator() + ((TableEntry)this.Signature).Kind();
            }
            TableEntry t = null;
            if (this.Signature != null) {
                if (((TableEntry)this.Signature).Kind() == MetadataKind.TypeRef || ((TableEntry)this.Signature).Kind() == MetadataKind.ModuleRef || ((TableEntry)this.Signature).Kind() == MetadataKind.AssemblyRef) {
                    t = this.GetResolvedOwner();
                }
                else if (((TableEntry)this.Signature).Kind() == MetadataKind.Type || ((TableEntry)this.Signature).Kind() == MetadataKind.Method) {
                    t = Module();
                }
            }
            if (t != null) {
                s += (string)StringTable.GetSeparator() + t.GetDisplayText();
            }
            return s;
        }

        public TableEntry GetResolvedOwner() {
            return Module2.ResolveReference(this);
        }
    }
}

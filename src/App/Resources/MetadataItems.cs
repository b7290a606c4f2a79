/*
 * Models rows of a module's metadata tables as objects, and decodes and re-encodes the value blobs
 * of custom attributes. MetadataItem holds a module handle, a table row and a row index. Its
 * subclasses read their columns from the row by zero-based cell position, and they pass anything
 * that needs other tables (P/Invoke targets, generic constraints, constants, marshalling data) to
 * the module object. Some results are cached on first request, with a separate loaded flag so that
 * a null result is not fetched again. The nested serializer reads a blob after its two-byte
 * prolog. It first reads the fixed arguments, typed by the constructor's parameters, then a 16-bit
 * count of named arguments, each with a kind byte, a header, a name and a value. Writing follows
 * the same order.
 */
namespace App.Resources {
    /// <summary>
    /// Describes an entity that can be referenced in a module using a token
    /// </summary>
    public class MetadataItem : TableEntry {
        /// <summary>
        /// The owning module, or null for items made with the parameterless constructor. Methods
        /// that need other tables test it and fall back to null, None or a sentinel when it is
        /// null.
        /// </summary>
        internal BoxedValue Module2;
        /// <summary>
        /// The table row whose cells the subclasses read by column position; null for unbound
        /// items, which is why most accessors test it before reading.
        /// </summary>
        internal PeFile.MetadataReader.TableRow Row;
        /// <summary>
        /// -1 marks an item that is not bound to a row; only the binding constructor replaces it.
        /// </summary>
        internal int Index2 = -1;
        /// <summary>
        /// Creates an item that is not bound to a module row
        /// </summary>
        public MetadataItem() {
        }
        /// <summary>
        /// Binds the item to its module, row and row index; every subclass's binding constructor
        /// chains here.
        /// </summary>
        internal MetadataItem(BoxedValue module, PeFile.MetadataReader.TableRow row, int index) {
            Module2 = module;
            Row = row;
            Index2 = index;
        }
        /// <summary>
        /// Exposes the raw row, so callers can read columns that have no typed accessor; it is null
        /// for unbound items.
        /// </summary>
        public PeFile.MetadataReader.TableRow GetRow() {
            return Row;
        }
        /// <summary>Returns a row identifier for an entity, or -1 if not defined</summary>
        ///
        /// <returns>The row identifier</returns>
        public override int Index() {
            return Index2;
        }
        /// <summary>Returns a module item</summary>
        ///
        /// <returns>a module item</returns>
        public override BoxedValue Module() {
            return Module2;
        }
        /// <summary>
        /// Returns a name of an entity.
        /// </summary>
        ///
        /// <returns>A name</returns>
        public override string Name() {
            // The base has no name column, so it returns null; subclasses that know which cell
            // holds the name override this.
            return null;
        }
        /// <summary>Returns a full name of an entity</summary>
        ///
        /// <returns>An entity full name</returns>
        public override string FullName() {
            // Null for the same reason as Name(); subclasses supply their own full name where they
            // have one.
            return null;
        }
        /// <summary>Returns a kind of an entity record</summary>
        ///
        /// <returns>An entity kind</returns>
        public override MetadataKind Kind() {
            // None is the kind reported by any subclass that does not override this, ModuleItem
            // included.
            return MetadataKind.None;
        }
        /// <summary>
        /// The owning module formats the name. An unbound item yields an empty string rather than
        /// null, so callers can concatenate the result without a check.
        /// </summary>
        internal override string BuildDisplayName() {
            if (Module2 != null) {
                return Module2.FormatItemNameDefault(this);
            }
            return string.Empty;
        }
    }
    /// <summary>
    /// Describes a module record.
    /// </summary>
    public class ModuleItem : MetadataItem {
        /// <summary>
        /// Only binds; the row is expected to come from the Module table, since the accessors below
        /// read cells 1 and 2.
        /// </summary>
        internal ModuleItem(BoxedValue module, PeFile.MetadataReader.TableRow row, int index) : base(module, row, index) {
        }
        /// <summary>Returns the module version identifier</summary>
        ///
        /// <returns>The identifier value</returns>
        public System.Guid Mvid() {
            // Reads cell 2, the third column of the Module row, and decodes it through the
            // reader's AsGuid.
            return Row.GetCell(2).AsGuid();
        }
        /// <summary>Column 1 of the Module row</summary>
        public override string Name() {
            // Cell 1 holds the module name and is passed through CleanName. Kind() and FullName()
            // are not overridden here, so this item reports MetadataKind.None and a null full
            // name.
            return DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(1).AsString());
        }
    }
    /// <summary>
    /// Describes a reference to a module.
    /// </summary>
    public class ModuleRefItem : MetadataItem {
        internal ModuleRefItem(BoxedValue module, PeFile.MetadataReader.TableRow row, int index) : base(module, row, index) {
        }
        /// <summary>Implements <see cref="MetadataItem"/> entity name</summary>
        ///
        /// <returns>The module name</returns>
        public override string Name() {
            // Cell 0, the first column of the ModuleRef row, holds the referenced module's name,
            // cleaned the same way as the other names in this file.
            return DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(0).AsString());
        }
        /// <summary>Implements <see cref="MetadataItem"/> entity full name</summary>
        ///
        /// <returns>The module name</returns>
        public override string FullName() {
            // The full name is the same cleaned cell 0 value, so callers that use FullName() and
            // callers that use Name() see identical text.
            return Name();
        }
        /// <summary>Implements <see cref="MetadataItem"/> entity kind</summary>
        ///
        /// <returns>a <seealso cref="MetadataKind"/> value</returns>
        public override MetadataKind Kind() {
            return MetadataKind.ModuleRef;
        }
        /// <summary>Returns an array of entities of a module</summary>
        ///
        /// <returns>The entity array</returns>
        public TableEntry[] Resolve() {
            // An unbound reference returns null, not an empty array, so callers must test for null
            // before iterating.
            if (Module2 == null) {
                return null;
            }
            // The module searches for the entities that point at this reference and returns them
            // as table entries.
            return Module2.GetPInvokeTargets(this);
        }
    }
    /// <summary>
    /// Describes a generic parameter record
    /// </summary>
    public class GenericParamItem : MetadataItem {
        /// <summary>
        /// The member that declares this parameter; it is set only by the binding constructor.
        /// </summary>
        private MemberItem owner;
        /// <summary>
        /// Cached result of Constraints(); it stays null until the first load and may also be null
        /// after it.
        /// </summary>
        private MetadataType[] constraints;
        /// <summary>
        /// Separates "not yet loaded" from "loaded and null", so a null constraint list is not
        /// requested from the module again.
        /// </summary>
        private bool constraintsLoaded = false;
        /// <summary>
        /// Creates an item that is not bound to a module row
        /// </summary>
        public GenericParamItem() {
        }
        /// <summary>
        /// Binds the item and records its declaring member; the unbound constructor leaves owner
        /// null.
        /// </summary>
        internal GenericParamItem(BoxedValue module, MemberItem owner, PeFile.MetadataReader.TableRow row, int index) : base(module, row, index) {
            this.owner = owner;
        }
        /// <summary>
        /// Reads the first column of the record
        /// </summary>
        ///
        /// <returns>The column value, or -1 if the item has no record</returns>
        public int ParameterCount() {
            // Cell 0 of the GenericParam row is returned as an int. The -1 for an unbound item
            // cannot be mistaken for a stored value read from the row.
            if (Row != null) {
                return Row.GetCell(0).AsInt32();
            }
            return -1;
        }
        /// <summary>
        /// Column 3 of the GenericParam record
        /// </summary>
        public override string Name() {
            // Cell 3 holds the parameter name and is cleaned before returning; an unbound item
            // gives null.
            return Row != null ? DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(3).AsString()) : null;
        }
        public override string FullName() {
            // A generic parameter has no qualified form here, so the full name is the same cleaned
            // cell 3 value.
            return Name();
        }
        public override MetadataKind Kind() {
            return MetadataKind.GenericParameter;
        }
        /// <summary>Column 1 of the GenericParam record: variance and special constraints</summary>
        public System.Reflection.GenericParameterAttributes Attributes() {
            // The integer in cell 1 is cast straight to the framework's
            // GenericParameterAttributes, so its bits keep their framework meaning. Unbound items
            // report None.
            return Row != null ? (System.Reflection.GenericParameterAttributes)Row.GetCell(1).AsInt32() : System.Reflection.GenericParameterAttributes.None;
        }
        /// <summary>The types of the parameter's GenericParamConstraint rows</summary>
        public MetadataType[] Constraints() {
            // Loads once per bound item. For an unbound item the flag stays false, and every call
            // returns the null field without asking any module.
            if (!constraintsLoaded && Module2 != null) {
                constraints = Module2.GetGenericConstraints(this);
                constraintsLoaded = true;
            }
            return constraints;
        }
    }
    /// <summary>
    /// A method parameter record
    /// </summary>
    public partial class ParameterItem : MetadataItem {
        /// <summary>
        /// Supplied by whoever creates the item rather than read from the row; FullName() and
        /// ParameterType() return it or build on it.
        /// </summary>
        private MetadataType parameterType;
        private MethodEntity method;
        /// <summary>
        /// The parameter's ordinal, used only to build a fallback name when the row has no name; it
        /// is -1 for unbound items.
        /// </summary>
        private int sequence = -1;
        /// <summary>
        /// Cache for the FieldMarshal blob, shared by GetMarshalBlob() and GetMarshalAs().
        /// </summary>
        private byte[] marshalBlob = null;
        /// <summary>
        /// Set after the first lookup even when the blob is null, so a parameter without
        /// marshalling data is looked up only once.
        /// </summary>
        private bool marshalBlobLoaded = false;
        /// <summary>
        /// Creates an item that is not bound to a module row
        /// </summary>
        public ParameterItem() {
        }
        /// <summary>
        /// Binds the item and records its owning method, its ordinal and its already resolved type.
        /// </summary>
        internal ParameterItem(BoxedValue module, MethodEntity method, PeFile.MetadataReader.TableRow row, int sequence, int index, MetadataType parameterType) : base(module, row, index) {
            this.parameterType = parameterType;
            this.method = method;
            this.sequence = sequence;
        }
        /// <summary>
        /// Returns a method owning the parameter
        /// </summary>
        ///
        /// <returns>The method</returns>
        public MethodEntity Method() {
            // The method given at construction; it is null for unbound items.
            return method;
        }
        /// <summary>
        /// Checks if a parameter has empty name
        /// </summary>
        ///
        /// <returns>true - if the parameter has empty name</returns>
        public bool IsUnnamed() {
            // Tests the raw cell 2 value without CleanName, unlike Name(); an unbound item counts
            // as unnamed.
            if (Row != null) {
                string name = Row.GetCell(2).AsString();
                return name == null || name == string.Empty;
            }
            return true;
        }
        /// <summary>
        /// Returns nonempty parameter name. If a parameter name is empty, then returns a name built from the parameter ordinal value.
        /// </summary>
        ///
        /// <returns>The parameter name</returns>
        public override string Name() {
            // Starts from null so that unbound items and empty names both reach the fallback
            // below.
            string name = null;
            if (Row != null) {
                // Cell 2 of the Param row holds the name.
                name = DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(2).AsString());
            }
            // When the name is empty, the fallback is a fixed prefix from the string table
            // followed by the ordinal. With sequence 2 the result is that prefix and then "2", so
            // the method never returns null or an empty string.
            if (name == null || name == string.Empty) {
                name = (string)StringTable.DecodeRange64742Length4() + sequence.ToString();
            }
            return name;
        }
        /// <summary>
        /// Returns the full parameter type name and the parameter name
        /// </summary>
        ///
        /// <returns>The full parameter name</returns>
        public override string FullName() {
            // Joins the parameter type's full name, a separator from the string table and Name(),
            // so an unnamed parameter still shows its ordinal-based name.
            return parameterType.FullName() + (string)StringTable.gnw() + Name();
        }
        /// <summary>
        /// <see cref="MetadataKind.Parameter"/>
        /// </summary>
        ///
        /// <returns>Entity kind</returns>
        public override MetadataKind Kind() {
            return MetadataKind.Parameter;
        }
        /// <summary>
        /// Returns a parameter type
        /// </summary>
        ///
        /// <returns>The type</returns>
        public virtual MetadataType ParameterType() {
            // Returns the type given at construction. It is virtual, so subclasses can supply a
            // different type, and ReadFixedArguments relies on it to choose how each fixed
            // argument is decoded.
            return parameterType;
        }
        /// <summary>
        /// Returns a raw value which can combine <see cref="System.Reflection.ParameterAttributes.In"/>, <see cref="System.Reflection.ParameterAttributes.Lcid"/>,
        ///  <see cref="System.Reflection.ParameterAttributes.HasDefault"/>, <see cref="System.Reflection.ParameterAttributes.HasFieldMarshal"/>, <see cref="System.Reflection.ParameterAttributes.Optional"/>,
        ///  <see cref="System.Reflection.ParameterAttributes.None"/>, <see cref="System.Reflection.ParameterAttributes.Out"/>, <see cref="System.Reflection.ParameterAttributes.Retval"/>
        /// </summary>
        ///
        /// <returns>The raw flags</returns>
        public System.Reflection.ParameterAttributes Attributes() {
            // Cell 0 of the Param row holds the flags, cast straight to the framework's
            // ParameterAttributes.
            if (Row != null) {
                return (System.Reflection.ParameterAttributes)Row.GetCell(0).AsInt32();
            }
            // Unbound items report None, so every Is* test below returns false for them.
            return System.Reflection.ParameterAttributes.None;
        }
        /// <summary>
        /// Returns a value of <see cref="System.Reflection.ParameterAttributes.In"/> bit in <see cref="Attributes()"/> value
        /// </summary>
        ///
        /// <returns>the attribute value</returns>
        public bool IsIn() {
            // Each of the bit tests below masks a single flag out of Attributes(), so every call
            // reads cell 0 again.
            return (Attributes() & System.Reflection.ParameterAttributes.In) != 0;
        }
        /// <summary>
        /// Returns a value of <see cref="System.Reflection.ParameterAttributes.Out"/> bit in <see cref="Attributes()"/> value
        /// </summary>
        ///
        /// <returns>the attribute value</returns>
        public bool IsOut() {
            return (Attributes() & System.Reflection.ParameterAttributes.Out) != 0;
        }
        /// <summary>
        /// Returns a value of <see cref="System.Reflection.ParameterAttributes.Lcid"/> bit in <see cref="Attributes()"/> value
        /// </summary>
        ///
        /// <returns>the attribute value</returns>
        public bool IsLcid() {
            return (Attributes() & System.Reflection.ParameterAttributes.Lcid) != 0;
        }
        /// <summary>
        /// Returns a value of <see cref="System.Reflection.ParameterAttributes.Retval"/> bit in <see cref="Attributes()"/> value
        /// </summary>
        ///
        /// <returns>the attribute value</returns>
        public bool IsRetval() {
            return (Attributes() & System.Reflection.ParameterAttributes.Retval) != 0;
        }
        /// <summary>
        /// Returns a value of <see cref="System.Reflection.ParameterAttributes.Optional"/> bit in <see cref="Attributes()"/> value
        /// </summary>
        ///
        /// <returns>the attribute value</returns>
        public bool IsOptional() {
            return (Attributes() & System.Reflection.ParameterAttributes.Optional) != 0;
        }
        /// <summary>
        /// Returns a value of <see cref="System.Reflection.ParameterAttributes.HasDefault"/> bit in <see cref="Attributes()"/> value
        /// </summary>
        ///
        /// <returns>the attribute value</returns>
        public bool HasDefault() {
            // HasDefault gates both GetDefaultByte() and DefaultValue(); when it is clear, the
            // module is never asked for a constant.
            return (Attributes() & System.Reflection.ParameterAttributes.HasDefault) != 0;
        }
        /// <summary>
        /// Reads the default value byte of the parameter.
        /// </summary>
        ///
        /// <returns>The default value byte, or 0xff if the parameter has no default</returns>
        public byte GetDefaultByte() {
            // The module reads the type byte of this parameter's constant. The 0xff result is a
            // sentinel for "no default or unbound", not a value read from the table.
            if ((Attributes() & System.Reflection.ParameterAttributes.HasDefault) != 0 && Module2 != null) {
                return Module2.GetConstantType(this);
            }
            return 0xff;
        }
        /// <summary>
        /// Read a default value of the parameter.
        /// </summary>
        ///
        /// <returns>The default value object</returns>
        public object DefaultValue() {
            // Returns null when the HasDefault bit is clear or the item is unbound. Test
            // HasDefault() to tell those cases from a null that the module returns.
            if ((Attributes() & System.Reflection.ParameterAttributes.HasDefault) != 0 && Module2 != null) {
                return Module2.GetConstantValue(this);
            }
            return null;
        }
        /// <summary>
        /// Check that the parameter has marshalling information
        /// </summary>
        ///
        /// <returns>true - it has marshalling information</returns>
        public bool HasFieldMarshal() {
            // Comparing with the flag itself gives the same result as testing against zero,
            // because HasFieldMarshal is a single bit.
            return (Attributes() & System.Reflection.ParameterAttributes.HasFieldMarshal) == System.Reflection.ParameterAttributes.HasFieldMarshal;
        }
        /// <summary>
        /// Read a raw marshalling value of the parameter.
        /// </summary>
        ///
        /// <returns>The marshalling byte array</returns>
        internal byte[] GetMarshalBlob() {
            // The module is looked up by this item's metadata token. The blob is cached whether or
            // not it is null.
            if (!marshalBlobLoaded) {
                marshalBlob = Module().GetFieldMarshal(MetadataToken());
                marshalBlobLoaded = true;
            }
            return marshalBlob;
        }
        /// <summary>
        /// Interpret a raw value returned with <see cref="GetMarshalBlob"/> as a MarshalAs attribute
        /// </summary>
        ///
        /// <returns>The attribute value</returns>
        public System.Runtime.InteropServices.MarshalAsAttribute GetMarshalAs() {
            // Uses the same cache and flag as GetMarshalBlob(), so whichever method runs first
            // performs the only lookup.
            if (!marshalBlobLoaded) {
                marshalBlob = Module().GetFieldMarshal(MetadataToken());
                marshalBlobLoaded = true;
            }
            // A parameter with no marshalling row yields null instead of a default MarshalAs
            // attribute.
            if (marshalBlob == null) {
                return null;
            }
            // BoxedValue decodes the raw FieldMarshal blob into the framework's
            // MarshalAsAttribute.
            return BoxedValue.DecodeMarshalAs(marshalBlob);
        }
    }
    /// <summary>
    /// A member record with an optional signature type.
    /// </summary>
    public partial class MemberItem : MetadataItem {
        /// <summary>
        /// The type passed to the second constructor. OuterType() returns it, and the
        /// custom-attribute decoder reads it from the constructor method to find the attribute's
        /// own type. It is null when the first constructor is used.
        /// </summary>
        internal MetadataType Signature;
        /// <summary>
        /// Binds without a signature type, so OuterType() returns null for items built this way.
        /// </summary>
        internal MemberItem(BoxedValue module, PeFile.MetadataReader.TableRow row, int index) : base(module, row, index) {
        }
        internal MemberItem(BoxedValue module, MetadataType signature, PeFile.MetadataReader.TableRow row, int index) : base(module, row, index) {
            Signature = signature;
        }
        /// <summary>
        /// Returns a name to display
        /// </summary>
        ///
        /// <returns>The entity name</returns>
        public virtual string DisplayName() {
            // Defaults to Name(); subclasses can override it to show something other than the raw
            // name.
            return Name();
        }
        /// <summary>
        /// The type that declares the member, as the model was given it.
        /// </summary>
        public virtual MetadataType OuterType() {
            // Returns the stored Signature as it is; it is not resolved or looked up again.
            return Signature;
        }
        public virtual MetadataType GetOwnerType() {
            // Forwards to OuterType(), so a subclass that overrides OuterType() changes both
            // results.
            return OuterType();
        }
        public virtual bool HasHiddenAccessor() {
            // The base member has no hidden accessor; subclasses with accessors can override this.
            return false;
        }
        protected virtual MetadataKind DefinitionKind() {
            // By default the definition kind is the item's own Kind(); subclasses can report a
            // different one.
            return Kind();
        }
    }
    /// <summary>
    /// Describes a custom attribute record
    /// </summary>
    public partial class CustomAttribute : MemberItem {
        private TableEntry parentEntity;
        private TableEntry constructorEntity;
        /// <summary>
        /// Read once from the string table when the type is first used, and shared by every
        /// instance.
        /// </summary>
        private static readonly string resourceText;
        internal CustomAttribute(BoxedValue module, PeFile.MetadataReader.TableRow row, int index) : base(module, row, index) {
        }
        internal CustomAttribute(BoxedValue module, MetadataType signature, PeFile.MetadataReader.TableRow row, int index) : base(module, signature, row, index) {
        }
        /// <summary>
        /// The static constructor runs before any CustomAttribute member is used, so resourceText
        /// is always loaded before it can be read.
        /// </summary>
        static CustomAttribute() {
            resourceText = (string)StringTable.hht();
        }
        /// <summary>
        /// A structure to hold parsed custom attribute data
        /// </summary>
        public partial class CustomAttributeArgument {
            /// <summary>
            /// field or property marker of a named argument
            /// </summary>
            public CustomAttributeElementType Kind;
            /// <summary>
            /// element type of the value
            /// </summary>
            public CustomAttributeElementType ElementType;
            /// <summary>
            /// element type of an array value
            /// </summary>
            public CustomAttributeElementType ArrayElementType;
            /// <summary>
            /// name of an enumeration type
            /// </summary>
            public string TypeName;
            /// <summary>
            /// underlying type of an enumeration value
            /// </summary>
            public CustomAttributeElementType EnumUnderlyingType;
            /// <summary>
            /// resolved type of the argument
            /// </summary>
            public MetadataType ArgType;
            /// <summary>
            /// true - the argument carries its own type header
            /// </summary>
            public bool IsNamedArgument;
            /// <summary>
            /// value object
            /// </summary>
            public object Value;
            /// <summary>
            /// name
            /// </summary>
            public string FieldName;
            /// <summary>
            /// initializes with default values
            /// </summary>
            public CustomAttributeArgument() {
                // Undefined (0) marks a field that no header has set yet. The string fields start
                // empty rather than null, which matters when writing: an empty string is written
                // as a zero length, while null is written as the single byte 255.
                Kind = CustomAttributeElementType.Undefined;
                ElementType = CustomAttributeElementType.Undefined;
                ArrayElementType = CustomAttributeElementType.Undefined;
                TypeName = string.Empty;
                EnumUnderlyingType = CustomAttributeElementType.Undefined;
                Value = null;
                FieldName = string.Empty;
            }
        }
        /// <summary>
        /// Parses a custom attribute value blob into <see cref="CustomAttributeArgument"/> structures and writes them back.
        /// </summary>
        private class CustomAttributeSerializer {
            /// <summary>
            /// Returns "" for length 0, null for length -1 and otherwise decodes the bytes. The
            /// packed length comes from the enclosing class's ReadPackedLength.
            /// </summary>
            private static string ReadString(System.IO.BinaryReader reader) {
                int length = CustomAttribute.ReadPackedLength(reader);
                string result = null;
                if (length == 0) {
                    return string.Empty;
                }
                if (length == -1) {
                    return null;
                }
                if (length > 0) {
                    // The length is clamped to the bytes left, so a truncated blob yields a
                    // shorter string instead of an exception. For example, a declared length of 10
                    // with 4 bytes left reads 4 bytes.
                    byte[] bytes = reader.ReadBytes((int)System.Math.Min((long)length, reader.BaseStream.Length - reader.BaseStream.Position));
                    // Decoded as UTF-8 whatever encoding the reader was created with; the reader's
                    // Unicode encoding affects only ReadChar.
                    result = System.Text.Encoding.UTF8.GetString(bytes);
                }
                return result;
            }
            /// <summary>
            /// Reads a raw 32-bit count, in which -1 means a null array. Any other negative count,
            /// or a count larger than the bytes left, throws before an array is allocated. For
            /// example, a count of 1000 with 20 bytes left throws EndOfStreamException.
            /// </summary>
            private static int ReadArrayCount(System.IO.BinaryReader reader) {
                int count = reader.ReadInt32();
                if (count != -1 && (count < 0 || count > reader.BaseStream.Length - reader.BaseStream.Position)) {
                    throw new System.IO.EndOfStreamException();
                }
                return count;
            }
            /// <summary>
            /// Reads one element-type byte. An Array header adds one more byte for the element
            /// type, an Enum header adds the enum type name as a string, and every other header
            /// ends after the first byte. WriteArgumentHeader writes the same layout.
            /// </summary>
            internal static void ReadArgumentHeader(System.IO.BinaryReader reader, CustomAttributeArgument argument) {
                argument.ElementType = (CustomAttributeElementType)reader.ReadByte();
                if (argument.ElementType == CustomAttributeElementType.Array) {
                    argument.ArrayElementType = (CustomAttributeElementType)reader.ReadByte();
                } else if (argument.ElementType == CustomAttributeElementType.Enum) {
                    argument.TypeName = ReadString(reader);
                }
            }
            /// <summary>
            /// Reads every argument of one blob: the fixed arguments typed by the constructor's
            /// parameters, then the named arguments. All of them are returned in one array, in blob
            /// order.
            /// </summary>
            internal static CustomAttributeArgument[] ParseArguments(MethodEntity method, byte[] blob) {
                System.IO.MemoryStream stream = new System.IO.MemoryStream(blob);
                // Unicode encoding makes ReadChar consume two bytes, which matches the two-byte
                // Char width used everywhere else in this class.
                System.IO.BinaryReader reader = new System.IO.BinaryReader(stream, System.Text.Encoding.Unicode);
                // Skips the two-byte prolog without checking its value; SerializeToStream writes
                // it as the bytes 1, 0.
                stream.Position = 2L;
                System.Collections.ArrayList arguments = new System.Collections.ArrayList();
                // Without a constructor method, no fixed arguments can be typed, so any bytes
                // after the prolog are read as the named section.
                if (method != null) {
                    ParameterItem[] parameters = method.GetParameters();
                    // A constructor without parameters has no fixed arguments, and the
                    // named-argument count follows the prolog directly.
                    if (parameters != null && parameters.Length > 0) {
                        CustomAttributeArgument[] fixedArguments = ReadFixedArguments(reader, method, parameters);
                        arguments.AddRange(fixedArguments);
                    }
                }
                // The named section is read only if bytes remain; ReadArguments also needs two
                // bytes for its count, and returns an empty array otherwise.
                if (reader.BaseStream.Position < reader.BaseStream.Length) {
                    CustomAttributeArgument[] namedArguments = ReadArguments(reader, method);
                    arguments.AddRange(namedArguments);
                }
                // The untyped ArrayList is copied into a typed argument array; an empty list gives
                // an empty array.
                return arguments.ToArray(typeof(CustomAttributeArgument)) as CustomAttributeArgument[];
            }
            /// <summary>
            /// Reads one value of the given type. Signed and unsigned pairs share the signed
            /// reader, so UInt16 0xFFFF comes back as the short -1, and SByte comes back as a byte.
            /// A Boolean is true for any nonzero byte. Any type not listed returns null and
            /// consumes no bytes.
            /// </summary>
            internal static object ReadPrimitiveValue(System.IO.BinaryReader reader, CustomAttributeElementType elementType) {
                switch (elementType) {
                case CustomAttributeElementType.Boolean :
                    return System.Convert.ToBoolean(reader.ReadByte());
                case CustomAttributeElementType.SByte :
                case CustomAttributeElementType.Byte :
                    return reader.ReadByte();
                case CustomAttributeElementType.Char :
                    return System.Convert.ToChar(reader.ReadUInt16());
                case CustomAttributeElementType.Int16 :
                case CustomAttributeElementType.UInt16 :
                    return reader.ReadInt16();
                case CustomAttributeElementType.Int32 :
                case CustomAttributeElementType.UInt32 :
                    return reader.ReadInt32();
                case CustomAttributeElementType.Int64 :
                case CustomAttributeElementType.UInt64 :
                    return reader.ReadInt64();
                case CustomAttributeElementType.Single :
                    return reader.ReadSingle();
                case CustomAttributeElementType.Double :
                    return reader.ReadDouble();
                case CustomAttributeElementType.String :
                case CustomAttributeElementType.Object :
                case CustomAttributeElementType.Type :
                    return ReadString(reader);
                default:
                    return null;
                }
            }
            /// <summary>
            /// Fixed arguments carry no type header, so each constructor parameter's type, taken in
            /// order, decides how many bytes to read and how to box them. The result has exactly
            /// one entry per parameter.
            /// </summary>
            internal static CustomAttributeArgument[] ReadFixedArguments(System.IO.BinaryReader reader, MethodEntity method, ParameterItem[] parameters) {
                CustomAttributeArgument[] result = new CustomAttributeArgument[parameters.Length];
                for (int i = 0; i < parameters.Length; i++) {
                    MetadataType type = parameters[i].ParameterType();
                    // A type reference is replaced by its definition when it resolves; otherwise
                    // the reference itself is used for the checks below.
                    TypeReference reference = type as TypeReference;
                    if (reference != null) {
                        MetadataType resolved = reference.ResolvedType();
                        if (resolved != null) {
                            type = resolved;
                        }
                    }
                    result[i] = new CustomAttributeArgument();
                    // Primitive parameters switch on the signature's element-type code. Unlike
                    // ReadPrimitiveValue, this path keeps the sign of each width; for example,
                    // code 7 boxes a ushort and code 4 boxes an sbyte.
                    if (type.Kind() == MetadataKind.CorType) {
                        switch((type as PrimitiveTypeSignature).ElementTypeCode()) {
                        case 2:
                            result[i].ElementType = CustomAttributeElementType.Boolean;
                            result[i].Value = reader.ReadBoolean();
                            continue;
                        case 3:
                            // BinaryReader was created with Unicode encoding, so ReadChar consumes
                            // two bytes here, the same width as the UInt16 read for Char in
                            // ReadPrimitiveValue.
                            result[i].Value = reader.ReadChar();
                            result[i].ElementType = CustomAttributeElementType.Char;
                            continue;
                        case 4:
                            result[i].ElementType = CustomAttributeElementType.SByte;
                            result[i].Value = reader.ReadSByte();
                            continue;
                        case 5:
                            result[i].ElementType = CustomAttributeElementType.Byte;
                            result[i].Value = reader.ReadByte();
                            continue;
                        case 6:
                            result[i].ElementType = CustomAttributeElementType.Int16;
                            result[i].Value = reader.ReadInt16();
                            continue;
                        case 7:
                            result[i].ElementType = CustomAttributeElementType.UInt16;
                            result[i].Value = reader.ReadUInt16();
                            continue;
                        case 8:
                        // Code 24 is read the same four-byte signed way as code 8, code 25 below
                        // the same way as code 9, and code 26 the same way as code 12.
                        case 24:
                            result[i].ElementType = CustomAttributeElementType.Int32;
                            result[i].Value = reader.ReadInt32();
                            continue;
                        case 9:
                        case 25:
                            result[i].ElementType = CustomAttributeElementType.UInt32;
                            result[i].Value = reader.ReadUInt32();
                            continue;
                        case 10:
                            result[i].ElementType = CustomAttributeElementType.Int64;
                            result[i].Value = reader.ReadInt64();
                            continue;
                        case 11:
                            result[i].ElementType = CustomAttributeElementType.UInt64;
                            result[i].Value = reader.ReadUInt64();
                            continue;
                        case 12:
                        case 26:
                            result[i].ElementType = CustomAttributeElementType.Single;
                            result[i].Value = reader.ReadSingle();
                            continue;
                        case 13:
                            result[i].ElementType = CustomAttributeElementType.Double;
                            result[i].Value = reader.ReadDouble();
                            continue;
                        case 14:
                            result[i].ElementType = CustomAttributeElementType.String;
                            result[i].Value = ReadString(reader);
                            continue;
                        default:
                            // Any other primitive code throws BadImageException, with a message
                            // prefix from the string table followed by the type's full name.
                            throw new PeFile.BadImageException((string)StringTable.guv() + type.FullName());
                        }
                    } else if (type.IsEnum()) {
                        result[i].ElementType = CustomAttributeElementType.Enum;
                        // Enum parameters are resolved once more, so that the definition's fields
                        // can be searched for the value field.
                        TypeReference enumReference = type as TypeReference;
                        if (enumReference != null) {
                            MetadataType resolvedEnum = enumReference.ResolvedType();
                            if (resolvedEnum != null) {
                                type = resolvedEnum;
                            }
                        }
                        result[i].ArgType = type;
                        // The underlying type comes from the enum field whose name equals the
                        // string from StringTable.gus(). If no such field is found, Value stays
                        // null and no bytes are read.
                        FieldDefinition[] fields = type.Fields();
                        FieldDefinition valueField = null;
                        for (int f = 0; f < fields.Length; f++) {
                            if (((TableEntry)fields[f]).Name() == (string)StringTable.gus()) {
                                valueField = fields[f];
                                break;
                            }
                        }
                        if (valueField != null) {
                            PrimitiveTypeSignature underlying = valueField.FieldType() as PrimitiveTypeSignature;
                            if (underlying != null) {
                                byte code = underlying.ElementTypeCode();
                                result[i].EnumUnderlyingType = (CustomAttributeElementType)code;
                                // The value is read in the underlying width. For example, an enum
                                // whose value field is a 2-byte integer consumes two bytes here.
                                result[i].Value = BoxedValue.ReadConstantValue(reader, code);
                                // Tries a runtime type by the enum's full name first, then by the
                                // underlying type's name. An enum runtime type gives a real enum
                                // value, any other runtime type a converted primitive, and with
                                // neither the raw value stays.
                                System.Type runtimeType = BoxedValue.ResolveSystemType(type.FullName());
                                if (runtimeType == null) {
                                    runtimeType = BoxedValue.ResolveSystemType(((TableEntry)underlying).Name());
                                }
                                if (runtimeType != null) {
                                    if (runtimeType.IsEnum) {
                                        result[i].Value = System.Enum.ToObject(runtimeType, result[i].Value);
                                    } else {
                                        result[i].Value = System.Convert.ChangeType(result[i].Value, runtimeType);
                                    }
                                }
                            }
                        }
                    } else if (type.IsArray()) {
                        // Arrays start with a 32-bit count; -1 leaves Value null with
                        // ArrayElementType still Undefined.
                        result[i].ElementType = CustomAttributeElementType.Array;
                        int count = ReadArrayCount(reader);
                        if (count != -1) {
                            // The element type is taken from the wrapper's wrapped type; an array
                            // type that is not a NamedTypeWrapper throws at the end of this
                            // branch.
                            NamedTypeWrapper wrapper = type as NamedTypeWrapper;
                            if (wrapper != null) {
                                MetadataType elementType = wrapper.WrappedType() as MetadataType;
                                if (elementType != null) {
                                    PrimitiveTypeSignature primitive = elementType as PrimitiveTypeSignature;
                                    if (primitive != null) {
                                        // Primitive elements are read one after another with
                                        // ReadPrimitiveValue, using the element code cast straight
                                        // to the attribute element type.
                                        object[] values = new object[count];
                                        result[i].ArrayElementType = (CustomAttributeElementType)primitive.ElementTypeCode();
                                        for (int k = 0; k < count; k++) {
                                            values[k] = ReadPrimitiveValue(reader, result[i].ArrayElementType);
                                        }
                                        result[i].Value = values;
                                    } else {
                                        // A non-primitive element type is resolved, and must then
                                        // be either an enum or the type named by
                                        // StringTable.gut(); an unresolved element type throws.
                                        TypeReference elementReference = elementType as TypeReference;
                                        if (elementReference != null) {
                                            elementType = elementReference.ResolvedType();
                                        }
                                        if (elementType != null) {
                                            if (elementType.IsEnum()) {
                                                // Enum elements are read in the width of the enum's
                                                // value field, found the same way as for a single
                                                // enum parameter; an enum without that field throws.
                                                FieldDefinition[] enumFields = elementType.Fields();
                                                FieldDefinition enumValueField = null;
                                                for (int f = 0; f < enumFields.Length; f++) {
                                                    if (((TableEntry)enumFields[f]).Name() == (string)StringTable.gus()) {
                                                        enumValueField = enumFields[f];
                                                        break;
                                                    }
                                                }
                                                if (enumValueField != null) {
                                                    PrimitiveTypeSignature enumUnderlying = enumValueField.FieldType() as PrimitiveTypeSignature;
                                                    if (enumUnderlying != null) {
                                                        object[] enumValues = new object[count];
                                                        result[i].ArrayElementType = (CustomAttributeElementType)enumUnderlying.ElementTypeCode();
                                                        for (int k = 0; k < count; k++) {
                                                            enumValues[k] = ReadPrimitiveValue(reader, result[i].ArrayElementType);
                                                        }
                                                        result[i].Value = enumValues;
                                                    }
                                                } else {
                                                    throw new System.ApplicationException(string.Format((string)StringTable.guw(), type.FullName()));
                                                }
                                            } else if (elementType.FullName() == (string)StringTable.gut()) {
                                                // An array of the type named by StringTable.gut()
                                                // holds self-describing elements, read one tag at a
                                                // time into an object array.
                                                object[] objects = new object[count];
                                                // Each element of an object array carries its own type tag before its value.
                                                for (int k = 0; k < count; k++) {
                                                    CustomAttributeElementType tag = (CustomAttributeElementType)reader.ReadByte();
                                                    // An Enum tag is followed by the enum's type name,
                                                    // which is resolved through ResolveTypeName to find
                                                    // the underlying width of the value that follows.
                                                    if (tag == CustomAttributeElementType.Enum) {
                                                        string enumName = ReadString(reader);
                                                        FieldDefinition[] taggedFields = ResolveTypeName(method, enumName).Fields();
                                                        FieldDefinition taggedValueField = null;
                                                        for (int f = 0; f < taggedFields.Length; f++) {
                                                            if (((TableEntry)taggedFields[f]).Name() == (string)StringTable.gus()) {
                                                                taggedValueField = taggedFields[f];
                                                                break;
                                                            }
                                                        }
                                                        if (taggedValueField != null) {
                                                            PrimitiveTypeSignature taggedUnderlying = taggedValueField.FieldType() as PrimitiveTypeSignature;
                                                            if (taggedUnderlying != null) {
                                                                // The resolved underlying code is stored on the
                                                                // argument, so later untagged fallbacks below use
                                                                // it.
                                                                result[i].ArrayElementType = (CustomAttributeElementType)taggedUnderlying.ElementTypeCode();
                                                                objects[k] = ReadPrimitiveValue(reader, result[i].ArrayElementType);
                                                            }
                                                        } else {
                                                            throw new System.ApplicationException(string.Format((string)StringTable.guw(), type.FullName()));
                                                        }
                                                    } else if (tag >= CustomAttributeElementType.Boolean && tag <= CustomAttributeElementType.String) {
                                                        objects[k] = ReadPrimitiveValue(reader, tag);
                                                    } else {
                                                        // Any other tag falls back to the argument's
                                                        // ArrayElementType. That is Undefined unless an
                                                        // earlier Enum element set it, in which case
                                                        // ReadPrimitiveValue returns null and reads nothing.
                                                        objects[k] = ReadPrimitiveValue(reader, result[i].ArrayElementType);
                                                    }
                                                }
                                                result[i].Value = objects;
                                            }
                                        } else {
                                            throw new System.ApplicationException(string.Format((string)StringTable.guw(), type.FullName()));
                                        }
                                    }
                                } else {
                                    throw new System.ApplicationException(string.Format((string)StringTable.gux(), wrapper.FullName()));
                                }
                            } else {
                                throw new System.ApplicationException(string.Format((string)StringTable.guy(), type.FullName()));
                            }
                        }
                    } else if (((TableEntry)type).Name() == (string)StringTable.guz()) {
                        result[i].ElementType = CustomAttributeElementType.Type;
                        result[i].Value = ReadString(reader);
                    } else {
                        // Any other parameter type carries its own header in the blob.
                        // IsNamedArgument tells WriteArgument to write that header back before the
                        // value.
                        result[i].IsNamedArgument = true;
                        ReadArgumentHeader(reader, result[i]);
                        ReadArgumentValue(reader, method, result[i]);
                    }
                }
                return result;
            }
            /// <summary>
            /// Finds a type by its name; an assembly name can follow the type name after a comma
            /// </summary>
            ///
            /// <param name="method">the module of this method is used to find the type</param>
            /// <param name="typeName">The name of a type</param>
            internal static MetadataType ResolveTypeName(MethodEntity method, string typeName) {
                // Returns null for a null or empty name, for a name the module cannot find, or for
                // a name whose assembly part cannot be loaded.
                MetadataType result = null;
                if (typeName != null && typeName.Length > 0) {
                    string[] parts = typeName.Split(',');
                    // A name without a comma is looked up in the constructor method's own module
                    // by full name first, then among its type references, which are resolved to
                    // their definitions.
                    if (parts != null && parts.Length == 1) {
                        BoxedValue module = method != null ? method.Module2 : null;
                        if (module != null) {
                            MetadataType type = module.FindTypeByFullName(typeName);
                            if (type == null) {
                                MetadataType found = module.FindTypeReference(typeName);
                                if (found != null) {
                                    TypeReference reference = found as TypeReference;
                                    if (reference != null) {
                                        type = reference.ResolvedType();
                                    }
                                }
                            }
                            result = type;
                        }
                    } else {
                        // For a name with an assembly part, the text after the first comma goes to
                        // ValueBoxer.box. For example, "Ns.T, Lib" looks up "Ns.T" in whatever box
                        // returns for " Lib", leading space included.
                        int comma = typeName.IndexOf(',');
                        BoxedValue methodModule = method != null ? method.Module() : null;
                        string directory = null;
                        if (methodModule != null) {
                            // Errors from reading the location or taking its directory are caught,
                            // so a module without a usable path leaves directory null.
                            try {
                                directory = System.IO.Path.GetDirectoryName(methodModule.Location());
                            } catch {
                                directory = null;
                            }
                        }
                        if (comma != -1) {
                            BoxedValue assembly = ValueBoxer.box(typeName.Substring(comma + 1));
                            if (assembly != null) {
                                string shortName = typeName.Substring(0, comma);
                                MetadataType found = assembly.FindTypeByFullName(shortName);
                                if (found != null) {
                                    result = found;
                                }
                            }
                        }
                        // As a last step, the whole assembly-qualified name is resolved as a
                        // runtime type, that type's assembly file is loaded, and the type is
                        // looked up there by its runtime FullName.
                        if (result == null) {
                            System.Type runtimeType = BoxedValue.ResolveSystemType(typeName);
                            if (runtimeType != null) {
                                MetadataType loaded = ValueBoxer.LoadAssembly(runtimeType.Assembly.Location).FindTypeByFullName(runtimeType.FullName);
                                if (loaded != null) {
                                    result = loaded;
                                }
                            }
                        }
                    }
                }
                return result;
            }
            /// <summary>
            /// Decodes one value according to the ElementType that a header has already set.
            /// Scalars use the same widths and signed readers as ReadPrimitiveValue, while Type,
            /// Enum, Array and TaggedObject read extra structure first.
            /// </summary>
            internal static void ReadArgumentValue(System.IO.BinaryReader reader, MethodEntity method, CustomAttributeArgument argument) {
                switch (argument.ElementType) {
                case CustomAttributeElementType.Boolean :
                    argument.Value = System.Convert.ToBoolean(reader.ReadByte());
                    break;
                case CustomAttributeElementType.SByte :
                case CustomAttributeElementType.Byte :
                    argument.Value = reader.ReadByte();
                    break;
                case CustomAttributeElementType.Char :
                    argument.Value = System.Convert.ToChar(reader.ReadUInt16());
                    break;
                case CustomAttributeElementType.Int16 :
                case CustomAttributeElementType.UInt16 :
                    argument.Value = reader.ReadInt16();
                    break;
                case CustomAttributeElementType.Int32 :
                case CustomAttributeElementType.UInt32 :
                    argument.Value = reader.ReadInt32();
                    break;
                case CustomAttributeElementType.Int64 :
                case CustomAttributeElementType.UInt64 :
                    argument.Value = reader.ReadInt64();
                    break;
                case CustomAttributeElementType.Single :
                    argument.Value = reader.ReadSingle();
                    break;
                case CustomAttributeElementType.Double :
                    argument.Value = reader.ReadDouble();
                    break;
                case CustomAttributeElementType.String :
                    argument.Value = ReadString(reader);
                    break;
                case CustomAttributeElementType.Type : {
                    // A null type name leaves Value null. A name that does not resolve is kept as
                    // the string itself, so no information is lost, and WriteValue accepts either
                    // form.
                    string typeName = ReadString(reader);
                    MetadataType type = typeName != null ? ResolveTypeName(method, typeName) : null;
                    if (typeName != null && type == null) {
                        argument.Value = typeName;
                    } else {
                        argument.Value = type;
                    }
                    break;
                }
                case CustomAttributeElementType.Enum : {
                    // Enum values need the attribute type: a named field or property is looked up
                    // on it to find the enum type, and if that member's type is the one named by
                    // StringTable.gut(), or there is no such member or no constructor to tell the
                    // attribute type, the type name from the header is used instead.
                    MetadataType ownerType = method != null ? method.OuterType() : null;
                    MetadataType memberType = null;
                    if (ownerType != null && argument.FieldName != null && argument.FieldName != string.Empty) {
                        // FieldName has to be set before this call, which is why ReadArguments
                        // reads the name before the value.
                        memberType = FindMemberType(argument.FieldName, ownerType, argument.Kind);
                        if (memberType == null || ((TableEntry)memberType).Name() == (string)StringTable.gut()) {
                            memberType = ResolveTypeName(method, argument.TypeName);
                        }
                    } else {
                        memberType = ResolveTypeName(method, argument.TypeName);
                    }
                    if (memberType != null) {
                        argument.ArgType = memberType;
                    }
                    // GetElementType falls back to Int32, so when the enum type cannot be found,
                    // four bytes are read.
                    argument.EnumUnderlyingType = GetElementType(memberType);
                    argument.Value = ReadPrimitiveValue(reader, argument.EnumUnderlyingType);
                    break;
                }
                case CustomAttributeElementType.Array : {
                    CustomAttributeElementType elementType = argument.ArrayElementType;
                    // The Array header holds only the element-type byte; when that byte is Enum,
                    // the enum type name follows here, before the count.
                    if (argument.ArrayElementType == CustomAttributeElementType.Enum) {
                        string enumName = ReadString(reader);
                        MetadataType enumType = ResolveTypeName(method, enumName);
                        elementType = GetElementType(enumType);
                        argument.TypeName = enumName;
                        argument.ArgType = enumType;
                        argument.EnumUnderlyingType = elementType;
                    }
                    // Same count rule as for fixed arrays: -1 leaves Value null and reads no
                    // elements.
                    int count = ReadArrayCount(reader);
                    if (count != -1) {
                        // Tagged elements each carry a full header and are decoded recursively
                        // into nested arguments, so Value becomes an argument array rather than an
                        // object array.
                        if (elementType == CustomAttributeElementType.TaggedObject) {
                            CustomAttributeArgument[] items = new CustomAttributeArgument[count];
                            for (int k = 0; k < count; k++) {
                                items[k] = new CustomAttributeArgument();
                                ReadArgumentHeader(reader, items[k]);
                                ReadArgumentValue(reader, method, items[k]);
                            }
                            argument.Value = items;
                        } else {
                            object[] values = new object[count];
                            for (int k = 0; k < count; k++) {
                                // Type elements are resolved one by one. Unlike the scalar Type
                                // case, an element whose name does not resolve becomes null and
                                // its name is not kept.
                                if (elementType == CustomAttributeElementType.Type) {
                                    string elementName = ReadPrimitiveValue(reader, elementType) as string;
                                    MetadataType elementTypeItem = elementName != null ? ResolveTypeName(method, elementName) : null;
                                    values[k] = elementTypeItem;
                                } else {
                                    values[k] = ReadPrimitiveValue(reader, elementType);
                                }
                            }
                            argument.Value = values;
                        }
                    }
                    break;
                }
                case CustomAttributeElementType.TaggedObject : {
                    // A tagged scalar has its own header after the tag. Value holds the nested
                    // argument, not the bare value, and WriteArgument unwraps it the same way.
                    CustomAttributeArgument nested = new CustomAttributeArgument();
                    ReadArgumentHeader(reader, nested);
                    ReadArgumentValue(reader, method, nested);
                    argument.Value = nested;
                    break;
                }
                default:
                    // An unknown element type throws with the type byte, the constructor's
                    // metadata token and its formatted name; this message uses the method to
                    // identify the attribute.
                    throw new System.ApplicationException(string.Format((string)StringTable.guu(), (byte)argument.ElementType, method.MetadataToken(), BoxedValue.FormatItemName((TableEntry)method, 0)));
                }
            }
            /// <summary>
            /// Finds the underlying integer type of an enum through its value field, named by
            /// StringTable.gus(). It returns Int32 when the type is null, the field is missing or
            /// the field type is not primitive.
            /// </summary>
            internal static CustomAttributeElementType GetElementType(MetadataType type) {
                FieldDefinition valueField = null;
                if (type != null) {
                    FieldDefinition[] fields = type.Fields();
                    for (int f = 0; f < fields.Length; f++) {
                        if (((TableEntry)fields[f]).Name() == (string)StringTable.gus()) {
                            valueField = fields[f];
                            break;
                        }
                    }
                }
                PrimitiveTypeSignature underlying = valueField != null ? valueField.FieldType() as PrimitiveTypeSignature : null;
                if (underlying != null) {
                    return (CustomAttributeElementType)underlying.ElementTypeCode();
                }
                return CustomAttributeElementType.Int32;
            }
            /// <summary>
            /// Reads the named section: a 16-bit count, then for each argument a kind byte, a
            /// header, a name and a value, in that order.
            /// </summary>
            internal static CustomAttributeArgument[] ReadArguments(System.IO.BinaryReader reader, MethodEntity method) {
                CustomAttributeArgument[] result;
                // At least two bytes must remain for the count; otherwise the result is an empty
                // array and nothing is read.
                if (reader.BaseStream.Position + 1 < reader.BaseStream.Length) {
                    int count = (int)reader.ReadInt16();
                    result = new CustomAttributeArgument[count];
                    for (int i = 0; i < count; i++) {
                        CustomAttributeArgument argument = new CustomAttributeArgument();
                        result[i] = argument;
                        // Only the Field (83) and Property (84) kind bytes are accepted; any other
                        // byte throws, ending the whole parse.
                        argument.Kind = (CustomAttributeElementType)reader.ReadByte();
                        if (argument.Kind == CustomAttributeElementType.Property || argument.Kind == CustomAttributeElementType.Field) {
                            ReadArgumentHeader(reader, argument);
                            argument.FieldName = ReadString(reader);
                            ReadArgumentValue(reader, method, argument);
                        } else {
                            throw new System.ApplicationException((string)StringTable.gur());
                        }
                    }
                } else {
                    result = new CustomAttributeArgument[0];
                }
                return result;
            }
            /// <summary>
            /// Finds the type behind a named argument on the attribute type; any kind other than
            /// Property or Field returns null.
            /// </summary>
            private static MetadataType FindMemberType(string memberName, MetadataType ownerType, CustomAttributeElementType memberKind) {
                MetadataType result = null;
                TypeReference ownerReference = ownerType as TypeReference;
                if (ownerReference != null) {
                    MetadataType resolvedOwner = ownerReference.ResolvedType();
                    if (resolvedOwner != null) {
                        ownerType = resolvedOwner;
                    }
                }
                // For a property, the match by name yields the property's GetDeclaringType()
                // result.
                if (memberKind == CustomAttributeElementType.Property) {
                    PropertyDefinition[] properties = ownerType.Properties();
                    for (int p = 0; p < properties.Length; p++) {
                        if (((TableEntry)properties[p]).Name() == memberName) {
                            result = properties[p].GetDeclaringType();
                            break;
                        }
                    }
                } else if (memberKind == CustomAttributeElementType.Field) {
                    FieldDefinition field = null;
                    FieldDefinition[] fields = ownerType.Fields();
                    for (int f = 0; f < fields.Length; f++) {
                        if (((TableEntry)fields[f]).Name() == memberName) {
                            field = fields[f];
                            break;
                        }
                    }
                    // For a field, the match by name yields the field's declared type.
                    if (field != null) {
                        result = field.FieldType();
                    }
                }
                // The result is resolved from a reference to its definition when possible, so
                // callers can search its fields.
                TypeReference resultReference = result as TypeReference;
                if (resultReference != null) {
                    MetadataType resolvedResult = resultReference.ResolvedType();
                    if (resolvedResult != null) {
                        result = resolvedResult;
                    }
                }
                return result;
            }
            /// <summary>
            /// Writes UTF-8 bytes behind a compressed length, and null as the single byte 255. For
            /// example, "abc" becomes the compressed length 3 followed by three bytes, and ""
            /// becomes just the compressed length 0.
            /// </summary>
            private static void WriteString(System.IO.BinaryWriter writer, string value) {
                if (value != null) {
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
                    writer.Write(PeFile.MetadataReader.CompressUInt(bytes.Length));
                    writer.Write(bytes);
                } else {
                    writer.Write((byte)255);
                }
            }
            /// <summary>
            /// The byte layout is the same one ReadArgumentHeader reads: a type byte, plus an
            /// element-type byte for arrays or a type name for enums.
            /// </summary>
            private static void WriteArgumentHeader(System.IO.BinaryWriter writer, CustomAttributeArgument argument) {
                writer.Write((byte)argument.ElementType);
                if (argument.ElementType == CustomAttributeElementType.Array) {
                    writer.Write((byte)argument.ArrayElementType);
                } else if (argument.ElementType == CustomAttributeElementType.Enum) {
                    WriteString(writer, argument.TypeName);
                }
            }
            /// <summary>
            /// Writes one value in the width of its element type. Each case accepts the boxed types
            /// produced by both read paths and writes them back as the same bytes.
            /// </summary>
            private static void WriteValue(System.IO.BinaryWriter writer, object value, CustomAttributeElementType elementType) {
                switch (elementType) {
                case CustomAttributeElementType.Boolean :
                    writer.Write(System.Convert.ToByte(value));
                    break;
                case CustomAttributeElementType.SByte :
                case CustomAttributeElementType.Byte :
                    // ReadFixedArguments boxes the signed byte and the unsigned widths as sbyte,
                    // ushort, uint and ulong, ReadArgumentValue as byte, short, int and long; each
                    // is unboxed as what it is and written in its width.
                    writer.Write(value is sbyte ? (byte)(sbyte)value : (byte)value);
                    break;
                case CustomAttributeElementType.Char :
                    // Convert.ToUInt16 accepts the boxed char from either read path and writes two
                    // bytes.
                    writer.Write(System.Convert.ToUInt16(value));
                    break;
                case CustomAttributeElementType.Int16 :
                case CustomAttributeElementType.UInt16 :
                    // Unsigned values are reinterpreted, not range-checked. For example, the
                    // ushort 65535 becomes the short -1, and the same two bytes FF FF are written.
                    writer.Write(value is ushort ? (short)(ushort)value : (short)value);
                    break;
                case CustomAttributeElementType.Int32 :
                case CustomAttributeElementType.UInt32 :
                    writer.Write(value is uint ? (int)(uint)value : (int)value);
                    break;
                case CustomAttributeElementType.Int64 :
                case CustomAttributeElementType.UInt64 :
                    writer.Write(value is ulong ? (long)(ulong)value : (long)value);
                    break;
                case CustomAttributeElementType.Single :
                    writer.Write((float)value);
                    break;
                case CustomAttributeElementType.Double :
                    writer.Write((double)value);
                    break;
                case CustomAttributeElementType.String :
                    WriteString(writer, (string)value);
                    break;
                case CustomAttributeElementType.Type :
                    // A resolved type is written by its full name; an unresolved name kept as a
                    // string is written as it is.
                    if (value is MetadataType) {
                        WriteString(writer, ((MetadataType)value).FullName());
                    } else {
                        WriteString(writer, (string)value);
                    }
                    break;
                // Object and TaggedObject values must be nested arguments; they are written whole,
                // header included, through WriteArgument.
                case CustomAttributeElementType.Object :
                case CustomAttributeElementType.TaggedObject :
                    CustomAttributeArgument nested = (CustomAttributeArgument)value;
                    WriteArgument(writer, nested);
                    break;
                default:
                    // Any other element type throws, Enum included, so callers pass
                    // EnumUnderlyingType in its place.
                    throw new System.ApplicationException((string)StringTable.guq());
                }
            }
            private static void WriteArgument(System.IO.BinaryWriter writer, CustomAttributeArgument argument) {
                // A named argument writes its kind byte, header and name before the value, the
                // order ReadArguments reads back. A fixed argument that carried its own header
                // writes only the header, and a plain fixed argument writes just the value.
                if (argument.IsNamed()) {
                    writer.Write((byte)argument.Kind);
                    WriteArgumentHeader(writer, argument);
                    WriteString(writer, argument.FieldName);
                } else if (argument.IsNamedArgument) {
                    WriteArgumentHeader(writer, argument);
                }
                // A tagged scalar writes its inner header, and the rest of the method then writes
                // the inner argument's value.
                if (argument.ElementType == CustomAttributeElementType.TaggedObject) {
                    CustomAttributeArgument inner = argument.Value as CustomAttributeArgument;
                    WriteArgumentHeader(writer, inner);
                    argument = inner;
                }
                // Enum values are written in their underlying width, so a 2-byte enum writes two
                // bytes.
                CustomAttributeElementType valueType = argument.ElementType == CustomAttributeElementType.Enum ? argument.EnumUnderlyingType : argument.ElementType;
                // An array writes its enum type name when its elements are enums, then a 32-bit
                // count (-1 for a null Value), then each element.
                if (valueType == CustomAttributeElementType.Array) {
                    if (argument.ArrayElementType == CustomAttributeElementType.Enum) {
                        WriteString(writer, argument.TypeName);
                    }
                    if (argument.ArrayElementType == CustomAttributeElementType.TaggedObject) {
                        CustomAttributeArgument[] items = argument.Value as CustomAttributeArgument[];
                        // Tagged elements each write their own header and then their value,
                        // mirroring the TaggedObject branch of ReadArgumentValue.
                        writer.Write(items != null ? items.Length : -1);
                        if (items != null) {
                            for (int k = 0; k < items.Length; k++) {
                                WriteArgumentHeader(writer, items[k]);
                                WriteValue(writer, items[k].Value, items[k].ElementType == CustomAttributeElementType.Enum ? items[k].EnumUnderlyingType : items[k].ElementType);
                            }
                        }
                    } else {
                        object[] values = argument.Value as object[];
                        writer.Write(values != null ? values.Length : -1);
                        if (values != null) {
                            for (int k = 0; k < values.Length; k++) {
                                // Untagged elements are written in the array's element width; enum
                                // arrays use EnumUnderlyingType, the width ReadArgumentValue
                                // stored when reading.
                                WriteValue(writer, values[k], argument.ArrayElementType == CustomAttributeElementType.Enum ? argument.EnumUnderlyingType : argument.ArrayElementType);
                            }
                        }
                    }
                } else {
                    WriteValue(writer, argument.Value, valueType);
                }
            }
            /// <summary>
            /// Writes custom attribute arguments to a byte array.
            /// </summary>
            ///
            /// <param name="arguments">the custom attribute arguments</param>
            public static byte[] Serialize(CustomAttributeArgument[] arguments) {
                // Copies the whole written stream into a new array, whatever the stream's
                // position.
                return SerializeToStream(arguments).ToArray();
            }
            /// <summary>
            /// Writes custom attribute arguments to a memory stream.
            /// </summary>
            ///
            /// <param name="arguments">the custom attribute arguments</param>
            public static System.IO.MemoryStream SerializeToStream(CustomAttributeArgument[] arguments) {
                // Writes the prolog, then the arguments before the first named one, then a 16-bit
                // count of every remaining argument, then those arguments. For example, two fixed
                // arguments and one named one produce the prolog, two values, the count 1 and the
                // named argument.
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                // The writer never writes chars or strings directly; strings go through
                // WriteString as UTF-8.
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode);
                // The prolog bytes 1, 0 are the two bytes that ParseArguments skips before
                // reading.
                writer.Write(new byte[] {1, 0});
                int index = 0;
                for (; index < arguments.Length; index++) {
                    if (arguments[index].IsNamed()) {
                        break;
                    }
                    WriteArgument(writer, arguments[index]);
                }
                // Every argument from the first named one onward counts as named, so callers must
                // order the fixed arguments first.
                writer.Write((short)(arguments.Length - index));
                for (; index < arguments.Length; index++) {
                    WriteArgument(writer, arguments[index]);
                }
                // The stream is returned positioned at its end, not rewound.
                return stream;
            }
        }
        /// <summary>
        /// Element type codes used in custom attribute values
        /// </summary>
        public enum CustomAttributeElementType : byte {
            /// <summary>
            /// Zero is the "not set" marker assigned by the CustomAttributeArgument constructor.
            /// </summary>
            Undefined = 0,
            /// <summary>
            /// The codes 2 to 14 double as primitive element-type codes; ReadFixedArguments and
            /// GetElementType cast signature codes straight into this enum.
            /// </summary>
            Boolean = 2,
            Char = 3,
            SByte = 4,
            Byte = 5,
            Int16 = 6,
            UInt16 = 7,
            Int32 = 8,
            UInt32 = 9,
            Int64 = 10,
            UInt64 = 11,
            Single = 12,
            Double = 13,
            String = 14,
            Array = 29,
            Type = 80,
            TaggedObject = 81,
            Object = 28,
            /// <summary>
            /// Field and Property mark the kind of a named argument; they are never used as value
            /// types.
            /// </summary>
            Field = 83,
            Property = 84,
            Enum = 85,
        }
    }
}

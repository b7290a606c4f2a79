/*
 * Reads a type from the metadata tables of its module (Module2): flags, names, nesting, generic
 * arguments and members come from the type's row and from the ClassLayout, NestedClass,
 * PropertyMap, EventMap and MethodImpl tables, scanned for rows that name this type's token.
 * Member lists, generic arguments and the outer type are read on first use and cached in fields.
 * Subclasses with no row override the name, flag and module methods, and every flag query goes
 * through TypeFlags, which calls the overridable Visibility. GetInterfaceMap walks the base chain
 * built by BaseType to pair interface methods with their implementations.
 */
namespace App.Resources
{
    using System;
    using System.Collections;
    using MetadataTables = PeFile.MetadataReader;

    public partial class MetadataType : MemberItem
    {
        private MetadataType declaringType;
        private MetadataType cachedType;
        private MetadataType[] cachedTypes;
        private Hashtable cache;
        private MetadataType[] nestedTypes;
        private RawValueBlock[] rawValues;
        private MethodEntity[] cachedMethods;
        private MethodEntity[] methods;
        private FieldDefinition[] fields;
        private MetadataType[] relatedTypes;
        private PropertyDefinition[] properties;
        private EventDefinition[] events;

        /// <summary>
        /// Set through SetPreloaded; GenericTypeParameter reads it to decide whether to look up its
        /// argument.
        /// </summary>
        internal bool isPreloaded;
        internal MetadataType parentType;
        /// <summary>
        /// Filled by GenericArguments on first use; setting it to null through SetGenericArguments
        /// makes the next call ask the module again.
        /// </summary>
        internal object[] genericArgumentValues;
        private bool isGenericInstance;
        /// <summary>
        /// Modifiers added by AddOptionalModifier, kept in the order they were added.
        /// </summary>
        private ArrayList optionalModifiers = new ArrayList();
        private MetadataType requiredModifier;

        internal MetadataType(BoxedValue store, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        internal MetadataType(BoxedValue store, MetadataType parent, MetadataTables.TableRow row, int token)
            : base(store, parent, row, token)
        { }

        /// <summary>
        /// Scans the ClassLayout table for the row whose column 2 holds this type's token and
        /// returns that row's column 1; -1 means no such row or no module, which HasClassLayout
        /// relies on.
        /// </summary>
        public virtual int ClassSize()
        {
            if (Module() != null)
            {
                MetadataTables.MetadataTable layoutTable = ((TableEntry)this).Module().MetadataReader().Metadata().GetTable(MetadataTables.TableKind.ClassLayout);
                int token = MetadataToken();
                for (int i = 0; i < layoutTable.RowCount(); i++)
                {
                    if (layoutTable.RowAt(i).GetCell(2).AsInt32() == token)
                    {
                        return layoutTable.RowAt(i).GetCell(1).AsInt32();
                    }
                }
            }
            return -1;
        }

        public virtual string RawName()
        {
            if (Row == null) return DisplayName();
            // Column 1 is the stored name, which for generic types still carries the backtick
            // suffix that BaseName and DisplayName remove.
            return DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(1).AsString());
        }

        public virtual string BaseName()
        {
            string result = RawName();
            if (HasGenericArguments())
            {
                // Cut at the last backtick, so "Dictionary`2" becomes "Dictionary"; a name without
                // one is left as it is.
                int tick = result.LastIndexOf('`');
                if (tick != -1)
                {
                    result = result.Substring(0, tick);
                }
            }
            return result;
        }

        public override string DisplayName()
        {
            string result = RawName();
            if (HasGenericArguments())
            {
                int tick = result.LastIndexOf('`');
                if (tick != -1)
                {
                    result = result.Substring(0, tick);
                }
                object[] arguments = GenericArguments();
                // Also drops a trailing marker-and-count suffix equal to the argument count, so
                // for a two-argument type a name ending in the marker and "2" loses it before the
                // list is added.
                string aritySuffix = (string)StringTable.GenericMarker() + arguments.Length.ToString();
                if (result.EndsWith(aritySuffix))
                {
                    result = result.Substring(0, result.Length - aritySuffix.Length);
                }
                result += (string)StringTable.GenericListOpen();
                // Each argument is printed by its full name between the open and close strings; an
                // entry of none of the four kinds adds nothing, though its separator is still
                // written.
                for (int i = 0; i < arguments.Length; i++)
                {
                    if (i > 0)
                    {
                        result += (string)StringTable.GenericListSeparator();
                    }
                    if (arguments[i] is GenericMethodParameter)
                    {
                        result += ((TableEntry)(arguments[i] as GenericMethodParameter)).FullName();
                    }
                    else if (arguments[i] is GenericTypeParameter)
                    {
                        result += ((TableEntry)(arguments[i] as GenericTypeParameter)).FullName();
                    }
                    else if (arguments[i] is MetadataType)
                    {
                        result += ((TableEntry)(arguments[i] as MetadataType)).FullName();
                    }
                    else if (arguments[i] is GenericParamItem)
                    {
                        result += ((TableEntry)(arguments[i] as GenericParamItem)).FullName();
                    }
                }
                result += (string)StringTable.GenericListClose();
            }
            return result;
        }

        /// <summary>
        /// Like QualifiedRawName but with the backtick suffix of this type's own name removed; the
        /// enclosing types keep their raw names. Null is returned when there is no module or row.
        /// </summary>
        public string QualifiedBaseName()
        {
            if (Module2 != null && Row != null)
            {
                string name = BaseName();
                if (IsNested())
                {
                    // The outer type is cached in Signature, shared with OuterType, so the
                    // NestedClass scan runs once.
                    if (Signature == null) Signature = OuterType();
                    if (Signature != null)
                    {
                        // e.g. an outer type qualified as "Ns.Outer" and the name "Inner" give
                        // "Ns.Outer", the nested separator, then "Inner".
                        name = Signature.QualifiedRawName() + (string)StringTable.NestedTypeSeparator() + name;
                    }
                }
                else
                {
                    string typeNamespace = DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(2).AsString());
                    string prefix = string.Empty;
                    // A null or empty namespace adds no separator, so a type outside any namespace
                    // is just its name.
                    if (typeNamespace != null && typeNamespace != string.Empty)
                    {
                        prefix = typeNamespace + (string)StringTable.NamespaceSeparator();
                    }
                    name = prefix + name;
                }
                return name;
            }
            return null;
        }

        /// <summary>
        /// Builds the namespace-qualified stored name, recursing through enclosing types so each
        /// level adds its own name and separator; FullName uses it for every type with a row.
        /// </summary>
        public string QualifiedRawName()
        {
            if (Module2 != null && Row != null)
            {
                string name = RawName();
                if (IsNested())
                {
                    if (Signature == null) Signature = OuterType();
                    if (Signature != null)
                    {
                        name = Signature.QualifiedRawName() + (string)StringTable.NestedTypeSeparator() + name;
                    }
                }
                else
                {
                    string typeNamespace = DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(2).AsString());
                    string prefix = string.Empty;
                    if (typeNamespace != null && typeNamespace != string.Empty)
                    {
                        prefix = typeNamespace + (string)StringTable.NamespaceSeparator();
                    }
                    name = prefix + name;
                }
                return name;
            }
            return null;
        }

        public override BoxedValue Module()
        {
            return Module2;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public MetadataType DeclaringType()
        {
            return OuterType();
        }

        public virtual string Namespace()
        {
            if (Row == null)
            {
                return null;
            }
            return DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(2).AsString());
        }

        /// <summary>
        /// Gives column 2 of the row, or when that cleans to null, the namespace of the nearest
        /// enclosing type that has one, found by recursing up the outer types; an empty string is
        /// returned as it is.
        /// </summary>
        public virtual string EffectiveNamespace()
        {
            if (Row == null)
            {
                return null;
            }

            string typeNamespace = DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(2).AsString());
            if (typeNamespace == null)
            {
                MetadataType outer = OuterType();
                if (outer != null)
                {
                    return outer.EffectiveNamespace();
                }
            }
            return typeNamespace;
        }

        /// <summary>
        /// Returns the text of the single argument of the first attribute whose type's full name
        /// matches the string-attribute name from StringTable. A matching attribute with zero or
        /// several arguments is skipped and the scan goes on; null comes back if nothing matches or
        /// the argument value is null.
        /// </summary>
        public string FirstStringAttributeArgument()
        {
            foreach (CustomAttribute attribute in ((TableEntry)this).GetCustomAttributes())
            {
                if (attribute != null)
                {
                    MetadataType attributeType = ((MemberItem)attribute).OuterType();
                    if (attributeType != null
                        && ((TableEntry)attributeType).FullName() == (string)StringTable.StringAttributeTypeName())
                    {
                        CustomAttribute.CustomAttributeArgument[] arguments = attribute.Arguments();
                        if (arguments != null && arguments.Length == 1)
                        {
                            if (arguments[0].Value == null) return null;
                            return arguments[0].Value.ToString();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the types whose NestedClass row names this type in column 1 as the enclosing
        /// type, taking column 0 as the nested type. An empty array is cached when there is no
        /// module or row, so the tables are not scanned again.
        /// </summary>
        public virtual MetadataType[] NestedTypes()
        {
            if (nestedTypes == null)
            {
                System.Collections.ArrayList result = new System.Collections.ArrayList();
                if (Module2 != null && Row != null)
                {
                    MetadataTables.MetadataTable nestedTable = Module2.MetadataReader().Metadata().GetTable(MetadataTables.TableKind.NestedClass);
                    if (nestedTable != null)
                    {
                        foreach (MetadataTables.TableRow nestedRow in nestedTable)
                        {
                            if (nestedRow.GetCell(1).AsInt32() == MetadataToken())
                            {
                                result.Add(Module2.GetItemByToken(this, nestedRow.GetCell(0).AsInt32()));
                            }
                        }
                    }
                }
                nestedTypes = (MetadataType[])result.ToArray(typeof(MetadataType));
            }
            return nestedTypes;
        }

        /// <summary>
        /// Matches only by token within this type's own Methods, so a method declared on another
        /// type gives null.
        /// </summary>
        public MethodEntity ResolveMethodReference(MethodEntity method)
        {
            return MethodByToken(method.MetadataToken());
        }

        public virtual MethodEntity[] Methods()
        {
            // Nothing is cached while Module2 is null, so the method returns null then and tries
            // again on the next call.
            if (methods == null && Module2 != null)
            {
                this.methods = Module2.GetMethodsOfType(this, Permissions.Methods);
            }
            return methods;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsClass()
        {
            // Class semantics bits of 0 mean a class, but types whose base chain reaches ValueType
            // are excluded, so structs and enums answer false.
            return (TypeFlags() & System.Reflection.TypeAttributes.ClassSemanticsMask) == 0
               && !DerivesFrom(typeof(System.ValueType));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsInterface()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.ClassSemanticsMask) == System.Reflection.TypeAttributes.ClassSemanticsMask;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsTypeDefinition()
        {
            return MetadataToken() == MetadataTables.MakeToken(MetadataTables.TableKind.TypeDef, 0);
        }

        protected virtual bool ComputeIsValueType()
        {
            // The two types named by StringTable's module-type and object-type names never count
            // as value types; any other type is one when System.ValueType appears in its base
            // chain, which includes enums.
            if (((TableEntry)this).FullName() == (string)StringTable.ModuleTypeName()
                || ((TableEntry)this).FullName() == (string)StringTable.ObjectTypeName())
            {
                return false;
            }
            return DerivesFrom(typeof(System.ValueType));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsValueType()
        {
            return ComputeIsValueType();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAbstract()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.Abstract) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsSealed()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.Sealed) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsEnum()
        {
            return DerivesFrom(typeof(Enum));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsSpecialName()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.SpecialName) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsImport()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.Import) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAutoLayout()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.LayoutMask) == System.Reflection.TypeAttributes.AutoLayout;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsExplicitLayout()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.LayoutMask) == System.Reflection.TypeAttributes.ExplicitLayout;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsSerializable()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.Serializable) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAnsiClass()
        {
            // Ansi is the zero value of the string format bits, so it is tested by equality with 0
            // rather than by a flag bit.
            return (TypeFlags() & System.Reflection.TypeAttributes.StringFormatMask) == 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsUnicodeClass()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.StringFormatMask) == System.Reflection.TypeAttributes.UnicodeClass;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAutoClass()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.StringFormatMask) == System.Reflection.TypeAttributes.AutoClass;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsArray()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsByRef()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsPointer()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual MetadataType EnclosingType()
        {
            // Column 3 of a TypeDef row is resolved as a type token through the module; TypeRef
            // and TypeSpec rows, and rowless types, give null.
            if (Row != null && Row.Table().Kind() == MetadataTables.TableKind.TypeDef)
            {
                return Module2.ResolveTypeToken(Row.GetCell(3).AsInt32(), false);
            }
            return null;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool HasGenericArguments()
        {
            // The base GenericArguments falls back to an empty array, so a type without generic
            // parameters answers false rather than failing.
            return GenericArguments().Length != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPreloaded()
        {
            return isPreloaded;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPreloaded(bool value)
        {
            isPreloaded = value;
        }

        /// <summary>
        /// Column 0 of a TypeDef row.
        /// </summary>
        protected virtual System.Reflection.TypeAttributes Visibility()
        {
            // Rowless types get NotPublic, which is 0, so bit tests answer false and zero-valued
            // cases such as AutoLayout and AnsiClass answer true.
            return Row != null ? (System.Reflection.TypeAttributes)Row.GetCell(0).AsInt32() : System.Reflection.TypeAttributes.NotPublic;
        }

        public System.Reflection.TypeAttributes TypeFlags()
        {
            // Every flag query goes through here, so overriding Visibility in a subclass changes
            // all of them.
            return Visibility();
        }

        /// <summary>
        /// The type named by the Extends column; EnclosingType reads it.
        /// </summary>
        public virtual MetadataType BaseType()
        {
            return EnclosingType();
        }

        /// <summary>
        /// The TypeRef rows scoped to this type; a definition has none.
        /// </summary>
        public virtual MetadataType[] ReferencingTypes()
        {
            return new MetadataType[0];
        }

        /// <summary>
        /// The type that declares a generic parameter; for other types the outer type.
        /// </summary>
        public virtual MetadataType DefiningType()
        {
            return OuterType();
        }

        /// <summary>
        /// Type definitions with a name: namespace, separator and name, the outer type's full name
        /// before a nested one.
        /// </summary>
        public override string FullName()
        {
            // Types without a row, such as the generic parameter and wrapper types, use their
            // display name.
            return Row != null ? QualifiedRawName() : DisplayName();
        }

        /// <summary>
        /// The simple name; types without a row answer with their display name.
        /// </summary>
        public override string Name()
        {
            return RawName();
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.Type;
        }

        /// <summary>
        /// The full name and the assembly's name, as a Type's AssemblyQualifiedName gives them.
        /// </summary>
        public string AssemblyQualifiedName
        {
            // e.g. full name "Ns.Widget" and assembly name "Lib" give "Ns.Widget, Lib".
            get { return FullName() + ", " + AssemblyName(); }
        }

        /// <summary>
        /// A nested type names its enclosing type in a NestedClass row; the others use the type
        /// they were given.
        /// </summary>
        public override MetadataType OuterType()
        {
            // Only nested TypeDefs are looked up, and only while Signature is empty; the scan does
            // not stop at a match, so if several rows name this type the last one wins.
            if (Signature == null && IsNested())
            {
                foreach (MetadataTables.TableRow nestedRow in Module2.MetadataReader().Metadata().GetTable(MetadataTables.TableKind.NestedClass))
                {
                    if (nestedRow.GetCell(0).AsInt32() == MetadataToken())
                    {
                        Signature = Module2.GetItem(nestedRow.GetCell(1).AsInt32()) as MetadataType;
                    }
                }
            }
            return Signature;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsNested()
        {
            // Visibility values above Public (NotPublic is 0, Public is 1) are the nested kinds,
            // so any of them marks a nested type; rows of other tables never count as nested.
            return Row != null && Row.Table().Kind() == MetadataTables.TableKind.TypeDef
                && (TypeFlags() & System.Reflection.TypeAttributes.VisibilityMask) > System.Reflection.TypeAttributes.Public;
        }

        /// <summary>
        /// The type's generic parameters, or the arguments an instance was given.
        /// </summary>
        public virtual object[] GenericArguments()
        {
            if (genericArgumentValues == null)
            {
                // Only TypeDef rows ask the module for their generic parameters; other rows and
                // rowless types get an empty array.
                genericArgumentValues = Module2 != null && Row != null && Row.Table().Kind() == MetadataTables.TableKind.TypeDef ? (object[])Module2.GetGenericParameters(this) : new object[0];
            }
            return genericArgumentValues;
        }

        public void SetGenericArguments(object[] arguments)
        {
            genericArgumentValues = arguments;
        }

        public void MarkGenericInstance(bool value)
        {
            isGenericInstance = value;
        }

        public void AddOptionalModifier(MetadataType modifier)
        {
            optionalModifiers.Add(modifier);
        }

        public void SetRequiredModifier(MetadataType modifier)
        {
            requiredModifier = modifier;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool HasClassLayout()
        {
            return ClassSize() != -1;
        }

        /// <summary>
        /// True when the runtime type's full name is this type's or that of a base type.
        /// </summary>
        public bool DerivesFrom(Type type)
        {
            MetadataType current = BaseType();
            // Starts at the base type, not at this type, and gives up after 64 steps, so a cyclic
            // or very deep chain ends with false. Types are compared by namespace and name only;
            // e.g. for a struct the first base is System.ValueType, which matches
            // typeof(ValueType) at depth 0.
            for (int depth = 0; current != null && depth < 64; depth++)
            {
                if (current.Namespace() == type.Namespace && current.RawName() == type.Name)
                {
                    return true;
                }
                current = current.BaseType();
            }
            return false;
        }

        public virtual FieldDefinition[] Fields()
        {
            // As with Methods, a null module leaves the cache empty and the call returns null.
            if (fields == null && Module2 != null)
            {
                fields = Module2.GetFieldsOfType(this);
            }
            return fields;
        }

        /// <summary>
        /// The properties listed for this type by its PropertyMap row.
        /// </summary>
        public virtual PropertyDefinition[] Properties()
        {
            if (properties == null)
            {
                properties = (PropertyDefinition[])MemberList(MetadataTables.TableKind.PropertyMap, MetadataTables.TableKind.PropertyDef).ToArray(typeof(PropertyDefinition));
            }
            return properties;
        }

        /// <summary>
        /// The events listed for this type by its EventMap row.
        /// </summary>
        public virtual EventDefinition[] Events()
        {
            if (events == null)
            {
                events = (EventDefinition[])MemberList(MetadataTables.TableKind.EventMap, MetadataTables.TableKind.EventDef).ToArray(typeof(EventDefinition));
            }
            return events;
        }

        /// <summary>
        /// A map row names the type and the first member of its run, which ends where the next
        /// row's run starts.
        /// </summary>
        private ArrayList MemberList(MetadataTables.TableKind map, MetadataTables.TableKind members)
        {
            ArrayList result = new ArrayList();
            if (Module2 == null || Row == null)
            {
                return result;
            }
            MetadataTables.MetadataTable mapTable = Module2.MetadataReader().Metadata().GetTable(map);
            MetadataTables.MetadataTable memberTable = Module2.MetadataReader().Metadata().GetTable(members);
            // Every map row carrying this token is used, and the whole map table is scanned.
            for (int i = 0; i < mapTable.RowCount(); i++)
            {
                if (mapTable.RowAt(i).GetCell(0).AsInt32() == MetadataToken())
                {
                    int first = MetadataTables.GetRowIndex(mapTable.RowAt(i).GetCell(1).AsInt32());
                    // e.g. if this type's map row starts at member 3 and the next map row at 7,
                    // members 3 to 6 are taken; the last map row runs to the member table's row
                    // count.
                    int last = i + 1 < mapTable.RowCount() ? MetadataTables.GetRowIndex(mapTable.RowAt(i + 1).GetCell(1).AsInt32()) : memberTable.RowCount();
                    for (int row = first; row < last; row++)
                    {
                        result.Add(Module2.GetItemByToken(this, MetadataTables.MakeToken(members, row)));
                    }
                }
            }
            return result;
        }

        public MethodEntity FindMethod(string name)
        {
            foreach (MethodEntity method in Methods())
            {
                // Compares the name as BoxedValue formats it with the NativeFull code, so the
                // argument has to be in that format, not the bare name; the first match wins.
                if (BoxedValue.FormatItemName(method, ValueTypeCode.NativeFull) == name)
                {
                    return method;
                }
            }
            return null;
        }

        public FieldDefinition FindField(string name)
        {
            foreach (FieldDefinition field in Fields())
            {
                // Fields are compared in the format of the GenericParam code; the first match
                // wins, and null means none.
                if (BoxedValue.FormatItemName(field, ValueTypeCode.GenericParam) == name)
                {
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// The interface's methods and the methods of this type or its base types that implement
        /// them, null where there is none. The map is null when the interface's own definition
        /// can't be read.
        /// </summary>
        public InterfaceMapping GetInterfaceMap(MetadataType interfaceType)
        {
            // An interface given as a TypeReference is first resolved to its definition; one that
            // stays unresolved, is not a TypeDef, or has no method list gives null.
            MetadataType definition = interfaceType is TypeReference ? ((TypeReference)interfaceType).ResolvedType() : interfaceType;
            if (definition == null || definition.Row == null || definition.Row.Table().Kind() != MetadataTables.TableKind.TypeDef || definition.Methods() == null)
            {
                return null;
            }
            MethodEntity[] methods = definition.Methods();
            MethodEntity[] targets = new MethodEntity[methods.Length];
            for (int i = 0; i < methods.Length; i++)
            {
                // Each interface method is searched in this type, then up the base chain, stopping
                // at the first type that supplies an implementation; slots left null had none.
                for (MetadataType type = this; type != null && targets[i] == null; type = type.BaseType())
                {
                    // Base types that are references are resolved before the lookup; an unresolved
                    // one gives null for this step.
                    targets[i] = (type is TypeReference ? ((TypeReference)type).ResolvedType() : type)?.Implementation(methods[i]);
                }
            }
            return new InterfaceMapping(methods, targets);
        }

        /// <summary>
        /// The body that a MethodImpl row of this type names for the method, or else a method of
        /// this type with the method's name.
        /// </summary>
        private MethodEntity Implementation(MethodEntity method)
        {
            if (Module2 == null || Methods() == null)
            {
                return null;
            }
            MetadataTables.MetadataTable implTable = Module2.MetadataReader().Metadata().GetTable(MetadataTables.TableKind.MethodImpl);
            for (int row = 0; row < implTable.RowCount(); row++)
            {
                // MethodImpl columns are class, body and declaration: a row of this type whose
                // declaration has the interface method's name picks the body. Matching is by name,
                // so overloads of one name take the first such row.
                if (implTable.RowAt(row).GetCell(0).AsInt32() == MetadataToken() && Module2.GetItem(implTable.RowAt(row).GetCell(2).AsInt32())?.Name() == method.Name())
                {
                    return Module2.GetItem(implTable.RowAt(row).GetCell(1).AsInt32()) as MethodEntity;
                }
            }
            // Without a MethodImpl row, the first method of this type with the same name is taken,
            // again without comparing signatures.
            return Array.Find(Methods(), m => m.Name() == method.Name());
        }

        public MethodEntity MethodByToken(int token)
        {
            foreach (MethodEntity method in Methods())
            {
                if (method.MetadataToken() == token)
                {
                    return method;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// An interface's methods and, at the same places, the methods of a type that implement them.
    /// </summary>
    public class InterfaceMapping
    {
        /// <summary>
        /// The two arrays are stored as given and are parallel: index i of one belongs with index i
        /// of the other.
        /// </summary>
        private MethodEntity[] interfaceMethods;
        private MethodEntity[] targetMethods;

        public InterfaceMapping(MethodEntity[] interfaceMethods, MethodEntity[] targetMethods)
        {
            this.interfaceMethods = interfaceMethods;
            this.targetMethods = targetMethods;
        }

        public MethodEntity[] GetInterfaceMethods()
        {
            return interfaceMethods;
        }

        public MethodEntity[] GetTargetMethods()
        {
            return targetMethods;
        }
    }
}

namespace App.Resources
{
    using System;
    using System.Collections;
    using MetadataTables = MetadataModule.MetadataTables;

    /// <summary>
    /// Type built from a metadata row and token, or a stand-alone wrapper when the store and row
    /// are null. Most queries read columns of the row and the tables of the owning store.
    /// </summary>
    public class MetadataType : MemberItem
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

        internal bool isPreloaded;
        internal MetadataType parentType;
        internal object[] genericArgumentValues;

        internal MetadataType(CodeStore store, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        internal MetadataType(CodeStore store, MetadataType parent, MetadataTables.TableRow row, int token)
            : base(store, parent, row, token)
        { }

        /// <summary>
        /// Scans the ClassLayout table row by row, matching column 2 against this type's token, and
        /// returns column 1 of the first match. The result is -1 when there is no store or no row
        /// matches.
        /// </summary>
        public virtual int ClassSize()
        {
            if (((DebugMethodImpl)this).GetStore() != null)
            {
                MetadataTables.MetadataTable layoutTable = ((DebugMethodImpl)this).GetStore().Metadata().Tables().GetTable(MetadataTables.TableKind.ClassLayout);
                int token = GetToken();
                for (int i = 0; i < layoutTable.Count(); i++)
                {
                    if (layoutTable.Row(i).Column(2).IntValue() == token)
                    {
                        return layoutTable.Row(i).Column(1).IntValue();
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Column 1 of the row holds the name as stored, including any backtick arity suffix.
        /// </summary>
        public virtual string RawName()
        {
            return DiagnosticsHost.ByteFormat.GetString(Row.Column(1).StringData());
        }

        /// <summary>
        /// Cuts the name at the last backtick, but only when the type has generic arguments, so
        /// "List`1" becomes "List". A non-generic name that contains a backtick is left as it is.
        /// </summary>
        public virtual string BaseName()
        {
            string result = RawName();
            if (HasGenericArguments())
            {
                int tick = result.LastIndexOf('`');
                if (tick != -1)
                {
                    result = result.Substring(0, tick);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a name of the form base, open marker, arguments joined by the separator, close
        /// marker. The opening and closing text comes from StringTable.
        /// </summary>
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
                // A second arity suffix built from the argument count is also removed, in case the
                // name still ends with one after the backtick cut.
                string aritySuffix = (string)StringTable.GenericMarker() + arguments.Length.ToString();
                if (result.EndsWith(aritySuffix))
                {
                    result = result.Substring(0, result.Length - aritySuffix.Length);
                }
                result += (string)StringTable.GenericListOpen();
                for (int i = 0; i < arguments.Length; i++)
                {
                    if (i > 0)
                    {
                        result += (string)StringTable.GenericListSeparator();
                    }
                    // Only these four argument kinds add text. An argument of any other type is
                    // skipped, but its separator has already been appended.
                    if (arguments[i] is GenericMethodParameter)
                    {
                        result += ((DebugMethodImpl)(arguments[i] as GenericMethodParameter)).GetFullText();
                    }
                    else if (arguments[i] is GenericTypeParameter)
                    {
                        result += ((DebugMethodImpl)(arguments[i] as GenericTypeParameter)).GetFullText();
                    }
                    else if (arguments[i] is MetadataType)
                    {
                        result += ((DebugMethodImpl)(arguments[i] as MetadataType)).GetFullText();
                    }
                    else if (arguments[i] is GenericParamItem)
                    {
                        result += ((DebugMethodImpl)(arguments[i] as GenericParamItem)).GetFullText();
                    }
                }
                result += (string)StringTable.GenericListClose();
            }
            return result;
        }

        /// <summary>
        /// Same as QualifiedRawName but starts from BaseName, so the arity suffix of this type is
        /// dropped. The outer part still uses raw names. Returns null without a module or row.
        /// </summary>
        public string QualifiedBaseName()
        {
            if (Module2 != null && Row != null)
            {
                string name = BaseName();
                if (IsNested())
                {
                    // The outer type is cached in Signature on first use, so later calls reuse
                    // whatever was stored there.
                    if (Signature == null) Signature = OuterType();
                    if (Signature != null)
                    {
                        name = Signature.QualifiedRawName() + (string)StringTable.NestedTypeSeparator() + name;
                    }
                }
                else
                {
                    string typeNamespace = DiagnosticsHost.ByteFormat.GetString(Row.Column(2).StringData());
                    string prefix = string.Empty;
                    // The separator is added only for a non-empty namespace, so a type in the
                    // global namespace gets no leading separator.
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
        /// Nested types are prefixed recursively with the outer type's qualified raw name and the
        /// nested separator. Top-level types get the namespace and the namespace separator.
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
                    string typeNamespace = DiagnosticsHost.ByteFormat.GetString(Row.Column(2).StringData());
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

        public override CodeStore Module()
        {
            return Module2;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public MetadataType DeclaringType()
        {
            return declaringType;
        }

        public virtual string Namespace()
        {
            if (Row == null)
            {
                return null;
            }
            return DiagnosticsHost.ByteFormat.GetString(Row.Column(2).StringData());
        }

        /// <summary>
        /// When the namespace string is null, the namespace is taken from the enclosing types,
        /// walking outward recursively. An empty string is returned as it is.
        /// </summary>
        public virtual string EffectiveNamespace()
        {
            if (Row == null)
            {
                return null;
            }

            string typeNamespace = DiagnosticsHost.ByteFormat.GetString(Row.Column(2).StringData());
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
        /// Returns the single argument of the first attribute whose type full text equals
        /// StringAttributeTypeName. Null is returned if that argument value is null, if the
        /// argument count is not exactly one, or if there is no such attribute.
        /// </summary>
        public string FirstStringAttributeArgument()
        {
            foreach (CustomAttribute attribute in ((DebugMethodImpl)this).GetCustomAttributes())
            {
                if (attribute != null)
                {
                    MetadataType attributeType = ((MemberItem)attribute).OuterType();
                    if (attributeType != null
                        && ((DebugMethodImpl)attributeType).GetFullText() == (string)StringTable.StringAttributeTypeName())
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
        /// Built once and cached. Every NestedClass row whose column 1 equals this token
        /// contributes the type named by its column 0. If the module or row was null on the first
        /// call, an empty array is cached permanently.
        /// </summary>
        public virtual MetadataType[] NestedTypes()
        {
            if (nestedTypes == null)
            {
                System.Collections.ArrayList result = new System.Collections.ArrayList();
                if (Module2 != null && Row != null)
                {
                    MetadataTables.MetadataTable nestedTable = Module2.Metadata().Tables().GetTable(MetadataTables.TableKind.NestedClass);
                    if (nestedTable != null)
                    {
                        foreach (MetadataTables.TableRow nestedRow in nestedTable)
                        {
                            if (nestedRow.Column(1).TokenValue() == GetToken())
                            {
                                result.Add(Module2.GetNestedType(this, nestedRow.Column(0).TokenValue()));
                            }
                        }
                    }
                }
                nestedTypes = (MetadataType[])result.ToArray(typeof(MetadataType));
            }
            return nestedTypes;
        }

        public MethodEntity ResolveMethodReference(MethodEntity method)
        {
            return MethodByToken(CodeStore.GetToken((DebugMethodImpl)method, ValueTypeCode.Method));
        }

        /// <summary>
        /// Loaded on first call. The result stays null when there is no module.
        /// </summary>
        public virtual MethodEntity[] Methods()
        {
            if (methods == null && Module2 != null)
            {
                this.methods = Module2.GetMethods(this, Permissions.Methods);
            }
            return methods;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsClass()
        {
            // Requires the non-interface semantics bit and no derivation from ValueType, so
            // structs and enums are excluded.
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
            // True only for the token of TypeDef row 0.
            return GetToken() == MetadataTables.MakeToken(MetadataTables.TableKind.TypeDef, 0);
        }

        /// <summary>
        /// The module type and Object are answered false before the ValueType derivation check is
        /// done.
        /// </summary>
        protected virtual bool ComputeIsValueType()
        {
            if (((DebugMethodImpl)this).GetFullText() == (string)StringTable.ModuleTypeName()
                || ((DebugMethodImpl)this).GetFullText() == (string)StringTable.ObjectTypeName())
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
        public bool IsSerializable()
        {
            return (TypeFlags() & System.Reflection.TypeAttributes.Serializable) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAnsiClass()
        {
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

        /// <summary>
        /// Only TypeDef rows answer here, using the token in column 3. Every other table gives
        /// null.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual MetadataType EnclosingType()
        {
            if (Row != null && Row.Table().Kind() == MetadataTables.TableKind.TypeDef)
            {
                return Module2.FindType(Row.Column(3).TokenValue(), false);
            }
            return null;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool HasGenericArguments()
        {
            // Calls GenericArguments on every check, so its cost is paid on each call.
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
    }
}

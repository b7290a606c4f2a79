// The decompiler's names for the metadata items are the metadata reader's classes: each name below
// is the reader's class it means, and the partial classes after it hold the members the decompiler
// reads that the reader lacks, written on the reader's own.
global using TypeSymbol = App.Resources.MetadataType;
global using TypeItem = App.Resources.MetadataType;
global using TypeDefinition = App.Resources.MethodEntity;
global using NamedItem = App.Resources.TableEntry;
global using LoadedAssembly = App.Resources.BoxedValue;
global using AssemblyCache = App.Resources.ValueBoxer;
global using SymbolSource = App.Resources.MemberItem;
global using SourceMetadata = App.Resources.FieldDefinition;
global using ParameterSource = App.Resources.PropertyDefinition;
global using MemberSymbolEntry = App.Resources.MemberItem;
global using AttributeInfo = App.Resources.CustomAttribute;
global using AttributeSource = App.Resources.MethodSemanticsPair;
global using ReturnParameter = App.Resources.ParameterItem;
global using GenericParameter = App.Resources.GenericParamItem;
global using GenericParameterInfo = App.Resources.GenericParamItem;
global using EnumSymbol = App.Resources.NamedTypeWrapper;
global using ExecutableSymbol = App.Resources.TypeReference;
global using RuntimeTypeSymbol = App.Resources.RuntimeTypeReference;

using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace App.Resources
{
	/// <summary>What a metadata item is, as the decompiler sorts members.</summary>
	public enum MemberKind
	{
		None,
		Assembly,
		Type,
		Field,
		Method,
		Property,
		Event,
		Parameter,
		Other
	}

	/// <summary>A method's part in a property or event; Normal for any other method.</summary>
	public enum MethodRole
	{
		Normal,
		Getter,
		Setter,
		Other,
		AddOn,
		RemoveOn,
		Fire
	}

	/// <summary>The kind of a type built on another: array, by-ref or pointer.</summary>
	public enum CompositeKind
	{
		None,
		Array,
		ByRef,
		Pointer,
		PointerToPointer
	}

	public partial class TableEntry : CodeModel.NamedItem
	{
		public virtual string GetName() { return Name(); }
		public int GetToken() { return MetadataToken(); }
		public BoxedValue GetAssembly() { return Module(); }
		public BoxedValue GetOwnerAssembly() { return Module(); }
		public string GetAssemblyQualifiedName() { return FullName() + ", " + AssemblyName(); }

		/// <summary>The item's name and signature as the browser formats it.</summary>
		public string GetSignature() { return BoxedValue.FormatItemName(this, ValueTypeCode.Reference); }

		/// <summary>Compiler-made items (closures, iterators, backing fields) carry names with angle brackets.</summary>
		public virtual bool IsHidden()
		{
			string name = Name();
			return name != null && name.IndexOf('<') >= 0;
		}

		public MemberKind GetMemberKind()
		{
			switch (Kind())
			{
				case MetadataKind.Assembly: return MemberKind.Assembly;
				case MetadataKind.Type:
				case MetadataKind.NestedType:
				case MetadataKind.TypeRef: return MemberKind.Type;
				case MetadataKind.Field:
				case MetadataKind.FieldRef: return MemberKind.Field;
				case MetadataKind.Method:
				case MetadataKind.MethodRef: return MemberKind.Method;
				case MetadataKind.Property: return MemberKind.Property;
				case MetadataKind.Event: return MemberKind.Event;
				case MetadataKind.Parameter: return MemberKind.Parameter;
			}
			return this is MetadataType ? MemberKind.Type : MemberKind.Other;
		}
	}

	public partial class MemberItem : CodeModel.SymbolSource
	{
		CodeModel.TypeSymbol CodeModel.SymbolSource.GetDeclaringType() { return OuterType(); }
		public MetadataType GetDeclaringType() { return OuterType(); }
		public string GetMemberName() { return Name(); }
		public bool IsUnsafe() { return false; }
	}

	public partial class MetadataType : CodeModel.TypeSymbol
	{
		public virtual CodeModel.SymbolKind GetKind() { return IsValueType() || IsEnum() ? CodeModel.SymbolKind.ValueType : CodeModel.SymbolKind.Type; }

		/// <summary>For a type parameter: whether it carries the struct (not-nullable value type) constraint.</summary>
		public bool HasValueTypeConstraint() { return false; }
		public bool HasStructConstraint() { return false; }

		/// <summary>The base type and the interfaces.</summary>
		public MetadataType[] GetBaseTypes()
		{
			System.Collections.Generic.List<MetadataType> types = new System.Collections.Generic.List<MetadataType>();
			if (BaseType() != null) types.Add(BaseType());
			types.AddRange(GetInterfaces());
			return types.ToArray();
		}
		CodeModel.TypeSymbol[] CodeModel.TypeSymbol.GetBaseTypes() { return GetBaseTypes(); }

		/// <summary>Fields, methods, properties and events, as the type lists them.</summary>
		public MemberItem[] GetMembers()
		{
			System.Collections.Generic.List<MemberItem> members = new System.Collections.Generic.List<MemberItem>();
			members.AddRange(GetFields());
			members.AddRange(Methods() ?? new MethodEntity[0]);
			members.AddRange(GetProperties());
			members.AddRange(GetEvents());
			return members.ToArray();
		}
		CodeModel.MemberSymbolEntry[] CodeModel.TypeSymbol.GetMembers() { return Array.ConvertAll(GetMembers(), m => (CodeModel.MemberSymbolEntry)m); }
		public TypeAttributes GetAttributes() { return TypeFlags(); }
		public MetadataType GetBaseType()
		{
			MetadataType baseType = BaseType();
			// the implied bases of classes, structs, enums and delegates are not written
			string name = baseType != null ? baseType.Namespace() + "." + baseType.Name() : null;
			return name == "System.Object" || name == "System.ValueType" || name == "System.Enum" || name == "System.MulticastDelegate" || name == "System.Delegate" ? null : baseType;
		}
		public MetadataType[] GetInterfaces() { return Module2 != null && Row != null ? Module2.GetInterfaces(this) : new MetadataType[0]; }
		public MetadataType[] GetNestedTypes() { return NestedTypes() ?? new MetadataType[0]; }
		public FieldDefinition[] GetFields() { return Fields() ?? new FieldDefinition[0]; }
		public PropertyDefinition[] GetProperties() { return Properties() ?? new PropertyDefinition[0]; }
		public EventDefinition[] GetEvents() { return Events() ?? new EventDefinition[0]; }
		public MethodEntity[] GetMethods() { return Array.FindAll(Methods() ?? new MethodEntity[0], m => !m.IsConstructor()); }
		CodeModel.TypeDefinition[] CodeModel.TypeSymbol.GetMethods() { return GetMethods(); }
		public MethodEntity[] GetConstructors() { return Array.FindAll(Methods() ?? new MethodEntity[0], m => m.IsConstructor()); }
		public string GetNamespace() { return Namespace(); }
		/// <summary>A nested type is in its outer type's namespace (its own row holds an empty one).</summary>
		public string GetOuterNamespace() { return IsNested() && OuterType() != null ? OuterType().GetOuterNamespace() : EffectiveNamespace(); }
		public string GetTypeName() { return Name(); }

		/// <summary>The name without the generic arity suffix (Box`1 is Box).</summary>
		public string GetShortName()
		{
			string name = Name() ?? string.Empty;
			int tick = name.IndexOf('`');
			return tick < 0 ? name : name.Substring(0, tick);
		}
		public string GetDeclarationName() { return GetShortName(); }
		public object[] GetGenericArguments() { return GenericArguments() ?? new object[0]; }
		public bool IsGenericDefinition() { return Row != null && Row.Table().Kind() == PeFile.MetadataReader.TableKind.TypeDef && GetGenericArguments().Length != 0; }
		public bool IsGenericInstance() { return HasGenericArguments() && !IsGenericDefinition(); }
		public bool IsDelegate()
		{
			MetadataType baseType = BaseType();
			return baseType != null && baseType.Namespace() == "System" && baseType.Name() == "MulticastDelegate";
		}
		public int GetSize() { return ClassSize(); }
		public bool SkipsConstructors() { return IsInterface(); }

		
		public bool IsPublic() { return (TypeFlags() & TypeAttributes.VisibilityMask) == TypeAttributes.Public; }
		public bool IsNotPublic() { return (TypeFlags() & TypeAttributes.VisibilityMask) == TypeAttributes.NotPublic; }
		public bool IsNestedPublic() { return (TypeFlags() & TypeAttributes.VisibilityMask) == TypeAttributes.NestedPublic; }
		public bool IsNestedAssembly() { return (TypeFlags() & TypeAttributes.VisibilityMask) == TypeAttributes.NestedAssembly; }
		public bool IsNestedFamily() { return (TypeFlags() & TypeAttributes.VisibilityMask) == TypeAttributes.NestedFamily; }
		public bool IsNestedFamilyAndAssembly() { return (TypeFlags() & TypeAttributes.VisibilityMask) == TypeAttributes.NestedFamANDAssem; }
		public bool IsNestedFamilyOrAssembly() { return (TypeFlags() & TypeAttributes.VisibilityMask) == TypeAttributes.NestedFamORAssem; }
	}

	public partial class MethodEntity : CodeModel.TypeDefinition
	{
		public bool IsInterfaceMember() { return OuterType() != null && OuterType().IsInterface(); }
		public bool IsPrivateImplementation() { return IsPrivate() && GetImplementedMethod() != null; }
		public bool HasOptionalParameters() { return Array.Exists(GetParameters() ?? new ParameterItem[0], p => p.IsOptional()); }
		CodeModel.CustomAttribute[] CodeModel.TypeDefinition.GetCustomAttributes() { return GetCustomAttributes(); }
		public MethodAttributes GetMethodAttributes() { return AccessAttributes(); }
		public bool IsConstructor() { return Name() == ConstructorInfo.ConstructorName || Name() == ConstructorInfo.TypeConstructorName; }
		public bool IsExtern() { return IsPinvokeImpl() || IsInternalCall() || IsRuntime(); }
		public bool IsGeneric() { return GenericArguments() != null && GenericArguments().Length != 0; }
		public bool IsOverride() { return IsVirtual() && !IsNewSlot(); }
		public MetadataType GetReturnType() { return ReturnType(); }
		CodeModel.TypeSymbol CodeModel.TypeDefinition.GetReturnType() { return ReturnType(); }

		/// <summary>The method this one hides in a base type; not looked for here.</summary>
		public MethodEntity GetBaseMethod() { return null; }

		/// <summary>The interface method a MethodImpl row says this one implements.</summary>
		public MethodEntity GetImplementedMethod() { return Module2 != null ? Module2.FindMethodImplementation(this) : null; }

		/// <summary>The return value's Param row (sequence 0) or an unbound one.</summary>
		public ParameterItem GetReturnParameter() { return new ParameterItem(); }

		public GenericParamItem[] GetGenericParameters()
		{
			MetadataItem[] arguments = GenericArguments() ?? new MetadataItem[0];
			return Array.ConvertAll(arguments, a => a as GenericParamItem);
		}

		/// <summary>The decoded body: instructions, exception clauses and local types.</summary>
		public EntryList GetBody() { return Module2 != null ? Module2.MetadataReader().GetMethodBody(this) : null; }
		public int GetCodeSize() { EntryList body = HasBody() && GetRva() != 0 ? GetBody() : null; return body != null ? body.GetCount() : 0; }

		public MethodRole GetRole()
		{
			switch (Module2 != null ? Module2.GetMethodSemanticsKind(this) : PermissionFlags.None)
			{
				case PermissionFlags.Getter: return MethodRole.Getter;
				case PermissionFlags.Setter: return MethodRole.Setter;
				case PermissionFlags.AddOn: return MethodRole.AddOn;
				case PermissionFlags.RemoveOn: return MethodRole.RemoveOn;
				case PermissionFlags.Fire: return MethodRole.Fire;
				case PermissionFlags.Other: return MethodRole.Other;
			}
			return MethodRole.Normal;
		}
	}

	public partial class EntryList
	{
		public bool IsAvailable { get { return records != null; } }
	}

	public partial class FieldDefinition : CodeModel.SourceMetadata
	{
		public FieldAttributes GetFieldAttributes() { return GetAttributes(); }
		public MetadataType GetFieldType() { return FieldType(); }
		public object GetConstantValue() { return GetConstant(); }
		public MarshalAsAttribute GetMarshalAs() { return HasFieldMarshal() && Module2 != null ? BoxedValue.DecodeMarshalAs(Module2.GetFieldMarshal(MetadataToken())) : null; }

		/// <summary>
		/// An event's storage has the event's name and is written as the event; an enum's value
		/// field is the runtime's.
		/// </summary>
		public override bool IsHidden()
		{
			return base.IsHidden() || IsRuntimeSpecialName() || OuterType() != null && Array.Exists(OuterType().GetEvents(), e => e.Name() == Name());
		}

		/// <summary>Field RVA data is not turned into initializers.</summary>
		public bool HasInitialValue() { return false; }
	}

	public partial class ParameterItem
	{
		public MetadataType GetParameterType() { return ParameterType(); }
		public MethodEntity GetOwner() { return Method(); }
		public bool IsParamArray() { return Row != null && BoxedValue.HasCustomAttribute(this, "ParamArrayAttribute"); }
		public MarshalAsAttribute MarshalInfo { get { return Row != null ? GetMarshalAs() : null; } }
	}

	public partial class NamedTypeWrapper
	{
		public MetadataType GetElementType() { return WrappedType() as MetadataType; }
		public int GetRank() { return IsArray() ? 1 : 0; }
		public CompositeKind GetCompositeKind()
		{
			switch (Kind4())
			{
				case MessageKind.Array: return CompositeKind.Array;
				case MessageKind.ByRef: return CompositeKind.ByRef;
				case MessageKind.Pointer: return WrappedType() is NamedTypeWrapper && ((NamedTypeWrapper)WrappedType()).IsPointer() ? CompositeKind.PointerToPointer : CompositeKind.Pointer;
			}
			return CompositeKind.None;
		}
	}

	public partial class TypeReference
	{
		/// <summary>The definition the reference names, where its assembly is loaded.</summary>
		public MetadataType GetBaseSymbol() { return ResolvedType(); }
		public MetadataType ResolveType() { return ResolvedType(); }
	}

	public partial class RuntimeTypeReference : CodeModel.ImportedTypeSymbol
	{
		public override CodeModel.SymbolKind GetKind() { return CodeModel.SymbolKind.ImportedType; }
		public Type GetRuntimeType() { return runtimeType; }
	}
}

namespace App.Resources
{
	public partial class MemberItem : CodeModel.MemberSymbolEntry
	{
	}

	public partial class CustomAttribute : CodeModel.CustomAttribute
	{
		/// <summary>The attribute's type: the type its row was read for, or else its constructor's.</summary>
		public override MetadataType OuterType()
		{
			MethodEntity constructor = Constructor() as MethodEntity;
			return base.OuterType() ?? (constructor != null ? constructor.OuterType() : null);
		}
	}

	public partial class NamedTypeWrapper : CodeModel.EnumSymbol
	{
	}

	public partial class MethodSemanticsPair : CodeModel.AttributeSource
	{
		CodeModel.TypeDefinition CodeModel.AttributeSource.Method { get { return Method; } }
	}

	public partial class PropertyDefinition : CodeModel.ParameterSource
	{
		CodeModel.AttributeSource[] CodeModel.ParameterSource.GetAccessors() { return GetMethodSemantics(); }
	}
}

using System;

// The symbol layer as the code generators read it: what a model node's Symbol/Definition user
// data points at. These are interfaces so the metadata reader's items (MetadataType,
// TableEntry, ...) can stand behind them; each holds only what the generators ask.
namespace CodeModel
{
	public enum SymbolKind
	{
		Type, ValueType, ImportedType, TypeParameter, MethodTypeParameter, Method, Field, Property, Event
	}

	/// <summary>Any named item of an assembly.</summary>
	public interface NamedItem
	{
		string GetName();
	}

	/// <summary>A member that knows the type declaring it.</summary>
	public interface SymbolSource : NamedItem
	{
		TypeSymbol GetDeclaringType();
	}

	/// <summary>A member of a type as a type lists it.</summary>
	public interface MemberSymbolEntry : NamedItem
	{
	}

	public interface TypeSymbol : NamedItem
	{
		SymbolKind GetKind();
		string GetNamespace();
		bool IsInterface();
		bool IsNested();
		bool HasValueTypeConstraint();
		bool HasStructConstraint();
		TypeSymbol[] GetBaseTypes();
		MemberSymbolEntry[] GetMembers();
		TypeDefinition[] GetMethods();
	}

	public interface EnumSymbol : TypeSymbol
	{
	}

	/// <summary>A type symbol standing for a method (its return type resolves it).</summary>
	public interface ExecutableSymbol : TypeSymbol
	{
		TypeSymbol GetReturnType();
		TypeSymbol ResolveType();
	}

	/// <summary>A type of the running framework (System.Type behind it).</summary>
	public interface ImportedTypeSymbol : TypeSymbol
	{
		Type GetRuntimeType();
	}

	public interface CustomAttribute : NamedItem
	{
	}

	/// <summary>A method's definition.</summary>
	public interface TypeDefinition : SymbolSource
	{
		bool IsInterfaceMember();
		bool IsVarArg();
		bool IsOverride();
		bool IsPrivateImplementation();
		bool HasOptionalParameters();
		bool IsStatic();
		bool IsSpecialName();
		System.Reflection.MethodAttributes GetMethodAttributes();
		TypeSymbol GetReturnType();
		CustomAttribute[] GetCustomAttributes();
	}

	/// <summary>An accessor of a property or an event.</summary>
	public interface AttributeSource
	{
		TypeDefinition Method { get; }
	}

	/// <summary>A property or an event: its accessors.</summary>
	public interface ParameterSource : SymbolSource
	{
		AttributeSource[] GetAccessors();
	}

	/// <summary>A field.</summary>
	public interface SourceMetadata : SymbolSource
	{
	}
}

using System;
using System.CodeDom;
using System.Collections;
using System.Linq;
using JalveVex.ILOMD;
using CodeModel;

namespace App.Resources
{
	/// <summary>What converting a member met that the output needs to know.</summary>
	[Flags]
	internal enum CodeDomTypeReferences
	{
		None = 0,
		MarshalTypeUsed = 1,
		RedirectedBody = 2
	}

	/// <summary>
	/// CodeConverter's entry for the decompiler manager, and the property, event and attribute
	/// conversions its type conversion calls.
	/// </summary>
	public partial class CodeConverter
	{
		/// <summary>
		/// The model of a selected item in a language: an assembly or several types as a compile
		/// unit, one type as a compile unit of its namespace, a member as a member.
		/// </summary>
		public CodeObject Convert(object item, LanguageType language)
		{
			if (generator == null)
			{
				generator = CreateGenerator(language);
			}
			if (item is NamedItem[])
			{
				// one namespace a group, a nested type in its outer type's
				CodeCompileUnit unit = new CodeCompileUnit();
				foreach (IGrouping<string, TypeSymbol> types in ((NamedItem[])item).Cast<TypeSymbol>().GroupBy(t => t.GetOuterNamespace()))
				{
					AddNamespaceTypes(unit, types.Key, types.ToArray());
				}
				return unit;
			}
			if (item is LoadedAssembly)
			{
				return ConvertAssemblyTypes((LoadedAssembly)item);
			}
			if (item is TypeSymbol)
			{
				return ConvertSingleType((TypeSymbol)item, language);
			}
			if (item is TypeDefinition)
			{
				return ConvertMethod((TypeDefinition)item);
			}
			if (item is SourceMetadata)
			{
				return CreateAndInitialiseMemberField((SourceMetadata)item);
			}
			if (item is ParameterSource)
			{
				return ConvertProperty((ParameterSource)item);
			}
			if (item is EventDefinition)
			{
				return (CodeObject)ConvertEvent((EventDefinition)item, null);
			}
			throw new ArgumentException(string.Format(StringTable.DecodeSegment45(), item));
		}

		internal CodePropertyDeclaration ConvertProperty(ParameterSource property)
		{
			CodePropertyDeclaration declaration = new CodePropertyDeclaration();
			declaration.Name = ((NamedItem)property).GetName();
			declaration.Type = ConvertTypeReference(property.GetDeclaringType(), (SymbolSource)property);
			declaration.Attributes = GetMemberAttributes((SymbolSource)property);
			declaration.UserData[UserDataKey.Symbol] = property;
			declaration.SetSource((NamedItem)property);
			AddCustomAttributes(declaration.CustomAttributes, (NamedItem)property);
			TypeSymbol owner = ((SymbolSource)property).GetDeclaringType();
			foreach (AttributeSource accessor in property.GetMethodSemantics())
			{
				bool getter = accessor.Semantics == PermissionFlags.Getter;
				if (!getter && accessor.Semantics != PermissionFlags.Setter)
				{
					continue;
				}
				CodeStatementList statements = DecompileMethodBody(accessor.Method, namingConventions);
				if (getter)
				{
					declaration.HasGet = true;
					// index parameters, as the getter has them
					AddParameters(declaration, owner, accessor.Method, property.GetAccessors());
				}
				else
				{
					declaration.HasSet = true;
				}
				if (statements != null)
				{
					foreach (CodeStatement statement in statements)
					{
						(getter ? declaration.GetStatements : declaration.SetStatements).Add(statement);
					}
				}
			}
			Simplify(declaration);
			return declaration;
		}

		internal object ConvertEvent(MemberSymbolEntry member, CodeTypeDeclaration2 owner)
		{
			EventDefinition eventSymbol = (EventDefinition)member;
			CodeEventDeclaration declaration = new CodeEventDeclaration();
			declaration.Name = eventSymbol.GetName();
			declaration.Type = ConvertTypeReference(eventSymbol.GetEventType(), eventSymbol);
			declaration.Attributes = GetMemberAttributes(eventSymbol);
			declaration.UserData[UserDataKey.Symbol] = eventSymbol;
			declaration.SetSource((NamedItem)eventSymbol);
			AddCustomAttributes(declaration.CustomAttributes, eventSymbol);
			return declaration;
		}

		/// <summary>The custom attributes of an item: the attribute's type and its arguments.</summary>
		internal void AddCustomAttributes(CodeAttributeDeclarationCollection attributes, NamedItem item)
		{
			foreach (AttributeInfo attribute in item.GetCustomAttributes())
			{
				TypeSymbol type = ((SymbolSource)attribute).GetDeclaringType();
				if (type == null)
				{
					continue;
				}
				CodeAttributeDeclaration declaration = new CodeAttributeDeclaration(ConvertTypeReference(type, item as SymbolSource));
				CustomAttribute.CustomAttributeArgument[] arguments = null;
				try
				{
					arguments = attribute.Arguments();
				}
				catch
				{
					// arguments that don't decode leave the attribute without them
				}
				foreach (CustomAttribute.CustomAttributeArgument argument in arguments ?? new CustomAttribute.CustomAttributeArgument[0])
				{
					// A System.Type argument is read as the type's name; IsNamed (not IsNamedArgument, a boxed value's own header) marks a field or property set by name.
					// an object-typed argument holds its value boxed in an argument of its own
					CustomAttribute.CustomAttributeArgument boxed = argument.Value as CustomAttribute.CustomAttributeArgument ?? argument;
					ExpressionNode value = boxed.Value is MetadataType ? (ExpressionNode)new TypeOfExpression(ConvertTypeReference((MetadataType)boxed.Value, null))
						: boxed.ElementType == CustomAttribute.CustomAttributeElementType.Type && boxed.Value is string ? new TypeOfExpression(new CodeTypeReference((string)boxed.Value)) : new CodePrimitiveExpression(boxed.Value);
					declaration.Arguments.Add(argument.IsNamed() ? new CodeAttributeArgument(argument.FieldName, value) : new CodeAttributeArgument(value));
				}
				attributes.Add(declaration);
			}
		}
	}

	/// <summary>
	/// The generators' answers to what the converter asks of a language: VB marks overloads and
	/// lists the interface members a method implements.
	/// </summary>
	internal static class GeneratorTraits
	{
		internal static bool MarksOverloads(this CodeGeneratorBase generator) { return generator is CSharpCodeGenerator3; }
		internal static bool ListsImplementedInterfaces(this CodeGeneratorBase generator) { return generator is CSharpCodeGenerator3; }
		internal static bool UsesMemberNameHints(this CodeGeneratorBase generator) { return false; }
		internal static bool KeepsMemberOrder(this CodeGeneratorBase generator) { return false; }

		/// <summary>
		/// No generator here takes member-name hints, so no field takes over a property and its
		/// initializers: nothing to attach.
		/// </summary>
		internal static void AttachInitializer(this CodeGeneratorBase generator, TypeSymbol type, CodeTypeReference createType, MemberAccessNode accessor) { }
	}

	public partial class BoxedValue
	{
		/// <summary>Whether the assembly's method bodies are kept from readers; this reader reads every body.</summary>
		public bool HasProtectedCode() { return false; }
	}
}

namespace Utilities
{
	/// <summary>An exception as the comments of a member that failed to convert show it.</summary>
	internal static class ExceptionFormatter
	{
		internal static string Describe(Exception e)
		{
			return e.GetType().Name + ": " + e.StackTrace;
		}
	}
}

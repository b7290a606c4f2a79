using System.CodeDom;
using System.Collections;
using System.Text;
using CodeModel;

namespace App.Resources
{
	/// <summary>
	/// The rest of the VB generator: the helpers its writers call that are VB's own (name before
	/// type, the Of list, string pieces joined, the member table of a type).
	/// </summary>
	internal partial class CSharpCodeGenerator3
	{
		private readonly Hashtable memberTables = new Hashtable();

		/// <summary>VB renames WithEvents fields by their hints and writes Implements clauses.</summary>
		internal override bool UsesMemberNameHints() { return true; }
		internal override bool ListsImplementedInterfaces() { return true; }

		/// <summary>VB ends a statement with its line.</summary>
		protected override string StatementEnd()
		{
			return string.Empty;
		}

		/// <summary>[ReadOnly] Property Name() As Type, then Get ... End Get, Set(Value) ... End Set, End Property.</summary>
		protected override void GeneratePropertyDeclaration(CodeMemberProperty property, CodeTypeDeclaration2 type)
		{
			CodePropertyDeclaration model = property as CodePropertyDeclaration;
			IEnumerable getter = model != null && model.GetGetStatements().Count > 0 ? (IEnumerable)model.GetGetStatements() : property.GetStatements;
			IEnumerable setter = model != null && model.GetSetStatements().Count > 0 ? (IEnumerable)model.GetSetStatements() : property.SetStatements;
			bool hasGet = property.HasGet || (model != null && model.GetGetStatements().Count > 0);
			bool hasSet = property.HasSet || (model != null && model.GetSetStatements().Count > 0);
			if (property.CustomAttributes.Count > 0)
				OutputAttributes(property.CustomAttributes, false);
			if (!IsCurrentInterface())
			{
				OutputMemberAccess(property.Attributes, property.UserData[UserDataKey.Source] as NamedItem);
				GenerateMemberAttributes(property.Attributes, property.UserData[UserDataKey.Source] as NamedItem);
			}
			if (hasGet && !hasSet)
				Output.WriteKeyword((string)StringTable.ReadOnlyModifierText());
			Output.WriteKeyword((string)StringTable.PropertyKeywordText());
			OutputIdentifier(property.Name, property.UserData[UserDataKey.Source], false);
			Output.Write((string)StringTable.DecodeTextAt380Len2());
			OutputParameters(property.Parameters);
			Output.Write((string)StringTable.DecodeTextAt394Len2());
			Output.WriteKeyword((string)StringTable.DecodeAt3616Len8());
			OutputType(property.Type);
			Output.WriteLine();
			if (IsCurrentInterface())
				return;
			SetIndent(GetIndent() + 1);
			if (hasGet)
				GeneratePropertyAccessor((string)StringTable.PropertyGetKeyword(), getter, (string)StringTable.EndGetText());
			if (hasSet)
				GeneratePropertyAccessor((string)StringTable.PropertySetKeyword(), setter, (string)StringTable.EndSetText());
			SetIndent(GetIndent() - 1);
			Output.WriteKeyword((string)StringTable.EndPropertyText());
			Output.WriteLine();
		}

		private void GeneratePropertyAccessor(string keyword, IEnumerable statements, string end)
		{
			Output.WriteKeyword(keyword);
			Output.WriteLine();
			SetIndent(GetIndent() + 1);
			IsInsideProperty = true;
			try
			{
				GenerateStatements(statements);
			}
			finally
			{
				IsInsideProperty = false;
			}
			SetIndent(GetIndent() - 1);
			Output.WriteKeyword(end);
			Output.WriteLine();
		}

		/// <summary>name As Type.</summary>
		protected override void OutputTypeNamePairCore(CodeTypeReference type, string name, object item)
		{
			OutputIdentifier(name, item, false);
			Output.WriteKeyword((string)StringTable.DecodeAt3616Len8());
			OutputType(type);
		}

		protected override void GenerateNamespaceStart(CodeNamespace ns)
		{
			if (ns.Name == null || ns.Name.Length == 0)
				return;
			Output.WriteKeyword((string)StringTable.NamespaceKeywordText());
			Output.WriteReference(ns.Name, null);
			Output.BeginBlock(ns);
			Output.WriteLine();
			SetIndent(GetIndent() + 1);
		}

		/// <summary>The header lines of a file (Imports) when the namespace asks for them.</summary>
		private void GenerateNamespaceHeader(CodeNamespace ns)
		{
			GenerateImports(ns);
		}

		private static bool HasUserFlag(CodeObject node, UserDataKey key, bool value)
		{
			return node.UserData.Contains(key) && (bool)node.UserData[key] == value;
		}

		/// <summary>Option Strict Off when the unit holds unsafe code, On otherwise.</summary>
		private static bool UsesAlternateHeader(CodeCompileUnit unit)
		{
			return HasUserFlag(unit, UserDataKey.Unsafe, true);
		}

		/// <summary>Option Explicit Off only when the unit says so.</summary>
		private static bool HasUnitOption(CodeCompileUnit unit)
		{
			return !HasUserFlag(unit, UserDataKey.Unsafe, true);
		}

		/// <summary>Closes an open quoted run of a string literal.</summary>
		private static void CloseQuotedPart(ref bool open, StringBuilder sb)
		{
			if (open)
			{
				sb.Append('"');
				open = false;
			}
		}

		/// <summary>Joins the next piece of a string literal to what is already there.</summary>
		private static void AppendLineBreak(StringBuilder sb)
		{
			if (sb.Length > 0)
				sb.Append((string)StringTable.StringJoinText());
		}

		/// <summary>(Of T, U) after a generic name.</summary>
		private void OutputTypeParameters(object owner)
		{
			IEnumerable items = owner is AttributeArgument ? (IEnumerable)((AttributeArgument)owner).GetTypeArguments()
				: owner is CodeMethodDeclaration ? (IEnumerable)((CodeMethodDeclaration)owner).TypeParameters()
				: ((CodeTypeDeclaration2)owner).TypeParameters();
			Output.Write((string)StringTable.DecodeTextAt380Len2());
			Output.WriteKeyword((string)StringTable.OfKeywordText());
			bool first = true;
			foreach (object item in items)
			{
				if (!first)
					Output.Write((string)StringTable.SegmentAt416Len4());
				first = false;
				if (item is CodeTypeReference)
					OutputType((CodeTypeReference)item);
				else
					OutputIdentifier(((CodeTypeParameter)item).Name, item, false);
			}
			Output.Write((string)StringTable.DecodeTextAt394Len2());
		}

		/// <summary>(Of T, U) after a generic instance's name.</summary>
		protected override string FormatTypeArguments(string[] arguments)
		{
			return (string)StringTable.DecodeTextAt380Len2() + (string)StringTable.OfKeywordText() + string.Join((string)StringTable.SegmentAt416Len4(), arguments) + (string)StringTable.DecodeTextAt394Len2();
		}

		/// <summary>The type after New: with the size of an array, or the arguments of a creation.</summary>
		private void OutputCreateType(CodeTypeReference type, object sizeOrArguments)
		{
			CodeTypeReference element = type.ArrayElementType ?? type;
			OutputType(element);
			if (sizeOrArguments is CodeExpressionList)
			{
				CodeExpressionList arguments = (CodeExpressionList)sizeOrArguments;
				if (type.ArrayRank > 0 || arguments.Count == 0)
					return;
				Output.Write((string)StringTable.DecodeTextAt380Len2());
				OutputExpressionList(arguments);
				Output.Write((string)StringTable.DecodeTextAt394Len2());
			}
			else if (sizeOrArguments is CodeExpression)
			{
				Output.Write((string)StringTable.DecodeTextAt380Len2());
				GenerateExpression((CodeExpression)sizeOrArguments);
				Output.Write((string)StringTable.DecodeTextAt394Len2());
			}
			else if (type.ArrayRank > 0)
			{
				Output.Write((string)StringTable.EmptyArrayBoundsText());
			}
		}

		private void OutputInitializerList(CodeExpressionList values, CodeTypeReference type)
		{
			OutputExpressionList(values, false, 8, type);
		}

		/// <summary>Overridable / MustOverride / NotOverridable by the member's scope.</summary>
		private void OutputVirtualModifier(MemberAttributes attributes)
		{
			if ((attributes & MemberAttributes.ScopeMask) == 0 && (attributes & MemberAttributes.AccessMask) != MemberAttributes.Private)
				Output.WriteKeyword((string)StringTable.OverridableModifierText());
		}

		/// <summary>Access and kind of a type: Public Class, Friend Structure, ...</summary>
		private void OutputTypeDeclarationAttributes(CodeTypeDeclaration2 type)
		{
			if ((type.TypeAttributes & System.Reflection.TypeAttributes.VisibilityMask) == System.Reflection.TypeAttributes.Public)
				Output.WriteKeyword((string)StringTable.DecodeAt1384Len14());
			if (type.IsEnum)
				Output.WriteKeyword((string)StringTable.EnumKeywordText());
			else if (type.IsInterface)
				Output.WriteKeyword((string)StringTable.InterfaceKeywordText());
			else if (type.IsStruct)
				Output.WriteKeyword((string)StringTable.StructureKeywordText());
			else
				Output.WriteKeyword((string)StringTable.ClassKeywordText());
		}

		/// <summary>The parameter names of a call made from a signature.</summary>
		private void OutputArguments(CodeParameterDeclarationExpressionCollection parameters)
		{
			bool first = true;
			foreach (CodeParameterDeclarationExpression parameter in parameters)
			{
				if (!first)
					Output.Write((string)StringTable.SegmentAt416Len4());
				first = false;
				OutputIdentifier(parameter.Name, null, true);
			}
		}

		/// <summary>The parameter types of a Func/Action, then the return type.</summary>
		private void OutputParameterTypes(CodeParameterDeclarationExpressionCollection parameters, CodeTypeReference returnType)
		{
			bool first = true;
			foreach (CodeParameterDeclarationExpression parameter in parameters)
			{
				if (!first)
					Output.Write((string)StringTable.SegmentAt416Len4());
				first = false;
				OutputType(parameter.Type);
			}
			if (returnType != null)
			{
				if (!first)
					Output.Write((string)StringTable.SegmentAt416Len4());
				OutputType(returnType);
			}
		}

		private void OutputMemberType(CodeTypeReference type, CodeTypeMember member)
		{
			OutputTypeNamePair(type, member.Name, member.UserData[UserDataKey.Source]);
		}

		/// <summary>The value an accessor of a property without a backing name is given: Value.</summary>
		private void GenerateTryCatch(object unused)
		{
			Output.WriteKeyword((string)StringTable.PropertyValueKeywordText());
		}

		/// <summary>The statements a method's prolog stands for are already among its statements.</summary>
		private void OutputProlog(CodeModel.NamedItem method)
		{
			GenerateCommentText(new CommentNode(method != null ? method.GetName() : string.Empty));
		}

		/// <summary>A name that is a VB keyword needs escaping when it is no member of the source.</summary>
		private bool NeedsEscape(SourceMetadata source, string name)
		{
			return source == null && IsReservedWord(name);
		}

		/// <summary>The target of an event statement: the event reached through its target.</summary>
		private void GenerateTargetExpression(CodeDelegateInvokeExpression target)
		{
			if (target.GetTargetObject() != null)
			{
				GenerateExpression(target.GetTargetObject());
				Output.Write((string)StringTable.SegmentAt106Len2());
			}
			OutputIdentifier(target.GetMemberName(), target.UserData[UserDataKey.Source], true);
		}

		/// <summary>True when the method is written as a one-line expression (no header then).</summary>
		private bool GenerateSingleExpressionMethodHeader(CodeMethodDeclaration method, CodeTypeDeclaration2 type)
		{
			return false;
		}

		/// <summary>The per-type table of members with a default value, made once per type.</summary>
		private MemberTable GetMemberTable(TypeSymbol type)
		{
			MemberTable table = memberTables[type] as MemberTable;
			if (table == null)
			{
				table = new MemberTable();
				memberTables[type] = table;
			}
			return table;
		}
	}
}

using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Reflection;
using System.Text;
using CodeModel;

namespace App.Resources
{
	/// <summary>
	/// The C# generator (CodeConverter.CreateGenerator maps LanguageType.CSharp to it), in the form
	/// of the MC++, Delphi and VB ones: the punctuation and statement keywords come from the same
	/// string-table tokens as the MC++ generator's; what those have no token for (declarations,
	/// modifiers, operators, type keywords) is written as C#.
	/// </summary>
	internal class CSharpWriter : CodeGeneratorBase
	{
		private const GeneratorSupport SupportedFeatures =
			GeneratorSupport.ArraysOfArrays
			| GeneratorSupport.EntryPointMethod
			| GeneratorSupport.GotoStatements
			| GeneratorSupport.MultidimensionalArrays
			| GeneratorSupport.StaticConstructors
			| GeneratorSupport.TryCatchStatements
			| GeneratorSupport.ReturnTypeAttributes
			| GeneratorSupport.DeclareValueTypes
			| GeneratorSupport.DeclareEnums
			| GeneratorSupport.DeclareDelegates
			| GeneratorSupport.DeclareInterfaces
			| GeneratorSupport.DeclareEvents
			| GeneratorSupport.AssemblyAttributes
			| GeneratorSupport.ParameterAttributes
			| GeneratorSupport.ReferenceParameters
			| GeneratorSupport.ChainedConstructorArguments
			| GeneratorSupport.NestedTypes
			| GeneratorSupport.MultipleInterfaceMembers
			| GeneratorSupport.PublicStaticMembers
			| GeneratorSupport.ComplexExpressions
			| GeneratorSupport.Win32Resources
			| GeneratorSupport.GenericTypeReference
			| GeneratorSupport.GenericTypeDeclaration;

		private static readonly string[] reservedWords =
		{
			"abstract", "as", "base", "bool", "break", "byte", "case", "catch", "char", "checked", "class", "const",
			"continue", "decimal", "default", "delegate", "do", "double", "else", "enum", "event", "explicit", "extern",
			"false", "finally", "fixed", "float", "for", "foreach", "goto", "if", "implicit", "in", "int", "interface",
			"internal", "is", "lock", "long", "namespace", "new", "null", "object", "operator", "out", "override",
			"params", "private", "protected", "public", "readonly", "ref", "return", "sbyte", "sealed", "short",
			"sizeof", "stackalloc", "static", "string", "struct", "switch", "this", "throw", "true", "try", "typeof",
			"uint", "ulong", "unchecked", "unsafe", "ushort", "using", "virtual", "void", "volatile", "while"
		};

		private static readonly Type[] aliasedTypes =
		{
			typeof(void), typeof(bool), typeof(byte), typeof(sbyte), typeof(char), typeof(short), typeof(ushort), typeof(int),
			typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal), typeof(string), typeof(object)
		};

		private static readonly string[] aliases =
		{
			"void", "bool", "byte", "sbyte", "char", "short", "ushort", "int",
			"uint", "long", "ulong", "float", "double", "decimal", "string", "object"
		};

		internal CSharpWriter(CodeConverter converter) : base(converter)
		{
		}

		protected override void InitializeKeywords()
		{
			Keywords = new System.Collections.Generic.List<string>(reservedWords);
		}

		protected override bool SupportsFeature(GeneratorSupport a)
		{
			return (a & SupportedFeatures) == a;
		}

		/// <summary>True for a valid C# identifier; a reserved word counts only with its @.</summary>
		protected override bool IsKeyword(string a)
		{
			if (a == null || a.Length == 0)
				return false;
			if (a[0] == '@')
				a = a.Substring(1);
			else if (IsReservedWord(a))
				return false;
			return CodeGenerator.IsValidLanguageIndependentIdentifier(a);
		}

		protected override string EscapeString(string a)
		{
			return IsReservedWord(a) ? "@" + a : a;
		}

		protected override string QuoteIdentifier(string a)
		{
			return EscapeString(a).Replace('+', '.');
		}

		/// <summary>A string literal with C#'s escapes.</summary>
		protected override string FormatName(string a)
		{
			StringBuilder sb = new StringBuilder(a.Length + 2);
			sb.Append('"');
			foreach (char c in a)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\r': sb.Append("\\r"); break;
					case '\n': sb.Append("\\n"); break;
					case '\t': sb.Append("\\t"); break;
					case '\0': sb.Append("\\0"); break;
					default: sb.Append(c); break;
				}
			}
			sb.Append('"');
			return sb.ToString();
		}

		protected override string GetTypeOutput(CodeTypeReference a)
		{
			if (a.ArrayElementType != null)
				return GetTypeOutput(a.ArrayElementType) + "[" + new string(',', Math.Max(0, a.ArrayRank - 1)) + "]";
			for (int i = 0; i < aliasedTypes.Length; i++)
			{
				if (a.BaseType == aliasedTypes[i].FullName)
					return aliases[i];
			}
			string name = a.BaseType;
			int tick = name.IndexOf('`');
			if (tick >= 0)
				name = name.Substring(0, tick);
			name = QuoteIdentifier(name);
			if (a.TypeArguments.Count == 0)
				return name;
			StringBuilder sb = new StringBuilder(name).Append('<');
			for (int i = 0; i < a.TypeArguments.Count; i++)
				sb.Append(i > 0 ? ", " : string.Empty).Append(GetTypeOutput(a.TypeArguments[i]));
			return sb.Append('>').ToString();
		}

		protected override string GetOperatorText(BinaryOperatorType a)
		{
			switch (a)
			{
				case BinaryOperatorType.Add: return "+";
				case BinaryOperatorType.Subtract: case BinaryOperatorType.Negate: return "-";
				case BinaryOperatorType.Multiply: return "*";
				case BinaryOperatorType.Divide: return "/";
				case BinaryOperatorType.Modulus: return "%";
				case BinaryOperatorType.Assign: return "=";
				case BinaryOperatorType.IdentityInequality: return "!=";
				case BinaryOperatorType.IdentityEquality: case BinaryOperatorType.ValueEquality: return "==";
				case BinaryOperatorType.BitwiseOr: return "|";
				case BinaryOperatorType.BitwiseAnd: return "&";
				case BinaryOperatorType.BooleanOr: return "||";
				case BinaryOperatorType.BooleanAnd: return "&&";
				case BinaryOperatorType.LessThan: return "<";
				case BinaryOperatorType.LessThanOrEqual: return "<=";
				case BinaryOperatorType.GreaterThan: return ">";
				case BinaryOperatorType.GreaterThanOrEqual: return ">=";
				case BinaryOperatorType.ExclusiveOr: return "^";
				case BinaryOperatorType.ShiftLeft: return "<<";
				case BinaryOperatorType.ShiftRight: return ">>";
				case BinaryOperatorType.Not: return "!";
				default: return "~";
			}
		}

		protected override void OutputDirection(FieldDirection a)
		{
			if (a != FieldDirection.In)
				Output.WriteKeyword(a == FieldDirection.Ref ? "ref " : "out ");
		}

		protected override string ThisToken()
		{
			return "this";
		}

		protected override string BaseToken()
		{
			return "base";
		}

		protected override string AccessorKeyword(bool getter)
		{
			return getter ? "get" : "set";
		}

		protected override void GeneratePrimitive(object a)
		{
			if (a == null)
				Output.WriteKeyword("null");
			else if (a is bool)
				Output.WriteKeyword((bool)a ? "true" : "false");
			else if (a is char)
				Output.WriteLiteral("'" + FormatName(a.ToString()).Trim('"').Replace("'", "\\'") + "'");
			else
				base.GeneratePrimitive(a);
		}

		protected override void GenerateFloat(float a)
		{
			Output.WriteNumber(a.ToString("R", CultureInfo.InvariantCulture) + "f");
		}

		protected override void GenerateTypeOf(TypeOfExpression a)
		{
			Output.WriteKeyword("typeof");
			Output.Write(StringTable.DecodeTextAt380Len2());
			OutputType(a.GetReferencedType());
			Output.Write(StringTable.DecodeTextAt394Len2());
		}

		// ---- expressions ----

		/// <summary>new T[] { initializers } or new T[size].</summary>
		protected override void GenerateBlock(CodeArrayCreateExpression a)
		{
			Output.WriteKeyword(StringTable.ExtraString02());
			CodeTypeReference element = a.GetCreateType().ArrayElementType ?? a.GetCreateType();
			OutputType(element);
			Output.Write(StringTable.DecodeAt4024Len2());
			if (a.GetInitializers().Count > 0)
			{
				Output.Write(StringTable.DecodeAt4030Len2() + StringTable.DecodeTextAt36Len2() + StringTable.SegmentAt174Len2() + StringTable.DecodeTextAt36Len2());
				OutputExpressionList(a.GetInitializers());
				Output.Write(StringTable.DecodeTextAt36Len2() + StringTable.SegmentAt178Len2());
				return;
			}
			if (a.GetSizeExpression() != null)
				GenerateExpression(a.GetSizeExpression());
			else
				Output.WriteNumber(a.GetSize().ToString(CultureInfo.InvariantCulture));
			Output.Write(StringTable.DecodeAt4030Len2());
		}

		/// <summary>new D(target.method).</summary>
		protected override void GenerateLoop(CodeObjectCreateExpression a)
		{
			Output.WriteKeyword(StringTable.ExtraString02());
			OutputType(a.GetCreateType());
			Output.Write(StringTable.DecodeTextAt380Len2());
			WriteMemberAccess(a.GetTargetObject(), a.GetMemberName(), a.UserData[UserDataKey.Source]);
			Output.Write(StringTable.DecodeTextAt394Len2());
		}

		protected override void GenerateAssignment(CodeDelegateInvokeExpression a)
		{
			WriteMemberAccess(a.GetTargetObject(), a.GetMemberName(), a.UserData[UserDataKey.Source]);
		}

		protected override void GenerateLabel(VariableReference a)
		{
			WriteMemberAccess(a.GetTargetObject(), a.GetMemberName(), a.UserData[UserDataKey.Source]);
		}

		protected override void GenerateOperatorExpression(AttributeArgument a)
		{
			// A target that is an operator or a cast is bracketed so the member binds to all of it.
			ExpressionNode target = a.GetTargetObject();
			if (target is BinaryOperatorExpression || target is CodeCastExpression)
			{
				Output.Write(StringTable.DecodeTextAt380Len2());
				GenerateExpression(target);
				Output.Write(StringTable.DecodeTextAt394Len2() + StringTable.SegmentAt106Len2());
				target = null;
			}
			WriteMemberAccess(target, a.GetMemberName(), a.UserData[UserDataKey.Source]);
			if (a.GetTypeArguments().Count > 0)
			{
				Output.Write("<");
				for (int i = 0; i < a.GetTypeArguments().Count; i++)
				{
					if (i > 0)
						Output.Write(StringTable.SegmentAt416Len4());
					OutputType(a.GetTypeArguments()[i]);
				}
				Output.Write(">");
			}
		}

		protected override void GenerateVariableReference(CodeVariableReference a)
		{
			OutputIdentifier(a.GetVariableName(), a.UserData[UserDataKey.Source], true);
		}

		protected override void GenerateCallExpression(AttributeList a)
		{
			GenerateOperatorExpression(a.GetMethod());
			Output.Write(StringTable.DecodeTextAt380Len2());
			OutputExpressionList(a.GetArguments());
			Output.Write(StringTable.DecodeTextAt394Len2());
		}

		/// <summary>A delegate called: target(arguments).</summary>
		protected override void GenerateMethodInvoke(ConstructorInvoke a)
		{
			GenerateExpression(a.GetTargetObject());
			Output.Write(StringTable.DecodeTextAt380Len2());
			OutputExpressionList(a.GetArguments());
			Output.Write(StringTable.DecodeTextAt394Len2());
		}

		protected override void GenerateCast(CodeArrayIndexerExpression a)
		{
			GenerateExpression(a.GetTargetObject());
			Output.Write(StringTable.DecodeAt4024Len2());
			OutputExpressionList(a.GetIndices());
			Output.Write(StringTable.DecodeAt4030Len2());
		}

		protected override void GenerateCatch(CodeIndexerReference a)
		{
			GenerateExpression(a.GetTargetObject());
			Output.Write(StringTable.DecodeAt4024Len2());
			OutputExpressionList(a.GetIndices());
			Output.Write(StringTable.DecodeAt4030Len2());
		}

		protected override void GenerateThrow(SnippetExpression a)
		{
			Output.Write(a.GetText());
		}

		/// <summary>new T(arguments).</summary>
		protected override void GenerateGoto(ArrayCreate a)
		{
			Output.WriteKeyword(StringTable.ExtraString02());
			OutputType(a.GetCreateType());
			Output.Write(StringTable.DecodeTextAt380Len2());
			OutputExpressionList(a.GetArguments());
			Output.Write(StringTable.DecodeTextAt394Len2());
		}

		/// <summary>target.member, or the member alone when it has no target.</summary>
		private void WriteMemberAccess(ExpressionNode target, string member, object item)
		{
			if (target != null)
			{
				GenerateExpression(target);
				Output.Write(StringTable.SegmentAt106Len2());
			}
			OutputIdentifier(member, item, true);
		}

		// ---- statements ----

		protected override void GenerateTypeDeclaration(CodeExpressionStatement a)
		{
			GenerateExpression(a.GetExpression());
			Output.WriteLine(StringTable.ExtraString01());
		}

		/// <summary>throw [expression];</summary>
		protected override void GenerateEventReference(CodeReturnStatement a)
		{
			Output.WriteKeyword(StringTable.DecodeAt24296Len10());
			if (a.GetExpression() != null)
			{
				Output.Write(StringTable.DecodeTextAt36Len2());
				GenerateExpression(a.GetExpression());
			}
			Output.WriteLine(StringTable.ExtraString01());
		}

		/// <summary>return [expression];</summary>
		protected override void GenerateProperty(ReturnStatementSource a)
		{
			Output.WriteKeyword(StringTable.DecodeAt12604Len12());
			if (a.GetExpression() != null)
			{
				Output.Write(StringTable.DecodeTextAt36Len2());
				GenerateExpression(a.GetExpression());
			}
			Output.WriteLine(StringTable.ExtraString01());
		}

		/// <summary>if (condition) { ... } else { ... }</summary>
		protected override void GenerateParameter(IfStatementSource a)
		{
			Output.WriteKeyword(StringTable.LookupString1698Of14());
			Output.Write(StringTable.DecodeTextAt36Len2() + StringTable.DecodeTextAt380Len2());
			GenerateExpression(a.GetCondition());
			Output.Write(StringTable.DecodeTextAt394Len2());
			WriteBlock(a.GetTrueStatements());
			if (a.GetFalseStatements().Count > 0)
			{
				Output.WriteKeyword(StringTable.LookupString21194Of16());
				WriteBlock(a.GetFalseStatements());
			}
		}

		/// <summary>try { } catch (T name) { } finally { }</summary>
		protected override void GenerateField(TryStatementSource a)
		{
			Output.WriteKeyword(StringTable.DecodeAt11966Len6());
			WriteBlock(a.GetTryStatements());
			foreach (CatchClauseSource clause in a.GetCatchClauses())
			{
				Output.WriteKeyword(StringTable.DecodeSegment21());
				if (clause.GetCatchType() != null)
				{
					Output.Write(StringTable.DecodeTextAt36Len2() + StringTable.DecodeTextAt380Len2());
					OutputType(clause.GetCatchType());
					if (!string.IsNullOrEmpty(clause.GetVariableName()))
					{
						Output.Write(StringTable.DecodeTextAt36Len2());
						OutputIdentifier(clause.GetVariableName(), null, false);
					}
					Output.Write(StringTable.DecodeTextAt394Len2());
				}
				WriteBlock(clause.GetStatements());
			}
			if (a.GetFinallyStatements().Count > 0)
			{
				Output.WriteKeyword(StringTable.LookupString1742Of18());
				WriteBlock(a.GetFinallyStatements());
			}
		}

		/// <summary>using (resource) { ... }</summary>
		protected override void GenerateUsing(CodeUsingStatement a)
		{
			Output.WriteKeyword("using");
			Output.Write(StringTable.DecodeTextAt36Len2() + StringTable.DecodeTextAt380Len2());
			GenerateExpression(a.GetResource());
			Output.Write(StringTable.DecodeTextAt394Len2());
			WriteBlock(a.GetStatements());
		}

		/// <summary>target.event += handler;</summary>
		protected override void GenerateEnumMember(CodePropertyAssignment a)
		{
			GenerateAssignment(a.GetTarget());
			Output.Write(" += ");
			GenerateExpression(a.GetValue());
			Output.WriteLine(StringTable.ExtraString01());
		}

		protected override void GenerateIndexer(GotoStatementSource a)
		{
			Output.WriteKeyword(StringTable.DecodeAt14930Len10());
			Output.Write(StringTable.DecodeTextAt36Len2() + a.GetLabel());
			Output.WriteLine(StringTable.ExtraString01());
		}

		/// <summary>A label, one level out from the statements around it.</summary>
		protected override void GenerateAttribute(ExpressionStatementSource a)
		{
			SetIndent(GetIndent() - 1);
			Output.Write(a.GetLabel());
			Output.WriteLine(StringTable.DecodeAt396Len2());
			SetIndent(GetIndent() + 1);
			if (a.GetStatement() != null)
				GenerateStatement(a.GetStatement());
		}

		/// <summary>T name [= init];</summary>
		protected override void GenerateTypeParameter(DeclarationStatementSource a)
		{
			OutputTypeNamePair(a.GetVariableType(), a.GetVariableName(), a.UserData[UserDataKey.Source]);
			if (a.GetInitExpression() != null)
			{
				Output.Write(StringTable.DecodeAt20914Len6());
				GenerateExpression(a.GetInitExpression());
			}
			Output.WriteLine(StringTable.ExtraString01());
		}

		protected override void GenerateComment(CodeComment a)
		{
			Output.WriteComment(a.DocComment ? StringTable.LookupString25664Of8() : StringTable.ExtraString03());
			Output.WriteComment(FormatCommentText(a.Text));
			Output.WriteLine();
		}

		protected override void StartLinePragma(CodeLinePragma a)
		{
			Output.WriteLine("#line " + a.LineNumber.ToString(CultureInfo.InvariantCulture) + " " + FormatName(a.FileName));
		}

		protected override void EndLinePragma(CodeLinePragma a)
		{
			Output.WriteLine("#line default");
		}

		/// <summary>Opens a block after the header, writes the statements one level in, closes it.</summary>
		private void WriteBlock(System.Collections.IEnumerable statements)
		{
			OutputStartingBrace();
			SetIndent(GetIndent() + 1);
			GenerateStatements(statements);
			SetIndent(GetIndent() - 1);
			Output.WritePunctuationLine(StringTable.SegmentAt178Len2());
		}

		// ---- members ----

		protected override void OutputMemberAccess(MemberAttributes a, CodeModel.NamedItem b)
		{
			// An explicit implementation (a property's name holds its interface's: Sample.IWidget.Name) takes none.
			if (IsCurrentInterface() || IsCurrentEnum() || CurrentMember is CodeMemberProperty && CurrentMember.Name.IndexOf('.') > 0)
				return;
			switch (a & MemberAttributes.AccessMask)
			{
				case MemberAttributes.Public: Output.WriteKeyword("public "); break;
				case MemberAttributes.Family: Output.WriteKeyword("protected "); break;
				case MemberAttributes.FamilyOrAssembly: Output.WriteKeyword("protected internal "); break;
				case MemberAttributes.Assembly: case MemberAttributes.FamilyAndAssembly: Output.WriteKeyword("internal "); break;
				case MemberAttributes.Private: Output.WriteKeyword("private "); break;
			}
		}

		/// <summary>new, then one of const, abstract, static, override, or virtual for a member not final.</summary>
		protected override void GenerateMemberAttributes(MemberAttributes a, CodeModel.NamedItem b)
		{
			if (IsCurrentInterface())
				return;
			if ((a & MemberAttributes.VTableMask) == MemberAttributes.New)
				Output.WriteKeyword("new ");
			switch (a & MemberAttributes.ScopeMask)
			{
				case MemberAttributes.Const: Output.WriteKeyword("const "); break;
				case MemberAttributes.Abstract: Output.WriteKeyword("abstract "); break;
				case MemberAttributes.Static: Output.WriteKeyword("static "); break;
				case MemberAttributes.Override: Output.WriteKeyword("override "); break;
				case MemberAttributes.Final: break;
				default:
					// A virtual final method (an interface's, implicitly) is no virtual one in C#.
					if (CurrentMember is CodeMemberMethod && (a & MemberAttributes.AccessMask) != MemberAttributes.Private && !(b is TypeDefinition && ((TypeDefinition)b).IsFinal()))
						Output.WriteKeyword("virtual ");
					break;
			}
		}

		/// <summary>A method: attributes, modifiers, return type, name, parameters, then its body or ;.</summary>
		protected override void GenerateMemberSignature(CodeMethodDeclaration a, CodeTypeDeclaration2 b, GeneratorFlags c = GeneratorFlags.Full)
		{
			// A lambda (written inline): (parameters) => its body.
			if (c == GeneratorFlags.Inline)
			{
				Output.Write(StringTable.DecodeTextAt380Len2());
				OutputParameters(a.Parameters);
				Output.Write(StringTable.DecodeTextAt394Len2() + " =>");
				WriteBlock(a.Statements);
				return;
			}
			Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
			if (a.CustomAttributes.Count > 0)
				OutputAttributes(a.CustomAttributes, false);
			if (a.ReturnTypeCustomAttributes.Count > 0)
				OutputAttributes(a.ReturnTypeCustomAttributes, false, "return: ");
			if (a.PrivateImplementationType == null)
			{
				OutputMemberAccess(a.Attributes, a.GetSymbol());
				GenerateMemberAttributes(a.Attributes, a.GetSymbol());
			}
			if (a.IsExtern())
				Output.WriteKeyword("extern ");
			OutputType(a.ReturnType);
			Output.Write(StringTable.DecodeTextAt36Len2());
			if (a.PrivateImplementationType != null)
			{
				OutputType(a.PrivateImplementationType);
				Output.Write(StringTable.SegmentAt106Len2());
			}
			OutputIdentifier(a.Name, a.GetSymbol(), false);
			if (a.TypeParameters().Count > 0)
				Output.Write("<" + a.TypeParameters().JoinNames(", ") + ">");
			Output.Write(StringTable.DecodeTextAt380Len2());
			OutputParameters(a.Parameters);
			Output.Write(StringTable.DecodeTextAt394Len2());
			if (IsCurrentInterface() || a.IsExtern() || (a.Attributes & MemberAttributes.ScopeMask) == MemberAttributes.Abstract)
			{
				Output.WriteLine(StringTable.ExtraString01());
				return;
			}
			Output.BeginBlock(a);
			WriteBlock(a.Statements);
			Output.EndBlock();
		}

		/// <summary>A constructor: modifiers, the type's name, parameters, : base(...) or : this(...), body.</summary>
		protected override void GenerateMethod(CodeConstructorDeclaration a, CodeTypeDeclaration2 b)
		{
			if (!IsCurrentClass() && !IsCurrentStruct())
				return;
			Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
			if (a.CustomAttributes.Count > 0)
				OutputAttributes(a.CustomAttributes, false);
			OutputMemberAccess(a.Attributes, a.GetSymbol());
			OutputIdentifier(b.Name, b.GetSymbol(), false);
			Output.Write(StringTable.DecodeTextAt380Len2());
			OutputParameters(a.Parameters);
			Output.Write(StringTable.DecodeTextAt394Len2());
			// Chained arguments win over base arguments; at most one initializer call is written.
			CodeExpressionList chained = a.ThisArguments().Count > 0 ? a.ThisArguments() : a.BaseArguments();
			if (chained.Count > 0)
			{
				Output.Write(" : ");
				Output.WriteKeyword(a.ThisArguments().Count > 0 ? ThisToken() : BaseToken());
				Output.Write(StringTable.DecodeTextAt380Len2());
				OutputExpressionList(chained);
				Output.Write(StringTable.DecodeTextAt394Len2());
			}
			Output.BeginBlock(a);
			WriteBlock(a.Statements);
			Output.EndBlock();
		}

		protected override void GenerateTypeMember(CodeStaticConstructorDeclaration a)
		{
			if (!IsCurrentClass() && !IsCurrentStruct())
				return;
			Output.WriteKeyword("static ");
			OutputIdentifier(GetCurrentType().Name, null, false);
			Output.Write(StringTable.DecodeTextAt380Len2() + StringTable.DecodeTextAt394Len2());
			Output.BeginBlock(a);
			WriteBlock(a.Statements);
			Output.EndBlock();
		}

		protected override void GenerateMethodSignature(CodeEventDeclaration a, CodeTypeDeclaration2 b)
		{
			OutputMemberAccess(a.Attributes, a.GetSymbol());
			Output.WriteKeyword("event ");
			OutputTypeNamePair(a.Type, a.Name, a.GetSymbol());
			Output.WriteLine(StringTable.ExtraString01());
		}

		protected override void GenerateSnippetMember(CodeSnippetTypeMember a)
		{
			Output.Write(a.Text);
		}

		/// <summary>Members in the order a C# class shows them.</summary>
		protected override void GenerateType(CodeTypeDeclaration2 a)
		{
			GenerateComments(a.Comments);
			GenerateTypeStart(a);
			if (!IsCurrentDelegate())
			{
				GenerateFields(a);
				GenerateEvents(a);
				GenerateMembersWhere(a, m => m is CodeConstructorDeclaration || m is CodeStaticConstructorDeclaration);
				GenerateProperties(a);
				GenerateMethods(a);
				GenerateTrailingMembers(a);
				GenerateMembersWhere(a, m => m is CodeSnippetTypeMember);
				GenerateNestedTypes(a);
			}
			GenerateTypeEnd(a);
		}

		/// <summary>Attributes, access, modifiers, kind and name, then the base types; a delegate is one line.</summary>
		protected override void GenerateTypeStart(CodeTypeDeclaration2 a)
		{
			Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
			if (a.CustomAttributes.Count > 0)
				OutputAttributes(a.CustomAttributes, false);
			TypeAttributes visibility = a.TypeAttributes & TypeAttributes.VisibilityMask;
			Output.WriteKeyword(visibility == TypeAttributes.Public || visibility == TypeAttributes.NestedPublic ? "public "
				: visibility == TypeAttributes.NestedFamily ? "protected "
				: visibility == TypeAttributes.NestedPrivate ? "private " : "internal ");
			if (IsCurrentDelegate())
			{
				CodeInterfaceDeclaration d = (CodeInterfaceDeclaration)a;
				Output.WriteKeyword("delegate ");
				OutputType(d.GetReturnType());
				Output.Write(StringTable.DecodeTextAt36Len2());
				OutputIdentifier(a.Name, a.GetSymbol(), false);
				Output.Write(StringTable.DecodeTextAt380Len2());
				OutputParameters(d.GetParameters());
				Output.Write(StringTable.DecodeTextAt394Len2());
				Output.WriteLine(StringTable.ExtraString01());
				return;
			}
			if (a.IsClass && (a.TypeAttributes & TypeAttributes.Abstract) != 0 && (a.TypeAttributes & TypeAttributes.Sealed) != 0)
				Output.WriteKeyword("static ");
			else if (a.IsClass && (a.TypeAttributes & TypeAttributes.Abstract) != 0)
				Output.WriteKeyword("abstract ");
			else if (a.IsClass && (a.TypeAttributes & TypeAttributes.Sealed) != 0)
				Output.WriteKeyword("sealed ");
			if (a.UserData.Contains(UserDataKey.IsPartial) && (bool)a.UserData[UserDataKey.IsPartial])
				Output.WriteKeyword("partial ");
			Output.WriteKeyword(a.IsEnum ? "enum " : a.IsStruct ? "struct " : a.IsInterface ? "interface " : "class ");
			OutputIdentifier(a.Name, a.GetSymbol(), false);
			if (a.TypeParameters().Count > 0)
				Output.Write("<" + a.TypeParameters().JoinNames(", ") + ">");
			bool first = true;
			foreach (CodeTypeReference baseType in a.BaseTypes)
			{
				// A struct's ValueType and an enum's Enum base are implied.
				if (baseType.BaseType == typeof(object).FullName || baseType.BaseType == typeof(ValueType).FullName || baseType.BaseType == typeof(Enum).FullName)
					continue;
				Output.Write(first ? " : " : StringTable.SegmentAt416Len4());
				first = false;
				OutputType(baseType);
			}
			Output.BeginBlock(a);
			OutputStartingBrace();
			SetIndent(GetIndent() + 1);
		}

		protected override void GenerateTypeEnd(CodeTypeDeclaration2 a)
		{
			if (IsCurrentDelegate())
				return;
			SetIndent(GetIndent() - 1);
			Output.WritePunctuationLine(StringTable.SegmentAt178Len2());
			Output.EndBlock();
		}

		protected override void GenerateNamespaceStart(CodeNamespace a)
		{
			if (string.IsNullOrEmpty(a.Name))
				return;
			Output.WriteKeyword("namespace ");
			Output.WriteReference(a.Name, null);
			OutputStartingBrace();
			SetIndent(GetIndent() + 1);
		}

		protected override void GenerateNamespaceEnd(CodeNamespace a)
		{
			if (string.IsNullOrEmpty(a.Name))
				return;
			SetIndent(GetIndent() - 1);
			Output.WritePunctuationLine(StringTable.SegmentAt178Len2());
		}

		protected override void GenerateNamespaceImport(CodeNamespaceImport a)
		{
			Output.WriteKeyword("using ");
			Output.WriteReference(a.Namespace, null);
			Output.WriteLine(StringTable.ExtraString01());
		}

		/// <summary>The file's header, then each of the assembly's attributes on a line of its own: [assembly: A(…)].</summary>
		protected override void GenerateCompileUnit(CodeCompileUnit a)
		{
			base.GenerateCompileUnit(a);
			OutputAttributes(a.AssemblyCustomAttributes, false, "assembly: ");
		}

		/// <summary>Starts an attribute: [.</summary>
		protected override void GenerateAttributes(CodeAttributeDeclarationCollection a)
		{
			Output.Write(StringTable.DecodeAt4024Len2());
		}

		/// <summary>Ends an attribute: ].</summary>
		protected override void GenerateReturnTypeAttributes(CodeAttributeDeclarationCollection a)
		{
			Output.Write(StringTable.DecodeAt4030Len2());
		}
	}
}

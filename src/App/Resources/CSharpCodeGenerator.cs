/*
 * Turns a CodeDOM-style tree of types, members, statements and expressions into C# source text,
 * writing through Output and, for array initializers, a separate preambleWriter. Each namespace is
 * walked twice: GenerateNamespace sets currentPass to 1 and then 2, and calls GenerateTypes for
 * each. In pass 1 the type methods write the type headers, braces and member declarations. In pass
 * 2 they write no headers; instead they build typePath so member and constructor bodies can be
 * written with a qualified name. Every literal token comes from StringTable, and several
 * separators are chosen by asking IsValueTypeSymbol whether a target resolves to a value type.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Collections.Generic;

namespace App.Resources
{
	internal partial class CSharpCodeGenerator : CodeGeneratorBase
	{
		private const int LineWidth = (int)0x50;
		// The base set of features that are supported by this code generator.
		private const GeneratorSupport SupportedFeatures = 
				GeneratorSupport.EntryPointMethod 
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
				| GeneratorSupport.NestedTypes
				| GeneratorSupport.MultipleInterfaceMembers
				| GeneratorSupport.PublicStaticMembers
				| GeneratorSupport.ComplexExpressions
				| GeneratorSupport.Win32Resources;

		private const int InlineLimit = 15;
		private static string specialName = StringTable.LookupString21014Of58();

		private bool optionFlag;
		private bool inlineStatement;
		private int pendingCount;
		/// <summary>
		/// Which of the two walks GenerateNamespace is running: 1 writes declarations inside type
		/// bodies, 2 writes qualified member definitions; many methods branch on it, so it must be
		/// set before GenerateTypes is called.
		/// </summary>
		protected int currentPass;
		/// <summary>
		/// Reset to 0 by GenerateMemberSignature for every member, and by GenerateNamespace before
		/// pass 2.
		/// </summary>
		protected int memberLevel;

		/// <summary>
		/// Written after a type's closing line in pass 1 and cleared at each type start, so it
		/// never carries over from one type to the next.
		/// </summary>
		private string typeTrailer;
		/// <summary>
		/// Names of the enclosing types during pass 2, joined with the separator from
		/// LookupString986Of4; GenerateTypeStart appends a name and GenerateTypeEnd drops the last
		/// one, so starts and ends must pair up.
		/// </summary>
		private string typePath;

		private Stack scopeStack = new Stack();
		private static bool initialized = false;
		private static readonly string[] basicTypeNames = new string[]
		{
			StringTable.DecodeTextAt21478Len22(),
			StringTable.DecodeTextAt6486Len28(),
			StringTable.DecodeTextAt5778Len22(),
			StringTable.DecodeTextAt5386Len24(),
			StringTable.DecodeTextAt4984Len22(),
			StringTable.DecodeAt4426Len28(),
			StringTable.DecodeTextAt3872Len26(),
			StringTable.DecodeTextAt3422Len26(),
			StringTable.DecodeTextAt2864Len24(),
			StringTable.DecodeTextAt2504Len26(),
			StringTable.DecodeTextAt1854Len24(),
			StringTable.DecodeTextAt1464Len26(),
			StringTable.DecodeTextAt14330Len26(),
			StringTable.DecodeTextAt24306Len24(),
			StringTable.DecodeTextAt656Len26(),
			StringTable.DecodeTextAt94Len26()
		};

		internal CSharpCodeGenerator(CodeConverter converter) : base(converter)
		{
			// Both start empty so the first pass-2 type start assigns the name directly instead of
			// appending a separator.
			typeTrailer = "";
			typePath = "";
			// preambleWriter receives the temporary array declarations written by GenerateBlock;
			// secondaryWriter is created here as well.
			preambleWriter = new CodeModel.SourceWriter();
			secondaryWriter = new CodeModel.SourceWriter();
		}

		protected override string FormatName(string a)
		{
			// Every formatted name goes through EscapeIdentifier.
			return EscapeIdentifier(a);
		}

		internal enum OutputStage
		{
			None = 0,
			Opening = 1,
			Body = 3,
			Closing = 4,
			Finished = 5,
		}

		/// <summary>
		/// Decides whether a resolved symbol behaves as a value type. A method is judged by its
		/// return type, reached through a recursive call. An imported type is judged by its runtime
		/// Type.IsValueType. A value-type symbol is always true. A type parameter counts only when
		/// it carries a value-type or struct constraint. Null and every other kind give false, so
		/// callers fall back to the reference-type separator.
		/// </summary>
		private static bool IsValueTypeSymbol(CodeModel.TypeSymbol a)
		{
			if (a == null) return false;
			switch (a.GetKind())
			{
				case CodeModel.SymbolKind.Method: 
					return IsValueTypeSymbol(((CodeModel.ExecutableSymbol)a).GetReturnType());
				case CodeModel.SymbolKind.ImportedType:
					return ((CodeModel.ImportedTypeSymbol)a).GetRuntimeType().IsValueType;
				case CodeModel.SymbolKind.ValueType:
					return true;
				case CodeModel.SymbolKind.TypeParameter:
				case CodeModel.SymbolKind.MethodTypeParameter:
					return a.HasValueTypeConstraint() || a.HasStructConstraint();
				default: return false;
			}
		}
		
		protected override void GenerateBlock(CodeArrayCreateExpression a)
		{			
			CodeExpressionList common = a.GetInitializers();
			// For an array type the element type is resolved, otherwise the create type itself, so
			// the value-type test below looks at what the elements are.
			System.CodeDom.CodeTypeReference type = a.GetCreateType().ArrayElementType != null ? a.GetCreateType().ArrayElementType : a.GetCreateType();
			var vt = ResolveType(type);
			// With initializers, a temporary array is declared in preambleWriter with a length
			// equal to the initializer count. Output then gets one line per initializer, built
			// from the temp name, the index x and that element's expression, and finally the temp
			// name as the value of the expression. For example, three initializers give a length
			// of 3, lines for indices 0, 1 and 2, and then the temp name.
			if (common.Count > 0)
			{
				string tempName = NewTempName();
				string str = GetTypeOutput(a.GetCreateType());
				// The extra StringTable suffix is added only when the element type resolves and is
				// not a value type; an unresolved type gets no suffix.
				if (vt != null && !IsValueTypeSymbol(vt))
					str += StringTable.DecodeAt7408Len2();
				preambleWriter.WriteReference(str, ResolveType(a.GetCreateType()));

				preambleWriter.Write(StringTable.DecodeTextAt36Len2());
				preambleWriter.WriteReference(tempName, null);
				preambleWriter.Write(StringTable.DecodeSegment29());

				preambleWriter.WriteKeyword(StringTable.DecodeAt17736Len6());
				preambleWriter.WriteReference(str, ResolveType(a.GetCreateType()));
				preambleWriter.Write(StringTable.DecodeAt4024Len2() + common.Count.ToString() + StringTable.DecodeSegment30());
				for(int x=0; x<common.Count; x++)
				{
					Output.WriteReference(tempName, null);					
					Output.Write(StringTable.DecodeAt4024Len2() + x.ToString() + StringTable.DecodeSegment31());
					GenerateExpression(common.ItemAt(x));
					Output.Write(StringTable.ExtraString01());
				}
				Output.Write(tempName);
			}
			else
			{
				Output.WriteKeyword(StringTable.ExtraString02());
				
				OutputType(a.GetCreateType());				
				Output.Write(StringTable.DecodeAt4024Len2());
				if (a.GetSizeExpression() != null) 
				{
					GenerateExpression(a.GetSizeExpression());
				}
				else
				{
					Output.Write(a.GetSize().ToString());
				}
				Output.Write(StringTable.DecodeAt4030Len2());
			}
		}

		protected override void GenerateLoop(CodeObjectCreateExpression a)
		{
			// Writes the keyword and the type, then the target expression and the member name
			// joined by the argument separator, all inside the pair used around call arguments.
			Output.WriteKeyword(StringTable.ExtraString02());
			
			OutputType(a.GetCreateType());				
			Output.Write(StringTable.DecodeTextAt380Len2());
			GenerateExpression(a.GetTargetObject());
			Output.Write(StringTable.SegmentAt416Len4());
			OutputIdentifier(a.GetMemberName(),null,false);
			Output.Write(StringTable.DecodeTextAt394Len2());
		}

		protected override void GenerateAssignment(CodeDelegateInvokeExpression a)
		{
			// The separator after a target depends on the target: a type reference gets the
			// LookupString986Of4 string, a target that resolves to a value type gets
			// SegmentAt106Len2, and anything else gets DecodeSegment11.
			// GenerateOperatorExpression, GenerateEnumMember and GenerateLabel apply the same rule
			// and should stay in step with this one.
			if (a.GetTargetObject() != null)
			{
				GenerateExpression(a.GetTargetObject());
				if (a.GetTargetObject() is TypeReferenceExpression)
					Output.Write(StringTable.LookupString986Of4());
				else
				{
					var vt = ResolveType(a.GetTargetObject());
					if (vt != null && IsValueTypeSymbol(vt))
						Output.Write(StringTable.SegmentAt106Len2());
					else
						Output.Write(StringTable.DecodeSegment11());
				}
			}
			// Without a target only the member name is written.
			OutputIdentifier(a.GetMemberName(),a.UserData[UserDataKey.Source],false);
		}
		protected override void GenerateVariableReference(CodeVariableReference a)
		{
			OutputIdentifier(a.GetVariableName(),a.UserData[UserDataKey.Source],false);
		}

		protected override void GenerateMethodInvoke(ConstructorInvoke a)
		{
			// Writes nothing at all when there is no target object.
			if (a.GetTargetObject() != null)
			{
				GenerateExpression(a.GetTargetObject());
				Output.Write(StringTable.DecodeSegment11());
				Output.WriteReference(StringTable.DecodeTextAt400Len8(), null);
				Output.Write(StringTable.DecodeAt4024Len2());
				// The flag writes the SegmentAt416Len4 separator only between arguments, so zero
				// arguments give an empty list and one argument gets no separator.
				bool first = true;
				foreach (System.CodeDom.CodeExpression argument in a.GetArguments())
				{
					if (first)
					{
						first = false;
					}
					else
					{
						Output.Write(StringTable.SegmentAt416Len4());
					}
					GenerateExpression(argument);
				}
				Output.Write(StringTable.DecodeAt4030Len2());
			}
		}

		/// <summary>
		/// Writes the target followed by its indices, separated the same way as call arguments.
		/// </summary>
		protected override void GenerateCast(CodeArrayIndexerExpression a)
		{
			GenerateExpression(a.GetTargetObject());
			Output.Write(StringTable.DecodeAt4024Len2());
			bool first = true;
			foreach (System.CodeDom.CodeExpression index in a.GetIndices())
			{
				if (first)
				{
					first = false;
				}
				else
				{
					Output.Write(StringTable.SegmentAt416Len4());
				}
				GenerateExpression(index);
			}
			Output.Write(StringTable.DecodeAt4030Len2());
		}

		protected override void GenerateThrow(SnippetExpression a)
		{
			// Snippet text is copied as it is, with no escaping.
			Output.Write(a.GetText());
		}

		protected override void GenerateCallExpression(AttributeList a)
		{
			// The method reference is written by GenerateOperatorExpression, so it gets the same
			// separator rules as any member reference.
			GenerateOperatorExpression(a.GetMethod());
			Output.Write(StringTable.DecodeTextAt380Len2());
			bool first = true;
			foreach (System.CodeDom.CodeExpression argument in a.GetArguments())
			{
				if (first)
				{
					first = false;
				}
				else
				{
					Output.Write(StringTable.SegmentAt416Len4());
				}
				GenerateExpression(argument);
			}
			Output.Write(StringTable.DecodeTextAt394Len2());
		}

		protected override void GenerateOperatorExpression(AttributeArgument a)
		{
			if (a.GetTargetObject() != null)
			{
				// AttributeArgument and BinaryOperatorExpression targets are wrapped in the pair
				// used around call arguments, so the whole target is written as one unit before
				// the separator.
				if (a.GetTargetObject() is AttributeArgument)
				{
					Output.Write(StringTable.DecodeTextAt380Len2());
					GenerateExpression(a.GetTargetObject());
					Output.Write(StringTable.DecodeTextAt394Len2());			
				}
				else
				{
					if(a.GetTargetObject() is BinaryOperatorExpression)
					{
						Output.Write(StringTable.DecodeTextAt380Len2());
						GenerateExpression(a.GetTargetObject());
						Output.Write(StringTable.DecodeTextAt394Len2());			
					}
					else
					{
						GenerateExpression(a.GetTargetObject());
					}
					var targetTp = ResolveType(a.GetTargetObject());
					// A CodeDefaultValueExpression target is given the same separator as a type
					// reference.
					if (a.GetTargetObject() is TypeReferenceExpression || a.GetTargetObject() is CodeDefaultValueExpression)
						Output.Write(StringTable.LookupString986Of4());
					else if (targetTp != null && IsValueTypeSymbol(targetTp))
						Output.Write(StringTable.SegmentAt106Len2());
					else
						Output.Write(StringTable.DecodeSegment11());
				}
				OutputIdentifier(a.GetMemberName(),a.UserData[UserDataKey.Source],false);
				return;
			}
			// With no target, every occurrence of the value-type separator in the name is
			// rewritten to the type-reference separator before the name is written.
			StringBuilder name = new StringBuilder(a.GetMemberName());
			name.Replace(StringTable.SegmentAt106Len2(), StringTable.LookupString986Of4());
			Output.WriteReference(name.ToString(), a.UserData[UserDataKey.Source]);
		}

		protected override void GenerateCatch(CodeIndexerReference a)
		{
			// The target is optional; without one only the bracketed index list is written.
			if (a.GetTargetObject() != null)
			{
				GenerateExpression(a.GetTargetObject());
			}
			Output.Write(StringTable.DecodeTextAt380Len2());
			OutputExpressionList(a.GetIndices());
			Output.Write(StringTable.DecodeTextAt394Len2());
		}

		protected override void GenerateGoto(ArrayCreate a)
		{
			var tpv = ResolveType(a.GetCreateType());
			// The creation keyword is left out only when the type resolves to a value type; an
			// unresolved type still gets the keyword.
			if (tpv == null || !IsValueTypeSymbol(tpv))
				Output.WriteKeyword(StringTable.ExtraString02());
			OutputType(a.GetCreateType());
			Output.Write(StringTable.DecodeTextAt380Len2());
			OutputExpressionList(a.GetArguments());
			Output.Write(StringTable.DecodeTextAt394Len2());
		}

		protected override void GenerateTypeDeclaration(CodeExpressionStatement a)
		{
			GenerateExpression(a.GetExpression());
			// The line terminator is suppressed while inlineStatement is set, so the expression
			// can be embedded in surrounding text.
			if (inlineStatement == false)
			{
				Output.WriteLine(StringTable.ExtraString01());
			}
		}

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

		protected override void GenerateComment(System.CodeDom.CodeComment a)
		{
			// The text is formatted first; the prefix then depends on DocComment, and a line break
			// follows.
			string text = FormatCommentText(a.Text);
			if(a.DocComment) 
			{ 
				Output.WriteComment(StringTable.LookupString25664Of8());
			} 
			else 
			{ 
				Output.WriteComment(StringTable.ExtraString03()); 
			}
			Output.WriteComment(text);
			Output.WriteLine();
		}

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

		protected override void GenerateField(TryStatementSource a)
		{
			// The try body, each catch body and the finally body are written one indent level
			// deeper and are restored afterwards, so the indent is the same on exit as on entry.
			Output.WriteKeyword(StringTable.DecodeAt11966Len6());
			OutputStartingBrace();
			SetIndent(GetIndent()+1);
			GenerateStatements(a.GetTryStatements());
			SetIndent(GetIndent()-1);

			StatementBlock ei = a.GetCatchClauses();
			if (ei.Count > 0)
			{
				foreach(CatchClauseSource e in ei)
				{
					// Each clause starts with the closing string of the block before it;
					// ElseOnClosing chooses whether the keyword stays on that line after a string
					// or moves to a new line.
					Output.Write(StringTable.SegmentAt178Len2());
					if (GetOptions().ElseOnClosing)
					{
						Output.Write(StringTable.DecodeTextAt36Len2());
					}
					else
					{
						Output.WriteLine();
					}
					Output.WriteKeyword(StringTable.DecodeSegment21());
					Output.Write(StringTable.DecodeTextAt380Len2());
					OutputType(e.GetCatchType());
					// An identifier from StringTable is written between the catch type and the
					// variable name.
					OutputIdentifier(StringTable.DecodeSegment22(),null,false);
					OutputIdentifier(e.GetVariableName(),null,false);
					Output.Write(StringTable.DecodeTextAt394Len2());
					OutputStartingBrace();
					SetIndent(GetIndent()+1);
					GenerateStatements(e.GetStatements());
					SetIndent(GetIndent()-1);
				}
			}
			CodeStatementList ed = a.GetFinallyStatements();
			// The finally part is written only when it has statements; the last closing line after
			// it is always written.
			if (ed.Count > 0)
			{
				Output.Write(StringTable.SegmentAt178Len2());
				if (GetOptions().ElseOnClosing)
				{
					Output.Write(StringTable.DecodeTextAt36Len2());
				}
				else
				{
					Output.WriteLine();
				}
				Output.WriteKeyword(StringTable.LookupString1742Of18());
				OutputStartingBrace();
				SetIndent(GetIndent()+1);
				GenerateStatements(ed);
				SetIndent(GetIndent()-1);
			}
			Output.WriteLine(StringTable.SegmentAt178Len2());
		}

		protected override void GenerateEnumMember(CodePropertyAssignment a)
		{
			// The target and its separator follow the same rule as GenerateAssignment; then the
			// assignment string, the value and a terminator are written.
			if (a.GetTarget().GetTargetObject() != null)
			{
				GenerateExpression(a.GetTarget().GetTargetObject());
				var vt = ResolveType(a.GetTarget().GetTargetObject());
				if (a.GetTarget().GetTargetObject() is TypeReferenceExpression)
				{
					Output.Write(StringTable.LookupString986Of4());
				}
				else if (vt != null && IsValueTypeSymbol(vt))
				{
					Output.Write(StringTable.SegmentAt106Len2());
				}
				else
				{
					Output.Write(StringTable.DecodeSegment11());
				}
			}
			OutputIdentifier(a.GetTarget().GetMemberName(),a.GetTarget().UserData[UserDataKey.Source],false);
			Output.Write(StringTable.DecodeAt21982Len8());
			GenerateExpression(a.GetValue());
			Output.WriteLine(StringTable.ExtraString01());
		}

		protected override void GenerateIndexer(GotoStatementSource a)
		{
			// Writes the keyword, the raw label text and a terminator.
			Output.WriteKeyword(StringTable.DecodeAt14930Len10());
			Output.Write(a.GetLabel()) ;
			Output.WriteLine(StringTable.ExtraString01());
		}

		protected override void GenerateAttribute(ExpressionStatementSource a)
		{
			// The label is written one indent level out from the current statements, and the level
			// is restored before the optional statement that follows it.
			SetIndent(GetIndent()-1);
			Output.Write(a.GetLabel()) ;
			Output.WriteLine(StringTable.DecodeAt396Len2());
			SetIndent(GetIndent()+1);
			if (a.GetStatement() != null) 
			{
				GenerateStatement(a.GetStatement());
			}
		}

		protected override void GenerateTypeParameter(DeclarationStatementSource a)
		{
			// The initializer is optional, and the terminator is skipped while inlineStatement is
			// set.
			OutputTypeNamePair(a.GetVariableType(),a.GetVariableName(),a.UserData[UserDataKey.Source]);
			if (a.GetInitExpression() != null)
			{
				Output.Write(StringTable.DecodeAt20914Len6());
				GenerateExpression(a.GetInitExpression());
			}
			if (inlineStatement == false)
			{
				Output.WriteLine(StringTable.ExtraString01());
			}
		}

		protected override void StartLinePragma(System.CodeDom.CodeLinePragma a)
		{
		}
		protected override void EndLinePragma(System.CodeDom.CodeLinePragma a)
		{
		}
		
		protected override void GenerateMethodSignature(CodeEventDeclaration a, CodeTypeDeclaration2 b)
		{
			// Delegates, enums and pass 2 write nothing for events, so each event is declared
			// exactly once.
			if (IsCurrentDelegate() || IsCurrentEnum() || currentPass == 2) return;
			Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
			if (a.PrivateImplementationType == null)
				OutputMemberAccess(a.Attributes, a.GetSymbol());
			if (a.CustomAttributes.Count > 0)
			{
				OutputAttributes(a.CustomAttributes, false);
			}
			Output.WriteKeyword(StringTable.DecodeSegment20());
			string str = a.Name;
			// An explicit interface event is named as the interface type text, the
			// SegmentAt106Len2 separator and the event name, and gets no access modifier.
			if (a.PrivateImplementationType != null)
			{
				str = GetTypeOutput(a.PrivateImplementationType) + StringTable.SegmentAt106Len2() + str;
			}
			OutputTypeNamePair(a.Type, str, null);
			Output.WriteLine(StringTable.ExtraString01());
		}

		protected override void GenerateSnippetMember(System.CodeDom.CodeSnippetTypeMember a)
		{
			Output.Write(a.Text);
		}

		protected override void GenerateMemberSignature(CodeMethodDeclaration a, CodeTypeDeclaration2 b, CodeGeneratorBase.GeneratorFlags g = default(CodeGeneratorBase.GeneratorFlags))
		{
			Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
			// Attributes, return-type attributes, access and modifiers are written only in pass 1.
			// Any other pass starts with the DecodeSegment10 keyword instead.
			memberLevel = 0;
			if (a.CustomAttributes.Count > 0 && currentPass == 1)
			{
				OutputAttributes(a.CustomAttributes, false);
			}
			if (a.ReturnTypeCustomAttributes.Count > 0 && currentPass == 1)
			{
				OutputAttributes(a.ReturnTypeCustomAttributes, false, StringTable.LookupString12604Of16());
			}

			if (!IsCurrentInterface() && currentPass == 1 && a.PrivateImplementationType == null)
				OutputMemberAccess(a.Attributes, a.GetSymbol());
			var f = a.GetSymbol() as CodeModel.TypeDefinition;

			if (currentPass != 1)
			{
				Output.WriteKeyword(StringTable.DecodeSegment10());
			}
			else if (!IsCurrentInterface() && a.PrivateImplementationType == null)
			{
				// Modifiers are left out for interfaces, explicit implementations and symbols that
				// report IsInterfaceMember.
				if (!(f != null && f.IsInterfaceMember()))
					GenerateMemberAttributes(a.Attributes, a.GetSymbol());
			}

			OutputType(a.ReturnType);
			Output.Write(StringTable.DecodeTextAt36Len2());
			// The name qualifier is the explicit interface type when there is one. Otherwise, in
			// pass 2 with a non-empty typePath, it is the path plus its separator. For example,
			// with typePath "Outer" plus separator plus "Inner", method M is written as that path,
			// the separator and M.
			if (a.PrivateImplementationType != null)
			{
				Output.WriteReference(GetTypeOutput(a.PrivateImplementationType), null);
				Output.Write(StringTable.SegmentAt106Len2());
			}
			else if (currentPass == 2 && GetTypePath()!= "" )
			{
				Output.WriteReference(GetTypePath() + StringTable.LookupString986Of4(), null);
			}
			OutputIdentifier(a.Name,null,false);
			Output.Write(StringTable.DecodeTextAt380Len2());
			OutputParameters(a.Parameters);
			// For a vararg method the extra keyword follows the parameters, with a separator only
			// when there are parameters before it.
			if (f != null && f.IsVarArg())
			{
				if (a.Parameters.Count > 0)
					Output.Write(StringTable.SegmentAt416Len4());
				Output.WriteKeyword(StringTable.ExtraString07());
			}
			Output.Write(StringTable.DecodeTextAt394Len2());
			WriteTypeConstraints(a.ReturnType);

			// Pass 1 ends the signature with a terminator. Later passes write a body block unless
			// the type is an interface or the scope bits are exactly Abstract, in which case they
			// also end with a terminator.
			if (currentPass == 1)
			{
				Output.WriteLine(StringTable.ExtraString01());
			}
			else if (!IsCurrentInterface() && (a.Attributes & System.CodeDom.MemberAttributes.ScopeMask) != System.CodeDom.MemberAttributes.Abstract)
			{
				Output.BeginBlock(a);
				OutputStartingBrace();
				SetIndent(GetIndent()+1);
				GenerateStatements(a.Statements);
				SetIndent(GetIndent()-1);
				Output.Write(StringTable.SegmentAt178Len2());
				Output.EndBlock();
				Output.WriteLine();
			}
			else
			{
				Output.WriteLine(StringTable.ExtraString01());
			}
		}

		protected override void GenerateMemberAttributes(System.CodeDom.MemberAttributes a, CodeModel.NamedItem b)
		{
			// Only the scope bits are tested first. Abstract, Static and Override each get their
			// own keyword, and Final gets none. Override writes its keyword only when the
			// declaring type is not an interface.
			System.CodeDom.MemberAttributes x = a & System.CodeDom.MemberAttributes.ScopeMask;
			switch (x)
			{
				case System.CodeDom.MemberAttributes.Abstract:
					Output.WriteKeyword(StringTable.ExtraString04());
					break;
				case System.CodeDom.MemberAttributes.Final:
					break;
				case System.CodeDom.MemberAttributes.Static:
					Output.WriteKeyword(StringTable.ExtraString05());
					break;
				case System.CodeDom.MemberAttributes.Override:
					var tp = b != null && b is CodeModel.SymbolSource ? (b as CodeModel.SymbolSource).GetDeclaringType(): null ;
					if (!(tp != null && tp.IsInterface()))
						Output.WriteKeyword(StringTable.ExtraString06());
					break;
				default:
					// When the scope matches none of those cases, the access bits are tested
					// instead: Family or Public writes the same keyword as Override, again only
					// outside interfaces.
					x = a & System.CodeDom.MemberAttributes.AccessMask;
					switch (x)
					{
						case System.CodeDom.MemberAttributes.Family:
						case System.CodeDom.MemberAttributes.Public:
							// Only if not interface
							var owner = b != null && b is CodeModel.SymbolSource ? (b as CodeModel.SymbolSource).GetDeclaringType() : null;
							if (!(owner != null && owner.IsInterface())) Output.WriteKeyword(StringTable.ExtraString06());
							break;
					}
					break;
			}
		}

		protected override void GenerateLabel(VariableReference a)
		{
			// Uses the same target-separator rule as GenerateAssignment.
			if (a.GetTargetObject() != null)
			{
				GenerateExpression(a.GetTargetObject());
				var vt = ResolveType(a.GetTargetObject());
				if (a.GetTargetObject() is TypeReferenceExpression)
				{
					Output.Write(StringTable.LookupString986Of4());
				}
				else if (vt != null && IsValueTypeSymbol(vt))
				{
					Output.Write(StringTable.SegmentAt106Len2());
				}
				else
				{
					Output.Write(StringTable.DecodeSegment11());
				}
			}
			OutputIdentifier(a.GetMemberName(),a.UserData[UserDataKey.Source],false);
		}

		protected override void GenerateMethod(CodeConstructorDeclaration a, CodeTypeDeclaration2 b)
		{
			// Only classes and structs get constructors; for any other kind nothing is written in
			// either pass.
			if (!IsCurrentClass() && !IsCurrentStruct()) return;
			if (currentPass == 1)
			{
				// Pass 1 writes the declaration, with access, attributes, the type name and the
				// parameters, ended by ExtraString08.
				OutputMemberAccess(a.Attributes, a.GetSymbol());
				if (a.CustomAttributes.Count > 0)
				{
					OutputAttributes(a.CustomAttributes, false);
				}
				OutputIdentifier(b.Name,b.UserData[UserDataKey.Source],false);
				Output.Write(StringTable.DecodeTextAt380Len2());
				OutputParameters(a.Parameters);
				Output.WriteLine(StringTable.ExtraString08());
			}
			else
			{
				// Pass 2 writes the definition qualified by GetTypePath() and the current type
				// name; unlike GenerateMemberSignature, the path is written here even when it is
				// empty.
				Output.WriteKeyword(StringTable.DecodeSegment10());
				Output.WriteReference(GetTypePath(), null);
				Output.Write(StringTable.LookupString986Of4());

				Output.WriteReference(GetCurrentTypeName(), null);
				Output.Write(StringTable.DecodeTextAt380Len2());
				OutputParameters(a.Parameters);
				Output.Write(StringTable.DecodeTextAt394Len2());

				CodeExpressionList bs = a.BaseArguments();
				// Base-constructor arguments name the first entry of BaseTypes; if reading or
				// writing it throws, the LookupString14892Of8 keyword is written in its place so
				// the output continues.
				if (bs.Count > 0)
				{
					Output.Write(StringTable.ExtraString09());
					try
					{
						OutputType(b.BaseTypes[0]);
					}
					catch
					{
						Output.WriteKeyword(StringTable.LookupString14892Of8());
					}
					Output.Write(StringTable.DecodeTextAt380Len2());
					OutputExpressionList(bs); // base arguments
					Output.Write(StringTable.DecodeTextAt394Len2());
				}
				Output.BeginBlock(a);
				OutputStartingBrace();
				SetIndent(GetIndent()+1);
				CodeExpressionList bs2 = a.ThisArguments();
				// This-constructor arguments are written as a call to the current type name, as
				// the first line inside the body.
				if (bs2.Count > 0)
				{
					Output.WriteReference(GetCurrentTypeName(), null);
					Output.Write(StringTable.DecodeTextAt380Len2());
					OutputExpressionList(bs2);
					Output.WriteLine(StringTable.ExtraString08());
				}

				GenerateStatements(a.Statements);
				SetIndent(GetIndent()-1);
				Output.Write(StringTable.SegmentAt178Len2());
				Output.EndBlock();
				Output.WriteLine();
			}
			
		}

		protected override void GenerateTypeMember(CodeStaticConstructorDeclaration a)
		{
			// Only classes and structs get static constructors, and GenerateStaticConstructors
			// calls this only in pass 1.
			if (!IsCurrentClass() && !IsCurrentStruct()) return;
			Output.WriteKeyword(StringTable.ExtraString05());
			Output.WriteReference(GetCurrentTypeName(), null);
			Output.Write(StringTable.DecodeAt17742Len4());
			Output.BeginBlock(a);
			OutputStartingBrace();
			SetIndent(GetIndent()+1);
			GenerateStatements(a.Statements);
			SetIndent(GetIndent()-1);
			Output.Write(StringTable.SegmentAt178Len2());
			Output.EndBlock();
			Output.WriteLine();
		}

		protected override void GenerateTypeStart(CodeTypeDeclaration2 a)
		{
			// The trailer is cleared in both passes before any branching.
			typeTrailer = "";
			if (currentPass == 1)
			{
				Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
				// ModifiersFirst decides whether access modifiers come before or after the custom
				// attributes; exactly one of the two calls writes them.
				if (ModifiersFirst()) WriteTypeAccess(a.TypeAttributes);
				if (a.CustomAttributes.Count > 0)
				{
					OutputAttributes(a.CustomAttributes, false);
					Output.WriteLine();
				}
				if (!ModifiersFirst()) WriteTypeAccess(a.TypeAttributes);
				WriteTypeKind(a.TypeAttributes,a.IsStruct,a.IsEnum);
				OutputIdentifier(a.Name, null, false);
				bool flag = true;
				// Each base type whose BaseType does not equal the DecodeTextAt14330Len26 string
				// (a value also held in basicTypeNames) is listed. The first one written is
				// preceded by ExtraString09 and each later one by the argument separator, and each
				// is preceded by the ExtraString10 keyword.
				foreach (System.CodeDom.CodeTypeReference type in a.BaseTypes)
				{
					if (type.BaseType != StringTable.DecodeTextAt14330Len26())
					{
						if (flag)
						{
							Output.Write(StringTable.ExtraString09());
							flag = false; // Only for the first derived class
						}
						else
						{
							Output.Write(StringTable.SegmentAt416Len4());
						}
						Output.WriteKeyword(StringTable.ExtraString10());
						Output.WriteReference(GetBaseTypeName(type), type.UserData[UserDataKey.Source]);
					}	
				}

				// The block opened here, with its extra indent, is closed by GenerateTypeEnd in
				// pass 1.
				Output.BeginBlock(a);
				OutputStartingBrace();
				SetIndent(GetIndent()+1);
				WriteTypePrologue(a);
			}
			else
			{
				// Pass 2 writes nothing and only pushes the type name onto typePath.
				if (typePath == "")
					typePath = a.Name;
				else
					typePath += StringTable.LookupString986Of4() + a.Name;
			}
		}

		protected override void GenerateTypeEnd(CodeTypeDeclaration2 a)
		{
			if (currentPass != 1)
			{
				// Drops the last path segment by cutting at the last separator. For example,
				// "Outer" plus separator plus "Inner" goes back to "Outer". A single name has no
				// separator, so the position is -1 and the path becomes empty.
				int pos = GetTypePath().LastIndexOf(StringTable.LookupString986Of4());
				if (pos > 0) typePath = typePath.Substring(0, pos);
				else typePath = "";
			}
			else
			{		
				// Delegates skip the dedent, closing line and trailer.
				if (IsCurrentDelegate() == false)
				{
					SetIndent(GetIndent()-1);
					Output.WriteLine(StringTable.DecodeSegment08());
					Output.EndBlock();
					Output.WriteLine();
					Output.Write(typeTrailer);
				}
			}
		}

		protected override void GenerateNamespaceEnd(System.CodeDom.CodeNamespace a)
		{
			// An unnamed namespace writes nothing. Otherwise the indent drops by one and one
			// closing string is written for each dot-separated segment, all on one line: "A.B.C"
			// gives three.
			if (a.Name != null && a.Name.Length > 0)
			{
				SetIndent(GetIndent() - 1);
				for (int i = 0; i < a.Name.Split(new char[] { '.' }).Length; i++)
				{
					Output.Write(StringTable.SegmentAt178Len2());
				}
				Output.WriteLine();
				Output.EndBlock();
			}
		}

		protected override void GenerateAttributes(System.CodeDom.CodeAttributeDeclarationCollection a)
		{
			// Writes only the opening string used around array sizes; the collection itself is not
			// read.
			Output.Write(StringTable.DecodeAt4024Len2());
		}

		protected override void GenerateReturnTypeAttributes(System.CodeDom.CodeAttributeDeclarationCollection a)
		{
			// Writes only the matching closing string; the collection is not read.
			Output.Write(StringTable.DecodeAt4030Len2());
		}

		protected override bool SupportsFeature(System.CodeDom.Compiler.GeneratorSupport a)
		{
			// Return whether the given supported list is equal to the supported list that we have
			// defined.
			return (a & SupportedFeatures) == a;
		}

		protected override bool IsKeyword(string a)
		{
			// Check it's not null or a zero-length string
			if (a == null || a.Length == 0 || a.Length > 1024)
			{
				return false;
			}

			for (int i = 0; i < a.Length; i++)
			{
				// Check each char make sure below the highest character
				if (a[i] > 127)
				{
					return false;
				}
			}

			// A leading @ is removed and the rest is validated even if it is reserved. Without @,
			// a reserved word gives false. The final answer comes from
			// CodeGenerator.IsValidLanguageIndependentIdentifier.
			if (a[0] == '@')
			{
				a = a.Substring(1);
			}
			else if (IsReservedWord(a))
			{
				return false;
			}

			return CodeGenerator.IsValidLanguageIndependentIdentifier(a);
		}

		protected override string EscapeString(string a)
		{
			if (IsReservedWord(a))
			{
				// Only reserved words get the StringTable prefix; any other name is returned
				// unchanged.
				return StringTable.DecodeAt4Len2() + a;
			}
			return a;
		}

		protected override string QuoteIdentifier(string a)
		{
			if(IsReservedWord(a))
			{
				return StringTable.DecodeSegment03() + a + StringTable.DecodeTextAt394Len2();
			}
			// Non-reserved names have '+' turned into '.', which changes runtime nested-type names
			// such as Outer+Inner into Outer.Inner.
			return a.Replace('+','.');
		}

		internal virtual void PrepareType(CodeTypeDeclaration2 a)
		{
			InitializeType(a);
		}

		protected override void GenerateType(CodeTypeDeclaration2 a)
		{
			// This runs once per pass for each type. The order of calls below sets the order of
			// members in the output: nested types, fields, events, snippets, static constructors,
			// constructors, properties, methods, then trailing members.
			PrepareType(a);
			GenerateComments(a.Comments);
			GenerateTypeStart(a);

			GenerateNestedTypes(a);
			GenerateFields(a);
			GenerateEvents(a);
			GenerateSnippetMembers(a);

			GenerateStaticConstructors(a);
			GenerateConstructors(a);
			GenerateProperties(a);
			GenerateMethods(a);

			GenerateTrailingMembers(a);
			GenerateTypeEnd(a);			

			FinishType();
		}

		private void GenerateStaticConstructors(CodeTypeDeclaration2 a)
		{
			// Static constructors are written only in pass 1.
			if (currentPass != 1) { return; }
			foreach (System.CodeDom.CodeTypeMember typeMember in a.Members)
			{
				CodeStaticConstructorDeclaration method = typeMember as CodeStaticConstructorDeclaration;
				if (method != null)
				{
					// CurrentMember is set before the comments are written, so they are read from
					// the member being written.
					CurrentMember = typeMember;
					if (GetOptions().BlankLinesBetweenMembers)
					{
						Output.WriteLine();
					}
					GenerateComments(CurrentMember.Comments);
					if (method.LinePragma != null)
					{
						StartLinePragma(method.LinePragma);
					}
					GenerateTypeMember(method);
					if (method.LinePragma != null)
					{
						EndLinePragma(method.LinePragma);
					}
				}
			}
		}

		private void GenerateConstructors(CodeTypeDeclaration2 a)
		{
			// Constructors are visited in both passes; GenerateMethod decides between declaration
			// and definition.
			foreach (System.CodeDom.CodeTypeMember typeMember in a.Members)
			{
				CodeConstructorDeclaration constructor = typeMember as CodeConstructorDeclaration;
				if (constructor != null)
				{
					CurrentMember = typeMember;
					if (GetOptions().BlankLinesBetweenMembers)
					{
						Output.WriteLine();
					}
					GenerateComments(CurrentMember.Comments);
					if (constructor.LinePragma != null)
					{
						StartLinePragma(constructor.LinePragma);
					}
					GenerateMethod(constructor, a);
					if (constructor.LinePragma != null)
					{
						EndLinePragma(constructor.LinePragma);
					}
				}
			}
		}

		private void GenerateSnippetMembers(CodeTypeDeclaration2 a)
		{
			foreach (System.CodeDom.CodeTypeMember typeMember in a.Members)
			{
				System.CodeDom.CodeSnippetTypeMember snippet = typeMember as System.CodeDom.CodeSnippetTypeMember;
				if (snippet != null)
				{
					CurrentMember = typeMember;
					if (GetOptions().BlankLinesBetweenMembers)
					{
						Output.WriteLine();
					}
					GenerateComments(CurrentMember.Comments);
					if (snippet.LinePragma != null)
					{
						StartLinePragma(snippet.LinePragma);
					}
					GenerateSnippetMember(snippet);
					if (snippet.LinePragma != null)
					{
						EndLinePragma(snippet.LinePragma);
					}
				}
			}
		}

		private void GenerateNestedTypes(CodeTypeDeclaration2 a)
		{
			// Nested mode is on only while nested members are written, and is set back to false
			// afterwards. Only CodeInterfaceDeclaration members are treated as nested types here.
			SetNestedMode(true);
			foreach (System.CodeDom.CodeTypeMember typeMember in a.Members)
			{
				CodeInterfaceDeclaration nested = typeMember as CodeInterfaceDeclaration;
				if (nested != null)
				{
					if (GetOptions().BlankLinesBetweenMembers)
					{
						Output.WriteLine();
					}
					GenerateNestedType(nested);
				}
			}
			SetNestedMode(false);
		}

		protected override void GenerateNamespace(System.CodeDom.CodeNamespace a)
		{
			GenerateComments(a.Comments);
			GenerateNamespaceStart(a);
			WriteNamespaceHeader(a);
			Output.WriteLine();
			GenerateImports(a);
			Output.WriteLine();
			// Both passes run over the same types. memberLevel is reset between them, and typePath
			// comes back to where it started only because each pass-2 type start is matched by a
			// type end.
			currentPass = 1;
			GenerateTypes(a);
			currentPass = 2;
			memberLevel = 0;
			GenerateTypes(a);
			GenerateNamespaceEnd(a);
		}

		protected override void GenerateFloat(float a)
		{
			// Invariant culture keeps the decimal mark the same on every machine; under a culture
			// such as de-DE, 1.5 would otherwise format as "1,5".
			string str = a.ToString(CultureInfo.InvariantCulture);
			Output.WriteLiteral(str);
			// The LookupString286Of2 literal is appended only when the formatted text contains the
			// SegmentAt106Len2 string.
			if (str.IndexOf(StringTable.SegmentAt106Len2()) >= 0)
			{
				Output.WriteLiteral(StringTable.LookupString286Of2());
			}
		}

		private void GenerateTypeStub(CodeTypeDeclaration2 a)
		{
			WriteTypeAccess(a.TypeAttributes);
			WriteTypeKind(a.TypeAttributes,a.IsStruct,a.IsEnum);
			OutputIdentifier(a.Name,a.UserData[UserDataKey.Source],false);
			Output.WriteLine(StringTable.ExtraString01());
		}

		protected override void GenerateParameter(IfStatementSource a)
		{
			Output.WriteKeyword(StringTable.LookupString1698Of14());
			Output.Write(StringTable.DecodeTextAt380Len2());
			GenerateExpression(a.GetCondition());
			Output.Write(StringTable.DecodeTextAt394Len2());
			// The true branch is written at the entry indent plus one. The false branch, after its
			// keyword, goes one level deeper still, and the level is then lowered back. The final
			// decrease returns the indent to its entry value before the closing line.
			OutputStartingBrace();
			int jj = GetIndent();
			SetIndent(jj+1);
			GenerateStatements(a.GetTrueStatements());
			if(a.GetFalseStatements().Count > 0)
			{
				Output.WriteKeyword(StringTable.LookupString21194Of16());
				jj = GetIndent();
				SetIndent(jj+1);
				GenerateStatements(a.GetFalseStatements());
				jj = GetIndent();
				SetIndent(jj-1);
			}
			jj = GetIndent();
			SetIndent(jj-1);
			Output.WriteLine(StringTable.SegmentAt178Len2());
		}
		
	}
}

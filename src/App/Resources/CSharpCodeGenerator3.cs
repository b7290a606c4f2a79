using System;
using System.Collections;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Text;
using System.Reflection;
using System.Globalization;
using CodeModel;

namespace App.Resources
{	
	[System.Reflection.DefaultMember("Item")]
	internal partial class CSharpCodeGenerator3 : CodeGeneratorBase
	{
		private const int MaxLineLength = 80;
		private const GeneratorSupport Supports =
			GeneratorSupport.ArraysOfArrays |
			GeneratorSupport.EntryPointMethod |
			GeneratorSupport.GotoStatements |
			GeneratorSupport.MultidimensionalArrays |
			GeneratorSupport.StaticConstructors |
			GeneratorSupport.TryCatchStatements |
			GeneratorSupport.ReturnTypeAttributes |
			GeneratorSupport.DeclareValueTypes |
			GeneratorSupport.DeclareEnums |
			GeneratorSupport.DeclareDelegates |
			GeneratorSupport.DeclareInterfaces |
			GeneratorSupport.DeclareEvents |
			GeneratorSupport.AssemblyAttributes |
			GeneratorSupport.ParameterAttributes |
			GeneratorSupport.ReferenceParameters |
			GeneratorSupport.ChainedConstructorArguments |
			GeneratorSupport.NestedTypes |
			GeneratorSupport.MultipleInterfaceMembers |
			GeneratorSupport.PublicStaticMembers |
			GeneratorSupport.ComplexExpressions |
			GeneratorSupport.Win32Resources;
			private bool inNestedBinary = false;
			private static bool s_preProcessed = false;
			private Hashtable providerOptions;
			private bool inDefaultValue = false;
			private bool allowControlChars = false;
			private static string[] strPrimitivesCSharp= new String[]{"",
																		 (string)StringTable.SegmentAt6500Len14(),
																		 (string)StringTable.SegmentAt50Len8(),
																	     (string)StringTable.SegmentAt4998Len8(),
																		 (string)StringTable.SegmentAt4132Len14(),
																		 (string)StringTable.SegmentAt1062Len8(),
																		 (string)StringTable.SegmentAt2450Len12(),
																		 (string)StringTable.SegmentAt3436Len12(),
																		 (string)StringTable.SegmentAt4266Len14(),
																		 (string)StringTable.SegmentAt960Len8(),
																		 (string)StringTable.SegmentAt854Len12(),
																		 (string)StringTable.DecodeAt344Len10(),
																		 (string)StringTable.DecodeAt108Len12()};
			private static string[] str2PrimitivesCSharp= new String[]{null,
																		 (string)StringTable.DecodeAt256Len10(),  (string)StringTable.DecodeAt48Len10(),  (string)StringTable.DecodeAt31154Len10(),  (string)StringTable.DecodeAt23654Len8(), (string)StringTable.DecodeAt30698Len10(),
																		 (string)StringTable.DecodeAt18912Len8(), (string)StringTable.DecodeAt30396Len8(),  (string)StringTable.DecodeAt30226Len8(), (string)StringTable.DecodeAt336Len8(),
																		 (string)StringTable.DecodeAt29804Len8(), (string)StringTable.DecodeAt29612Len12(), (string)StringTable.DecodeAt29336Len8()};
			private static string[] strPrimitivesHelperQW= new String[]{	(string)StringTable.DecodeTextAt21478Len22(),
																		(string)StringTable.DecodeTextAt6486Len28(),
																		(string)StringTable.DecodeTextAt5778Len22(),
																		(string)StringTable.DecodeTextAt4984Len22(),
																		(string)StringTable.DecodeAt4426Len28(), 
																		(string)StringTable.DecodeAt29172Len30(),  
																		(string)StringTable.DecodeTextAt3872Len26(),
																		(string)StringTable.DecodeTextAt3422Len26(),
																		(string)StringTable.DecodeTextAt2864Len24(),
																		(string)StringTable.DecodeTextAt1854Len24(),
																		(string)StringTable.DecodeTextAt14330Len26(),		 			
																		(string)StringTable.DecodeTextAt24306Len24(),
																		(string)StringTable.DecodeTextAt94Len26()};   
			private bool reservedFlag;

		/// <summary>
		/// Генерирует инициализатор массива
		/// </summary>
		/// <param name="initializers">коллекция элементов инициализатора</param>
		private void OutputArrayInitializer(CodeStatementList initializers) 
		{
			// Records whether tabs were already on at entry. Only when they were off does this
			// method toggle TabsEnabled and IsInsideMethod, so an outer caller's settings are left
			// as they were on exit.
			bool preChecked=Output.TabsEnabled;
			bool firstWritten=false;

			Output.Write((string)StringTable.SegmentAt174Len2());
			Output.WriteLine();

			int numCount;
			int indent = GetIndent();
			SetIndent(indent + 1);
			if (!preChecked)
				IsInsideMethod = true;
			if (!preChecked)
				Output.TabsEnabled = true;

			numCount = 0;
			foreach (StatementNode expression in initializers)
			{
				if (firstWritten)
				{
					Output.Write((string)StringTable.SegmentAt416Len4());
					numCount++;
					// numCount is never reset, so once it reaches 8 every later separator breaks
					// the line, not just every eighth one.
					if ((numCount >= 8) || (expression.Kind() == StatementKind.Nested))
					{
						// Tabs are turned off around the bare line break and back on straight
						// after, so the next item is still written with indentation.
						if (!preChecked)
							Output.TabsEnabled = false;
						Output.WriteLine();
						if (!preChecked)
							Output.TabsEnabled = true;
					}
				}
				firstWritten = true;
				if (expression.Kind() == StatementKind.Nested)
				{
					// A nested initializer is entered with both flags cleared. The recursive call
					// sees preChecked false, so it switches them on and off itself.
					if (!preChecked)
						Output.TabsEnabled = false;
					if (!preChecked)
						IsInsideMethod = false;
					OutputArrayInitializer(((NestedStatement)expression).GetStatements());
				}
				else
				{
					// Only expression statements carry an expression. Other statement kinds give
					// null and get no prefix token.
					ExpressionNode codeExpression = (expression.Kind() == StatementKind.Expression) ? ((CodeExpressionStatement)expression).GetExpression() : null;
					// Primitives, array creations and snippets are written bare. Any other
					// expression gets a prefix token first.
					if (codeExpression != null
						&& codeExpression.Kind() != ExpressionKind.Primitive
						&& codeExpression.Kind() != ExpressionKind.ArrayCreate
						&& codeExpression.Kind() != ExpressionKind.Snippet)
						Output.Write((string)StringTable.SegmentAt106Len2());
					GenerateStatement(expression);
				}
			}
			if (!preChecked)
				Output.TabsEnabled = false;
			if (!preChecked)
				IsInsideMethod = false;
			// Indent is read again rather than reusing the saved value, so the method steps back
			// exactly one level from wherever nested output left it.
			indent = GetIndent();
			SetIndent(indent - 1);
			Output.WriteLine();
			Output.Write((string)StringTable.SegmentAt178Len2());
		}

        /// <summary>
        /// Turns a string value into a literal. Ordinary characters go into quoted runs. Each
        /// control character closes the current run and is written as its own escape token, after a
        /// line break. An empty string gives a fixed text of its own.
        /// </summary>
        protected override string FormatName(string a)
        {
			if (a == string.Empty) 
				return (string)StringTable.EmptyStringText();
			
			// проверка на странные символы
			char[] chArray = a.ToCharArray();
			// True while a quoted run is open and still needs its closing quote.
			bool isPrevCharNotSpecial = false;
			// Set after a control-character escape. The next ordinary character must open a fresh
			// quoted run.
			bool requiresNewLine = false;
			// Five extra characters of capacity allow for the quotes and separators that are added
			// around the text.
			StringBuilder sb = new StringBuilder(a.Length + 5);
			
			for (int i = 0; i < chArray.Length; i++) 
			{
				switch (chArray[i]) 
				{
					case '\r':
						CloseQuotedPart(
							ref isPrevCharNotSpecial, sb);
						
						AppendLineBreak(sb);
						// A CR followed by LF is written as a single escape token, and i is
						// advanced so the LF is not escaped a second time.
						if ((i < a.Length - 1) && (a[i + 1] == '\n')) 
						{
							sb.Append((string)StringTable.CrLfEscapeText());
							i++;
						} 
						else 
						{
							sb.Append((string)StringTable.CrEscapeText());
						}
						requiresNewLine = true;
						break;
					case '\t':
						CloseQuotedPart(
							ref isPrevCharNotSpecial, sb);
						
						AppendLineBreak(sb);
						sb.Append((string)StringTable.TabEscapeText());
						requiresNewLine = true;
						break;
					// A double quote is written twice, in a quoted run as any other character. That
					// is the escape inside a quoted run that uses doubled quotes.
					case '\"':
						goto default;
					case '\n':
						CloseQuotedPart(
							ref isPrevCharNotSpecial, sb);
						
						AppendLineBreak(sb);
						sb.Append((string)StringTable.LfEscapeText());
						requiresNewLine = true;
						break;
					case '\u000B':
						CloseQuotedPart(
							ref isPrevCharNotSpecial, sb);
						
						AppendLineBreak(sb);
						sb.Append((string)StringTable.VerticalTabEscapeText());
						requiresNewLine = true;
						break;
					case '\u000C':
						CloseQuotedPart(
							ref isPrevCharNotSpecial, sb);
						
						AppendLineBreak(sb);
						sb.Append((string)StringTable.FormFeedEscapeText());
						requiresNewLine = true;
						break;
					default:
						// A quoted run is opened at the very start of the output, or after an
						// escape.
						if (requiresNewLine || (sb.Length == 0)) 
						{
							AppendLineBreak(sb);
							sb.Append((string)StringTable.DecodeAt3366Len2());
							
							requiresNewLine = false;
						}
						sb.Append(chArray[i]);
						if (chArray[i] == '\"')
							sb.Append(chArray[i]);
						isPrevCharNotSpecial = true;
						break;
				}
				// Every MaxLineLength (80) characters of input, a line continuation is inserted,
				// unless this is the last character. For example, with a 200-character string,
				// continuations go after indexes 80 and 160.
				if ((i > 0) && ((i % MaxLineLength) == 0) && (i < chArray.Length - 1)) 
				{
					// After an escape there is no open quoted run, so the closing token is written
					// only when a run is open.
					if (!requiresNewLine) 
					{
						sb.Append((string)StringTable.DecodeAt3366Len2());
					}
					sb.Append((string)StringTable.LineContinuationText());
					// Marks a run as open even when no opening token has been written since.
					isPrevCharNotSpecial = true;
				}
			}
			// Closes the final run. If the string ended with a control character, the run is
			// already closed by its escape.
			if (isPrevCharNotSpecial && !requiresNewLine)
				sb.Append('"');
			return sb.ToString();
		}

        /// <summary>
        /// Writes modifier keywords. For a family or public member whose definition reports
        /// IsOverride, a second modifier keyword is written, unless the member belongs to an
        /// interface or the scope is already Override. The scope part of the attributes then
        /// chooses at most one keyword; Final writes nothing.
        /// </summary>
        protected override void GenerateMemberAttributes
            (System.CodeDom.MemberAttributes a,
            CodeModel.NamedItem b)
        {
			MemberAttributes access = a & MemberAttributes.ScopeMask;
			MemberAttributes cvisi = a & MemberAttributes.AccessMask;
			if(cvisi == MemberAttributes.Family  || cvisi == MemberAttributes.Public)
			{
				TypeSymbol decl = b != null
				  && b is SymbolSource ?
				  ((SymbolSource)b).GetDeclaringType()
				  :
				  null;
				bool isExplicit = decl != null && decl.IsInterface();
				TypeDefinition decm = b as TypeDefinition;
				// When b is not a TypeDefinition, the definition is taken from the first source of
				// a ParameterSource, if it has any.
				if(decm == null)
				{
					ParameterSource cf = b as ParameterSource;
					if(cf != null)
					{
						AttributeSource[] cats = cf.GetMethodSemantics();
						if(cats != null && cats.Length > 0)
						{
							decm = cats[0].Method;
						}
					}
				}
				bool isOverride = decm != null && decm.IsOverride();
				if(!isExplicit && isOverride)
					if (access != System.CodeDom.MemberAttributes.Override)
						Output.WriteKeyword((string)StringTable.OverridesModifierText());    
			}

			switch (access)
			{
				case System.CodeDom.MemberAttributes.Abstract:                
					Output.WriteKeyword((string)StringTable.AbstractModifierText());
					break;
				case System.CodeDom.MemberAttributes.Final:
					break;
				case System.CodeDom.MemberAttributes.Static:
					Output.WriteKeyword((string)StringTable.StaticModifierText());
					break;
				case System.CodeDom.MemberAttributes.Override:
					Output.WriteKeyword((string)StringTable.OverrideModifierText());
					break;
				case System.CodeDom.MemberAttributes.Private:
					Output.WriteKeyword((string)StringTable.PrivateModifierText());
					break;
			}
		}

		/// <summary>
		/// Builds the array suffix. The element type's suffix comes first, then one bracket pair
		/// holding rank - 1 commas. For example, rank 3 gives "(,,)".
		/// </summary>
		private string  GetArraySuffix
            (System.CodeDom.CodeTypeReference a)
		{
			string retval="";
				if (a.ArrayElementType != null)
					retval = GetArraySuffix
                        (a.ArrayElementType);
				if (a.ArrayRank > 0)
				{
					// The array has rank + 1 slots: the opening bracket at 0, the closing bracket
					// at rank, and commas in between.
					char[] chr=new char[a.ArrayRank + 1];
					chr[0]='(';
					chr[a.ArrayRank]=')';
					for (int i=1; i < a.ArrayRank; i++)
					{
						chr[i]=',';
					}
					retval+=new string(chr);
				}

			return retval;
		}

        protected override void GenerateDoWhile
            (DoWhileStatement a)
        {
			Output.WriteKeyword((string)StringTable.DoLoopStartText());
			Output.WriteLine();
			int indent = GetIndent();
			SetIndent(indent + 1);
			GenerateStatements(a.GetStatements());
			indent = GetIndent();
			SetIndent(indent - 1);
			Output.WriteKeyword((string)StringTable.DoLoopWhileText());
			GenerateExpression(a.GetCondition());
			Output.WriteLine();
		}

        protected override void GenerateUsing
            (CodeUsingStatement a)
        {
			Output.WriteKeyword((string)StringTable.UsingStartText());
			GenerateExpression(a.GetResource());
			Output.WriteLine();
			int indent = GetIndent();
			SetIndent(indent + 1);
			GenerateStatements(a.GetStatements());
			indent = GetIndent();
			SetIndent(indent - 1);
			
			Output.WriteLine((string)StringTable.UsingEndText());
		}

        protected override void GenerateEventReference
            (CodeReturnStatement a)
        {
			Output.WriteKeyword((string)StringTable.ReturnKeywordText());
			if (a.GetExpression() != null) 
			{
				Output.Write((string)StringTable.DecodeTextAt36Len2());
				GenerateExpression(a.GetExpression());
			}
			Output.WriteLine();
		}

        /// <summary>
        /// Writes an array creation. For nullable reference element types the creation prefix is
        /// left out, and only the initializer braces are written.
        /// </summary>
        protected override void GenerateBlock
            (CodeArrayCreateExpression e)
        {
			bool nullAttr =
				CodeConverter.IsNullableReference(e.GetCreateType());
			CodeExpressionList prmtr = e.GetInitializers();
						
			if (!nullAttr) 
			{
				
				Output.WriteKeyword((string)StringTable.NewKeywordText());
				// The return value is discarded. The call is repeated just below, where its result
				// is used.
				e.GetSizeExpression();
				
				// A size is passed only when there are no initializers. The explicit size
				// expression is preferred, and the numeric Size is used otherwise.
				OutputCreateType(e.GetCreateType(), (e.GetInitializers() == null || e.GetInitializers().Count == 0) 
					? ( e.GetSizeExpression() != null ? (object)e.GetSizeExpression() : new CodePrimitiveExpression((object)e.GetSize()) ) : null);
			}
			if (prmtr.Count > 0) 
			{
				Output.Write((string)StringTable.SegmentAt174Len2());
				// Lists longer than eight items are put on separate lines, to match the wrap width
				// of eight given to OutputExpressionList below.
				if(prmtr.Count > 8)
					Output.WriteLine();
				int indent = GetIndent();
				SetIndent(indent + 1);
				OutputCreateType(e.GetCreateType(), prmtr);
				this.OutputExpressionList(prmtr, false, 8, e.GetCreateType());
				indent = GetIndent();
				SetIndent(indent - 1);
				if(prmtr.Count > 8)
					Output.WriteLine();
				Output.Write((string)StringTable.SegmentAt178Len2());
			}
		}

        protected override void GenerateLoop
            (CodeObjectCreateExpression  a)
        {
			Output.WriteKeyword((string)StringTable.NewKeywordText());
			OutputType(a.GetCreateType());
			Output.Write((string)StringTable.DecodeTextAt380Len2());
			Output.WriteKeyword((string)StringTable.DecodeAt26398Len20());
			GenerateExpression(a.GetTargetObject());
			Output.Write((string)StringTable.SegmentAt106Len2());
			OutputIdentifier(a.GetMemberName(), null, true);		
		
			Output.Write((string)StringTable.DecodeTextAt394Len2());
		}

        /// <summary>
        /// Writes a member access. The target prefix is left out while a default value is being
        /// written, so the member name stands alone.
        /// </summary>
        protected override void GenerateAssignment
            (CodeDelegateInvokeExpression a)
        {
			if(a.GetTargetObject() != null
				&& !inDefaultValue)
			{
				GenerateExpression(a.GetTargetObject());
				Output.Write((string)StringTable.SegmentAt106Len2());
			}
			string sVarRef = a.GetMemberName();
			SourceMetadata nRef = a.UserData[UserDataKey.Source] as SourceMetadata;
			// When NeedsEscape is true, a prefix is put before the name to escape a name that
			// clashes with a keyword.
			if (NeedsEscape(nRef, sVarRef))
				sVarRef=(string)StringTable.DecodeAt4Len2()+sVarRef;
			OutputIdentifier(sVarRef, nRef, true);		
		}

        protected override void GenerateFloat
            (float a)
        {
			// The invariant culture keeps the decimal separator the same whatever the machine's
			// locale.
			Output.WriteNumber(a.ToString(CultureInfo.InvariantCulture)+(string)StringTable.FloatSuffixText());
		}

        /// <summary>
        /// Inside a property declaration's code, but outside its accessor bodies, a variable is
        /// written as GenerateTryCatch(null). That happens when the property has no accessors, or
        /// when the variable's name equals the name of the property definition's last custom
        /// attribute. Anywhere else, the plain identifier is written.
        /// </summary>
        protected override void GenerateVariableReference
            (CodeVariableReference a)
        {
			if(CurrentMember != null && CurrentMember is CodePropertyDeclaration
                && !IsInsideProperty)
			{
				CodePropertyDeclaration cgr = CurrentMember as CodePropertyDeclaration;
				if(cgr.GetAccessors().Count > 0)
				{
                    TypeDefinition at
                      = (cgr.UserData[UserDataKey.Source] as
                      TypeDefinition);
					string nCtorAssign = null;
                    if (at != null)
					{
                        CodeModel.CustomAttribute[] cts = at.GetCustomAttributes();
						if(cts != null && cts.Length > 0)
                            nCtorAssign = cts[cts.Length - 1].GetName();
					}
					if(nCtorAssign == a.GetVariableName())
					{
						GenerateTryCatch(null);
					}
					else
					{
						OutputIdentifier(a.GetVariableName(), a.UserData[UserDataKey.Source], false);
					}
				}
				else 
				{
					GenerateTryCatch(null);
				}
			}
			else
			{
				OutputIdentifier(a.GetVariableName(), 
					a.UserData[UserDataKey.Source], false);
			}
		}

        protected override void GenerateMethodInvoke
            (ConstructorInvoke a)
        {
			if(a.GetTargetObject() != null)
				GenerateExpression(a.GetTargetObject());

			// Variable references are skipped. Other targets whose symbol name starts with a fixed
			// prefix get an extra member reference appended before the argument list.
			if (a.GetTargetObject() != null && !(a.GetTargetObject() is VariableReference))
			{
                TypeSymbol dec = a.GetTargetObject().UserData[UserDataKey.Symbol] as TypeSymbol;
				if(dec != null && dec.GetName().StartsWith((string)StringTable.DecodeTextAt94Len26()))
				{
					Output.Write((string)StringTable.SegmentAt106Len2());
					Output.WriteReference((string)StringTable.DecodeTextAt17978Len10(), null);
				}
			}
			Output.Write((string)StringTable.DecodeTextAt380Len2());
			bool defaultDontAddinLine=true; 

			foreach (CodeExpression input in a.GetArguments()) 
			{	
				if(defaultDontAddinLine)
					defaultDontAddinLine=false;
				else
					Output.Write((string)StringTable.SegmentAt416Len4());
				GenerateExpression(input);
			}
			Output.Write((string)StringTable.DecodeTextAt394Len2());
		}

        protected override void GenerateCast
            (CodeArrayIndexerExpression a)
        {
			GenerateExpression(a.GetTargetObject());
			if (a.GetTargetObject() != null)
			{
                TypeSymbol dec = a.GetTargetObject().UserData[UserDataKey.Symbol] as TypeSymbol;
				// This is an exact name match, where the invocation case above uses a prefix
				// match.
				if(dec != null && dec.GetName() == (string)StringTable.DecodeTextAt94Len26())
				{
					Output.Write((string)StringTable.SegmentAt106Len2());
					Output.WriteReference((string)StringTable.DecodeTextAt17978Len10(), null);
				}
			}
			Output.Write((string)StringTable.DecodeTextAt380Len2());
			bool defaultDontAddinLine=true; 

			foreach (CodeExpression input in a.GetIndices()) 
			{	
				if(defaultDontAddinLine)
					defaultDontAddinLine=false;
				else
					Output.Write((string)StringTable.SegmentAt416Len4());
				GenerateExpression(input);
			}
			Output.Write((string)StringTable.DecodeTextAt394Len2());
		}

        protected override void GenerateThrow
            (SnippetExpression a)
        {
			Output.Write(a.GetText());
		}

        protected override void GenerateCallExpression
            (AttributeList a)
        {
			GenerateOperatorExpression(a.GetMethod());
            TypeSymbol d = a.GetArguments().Count == 0 ?
				(a.GetMethod().UserData[UserDataKey.Symbol] as TypeSymbol) : null;
			// An empty argument list is still written in brackets when the target resolves to an
			// enum symbol.
			if (a.GetArguments().Count > 0 || d != null && d is EnumSymbol)
			{
				Output.Write((string)StringTable.DecodeTextAt380Len2());
				OutputExpressionList(a.GetArguments());
				Output.Write((string)StringTable.DecodeTextAt394Len2());
			}
		}

        protected override void GenerateOperatorExpression
            (AttributeArgument a)
        {
			if (a.GetTargetObject() != null) 
			{	
				if (a.GetTargetObject() is AttributeArgument)
				{
					Output.Write((string)StringTable.DecodeTextAt380Len2());
					GenerateExpression(a.GetTargetObject());
					Output.Write((string)StringTable.DecodeTextAt394Len2());
				}
				else if(Output == null || a.GetTargetObject().Kind()!=ExpressionKind.ThisReference)
				{
					// While the fixed-name method's body is being written, this flag is set. For
					// the two cast method names it rewrites the target as a cast to the first base
					// type with the given name. The rewrite changes the expression tree in place.
					if (IsEmittingTypeAttributes)
					{
						if(a.GetMemberName() == (string)StringTable.CastMethodNameText1() || a.GetMemberName() == (string)StringTable.CastMethodNameText2())
						{
                            TypeSymbol deCtt = a.GetTargetObject().UserData[UserDataKey.Symbol] as TypeSymbol;
                            ExecutableSymbol nRef = deCtt as ExecutableSymbol;
							
							if(nRef != null)
							{
								// If resolving the type throws, the cast is skipped and the plain
								// target is written.
								try
								{
									deCtt = nRef.ResolveType();
								}
								catch
								{
                                    deCtt = null;
								}
							}
							if(deCtt != null)
							{
                                TypeSymbol[] nResult = deCtt.GetBaseTypes();
								if(nResult != null && nResult.Length > 0)
								{
									for(int i=0;i<nResult.Length;i++)
									{
										if(nResult[i].GetName() == (string)StringTable.CastTargetTypeNameText())
										{
                                            CodeCastExpression itemR = new CodeCastExpression(Provider.ConvertTypeReference(nResult[i], (SymbolSource)null), a.GetTargetObject());
											a.SetTargetObject(itemR);
											break;															
										}
									}
								}
							}
						}
					}

					GenerateExpression(a.GetTargetObject());
					Output.Write((string)StringTable.SegmentAt106Len2());
				}
			}
			OutputIdentifier(a.GetMemberName(), a.UserData[UserDataKey.Source],
				true);

			if ((a.GetTypeArguments().Count > 0)) 
			{
				OutputTypeParameters(a);
			}		
		}

        protected override void GenerateCatch
            (CodeIndexerReference a)
        {
			if (a.GetTargetObject() != null) 
			{	
				if (a.GetTargetObject() is VariableReference)
				{
					GenerateLabel((VariableReference)a.GetTargetObject());
				}
				else
				{
					bool perfGenerate = true;
					CodeDelegateInvokeExpression nSeek = a.GetTargetObject() as CodeDelegateInvokeExpression;
					// For a member access on an event member, the name is matched, after removing
					// a fixed suffix, against the members of the target's type. The first match is
					// written as a navigable identifier in place of the whole target expression.
					if(nSeek != null && nSeek.GetTargetObject() is EventMember)
					{
                        TypeSymbol deCtt = nSeek.GetTargetObject() != null ?
							nSeek.GetTargetObject().UserData[UserDataKey.Symbol]
							as TypeSymbol : null;
						if(deCtt != null)
						{
                            MemberSymbolEntry[] itemD = deCtt.GetMembers();
							if(itemD != null && itemD.Length > 0)
							{
								string baseCtorReference = 
									nSeek.GetMemberName() != null ? 
									( nSeek.GetMemberName().EndsWith(
									(string)StringTable.DecodeAt4818Len10() )
									? nSeek.GetMemberName().Substring(0, 
									nSeek.GetMemberName().Length -  ((string)StringTable.DecodeAt4818Len10()).Length )
									: nSeek.GetMemberName())
									: nSeek.GetMemberName();
								foreach(MemberSymbolEntry expression in itemD)
								{
									string x = expression.GetName();
									
									if(x == baseCtorReference)
									{
										OutputIdentifier(x, expression, false);
										
										perfGenerate=false;
										break;
									}
								}
							}
						}
					}
					if(perfGenerate)
						GenerateExpression(a.GetTargetObject());
				}
			}
			if (a.GetIndices().Count > 0) 
			{
				Output.Write((string)StringTable.DecodeTextAt380Len2());
				OutputExpressionList(a.GetIndices());
				Output.Write((string)StringTable.DecodeTextAt394Len2());
			}
		}

        protected override void GenerateGoto
            (ArrayCreate  a)
        {
			bool isStructArray = CodeConverter.IsNullableReference(a.GetCreateType());
			// Values with the marshal flag, rank 0 and at most one value are written as that
			// single value, or as null when there are none, with no creation syntax at all.
			if (CodeConverter.HasMarshalFlag(a.GetCreateType()) && a.GetCreateType().ArrayRank == 0 && a.GetArguments().Count <= 1)
			{
				GenerateExpression(a.GetArguments().Count == 1
					? a.GetArguments().ItemAt(0)
					: new CodePrimitiveExpression((object)null));
				return;
			}
			Output.WriteKeyword((string)StringTable.NewKeywordText());
			// A ranked array with no values gets the type followed by empty bounds, and nothing
			// else.
			if (a.GetCreateType().ArrayRank > 0 
				&& a.GetArguments().Count == 0)
			{
				OutputCreateType(a.GetCreateType(), (object)a.GetArguments());
				Output.Write((string)StringTable.EmptyArrayBoundsText());
				return;
			}
			else 
			{
				if(!isStructArray)
					OutputCreateType(a.GetCreateType(), (object)a.GetArguments());
				else if(a.GetArguments().Count > 0) // если содержит данные
				{
					if(a.GetCreateType().ArrayRank == 0)
					{
						Output.WriteKeyword((string)StringTable.StructNewText());
					}
					Output.Write((string)StringTable.SegmentAt174Len2());
					OutputInitializerList(a.GetArguments(), a.GetCreateType());
					Output.Write((string)StringTable.SegmentAt178Len2());
				}
			}
			if (!a.SkipsInitializer() && a.GetInitializerStatements().Count > 0)
			{
				// Collection-initializer syntax is used only when every statement is marked
				// synthetic. Otherwise object-initializer syntax is used, and only for rank 0.
				if (AreAllItemsMarked(a.GetInitializerStatements()))
				  Output.WriteKeyword((string)StringTable.CollectionInitializerText());
				else if(a.GetCreateType().ArrayRank == 0)
				  Output.WriteKeyword((string)StringTable.ObjectInitializerText());

				OutputArrayInitializer(a.GetInitializerStatements());
			}
		}

        protected override void GenerateTypeDeclaration
            (CodeExpressionStatement a)
        {
			GenerateExpression(a.GetExpression());
			// Inside a method, the caller controls line breaks, so none is written here.
			if (!IsInsideMethod)
				Output.WriteLine();
		}

		/// <summary>
		/// Генерирует CodeComment
		/// </summary>
		/// <param name="a">CodeComment описание комментария</param>
		protected override void GenerateComment
            (System.CodeDom.CodeComment a)
        {
			Output.WriteComment((string)StringTable.CommentStartText());			
			Output.WriteComment(FormatCommentText(a.Text));
			Output.WriteLine();			
		}

        protected override void GenerateProperty
            (ReturnStatementSource a)
        {
			if (a.GetExitKind() == ExitKind.TryStart) 
			{
				Output.WriteKeyword((string)StringTable.ExitPrefixText());
			}

			Output.WriteKeyword((string)StringTable.ExitKeywordText());
			if (a.GetExitKind() == ExitKind.CatchStart) 
			{
				Output.WriteKeyword((string)StringTable.ExitSuffixText());
			}
			else if(a.GetExpression() != null ) 
			{
				GenerateExpression(a.GetExpression());
			}
			Output.WriteLine();
		}

        /// <summary>
        /// Writes a try block. Catch clauses and a finally block are exclusive here: finally
        /// statements are written only when there are no catches.
        /// </summary>
        protected override void GenerateField
            (TryStatementSource a)
        {
			Output.WriteKeyword((string)StringTable.DecodeAt14880Len8());

			Output.WriteLine();
			StatementBlock catches;
			int indent = GetIndent();
			SetIndent(indent + 1);
			GenerateStatements(a.GetTryStatements());
			indent = GetIndent();
			SetIndent(indent - 1);
			catches = a.GetCatchClauses();
			if (catches.Count > 0)
			{
				foreach (CatchClauseSource cccc in catches)
				{
					Output.WriteKeyword((string)StringTable.DecodeAt1490Len12());
					// The exception type and local name are written only when the clause has both
					// a type and a non-empty name. Otherwise only the bare keyword is written.
					if(cccc.GetCatchType()!=null
							&& cccc.GetVariableName()!=null
							&& cccc.GetVariableName()!=string.Empty )
							OutputTypeNamePair(
								cccc.GetCatchType(), cccc.GetVariableName(), null
								);
					Output.WriteLine();
					indent = GetIndent();
					SetIndent(indent + 1);
					GenerateStatements(cccc.GetStatements());
					indent = GetIndent();
					SetIndent(indent - 1);
				}
			}
			else
			{
				CodeStatementList stmt = a.GetFinallyStatements();
				Output.WriteKeyword((string)StringTable.DecodeAt1070Len14());
				Output.WriteLine();
				indent = GetIndent();
				SetIndent(indent + 1);
				GenerateStatements(stmt);
				indent = GetIndent();
				SetIndent(indent - 1);
			}
			Output.WriteKeyword((string)StringTable.DecodeAt5464Len14());
			Output.WriteLine();
		}

        protected override void GenerateEnumMember
            (CodePropertyAssignment a)
        {
			AnonymousMethodExpression e;
			// In the fixed-name method of the current class, an assignment whose value is a
			// creation whose method name is in the class's member table is dropped entirely.
			if(IsCurrentClass())
			{
				CodeObjectCreateExpression created = a.GetValue() as CodeObjectCreateExpression;
				if(created != null)
				{
                    TypeSymbol myTo = GetCurrentType() != null ? (GetCurrentType().GetSymbol()
						as TypeSymbol) : null;
                    CSharpCodeGenerator3.MemberTable t = myTo != null ? GetMemberTable(myTo) : null;

					if(t != null
					   && t.MemberLookup().Contains(
						   created.GetMemberName())
						)
					{
						CodeMethodDeclaration cs = CurrentMember as CodeMethodDeclaration;
						if(cs != null && cs.Name == (string)StringTable.DecodeTextAt9882Len38())
						{
							return;
						}
					}
				}
			}

			Output.WriteKeyword((string)StringTable.DecodeAt3330Len22());

		    GenerateTargetExpression(a.GetTarget());
			Output.Write((string)StringTable.SegmentAt416Len4());
            e = a.GetValue() as AnonymousMethodExpression;
			// A one-statement anonymous method is written inline, as signature plus body, and no
			// line break is added here.
			if(e != null && e.Method != null 
				&& e.Method.Statements.Count == 1
				)
			{
				GenerateMemberSignature(e.Method , null, GeneratorFlags.Signature);
				Output.Write((string)StringTable.DecodeAt29604Len8());
				GenerateMemberSignature(e.Method , null , GeneratorFlags.Body);
				return;
			}
			GenerateExpression(a.GetValue());
			Output.WriteLine();
		}

        protected override void GenerateIndexer
            (GotoStatementSource a)
        {
			Output.WriteKeyword((string)StringTable.DecodeAt14930Len10());
			Output.WriteLine(a.GetLabel());
		}

        protected override void GenerateAttribute
            (ExpressionStatementSource a)
        {			
			// Labels are written one indent level out from the code around them, and the level is
			// restored afterwards.
			int indent = GetIndent();
			SetIndent(indent - 1);
			Output.Write(a.GetLabel());
			Output.WriteLine((string)StringTable.DecodeAt396Len2());
			indent = GetIndent();
			SetIndent(indent + 1);
			if(a.GetStatement() != null)
				GenerateStatement(a.GetStatement());
		}

        protected override void GenerateTypeParameter
            (DeclarationStatementSource a)
        {
			if(!IsInsideMethod)
				Output.WriteKeyword((string)StringTable.DecodeAt12764Len8());

			if (a.GetInitExpression() != null && a.GetInitExpression().Kind() == ExpressionKind.ObjectCreate) 
			{
				ArrayCreate arrayItem = (ArrayCreate)a.GetInitExpression();
				
				if (CodeConverter.HasMarshalFlag(arrayItem.GetCreateType()) && arrayItem.GetCreateType().ArrayRank == 0 && arrayItem.GetArguments().Count <= 1)
				{
					OutputTypeNamePair(a.GetVariableType(), a.GetVariableName(),  a.UserData[UserDataKey.Source]);
					if (arrayItem.GetArguments().Count == 1)
					{
						Output.Write((string)StringTable.DecodeAt20914Len6());
						GenerateExpression(arrayItem.GetArguments().Count == 1 ? arrayItem.GetArguments().ItemAt(0) : 
							new CodePrimitiveExpression((object)null));
					}
				}
				else
				{  
					// The full typed declaration is used when there are nested element types, live
					// initializers or values. Otherwise the name is written with a type clause and
					// the creation follows it.
					if(arrayItem.GetCreateType().ArrayElementType != null 
						|| !arrayItem.SkipsInitializer() && arrayItem.GetInitializerStatements().Count > 0 
						|| arrayItem.GetArguments().Count > 0
						)
					{
						OutputTypeNamePair(a.GetVariableType(), a.GetVariableName(),  a.UserData[UserDataKey.Source]);
						Output.Write((string)StringTable.DecodeAt20914Len6());
					}
					else
					{	
						OutputIdentifier(a.GetVariableName(), a.GetVariableType().UserData[UserDataKey.Source], false);
						Output.WriteKeyword((string)StringTable.DecodeAt3616Len8());
					}
					GenerateExpression(arrayItem);
				} 
			}
			else
			{
				OutputTypeNamePair(a.GetVariableType(), a.GetVariableName(),  a.UserData[UserDataKey.Source]);
				if (a.GetInitExpression() != null)
				{
					Output.Write((string)StringTable.DecodeAt20914Len6());
					GenerateExpression(a.GetInitExpression());
				}
			}
			if(!IsInsideMethod)
				Output.WriteLine();
		}

        protected override void StartLinePragma
            (System.CodeDom.CodeLinePragma a)
        {
			Output.WriteLine();
			Output.WriteComment((string)StringTable.DecodeAt22282Len34());
			Output.WriteComment(a.FileName);
			Output.WriteComment((string)StringTable.DecodeAt8840Len4());
			Output.WriteComment(a.LineNumber.ToString());
			Output.WriteComment((string)StringTable.DecodeTextAt394Len2());
			Output.WriteLine();
		}

        protected override void EndLinePragma
            (System.CodeDom.CodeLinePragma a)
        {
			Output.WriteLine();	
			Output.WriteComment((string)StringTable.DecodeAt23914Len38());	
			Output.WriteLine();
		}

        protected override void GenerateMethodSignature
            (CodeEventDeclaration a, CodeTypeDeclaration2 b)
        {
			if(IsCurrentDelegate() || IsCurrentEnum())
				return;

			Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
			if (a.CustomAttributes.Count > 0)
			{
				OutputAttributes(a.CustomAttributes, false);
			}
			if(!IsCurrentInterface())
			  OutputMemberAccess(a.Attributes, a.GetSymbol());
			Output.WriteKeyword((string)StringTable.DecodeAt12654Len12());
			OutputMemberType(a.Type, a);
			Output.WriteLine();
		}

        protected override void GenerateSnippetMember
            (System.CodeDom.CodeSnippetTypeMember  a)
        {
			Output.Write(a.Text);
		}

        /// <summary>
        /// Writes a method. c selects what is produced: a full declaration, the signature only, the
        /// body only, or a local declaration. Methods outside classes, structs and interfaces are
        /// skipped.
        /// </summary>
        protected override void GenerateMemberSignature
            (CodeMethodDeclaration a, CodeTypeDeclaration2 b, GeneratorFlags c = GeneratorFlags.Full)
        {
			if(!IsCurrentClass() 
				&& !IsCurrentStruct()
				&& !IsCurrentInterface())
				return;
			// A lambda (written inline) is written as an anonymous method's body: Function(x) ...
			if(c==GeneratorFlags.Inline)
				c=GeneratorFlags.Body;
			if(c==GeneratorFlags.Full && a.CustomAttributes.Count > 0) 
			{
				OutputAttributes(a.CustomAttributes, false);
			}
			Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
			string mName = a.Name;
            string retType = a.GetSymbol() != null ? a.GetSymbol().GetName() : null;
            // Implements writes the interface itself; an explicit implementation's metadata name holds it too.
            if (retType != null)
                retType = retType.Substring(retType.LastIndexOf('.') + 1);
            TypeDefinition nRef = a.GetSymbol() != null
                  ? a.GetSymbol() as TypeDefinition : null;
			
            bool localImpl=nRef != null && nRef.IsPrivateImplementation();
			
			// For a private explicit implementation, the dots in the name are replaced with
			// underscores. If the name does not already start with the interface name, that name,
			// also with dots replaced, is put in front as a prefix.
			if (a.PrivateImplementationType != null && localImpl)
			{
				string tBase=a.PrivateImplementationType.BaseType;
				if (mName.StartsWith(tBase))
				{
					a.Name=a.Name.Replace('.', '_');
					localImpl = true;
				}
				else
				{
					tBase=tBase.Replace('.', '_');
					a.Name=tBase + (string)StringTable.DecodeAt4Len2()+a.Name.Replace('.', '_');
					localImpl = false;
				}
			}
			
			bool volDirectlyRet=false;
			// An empty return type, or System.Void compared case-insensitively, is treated as no
			// return value.
			bool isVoidReturn = a.ReturnType.BaseType.Length == 0 || String.Compare(a.ReturnType.BaseType, typeof(void).FullName, true, CultureInfo.InvariantCulture) == 0;

            TypeDefinition virt = a.GetSymbol() as TypeDefinition;

			if (c==GeneratorFlags.Full)
			{
				if (!IsCurrentInterface())
				{
					OutputMemberAccess(a.Attributes, a.GetSymbol());

					if(a.PrivateImplementationType == null && !localImpl)
					{
						// For a member that is not an explicit implementation, the header helper
						// is asked whether the member is a single expression. If it is, an extra
						// keyword is written and the virtual modifier is left out.
						volDirectlyRet = GenerateSingleExpressionMethodHeader(a, b);
						if(volDirectlyRet)
							Output.WriteKeyword((string)StringTable.DecodeAt24330Len20());
					}

					if (!localImpl)
					{
						if(a.ImplementationTypes.Count == 0 && !volDirectlyRet)
						{
							OutputVirtualModifier(a.Attributes);
						}
						
						GenerateMemberAttributes(a.Attributes, a.GetSymbol());
					}
				}
				else if(a.ImplementationTypes.Count == 0)
				{
					OutputVirtualModifier(a.Attributes);
				}
				
				if(isVoidReturn)
					Output.WriteKeyword((string)StringTable.DecodeAt86Len8());	
				else
					Output.WriteKeyword((string)StringTable.DecodeAt3308Len18());	
				
				this.OutputIdentifier(a.Name, virt, false);

                if (a.TypeParameters().Count > 0)
                {
                    OutputTypeParameters(a);
                }
			}
			
			if(c==GeneratorFlags.LocalDeclaration)
			{
				Output.WriteKeyword((string)StringTable.DecodeAt12764Len8());
				Output.Write(mName);
				if(!isVoidReturn)
				{
					Output.WriteKeyword((string)StringTable.DecodeAt3616Len8());
					Output.WriteKeyword((string)StringTable.DecodeAt3308Len8());
					Output.Write((string)StringTable.DecodeTextAt380Len2());
					OutputParameterTypes(a.Parameters, isVoidReturn ? null : a.ReturnType);
					Output.Write((string)StringTable.DecodeTextAt394Len2());
				}
			}
			else if(c==GeneratorFlags.Full || c==GeneratorFlags.Signature)
			{
				if(c==GeneratorFlags.Signature)
				{
					Output.WriteKeyword((string)(isVoidReturn ? StringTable.DecodeAt86Len6() : StringTable.DecodeAt3308Len16()));
				}
				
				Output.Write((string)StringTable.DecodeTextAt380Len2());
				
				if(c==GeneratorFlags.Full)
				{
					OutputParameters(a.Parameters);
				}
				else if(c==GeneratorFlags.Signature)
				{
					OutputArguments(a.Parameters);
				}
				// для defaultParams
				if(virt != null && virt.HasOptionalParameters())
				{
					if(a.Parameters.Count > 0)
					{
						Output.Write((string)StringTable.SegmentAt416Len4());
					}
                    Output.WriteKeyword((string)StringTable.DecodeAt8800Len20());
					Output.Write((string)StringTable.DecodeAt8432Len36());
				}
				
				Output.Write((string)StringTable.DecodeTextAt394Len2());
				
				if(!isVoidReturn && c!=GeneratorFlags.Signature)
				{
					Output.WriteKeyword((string)StringTable.DecodeAt3616Len8());
					if (a.ReturnTypeCustomAttributes.Count>0)
					{
						OutputAttributes(a.ReturnTypeCustomAttributes, true);
					}
					OutputType(a.ReturnType);
				}
				// здесь указания что это интерфейсная реализация
				if(c==GeneratorFlags.Full)
				{
					bool notfirst = false;
					TypeSymbol currentSymbol;
					CSharpCodeGenerator3.MemberTable tTemp;
					ExpressionNode defaultValue;
					if (a.ImplementationTypes.Count > 0)
					{
						Output.WriteKeyword((string)StringTable.DecodeAt7852Len24());
						notfirst = true;
						foreach (CodeTypeReference t in a.ImplementationTypes)
						{
							if(notfirst == true)
								notfirst = false;
							else
							{
								Output.Write((string)StringTable.DecodeAt7372Len6());
							}
							if(!localImpl)
							{
								OutputType(t);
								Output.Write((string)StringTable.SegmentAt106Len2());
							}
							
							this.OutputIdentifier(retType, t.UserData[UserDataKey.Source], true);
						}
					} 
					else if(a.PrivateImplementationType != null)
					{
						Output.WriteKeyword((string)StringTable.DecodeAt7852Len24());	
						if(!localImpl)
						{
							OutputType(a.PrivateImplementationType);
							Output.Write((string)StringTable.SegmentAt106Len2());
						}
						
						this.OutputIdentifier(retType, a.PrivateImplementationType.UserData[UserDataKey.Source], true);
					}

					currentSymbol = GetCurrentType() != null ? GetCurrentType().GetSymbol() as TypeSymbol : null;
					tTemp = currentSymbol != null ? GetMemberTable(currentSymbol) : null;
                    // A method whose name is in the class's member table gets that expression
                    // appended as a default value. inDefaultValue is reset in finally, so an
                    // exception cannot leave target prefixes switched off.
                    defaultValue = tTemp != null 
                      ? tTemp.MemberLookup()[a.Name] as ExpressionNode : null;
					if(  defaultValue != null )
					{
                        Output.WriteKeyword((string)StringTable.DecodeAt7256Len18());
						
						inDefaultValue = true;
						try
						{
							GenerateExpression(defaultValue);
						}
						finally
						{
							inDefaultValue = false;
						}
					}
				}
			}
			
			if(c!=GeneratorFlags.Signature)
			{
				// здесь обработка одиночных Утверждений

				if (!IsCurrentInterface() &&  (a.Attributes & MemberAttributes.ScopeMask) != System.CodeDom.MemberAttributes.Abstract)
				{
                    ExpressionNode nSingle = null;
					// This single-statement shortcut applies only to the Body, Signature and
					// LocalDeclaration forms, and never to Full.
					if(a.Statements.Count == 1 && c!=GeneratorFlags.Full)
					{
						StatementNode defCse = a.Statements[0] as StatementNode;
						// The expression form is used only for local declarations when detailLevel
						// is at least 3 and there is no prolog. The statement must be an
						// expression or a return.
						if(c==GeneratorFlags.LocalDeclaration && (int)Provider.detailLevel >= 3 && !a.HasProlog())
						{
							StatementKind us=defCse.Kind();
							switch (us) 
							{
								case StatementKind.Expression:
									nSingle=((CodeExpressionStatement)defCse).GetExpression();
									break;
								case StatementKind.Return:
									nSingle=((ReturnStatementSource)defCse).GetExpression();
									break;
							}
						}
						if( null != nSingle)
						{
							if(c==GeneratorFlags.Body || c==GeneratorFlags.LocalDeclaration)
								Output.Write((string)StringTable.DecodeAt29604Len8());
							GenerateExpression(nSingle);
							Output.WriteLine();
							return;
						}
						if (defCse!=null)
						{
							if(c!=GeneratorFlags.Body)
								Output.Write((string)StringTable.DecodeAt20914Len6());
							
							Output.WriteKeyword((string)(isVoidReturn ? StringTable.DecodeAt86Len6() : StringTable.DecodeAt3308Len16()));
							Output.Write((string)StringTable.DecodeTextAt380Len2());
							OutputArguments(a.Parameters);
							Output.Write((string)StringTable.DecodeTextAt394Len2());
							if(c==GeneratorFlags.Body || c==GeneratorFlags.LocalDeclaration)
								Output.Write((string)StringTable.DecodeTextAt36Len2());
							GenerateStatement(defCse);
						}
						return;
					}
					if(c==GeneratorFlags.Body || c==GeneratorFlags.LocalDeclaration)
					{
						if(c==GeneratorFlags.LocalDeclaration)
							Output.Write((string)StringTable.DecodeAt20914Len6());
						Output.WriteKeyword((string)(isVoidReturn ? StringTable.DecodeAt86Len6() : StringTable.DecodeAt3308Len16()));
						if(c==GeneratorFlags.LocalDeclaration)
							this.OutputIdentifier(mName, virt, false);
						if (a.TypeParameters().Count > 0)
						{
							OutputTypeParameters(a);
						}
						Output.Write((string)StringTable.DecodeTextAt380Len2());
						this.OutputParameters(a.Parameters);
						if ((virt != null && virt.HasOptionalParameters()))
						{
							if(a.Parameters.Count > 0)
							{
								Output.Write((string)StringTable.SegmentAt416Len4());
							}
							Output.WriteKeyword((string)StringTable.DecodeAt8800Len20());
							Output.Write((string)StringTable.DecodeAt8432Len36());
						}
						Output.Write((string)StringTable.DecodeTextAt394Len2());
					}
					Output.BeginBlock(a);
					Output.WriteLine();
					int indent = GetIndent();
					SetIndent(indent + 1);

					// IsEmittingTypeAttributes is on only while the fixed-name method's statements
					// are written, and is reset in finally.
					if(a.Name == (string)StringTable.DecodeTextAt9882Len38())
					  IsEmittingTypeAttributes = true;
					
					try
					{
						if(a.HasProlog())
							this.OutputProlog(a.GetSymbol());
						GenerateStatements(a.Statements);
					}
					finally
					{
						IsEmittingTypeAttributes = false;
					}
					indent = GetIndent();
					SetIndent(indent - 1);
					if(isVoidReturn)
					{
						Output.WriteKeyword((string)StringTable.DecodeAt7008Len14());
						// This restores the name that may have been changed for an explicit
						// implementation. It is done only on the void path.
						a.Name=mName;
					}
					else
					{
					  Output.WriteKeyword((string)StringTable.DecodeAt6770Len24());
					}
					Output.EndBlock();
					Output.WriteLine();
					return;
				}
				Output.WriteLine();
			}
		}

        protected override void GenerateLabel
            (VariableReference a)
        {
			if (a.GetTargetObject() != null) 
			{
				if(Output == null || a.GetTargetObject().Kind()!=ExpressionKind.ThisReference)
				{
					GenerateExpression(a.GetTargetObject());
					Output.Write((string)StringTable.SegmentAt106Len2());
				}
			}	
			OutputIdentifier(a.GetMemberName(), a.UserData[UserDataKey.Source], true);
		}

        protected override void GenerateMethod
            (CodeConstructorDeclaration  a, CodeTypeDeclaration2  b)
        {
			if(!IsCurrentClass() && !IsCurrentStruct())
				return;
			/* вставляем аттрибуты */
			if (a.CustomAttributes.Count > 0) 
			{
				OutputAttributes(a.CustomAttributes, false);
			}
			Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
			
			OutputMemberAccess(a.Attributes, ((CodeMethodDeclaration)a).GetSymbol());
			Output.WriteKeyword((string)StringTable.DecodeAt19826Len14());
			/* описываем Параметры */
			Output.Write((string)StringTable.DecodeTextAt380Len2());
			this.OutputParameters(a.Parameters);
			Output.Write((string)StringTable.DecodeTextAt394Len2());
			CodeExpressionList baseArgs, chainedArgs;
			int indent = GetIndent();
			SetIndent(indent + 1);
			Output.BeginBlock(a);
			Output.WriteLine();
			baseArgs = a.BaseArguments();
			chainedArgs = a.ThisArguments();
			// Chained constructor arguments win over base arguments; at most one initializer call
			// is written.
			if(chainedArgs.Count > 0)
			{
				Output.WriteKeyword((string)StringTable.DecodeAt160Len4());
				Output.Write((string)StringTable.SegmentAt106Len2());
				Output.WriteReference((string)StringTable.DecodeTextAt7946Len6(), a.UserData[UserDataKey.Source]);
				Output.Write((string)StringTable.DecodeTextAt380Len2());
				OutputExpressionList(chainedArgs);
				Output.Write((string)StringTable.DecodeTextAt394Len2());
			}
			else if(baseArgs.Count > 0)
			{
				Output.WriteKeyword((string)StringTable.DecodeAt14316Len12());
				Output.Write((string)StringTable.SegmentAt106Len2());
				Output.WriteReference((string)StringTable.DecodeTextAt7946Len6(), a.UserData[UserDataKey.Source]);
				Output.Write((string)StringTable.DecodeTextAt380Len2());
				OutputExpressionList(baseArgs);
				Output.Write((string)StringTable.DecodeTextAt394Len2());
			}
			Output.WriteLine();
			GenerateStatements(a.Statements);
			indent = GetIndent();
			SetIndent(indent - 1);
			Output.WriteKeyword((string)StringTable.DecodeAt7008Len14());
			Output.EndBlock();
			Output.WriteLine();
		}

        protected override void GenerateTypeMember
            (CodeStaticConstructorDeclaration a)
        {
			if(!IsCurrentClass() && !IsCurrentStruct())
				return;
			Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
			Output.WriteKeyword((string)StringTable.DecodeAt6050Len22());
			Output.WriteReference((string)StringTable.DecodeTextAt7946Len6(), a.UserData[UserDataKey.Source]);
			Output.Write((string)StringTable.DecodeAt17742Len4());
			Output.BeginBlock(a);
			Output.WriteLine();
			int indent = GetIndent();
			SetIndent(indent + 1);
			GenerateStatements(a.Statements);
			indent = GetIndent();
			SetIndent(indent - 1);
			Output.WriteKeyword((string)StringTable.DecodeAt7008Len14());
			Output.EndBlock();
			Output.WriteLine();
		}

        protected override void GenerateTypeStart
            (CodeTypeDeclaration2 a)
        {
			Output.MarkDeclaration(a.UserData[UserDataKey.Source]);
			CodeInterfaceDeclaration del;
			TypeSymbol symbol;
			bool baseWritten, interfacesWritten;
			string nsPrefix, typeName;
			int indent;
			if (IsCurrentDelegate())
			{
				if (a.CustomAttributes.Count > 0)
				{
					OutputAttributes(a.CustomAttributes, false);
				}
				if ((a.TypeAttributes & TypeAttributes.VisibilityMask) == TypeAttributes.Public)
				{
					Output.WriteKeyword((string)StringTable.DecodeAt1384Len14());
				}
				del = (CodeInterfaceDeclaration)a;
				if (del.GetReturnType().BaseType.Length > 0 && string.Compare(del.GetReturnType().BaseType, (string)StringTable.DecodeTextAt21478Len22(), true, CultureInfo.InvariantCulture) != 0)
				{
					Output.WriteKeyword((string)StringTable.DecodeAt8378Len36());
				}
				else
				{
					Output.WriteKeyword((string)StringTable.DecodeAt68Len26());
				}
				OutputIdentifier(a.Name, a.UserData[UserDataKey.Source], false);
				Output.Write((string)StringTable.DecodeTextAt380Len2());
				OutputParameters(del.GetParameters());
				Output.Write((string)StringTable.DecodeTextAt394Len2());
				if (a.TypeParameters().Count > 0)
				{
					OutputTypeParameters(a);
				}
				if (del.GetReturnType().BaseType.Length > 0 && string.Compare(del.GetReturnType().BaseType, (string)StringTable.DecodeTextAt21478Len22(), true, CultureInfo.InvariantCulture) != 0)
				{
					Output.WriteKeyword((string)StringTable.DecodeAt3616Len8());
					OutputType(del.GetReturnType());
				}
			}
			else if (a.IsEnum)
			{
				if (a.CustomAttributes.Count > 0)
				{
					OutputAttributes(a.CustomAttributes, false);
				}
				OutputTypeDeclarationAttributes(a);
				// The enum base clause is left out when it is the default underlying type.
				OutputIdentifier(a.Name, a.UserData[UserDataKey.Source], false);
				if (a.BaseTypes.Count > 0 && a.BaseTypes[0].BaseType != (string)StringTable.DecodeAt30876Len22())
				{
					Output.WriteKeyword((string)StringTable.DecodeAt3616Len8());
					OutputType(a.BaseTypes[0]);
				}
			}
			else
			{
				if (a.CustomAttributes.Count > 0)
				{
					OutputAttributes(a.CustomAttributes, false);
				}
				if (a.UserData.Contains(UserDataKey.IsPartial) && (bool)a.UserData[UserDataKey.IsPartial])
				{
					Output.WriteKeyword((string)StringTable.DecodeAt15920Len16());
				}
				OutputTypeDeclarationAttributes(a);
				symbol = a.UserData[UserDataKey.Symbol] as TypeSymbol;
				// A top-level type's name has its namespace removed when it starts with "namespace
				// + separator"; nested types use a.Name.
				if (symbol != null && !symbol.IsNested())
				{
					nsPrefix = symbol.GetNamespace();
					if (nsPrefix != null && nsPrefix != string.Empty)
					{
						nsPrefix += (string)StringTable.SegmentAt106Len2();
					}
					typeName = GetTypeName(symbol, (SymbolSource)null);
					if (nsPrefix != null && typeName.StartsWith(nsPrefix))
					{
						typeName = typeName.Substring(nsPrefix.Length);
					}
					OutputIdentifier(typeName, a.UserData[UserDataKey.Source], false);
				}
				else
				{
					OutputIdentifier(a.Name, a.UserData[UserDataKey.Source], false);
				}
				if (a.TypeParameters().Count > 0)
				{
					OutputTypeParameters(a);
				}
				baseWritten = false;
				interfacesWritten = false;
				if (a.IsStruct)
				{
					baseWritten = true;
				}
				if (a.IsInterface)
				{
					interfacesWritten = true;
				}
				// The base type list is skipped only for a struct that has exactly one base type
				// with the fixed name. The first base type goes in the inherits clause, unless the
				// type is a struct or interface, and the rest go in the implements clause.
				if (!baseWritten || a.BaseTypes.Count != 1 || !(a.BaseTypes[0].BaseType == (string)StringTable.DecodeAt3830Len32()))
				{
					indent = GetIndent();
					SetIndent(indent + 1);
					foreach (CodeTypeReference baseType in a.BaseTypes)
					{
						if (!baseWritten)
						{
							Output.WriteLine();
							Output.WriteKeyword((string)StringTable.DecodeAt23140Len18());
							baseWritten = true;
						}
						else if (!interfacesWritten)
						{
							Output.WriteLine();
							Output.WriteKeyword((string)StringTable.DecodeAt7854Len22());
							interfacesWritten = true;
						}
						else
						{
							Output.Write((string)StringTable.SegmentAt416Len4());
						}
						OutputType(baseType);
					}
					indent = GetIndent();
					SetIndent(indent - 1);
				}
			}
			// Leaves the indent raised one level. GenerateTypeEnd lowers it again.
			Output.BeginBlock(a);
			Output.WriteLine();
			indent = GetIndent();
			SetIndent(indent + 1);
		}

        protected override void GenerateTypeEnd
            (CodeTypeDeclaration2 a)
        {
			int indent = GetIndent();
			SetIndent(indent - 1);
			// Delegates have no body, so no end keyword is written for them. The indent is still
			// lowered.
			if (!IsCurrentDelegate())
			{
				string endText;
				if (a.IsEnum)
				{
					endText = (string)StringTable.DecodeAt28852Len16();
				}
				else if (a.IsInterface)
				{
					endText = (string)StringTable.DecodeAt15014Len26();
				}
				else if (a.IsStruct)
				{
					endText = (string)StringTable.DecodeAt30850Len26();
				}
				else if (allowControlChars)
				{
					endText = (string)StringTable.DecodeAt27696Len20();
				}
				else
				{
					endText = (string)StringTable.DecodeAt11628Len18();
				}
				Output.WriteKeyword(endText);
				Output.EndBlock();
				Output.WriteLine();
			}
		}

        protected override void GenerateNamespace
            (System.CodeDom.CodeNamespace a)
        {
			if (HasUserFlag(a, UserDataKey.NamespaceHeader, true))
			{
				GenerateNamespaceHeader(a);
			}
			Output.WriteLine();
			GenerateComments(a.Comments);
			GenerateNamespaceStart(a);
			GenerateTypes(a);
			GenerateNamespaceEnd(a);
		}

        protected override void GenerateCompileUnit
            (System.CodeDom.CodeCompileUnit a)
        {
			base.GenerateCompileUnit(a);
			if (UsesAlternateHeader(a))
			{
				Output.WriteKeyword((string)StringTable.DecodeAt9778Len34());
				Output.WriteLine();
			}
			else
			{
				Output.WriteKeyword((string)StringTable.DecodeAt26058Len32());
				Output.WriteLine();
			}
			if (!HasUnitOption(a))
			{
				Output.WriteKeyword((string)StringTable.DecodeAt18654Len38());
				Output.WriteLine();
			}
			else
			{
				Output.WriteKeyword((string)StringTable.DecodeAt4780Len36());
				Output.WriteLine();
			}
			Output.WriteLine();
			if (a.AssemblyCustomAttributes.Count > 0)
			{
				OutputAttributes(a.AssemblyCustomAttributes, false, (string)StringTable.DecodeAt24350Len20(), true);
				Output.WriteLine();
			}
		}

        protected override void GenerateNamespaceEnd
            (System.CodeDom.CodeNamespace a)
        {
			if (a.Name != null && a.Name.Length > 0)
			{
				int indent = GetIndent();
				SetIndent(indent - 1);
				Output.WriteKeyword((string)StringTable.DecodeAt23808Len26());
				Output.EndBlock();
				Output.WriteLine();
			}
		}

        protected override void GenerateAttributes
            (System.CodeDom.CodeAttributeDeclarationCollection a)
        {
			Output.Write((string)StringTable.DecodeTextAt3304Len2());
		}

        protected override void GenerateReturnTypeAttributes
            (System.CodeDom.CodeAttributeDeclarationCollection a)
        {
			Output.Write((string)StringTable.DecodeTextAt3828Len2());
		}

        protected override bool SupportsFeature
            (GeneratorSupport a)
        {
			// True only when every requested flag is in Supports. An empty request gives true.
			return (a & Supports) == a;
		}

		protected override string EscapeString
            (string a)
        {
			if(IsReservedWord(a))
				return (string)StringTable.DecodeAt4Len2()+a;
			return a;
		}

        protected override string QuoteIdentifier
            (string a)
        {
			if(IsReservedWord(a))
				return (string)StringTable.DecodeAt4024Len2() +a+(string)StringTable.DecodeAt4030Len2();	
			return a.Replace('+', '.');
		}

        protected override bool IsKeyword
            (string a)
        {
			if (a == null || a.Length == 0)
				return false;
			// A name in brackets is checked without its brackets. A reserved word without brackets
			// is rejected.
			if ((a[0] == '[' ) && (a[a.Length - 1] == ']'))
				a = a.Substring(1, a.Length - 2);
			else if (IsReservedWord(a))
				return false;
			return CodeGenerator.IsValidLanguageIndependentIdentifier(a);
		}

		private string GetPrimitiveAlias(CodeTypeReference typeRef)
		{
			string tgtObj = GetTypeOutput(typeRef);
			// The two primitive tables are parallel by index, and slot 0 pairs with null.
			int iF = Array.IndexOf(strPrimitivesCSharp, tgtObj);
			if(iF==-1)
				return null;
			return str2PrimitivesCSharp[iF];
		}
		private string ToPrimitiveName(string str)
		{
			// strPrimitivesHelperQW has no empty first entry, so index i here maps to entry i of
			// strPrimitivesCSharp, not to the same row.
			int iF = Array.IndexOf(strPrimitivesHelperQW, str);
			if(iF==-1)
				return str;
			return strPrimitivesCSharp[iF];
		}

        protected override bool IsReservedWord
            (string a)
        {
			if(a == null)
				return false;
			// Lowercasing makes the check case-insensitive.
			return Keywords.Contains(a.ToLower());
		}

        /// <summary>
        /// Writes an if statement with an optional else branch. The true branch is indented one
        /// level, and the else branch two levels.
        /// </summary>
        protected override void GenerateParameter
            (IfStatementSource  a)
        {
			Output.WriteKeyword((string)StringTable.DecodeAt20550Len14());
			// условие
			GenerateExpression(a.GetCondition());
			Output.WriteLine();

			int indent = GetIndent();
			SetIndent(indent + 1);
			GenerateStatements(a.GetTrueStatements());
						
			if(a.GetFalseStatements().Count > 0)
			{
				Output.WriteKeyword((string)StringTable.DecodeAt29562Len18());
				Output.WriteLine();
				indent = GetIndent();
				SetIndent(indent + 1);
				GenerateStatements(a.GetFalseStatements());
				indent = GetIndent();
				SetIndent(indent - 1);
			}
			
			indent = GetIndent();
			SetIndent(indent - 1);
			Output.WriteKeyword((string)StringTable.DecodeAt1522Len20());
			Output.WriteLine();
		}

        private int pendingIndex = -1;

        private ArrayList pendingItems = new ArrayList();

		/// <summary>
		/// Создаёт новый объект, заполняя объект значениями, которые Должны быть доступны для любой реализации Генератора
		/// </summary>
		/// <param name="Lenguage">информация для генератора<see cref="CodeConverter"/></param>
		internal CSharpCodeGenerator3(CodeConverter Lenguage) : 
            base(Lenguage) {}

		/// <summary>
		/// Per-type lookup of members, filled lazily. Both collections are created on first access.
		/// </summary>
		internal class MemberTable
		{
			private System.Collections.Hashtable memberLookup;
			private System.Collections.ArrayList orderedMembers;

			internal System.Collections.Hashtable MemberLookup()
			{
				if (memberLookup == null)
				{
					memberLookup = new System.Collections.Hashtable();
				}
				return memberLookup;
			}

			internal System.Collections.ArrayList OrderedMembers()
			{
				if (orderedMembers == null)
				{
					orderedMembers = new System.Collections.ArrayList();
				}
				return orderedMembers;
			}
		}

		/// <summary>
		/// True only if the list is non-empty and every entry is an expression statement marked as
		/// synthetic. Returns false for an empty list.
		/// </summary>
		internal static bool AreAllItemsMarked(CodeStatementList initializers) 
        {
			bool isArray=false;
			
			foreach (StatementNode expression in initializers)
			{
				CodeExpressionStatement nSeek =
					expression.Kind() == StatementKind.Expression ? (CodeExpressionStatement)expression : null;
				
				if(nSeek != null && nSeek.UserData.Contains(UserDataKey.SyntheticStatement))
				{
					isArray = true;
				}
				else return false;
			}
			
			return isArray;
		}
    }
}

/*
 * Turns a CodeDOM tree, mixed with the program's own expression and statement nodes, into Delphi
 * source text. Each namespace becomes a unit whose type list is walked twice: once with
 * _isImplementation false to write declarations under "interface", then with it true to write
 * member bodies under "implementation". Before each walk, a class's members are tagged in UserData
 * with a Delphi visibility and a member kind and re-sorted, so declarations fall into one block
 * per visibility section. Nested types are written before their owner with an Owner.Nested name,
 * using _isInNested and _currentPrimaryType set around the recursive call. Statements are mapped
 * to Delphi forms: locals are hoisted into a var block, returns assign result and exit, and
 * counted loops become for..to or for..downto when their shape is recognised.
 */
using System;
using System.Text;
using CodeDOM = System.CodeDom;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Collections;
using Reflection = System.Reflection;
using Metadata;

namespace App.Scheduling
{
	/// <summary>
	///    <para> Outputs source code based on specified code DOM tree from Delphi perspective, interal use class.</para>
	/// </summary>
	internal partial class DelphiCodeGenerator : CodeGeneratorBase
	{
		/// <summary>
		/// Always false; the Delphi spelling of null is still supplied by NullLiteral below as nil.
		/// </summary>
		internal override bool AllowsNullLiteral
		{ get { return false; } }

		protected override string NullLiteral 
		{
			get 
			{
				return "nil";
			}
		}

		protected override void GenerateCompileUnit(CodeDOM.CodeCompileUnit e)
		{
			// Set while a whole compile unit is written, so GenerateType does not open a separate
			// implementation section for each type; GenerateNamespace writes one shared section
			// instead.
			_inCompileUnit = true;
			GenerateCompileUnitStart(e);
			base.GenerateNamespaces(e);
			GenerateCompileUnitEnd(e);
			// Cleared afterwards, so a type generated on its own later writes its own
			// implementation section straight after its declaration.
			_inCompileUnit = false;
		}
    
		protected override void GenerateCompileUnitStart(CodeDOM.CodeCompileUnit e)
		{
			base.GenerateCompileUnitStart(e);
			// Assembly attributes are written only when there are any, each in its own brackets
			// with the "assembly: " prefix placed after the opening bracket.
			if (e.AssemblyCustomAttributes.Count > 0)
			{
				OutputAttributeDeclarations(e.AssemblyCustomAttributes, "assembly: ");
				Output.WriteLine();
			}
			Output.WriteLine();
		}
    
        protected override void GenerateNamespace(CodeDOM.CodeNamespace e)
        {
            // Namespace comments come before the unit header, and the uses clause must precede the
            // first type declaration in the interface section.
            GenerateCommentStatements(e.Comments);
            GenerateNamespaceStart(e);

            Output.WriteKeyword("interface");
            Output.WriteLine();
            GenerateNamespaceImports(e);
            // GenerateType, GenerateMethod, GenerateTypeConstructor and GenerateField branch on
            // this flag, so it has to be set before each GenerateTypes call and not after it.
            _isImplementation = false;
            // The interface declarations are indented one level deeper than the section keywords;
            // the implementation pass below runs without this extra level.
            Indent++;
            base.GenerateTypes(e);
            Output.WriteLine();
            Indent--;

            Output.WriteKeyword("implementation");
            Output.WriteLine();
            // Second walk over the same types: GenerateType now takes its body branch and
            // GenerateMethod prefixes each name with its owner, for example "C.Foo".
            _isImplementation = true;
            base.GenerateTypes(e);

            GenerateNamespaceEnd(e);
        }

        protected override void WriteUnitHeader(CodeDOM.CodeNamespace e)
        {
            // A namespace with a null or empty name writes no "unit" line at all.
            if (e.Name != null && e.Name.Length > 0)
            {
                Output.WriteKeyword("unit ");
                WriteIdentifier(e.Name);
                Output.WritePunctuation(";");
            }
        }
    
        protected override void WriteUnitFooter(CodeDOM.CodeNamespace e)
		{
			// The closing "end." and the indent decrease happen only for a named namespace, the
			// same test WriteUnitHeader uses, so a nameless namespace gets neither header nor
			// footer.
			if (e.Name != null && e.Name.Length > 0)
			{
				Indent--;
				Output.WriteKeyword("end.");
				Output.WriteLine();
			}
		}

        protected override void GenerateNamespaceImports(CodeDOM.CodeNamespace e)
        {
            // Each import goes on its own line, with a comma after every one but the last and a
            // semicolon at the end; for imports A and B this writes "uses", then "A," and "B;".
            // With no imports the result is "uses;".
            Output.WriteKeyword("uses");
            // Two indent levels put the unit names under the "uses" keyword; they are removed
            // again once the semicolon is written.
            Indent += 2;
            for (int i = 0; i < e.Imports.Count; i++)
            {
                Output.WriteLine();
                CodeDOM.CodeNamespaceImport cnImport = e.Imports[i];
                GenerateNamespaceImport(cnImport);
                if (i < e.Imports.Count - 1)
                {
                    Output.WriteSymbol(",");
                }
            }
            Output.WritePunctuation(";");
            Indent -= 2;
        }

        protected override void WriteImportName(CodeDOM.CodeNamespaceImport e)
        {
            WriteIdentifier(e.Namespace);
        }

        /// <summary>
        /// Tags every member with a Delphi visibility under UserData key "DelphiAccess" and a
        /// member kind under "DelphiMbrType", then sorts the members by visibility and then by kind
        /// and writes them back into e.Members in that order. GenerateMembersDeclaration and
        /// MemberOrderComparer both unbox these keys, so this must run before either of them.
        /// GenerateType calls it on both passes, so each pass sees the same sorted list.
        /// ArrayList.Sort is not a stable sort, so members with equal visibility and kind can
        /// change their relative order.
        /// </summary>
        private void WeakHack(CodeDOM.CodeTypeDeclaration e)
		{
			// HACKING category sort
			ArrayList arr = new ArrayList(e.Members);
			foreach (CodeDOM.CodeTypeMember typeMember in arr)
			{
				// AccessMask keeps only the access bits. A member whose access matches no case
				// below keeps DelphiAccess.Any, and GenerateMembersDeclaration writes no section
				// keyword for that value.
				CodeDOM.MemberAttributes access = typeMember.Attributes & CodeDOM.MemberAttributes.AccessMask;
				DelphiAccess ds = DelphiAccess.Any;
				switch (access)
				{
					case (CodeDOM.MemberAttributes.Private): ds = DelphiAccess.Private; break;
					case (CodeDOM.MemberAttributes.Assembly): ds = DelphiAccess.Assembly; break;
					case (CodeDOM.MemberAttributes.Family): ds = DelphiAccess.Family; break;
					case (CodeDOM.MemberAttributes.FamilyOrAssembly): ds = DelphiAccess.FamilyOrAssembly; break;
					case (CodeDOM.MemberAttributes.FamilyAndAssembly): ds = DelphiAccess.FamilyAndAssembly; break;
					// For a public member the tests run in this order: events are always
					// Published; a property is Published only if it carries a BrowsableAttribute
					// whose first argument is a PrimitiveExpression holding true, and otherwise it
					// is Public; every other public member is Public.
					case (CodeDOM.MemberAttributes.Public):
						if (typeMember is CodeDOM.CodeMemberEvent) ds = DelphiAccess.Published;
						else if (typeMember is CodeDOM.CodeMemberProperty)
						{
							bool has = false;
							foreach (CodeDOM.CodeAttributeDeclaration cas in typeMember.CustomAttributes)
							{
								// Only the first BrowsableAttribute counts, because both outcomes
								// break out of the loop. The cast assumes the attribute has at
								// least one argument and that a primitive first argument holds a
								// bool.
								if (cas.Name == "BrowsableAttribute")
								{
									has = true;
									if ((cas.Arguments[0].Value is PrimitiveExpression
										&& (bool) ((PrimitiveExpression) cas.Arguments[0].Value).Value))
									{
										ds = DelphiAccess.Published;
										break;
									}
									ds = DelphiAccess.Public;
									break;
								}
							}
							// A public property with no BrowsableAttribute at all is Public, not
							// Published.
							if (!has) ds = DelphiAccess.Public;
						}
						else ds = DelphiAccess.Public;
						break;
				}
				// The first matching test wins. In System.CodeDom, CodeConstructor and
				// CodeTypeConstructor derive from CodeMemberMethod, so they must be tested before
				// CodeMemberMethod or they would be classed as Method.
				DelphiMemberType knd = DelphiMemberType.Unknown;
				if (typeMember is CodeDOM.CodeMemberField) knd = DelphiMemberType.Field;
				else if (typeMember is CodeDOM.CodeConstructor) knd = DelphiMemberType.Constructor;
				else if (typeMember is CodeDOM.CodeTypeConstructor) knd = DelphiMemberType.TypeConstructor;
				else if (typeMember is CodeDOM.CodeMemberMethod) knd = DelphiMemberType.Method;
				else if (typeMember is CodeDOM.CodeMemberProperty) knd = DelphiMemberType.Property;
				else if (typeMember is CodeDOM.CodeMemberEvent) knd = DelphiMemberType.Event;
				else if (typeMember is CodeDOM.CodeTypeDeclaration) knd = DelphiMemberType.Nested;
			 
				// These tags are written on both passes; a member added after this call has no
				// tag, and unboxing its missing entry in GenerateMembersDeclaration or the
				// comparer would throw.
				typeMember.UserData["DelphiAccess"] = ds;
				typeMember.UserData["DelphiMbrType"] = knd;
			}
			// The order follows the numeric values of the DelphiAccess and then the
			// DelphiMemberType enums, so reordering those enums changes the order of the emitted
			// sections.
			arr.Sort(new MemberOrderComparer());
			e.Members.Clear();
			// The members collection is replaced in place, so the sorted order is also what later
			// code sees on the same CodeTypeDeclaration.
			e.Members.AddRange((CodeDOM.CodeTypeMember[]) arr.ToArray(typeof(CodeDOM.CodeTypeMember)));
		}

		protected override void WriteTypeHeader(CodeDOM.CodeTypeDeclaration e)
		{
			Output.WriteLine();
			// When a nested type is being written, both the banner and the type name are qualified
			// by the owner, for example "Outer.Inner", using the owner stored by
			// GenerateNestedTypes. Only one level of owner is added.
			if (_isInNested)
			{
				Output.WriteComment("{ " + _currentPrimaryType.Name + '.' + e.Name + " class }");
				Output.WriteLine();
				Output.WriteComment("{ Note: Nested class }");
			}
			else
				Output.WriteComment("{ " + e.Name + " class }");
			Output.WriteLine();
			Output.WriteKeyword("type ");
            if (_isInNested)
				WriteIdentifier(_currentPrimaryType.Name + '.' + e.Name);
			else
				WriteIdentifier(e.Name);
			Output.WriteSymbol(" = ");
			
			// Anything that is neither a struct nor an enum takes the class form, which includes
			// interfaces and delegates declared as CodeTypeDeclaration, since only IsStruct and
			// IsEnum are tested here.
			if (!e.IsStruct && !e.IsEnum) 
			{
				Output.WriteKeyword("class");
				Output.WriteSymbol("("); 
				bool first = true;
                foreach (CodeDOM.CodeTypeReference typeRef in e.BaseTypes)
                {
                    // System.Object is left out of the base list, so bases System.Object and IFoo
                    // give "class(IFoo)". When System.Object is the only base, the parentheses
                    // stay empty: "class()".
                    if (typeRef.BaseType != "System.Object")
                    {
                        if (first)
                            first = false;
                        else
                            Output.WriteSymbol(", ");
                        OutputType(typeRef);
                    }
                }
				Output.WriteSymbol(")");
				return;
			}
			// An enum stops right after " = ", because GenerateType writes its value list itself.
			if (e.IsEnum) return;
			if (e.IsStruct) Output.WriteKeyword("record");
		}
    
		protected override void WriteTypeFooter(CodeDOM.CodeTypeDeclaration e)
		{
			// Delegates get no closing "end;". Every other declaration is closed here after its
			// members.
			if (!IsCurrentDelegate)
			{
				Output.WriteLine();
				Output.WriteKeyword("end");
                Output.WritePunctuation(";");
            }
		}
    
        private void GenerateNestedTypes(CodeDOM.CodeTypeDeclaration e)
        {
            // Only direct members that are CodeTypeDeclaration are handled; every other member is
            // skipped.
            IEnumerator en = e.Members.GetEnumerator();
            while(en.MoveNext())
            {
				CodeDOM.CodeTypeDeclaration nested = en.Current as CodeDOM.CodeTypeDeclaration;
				if (nested != null) 
				{
					if (Options.BlankLinesBetweenMembers)
						Output.WriteLine();

					// The nested flag and the owner are set only for the duration of
					// GenerateCodeFromType and then cleared to false and null, so code after the
					// loop runs as if it were not nested.
					_isInNested = true;
					_currentPrimaryType = e;
					GenerateCodeFromType(nested, Output, Options);
					_isInNested = false;
					_currentPrimaryType = null;
				}
            }
        }

        protected override void GenerateType(CodeDOM.CodeTypeDeclaration e)
        {
            // In the interface pass an enum is written only from its member names, for example
            // "type E = ( Red, Green );". Values and initialisers are not written here. In the
            // implementation pass an enum falls through to the code below, where
            // GenerateMemberBodies skips it.
            if (e.IsEnum && !_isImplementation)
            {
                WriteTypeHeader(e);
                Output.WriteSymbol("( ");

                for (int i = 0; i < e.Members.Count; i++)
                {
                    CodeDOM.CodeTypeMember currentMember = e.Members[i];
                    if (i != 0)
                        Output.WriteSymbol(", ");
                    Output.WriteIdentifier(currentMember.Name);
                }
                Output.WritePunctuation(" );");
                return;
            }
            // This re-tags and re-sorts the members on every call, so both passes walk them in the
            // same order.
            WeakHack(e);
            if (!_isImplementation)
            {
                // GenerateTypeConstructor reads CurrentType.Name when it writes the owner prefix
                // in the implementation pass.
                CurrentType = e;
                GenerateCommentStatements(e.Comments);
                // Nested types are written before the owner's own header, so their declarations
                // appear first in the output.
                GenerateNestedTypes(e);
                WriteTypeHeader(e);
                Indent++;
                // The extra indent level lets GenerateMembersDeclaration step back one level for
                // each visibility keyword and still keep the members under it.
                GenerateMembersDeclaration(e);
                Indent--;
                WriteTypeFooter(e);
                // When a type is generated outside a compile unit, its implementation is written
                // straight away: the flag is switched, GenerateType recurses once into the body
                // branch, and the flag is set back to false.
                if (!_inCompileUnit)
                {
                    _isImplementation = true;
                    Output.WriteKeyword("implementation");
                    Output.WriteLine();
                    GenerateType(e);
                    _isImplementation = false;
                }
            }
            else
            {
                // Bodies of nested types come before the owner's bodies, in the same order as
                // their declarations.
                GenerateNestedTypes(e);
                GenerateMemberBodies(e);
            }
        }

        private void GenerateMemberBodies(CodeDOM.CodeTypeDeclaration e)
        {
            // Only constructors, type constructors and methods get bodies. Fields, properties,
            // events and nested type declarations are skipped, and struct and enum types produce
            // nothing in this pass.
            for (int i = 0; i < e.Members.Count; i++)
            {
                CodeDOM.CodeTypeMember currentMember = e.Members[i];
                if (!(currentMember is CodeDOM.CodeTypeDeclaration) && !e.IsStruct && !e.IsEnum)
                {
                    // Constructors and type constructors are tested before CodeMemberMethod
                    // because they derive from it. Any other CodeMemberMethod subclass, such as an
                    // entry point, goes to GenerateMethod.
                    if (currentMember is CodeDOM.CodeConstructor)
                        GenerateConstructor((CodeDOM.CodeConstructor) currentMember, e);
                    else if (currentMember is CodeDOM.CodeTypeConstructor)
                        GenerateTypeConstructor((CodeDOM.CodeTypeConstructor) currentMember);
                    else if (currentMember is CodeDOM.CodeMemberMethod)
                        GenerateMethod((CodeDOM.CodeMemberMethod) currentMember, e);
                }
            }
        }
    
		private void GenerateMembersDeclaration(CodeDOM.CodeTypeDeclaration e)
		{
			// The first member always differs from Any unless it is tagged Any itself, so the
			// first section keyword comes before the first member.
			DelphiAccess lastAccess = DelphiAccess.Any;
            for (int i = 0; i < e.Members.Count; i++)
            {
				CodeDOM.CodeTypeMember currentMember = e.Members[i];
                // Nested types were already written by GenerateNestedTypes and are skipped here.
                if (!(currentMember is CodeDOM.CodeTypeDeclaration))
                {
					// Structs get no visibility keywords, and their members follow straight after
					// "record".
					if (!e.IsStruct)
					{
						// Because WeakHack sorted the members by this value, each visibility
						// section appears at most once. For example, members tagged Private,
						// Private, Public give one "strict private" line and one "public" line.
						DelphiAccess ds = (DelphiAccess) currentMember.UserData["DelphiAccess"];
						if (ds != lastAccess)
						{
							lastAccess = ds;
							string prp = null;
							switch (lastAccess) 
							{
								// Mapping: Private becomes "strict private", Assembly becomes
								// "private", Family becomes "strict protected", FamilyOrAssembly
								// becomes "protected", and FamilyAndAssembly is written as shown.
								case DelphiAccess.Private: prp = "strict private "; break;
								case DelphiAccess.Assembly: prp = "private "; break;
								case DelphiAccess.Family: prp = "strict protected "; break;
								case DelphiAccess.FamilyOrAssembly: prp = "protected "; break;
								case DelphiAccess.FamilyAndAssembly: prp = "protected internal"; break;
								case DelphiAccess.Published: prp = "published "; break;
								case DelphiAccess.Public: prp = "public "; break;
							}
							if (prp != null) 
							{
								// The keyword is written one indent level out from the members and
								// the level is then restored.
								Indent--;
								Output.WriteLine();
								Output.WriteKeyword(prp);
								Indent++;
							}
						}					
					}

					if (currentMember is CodeDOM.CodeMemberField)
						GenerateMemberField((CodeDOM.CodeMemberField) currentMember);
					else if (currentMember is CodeDOM.CodeConstructor)
						GenerateConstructor((CodeDOM.CodeConstructor) currentMember, e);
					else if (currentMember is CodeDOM.CodeTypeConstructor)
						GenerateTypeConstructor((CodeDOM.CodeTypeConstructor) currentMember);
					else if (currentMember is CodeDOM.CodeMemberMethod)
						GenerateMethod((CodeDOM.CodeMemberMethod) currentMember, e);
					else if (currentMember is CodeDOM.CodeMemberProperty)
						GenerateProperty((CodeDOM.CodeMemberProperty) currentMember, e);
					else if (currentMember is CodeDOM.CodeMemberEvent)
						GenerateEvent((CodeDOM.CodeMemberEvent) currentMember, e);
                }
            }
        }
    
		protected override void GenerateField(CodeDOM.CodeMemberField e)
		{
			// Delegates and interfaces get no field declarations.
			if (IsCurrentDelegate || IsCurrentInterface)
				return;
            
			Output.WriteLine();
			// Inside an enum, a field is written as "Name: Type", followed by " = value" when it
			// has an initialiser, and then ";".
			if (IsCurrentEnum)
			{
				if (e.CustomAttributes.Count > 0)
					OutputAttributeDeclarations(e.CustomAttributes);
				OutputType(e.Type, e.Name);

				if (e.InitExpression != null)
				{
					Output.WriteSymbol(" = ");
					GenerateExpression(e.InitExpression);
				}

				Output.WriteSymbol(";");
			}
			else
			{
				if (e.CustomAttributes.Count > 0)
					OutputAttributeDeclarations(e.CustomAttributes);

                // Requires the field's FieldDefinition to be stored under the UserData key
                // "Original"; without it the cast gives null and the IsLiteral call throws.
                FieldDefinition so = (FieldDefinition)e.UserData["Original"];
                // A field that is both literal and static becomes "const"; otherwise "static" and
                // "readonly" are added as they apply. For example, a static literal Max set to 10
                // is written as "const Max: ... = 10;".
                if (so.IsLiteral() && so.IsStatic())
                {
                    Output.WriteKeyword("const ");
                }
                else
                {
                    if (so.IsStatic())
                        Output.WriteKeyword("static ");
                    if (so.IsInitOnly())
                        Output.WriteKeyword("readonly ");
                }
                
				OutputType(e.Type, e.Name);

				if (e.InitExpression != null)
				{
					Output.WriteSymbol(" = ");
					GenerateExpression(e.InitExpression);
				}

				Output.WriteSymbol(";");
			}
		}

		protected override void GenerateMethod(CodeDOM.CodeMemberMethod e, CodeDOM.CodeTypeDeclaration c)
		{
			// Methods are written only for classes, structs and interfaces; for other kinds of
			// type nothing is written.
			if (!IsCurrentClass && !IsCurrentStruct && !IsCurrentInterface)
				return;

			// Return-type attributes come first, with the "return: " prefix, followed by the
			// method's own attributes. Both are written in the interface pass and again in the
			// implementation pass.
			if (e.ReturnTypeCustomAttributes.Count > 0)
				OutputAttributeDeclarations(e.ReturnTypeCustomAttributes, "return: ");
			if (e.CustomAttributes.Count > 0)
				OutputAttributeDeclarations(e.CustomAttributes);

            // The metadata MethodDefinition stored under "Original" decides the routine keyword
            // and whether the method returns a value; it must be present.
            MethodDefinition sm = (MethodDefinition)e.UserData["Original"];

			Output.WriteLine();
			GenerateOperatorName(sm);
			
			if (!_isImplementation)
			{
				// In the interface pass only an explicit interface implementation gets a prefix,
				// the interface's type name followed by a dot.
				if (e.PrivateImplementationType != null)
				{
					WriteIdentifier(e.PrivateImplementationType.BaseType);
					Output.WriteSymbol(".");
				}
			}
			else 
			{
				// In the implementation pass every name is qualified by its owner, for example
				// "C.Foo", or "Outer.Inner.Foo" while a nested type is being written.
				if (_isInNested)
					WriteIdentifier(_currentPrimaryType.Name + '.' + c.Name);
				else
					WriteIdentifier(c.Name);
				Output.WriteSymbol(".");
			}
			WriteIdentifier(e.Name);

			// A static method with no statements is declared as "; external;" and gets no
			// parameter list or return type.
			if ((e.Attributes & CodeDOM.MemberAttributes.Static) == CodeDOM.MemberAttributes.Static
				&& e.Statements.Count == 0)
			{
				Output.WriteSymbol("; ");
				Output.WriteKeyword("external;");
			}
			else 
            {
				// The parentheses are left out when there are no parameters, so a parameterless
				// method reads "procedure C.Run;".
				if (e.Parameters.Count > 0)
				{
					Output.WriteSymbol("(");
					OutputParameters(e.Parameters);
					Output.WriteSymbol(")");
				} 

                // Whether there is a result is decided from the metadata return type, not from
                // e.ReturnType, and in the same way GenerateOperatorName chooses between procedure
                // and function.
                if (sm.GetReturnType().GetName() != "System.Void")
                {
				    Output.WriteSymbol(": ");
                    OutputType(e.ReturnType);
                }

                Output.WriteSymbol(";");
            }

			// A body follows only in the implementation pass, and only for a method that is
			// neither in an interface nor abstract; the test masks ScopeMask so that only an exact
			// Abstract scope counts.
			if (_isImplementation && !IsCurrentInterface
				&& (e.Attributes & CodeDOM.MemberAttributes.ScopeMask) != CodeDOM.MemberAttributes.Abstract)
			{				
				// A static method with no statements was declared external above, so it gets no
				// begin/end block.
				if ((e.Attributes & CodeDOM.MemberAttributes.Static) != CodeDOM.MemberAttributes.Static 
					||	e.Statements.Count != 0)
					GenerateLocalsStatements(e.Statements);
			}
		}

        /// <summary>
        /// Hoists declarations out of a routine body. Every VariableDeclarationStatement at the top
        /// level of stmts is removed and written in a "var" block, then the rest goes between begin
        /// and end. For example, [declare a, call, declare b] becomes "var a; b;" followed by
        /// "begin call; end;". Declarations inside nested blocks such as if or loop bodies are not
        /// hoisted. The caller's collection is changed in place.
        /// </summary>
        private void GenerateLocalsStatements(CodeDOM.CodeStatementCollection stmts)
        {
            ArrayList locals = new ArrayList();
            for (int j = 0; j < stmts.Count; j++)
            {
                if (stmts[j] is VariableDeclarationStatement)
                {
                    locals.Add(stmts[j]);
                    stmts.RemoveAt(j);
                    // Stepping the index back after RemoveAt keeps the element that shifted into
                    // position j from being skipped.
                    j--;
                }
            }
            // With no hoisted declarations no "var" keyword is written, and the body starts
            // directly with begin.
            if (locals.Count > 0)
            {
                Output.WriteLine();
                Output.WriteKeyword("var");
                Indent++;
                for (int i = 0; i < locals.Count; i++)
                {
                    GenerateStatement((VariableDeclarationStatement)locals[i]);
                }
                Indent--;
            }

            WriteBeginKeyword();
            Indent++;
            GenerateStatements(stmts);
            Indent--;
            Output.WriteKeyword("end");
            Output.WritePunctuation(";");
        }

		/// <summary>
		/// Writes only the leading keyword of a routine: "class " for a static member, then
		/// "operator " for a special name found in the table below, otherwise "procedure " for a
		/// void return and "function " for anything else. The mapped name is only used to detect an
		/// operator; GenerateMethod writes e.Name afterwards. For example, a static op_Addition
		/// gives "class operator ". A property getter get_X is also a special name but is not in
		/// the table, so it gives "function ".
		/// </summary>
		private void GenerateOperatorName(MethodDefinition sM)
		{
			string t = sM.GetName();
			if (sM.IsSpecialName())
			{
				if (t == "op_UnaryPlus") t = "Positive";
				if (t == "op_Addition") t = "Add";
				if (t == "op_Increment") t = "Inc";
				if (t == "op_UnaryNegation") t = "Negative";
				if (t == "op_Subtraction") t = "Subtract";
				if (t == "op_Decrement") t = "Dec";
				if (t == "op_Multiply") t = "Multiply";
				if (t == "op_Division") t = "Divide";
				if (t == "op_Modulus") t = "Modulus";
				if (t == "op_BitwiseAnd") t = "BitwiseAnd";
				if (t == "op_BitwiseOr") t = "BitwiseOr";
				if (t == "op_ExclusiveOr") t = "LogicalOr";
				if (t == "op_Negation") t = "LogicalNot";
				if (t == "op_OnesComplement") t = "BitwiseNot";
				if (t == "op_LeftShift") t = "ShiftLeft";
				if (t == "op_RightShift") t = "ShiftRight";
				if (t == "op_Equality") t = "Equal";
				if (t == "op_Inequality") t = "NotEqual";
				if (t == "op_GreaterThanOrEqual") t = "GreaterThanOrEqual";
				if (t == "op_LessThanOrEqual") t = "LessThanOrEqual";
				if (t == "op_GreaterThan") t = "GreaterThan";
				if (t == "op_LessThan") t = "LessThan";
				if (t == "op_True") t = "true";
				if (t == "op_False") t = "false";
				if (t == "op_Implicit") t = "Implicit";
				if (t == "op_Explicit") t = "Explicit";
			}
			if (sM.IsStatic())
			{
				Output.WriteKeyword("class ");
			}
			// The mapped name differs from the original only when one of the op_ tests above
			// matched.
			if (t != sM.GetName())
			{
				Output.WriteKeyword("operator ");
				return;
			}
			if (sM.GetReturnType().GetName() == "System.Void")
			{
				Output.WriteKeyword("procedure ");
				return;
			}
			Output.WriteKeyword("function ");
		}

		protected override void GenerateTypeConstructor(CodeDOM.CodeTypeConstructor e)
		{
			// Type constructors are written only for classes and structs.
			if (!IsCurrentClass && !IsCurrentStruct) return;
			
			Output.WriteLine();
			Output.WriteKeyword("class constructor ");
			// In the implementation pass the name is prefixed by CurrentType, or by Outer.Inner
			// for a nested type, and the routine is always called Create.
			if (_isImplementation)
			{
				if (_isInNested)
					WriteIdentifier(_currentPrimaryType.Name + '.' + CurrentType.Name);
				else
					Output.WriteIdentifier(CurrentType.Name);
				Output.WriteSymbol(".");
			}
			Output.WriteIdentifier("Create");

			if (e.Parameters.Count > 0)
			{
				Output.WriteSymbol("(");
				OutputParameters(e.Parameters);
				Output.WriteSymbol(")");
			}

			Output.WriteSymbol(";");
			// Only the implementation pass writes the body, through GenerateLocalsStatements, so
			// any declarations there are hoisted into a var block.
			if (_isImplementation)
				GenerateLocalsStatements(e.Statements);
		}

		protected override void WriteLinePragma(CodeDOM.CodeLinePragma e)
		{
			Output.WriteLine();
			Output.WriteComment("#line ");
			Output.WriteComment(e.LineNumber.ToString());
			Output.WriteComment(" \"");
			Output.WriteComment(e.FileName);
			Output.WriteComment("\"");
			Output.WriteLine();
		}

		protected override void WriteLinePragmaEnd(CodeDOM.CodeLinePragma e)
		{
			Output.WriteLine();
			Output.WriteComment("#line default");
			Output.WriteComment("#line hidden");
		}

		/// <summary>
		/// Every expression node and every binary operator is reported as supported, whatever the
		/// input.
		/// </summary>
		public override bool IsSupported(ExpressionNode e)
		{
			return true;
		}

		public override bool IsSupported(BinaryOperatorType op)
		{
			return true;
		}

        protected override JalveVex.ILOMD.LanguageType Language { get { return JalveVex.ILOMD.LanguageType.Delphi; } }

        /// <summary>
        /// Builds a single-quoted Delphi literal and writes control characters as #nn codes outside
        /// the quotes. For example, "a\tb" becomes 'a'#9'b'.
        /// </summary>
        protected string QuoteString(string st)
        {
            char[] chars = st.ToCharArray();
            // Five extra characters are only an initial capacity for the quotes; the builder grows
            // as needed.
            StringBuilder builder = new StringBuilder(st.Length + 5);

            builder.Append("'");
            for (int i = 0; i < chars.Length; i++)
			{
				switch(chars[i])
				{
					case '\r':
						builder.Append("'#13'");
						break;
					case '\t':
						builder.Append("'#9'");
						break;
					// A single quote inside a Delphi string is written as two quotes.
					case '\'':
						builder.Append("''");
						break;
					case '\0':
						builder.Append("'#0'");
						break;
					case '\n':
						builder.Append("'#10'");
						break;
					default:
						builder.Append(chars[i]);
						break;
				}
                // The line break is added after the character at index 80, 160 and so on has been
                // appended, so the first segment holds 81 characters and each later segment 80.
                // Each break closes the quote, adds " + " and a line break, and opens a new quote.
                if (i>0 && i % 80 == 0)
                {
                    builder.Append("' + \r\n'");
                }
			}
			builder.Append("'");

            return builder.ToString();
        }
    
        protected override string EscapeStringLiteral(string value)
		{
			// Every string literal goes through QuoteString, so strings always use Delphi quoting
			// with #nn codes for control characters.
			return QuoteString(value);
		}

		protected override void WriteIdentifier(string ident)
		{
			// Identifiers pass through GetSafeName before being written.
			Output.WriteIdentifier(GetSafeName(ident));
		}

		protected override void OutputOperator(BinaryOperatorType op)
		{
			// Delphi uses the same keywords for the bitwise and boolean forms of or and and, so
			// both map to one word here. Identity equality and value equality both become "=". An
			// operator that is not listed writes nothing.
			switch (op)
			{
				case BinaryOperatorType.Add:
					Output.WriteSymbol("+");
					break;
				case BinaryOperatorType.Subtract:
					Output.WriteSymbol("-");
					break;
				case BinaryOperatorType.Multiply:
					Output.WriteSymbol("*");
					break;
				case BinaryOperatorType.Divide:
					Output.WriteSymbol("/");
					break;
				case BinaryOperatorType.Modulus:
					Output.WriteSymbol("mod");
					break;
				case BinaryOperatorType.Assign:
					Output.WriteSymbol(":=");
					break;
				case BinaryOperatorType.IdentityInequality:
					Output.WriteSymbol("<>");
					break;
				case BinaryOperatorType.IdentityEquality:
				case BinaryOperatorType.ValueEquality:
					Output.WriteSymbol("=");
					break;
				case BinaryOperatorType.BitwiseOr:
				case BinaryOperatorType.BooleanOr:
					Output.WriteSymbol("or");
					break;
				case BinaryOperatorType.BitwiseAnd:
				case BinaryOperatorType.BooleanAnd:
					Output.WriteSymbol("and");
					break;
				case BinaryOperatorType.LessThan:
					Output.WriteSymbol("<");
					break;
				case BinaryOperatorType.LessThanOrEqual:
					Output.WriteSymbol("<=");
					break;
				case BinaryOperatorType.GreaterThan:
					Output.WriteSymbol(">");
					break;
				case BinaryOperatorType.GreaterThanOrEqual:
					Output.WriteSymbol(">=");
					break;
				case BinaryOperatorType.LeftShift:
					Output.WriteSymbol("shl");
					break;
				case BinaryOperatorType.RightShift:
					Output.WriteSymbol("shr");
					break;
				case BinaryOperatorType.ExclusiveOr:
					Output.WriteSymbol("xor");
					break;
			}
		}
    
		protected override void GenerateTypeReference(CodeDOM.CodeTypeReference e)
		{
			base.GetBaseTypeOutput(e);
		}

		protected override void GenerateArrayCreateExpression(ArrayCreateExpression e)
		{
			// With initializers the array is written as a typed constant, "array of T = (items)";
			// the "array of " part appears only when the type has an element type and a rank of 0.
			ExpressionCollection init = e.Initializers;
			if (init.Count > 0)
			{
				if (e.CreateType.ArrayElementType != null
                    && e.CreateType.ArrayRank == 0)
					Output.WriteKeyword("array of ");

				OutputType(e.CreateType);
				Output.WriteSymbol(" = (");
				Output.WriteLine();
				Indent++;
				// The second argument to OutputExpressionList is passed as true here.
				OutputExpressionList(init, true);
				Indent--;
				Output.WriteSymbol(")");
			}
			else
			{
				// Without initializers the array gets a zero-based range: a literal size of 5
				// gives "array[0..4] of T", and a size expression n gives "array[0..n - 1] of T".
				Output.WriteKeyword(" array");
				Output.WriteSymbol("[0..");

				if (e.SizeExpression != null)
				{
					if (e.SizeExpression is PrimitiveExpression)
					{
						PrimitiveExpression pe = e.SizeExpression as PrimitiveExpression;
						// Convert.ToInt64 accepts any numeric primitive, so the upper bound is
						// computed here; a size of 0 gives "[0..-1]".
						Int64 s = Convert.ToInt64(pe.Value);
						Output.WriteSymbol(string.Format("{0}", s - 1));
					}
					else
					{
						GenerateExpression(e.SizeExpression);
						Output.WriteSymbol(" - ");
						Output.WriteNumber("1");
					}
				}
				else
				{
					// With no size expression, the Size property is used, with the same minus-one
					// rule.
					Output.WriteSymbol(string.Format("{0}", e.Size - 1));
				}

				Output.WriteSymbol("]");
				Output.WriteKeyword(" of ");
				// The element type name goes through MapTypeName, which writes it as well as
				// returning it.
				MapTypeName(e.CreateType.BaseType);
			}
		}

		protected override void GenerateBaseReferenceExpression(BaseReferenceExpression e)
		{
			// The base reference writes only "inherited "; field, property and event references
			// skip their dot after it, so base.Foo becomes "inherited Foo".
			Output.WriteKeyword("inherited ");
		}

		protected override void GenerateCastExpression(CastExpression e)
		{
			// A cast is written as a Delphi type cast, T(expr).
			OutputType(e.TargetType);
			Output.WriteSymbol("(");
            GenerateExpression(e.Expression);
            Output.WriteSymbol(")");
		}

		protected override void GenerateAddressOfExpression(AddressOfExpression e)
		{
			// Taking a method's address becomes a delegate construction, for example
			// "D.Create(obj.Handler)".
			OutputType(e.DelegateType);
			Output.WriteSymbol(".");
			Output.WriteIdentifier("Create");
			Output.WriteSymbol("(");
			GenerateExpression(e.TargetObject);
			Output.WriteSymbol(".");
			WriteIdentifier(e.MethodName);
			Output.WriteSymbol(")");
		}

        protected override void GeneratePropertyReference(PropertyReference e)
        {
            if (e.TargetObject != null)
            {
                GenerateExpression(e.TargetObject);
                // No dot after a base reference, for the "inherited Name" form.
                if (!(e.TargetObject is BaseReferenceExpression)) Output.WriteSymbol(".");
            }
            WriteIdentifier(e.PropertyName);
        }

		protected override void GenerateIdentifierExpression(IdentifierExpression e)
		{
			WriteIdentifier(e.Name);
		}

		protected override void GenerateNameReferenceExpression(NameReferenceExpression e)
		{
			WriteIdentifier(e.Name);
		}

		protected override void GenerateDelegateInvokeExpression(DelegateInvokeExpression e)
		{
			GenerateExpression(e.TargetObject);
			// A delegate invocation is written with the same bracketed index list as an array
			// access, not with call parentheses.
			Output.WriteSymbol("[");

			// first suppresses the separator before the first index, so indices i and j give "[i,
			// j]".
			bool first = true;
			foreach (CodeDOM.CodeExpression indice in e.Indices)
			{
				if (first)
					first = false;
				else 
					Output.WriteSymbol(", ");

				GenerateExpression(indice);
			}

			Output.WriteSymbol("]");
		}

		protected override void GenerateArrayIndexerExpression(ArrayIndexerExpression e)
		{
			GenerateExpression(e.TargetObject);
			Output.WriteSymbol("[");

			bool first = true;
			foreach (CodeDOM.CodeExpression indice in e.Indices)
			{
				if (first)
					first = false;
				else 
					Output.WriteSymbol(", ");
				
				GenerateExpression(indice);
			}

			Output.WriteSymbol("]");
		}

		protected override void GenerateSnippetExpression(SnippetExpression e)
		{
			// The snippet text is written unchanged.
			Output.WriteSymbol(e.Value);
		}

		protected override void GenerateIndexerExpression(IndexerExpression e)
		{
			// The method part is written through GenerateFieldReference, so ".ctor" becomes Create
			// and a binary target gets parentheses.
			GenerateFieldReference(e.Method);
			if (e.Parameters.Count > 0)
			{
				Output.WriteSymbol("(");
				OutputExpressionList(e.Parameters);
				Output.WriteSymbol(")");
			}
		}

		protected override void GenerateFieldReference(FieldReference e)
		{
			if (e.TargetObject != null)
			{
				// A binary target is wrapped in parentheses so that the member access applies to
				// the whole expression, as in "(a + b).X".
				if (e.TargetObject is BinaryExpression)
				{
					Output.WriteSymbol("(");
					GenerateExpression(e.TargetObject);
					Output.WriteSymbol(")");
				}
				else
				{
					GenerateExpression(e.TargetObject);
				}
				if (!(e.TargetObject is BaseReferenceExpression))
					Output.WriteSymbol(".");
			}
			// The reflection names ".ctor" and ".cctor" are written as Create, the Delphi
			// constructor name.
			if (e.FieldName == Reflection.ConstructorInfo.ConstructorName || e.FieldName == Reflection.ConstructorInfo.TypeConstructorName)
			{
				WriteIdentifier("Create");
				return;
			}
			WriteIdentifier(e.FieldName);
		}

		protected override void GenerateEventReference(EventReference e)
		{
			if (e.TargetObject != null)
			{
				GenerateExpression(e.TargetObject);
				if (!(e.TargetObject is BaseReferenceExpression))
					Output.WriteSymbol(".");
			}
			WriteIdentifier(e.EventName);
		}

		protected override void GenerateMethodCallExpression(MethodCallExpression e)
		{
			if (e.Method != null)
			{
				GenerateExpression(e.Method);
			}
			// Parentheses are left out when there are no arguments, so a parameterless call reads
			// "Obj.Free".
			if (e.Parameters.Count > 0)
			{
				Output.WriteSymbol("(");
				OutputExpressionList(e.Parameters);
				Output.WriteSymbol(")");
			}
		}

		protected override void GenerateConstructorCallExpression(ConstructorCallExpression e)
		{
			// Object creation becomes a Create call on the type, "T.Create(args)", with the
			// parentheses only when arguments exist.
			OutputType(e.CreateType);
			Output.WriteSymbol(".");
			Output.WriteIdentifier("Create");
			if (e.Parameters.Count > 0)
			{
				Output.WriteSymbol("(");
				OutputExpressionList(e.Parameters);
				Output.WriteSymbol(")");
			}
		}
    
		protected override void GeneratePrimitiveExpression(PrimitiveExpression e)
		{
			// Characters are handled here; every other primitive goes to the base class.
			if (e.Value is char)
			{
				OutputCharPrimitive((char)e.Value);
				return;
			}
			base.GeneratePrimitiveExpression(e);
		}
    
		private void OutputCharPrimitive(char ch)
		{
			// Control characters become #nn codes without quotes, a single quote becomes four
			// quote characters, and any other character is written between single quotes, so 'x'
			// is written as 'x'.
			switch(ch)
            {
                case '\r':
                    Output.WriteString("#13");
                    return;
                case '\t':
                    Output.WriteString("#9");
                    return;
                case '\'':
                    Output.WriteString("''''");
                    return;
                case '\0':
                    Output.WriteString("#0");
                    return;
                case '\n':
                    Output.WriteString("#10");
                    return;
                default:
                    Output.WriteString("'");
                    Output.WriteString(ch.ToString());
                    Output.WriteString("'");
                    return;
            }
		}

		protected override void GeneratePropertyValueExpression(PropertyValueExpression e)
		{
			Output.WriteKeyword("value");
		}

		protected override void GenerateThisReferenceExpression(ThisReferenceExpression e)
		{
			Output.WriteKeyword("Self");
		}

		protected override void GenerateExpressionStatement(ExpressionStatement e)
		{
			GenerateExpression(e.Expression);
			// _isInlined is true only while a for-loop header is being written, where a semicolon
			// would end the header too early.
			if (!_isInlined)
				Output.WritePunctuation(";");
		}
        
        protected override void GenerateDoWhileStatement(DoWhileStatement e)
        {
            // The loop is written as "while (test) do begin ... end;" and uses True when there is
            // no test expression.
            Output.WriteKeyword("while ");
            Output.WriteSymbol("(");
            if (e.TestExpression != null)
            {
                GenerateExpression(e.TestExpression);
            }
            else
            {
                Output.WriteKeyword("True");
            }
            Output.WriteSymbol(")");
            Output.WriteKeyword(" do");
            WriteBeginKeyword();
            Indent++;
            GenerateStatements(e.Statements);
            Indent--;
            Output.WriteKeyword("end");
            Output.WritePunctuation(";");
        }

        /// <summary>
        /// Writes a Delphi "for" loop when the three parts have a counting shape: init "i :=
        /// start", increment "i := i + 1" or "i := i - 1", and test "i &lt; end", "&lt;=", "&gt;"
        /// or "&gt;=", all on the same name. An increasing step must pair with a less-than test and
        /// a decreasing step with a greater-than test. Every other loop is written as the init
        /// statement, then "while (test) do begin ... end;" with the increment placed at the end of
        /// the body.
        /// </summary>
        protected override void GenerateDoLoopStatement(DoLoopStatement e)
        {
            bool direction = false;
            AssignmentExpression init = e.InitStatement as AssignmentExpression;
            AssignmentExpression next = e.IncrementStatement as AssignmentExpression;
            BinaryExpression bout = e.TestExpression as BinaryExpression;
            BinaryExpression nextBout = null;

            if (init != null && next != null && bout != null)
            {
                NameReferenceExpression initExp = init.Left as NameReferenceExpression;
                NameReferenceExpression leftAdd = next.Left as NameReferenceExpression;
                nextBout = next.Right as BinaryExpression;
                NameReferenceExpression leftLT = bout.Left as NameReferenceExpression;
                // The same name must appear on the left of the init, of the increment and of the
                // test; otherwise the while form is used.
                if (initExp != null && leftAdd != null && nextBout != null && leftLT != null && initExp.Name == leftAdd.Name && initExp.Name == leftLT.Name)
                {
                    NameReferenceExpression stepVar = nextBout.Left as NameReferenceExpression;
                    PrimitiveExpression rightAddPrim = nextBout.Right as PrimitiveExpression;
                    // Equals(1) on the boxed value matches only an Int32 1, so a step of 2, or a 1
                    // stored as another numeric type, leads to the while form.
                    if (stepVar != null && rightAddPrim != null && initExp.Name == stepVar.Name && rightAddPrim.Value.Equals(1))
                    {
                        if (nextBout.Operator == BinaryOperatorType.Add)
                        {
                            if (bout.Operator == BinaryOperatorType.LessThan || bout.Operator == BinaryOperatorType.LessThanOrEqual)
                            {
                                direction = true;
                            }
                        }
                        else if (nextBout.Operator == BinaryOperatorType.Subtract)
                        {
                            if (bout.Operator == BinaryOperatorType.GreaterThan || bout.Operator == BinaryOperatorType.GreaterThanOrEqual)
                            {
                                direction = true;
                            }
                        }
                    }
                }
            }
            if (direction)
            {
                // Inlining stops the init assignment from writing its semicolon in the middle of
                // the header.
                _isInlined = true;
                Output.WriteKeyword("for ");
                GenerateStatement(e.InitStatement);
                if (nextBout.Operator == BinaryOperatorType.Add)
                    Output.WriteKeyword(" to ");
                else
                    Output.WriteKeyword(" downto ");

                GenerateExpression(bout.Right);
                _isInlined = false;
                // A strict test leaves out the end value, so an adjustment is written after the
                // bound: "i := 0; i < n; i := i + 1" gives "for i := 0 to n-1  do begin ... end;",
                // and a ">" test gives "+1" with downto.
                if (nextBout.Operator == BinaryOperatorType.Add)
                {
                    if (bout.Operator == BinaryOperatorType.LessThan)
                        Output.WriteSymbol("-1 ");
                }
                else
                {
                    if (bout.Operator == BinaryOperatorType.GreaterThan)
                        Output.WriteSymbol("+1 ");
                }
            }
            else
            {
                if (e.InitStatement != null)
                {
                    GenerateStatement(e.InitStatement);
                    // In the while form the init is written as a separate statement before the
                    // loop.
                    Output.WritePunctuation("; ");
                }
                Output.WriteKeyword("while ");
                Output.WriteSymbol("(");
                if (e.TestExpression != null)
                {
                    GenerateExpression(e.TestExpression);
                }
                else
                {
                    Output.WriteKeyword("True");
                }
                Output.WriteSymbol(")");
            }
            Output.WriteKeyword(" do");
            WriteBeginKeyword();
            Indent++;
            GenerateStatements(e.Statements);
            // The while form steps the loop itself, at the end of each pass.
            if (!direction && e.IncrementStatement != null)
            {
                GenerateStatement(e.IncrementStatement);
            }
            Indent--;
            Output.WriteKeyword("end");
            Output.WritePunctuation(";");
        }

        protected override void GenerateThrowStatement(ThrowStatement e)
        {
            Output.WriteKeyword("raise ");
            if (e.ToThrow != null)
            {
                // A space is added before the raised expression; a bare rethrow writes just "raise
                // ;".
                Output.WriteSymbol(" ");
                GenerateExpression(e.ToThrow);
            }
            Output.WritePunctuation(";");
        }

		protected override void GenerateComment(CodeDOM.CodeComment e)
		{
			string cmt = e.Text;
			// Single-line text is written after "// "; text containing a line feed is wrapped in
			// curly-brace comment delimiters instead.
			if (cmt.IndexOf("\n") == -1)
			{
				Output.WriteComment("// ");
			}
			else
			{
				cmt = "{ " + cmt + " }";
			}
			Output.WriteComment(cmt);
			Output.WriteLine();
		}
    
		protected override void GenerateReturnStatement(ReturnStatement e)
		{
			// A value is returned by assigning it to result and then calling exit, so "return x"
			// gives "result:= x;exit;" after a new line. Without a value only "exit;" is written.
			if (e.Expression != null)
			{
				Output.WriteLine();
				Output.WriteKeyword("result");
				Output.WriteSymbol(":= ");
				GenerateExpression(e.Expression);
				Output.WritePunctuation(";");

				Output.WriteKeyword("exit");
				Output.WritePunctuation(";");
			}
			else
			{
				Output.WriteKeyword("exit");
				Output.WritePunctuation(";");
			}
		}
    
		protected override void GenerateIfStatement(IfStatement e)
		{
            Output.WriteKeyword("if");
            Output.WriteSymbol(" (");
			GenerateExpression(e.Condition);
			Output.WriteSymbol(")");
            Output.WriteKeyword(" then");
            // Both branches always get begin/end blocks, and else is added only when there are
            // false statements. The final semicolon follows the last end, so "end else begin ...
            // end;" stays valid.
            WriteBeginKeyword();
            Indent++;
            GenerateStatements(e.TrueStatements);
            Indent--;
            Output.WriteKeyword("end");

			if (e.FalseStatements.Count > 0)
			{
                Output.WriteLine();
                Output.WriteKeyword("else");
                WriteBeginKeyword();
                Indent++;
                GenerateStatements(e.FalseStatements);
                Indent--;
                Output.WriteKeyword("end");
			}
            Output.WritePunctuation(";");
        }

		protected override void GenerateSelectStatement(SelectStatement e)
		{
			Output.WriteKeyword("case ");
			
			GenerateExpression(e.Test);
			Output.WriteKeyword(" of");
			Output.WriteLine();
			Indent++;
			// Each case is written by GenerateCaseStatement as "label:" with its own begin/end
			// block.
			GenerateStatements(e.Cases);

			// The default statements follow "else" inside the same case block, one indent level
			// deeper.
			if (e.DefaultStatements.Count > 0)
			{
				Output.WriteKeyword("else");
				Output.WriteLine();
				Indent++;
				GenerateStatements(e.DefaultStatements);
				Indent--;
			}			

			Indent--;
			Output.WriteLine();
			Output.WriteKeyword("end");
			Output.WriteSymbol(";");
		}

		/// <summary>
		/// Each case label becomes "label:" followed by a begin ... end; block on the next lines.
		/// </summary>
		protected override void GenerateCaseStatement(CaseStatement e)
		{
			GenerateExpression(e.Label);
			Output.WriteSymbol(":");
			Output.WriteLine();
			Output.WriteKeyword("begin");
			Output.WriteLine();
			Indent++;
			GenerateStatements(e.Statements);
			Indent--;
			Output.WriteKeyword("end;");
			Output.WriteLine();
		}

		protected override void GenerateTryCatchStatement(TryCatchStatement e)
		{
			// A Delphi try statement takes either except or finally, not both, so when both are
			// present try..except is nested inside try..finally. The outer "try" is written here,
			// the inner block's "end;" is written before "finally", and the outer "end;" comes at
			// the very end.
			if (e.FinallyStatements.Count > 0 && e.CatchClauses.Count > 0)
			{
				Output.WriteKeyword("try");
				Output.WriteLine();
				Indent++;
				Output.WriteKeyword("try");
			}
			else
			{
                Output.WriteKeyword("try");
			}
            Output.WriteLine();
            Indent++;
			GenerateStatements(e.TryStatements);
            Indent--;

			if (e.CatchClauses.Count > 0)
			{
				Output.WriteKeyword("except");
                Output.WriteLine();
				foreach (CatchClause cc in e.CatchClauses)
				{
				    // isClass is true when the clause has no catch type or catches System.Object,
				    // and havetestVar is true when the clause has no variable name. A clause with
				    // a specific type or a variable gets an "on" handler, such as "on ex: T do
				    // begin ... end;"; a bare catch-all writes its statements directly under
				    // except.
				    bool isClass = (cc.CatchType == null || cc.CatchType.BaseType == "System.Object");
				    bool havetestVar = (cc.VariableName == null || cc.VariableName.Length == 0);
                    if (!isClass || !havetestVar)
					{
                        Output.WriteLine();
						Output.WriteKeyword("on ");
						if (!havetestVar)
						{
							WriteIdentifier(cc.VariableName);
							Output.WriteSymbol(": ");
						}
						OutputType(cc.CatchType);
						Output.WriteKeyword(" do");
						Output.WriteLine();
					}
			        if (!isClass || !havetestVar)
                    {
			            WriteBeginKeyword();
			        }
                    Indent++;
					GenerateStatements(cc.Statements);
                    Indent--;
                    if (!isClass || !havetestVar)
                    {
                        Output.WriteKeyword("end");
                        Output.WritePunctuation(";");
                    }
                }
            }

			if (e.FinallyStatements.Count > 0)
			{
                // Closes the inner try..except opened for the combined case before the finally
                // part starts.
                if (e.CatchClauses.Count > 0)
                {
                    Indent--;
                    Output.WriteKeyword("end;");
                    Output.WriteLine();
                }
                Output.WriteKeyword("finally");
				Output.WriteLine();
				Indent++;
				GenerateStatements(e.FinallyStatements);
                Indent--;
			}

            // This end closes the outer try in every case.
            Output.WriteKeyword("end");
            Output.WritePunctuation(";");
        }

		protected override void GenerateAssignmentExpression(AssignmentExpression e)
		{
			GenerateExpression(e.Left);
			Output.WriteSymbol(" := ");
			GenerateExpression(e.Right);
			// Inside a for-loop header no semicolon is written.
			if (!_isInlined)
				Output.WritePunctuation(";");
		}

		protected override void GenerateAddAssignment(AddAssignment e)
		{
			// Adding a handler becomes Include(Event, Listener) and removing one becomes
			// Exclude(Event, Listener).
			Output.WriteKeyword("Include");
			Output.WriteSymbol("(");
			GenerateEventReference(e.Event);
			Output.WriteSymbol(", ");
			GenerateExpression(e.Listener);
			Output.WritePunctuation(");");
		}

		protected override void GenerateRemoveHandlerStatement(RemoveHandlerStatement e)
		{
			Output.WriteKeyword("Exclude");
			Output.WriteSymbol("(");
			GenerateEventReference(e.Event);
			Output.WriteSymbol(", ");
			GenerateExpression(e.Listener);
			Output.WritePunctuation(");");
		}

		protected override void GenerateSnippetStatement(SnippetStatement e)
		{
			// Snippet statements and snippet members are written exactly as given.
			Output.WritePunctuation(e.Text);
		}

		protected override void GenerateGotoStatement(GotoStatement e)
		{
			Output.WriteKeyword("goto ");
			Output.WriteSymbol(e.Label);
			Output.WritePunctuation(";");
		}

		protected override void GenerateBreakStatement(BreakStatement e)
		{
			Output.WriteKeyword("break");
			Output.WritePunctuation(";");
		}

		protected override void GenerateLabelStatement(LabelStatement e)
		{
			// The label is written one indent level out from the statements and the indent is then
			// restored; a labelled statement follows when one is attached.
			Indent--;
			Output.WriteSymbol(e.Label);
			Output.WritePunctuation(":");
			Indent++;
			if (e.Statement != null)
				GenerateStatement(e.Statement);
		}

		protected override void GenerateVariableDeclarationStatement(VariableDeclarationStatement e)
		{
			Output.WriteLine();
			// The declaration is written in Pascal order as "Name: Type", followed by " = init"
			// when there is an initialiser. GenerateLocalsStatements places these lines inside its
			// var block.
			WriteIdentifier(e.Name);
			Output.WriteSymbol(": ");
			OutputType(e.Type);
			if (e.InitExpression != null)
			{
				Output.WriteSymbol(" = ");
				GenerateExpression(e.InitExpression);
			}
			Output.WriteSymbol(";");
		}
    
		protected override void GenerateSnippetMember(CodeDOM.CodeSnippetTypeMember e)
		{
			Output.WriteSymbol(e.Text);
		}

		protected override void GenerateParameterDeclarationExpression(CodeDOM.CodeParameterDeclarationExpression e)
		{    
			bool isParamArray = false;
			if (e.CustomAttributes.Count > 0)
			{
				CodeDOM.CodeAttributeDeclarationCollection origAttrs = e.CustomAttributes;
				if (origAttrs.Count > 0)
				{
					for (int i = 0; i < origAttrs.Count; i++)
					{
						// Each "System.ParamArray" attribute is removed from the parameter's own
						// collection and replaced by the "params " keyword. The index is stepped
						// back after each removal so the next attribute is not skipped.
						if (origAttrs[i].Name == "System.ParamArray")
						{
							isParamArray = true;
							origAttrs.RemoveAt(i);
							i--;
						}
					}
					// Remaining attributes are written inline, each followed by a space, in front
					// of the direction and the name.
					if (origAttrs.Count > 0)
					{
						OutputAttributeDeclarations(e.CustomAttributes, null, true);
					}
				}
			}

			OutputDirection(e.Direction);
			if (isParamArray) Output.WriteKeyword("params ");
			OutputType(e.Type, e.Name);
		}

		protected override void OutputType(CodeDOM.CodeTypeReference typeRef, string name)
		{
            // Pascal order: the name, then ": ", then the type, as in "x: T".
            WriteIdentifier(name);
            Output.WriteSymbol(": ");
            OutputType(typeRef);
		}
    
		protected override void GenerateEntryPointMethod(CodeDOM.CodeEntryPointMethod e, CodeDOM.CodeTypeDeclaration c)
		{
			// The entry point is always written as "class procedure Main;" with its statements in
			// a begin/end block; locals are not hoisted here.
			Output.WriteKeyword("class procedure ");
			Output.WriteIdentifier("Main");
			Output.WriteSymbol(";");
			WriteBeginKeyword();
			Indent++;
			GenerateStatements(e.Statements);
			Indent--;
			Output.WriteKeyword("end");
			Output.WritePunctuation(";");
		}

		protected override void GenerateSingleFloatValue(float s)
		{
			// No format provider is passed, so these numbers use the current culture's number
			// format.
			Output.WriteNumber(s.ToString());
		}

		protected override void GenerateDecimalValue(decimal d)
		{
			Output.WriteNumber(d.ToString());
		}

		protected override void GeneratePropertyReferenceExpression(PropertyReferenceExpression e)
		{
            if (e.TargetObject != null)
            {
                GenerateExpression(e.TargetObject);
				if (!(e.TargetObject is BaseReferenceExpression))
					Output.WriteSymbol(".");
            }
			WriteIdentifier(e.PropertyName);
		}

		protected override void OutputStartingBrace(CodeDOM.CodeAttributeDeclarationCollection c)
		{
			// Each attribute starts on a new line with "[" and ends with "]".
			Output.WriteLine();
			Output.WriteSymbol("[");
		}
    
		protected override void OutputEndingBrace(CodeDOM.CodeAttributeDeclarationCollection c)
		{
			Output.WriteSymbol("]");
		}

		private void OutputAttributeDeclarations(CodeDOM.CodeAttributeDeclarationCollection attributes)
		{
			OutputAttributeDeclarations(attributes, null, false);
		}

		private void OutputAttributeDeclarations(CodeDOM.CodeAttributeDeclarationCollection attributes, string prefix)
		{
			OutputAttributeDeclarations(attributes, prefix, false);
		}

		/// <summary>
		/// Each attribute in the collection gets its own brackets, with the prefix placed after
		/// "[": for example "[assembly: Foo(1)]". An attribute with no arguments still gets "()".
		/// When inline is true a space follows each attribute;
		/// GenerateParameterDeclarationExpression uses this for parameters.
		/// </summary>
		private void OutputAttributeDeclarations(CodeDOM.CodeAttributeDeclarationCollection attributes, string prefix, bool inline)
		{
			if (attributes.Count == 0)
				return;

			foreach (CodeDOM.CodeAttributeDeclaration current in attributes)
			{
				OutputStartingBrace(attributes);
				if (prefix != null) Output.WriteSymbol(prefix);
				MapTypeName(current.Name);
				Output.WriteSymbol("(");
				bool first = true;
				foreach (CodeDOM.CodeAttributeArgument arg in current.Arguments)
				{
					if (first)
						first = false;
					else
						Output.WriteSymbol(", ");
					OutputAttributeArgument(arg);
				}

				Output.WriteSymbol(")");
				GenerateAttributeDeclarationsEnd(attributes);
				if (inline) Output.WriteSymbol(" ");
			}
		}

		protected override bool Supports(GeneratorSupport support)
		{
			const GeneratorSupport supported = GeneratorSupport.ArraysOfArrays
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
				| GeneratorSupport.Win32Resources;
			// The result is true only when every requested flag is in the set; asking for
			// NestedTypes together with GenericTypeReferences returns false because the latter is
			// not listed.
			return (support & supported) == support;
		}
    
		protected override bool IsValidIdentifier(string value)
		{
			if (value == null || value.Length == 0)
			{
				return false;
			} 
			// A leading "&" escapes a name, so the reserved-word check is skipped for that name
			// and the rest of the name is then checked by the language-independent rules.
			if (value[0] == '&')
			{
				value = value.Substring(1);
			}
			else
            {
				if (IsReservedWord(value)) return false;
			}
			return CodeGenerator.IsValidLanguageIndependentIdentifier(value);
		}

		protected override string CreateValidIdentifier(string name)
		{
			// A reserved word gets a leading underscore, so "type" becomes "_type";
			// CreateEscapedIdentifier gives "&type" instead.
			if (IsReservedWord(name))
				return "_" + name;
			return name;
		}

		protected override string CreateEscapedIdentifier(string name)
		{
			if (IsReservedWord(name))
				return "&" + name;
			return name;
		}

		/// <summary>
		/// Maps a type name to Delphi, writes the result to Output and also returns it, so callers
		/// such as GetTypeOutput write as a side effect. The name first goes through GetSafeName
		/// and is then matched without regard to case against the System primitives: System.Int32
		/// becomes Integer, System.Object becomes TObject, and System.Void becomes an empty name.
		/// Any other name has '+', the nested-type separator in reflection names, replaced by '.',
		/// so "Outer+Inner" becomes "Outer.Inner".
		/// </summary>
		private string MapTypeName(string typeName)
		{
			string outName = GetSafeName(typeName);
			if (outName.Length == 0)
				outName = "";
			else if (String.Compare(outName, "System.SByte", true, CultureInfo.InvariantCulture) == 0)
				outName = "ShortInt";
			else if (String.Compare(outName, "System.Byte", true, CultureInfo.InvariantCulture) == 0)
				outName = "Byte";
			else if (String.Compare(outName, "System.Int16", true, CultureInfo.InvariantCulture) == 0)
				outName = "SmallInt";
			else if (String.Compare(outName, "System.UInt16", true, CultureInfo.InvariantCulture) == 0)
				outName = "Word";
			else if (String.Compare(outName, "System.Int32", true, CultureInfo.InvariantCulture) == 0)
				outName = "Integer";
			else if (String.Compare(outName, "System.UInt32", true, CultureInfo.InvariantCulture) == 0)
				outName = "Cardinal";
			else if (String.Compare(outName, "System.Int64", true, CultureInfo.InvariantCulture) == 0)
				outName = "Int64";
			else if (String.Compare(outName, "System.UInt64", true, CultureInfo.InvariantCulture) == 0)
				outName = "UInt64";
			else if (String.Compare(outName, "System.Single", true, CultureInfo.InvariantCulture) == 0)
				outName = "Single";
			else if (String.Compare(outName, "System.Double", true, CultureInfo.InvariantCulture) == 0)
				outName = "Double";
			else if (String.Compare(outName, "System.Decimal", true, CultureInfo.InvariantCulture) == 0)
				outName = "Decimal";
			else if (String.Compare(outName, "System.String", true, CultureInfo.InvariantCulture) == 0)
				outName = "String";
			else if (String.Compare(outName, "System.Object", true, CultureInfo.InvariantCulture) == 0)
				outName = "TObject";
			else if (String.Compare(outName, "System.Boolean", true, CultureInfo.InvariantCulture) == 0)
				outName = "Boolean";
			else if (String.Compare(outName, "System.Void", true, CultureInfo.InvariantCulture) == 0)
				outName = "";
			else if (String.Compare(outName, "System.Char", true, CultureInfo.InvariantCulture) == 0)
				outName = "Char";
			else
				outName = outName.Replace('+', '.');
			Output.WriteIdentifier(outName);
			return outName;
		}
    
		protected override string GetTypeOutput(CodeDOM.CodeTypeReference typeRef)
		{
			string s;

			// One "array of " is written per rank, so a rank of 2 gives "array of array of T".
			if (typeRef.ArrayRank > 0)
			{
				for (int i = typeRef.ArrayRank; i > 0; i--)
				{
					Output.WriteKeyword("array of ");
				}
			}

			// An element type is written through the base class; otherwise the base type name goes
			// through MapTypeName, which writes it directly.
			if (typeRef.ArrayElementType != null)
			{
				s = base.GetBaseTypeOutput(typeRef.ArrayElementType);
			}
			else
			{
				s = MapTypeName(typeRef.BaseType);
			}

			return s;
		}

		protected virtual void WriteBeginKeyword()
		{
			// With the "C" bracing style, begin goes on a line of its own; otherwise " begin"
			// follows the previous token on the same line. A line break follows in both cases.
			if (Options.BracingStyle == "C")
            {
				Output.WriteLine();
				Output.WriteKeyword("begin");
            }
            else
            {
            Output.WriteKeyword(" begin");
            }
            Output.WriteLine();
		}

		protected override void InitializeReservedWords()
		{
			// Delphi reserved words, all lower case; only their presence as keys in Keywords
			// matters.
			string[] keywords = new string[]{
					"and"
					,"array"
					,"as"
					,"asm"
					,"begin"
					,"case"
					,"class"
					,"const"
					,"constructor"
					,"destructor"
					,"dispinterface"
					,"div"
					,"do"
					,"downto"
					,"else"
					,"end"
					,"except"
					,"exports"
					,"file"
					,"finalization"
					,"finally"
					,"for"
					,"function"
					,"goto"
					,"if"
					,"implementation"
					,"in"
					,"inherited"
					,"initialization"
					,"inline"
					,"interface"
					,"is"
					,"label"
					,"library"
					,"mod"
					,"nil"
					,"not"
					,"object"
					,"of"
					,"or"
					,"out"
					,"packed"
					,"procedure"
					,"program"
					,"property"
					,"raise"
					,"record"
					,"repeat"
					,"resourcestring"
					,"set"
					,"shl"
					,"shr"
					,"string"
					,"then"
					,"threadvar"
					,"to"
					,"try"
					,"type"
					,"unit"
					,"until"
					,"uses"
					,"var"
					,"while"
					,"with"
					,"xor"
				};				
				
				// Each word maps to the same placeholder object, since only the keys are used.
				object dummyValue = new object();

				// An existing table is kept and extended rather than replaced.
				if (Keywords == null) 
				{
					// Pre-allocate the number of elements we'll need
					Keywords = new Hashtable(keywords.Length);
				}
				foreach (string keyword in keywords)
				{
					Keywords[keyword] = dummyValue;
				}
		}

		internal DelphiCodeGenerator()
		{
			// The generator starts in the implementation state and outside any compile unit or
			// nested type; GenerateNamespace and GenerateType set these flags themselves before
			// each pass.
			_isImplementation = true;
			_inCompileUnit = false;
			_isInlined = false;
			_isInNested = false;
			_currentPrimaryType = null;
		}

        /// <summary>
        /// Orders members by their DelphiAccess tag first and by their DelphiMemberType tag only
        /// when the access is equal. Both tags must have been stored by WeakHack, because unboxing
        /// a missing entry throws.
        /// </summary>
        private class MemberOrderComparer : IComparer
        {
            public int Compare(Object x, Object y) 
            {
                CodeDOM.CodeTypeMember cx = (CodeDOM.CodeTypeMember) x;
                CodeDOM.CodeTypeMember cy = (CodeDOM.CodeTypeMember) y;
                DelphiAccess accessx = (DelphiAccess) cx.UserData["DelphiAccess"];
                DelphiAccess accessy = (DelphiAccess) cy.UserData["DelphiAccess"];
                if (accessx != accessy) return accessx.CompareTo(accessy);
                DelphiMemberType kindx = (DelphiMemberType) cx.UserData["DelphiMbrType"];
                DelphiMemberType kindy = (DelphiMemberType) cy.UserData["DelphiMbrType"];
                return kindx.CompareTo(kindy);
            }	
        }
	}
}

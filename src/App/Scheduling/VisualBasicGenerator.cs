/*
 * Turns a tree of code-model nodes into Visual Basic source text by overriding the write hooks of
 * CodeGeneratorBase. The Generate* overrides write keywords, identifiers and punctuation to Output
 * and recurse through GenerateExpression, GenerateStatements and GenerateNode for child nodes.
 * Block nesting is tracked through the shared Indent counter, so each increment needs a matching
 * decrement; GenerateType and GenerateTypeEnd split that pair across two calls.
 * GenerateCompileUnit hoists every namespace import to the top of the file and marks each
 * namespace in UserData so that GenerateNamespace does not write the imports again. Type names
 * pass through GetTypeOutput and GetArrayOutput, which map them to VB keywords and array suffixes.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Text;
using System.Reflection;
using System.Globalization;

using JalveVex.ILOMD;
using JalveVex.ILOMD.Options;

using System.Collections;

namespace App.Scheduling
{
	/// <summary>
	/// Generates Visual Basic source code.
	/// </summary>
	internal class VisualBasicGenerator : CodeGeneratorBase
	{
		internal VisualBasicGenerator()
		{
		}

		/// <summary>
		/// Visual Basic spells the null literal Nothing. GenerateNotIsNothing also writes it
		/// through this property.
		/// </summary>
		protected override string NullLiteral { get { return "Nothing"; } }

		/// <summary>
		/// Reopens a quoted segment before a printable character. When the builder is outside
		/// quotes it appends &amp;" and sets newline to true; when already inside quotes it does
		/// nothing.
		/// </summary>
		private void ident_append( ref bool newline, StringBuilder sb)
		{
			if (newline == true)
				return;
			sb.Append ("&\"");
			newline = true;
		}

		/// <summary>
		/// Closes the current quoted segment before a ChrW call is appended. When inside quotes it
		/// writes the closing quote and sets newline to false; otherwise it does nothing, so two
		/// control characters in a row share no empty quotes.
		/// </summary>
		private void apostroph_new_line(ref bool newline, StringBuilder sb)
		{
			if (newline == false)
				return;
			sb.Append ("\"");
			newline = false;
		}

		/// <summary>
		/// Builds a VB string expression by switching between quoted runs of plain characters and
		/// &amp;-joined ChrW calls for CR, LF and tab. For example, "a\tb" becomes
		/// "a"&amp;Microsoft.VisualBasic.ChrW(9)&amp;"b". An empty value gives "".
		/// </summary>
		protected override string FormatStringLiteral(string Value)
		{
			char [] chars = Value.ToCharArray ();
			// newline = true means the output is currently inside double quotes.
			bool newline = true;
			// The StringBuilder is made with a size of Value plus 5 (an arbitrary extra size to start).
			StringBuilder str = new StringBuilder (Value.Length + 5);
			str.Append ("\"");
			for (int i = 0; i < chars.Length; i++) 
			{
				switch (chars[i]) 
				{
					case '\r':
						apostroph_new_line (ref newline, str);
						// A CR directly followed by LF is emitted as one pair of ChrW calls. The
						// extra i++ consumes the LF, so it is not emitted a second time by the
						// '\n' case.
						if (i < Value.Length-1 && Value[i+1] == '\n') 
						{
							str.Append("&Microsoft.VisualBasic.ChrW(13)&Microsoft.VisualBasic.ChrW(10)");
							i++;
						} 
						else 
							str.Append ("&Microsoft.VisualBasic.ChrW(13)");
						break;
					case '\t':
						apostroph_new_line (ref newline, str); 
						str.Append("&Microsoft.VisualBasic.ChrW(9)");
						break;
					case '\n':
						apostroph_new_line (ref newline, str); 
						str.Append("&Microsoft.VisualBasic.ChrW(10)");
						break;
					case '\v':
					case '\f':
						ident_append (ref newline, str);
						// Vertical tab and form feed are not turned into ChrW calls; they are
						// copied inside the quotes like ordinary characters.
						str.Append (Value[i]);
						break;
					default:
						ident_append (ref newline, str);
						str.Append (chars[i]);
						break;
				}
				// Once a character at index 80, 160, 240 and so on has been written inside quotes,
				// the output is split onto a new source line with " + ". This keeps very long
				// literals from producing one unbounded line.
				if (i > 0 && i % 80 == 0 && newline) 
				{
					str.Append ("\" + \r\n\"");
				}
			}
			// The closing quote is written only if the literal ends inside quotes. For "\n" the
			// result is ""&Microsoft.VisualBasic.ChrW(10), which needs no trailing quote.
			if (newline == true)
				str.Append ("\"");
			return str.ToString ();
		}

		/// <summary>
		/// Append a &Microsoft.VisualBasic.ChrW() sequence to the
		/// passed in string.
		/// </summary>
		private static void ident_append (StringBuilder sb, char value)
		{
			sb.Append ("&Microsoft.VisualBasic.ChrW(");
			sb.Append (value.ToString (CultureInfo.InvariantCulture));
			sb.Append (")");
		}

		/// <summary>
		/// Makes multi-line comment text safe for VB by putting an apostrophe after every line
		/// break, so each continued line stays a comment. For example, "a\r\nb" becomes "a\r\n'b".
		/// A lone CR and a lone LF are each treated as a break.
		/// </summary>
		private static string GetCommentText(string value)
		{
			StringBuilder accum = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++) 
			{
				char c = value[i];
				if (c == '\n') {
					accum.Append ("\n'");
					continue;
				}
				else if (c == '\r') {
					// A CR LF pair is kept together and gets one apostrophe. Advancing i past the
					// LF stops the next pass from adding a second apostrophe.
					if (i < value.Length - 1 && value[i+1] == '\n') {
						accum.Append ("\r\n'");
						i++;
					} else {
						accum.Append ("\r'");
					}
					continue;
				}
				else switch (c)
				{
					// The Unicode line separator and paragraph separator also end a source line,
					// so they get an apostrophe as well.
					case '\u2028':
					case '\u2029':
						accum.Append (value[i]);
						accum.Append ('\'');
						break;
					default:
						accum.Append (value[i]);
						break;
				}
			}
			return accum.ToString();
		}

		protected override void GenerateAttributeArgument(CodeAttributeArgument arg)
		{
			// A named argument is written as Name:=value; an unnamed or empty-named argument is
			// written as the bare value.
			if (arg.Name != null && arg.Name.Length > 0) 
			{
				GenerateIdentifier (arg.Name);
				Output.Write (":=");
			}
			GenerateCodeFromExpression (arg.Value, Output, Options);
		}

		private void GenerateAttributeDeclarationsList (CodeAttributeDeclarationCollection attributes, bool inLine)
		{
			GenerateAttributeDeclarationsList (attributes, inLine, null, false);
		}

		/// <summary>
		/// Writes an attribute block such as &lt;A(x), B()&gt;. Each attribute gets parentheses
		/// even when it has no arguments. An empty collection writes nothing at all, not even the
		/// brackets.
		/// </summary>
		private void GenerateAttributeDeclarationsList (CodeAttributeDeclarationCollection attributes, bool inLine, string prefix, bool closeLine)
		{
			if (attributes.Count == 0)
				return;
			IEnumerator en = attributes.GetEnumerator ();
			bool first = true;
			OutputAttributesStart (attributes);
			while (en.MoveNext ()) 
			{
				if (first) 
				{
					first = false;
				} 
				else 
				{
					Output.Write (", ");
					// Outside inline mode each attribute after the first goes on its own source
					// line, joined by VB's " _" continuation.
					if (!inLine) 
					{
						WriteLineContinued ("");
						Output.Write (" ");
					}
				}
				// The prefix is repeated before every attribute in the block; GenerateCompileUnit
				// passes "Assembly: " so that each entry targets the assembly.
				if (prefix != null && prefix.Length > 0)
					Output.Write (prefix);
				CodeAttributeDeclaration current = (CodeAttributeDeclaration)en.Current;
				Output.WriteIdentifier (GetTypeOutput (current.Name));
				Output.Write ("(");
				bool firstArg = true;
				foreach (CodeAttributeArgument arg in current.Arguments) 
				{
					if (firstArg)
						firstArg = false;
					else
						Output.Write (", ");
					OutputAttributeArgument (arg);
				}
				Output.Write (")");
			}
			OutputAttributesEnd (attributes);
			Output.Write (" ");
			// Outside inline mode the block is kept on the line above the declaration. With
			// closeLine it ends the line outright, which is what assembly attributes need, because
			// they stand alone. Otherwise it writes a " _" continuation, which joins the
			// attributes to the declaration that follows.
			if (!inLine) 
			{
				if (closeLine) 
				{
					Output.WriteLine ();
					return;
				}
				WriteLineContinued ("");
			}
		}

		protected override void GenerateDirection(FieldDirection dir)
		{
			// In becomes ByVal, while Out and Ref both become ByRef, because VB has no separate
			// out-parameter form. Any other direction writes nothing.
			switch (dir) 
			{
				case FieldDirection.In:
					Output.WriteKeyword ("ByVal ");
					break;
				case FieldDirection.Out:
				case FieldDirection.Ref:
					Output.WriteKeyword ("ByRef ");
					break;
			}
		}

		protected override void GenerateWrappedExpression(ParenthesizedExpression e)
		{
			GenerateExpression (e.expression);
		}

		protected override void GenerateStaticConstModifier(MemberAttributes attributes)
		{
			// Only the scope bits are looked at. Final writes nothing, Static becomes Shared and
			// Const stays Const; other scopes also write nothing.
			switch (attributes & MemberAttributes.ScopeMask) 
			{
				case MemberAttributes.Final:
					Output.Write ("");
					break;
				case MemberAttributes.Static:
					Output.WriteKeyword ("Shared ");
					break;
				case MemberAttributes.Const:
					Output.WriteKeyword ("Const ");
					break;
			}
		}

		/// <summary>
		/// Visual Basic has no keyword here for the intersection of Protected and Friend, so
		/// FamilyAndAssembly is written as Friend. FamilyOrAssembly is written as Protected Friend.
		/// </summary>
		protected override void GenerateAccessModifier(MemberAttributes attributes)
		{
			switch (attributes & MemberAttributes.AccessMask) 
			{
				case MemberAttributes.Family:
					Output.WriteKeyword ("Protected ");
					break;
				case MemberAttributes.FamilyAndAssembly:
					Output.WriteKeyword ("Friend ");
					break;
				case MemberAttributes.Assembly:
					Output.WriteKeyword ("Friend ");
					break;
				case MemberAttributes.Public:
					Output.WriteKeyword ("Public ");
					break;
				case MemberAttributes.Private:
					Output.WriteKeyword ("Private ");
					break;
				case MemberAttributes.FamilyOrAssembly:
					Output.WriteKeyword ("Protected Friend ");
					break;
			}
		}

		private void GenerateMemberReferenceModifiers(MemberAttributes attributes)
		{
			// Shadows is written only when the vtable bits equal New. Other vtable values add no
			// keyword here.
			if ((attributes & MemberAttributes.VTableMask) == MemberAttributes.New)
				Output.WriteKeyword ("Shadows ");
		}

		protected override void GenerateVirtualModifier(MemberAttributes attributes)
		{
			switch (attributes & MemberAttributes.ScopeMask) 
			{
				case MemberAttributes.Abstract:
					Output.WriteKeyword ("MustOverride ");
					break;
				case MemberAttributes.Final:
					break;
				case MemberAttributes.Static:
					Output.WriteKeyword ("Shared ");
					break;
				case MemberAttributes.Override:
					Output.WriteKeyword ("Overrides ");
					break;
				// A scope with no explicit case, such as a plain instance member, is made
				// Overridable, but only when its access is Family or Public. Private, Friend and
				// Protected Friend members get no keyword.
				default:
					MemberAttributes access = attributes & MemberAttributes.AccessMask;
					if (access == MemberAttributes.Family || access == MemberAttributes.Public)
						Output.WriteKeyword ("Overridable ");
					break;
			}
		}

		protected override void GenerateBinaryOperator(BinaryOperatorType op)
		{
			switch (op) 
			{
				case BinaryOperatorType.IdentityInequality:
					Output.Write ("<>");
					break;
				case BinaryOperatorType.IdentityEquality:
					// Reference equality maps to Is. IdentityInequality maps to <>;
					// GenerateBinaryExpression replaces that form when one side is the null
					// literal.
					Output.WriteKeyword ("Is");
					break;
				case BinaryOperatorType.BooleanOr:
					Output.WriteKeyword ("OrElse");
					break;
				case BinaryOperatorType.BooleanAnd:
					Output.WriteKeyword ("AndAlso");
					break;
				case BinaryOperatorType.ValueEquality:
					Output.Write ("=");
					break;
				case BinaryOperatorType.Modulus:
					Output.WriteKeyword ("Mod");
					break;
				case BinaryOperatorType.BitwiseOr:
					Output.WriteKeyword ("Or");
					break;
				case BinaryOperatorType.BitwiseXor:
					Output.WriteKeyword ("Xor");
					break;
				case BinaryOperatorType.BitwiseAnd:
					Output.WriteKeyword ("And");
					break;
				default:
					base.GenerateBinaryOperator (op);
					break;
			}
		}

		private void GenerateNotIsNothing(CodeExpression e)
		{
			Output.Write ("(");
			Output.WriteKeyword ("Not ");
			Output.Write ("(");
			GenerateExpression (e);
			Output.Write (") ");
			Output.Write ("Is ");
			Output.WriteKeyword (NullLiteral);
			Output.Write (")");
		}

		/// <summary>
		/// Rewrites a reference-inequality test against a null literal as (Not (x) Is Nothing). For
		/// example, f compared with a PrimitiveExpression whose val is null gives (Not (f) Is
		/// Nothing). All other binary expressions go to the base output.
		/// </summary>
		protected override void GenerateBinaryExpression(BinaryExpression e)
		{
			if (e.op != BinaryOperatorType.IdentityInequality) 
			{
				base.OutputBinaryExpression (e);
				return;
			}
			// The left operand is checked first. When it is the null literal, the right operand
			// becomes the tested expression, and the other way round.
			PrimitiveExpression left = e.op1 as PrimitiveExpression;
			if (left != null && left.val == null) 
			{
				GenerateNotIsNothing (e.op2);
				return;
			}
			PrimitiveExpression right = e.op2 as PrimitiveExpression;
			if (right != null && right.val == null) 
			{
				GenerateNotIsNothing (e.op1);
				return;
			}
			base.OutputBinaryExpression (e);
		}

		protected override void GenerateIdentifier(string name)
		{
			Output.WriteIdentifier (EscapeIdentifier (name));
		}

		private void GenerateTypeAttributes(CodeTypeDeclaration e)
		{
			TypeAttributes attributes = e.TypeAttributes;
			// Only these visibilities produce a keyword: Public and NestedPublic give Public, and
			// NestedPrivate gives Private. Every other visibility writes nothing here.
			switch (attributes & TypeAttributes.VisibilityMask) 
			{
				case TypeAttributes.Public:
				case TypeAttributes.NestedPublic:
					Output.WriteKeyword ("Public ");
					break;
				case TypeAttributes.NestedPrivate:
					Output.WriteKeyword ("Private ");
					break;
			}
			if (e.IsStruct) 
			{
				Output.WriteKeyword ("Structure ");
				return;
			}
			if (e.IsEnum) 
			{
				Output.WriteKeyword ("Enum ");
				return;
			}
			// Structures, enums and interfaces return early, so the NotInheritable and MustInherit
			// checks below apply only to classes.
			if ((attributes & TypeAttributes.ClassSemanticsMask) == TypeAttributes.Interface) 
			{
				Output.WriteKeyword ("Interface ");
				return;
			}
			// Sealed and Abstract are tested separately, so a type carrying both flags gets both
			// keywords.
			if ((attributes & TypeAttributes.Sealed) == TypeAttributes.Sealed)
				Output.WriteKeyword ("NotInheritable ");
			if ((attributes & TypeAttributes.Abstract) == TypeAttributes.Abstract)
				Output.WriteKeyword ("MustInherit ");
			Output.WriteKeyword ("Class ");
		}

		protected override void GenerateNameAsType(CodeTypeReference type, string name)
		{
			GenerateIdentifier (name);
			GenerateArrayOutput (type);
			Output.WriteKeyword (" As ");
			OutputType (type);
		}

		/// <summary>
		/// Builds the VB array suffix by recursing into the element type first, so a jagged array's
		/// inner suffix comes before the outer one. Rank 1 gives "()" and rank 3 gives "(,,)"; a
		/// non-array type gives "".
		/// </summary>
		private string GetArrayOutput(CodeTypeReference type)
		{
			string result = "";
			if (type.ArrayElementType != null)
				result = GetArrayOutput (type.ArrayElementType);
			// The char array holds rank + 1 slots: an opening parenthesis, rank - 1 commas and a
			// closing parenthesis. For rank 2 that is '(', ',', ')'.
			if (type.ArrayRank > 0) 
			{
				char[] chars = new char[type.ArrayRank + 1];
				chars[0] = '(';
				chars[type.ArrayRank] = ')';
				for (int i = 1; i < type.ArrayRank; i++)
					chars[i] = ',';
				result += new string (chars);
			}
			return result;
		}

		private void GenerateArrayOutput(CodeTypeReference type)
		{
			if (type.ArrayRank > 0)
				Output.Write (GetArrayOutput (type));
		}

		/// <summary>
		/// Maps a pre-tested loop to Do While ... Loop, so the condition is checked before the body
		/// is first run.
		/// </summary>
		protected override void GenerateDoWhile(DoWhileStatement e)
		{
			Output.WriteKeyword ("Do While ");
			GenerateExpression (e.e_test);
			Output.WriteLine ();
			++Indent;
			GenerateStatements (e.stms);
			--Indent;
			Output.WriteKeyword ("Loop");
			Output.WriteLine ();
		}

		/// <summary>
		/// A for-style loop has no direct counterpart here. The init statement is written before
		/// the loop, and the increment statement is written as the last statement of the body,
		/// which keeps it inside the indented block.
		/// </summary>
		protected override void GenerateDoLoop(DoLoopStatement e)
		{
			GenerateNode (e.init_stm);
			Output.WriteKeyword ("Do While ");
			GenerateExpression (e.e_test);
			Output.WriteLine ();
			++Indent;
			GenerateStatements (e.stms);
			GenerateNode (e.increment_stm);
			--Indent;
			Output.WriteKeyword ("Loop");
			Output.WriteLine ();
		}

		protected override void GeneratePrimitive(PrimitiveExpression e)
		{
			// A char constant is written as a ChrW call with its numeric code, so 'A' becomes
			// Microsoft.VisualBasic.ChrW(65). Quote and control characters therefore need no
			// escaping.
			if (e.val is char) 
			{
				Output.WriteIdentifier ("Microsoft.VisualBasic.ChrW");
				Output.Write ("(");
				Output.WriteLiteral (((IConvertible)e.val).ToInt32 (null).ToString ());
				Output.Write (")");
				return;
			}
			base.OutputPrimitive (e);
		}

		protected override void GenerateThrow(ThrowStatement e)
		{
			Output.WriteKeyword ("Throw");
			if (e.e_exception != null) 
			{
				Output.Write (" ");
				GenerateExpression (e.e_exception);
			}
			Output.WriteLine ();
		}

		protected override void GenerateArrayCreate(ArrayCreateExpression e)
		{
			Output.WriteKeyword ("New ");
			OutputType (e.create_type);
			ExpressionCollection initializers = e.initializers;
			// With initializers the bounds are left empty, as in New T() {a, b}, and VB infers the
			// length from the list.
			if (initializers.Count > 0) 
			{
				Output.Write ("() {");
				++Indent;
				OutputExpressionList (initializers);
				--Indent;
				Output.Write ("}");
				return;
			}
			// VB array bounds give the highest index, not the length, so one is subtracted. A size
			// of 5 gives New T(4) {}, and a size expression n gives New T((n) - 1) {}.
			Output.Write ("(");
			if (e.size_expression != null) 
			{
				Output.Write ("(");
				GenerateExpression (e.size_expression);
				Output.Write (") - 1");
			} 
			else 
			{
				Output.Write ((e.size - 1).ToString ());
			}
			Output.Write (") {}");
		}

		protected override void GenerateBaseReference(BaseReferenceExpression e)
		{
			Output.WriteKeyword ("MyBase");
		}

		protected override void GenerateCast(CastExpression e)
		{
			// Casts use CType(expression,Type). The array suffix is written after the type name so
			// that array casts keep their rank.
			Output.WriteIdentifier ("CType");
			Output.Write ("(");
			GenerateExpression (e.expression);
			Output.Write (",");
			OutputType (e.target_type);
			GenerateArrayOutput (e.target_type);
			Output.Write (")");
		}

		protected override void GenerateAddressOf(AddressOfExpression e)
		{
			Output.WriteKeyword ("AddressOf ");
			GenerateExpression (e.target_object);
			Output.Write (".");
			GenerateIdentifier (e.method_name);
		}

		protected override void GeneratePropertyReference(PropertyReference e)
		{
			// After a dot the property name is written as it is. A bare name goes through
			// GenerateIdentifier, which passes it through EscapeIdentifier.
			if (e.target_object != null) 
			{
				GenerateExpression (e.target_object);
				Output.Write (".");
				Output.WriteIdentifier (e.property_name);
				return;
			}
			GenerateIdentifier (e.property_name);
		}

		protected override void GenerateSingle(float value)
		{
			// The ! suffix types the literal as Single. The invariant culture keeps the decimal
			// point a period, so 1.5f is written as 1.5!.
			Output.WriteLiteral (value.ToString (CultureInfo.InvariantCulture) + "!");
		}

		protected override void GenerateIdentifierExpression(IdentifierExpression e)
		{
			GenerateIdentifier (e.name);
		}

		protected override void GenerateSimpleName(NameReferenceExpression e)
		{
			GenerateIdentifier (e.name);
		}

		protected override void GenerateDelegateInvoke(DelegateInvokeExpression e)
		{
			GenerateExpression (e.target_object);
			Output.Write ("(");
			bool first = true;
			foreach (CodeExpression parameter in e.parameters) 
			{
				if (first)
					first = false;
				else
					Output.Write (", ");
				GenerateExpression (parameter);
			}
			Output.Write (")");
		}

		protected override void GenerateMethodCall(ArrayIndexerExpression e)
		{
			GenerateExpression (e.target_object);
			Output.Write ("(");
			bool first = true;
			foreach (CodeExpression index in e.indices) 
			{
				if (first)
					first = false;
				else
					Output.Write (", ");
				GenerateExpression (index);
			}
			Output.Write (")");
		}

		protected override void GenerateSnippet(SnippetExpression e)
		{
			Output.Write (e.text);
		}

		protected override void GenerateIndexer(IndexerExpression e)
		{
			GenerateNode (e.target_object);
			if (e.indices.Count > 0) 
			{
				Output.Write ("(");
				OutputExpressionList (e.indices);
				Output.Write (")");
			}
		}

		protected override void GenerateFieldReference(FieldReference e)
		{
			if (e.target_object != null) 
			{
				GenerateExpression (e.target_object);
				Output.Write (".");
				Output.WriteIdentifier (e.field_name);
				return;
			}
			GenerateIdentifier (e.field_name);
		}

		protected override void GenerateEventReference(EventReference e)
		{
			if (e.target_object != null) 
			{
				bool isThis = e.target_object is ThisReferenceExpression;
				GenerateExpression (e.target_object);
				Output.Write (".");
				if (isThis) 
				{
					// For an event reached through Me, or with no target, the name gets an Event
					// suffix, which is how VB names an event's hidden backing field. For example,
					// Me.Changed becomes Me.ChangedEvent. Events on other objects keep their plain
					// name.
					Output.WriteIdentifier (e.event_name + "Event");
					return;
				}
				Output.WriteIdentifier (e.event_name);
				return;
			}
			GenerateIdentifier (e.event_name + "Event");
		}

		/// <summary>
		/// Writes an event name in the form that RaiseEvent, AddHandler and RemoveHandler expect:
		/// the target and a dot are omitted for Me or a missing target, and no Event suffix is
		/// added.
		/// </summary>
		private void OutputEventName(EventReference e)
		{
			if (e.target_object != null && !(e.target_object is ThisReferenceExpression)) 
			{
				GenerateExpression (e.target_object);
				Output.Write (".");
			}
			GenerateIdentifier (e.event_name);
		}

		protected override void GenerateRaiseEvent(MethodCallExpression e)
		{
			// An EventReference target is written through OutputEventName, so RaiseEvent
			// Changed(args) is produced rather than RaiseEvent Me.ChangedEvent(args).
			Output.WriteKeyword ("RaiseEvent ");
			if (e.target_object != null) 
			{
				EventReference eventReference = e.target_object as EventReference;
				if (eventReference != null)
					OutputEventName (eventReference);
				else
					GenerateExpression (e.target_object);
			}
			ExpressionCollection parameters = e.parameters;
			// The parentheses are written only when there are arguments; with no arguments the
			// statement is just RaiseEvent and the name.
			if (parameters.Count > 0) 
			{
				Output.Write ("(");
				OutputExpressionList (e.parameters);
				Output.Write (")");
			}
		}

		protected override void GenerateObjectCreate(ConstructorCallExpression e)
		{
			Output.WriteKeyword ("New ");
			OutputType (e.create_type);
			ExpressionCollection parameters = e.parameters;
			// As with RaiseEvent, New T is written without parentheses when the constructor takes
			// no arguments.
			if (parameters.Count > 0) 
			{
				Output.Write ("(");
				OutputExpressionList (parameters);
				Output.Write (")");
			}
		}

		protected override void GenerateParameter(CodeParameterDeclarationExpression e)
		{
			bool paramArray = false;
			if (e.CustomAttributes.Count > 0) 
			{
				CodeAttributeDeclarationCollection attributes = e.CustomAttributes;
				for (int i = 0; i < attributes.Count; i++) 
				{
					// A System.ParamArray attribute is turned into the ParamArray keyword instead
					// of being written as an attribute. It is removed from the parameter's own
					// collection, so the node itself is changed. The i-- keeps the loop from
					// skipping the element that moves into the freed index.
					if (attributes[i].Name == "System.ParamArray") 
					{
						paramArray = true;
						attributes.RemoveAt (i);
						i--;
					}
				}
				if (attributes.Count > 0)
					GenerateAttributeDeclarationsList (e.CustomAttributes, true);
			}
			OutputDirection (e.Direction);
			if (paramArray)
				Output.WriteKeyword ("ParamArray ");
			OutputTypeNamePair (e.Type, e.Name);
		}

		protected override void GenerateValueReference(PropertyValueExpression e)
		{
			// Inside a property setter the incoming value is referred to as value.
			Output.WriteKeyword ("value");
		}

		protected override void GenerateThisReference(ThisReferenceExpression e)
		{
			Output.WriteKeyword ("Me");
		}

		protected override void GenerateExpressionStatement(ExpressionStatement e)
		{
			GenerateExpression (e.expression);
			Output.WriteLine ();
		}

		protected override void GenerateComment(CodeComment e)
		{
			// The apostrophe opens the comment, and GetCommentText adds one after every embedded
			// line break.
			Output.WriteComment ("'");
			Output.WriteComment (GetCommentText (e.Text));
			Output.WriteLine ();
		}

		protected override void GenerateReturn(ReturnStatement e)
		{
			if (e.expression != null) 
			{
				Output.WriteKeyword ("Return ");
				GenerateExpression (e.expression);
				Output.WriteLine ();
				return;
			}
			Output.WriteKeyword ("Return");
			Output.WriteLine ();
		}

		/// <summary>
		/// Writes the Option Strict and Option Explicit lines from the compile unit's UserData. A
		/// missing or non-bool AllowLateBound entry gives Option Strict Off, and a missing or
		/// non-bool RequireVariableDeclaration entry gives Option Explicit On.
		/// </summary>
		protected override void GenerateOptions(CodeCompileUnit e)
		{
			base.GenerateCompileUnitStart (e);

			// Determine if we're going to treat undeclared variables as errors.
			
			if (this.ShouldAllowLateBound (e)) 
			{
				Output.WriteKeyword ("Option Strict Off");
				Output.WriteLine ();
			} 
			else 
			{
				Output.WriteKeyword ("Option Strict On");
				Output.WriteLine ();
			}

			// Determine if we're going to enforce explicit declaration of variables.
			
			if (this.ShouldRequireVariableDeclaration (e)) 
			{
				Output.WriteKeyword ("Option Explicit On");
				Output.WriteLine ();
			}
			else 
			{
				Output.WriteKeyword ("Option Explicit Off");
				Output.WriteLine ();
			}

			Output.WriteLine ();
		}

		protected override void GenerateCompileUnit( CodeCompileUnit e ) 
		{
			GenerateCompileUnitStart (e);

			// add the Imports directives
			
			SortedList namespaceImportHash = new SortedList (new CaseInsensitiveComparer (CultureInfo.InvariantCulture));

			// Imports from every namespace are merged into one sorted list keyed
			// case-insensitively. System and system therefore produce a single Imports line,
			// spelled as first seen, and the lines come out in alphabetical order.
			foreach (CodeNamespace nSpace in e.Namespaces) 
			{
				// Setting the GenerateImports flag to false tells GenerateNamespace, which reads
				// that key through GenerateImports, not to write these imports again inside each
				// namespace.
				nSpace.UserData["GenerateImports"] = false;
				foreach( CodeNamespaceImport ni in nSpace.Imports ) 
				{
					if (namespaceImportHash.Contains(ni.Namespace) == false) 
					{
						namespaceImportHash.Add (ni.Namespace, ni.Namespace);
					}
				}
			}
			foreach (string importNS in namespaceImportHash.Keys) 
			{
				Output.WriteKeyword ("Imports ");
				GenerateIdentifier (importNS);
				Output.WriteLine ();
			}
			
			// Process assembly custom attributes
			if (e.AssemblyCustomAttributes.Count > 0) 
				GenerateAttributeDeclarationsList (e.AssemblyCustomAttributes, false, "Assembly: ", true);

			// Namespaces come after the Imports lines and the assembly attributes, because VB
			// requires both of those before any namespace or type.
			GenerateNamespaces(e);

			GenerateCompileUnitEnd (e);
		}
		
		protected override void GenerateNamespaceStart (CodeNamespace e) 
		{
			// A null or empty name produces no Namespace block and no extra indent, so its types
			// go at the top level. GenerateNamespaceEnd applies the same test so that the Indent
			// changes stay paired.
			if (e.Name != null && e.Name.Length > 0) {
				Output.WriteKeyword( "Namespace " );
				GenerateIdentifier(e.Name);
				Output.WriteLine ();
				++Indent;
			}
		}

		protected override void GenerateNamespaceEnd (CodeNamespace e) 
		{
			if (e.Name != null && e.Name.Length > 0) {
				--Indent;
				Output.WriteKeyword ("End Namespace");
				Output.WriteLine ();
			}
		}

		protected override void GenerateImport(CodeNamespaceImport e) 
		{
			Output.WriteKeyword ("Imports ");
			GenerateIdentifier (e.Namespace);
			Output.WriteLine ();
		}

		protected override void GenerateAttributesStart( CodeAttributeDeclarationCollection attributes) 
		{
			Output.Write("<");
		}

		protected override void GenerateAttributesEnd( CodeAttributeDeclarationCollection attributes) 
		{
			Output.Write(">");
		}


		protected override bool IsSupported(GeneratorSupport support) 
		{
			// This returns true only when the requested flags have no bits outside the mask, so a
			// request that combines several supported flags also passes.
			return ((int)support & 0x1FFFFF) == (int)support;
		}

		/// <summary>
		/// Returns true if the given value is a valid VB identifier for purpose internal autogenerating.
		/// </summary>
		protected override bool IsValidIdentifier(string value) 
		{
			if (value == null || value.Length == 0) 
			{
				return false;
			}
			// A name wrapped in square brackets is an escaped VB identifier, so the brackets are
			// stripped and a keyword inside them is accepted. A bare keyword is rejected.
			if (value[0] == '[' && value[value.Length - 1] == ']') {
				value = value.Substring(1, value.Length - 2);
			} else if (IsKeyword(value)) {
				return false;
			}
			return CodeGenerator.IsValidLanguageIndependentIdentifier (value);
		}

		protected override string PrefixKeyword(string name) 
		{
			// Keywords are made usable by prefixing an underscore; for example, a keyword name x
			// becomes _x. Other names are returned unchanged.
			if (IsKeyword(name))
				return "_" + name;
			return name;
		}

		protected override string BracketIdentifier(string name) 
		{
			// Keywords are escaped with square brackets, so the keyword end becomes [end]. This is
			// the form that IsValidIdentifier accepts back.
			if (IsKeyword(name))
				return "[" + name + "]";
			return name;
		}

		private string GetTypeOutput(string baseType)
		{
			// An empty base type stands for no type and is written as Void. Common System types
			// are matched case-insensitively to their VB keywords, so system.int32 also gives
			// Integer.
			if (baseType.Length == 0) 
				return "Void";
			if (string.Compare (baseType, "System.Byte", true, CultureInfo.InvariantCulture) == 0)
				return "Byte";
			if (string.Compare (baseType, "System.Int16", true, CultureInfo.InvariantCulture) == 0)
				return "Short";
			if (string.Compare (baseType, "System.Int32", true, CultureInfo.InvariantCulture) == 0)
				return "Integer";
			if (string.Compare (baseType, "System.Int64", true, CultureInfo.InvariantCulture) == 0)
				return "Long";
			if (string.Compare (baseType, "System.String", true, CultureInfo.InvariantCulture) == 0)
				return "String";
			if (string.Compare (baseType, "System.DateTime", true, CultureInfo.InvariantCulture) == 0)
				return "Date";
			if (string.Compare (baseType, "System.Decimal", true, CultureInfo.InvariantCulture) == 0)
				return "Decimal";
			if (string.Compare (baseType, "System.Single", true, CultureInfo.InvariantCulture) == 0)
				return "Single";
			if (string.Compare (baseType, "System.Double", true, CultureInfo.InvariantCulture) == 0)
				return "Double";
			if (string.Compare (baseType, "System.Boolean", true, CultureInfo.InvariantCulture) == 0)
				return "Boolean";
			if (string.Compare (baseType, "System.Char", true, CultureInfo.InvariantCulture) == 0)
				return "Char";
			if (string.Compare (baseType, "System.Object", true, CultureInfo.InvariantCulture) == 0)
				return "Object";
			// Nested type names use + in the reflection form and are rewritten with dots, so
			// Outer+Inner becomes Outer.Inner before escaping.
			baseType = baseType.Replace ('+','.');
			baseType = EscapeIdentifier (baseType);
			return baseType;
		}

		protected override string GetTypeName(CodeTypeReference type)
		{
			string typeOutput = GetTypeOutput(type.BaseType);
			// The array suffix is appended after the mapped name. For example, System.Int32 with
			// rank 2 becomes Integer(,).
			if (type.ArrayRank > 0) {
				typeOutput += GetArrayOutput(type);
			}
			return typeOutput;
		}

		protected override void WriteLineContinued(string st)
		{
			Output.Write (st);
			// In VB an underscore (the continuation character) extends
			// the statement through one more line.
			Output.WriteLine (" _");	
		}

		/// <summary>
		/// Visual Basic keywords.
		/// </summary>
		protected override void PopulateKeywords()
		{
			// Every entry is lower case, so a lookup matches only when the name it is given is
			// also in lower case.
			string [] keywords = new string [] {"as", "do", "if", "in", "is", "me", "on", "or", "to",
												   "and", "chr", "dim", "end", "for", "get", "let", "lib", "mod", "new", "not", "off", "rem", "set", "sub", "try", "xor",
												   "ansi", "auto", "byte", "call", "case", "cchr", "cdbl", "cdec", "char", "chrw", "cint", "clng", "cobj", "csng", "cstr", "date", "each", "else", "enum", "exit", "goto", "like", "long", "loop", "next", "null", "step", "stop", "text", "then", "true", "when", "with",
												   "alias", "andif", "byref", "byval", "catch", "cbool", "cbyte", "cchar", "cdate", "class", "const", "ctype", "endif", "erase", "error", "event", "false", "gosub", "redim", "short", "throw", "until", "while",
												   "binary", "cshort", "double", "elseif", "friend", "module", "mybase", "object", "option", "orelse", "public", "region", "resume", "return", "select", "shared", "single", "static", "strict", "string", "typeof",
												   "andalso", "boolean", "compare", "convert", "decimal", "declare", "default", "finally", "gettype", "handles", "imports", "integer", "myclass", "nothing", "private", "shadows", "unicode", "variant",
												   "assembly", "delegate", "explicit", "function", "inherits", "optional", "preserve", "property", "readonly", "synclock",
												   "addressof", "interface", "namespace", "overloads", "overrides", "protected", "structure", "writeonly",
												   "addhandler", "implements", "paramarray", "raiseevent", "withevents", 
												   "endprologue", "mustinherit", "overridable", "mustoverride",
												   "beginepilogue", "removehandler",
												   "externalsource",  "notinheritable", "notoverridable"
			};
			
			// Only the keys matter; every value is the same placeholder object. The table is
			// created only when it is missing, and assigning through the indexer means a repeated
			// keyword or a second call overwrites instead of throwing.
			object dummy = new object();
			if (this.keywords == null)
				this.keywords = new Hashtable (keywords.Length);
			foreach (string keyword in keywords)
				this.keywords [keyword] = dummy;
		}

		public override bool IsSupportedOption( ExpressionNode value ) 
		{
			return true;
		}

		public override bool IsSupportedOperator( BinaryOperatorType value )
		{
			// Only the two shift operators are reported as unsupported; every other operator
			// returns true.
			if (value == BinaryOperatorType.ShiftLeft || value == BinaryOperatorType.ShiftRight)
				return false;
			return true;
		}

		protected override void GenerateBreak( BreakStatement e ) 
		{
			// Walks outward through the enclosing statements, starting at e.Base. The first
			// ExitStatement of kind For produces Exit For, and one of kind LabeledStatement or Try
			// produces nothing. Other exit kinds are skipped and the walk continues outward.
			for (StatementNode current = e.Base; current != null; current = current.GetContainer ()) 
			{
				ExitStatement crc = current as ExitStatement;
				if (crc != null) 
				{
					switch (crc.Type) 
					{
						case ExitKind.LabeledStatement:
						case ExitKind.Try:
							return;  
						case ExitKind.For:
							Output.WriteKeyword ("Exit For");
							Output.WriteLine ();
							return;
						default:
							break;

					}
				}
			}
			// When no enclosing statement settles the break, a comment is written in its place, so
			// the generated code still parses.
			this.OutputComment (new CodeComment("Break not supported"));
		}

		protected override void GenerateSelect(SelectStatement e) 
		{ 
			Output.WriteKeyword ("Select Case ");
			GenerateExpression (e.e_refers);
			Output.WriteLine ();
			++Indent;
			GenerateStatements (e.cases);
			// Case Else and its extra indent level are written only when there are default
			// statements.
			if (e.clause.Count > 0) 
			{
				Output.WriteKeyword ("Case Else");
				Output.WriteLine ();
				++Indent;
				GenerateStatements (e.clause);
				--Indent;
			}
			--Indent;
			Output.WriteKeyword ("End Select");
			Output.WriteLine ();
		}

		protected override void GenerateCase(CaseStatement e) 
		{
			Output.WriteKeyword ("Case ");
			GenerateExpression (e.new_case);
			Output.WriteLine ();
			++Indent;
			GenerateStatements (e.stms);
			--Indent;
			// Each case block is followed by a blank line to separate it from the next Case.
			Output.WriteLine ();
		}

		protected override LanguageType Language { get { return LanguageType.VB; } }

		protected override void GenerateIf(IfStatement e) 
		{
			Output.WriteKeyword ("If ");
			GenerateExpression (e.e_test);
			Output.WriteKeyword (" Then");
			Output.WriteLine ();
			++Indent;
			GenerateStatements (e.true_stms);
			--Indent;
			// The Else branch is written only when it has statements, so an empty else part
			// produces just If ... Then ... End If.
			if (e.false_stms.Count > 0) {
				Output.WriteKeyword ("Else");
				Output.WriteLine ();
				++Indent;
				GenerateStatements (e.false_stms);
				--Indent;
			}
			Output.WriteKeyword("End If");
			Output.WriteLine ();
		}

		protected override void GenerateTry(TryCatchStatement e) 
		{
			Output.WriteKeyword ("Try ");
			Output.WriteLine ();
			++Indent;
			GenerateStatements (e.stms);
			--Indent;
			CatchClauseCollection catches = e.try_catches;
			if(catches.Count > 0) 
			{
				foreach (CatchClause crc in catches) 
				{
					Output.WriteKeyword ("Catch ");
					// Each catch clause is written as a name and type pair after Catch. Clauses
					// keep their given order, which matters because VB tries them from top to
					// bottom.
					OutputTypeNamePair (crc.e_catch_type, crc.e_name);
					Output.WriteLine ();
					++Indent;
					GenerateStatements (crc.e_stms);
					--Indent;
				}
			}
			FinallyBlock fStms = e.finally_stms;
			if(fStms.Count > 0) 
			{
				Output.WriteKeyword ("Finally");
				Output.WriteLine ();
				++Indent;
				GenerateStatements (fStms);
				--Indent;
			}
			Output.WriteKeyword ("End Try");
			Output.WriteLine ();
		}

		protected override void GenerateAssignment(AssignmentExpression e) 
		{
			// Writes an assignment and, where the right side is a binary expression that reuses
			// the target, shortens it to a compound form. For example, x = x + y becomes x += y.
			// The target is written first in every case.
			GenerateExpression (e.event_target_object);
			
			BinaryExpression be = e.listener as BinaryExpression;
			BaseExpression listener = null;
			// Generated_from decides which operand repeats the target, and the other operand
			// becomes listener. The op2 side is checked only for operators other than Subtract and
			// Divide, because for those the order of operands changes the result. So y - x is
			// never shortened.
			if (be != null) 
			{
				// Try to determine which is our listener by comparing other side:
				if (be.op != BinaryOperatorType.Subtract && be.op != BinaryOperatorType.Divide && be.op2.Generated_from (e.event_target_object)) 
				{
					listener = be.op1;
				} 
				else if (be.op1.Generated_from (e.event_target_object)) 
				{
					listener = be.op2;
				}  
			}
			// When no operand matched the target, the whole right-hand expression is written after
			// a plain =.
			if (listener != null && be != null) 
			{
				switch (be.op) 
				{
					case BinaryOperatorType.Add:
					{
						PrimitiveExpression pe = listener as PrimitiveExpression;
						// An operand of exactly 1 under Add or Subtract is written as += 1 or -= 1,
						// with the literal written directly.
						if (pe != null && pe.val.Equals(1)) 
						{ 
							Output.Write (" += 1");
						} 
						else 
						{
							Output.Write (" += "); 
							GenerateExpression (listener);
						}
						break;
					}
					case BinaryOperatorType.Subtract:
					{
						PrimitiveExpression pe = listener as PrimitiveExpression;
						if (pe != null && pe.val.Equals(1)) 
						{ 
							Output.Write (" -= 1");
						} 
						else 
						{ 
							Output.Write (" -= ");
							GenerateExpression (listener);
						}
						break;
					}
					// The bitwise operators have no compound form here, so they are written out in
					// full. For example, x = x And y repeats the target expression.
					case BinaryOperatorType.BitwiseAnd:
						Output.Write (" = ");
						GenerateExpression (e.event_target_object);
						Output.Write (" And ");
						GenerateExpression (listener);
						break;	
					case BinaryOperatorType.BitwiseXor:
						Output.Write (" = ");
						GenerateExpression (e.event_target_object);
						Output.Write (" Xor ");
						GenerateExpression (listener);
						break;	
					case BinaryOperatorType.BitwiseOr:
						Output.Write (" = ");
						GenerateExpression (e.event_target_object);
						Output.Write (" Or ");
						GenerateExpression (listener);
						break;	
					// Multiply and Divide use *= and /=. For Divide the listener always comes from
					// op2, because only the op1 side is checked for it.
					case BinaryOperatorType.Multiply:
						Output.Write (" *= ");	  
						GenerateExpression (listener);
						break;	
					case BinaryOperatorType.Divide:
						Output.Write (" /= ");	  
						GenerateExpression (listener);
						break;	
					// Other operators fall back to a plain assignment of the whole original
					// expression, not just the listener.
					default:
						Output.Write (" = "); 
						GenerateExpression (e.listener);
						break;	
				}
			} 
			else 
			{
				Output.Write (" = "); 
				GenerateExpression (e.listener);
			}
			Output.WriteLine ();
		}

		protected override void GenerateAddHandler(AddAssignment e) 
		{
			Output.WriteKeyword ("AddHandler ");
			OutputEventName (e.e_event_reference);
			Output.Write (", ");
			GenerateExpression (e.e_event_handler);
			Output.WriteLine ();
		}

		protected override void GenerateRemoveHandler(RemoveHandlerStatement e) 
		{
			Output.WriteKeyword ("RemoveHandler ");
			OutputEventName (e.e_event_reference);
			Output.Write (", ");
			GenerateExpression (e.e_event_handler);
			Output.WriteLine ();
		}

		protected override void GenerateSnippetStatement(SnippetStatement e) 
		{
			Output.WriteLine (e.text);
		}

		protected override void GenerateGoto(GotoStatement e) 
		{
			// The label name is written as it is, with no escaping.
			Output.WriteKeyword ("goto ");
			Output.WriteLine (e.lbl); 
		}

		protected override void GenerateLabel(LabelStatement e) 	
		{
			// The label is outdented one level so that it stands out from the statements around
			// it. Indent is then restored before the labelled statement is written.
			--Indent;
			Output.Write (e.lbl);
			Output.WriteLine (":");
			++Indent;
			if (e.dummy_expression != null)
				GenerateNode (e.dummy_expression);
		}

		protected override void GenerateVariableDeclaration(VariableDeclarationStatement e) 
		{
			// Declarations are written as Dim name As Type, with = init appended only when an
			// initial value is given.
			Output.WriteKeyword ("Dim ");
			OutputTypeNamePair (e.e_type, e.e_name);
			if (e.e_init_exp != null) 
			{
				Output.Write(" = ");
				GenerateExpression (e.e_init_exp);
			}
			Output.WriteLine ();
		}
		
		protected override void GenerateLinePragmaStart(CodeLinePragma e) 
		{
			Output.WriteLine ();
			// Writes the #ExternalSource("file",line) directive that maps generated lines back to
			// a source file. The blank lines around it keep the directive on its own line.
			Output.WriteComment("#ExternalSource(\"");
			Output.WriteComment(e.FileName);
			Output.WriteComment("\",");
			Output.WriteComment(e.LineNumber.ToString());
			Output.WriteComment(")");
			Output.WriteLine ();
		}

		protected override void GenerateLinePragmaEnd(CodeLinePragma e) 
		{
			Output.WriteLine ();
			Output.WriteComment("#End ExternalSource");
			Output.WriteLine ();
		}

		protected override void GenerateEvent(CodeMemberEvent e, CodeTypeDeclaration c) 
		{
			// Event members are skipped inside delegates and enums; every other type gets an Event
			// declaration.
			if (this.IsCurrentDelegate || this.IsCurrentEnum)
				return;
	
			if(e.CustomAttributes.Count > 0) 
				GenerateAttributeDeclarationsList (e.CustomAttributes, false);
			GenerateMemberAttributes (e.Attributes);

			Output.WriteKeyword("Event ");
			OutputTypeNamePair(e.Type, e.Name);
			Output.WriteLine ();
		}

		protected override void GenerateField(CodeMemberField e) 
		{
			// Fields are dropped inside delegates and interfaces.
			if (this.IsCurrentDelegate || this.IsCurrentInterface)
				return;
			
			// An enum member is written as just its name, with = value when it has an initializer.
			// No modifiers, Dim or As clause are written for it.
			if (IsCurrentEnum) 
			{
				if (e.CustomAttributes.Count > 0) 
				{
					GenerateAttributeDeclarationsList (e.CustomAttributes, false);
				}
				GenerateIdentifier (e.Name);
				if (e.InitExpression != null) 
				{
					Output.Write(" = ");
					GenerateExpression (e.InitExpression);
				}
				Output.WriteLine ();
				return;
			}

			// For ordinary fields the order is attributes, access and scope modifiers, Shadows,
			// then field modifiers, followed by name As Type and an optional initializer.
			if(e.CustomAttributes.Count > 0) 
				GenerateAttributeDeclarationsList (e.CustomAttributes, false);

			GenerateMemberAttributes (e.Attributes);
			GenerateMemberReferenceModifiers(e.Attributes);
			GenerateFieldModifiers(e.Attributes);
			OutputTypeNamePair(e.Type, e.Name);

			if(e.InitExpression != null) 
			{
				Output.Write(" = ");
				GenerateExpression(e.InitExpression);
			}
			Output.WriteLine ();
		}

		/// <summary>
		/// Return true if the specified method should use "Overloads"
		/// </summary>
		private bool NeedOverrides (CodeMemberMethod method, CodeTypeDeclaration decl)
		{
			// Returns true, so that Overloads is written, when the method has the Overloaded flag
			// or when another method in the same type has the same name. Names are compared with
			// case-sensitive Equals, and the other method must not be an explicit private
			// implementation.
			if ((method.Attributes & MemberAttributes.Overloaded) != 0)
				return true;
			IEnumerator e = decl.Members.GetEnumerator ();
			while (e.MoveNext ()) 
			{
				if (e.Current is CodeMemberMethod) 
				{
					CodeMemberMethod cm = (CodeMemberMethod)e.Current;
					// Type constructors and instance constructors are skipped, so a method is
					// never counted as overloading a constructor.
					if (e.Current is CodeTypeConstructor)
						continue;
					if (e.Current is CodeConstructor)
						continue;
					if (cm == method)
						continue;
					if (cm.Name.Equals (method.Name)) 
					{
						if (cm.PrivateImplementationType == null)
							return true;
					}
				}
			}
			return false;
		}


		protected override void GenerateSnippetMember(CodeSnippetTypeMember e) 
		{
			Output.Write (e.Text);
		}

		protected override void GenerateMethod( CodeMemberMethod e, CodeTypeDeclaration c) 
		{
			// Methods are written only inside classes, interfaces and structures; inside enums and
			// delegates they are skipped.
			if( !(this.IsCurrentClass || this.IsCurrentInterface || this.IsCurrentStruct))
				return;

			if( e.CustomAttributes.Count > 0 ) 
				GenerateAttributeDeclarationsList( e.CustomAttributes, false );

			string saveName = e.Name;
			// An explicit interface implementation is renamed for the duration of this call by
			// joining the interface name with underscores. For example, Dispose from
			// System.IDisposable becomes System_IDisposable_Dispose. saveName keeps the original
			// for the Implements clause and for restoring e.Name.
			if (e.PrivateImplementationType != null) 
			{
				string base_type = e.PrivateImplementationType.BaseType;
				base_type = base_type.Replace ('.','_');
				e.Name = base_type + "_" + e.Name;
			}

			if( !this.IsCurrentInterface ) 
			{
				// Explicit implementations skip the member attributes and the Overloads check.
				// Only the reference modifiers and access below are written for them.
				if (e.PrivateImplementationType == null) 
				{
					GenerateMemberAttributes (e.Attributes);
					if (NeedOverrides (e, c))
						Output.WriteKeyword ("Overloads ");
				}
				GenerateMemberReferenceModifiers(e.Attributes);
				GenerateMemberReferenceAccess(e.Attributes);
			} 
			else 
			{
				GenerateMemberReferenceModifiers(e.Attributes);
			}

			// determine if this is a function or a sub
			bool isFunction = false;
			// An empty return type or System.Void, matched case-insensitively, makes the method a
			// Sub. Any other return type makes it a Function with an As clause.
			if (e.ReturnType.BaseType.Length == 0 || string.Compare(e.ReturnType.BaseType, typeof(void).FullName, true, CultureInfo.InvariantCulture) == 0) 
			{
				isFunction = false;
			} 
			else 
			{
				isFunction = true;
			}
			if(isFunction) 
			{
				Output.WriteKeyword( "Function " );
			} 
			else 
			{
				Output.WriteKeyword( "Sub " );
			}
			GenerateIdentifier(e.Name);
			Output.Write( "(" );
			OutputParameters( e.Parameters);
			Output.Write(")");
			if(isFunction) 
			{
				Output.WriteKeyword(" As ");
				// Attributes on the return value are written inline between As and the type.
				if (e.ReturnTypeCustomAttributes.Count > 0)
					GenerateAttributeDeclarationsList( e.ReturnTypeCustomAttributes, true );
				this.OutputType(e.ReturnType);
				GenerateArrayOutput(e.ReturnType);
			}

			// The Implements clause names each interface member by its original name, saveName,
			// not the underscored name that the method is declared with.
			if (e.ImplementationTypes.Count > 0) 
			{
				Output.WriteKeyword (" Implements ");
				bool first = true;
				foreach (CodeTypeReference impl in e.ImplementationTypes) 
				{
					if (first)
						first = false;
					else
						Output.Write(" , ");
					this.OutputType(impl);
					Output.Write(".");
					GenerateIdentifier(saveName);
				}
			} 
			else if (e.PrivateImplementationType != null) 
			{
				Output.WriteKeyword (" Implements ");
				this.OutputType(e.PrivateImplementationType);
				Output.Write(".");
				GenerateIdentifier(saveName);
			}
			
			Output.WriteLine ();

			// Interface members and abstract members are declaration-only: no body and no End Sub
			// or End Function is written for them.
			if( !IsCurrentInterface && (e.Attributes & MemberAttributes.ScopeMask) != MemberAttributes.Abstract) 
			{
				++Indent;
				GenerateStatements( e.Statements );
				--Indent;
				if(!isFunction) 
				{
					Output.WriteKeyword("End Sub");
					Output.WriteLine ();
					// Both exit paths put the original name back, so the caller's node is left as
					// it was given.
					e.Name = saveName;
					return;
				}
				Output.WriteKeyword("End Function");
				Output.WriteLine ();
			}

			e.Name = saveName;
		}

		protected override void GenerateEntryPoint( CodeEntryPointMethod e, CodeTypeDeclaration c ) 
		{
			// The entry point is always written as Public Shared Sub Main() with no parameters,
			// whatever the node carries.
			Output.WriteKeyword("Public Shared Sub ");
			Output.WriteIdentifier("Main");
			Output.Write("()");
			Output.WriteLine ();
			++Indent;
			GenerateStatements( e.Statements ); 
			--Indent;
			Output.WriteKeyword("End Sub");
			Output.WriteLine ();
		}

		/// <summary>
		/// Return true if the specified property should use "Overloads"
		/// </summary>
		private bool NeedOverrides (CodeMemberProperty property, CodeTypeDeclaration decl)
		{
			// Works the same way as the method overload check, but for properties with the same
			// name in the same type; there are no constructors to skip here.
			if ((property.Attributes & MemberAttributes.Overloaded) != 0)
				return true;
			IEnumerator e = decl.Members.GetEnumerator ();
			while (e.MoveNext ()) 
			{
				if (e.Current is CodeMemberProperty) 
				{
					CodeMemberProperty cp = (CodeMemberProperty)e.Current;
					if (cp == property)
						continue;
					if (cp.Name.Equals (property.Name)) 
					{
						if (cp.PrivateImplementationType == null)
							return true;
					}
				}
			}
			return false;
		}

		protected override void GenerateProperty(CodeMemberProperty e, CodeTypeDeclaration c) 
		{
			// Properties are written only inside classes, interfaces and structures.
			if( !(this.IsCurrentClass || this.IsCurrentInterface || this.IsCurrentStruct))
				return;

			if( e.CustomAttributes.Count > 0 ) 
				GenerateAttributeDeclarationsList( e.CustomAttributes, false );

			string saveName = e.Name;
			if (e.PrivateImplementationType != null) 
			{
				string base_type = e.PrivateImplementationType.BaseType;
				base_type = base_type.Replace ('.','_');
				e.Name = base_type + "_" + e.Name;
			}

			if( !this.IsCurrentInterface ) 
			{
				if (e.PrivateImplementationType == null) 
				{
					GenerateMemberAttributes (e.Attributes);
					if (NeedOverrides (e, c))
						Output.WriteKeyword ("Overloads ");
				}
				GenerateMemberReferenceModifiers(e.Attributes);
				GenerateMemberReferenceAccess(e.Attributes);
			} 
			else 
			{
				GenerateMemberReferenceModifiers(e.Attributes);
			}

			// A property named Item, compared case-insensitively, that takes parameters becomes
			// the type's Default property, which lets callers index the object directly.
			if (e.Parameters.Count > 0 && string.Compare (e.Name, "Item", true, CultureInfo.InvariantCulture) == 0) 
			{
				Output.WriteKeyword( "Default ");
			}
			// A property with only a getter is ReadOnly and one with only a setter is WriteOnly. A
			// property with both accessors gets neither keyword.
			if (e.HasGet) 
			{
				if (!e.HasSet)
					Output.WriteKeyword("ReadOnly ");
			} 
			else if (e.HasSet) 
			{
				Output.WriteKeyword("WriteOnly ");
			}
			Output.WriteKeyword( "Property "); 
			GenerateIdentifier(e.Name);
			if(e.Parameters.Count > 0) 
			{
				Output.Write("(");
				OutputParameters(e.Parameters);
				Output.Write(")");
			}
			Output.WriteKeyword(" As ");
			OutputType(e.Type);
			GenerateArrayOutput(e.Type);
			if (e.ImplementationTypes.Count > 0) 
			{
				Output.WriteKeyword (" Implements ");
				bool first = true;
				foreach (CodeTypeReference impl in e.ImplementationTypes) 
				{
					if (first)
						first = false;
					else
						Output.Write(" , ");
					this.OutputType(impl);
					Output.Write(".");
					GenerateIdentifier(saveName);
				}
			} 
			else if (e.PrivateImplementationType != null) 
			{
				Output.WriteKeyword (" Implements ");
				this.OutputType(e.PrivateImplementationType);
				Output.Write(".");
				GenerateIdentifier(saveName);
			}
			Output.WriteLine ();

			// Accessor blocks and End Property are omitted when the containing declaration is an
			// interface.
			if(!c.IsInterface) 
			{
				++Indent;
				if(e.HasGet) 
				{
					Output.WriteKeyword ("Get");
					Output.WriteLine ();
					// For abstract properties no body or End Get is written, since there is no
					// implementation.
					if( !IsCurrentInterface && (e.Attributes & MemberAttributes.ScopeMask) != MemberAttributes.Abstract) 
					{
						++Indent;
						GenerateStatements( e.GetStatements );
						--Indent;
						Output.WriteKeyword("End Get");
						Output.WriteLine ();
					}
				}
				if(e.HasSet) 
				{
					Output.WriteKeyword ("Set");
					Output.WriteLine ();
					if( !IsCurrentInterface && (e.Attributes & MemberAttributes.ScopeMask) != MemberAttributes.Abstract) 
					{
						++Indent;
						GenerateStatements( e.SetStatements );
						--Indent;
						Output.WriteKeyword("End Set");
						Output.WriteLine ();
					}
				}
				--Indent;
				Output.WriteKeyword("End Property");
				Output.WriteLine ();
			}

			// The original name is restored, which undoes the rename made for explicit interface
			// implementations.
			e.Name = saveName;
		}

		protected override void GenerateVariableReference(PropertyReferenceExpression e) 
		{
			// Works like the field reference: a dotted name is written as it is, and a bare name
			// goes through GenerateIdentifier.
			if( e.target != null ) 
			{
				GenerateExpression (e.target);
				Output.Write( "." );
				Output.WriteIdentifier (e.evt_name);
			} 
			else 
			{
				GenerateIdentifier (e.evt_name);
			}
		}

		protected override void GenerateConstructor(CodeConstructor e, CodeTypeDeclaration c) 
		{
			if( !(this.IsCurrentClass || this.IsCurrentStruct))
				return;
			
			if( e.CustomAttributes.Count > 0 ) 
				GenerateAttributeDeclarationsList ( e.CustomAttributes, false );
			
			GenerateMemberAttributes(e.Attributes);
			
			Output.WriteKeyword("Sub New");
			Output.Write("(");
			OutputParameters ( e.Parameters );
			Output.WriteLine(")");
			++Indent;
			CodeExpressionCollection baseArgs = e.BaseConstructorArgs;
			CodeExpressionCollection chainedArgs = e.ChainedConstructorArgs;
			// The first statement of the constructor always calls another constructor. Chained
			// arguments produce Me.New(...) and take priority over base arguments; when neither is
			// given, a plain MyBase.New() call is written.
			if(chainedArgs.Count > 0) 
			{
				Output.WriteKeyword ("Me");
				Output.Write (".");
				Output.WriteIdentifier ("New");
				Output.Write ("(");
				OutputExpressionList (chainedArgs);
				Output.Write(")");
				Output.WriteLine ();
			} 
			else if (baseArgs.Count > 0) 
			{
				Output.WriteKeyword ("MyBase");
				Output.Write (".");
				Output.WriteIdentifier ("New");
				Output.Write ("(");
				OutputExpressionList (baseArgs);
				Output.Write(")");
				Output.WriteLine ();
			} 
			else 
			{
				Output.WriteKeyword ("MyBase");
				Output.Write (".New()");
				Output.WriteLine ();
			}
			GenerateStatements (e.Statements);
			--Indent;
			Output.WriteKeyword ("End Sub");
			Output.WriteLine ();
		}

		protected override void GenerateStaticConstructor(CodeTypeConstructor e) 
		{
			if( !(this.IsCurrentClass || this.IsCurrentStruct))
				return;
			// A static constructor is written as Shared Sub New() with no parameters, and only
			// inside classes and structures.
			Output.WriteKeyword ("Shared Sub ");
			Output.WriteIdentifier("New");
			Output.Write ("()");
			Output.WriteLine ();
			++Indent;
			GenerateStatements (e.Statements);
			--Indent;
			Output.WriteKeyword ("End Sub");
			Output.WriteLine ();
		}

		protected override void GenerateTypeOf(TypeOfExpression e) 
		{
			Output.WriteIdentifier ("GetType(");
			// The base type name is written directly, without the keyword mapping, so System.Int32
			// stays System.Int32 inside GetType.
			Output.WriteIdentifier (e.value.BaseType);
			GenerateArrayOutput (e.value);
			Output.Write(")");
		}

		protected override void GenerateType(CodeTypeDeclaration e) 
		{
			// A delegate becomes a single Delegate Sub or Delegate Function line. It opens no
			// block and no indent level, which is why GenerateTypeEnd returns early for delegates.
			if (this.IsCurrentDelegate) {
				if(e.CustomAttributes.Count > 0) 
					GenerateAttributeDeclarationsList (e.CustomAttributes, false);

				// Only Public visibility is written for delegates; any other visibility writes no
				// keyword.
				switch (e.TypeAttributes & TypeAttributes.VisibilityMask) 
				{
					case TypeAttributes.Public:
						Output.WriteKeyword( "Public ");
						break;
				}

				CodeTypeDelegate currentDel = (CodeTypeDelegate)e;
				// The same void test as for methods applies: an empty return type or System.Void
				// gives a Sub, and anything else gives a Function with an As clause.
				if(currentDel.ReturnType.BaseType.Length > 0 && string.Compare ( currentDel.ReturnType.BaseType, "System.Void", true, CultureInfo.InvariantCulture) != 0) 
				{
					Output.WriteKeyword ("Delegate Function ");
				} 
				else 
				{
					Output.WriteKeyword ("Delegate Sub ");
				}
				GenerateIdentifier(e.Name);
				Output.Write("(");
				OutputParameters(currentDel.Parameters);
				Output.Write(")");
				if(currentDel.ReturnType.BaseType.Length > 0 && string.Compare ( currentDel.ReturnType.BaseType, "System.Void", true, CultureInfo.InvariantCulture) != 0) 
				{
					Output.WriteKeyword(" As ");
					OutputType (currentDel.ReturnType);
					this.GenerateArrayOutput(currentDel.ReturnType);
				}
				Output.WriteLine ();
			} 
			else if (e.IsEnum) 
			{
				// An enum's first base type, if any, becomes its underlying type in the Enum Name
				// As Type form.
				if(e.CustomAttributes.Count > 0) 
					GenerateAttributeDeclarationsList (e.CustomAttributes, false);

				GenerateTypeAttributes(e);
				GenerateIdentifier (e.Name);
				if(e.BaseTypes.Count > 0) 
				{
					Output.WriteKeyword(" As ");
					OutputType (e.BaseTypes[0]);
				}
				Output.WriteLine ();
				// The indent opened here for the enum members is closed in GenerateTypeEnd.
				++Indent;
			} 
			else 
			{
				if(e.CustomAttributes.Count > 0) 
					GenerateAttributeDeclarationsList (e.CustomAttributes, false);
				
				GenerateTypeAttributes (e);  
				GenerateIdentifier (e.Name);
				// These two flags steer the base list. For a class the first base type goes after
				// Inherits and the rest after Implements. For a structure first starts as true, so
				// every base type goes after Implements. For an interface every base type goes
				// after a single Inherits. For example, a class with bases B, I1 and I2 gives
				// Inherits B, then Implements I1, I2.
				bool first = false;
				bool firstInterface = false;
				if (e.IsStruct)
				{
					first = true;
				}
				if (e.IsInterface)
				{
					firstInterface = true;
				}
				// Indent is raised before the base list, so the Inherits and Implements lines sit
				// inside the type body. GenerateTypeEnd lowers it again.
				++Indent;
				foreach (CodeTypeReference typeRef in e.BaseTypes) 
				{
					if (!first) 
					{
						Output.WriteLine ();
						Output.WriteKeyword("Inherits ");
						first = true;
					} 
					else if (!firstInterface) 
					{
						Output.WriteLine ();
						Output.WriteKeyword("Implements ");
						firstInterface = true;
					} 
					else 
					{
						Output.Write(", ");
					}
					OutputType(typeRef);
				}
				Output.WriteLine ();
			}
		}

		protected override void GenerateTypeEnd(CodeTypeDeclaration e) 
		{
			if(this.IsCurrentDelegate) 
			{
				return;
			}
			// This closes the indent opened in GenerateType for enums, classes, structures and
			// interfaces.
			--Indent;
			string endText;
			if (e.IsEnum) 
				endText = "End Enum";
			else if(e.IsInterface) 
				endText = "End Interface";
			else if(e.IsStruct) 
				endText = "End Structure";
			else 
				endText = "End Class";
			Output.WriteKeyword (endText);
			Output.WriteLine ();
		}

		protected override void GenerateNamespace(CodeNamespace e) 
		{
			
			// The namespace's own imports are written only when its GenerateImports entry is
			// missing or true. GenerateCompileUnit sets that entry to false after hoisting the
			// imports.
			if(GenerateImports(e, "GenerateImports", true)) 
				GenerateNamespaceImports(e);
			Output.WriteLine ();
			GenerateComments(e.Comments);
			OutputNamespaceStart(e);
			GenerateTypes(e);
			OutputNamespaceEnd(e);
		}

		/// <summary>
		/// A missing or non-bool AllowLateBound entry counts as true; only an explicit false turns
		/// late binding off.
		/// </summary>
		protected bool ShouldAllowLateBound(CodeCompileUnit e)
		{
			object o = e.UserData ["AllowLateBound"];
			return (o == null || !(o is bool) || (bool)o);
		}

		protected bool ShouldRequireVariableDeclaration(CodeCompileUnit e)
		{
			object o = e.UserData ["RequireVariableDeclaration"];
			// Only an explicit false in RequireVariableDeclaration turns explicit declaration off;
			// a missing or non-bool entry counts as true.
			return (o == null || !(o is bool) || (bool)o);
		}

		/// <summary>
		/// Reads a boolean flag from the object's UserData under the given key. It returns the
		/// stored value when it is a bool, and defaultValue otherwise, including when the key is
		/// missing.
		/// </summary>
		private bool GenerateImports(CodeObject o, string namespaceName, bool defaultValue)
		{
			object genImports = o.UserData[namespaceName];
			if (genImports != null && genImports is bool)
				return (bool)genImports;
			
			return defaultValue;
		}
	}
}

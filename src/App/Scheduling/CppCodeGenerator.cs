/*
 * Translates a tree of statements, expressions and type declarations into managed C++ source text,
 * writing each construct through Output as keywords, names and literals. Each namespace is emitted
 * in two passes: pass 1 writes class bodies with member prototypes, fields, delegates and nested
 * forward declarations, and pass 2 writes inline out-of-class definitions whose names are prefixed
 * with the "::"-joined enclosing type chain. TypeContextStack, fed by TypeResolver and
 * TypeDescriptor, tracks scopes, parameters and locals and infers expression types. Those inferred
 * types choose between ".", "->" and "::", decide whether a pointer star follows a type, and
 * decide when a value must be wrapped in __box. A stack of Output, pre and post writers lets an
 * expression hoist helper statements, such as array temporaries, ahead of the statement list that
 * uses them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Reflection;

namespace App.Scheduling
{
	// This class generate C++.NET managed source code from the System.CodeDom managed parse tree.
	// 
    //   This is a straightforward translation of the CSharpCodeGenerator to C++.
	internal partial class CppCodeGenerator : CodeGeneratorBase 
	{
        /// <summary>
        /// Returns the "::"-joined chain of enclosing type names that BeginTypeDeclaration builds
        /// during pass 2, or CurrentTypeName while that chain is empty; pass-2 definitions of
        /// methods, property accessors and constructors put it before the member name, for example
        /// "Outer::Inner::Run".
        /// </summary>
        protected string QualifiedTypeName
        {
            get
            {
                if (qualifiedTypeName == String.Empty)
                    return CurrentTypeName;
                return qualifiedTypeName;
            }
        }


        /// <summary>
        /// Nesting is tracked as a depth counter, not a flag: assigning true increments
        /// nestingDepth and assigning false decrements it, stopping at zero. Callers that set and
        /// clear it around inner declarations therefore restore the enclosing state. For example,
        /// at depth 1, setting true gives 2 and setting false gives 1 again, so IsNested still
        /// reads true.
        /// </summary>
        private bool IsNested
        {
            get
            {
                return (nestingDepth > 0);
            }
            set
            {
                if (value)
                    nestingDepth++;
                else
                {
                    if (nestingDepth > 0)
                        nestingDepth--;
                }
            }
        }

		/// <summary>
		/// This is the tree handed to TypeContextStack the first time TypeContext is read. It must
		/// be set before anything consults TypeContext, and a later change only takes effect after
		/// TypeContext is set back to null.
		/// </summary>
		internal CodeObject CurrentCodeObject 
		{ 
			get
			{
				return currentCodeObject;
			}
			set 
			{
				currentCodeObject = value;
			}
		}

        /// <summary>
        /// Created lazily from CurrentCodeObject, so the type registry is built on first use.
        /// Assigning null makes the next read build a fresh stack with a new resolver.
        /// </summary>
        protected TypeContextStack TypeContext
		{
			get
			{
				if (typeContext == null)
				{
					typeContext = new TypeContextStack(CurrentCodeObject);
				}
				return typeContext;
			}
			set
			{
				typeContext = value;
			}
		}

        /// <summary>
        /// Null primitives are written as the literal 0 by GeneratePrimitive, which is how a null
        /// pointer is spelled in the emitted C++.
        /// </summary>
        protected override string NullLiteral
        {
            get { return "0"; }
        }

		#region public
		
		// Creates a new CppCodeGenerator instance using the default output writer.
		internal CppCodeGenerator()
		{
			// inBinaryWrap starts false so that the first binary expression needing a line break
			// adds the extra indentation; nested ones then see it set and add none.
			inBinaryWrap = false;
			
			// Set this to true to have the generator not insert expression statement semicolons
			suppressTerminator = false;

            // A depth of zero means the next type declaration is treated as top-level by IsNested.
            nestingDepth = 0;

			typeContext = null;

			currentCodeObject = null;

			// generationPass stays 0 until GenerateNamespace sets it to 1 and then 2; many
			// generators test it to decide between a declaration and a definition.
			generationPass = 0;

			// Counter behind NextTempName. It is reset at the start of every method and between
			// the two passes, so temporary names restart at zero in each method.
			tempCounter = 0;

			// typeTrailer is written right after the closing "};" of a pass-1 type and is cleared
			// at the start of every type declaration.
			typeTrailer = "";

			// An empty qualifiedTypeName means no type is open in pass 2, and QualifiedTypeName
			// then falls back to CurrentTypeName.
			qualifiedTypeName = "";
			// writerStack holds saved Output, pre and post writers as triples, pushed by
			// PushWriters and restored in reverse order by PopWriters.
			writerStack = new Stack();
			// preWriter gathers lines that must come before the current statement list's output,
			// such as array temporaries; postWriter gathers lines that follow it.
			preWriter = new BufferedCodeWriter();
			postWriter = new BufferedCodeWriter();
		}

		static CppCodeGenerator()
		{
			// The format string has a single placeholder, which GeneratePrimitive fills with the
			// type name of a value it cannot render.
			InvalidPrimitiveTypeMessage = "Invalid primitive type: '{0}'";
		}

		#endregion
        /// <summary>
        /// Produces names such as "__mcTemp__0", then "__mcTemp__1", and so on. The post-increment
        /// means the first call after a reset returns suffix 0.
        /// </summary>
        private string NextTempName()
        {
            return "__mcTemp__" + tempCounter++;
       }

        /// <summary>
        /// Saves the current Output, preWriter and postWriter on writerStack in that order and
        /// replaces each one with an empty BufferedCodeWriter at the same indent. Text written
        /// until the matching PopWriters is then captured instead of emitted, so a statement list
        /// can be assembled with its hoisted lines.
        /// </summary>
        private void PushWriters()
        {
            int i = Output.GetIndent();
            writerStack.Push(Output);
            Output = new BufferedCodeWriter();
            Output.SetIndent(i);
            writerStack.Push(preWriter);
            preWriter = new BufferedCodeWriter();
            preWriter.SetIndent(i);
            writerStack.Push(postWriter);
            postWriter = new BufferedCodeWriter();
            postWriter.SetIndent(i);
            return;
        }

        /// <summary>
        /// Merges the captured lines in the order pre, main, post, then pops the three saved
        /// writers in reverse push order. Each restored writer first takes the indent of its
        /// buffered replacement, so indent changes made while capturing survive. Calls must pair
        /// exactly with PushWriters, or the Peek and Pop casts will restore the wrong writers.
        /// </summary>
        private ArrayList PopWriters()
        {
            ArrayList arrayList = new ArrayList();
            arrayList.AddRange(preWriter.GetLines());
            arrayList.AddRange(Output.GetLines());
            arrayList.AddRange(postWriter.GetLines());
            ((CodeWriter)writerStack.Peek()).SetIndent(postWriter.GetIndent());
            postWriter = writerStack.Pop() as CodeWriter;
            ((CodeWriter)writerStack.Peek()).SetIndent(preWriter.GetIndent());
            preWriter = writerStack.Pop() as CodeWriter;
            ((CodeWriter)writerStack.Peek()).SetIndent(Output.GetIndent());
            Output = writerStack.Pop() as CodeWriter;
            return arrayList;
        }

        /// <summary>
        /// Builds a quoted C++ string literal from s, escaping carriage return, tab, both quote
        /// kinds, backslash, NUL and newline, and passing every other character through unchanged.
        /// For example, the text a, TAB, b becomes "a\tb" in quotes.
        /// </summary>
        protected string QuoteString(string s)
        {
            char[] cs = s.ToCharArray();
            StringBuilder sb = new StringBuilder(s.Length + 5);
            sb.Append("\"");
            for (int i = 0; i < cs.Length; i++)
            {
                switch (cs[i])
                {
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\"':
                        sb.Append("\\\"");
                        break;
                    case '\'':
                        sb.Append("\\\'");
                        break;
                    case '\\':
                        sb.Append("\\\\");
                        break;
                    case '\0':
                        sb.Append("\\0");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    default:
                        sb.Append(cs[i]);
                        break;
                }
                // After the character at each index that is a positive multiple of 80, the literal
                // is closed, a line break is inserted and a new S-prefixed literal is opened, so
                // long text becomes adjacent managed literals. A 200-character string becomes
                // pieces for indices 0–80, 81–160 and 161–199; GeneratePrimitive adds the S before
                // the first piece.
                if ((i > 0) && ((i % 80) == 0))
                {
                    sb.Append("\"\r\nS\"");
                }
            }
            sb.Append("\"");
            return sb.ToString();
        }


        protected override string FormatStringLiteral(string s)
        {
            return QuoteString(s);
        }

        /// <summary>
        /// Every identifier passes through CreateEscapedIdentifier before it is written, so C++
        /// keywords in names are not written as they are.
        /// </summary>
        protected override void WriteIdentifier(string s)
        {
            Output.WriteName(CreateEscapedIdentifier(s));
        }

        /// <summary>
        /// Writes the type followed by " *" unless the resolved descriptor is a struct or enum.
        /// Managed reference types, and types that could not be resolved (a null descriptor), are
        /// therefore written as pointers, for example "System::String *".
        /// </summary>
        private void WritePointerType(CodeTypeReference codetypereference, TypeDescriptor descriptor)
        {
            OutputType(codetypereference);

            if (descriptor != null && descriptor.IsStructOrEnum)
                return;

            Output.WriteName(" *");
        }

        /// <summary>
        /// Array creation takes one of two forms. With initializers, it declares and fills a
        /// temporary array through preWriter and yields only the temporary's name. Without
        /// initializers, it writes a plain "new T *[size]" expression.
        /// </summary>
        protected override void GenerateArrayCreate(ArrayCreateExpression expression)
        {
          
            ExpressionCollection initializers = expression.Initializers;
            // Resolves the element type rather than the array type, because the element type
            // decides the pointer star and whether each initializer needs boxing.
            TypeDescriptor descriptor = TypeContext.ResolveTypeReference(expression.CreateType.ArrayElementType != null ? expression.CreateType.ArrayElementType : expression.CreateType);
            if (initializers.Count > 0)
            {
                String s = NextTempName();
                string s2 = GetTypeOutput(expression.CreateType);
                // Reference element types get a "*" so the temporary is declared as an array of
                // pointers.
                if (descriptor != null && !descriptor.IsStructOrEnum)
                    s2 += "*";


                preWriter.WriteName(s2);
                preWriter.Write(" ");
                preWriter.WriteName(s);
                preWriter.Write("[] = ");
                preWriter.WriteKeyword("new");
                preWriter.WriteName(s2);
                // For new int[] { 1, 2 }, preWriter receives a line declaring __mcTemp__0 as an
                // array with "new int[2];"; the loop below then adds "__mcTemp__0[0] = 1;" and
                // "__mcTemp__0[1] = 2;".
                preWriter.Write("[" + initializers.Count + "];");

                for (int i = 0; i < initializers.Count; i++)
                {
                    // Each element assignment is built in its own writer set so that hoisted lines
                    // from nested initializers, such as inner arrays, precede the element's own
                    // assignment line. All of those lines are then appended to the outer
                    // preWriter.
                    PushWriters();
                    Output.WriteName(s);
                    Output.Write("[" + i + "] = ");
                    GenerateElementValue(descriptor, (CodeExpression)initializers[i]);
                    Output.Write(";");
                    ArrayList elementLines = PopWriters();
                    preWriter.GetLines().AddRange(elementLines);
                    preWriter.WriteLine();
                }
            
            
                // Where the array expression appears, only the temporary's name is written.
                // PopWriters in GenerateStatements places the preWriter lines ahead of the whole
                // statement list's output.
                Output.Write(s);

				return;
            }

            // Without initializers, the element type is written as a pointer type, so new
            // string[n] becomes "new System::String *[n]".
            Output.WriteKeyword("new ");
            WritePointerType(expression.CreateType, descriptor);
            
            Output.Write("[");

            // A size expression takes priority; otherwise the fixed integer Size is printed with
            // the current culture's ToString.
            if (expression.SizeExpression != null)
            {
                this.GenerateExpression(expression.SizeExpression);
            }
            else
            {
                Output.Write(expression.Size.ToString());
            }

            Output.Write("]");
        }

        /// <summary>
        /// Base-class access is written with the __super keyword instead of a named base type.
        /// </summary>
        protected override void GenerateBaseReference(BaseReferenceExpression expression)
        {
            Output.WriteKeyword("__super");
        }

        /// <summary>
        /// Picks one of four cast forms from the inferred source type and the resolved target type.
        /// If either type is unknown (null), it is treated as a reference type.
        /// </summary>
        protected override void GenerateCastExpression(CastExpression expression) {
         
            TypeDescriptor sourceType = TypeContext.InferExpressionType(expression.Expression);
            TypeDescriptor targetType = TypeContext.ResolveTypeReference(expression.TargetType);
            
     
            if (sourceType != null && sourceType.IsValueKind)
            {
                // Value to value becomes a C-style cast, such as (int)x for a double x.
                if (targetType != null && targetType.IsValueKind)
                {
                    Output.Write("(");
                    OutputType(expression.TargetType);
                    Output.Write(")");
                    this.GenerateExpression(expression.Expression);
              }
                else
                {
                    // Value to reference boxes first and then checks the result, producing
                    // __try_cast<T *>(__box(x)).
                    Output.WriteKeyword("__try_cast");
                    Output.Write("<");
                    OutputType(expression.TargetType);
                    Output.Write(" *");
                    Output.Write(">(");
                    Output.WriteKeyword("__box");
                    Output.Write("(");
                    this.GenerateExpression(expression.Expression);
                    Output.Write("))");
                }
            }
            else if (targetType != null && targetType.IsValueKind)
            {
                // Reference to value unboxes: the object is cast to a boxed-T pointer and
                // dereferenced, giving (*__try_cast<__box T * >(x)).
                Output.Write("(*");
                Output.WriteKeyword("__try_cast");
                Output.Write("<");
                Output.WriteKeyword("__box ");
                OutputType(expression.TargetType);
                Output.Write(" *");
                Output.Write(" >(");
                this.GenerateExpression(expression.Expression);
                Output.Write("))");
            }
            else
            {
                // Reference to reference uses a checked __try_cast to the pointer type, with array
                // brackets when the target has a rank.
                Output.Write("(");
                Output.WriteKeyword("__try_cast");
                Output.Write("<");
                this.WritePointerType(expression.TargetType, targetType);
                this.WriteArrayRank(expression.TargetType.ArrayRank);
                Output.Write(" >(");
                this.GenerateExpression(expression.Expression);
                Output.Write("))");
            }
            
        }

        /// <summary>
        /// Writes a delegate construction as "new D(target, Method)": the target object comes first
        /// and the method name second.
        /// </summary>
        protected override void GenerateObjectCreate(AddressOfExpression expression)
        {
            Output.WriteKeyword("new ");
            this.OutputType(expression.DelegateType);
            Output.Write("(");
            this.GenerateExpression(expression.TargetObject);
            Output.Write(", ");
            this.WriteIdentifier(expression.MethodName);
            Output.Write(")");
        }

        /// <summary>
        /// The separator depends on the target. A type target gets "::" for static access, a
        /// value-kind target gets ".", and everything else, including a target of unknown type,
        /// gets "-&gt;".
        /// </summary>
        protected override void GenerateQualifiedReference(PropertyReference reference)
        {
            if (reference.TargetObject != null)
            {
                this.GenerateExpression(reference.TargetObject);
                if (reference.TargetObject is TypeReferenceExpression)
                {
                    Output.Write("::");
                }
                else
                {
                    TypeDescriptor descriptor = TypeContext.InferExpressionType(reference.TargetObject);
					if(descriptor != null && descriptor.IsValueKind)
                         Output.Write(".");
                    else
                         Output.Write("->");
                }
            }
            this.WriteIdentifier(reference.FieldName);
        }

        protected override void GenerateVariableReference(IdentifierExpression expression)
        {
           
             this.WriteIdentifier(expression.VariableName);
        }

        protected override void GenerateNameReference(NameReferenceExpression expression){
            
            this.WriteIdentifier(expression.Name);
        }

        /// <summary>
        /// Indexer access is written as a call to the Item property, giving x-&gt;Item[i, j] with
        /// the indices separated by commas. When there is no target object, nothing at all is
        /// written.
        /// </summary>
        protected override void GenerateIndexerAccess(DelegateInvokeExpression expression)
        {
            if (expression.TargetObject != null)
            {
                this.GenerateExpression(expression.TargetObject);
                Output.Write("->");
                Output.WriteName("Item");
                Output.Write("[");
                bool flag = true;
                foreach (CodeExpression codeexpression in expression.Indices)
                {
                    if (flag)
                        flag = false;
                    else
                        Output.Write(", ");

                    this.GenerateExpression(codeexpression);
                }
                Output.Write("]");
            }
        }

        /// <summary>
        /// A multi-dimensional index is written as a comma list inside one pair of brackets, such
        /// as a[i, j].
        /// </summary>
        protected override void GenerateArrayIndexer(ArrayIndexerExpression expression)
        {
             this.GenerateExpression(expression.TargetObject);
             Output.Write("[");
            bool flag = true;
            foreach (CodeExpression codeexpression in expression.Indices)
            {
                if (flag)
                    flag = false;
                else
                    Output.Write(", ");

                this.GenerateExpression(codeexpression);
            }
            Output.Write("]");
        }

        /// <summary>
        /// The snippet text is written as it is, without escaping or type inference.
        /// </summary>
        protected override void GenerateSnippetExpression(SnippetExpression expression)
        {
            Output.Write(expression.Value);
        }


        /// <summary>
        /// ResolveMethodArguments returns an array whose entry 0 is the return type and whose entry
        /// i holds the boxing flag for the i-th argument, counting from 1. The counter i below
        /// therefore starts at 1. A null result, meaning no candidate was found, writes every
        /// argument without boxing.
        /// </summary>
        protected override void GenerateMethodInvoke(IndexerExpression expression)
        {
              object[] objs = TypeContext.ResolveMethodArguments(expression);
              this.Emit(expression.Method);
              Output.Write("(");
              IEnumerator u = expression.Parameters.GetEnumerator();
              bool flag=true;
              int i = 1;
              while (u.MoveNext())
              {
                  if (flag)
                      flag = false;
                  else
                      Output.Write(", ");

                  // An argument is boxed only when its flag exists, is non-null and is true.
                  // Unknown argument types leave the flag null and the argument is written as it
                  // is.
                  if (objs != null && i < objs.Length && objs[i]!=null && (bool)objs[i])
                  {
                      Output.WriteKeyword("__box");
                      Output.Write("(");
                      this.Emit((CodeExpression)u.Current, Output, Options);
                      Output.Write(")");
                  }
                  else
                      this.Emit((CodeExpression)u.Current, Output, Options);
                  i++;
              }
              Output.Write(")");
        }

        /// <summary>
        /// Writes the target and separator followed by the method name. A binary target is
        /// parenthesised, so that (a + b)-&gt;M is not read as a + b-&gt;M.
        /// </summary>
        protected override void GenerateMethodReference(FieldReference reference)
        {
            if (reference.TargetObject != null)
            {
                if (reference.TargetObject is BinaryExpression)
                {
                    Output.Write("(");
                    this.GenerateExpression(reference.TargetObject);
                    Output.Write(")");
                }
                else
                {
                    this.GenerateExpression(reference.TargetObject);
                }
                

                TypeDescriptor descriptor = TypeContext.InferExpressionType(reference.TargetObject);
                // Type and base targets use "::", so a call through base becomes __super::M.
                if ((reference.TargetObject is TypeReferenceExpression) || (reference.TargetObject is BaseReferenceExpression))
                {
                    Output.Write("::");
                } else if (descriptor != null && descriptor.IsValueKind)
                {
                    Output.Write(".");
                }
                else
                {
                    Output.Write("->");
                }
                this.WriteIdentifier(reference.MethodName);
            }
            else
            {

                // A method name without a target may be dotted, and its dots become "::". For
                // example, System.Console.WriteLine becomes System::Console::WriteLine.
                StringBuilder sb = new StringBuilder(reference.MethodName);

                sb.Replace(".", "::");

                Output.WriteName(sb.ToString());
            }

        }
        /// <summary>
        /// The event is reached with "." on value-kind targets and "-&gt;" otherwise; "::" is never
        /// used here, even for a type target.
        /// </summary>
        protected override void GenerateMemberReference(EventReference reference)
        {
            if (reference.TargetObject != null)
            {
                this.GenerateExpression(reference.TargetObject);
                TypeDescriptor descriptor = TypeContext.InferExpressionType(reference.TargetObject);
                if (descriptor !=null && descriptor.IsValueKind)
                    Output.Write(".");
                else
                      Output.Write("->");
            }
            this.WriteIdentifier(reference.EventName);
        }

        /// <summary>
        /// The callee expression is optional; when it is null only the parenthesised argument list
        /// is written.
        /// </summary>
        protected override void GenerateMethodCall(MethodCallExpression expression)
        {
            if (expression.Method != null)
            {
                this.GenerateExpression(expression.Method);
            }
            Output.Write("(");
            this.GenerateExpressionList(expression.Parameters);
            Output.Write(")");
        }
        /// <summary>
        /// "new" is left out only for a resolved value type, so struct constructions become stack
        /// values. Reference types and unresolved types are allocated with new.
        /// </summary>
        protected override void GenerateConstructorCall(ConstructorCallExpression expression)
        {
            TypeDescriptor createdType = TypeContext.ResolveTypeReference(expression.CreateType);
            if (createdType == null || !createdType.IsValueKind)
            {
            Output.WriteKeyword("new ");
            }
            this.OutputType(expression.CreateType);
            Output.Write("(");
            this.GenerateExpressionList(expression.Parameters);
            Output.Write(")");
        }

        /// <summary>
        /// Uses the same escape set as QuoteString, wrapping the character in single quotes; for
        /// example, a newline becomes '\n'.
        /// </summary>
        private void WriteCharLiteral(char c)
        {
            Output.WriteLiteral("'");
            switch (c)
            {
                case '\r':
                    Output.WriteLiteral(@"\r");
                    break;

                case '\t':
                    Output.WriteLiteral(@"\t");
                    break;

                case '"':
                    Output.WriteLiteral("\\\"");
                    break;

                case '\'':
                    Output.WriteLiteral(@"\'");
                    break;

                case '\\':
                    Output.WriteLiteral(@"\\");
                    break;

                case '\0':
                    Output.WriteLiteral(@"\0");
                    break;

                case '\n':
                    Output.WriteLiteral(@"\n");
                    break;

                default:
                    Output.WriteLiteral(c.ToString());
                    break;
            }
            Output.WriteLiteral("'");
        }

        /// <summary>
        /// Refers to the setter parameter that GenerateProperty declares as value.
        /// </summary>
        protected override void GenerateValueReference(PropertyValueExpression expression)
        {
            Output.WriteKeyword("value");
        }

        protected override void GenerateThisReference(ThisReferenceExpression expression) 
        { 
            Output.WriteKeyword("this");
        }
        
        /// <summary>
        /// When suppressTerminator is set, only the expression is written, as required inside a for
        /// header.
        /// </summary>
        protected override void GenerateExpressionStatement(ExpressionStatement statement)
        {
            this.GenerateExpression(statement.Expression);
            if (!suppressTerminator)
                Output.WriteLine(";");
        }

        /// <summary>
        /// Writes a pre-tested while loop with its body indented one level.
        /// </summary>
        protected override void GenerateWhileLoop(DoWhileStatement statement)
        {
            Output.WriteKeyword("while ");
            Output.Write("(");
            this.GenerateExpression(statement.Condition);
            Output.Write(")");
            WriteOpeningBrace();
            Indent = Indent + 1;
            GenerateStatements(statement.Statements);
            Indent = Indent - 1;
            Output.WriteLine("}");
        }

        // Generates source code for an iteration statement.
        protected override void GenerateForLoop(DoLoopStatement statement)
        {
            // Clause statements are written inline. Suppressing terminators keeps their own ";"
            // and line break out, and an indent of zero keeps them from being indented mid-line.
            // Both settings are restored before the body is generated.
            suppressTerminator = true;
            Output.WriteKeyword("for ");
            Output.Write("(");
            int num1 = Indent;
            Indent = 0;
            this.Emit(statement.InitStatement);
            Output.Write("; ");
            this.GenerateExpression(statement.TestExpression);
            Output.Write("; ");
            this.Emit(statement.IncrementStatement);
            Output.Write(")");
            Indent = num1;
            this.WriteOpeningBrace();
            suppressTerminator = false;
            Indent = Indent + 1;
            GenerateStatements(statement.Statements);
            Indent = Indent - 1;
            Output.WriteLine("}");
        }

        /// <summary>
        /// With no expression this writes a bare "throw;", which rethrows the current exception
        /// inside a catch block.
        /// </summary>
        protected override void GenerateThrowStatement(ThrowStatement statement)
        {
            Output.WriteKeyword("throw");
            if (statement.ToThrow != null)
            {
                Output.Write(" ");
                this.GenerateExpression(statement.ToThrow);
            }
            Output.WriteLine(";");
        }


        /// <summary>
        /// Doc comments get "///" and others get "//". Embedded line breaks are continued by
        /// ConvertToCommentEscapes so that each continuation line is still commented.
        /// </summary>
        protected override void GenerateComment(CodeComment codecomment)
        {
            string value = ConvertToCommentEscapes(codecomment.Text);

            if (codecomment.DocComment)
               Output.WriteComment("/// ");
            else
                Output.WriteComment("// ");
            
            Output.WriteComment(value);
            Output.WriteLine();
        }

        /// <summary>
        /// After every line break it appends "//", so that multi-line text stays commented. "\r\n"
        /// counts as one break, and a lone "\r", U+2028 and U+2029 each count as one too. For
        /// example, "a\r\nb" becomes "a\r\n//b".
        /// </summary>
        private static string ConvertToCommentEscapes(string value)
        {
            StringBuilder stringBuilder = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];

                // Characters up to and including '\n' are handled here: a newline gets "//" after
                // it, and all other characters in this range are left out of the result.
                if (c <= '\n')
                {
                    if (c != 0 && c == '\n')
                    {
                        stringBuilder.Append("\n//");
                    }
                    continue;
                }

                if (c == '\r')
                {
                    // A CR directly followed by LF is copied as one break, and i is advanced past
                    // the LF so that it is not handled a second time.
                    if (i < (value.Length - 1) && value[i + 1] == '\n')
                    {
                        stringBuilder.Append("\r\n//");
                        i++;
                    }
                    else
                    {
                        stringBuilder.Append("\r//");
                    }
                    continue;
                }

                switch (c)
                {
                    case '\u2028':
                        stringBuilder.Append("\u2028//");
                        break;
                    case '\u2029':
                        stringBuilder.Append("\u2029//");
                        break;
                    default:
                        stringBuilder.Append(value[i]);
                        break;
                }
            }

            return stringBuilder.ToString();
        }
        protected override void GenerateReturnStatement(ReturnStatement statement)
        {
            Output.WriteKeyword("return");
            if (statement.Expression != null)
            {
                Output.Write(" ");
                this.GenerateExpression(statement.Expression);
            }
            Output.WriteLine(";");
        }

        /// <summary>
        /// Writes both branches with their bodies indented one level. The else part is written only
        /// when FalseStatements is non-empty.
        /// </summary>
        protected override void GenerateIfStatement(IfStatement statement)
        {
            Output.WriteKeyword("if ");
            Output.Write("(");
            this.GenerateExpression(statement.Condition);
            Output.Write(")");
            WriteOpeningBrace();
            Indent = Indent + 1;
            GenerateStatements(statement.TrueStatements);
            Indent = Indent - 1;
            if (statement.FalseStatements.Count > 0)
            {
                Output.Write("}");
                // ElseOnClosing puts "else" on the same line as the closing brace ("} else");
                // otherwise "else" starts on its own line.
                if (Options.ElseOnClosing)
                {
                    Output.Write(" ");
                }
                else
                {
                    Output.WriteLine();
                }
                Output.WriteKeyword("else");
                WriteOpeningBrace();
                Indent = Indent + 1;
                GenerateStatements(statement.FalseStatements);
                Indent = Indent - 1;
            }
            Output.WriteLine("}");
        }

        /// <summary>
        /// Writes try, one catch clause per entry in CatchClauses and an optional __finally block.
        /// Each new clause closes the previous block with "}" and follows the same ElseOnClosing
        /// line rule.
        /// </summary>
        protected override void GenerateTryCatch(TryCatchStatement statement)
        {
            Output.WriteKeyword("try");
            WriteOpeningBrace();
            Indent = Indent + 1;
            GenerateStatements(statement.TryStatements);
            Indent = Indent - 1;
            CatchClauseCollection catchclauses = statement.CatchClauses;
            if (catchclauses.Count > 0)
            {
                System.Collections.IEnumerator enumerator = catchclauses.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Output.Write("}");
                    if (Options.ElseOnClosing)
                    {
                        Output.Write(" ");
                    }
                    else
                    {
                        Output.WriteLine();
                    }
                    CatchClause catchparameter = (CatchClause)enumerator.Current;
                    Output.WriteKeyword("catch ");
                    Output.Write("(");
                    this.OutputType(catchparameter.CatchExceptionType);
                    // The caught exception is declared as a pointer, such as "catch
                    // (System::Exception * e)", because managed exceptions are reference types.
                    this.WriteIdentifier(" *");
                    this.WriteIdentifier(catchparameter.LocalName);
                    Output.Write(")");
                    WriteOpeningBrace();
                    Indent = Indent + 1;
                    this.GenerateStatements(catchparameter.Statements);
                    Indent = Indent - 1;
                }
            }
            FinallyBlock StatementFinally = statement.FinallyStatements;
            if (StatementFinally.Count > 0)
            {
                Output.Write("}");
                if (Options.ElseOnClosing)
                {
                    Output.Write(" ");
                }
                else
                {
                    Output.WriteLine();
                }
                // The finally block uses the __finally keyword.
                Output.WriteKeyword("__finally");
                WriteOpeningBrace();
                Indent = Indent + 1;
                this.GenerateStatements(StatementFinally);
                Indent = Indent - 1;
            }
            Output.WriteLine("}");
        }


        /// <summary>
        /// Writes the operator and right-hand side of an assignment. Called after the left-hand
        /// side has already been written, it folds a = a op b into a compound operator. Because
        /// Subtract, Divide and Modulus do not commute, they fold only when the target is the left
        /// operand. For example, a = a + 1 gives "++", a = 5 + a gives " += 5", a = a - b gives "
        /// -= b", and a = b - a is written as " = (b - a)".
        /// </summary>
        private void WriteAssignmentOperator(AssignmentExpression assignment)
        {
           BinaryExpression binary = assignment.Right as BinaryExpression;
		   BaseExpression exp=null;
			if (binary != null)
			{
				if (binary.Left.IsEquivalentTo(assignment.Left))
				{
					exp = binary.Right;
				}
				else
					if (binary.Right.IsEquivalentTo(assignment.Left)
						&& binary.Operator != BinaryOperatorType.Subtract
						&& binary.Operator != BinaryOperatorType.Divide
						&& binary.Operator != BinaryOperatorType.Modulus)
				{
					exp = binary.Left;
				}
			}
			// exp is set only when one operand equals the target, so in this branch binary is
			// always non-null as well.
			if (exp != null && binary != null)
			{
				switch (binary.Operator)
				{
					case BinaryOperatorType.Add:
						PrimitiveExpression increment = exp as PrimitiveExpression;
						// Only an increment equal to the boxed int 1 becomes "++"; any other value
						// falls through to " += value".
						if (increment != null && increment.Value.Equals(1))
						{
							Output.Write("++");
							break;
						}
						Output.Write(" += ");
						GenerateAssignedValue(assignment.Left,exp);
						break;
					case BinaryOperatorType.Subtract:
						PrimitiveExpression decrement = exp as PrimitiveExpression;
						if (decrement != null && decrement.Value.Equals(1))
						{
							Output.Write("--");
							break;
						}
						Output.Write(" -= ");
						GenerateAssignedValue(assignment.Left,exp);
						break;
					case BinaryOperatorType.BitwiseAnd:
						Output.Write(" &= ");
						GenerateAssignedValue(assignment.Left,exp);
						break;
					case BinaryOperatorType.ExclusiveOr:
						Output.Write(" ^= ");
						GenerateAssignedValue(assignment.Left,exp);
						break;
					case BinaryOperatorType.BitwiseOr:
						Output.Write(" |= ");
						GenerateAssignedValue(assignment.Left,exp);
						break;
					case BinaryOperatorType.Multiply:
						Output.Write(" *= ");
						GenerateAssignedValue(assignment.Left,exp);
						break;
					case BinaryOperatorType.Divide:
						Output.Write(" /= ");
						GenerateAssignedValue(assignment.Left, exp);
						break;
					case BinaryOperatorType.Modulus:
						Output.Write(" %= ");
						GenerateAssignedValue(assignment.Left,exp);
						break;
					// For any other operator, such as a comparison, no compound form exists and
					// the whole right-hand side is assigned.
					default:
						Output.Write(" = ");
						GenerateAssignedValue(assignment.Left, assignment.Right);
						break;
				}
			}
			else
			{
                Output.Write(" = ");
                GenerateAssignedValue(assignment.Left, assignment.Right);
			}
        }

        /// <summary>
        /// A property target is written as its owner, a separator and the property name, where the
        /// separator follows the same "::", "." and "-&gt;" rule as property references. Any other
        /// target is written as a normal expression. WriteAssignmentOperator then supplies the
        /// operator and value.
        /// </summary>
        protected override void GenerateAssignmentStatement(AssignmentExpression assignment)
        {
            if (assignment.Left is PropertyReferenceExpression)
            {
                PropertyReferenceExpression property=(PropertyReferenceExpression)assignment.Left;
                if (property.TargetObject != null)
                {
                    this.GenerateExpression(property.TargetObject);

                    if (property.TargetObject is TypeReferenceExpression)
                    {
                        Output.Write("::");
                    }
                    else
                    {
                        TypeDescriptor descriptor = TypeContext.InferExpressionType(property.TargetObject);
					    if(descriptor != null && descriptor.IsValueKind)
						     Output.Write(".");
					    else
						     Output.Write("->");
                    }
                }
                this.WriteIdentifier(property.PropertyName);
               
                WriteAssignmentOperator(assignment);
            }
            else
            {
                this.GenerateExpression(assignment.Left);
                WriteAssignmentOperator(assignment);
            }
            
            // suppressTerminator lets an assignment be used as a for-loop clause without ";" and a
            // line break.
            if (!suppressTerminator)
                Output.WriteLine(";");
        }

        /// <summary>
        /// Boxes the value when the target's inferred type is a reference and the value's type is a
        /// value type. For example, assigning 5 to an Object field writes __box(5).
        /// </summary>
        private void GenerateAssignedValue(CodeExpression target, CodeExpression value)
        {
            if (this.NeedsBoxing(target, value))
            {
                Output.WriteKeyword("__box");
                Output.Write("(");
                this.GenerateExpression(value);
                Output.Write(")");
                return;
            }
            this.GenerateExpression(value);
        }

        /// <summary>
        /// Same boxing rule as GenerateAssignedValue, but the target type is given directly; array
        /// initializers use this to box each element against the element type.
        /// </summary>
        private void GenerateElementValue(TypeDescriptor targetType, CodeExpression codeexpression)
        {
            if (this.NeedsBoxing(targetType, codeexpression))
            {
                Output.WriteKeyword("__box");
                Output.Write("(");
                this.GenerateExpression(codeexpression);
                Output.Write(")");
                return;
            }
            this.GenerateExpression(codeexpression);
        }

        private bool NeedsBoxing(CodeExpression target, CodeExpression value)
        {
            return this.NeedsBoxing(TypeContext.InferExpressionType(target), TypeContext.InferExpressionType(value));
        }

        private bool NeedsBoxing(TypeDescriptor targetType, CodeExpression value)
        {
            return this.NeedsBoxing(targetType, TypeContext.InferExpressionType(value));
        }

        /// <summary>
        /// Boxing is required only when both types are known, the target is not a value kind and
        /// the value is. If either type is unknown, nothing is boxed.
        /// </summary>
        private bool NeedsBoxing(TypeDescriptor targetType, TypeDescriptor valueType)
        {
            if (targetType != null && valueType != null && !targetType.IsValueKind && valueType.IsValueKind)
                return true;

            return false;
        }

        /// <summary>
        /// Subscribes a handler with "+=" and uses the same separator rule as member references,
        /// including "::" for static events on a type.
        /// </summary>
        protected override void GenerateAddAssignment(AddAssignment statement)
        {
            if (statement.Event.TargetObject != null)
            {
                this.GenerateExpression(statement.Event.TargetObject);
                TypeDescriptor descriptor = TypeContext.InferExpressionType(statement.Event.TargetObject);
                if (statement.Event.TargetObject is TypeReferenceExpression)
                {
                    Output.Write("::");
                }
                else
                {
                    if (descriptor != null && descriptor.IsValueKind)
                        Output.Write(".");
                    else
                        Output.Write("->");
                }
            }
            this.WriteIdentifier(statement.Event.EventName);
            Output.Write(" += ");
            this.GenerateExpression(statement.Listener);
            Output.WriteLine(";");
        }

        /// <summary>
        /// Unsubscribes with "-=". The event reference itself is written through Emit, which means
        /// GenerateMemberReference.
        /// </summary>
        protected override void GenerateSubtractAssignment(RemoveHandlerStatement statement)
        {
            this.Emit(statement.Event);
            Output.Write(" -= ");
            this.GenerateExpression(statement.Listener);
            Output.WriteLine(";");
        }

        protected override void GenerateSnippetStatement(SnippetStatement statement)
        {
            Output.WriteLine(statement.Value);
        }

        protected override void GenerateGotoStatement(GotoStatement statement)
        {
            Output.WriteKeyword("goto ");
            Output.Write(statement.Label);
            Output.WriteLine(";");
        }

        /// <summary>
        /// The label is written one indent level to the left of the surrounding statements and the
        /// indent is then restored. A labelled statement, if present, follows on the next line.
        /// </summary>
        protected override void GenerateLabelStatement(LabelStatement statement)
        {
            Indent = Indent - 1;
            Output.Write(statement.Label);
            Output.WriteLine(":");
            Indent = Indent + 1;
            if (statement.Statement != null)
            {
                this.Emit(statement.Statement);
            }
        }

        /// <summary>
        /// Writes the typed name, an optional initializer and the terminator. With
        /// suppressTerminator set, it can act as a for-loop init clause.
        /// </summary>
        protected override void GenerateVariableDeclaration(VariableDeclarationStatement statement)
        {
            this.Emit(statement.Type, statement.Name);
            if (statement.InitExpression != null)
            {
                Output.Write(" = ");
                this.GenerateExpression(statement.InitExpression);
            }
            if (!suppressTerminator)
                Output.WriteLine(";");
        }

        protected override void WriteLinePragmaStart(CodeLinePragma codelinepragma) { }
        protected override void WriteLinePragmaEnd(CodeLinePragma codelinepragma) { }

        /// <summary>
        /// Events are declared only in pass 1 and are skipped inside delegates and enums. An
        /// explicit interface implementation gets no access label, and its name is prefixed with
        /// the interface name and a dot.
        /// </summary>
        protected override void GenerateEvent(CodeMemberEvent codememberevent, CodeTypeDeclaration codetypedeclaration)
        {
            if ((IsCurrentDelegate | IsCurrentEnum) || (generationPass == 2))
			{
				return;
			}
			if (codememberevent.PrivateImplementationType == null)
				OutputMemberAccessModifier(codememberevent.Attributes);
			if(codememberevent.CustomAttributes.Count > 0)
				this.GenerateAttributes(codememberevent.CustomAttributes);
			Output.WriteKeyword("__event ");
			string nm=codememberevent.Name;
			if(codememberevent.PrivateImplementationType != null)
				nm = codememberevent.PrivateImplementationType.BaseType + "." + nm;
			this.Emit(codememberevent.Type, nm);
			Output.WriteLine(";");
            return;
        }

        /// <summary>
        /// Ignores the writer and options it is given and writes the field through OutputField to
        /// the current Output.
        /// </summary>
        protected void GenerateFieldWithOptions(CodeMemberField codemember, CodeWriter writer, CodeGeneratorOptions options)
        {
            this.OutputField(codemember);
        } 

        /// <summary>
        /// Fields are written only in pass 1 and never in delegates or interfaces, because the
        /// class body already defines them.
        /// </summary>
        protected override void GenerateField(CodeMemberField codemember)
        {
            if ((IsCurrentDelegate | IsCurrentInterface) || (generationPass == 2))
            {
                return;
            }
            // In an enum, each field becomes a "Name = value," entry inside the enum body instead
            // of a typed declaration.
            if (IsCurrentEnum)
            {
                if (codemember.CustomAttributes.Count > 0)
                {
                    this.GenerateAttributes(codemember.CustomAttributes);
                }
                this.WriteIdentifier(codemember.Name);
                if (codemember.InitExpression != null)
                {
                    Output.Write(" = ");
                    this.GenerateExpression(codemember.InitExpression);
                }
                Output.WriteLine(",");
                return;
            }

            OutputMemberAccessModifier(codemember.Attributes);

            if (codemember.CustomAttributes.Count > 0)
            {
                this.GenerateAttributes(codemember.CustomAttributes);
            }
            // The member attributes are emitted (static or const through WriteFieldModifiers)
            // before the typed name.
            this.Emit(codemember.Attributes);
            this.Emit(codemember.Type, codemember.Name);

            if (codemember.InitExpression != null)
            {
                Output.Write(" = ");
                this.GenerateExpression(codemember.InitExpression);
            }
            Output.WriteLine(";");
        }

        protected override void GenerateSnippetMember(CodeSnippetTypeMember codesnippettypemember)
        {
            Output.Write(codesnippettypemember.Text);
        }

        /// <summary>
        /// Attributes are written inline and separated by spaces. The parameter's type is written
        /// as a pointer unless it is a struct or enum, and ref or out appends "&amp;" before the
        /// name.
        /// </summary>
        protected override void GenerateParameter(CodeParameterDeclarationExpression codeParameterDeclarationExpression)
        {
            if (codeParameterDeclarationExpression.CustomAttributes.Count > 0)
            {
                GenerateAttributes(codeParameterDeclarationExpression.CustomAttributes,null, true);
            }
            TypeDescriptor typeRef=TypeContext.ResolveTypeReference(codeParameterDeclarationExpression.Type);
            WritePointerType(codeParameterDeclarationExpression.Type,typeRef);

            OutputDirection(codeParameterDeclarationExpression.Direction);
            Output.Write(" ");
            this.WriteIdentifier(codeParameterDeclarationExpression.Name);
            WriteArrayRank(codeParameterDeclarationExpression.Type.ArrayRank);
        }     
        /// <summary>
        /// The entry point is written as "public static void Main()" with its body, in pass 1 only,
        /// and takes no parameters.
        /// </summary>
        protected override void GenerateEntryPoint(CodeEntryPointMethod codeentrypointmethod, CodeTypeDeclaration codetypedeclaration)
        {
            if (generationPass == 2)
                return;
            Output.WriteKeyword("public static void ");
            Output.WriteName("Main");
            Output.Write("()");
            WriteOpeningBrace();
            Indent = Indent + 1;
            GenerateStatements(codeentrypointmethod.Statements);
            Indent = Indent - 1;
            Output.WriteLine("}");
        }

        /// <summary>
        /// Forces pass 1 and emits a single method, which produces only its prototype.
        /// </summary>
        protected void GenerateMethodDeclarationPass(CodeMemberMethod codemethod, CodeTypeDeclaration codetypedeclaration, TextWriter textwriter, CodeGeneratorOptions codegeneratoroptions)
        {
            generationPass = 1;
            this.Emit(codemethod, codetypedeclaration);
        }
        /// <summary>
        /// In pass 1 this writes the prototype inside the class body; in pass 2 it writes an inline
        /// out-of-class definition. Before anything is written, a scope is pushed and the
        /// parameters and top-level locals are recorded, so that expressions in the signature and
        /// body resolve their types.
        /// </summary>
        protected override void GenerateMethod(CodeMemberMethod codemethod, CodeTypeDeclaration codetypedeclaration)
        {
            tempCounter = 0;
            // Interface members and abstract methods have no definition, so pass 2 skips them
            // before any scope is pushed.
            if ((generationPass == 2) && (IsCurrentInterface || (codemethod.Attributes & MemberAttributes.ScopeMask) == MemberAttributes.Abstract))
                return;
            TypeContext.PushScope();
            TypeContext.RecordParameters(codemethod.Parameters);
            TypeContext.RecordAssignments(codemethod.Statements);
            TypeDescriptor returnType = TypeContext.ResolveTypeReference(codemethod.ReturnType);
            // The return type is stored under a reserved name; InferExpressionType looks it up
            // when it meets a PropertyValueExpression.
            TypeContext.SetVariableType("__returnType__", returnType);

            if ((!IsCurrentInterface) && (generationPass == 1) && (codemethod.PrivateImplementationType == null))
                OutputMemberAccessModifier(codemethod.Attributes);

            if (codemethod.CustomAttributes.Count > 0 && generationPass == 1)
                GenerateAttributes(codemethod.CustomAttributes);

            if (codemethod.ReturnTypeCustomAttributes.Count > 0 && generationPass == 1)
                GenerateAttributes(codemethod.ReturnTypeCustomAttributes, "returnvalue: ");

            // Pass-2 definitions are written inline so the output can be included as a header. In
            // pass 1, scope modifiers such as static or virtual are written only for members that
            // are neither interface members nor explicit implementations.
            if (generationPass != 1)
            {
                Output.WriteKeyword("inline ");   
            }
            else if ((!IsCurrentInterface) && (codemethod.PrivateImplementationType == null))
            {
                        this.OutputMemberScopeModifier(codemethod.Attributes);   
             }
 
            
            WritePointerType(codemethod.ReturnType, returnType);

            Output.Write(" ");
            // Explicit implementations are named "Interface.Method". In pass 2, other methods are
            // qualified as "Outer::Inner::Method".
            if (codemethod.PrivateImplementationType != null)
            {
                Output.WriteName(codemethod.PrivateImplementationType.BaseType);
                Output.Write(".");
            }
            else if((generationPass==2) && (QualifiedTypeName != ""))
                Output.WriteName(QualifiedTypeName + "::");   

            this.WriteIdentifier(codemethod.Name);
            Output.Write("(");
            this.OutputParameters(codemethod.Parameters);
            Output.Write(")");
            WriteArrayRank(codemethod.ReturnType.ArrayRank);

            // A pass-1 prototype ends at ";". Pass 2 writes the body between braces.
            if (generationPass == 1)
            {
                Output.WriteLine(";");
                
            }
            else
            {
                // Abstract methods and interface members have no body; pass 2 returned before them.
                WriteOpeningBrace();
                Indent = Indent + 1;
                GenerateStatements(codemethod.Statements);
                Indent = Indent - 1;
                Output.WriteLine("}");
            }
            TypeContext.PopScope();
        }

        /// <summary>
        /// Properties become get_Name and set_Name accessor methods. Pass 1 declares them with
        /// __property inside the class, and pass 2 defines them inline as Qualified::get_Name and
        /// Qualified::set_Name. Each accessor records its own local declarations in its own scope,
        /// and all of those scopes sit inside one outer scope holding the parameters and the
        /// property type under "__returnType__".
        /// </summary>
        protected override void GenerateProperty(CodeMemberProperty codememberproperty, CodeTypeDeclaration codetypedeclaration)
        {
            TypeDescriptor returnType = TypeContext.ResolveTypeReference(codememberproperty.Type);
            TypeContext.PushScope();
            TypeContext.RecordParameters(codememberproperty.Parameters);
            TypeContext.SetVariableType("__returnType__" , returnType);

            if (generationPass == 1)
            {
                if (codememberproperty.HasGet)
                {
                    // The try/finally makes sure the getter's scope is popped even if generating
                    // the prototype throws, so the scope stack stays balanced.
                    try
                    {
                        TypeContext.PushScope();
                        this.TypeContext.RecordAssignments(codememberproperty.GetStatements);
                        if ((!this.IsCurrentInterface) && (codememberproperty.PrivateImplementationType == null))
                        {
                            OutputMemberAccessModifier(codememberproperty.Attributes);
                        }
                        if (codememberproperty.CustomAttributes.Count > 0)
                        {
                            this.GenerateAttributeList(codememberproperty.CustomAttributes, true);
                            this.Output.WriteLine();
                        }
                        // For example, a public String property Name declares a __property getter
                        // returning System::String * named get_Name() in pass 1.
                        this.Output.WriteKeyword(" __property ");
                        this.OutputMemberScopeModifier(codememberproperty.Attributes);
                        this.WritePointerType(codememberproperty.Type, returnType);

                        Output.WriteName(" get_" + codememberproperty.Name + "(");
                        this.OutputParameters(codememberproperty.Parameters);
                        this.Output.Write(")");
                        this.WriteArrayRank(codememberproperty.Type.ArrayRank);
                        this.Output.WriteLine(";");
                        
                    }
                    finally
                    {
                        this.TypeContext.PopScope();
                    }
                }
                if (codememberproperty.HasSet)
                {

                    this.TypeContext.PushScope();
                    this.TypeContext.RecordAssignments(codememberproperty.SetStatements);
                    if ((!this.IsCurrentInterface) && (codememberproperty.PrivateImplementationType == null))
                    {
                        OutputMemberAccessModifier(codememberproperty.Attributes);
                    }
                    if (codememberproperty.CustomAttributes.Count > 0)
                    {
                        this.GenerateAttributeList(codememberproperty.CustomAttributes, true);
                        this.Output.WriteLine();
                    }
                    this.Output.WriteKeyword(" __property ");
                    this.OutputMemberScopeModifier(codememberproperty.Attributes);
                    this.Output.WriteKeyword(" void ");
                    Output.WriteName("set_" + codememberproperty.Name + "(");

                    // The setter takes the indexer parameters first and then value. For example,
                    // an indexed property with one int parameter gives set_Item(int i, T * value).
                    this.OutputParameters(codememberproperty.Parameters);
                    if (codememberproperty.Parameters.Count > 0)
                        Output.Write(", ");

                    this.WritePointerType(codememberproperty.Type, returnType);
                    this.Output.WriteKeyword(" value");
                    this.WriteArrayRank(codememberproperty.Type.ArrayRank);
                    this.Output.WriteLine(");");
                    this.TypeContext.PopScope();
                }
            }
            else
            {

                if (codememberproperty.HasGet)
                {

                    this.TypeContext.PushScope();
                    this.TypeContext.RecordAssignments(codememberproperty.GetStatements);
                    this.Output.WriteKeyword("inline ");
                    this.WritePointerType(codememberproperty.Type, returnType);
                    // The getter definition is qualified with the enclosing type chain, such as
                    // "Outer::get_Name".
                    Output.WriteName(" " + QualifiedTypeName + "::get_" + codememberproperty.Name);
                    this.Output.Write("(");
                    this.OutputParameters(codememberproperty.Parameters);
                    this.Output.Write(")");
                    this.WriteArrayRank(codememberproperty.Type.ArrayRank);
                    this.WriteOpeningBrace();
                    this.Indent = this.Indent + 1;
                    this.GenerateStatements(codememberproperty.GetStatements);
                    this.Indent = this.Indent - 1;
                    this.Output.WriteLine("}");
                    this.TypeContext.PopScope();
                }
                if (codememberproperty.HasSet)
                {
                    TypeContext.PushScope();
                    TypeContext.RecordAssignments(codememberproperty.SetStatements);
                    this.Output.WriteKeyword("inline ");
                    Output.WriteName("void " + QualifiedTypeName + "::set_" + codememberproperty.Name);
                    this.Output.Write("(");
                    this.OutputParameters(codememberproperty.Parameters);
                    if (codememberproperty.Parameters.Count > 0)
                        Output.Write(", ");

                    this.WritePointerType(codememberproperty.Type, returnType);
                    this.Output.WriteKeyword(" value");
                    this.WriteArrayRank(codememberproperty.Type.ArrayRank);
                    this.Output.Write(")");
                    this.WriteOpeningBrace();
                    this.Indent = this.Indent + 1;
                    this.GenerateStatements(codememberproperty.SetStatements);
                    this.Indent = this.Indent - 1;
                    this.Output.WriteLine("}");
                    this.TypeContext.PopScope();
                }
               
            }

            this.TypeContext.PopScope();

            return;
        
        }
        /// <summary>
        /// Maps scope flags to C++ modifiers. Abstract is written as abstract, Static as static and
        /// Override as virtual. Final writes nothing, so the member stays non-virtual. Any other
        /// scope value makes Public and Family (protected) members virtual, while private and
        /// assembly members stay non-virtual.
        /// </summary>
        protected override void WriteMemberModifiers(MemberAttributes ma)
        {
            switch (ma & MemberAttributes.ScopeMask)
            {
                case MemberAttributes.Abstract:
                    Output.WriteKeyword("abstract ");
                    return;
                case MemberAttributes.Final:
                    break;

                case MemberAttributes.Static:
                    Output.WriteKeyword("static ");
                    return;

                case MemberAttributes.Override:
                    Output.WriteKeyword("virtual ");
                    return;
                default:
                    {
                        if (((ma & MemberAttributes.AccessMask) == MemberAttributes.Family) || ((ma & MemberAttributes.AccessMask) == MemberAttributes.Public))
                            Output.WriteKeyword("virtual ");

                        break;
                    }
            }
        }
        /// <summary>
        /// Only Static and Const produce a modifier ("static " or "const "); every other scope
        /// value writes nothing.
        /// </summary>
        protected override void WriteFieldModifiers(MemberAttributes ma)
        {
            switch (ma & MemberAttributes.ScopeMask)
            {
                case MemberAttributes.Static:
                    this.Output.WriteKeyword("static ");
                    return;
                case MemberAttributes.Const:
                    break;
                default:
                    return;
            }
            this.Output.WriteKeyword("const ");
        }


        /// <summary>
        /// The separator is "::" for a type target, "." for a value-kind target and "-&gt;"
        /// otherwise, including when the target's type cannot be inferred.
        /// </summary>
        protected override void GeneratePropertyReference(PropertyReferenceExpression expression)
        {
            if (expression.TargetObject != null)
            {
                this.GenerateExpression(expression.TargetObject);
                TypeDescriptor descriptor = TypeContext.InferExpressionType(expression.TargetObject);
                if (expression.TargetObject is TypeReferenceExpression)
                {
                    Output.Write("::");
                }
                else if(descriptor !=null && descriptor.IsValueKind)
                {
                    Output.Write(".");
                }
                else
                {
                        Output.Write("->");
                }
            }
            this.WriteIdentifier(expression.PropertyName);
        }

        /// <summary>
        /// Constructors are written only for classes and structs. Pass 1 writes the prototype
        /// "Name(params);", and pass 2 writes "inline Q::Name(params)", an optional base
        /// initializer and the body.
        /// </summary>
        protected override void GenerateConstructor(CodeConstructor codeconstructor, CodeTypeDeclaration codetypedeclaration)
        {
            if ((!IsCurrentClass) && (!IsCurrentStruct))
            {
                return;
            }
            TypeContext.PushScope();
            TypeContext.RecordParameters(codeconstructor.Parameters);
            if (generationPass == 1)
            {
                OutputMemberAccessModifier(codeconstructor.Attributes);
                if (codeconstructor.CustomAttributes.Count > 0)
                {
                    GenerateAttributes(codeconstructor.CustomAttributes);
                }

                WriteIdentifier(CurrentTypeName);
                Output.Write("(");
                OutputParameters(codeconstructor.Parameters);
                Output.WriteLine(");");
            }
            else
            {
                Output.WriteKeyword("inline ");
                Output.WriteName(QualifiedTypeName);  
                Output.Write("::");
                
                Output.WriteName(CurrentTypeName);  

                Output.Write("(");
                OutputParameters(codeconstructor.Parameters);

                Output.Write(")");
                CodeExpressionCollection baseArgs = codeconstructor.BaseConstructorArgs;
                CodeExpressionCollection chainedArgs = codeconstructor.ChainedConstructorArgs;
                // Base arguments become a member-initializer call on the first base type, such as
                // " : Base(x, y)".
                if (baseArgs.Count > 0)
                {
                    Output.Write(" : ");
                    try
                    {
                        // If reading the first base type throws, for example when the type has no
                        // base types or no enclosing declaration, the keyword base is written
                        // instead.
                        Output.WriteName(TypeContext.CurrentTypeDeclaration.BaseTypes[0].BaseType);  
                    }
                    catch
                    {
                        Output.WriteKeyword("base");
                    }
                    
                    Output.Write("(");
                    OutputExpressionList(baseArgs);
                    Output.Write(")");
                }
                WriteOpeningBrace();
                Indent = Indent + 1;
                // Chained-constructor arguments are written as a call to the same type's
                // constructor at the start of the body.
                if (chainedArgs.Count > 0)
                {
                    Output.WriteName(CurrentTypeName);
                    Output.Write("(");
                    OutputExpressionList(chainedArgs);
                    Output.WriteLine(");");
                }
                GenerateStatements(codeconstructor.Statements);
                Indent = Indent - 1;
                Output.WriteLine("}");
            }
            TypeContext.PopScope();
        }

        /// <summary>
        /// Static constructors are written with their body inside the class, and only
        /// GenerateTypeConstructors calls this, during pass 1.
        /// </summary>
        protected override void GenerateStaticConstructor(CodeTypeConstructor codetypeconstructor)
        {
            if ((!IsCurrentClass) && (!IsCurrentStruct))
            {
                return;
            }

            Output.WriteKeyword("static ");
            Output.WriteName(CurrentTypeName);
            Output.Write("()");
            WriteOpeningBrace();
            Indent = Indent + 1;
            GenerateStatements(codetypeconstructor.Statements);
            Indent = Indent - 1;
            Output.WriteLine("}");
        }

        /// <summary>
        /// Delegates are declared once, in pass 1. A public delegate gets "public " at top level or
        /// the access label "public: " when nested; other visibilities get no prefix.
        /// </summary>
        private void GenerateDelegate(CodeTypeDelegate codetypedelegate)
        {
            if (generationPass > 1)
                return;

            
            TypeAttributes mask = codetypedelegate.TypeAttributes & TypeAttributes.VisibilityMask;
            if (mask == TypeAttributes.Public)
            {
                if (!IsNested)
                {
                    Output.WriteKeyword("public ");
                }
                else
                {
                    Output.WriteKeyword("public: ");
                    }
            }

            Output.WriteKeyword("__delegate ");
            OutputType(codetypedelegate.ReturnType);
            Output.Write(" ");
            WriteIdentifier(codetypedelegate.Name);
            Output.Write("(");
            OutputParameters(codetypedelegate.Parameters);
            Output.Write(")");
            WriteArrayRank(codetypedelegate.ReturnType.ArrayRank);
            Output.WriteLine(";");
        }

        /// <summary>
        /// In pass 1 this opens the class body: visibility, attributes, type kind, name, base list,
        /// brace and nested forward declarations. In pass 2 it only appends the type name to
        /// qualifiedTypeName, which EndTypeDeclaration trims again.
        /// </summary>
        protected override void BeginTypeDeclaration(CodeTypeDeclaration codetypedeclaration)
        {
            typeTrailer = "";
            if (generationPass == 1)
            {

                // Handle public accessability as global scope instead of public within parent
                if (IsNested) // nested declaration
                {
                    WriteTypeVisibility(codetypedeclaration.TypeAttributes);
                }

                // For a nested type the access label comes before the attributes, while a
                // top-level type writes its attributes first and its visibility after them.
                if (codetypedeclaration.CustomAttributes.Count > 0)
                {
                    OutputAttributes(codetypedeclaration.CustomAttributes);
                    Output.WriteLine();
                }

                if (! IsNested) // not nested declaration
                {
                    WriteTypeVisibility(codetypedeclaration.TypeAttributes);
                }

                this.Emit(codetypedeclaration.TypeAttributes, codetypedeclaration.IsStruct, codetypedeclaration.IsEnum);
                WriteIdentifier(codetypedeclaration.Name);
                bool flag = true;
                // Each base is inherited publicly; the first is preceded by " : " and the others
                // by ", ".
                foreach (CodeTypeReference typeref in codetypedeclaration.BaseTypes)
                {
                    if (flag)
                    {
                        Output.Write(" : ");
                        flag = false;
                    }
                    else
                        Output.Write(", ");

                    Output.WriteKeyword("public ");
                    OutputType(typeref);
                }
                WriteOpeningBrace();
                Indent = Indent + 1;
                // Nested types are forward-declared at the start of the body so that members can
                // refer to them before their full declarations appear.
                GenerateNestedForwardDeclarations(codetypedeclaration);
            }
            else
            {
                // For example, entering Outer and then Inner gives qualifiedTypeName
                // "Outer::Inner".
                if (qualifiedTypeName == String.Empty)
                    qualifiedTypeName = codetypedeclaration.Name;
                else
                    qualifiedTypeName = qualifiedTypeName + "::" + codetypedeclaration.Name;

            }
        }
        /// <summary>
        /// In pass 2 this removes the last "::" segment of the qualified name. In pass 1, for any
        /// type other than a delegate, it outdents and closes the class body with "};" followed by
        /// typeTrailer.
        /// </summary>
        protected override void EndTypeDeclaration(CodeTypeDeclaration codetypedeclaration)
        {
            if (generationPass != 1)
            {
                // For example, "Outer::Inner" becomes "Outer", and "Outer" (no "::") becomes
                // empty.
                int i = QualifiedTypeName.LastIndexOf("::");
                if (i > 0)
                    qualifiedTypeName = qualifiedTypeName.Substring(0, i);
                else
                    qualifiedTypeName = "";

            }
            else
             if (!IsCurrentDelegate)
            {
                Indent = Indent - 1;
                Output.WriteLine("};");
                Output.Write(typeTrailer);
            }
            return;
        }

        /// <summary>
        /// A dotted namespace is opened as nested C++ namespaces, so "A.B" gives "namespace A
        /// {namespace B {". Only one indent level is added. An empty or null name writes nothing.
        /// </summary>
        protected override void GenerateNamespaceStart(CodeNamespace codenamespace)
        {
            if (codenamespace.Name != null && codenamespace.Name.Length > 0)
            {
                Output.WriteKeyword("namespace ");
                string[] names = codenamespace.Name.Split('.');
                for (int i = 0; i < names.Length; i++)
                {
                    if (i > 0)
                        Output.WriteKeyword(" {namespace ");

                    WriteIdentifier(names[i]);				
                }
                WriteOpeningBrace();
                Indent = Indent + 1;
            }
        }

        /// <summary>
        /// mscorlib.dll is added to the compile unit's referenced assemblies so that it is always
        /// among the #using lines. After the header lines and any assembly attributes, the
        /// namespaces are generated.
        /// </summary>
        protected override void GenerateCompileUnit(CodeCompileUnit codecompileunit)
        {
            codecompileunit.ReferencedAssemblies.Add("mscorlib.dll");
            Output.WriteComment("#pragma once \n");
            Output.WriteLine();
            foreach (string s in codecompileunit.ReferencedAssemblies)
            {
                Output.WriteKeyword("#using ");
                Output.Write("<");
                Output.Write(s);
                Output.WriteLine(">");
            }
            Output.WriteLine();

            // Assembly attributes each get an "assembly: " target in their own bracket block,
            // followed by a ";".
            if (codecompileunit.AssemblyCustomAttributes.Count > 0)
            {
                GenerateAttributes(codecompileunit.AssemblyCustomAttributes, "assembly: ");
                Output.WriteLine(";");
            }

           GenerateNamespaces(codecompileunit);
        }

        protected override void GenerateSnippetCompileUnit(CodeSnippetCompileUnit codesnippetcompileunit)
        {
            Output.WriteLine(codesnippetcompileunit.Value);
        }

        /// <summary>
        /// Closes one brace per dotted segment to match GenerateNamespaceStart; for example, "A.B"
        /// writes "}}". Only one indent level is removed.
        /// </summary>
        protected override void GenerateNamespaceEnd(CodeNamespace codenamespace)
        {
            if (codenamespace.Name != null && codenamespace.Name.Length > 0)
            {
                Indent = Indent - 1;
                for (int i = 0; i < codenamespace.Name.Split('.').Length; i++)
                    Output.Write("}");

                Output.WriteLine();
            }

        }

        /// <summary>
        /// Dots in the imported namespace become "::", so System.Text gives "using namespace
        /// System::Text;".
        /// </summary>
        protected override void GenerateNamespaceImport(CodeNamespaceImport codenamespaceimport)
        {
            Output.WriteKeyword("using namespace ");
            WriteIdentifier(codenamespaceimport.Namespace.Replace(".", "::"));
            Output.WriteLine(";");
        }
        /// <summary>
        /// Attribute blocks use square brackets, so a single attribute is written as [Name(args)].
        /// </summary>
        protected override void BeginAttributeBlock(CodeAttributeDeclarationCollection attributes)
        {
            Output.Write("[");
        }
        protected override void EndAttributeBlock(CodeAttributeDeclarationCollection attributes)
        {
            Output.Write("]");
        }

        private void GenerateAttributes(CodeAttributeDeclarationCollection attributes)
        {
            GenerateAttributes(attributes, null, false);
        }

        private void GenerateAttributes(CodeAttributeDeclarationCollection attributes, string value)
        {
           GenerateAttributes(attributes, value, false);
        }
        /// <summary>
        /// Each attribute goes into its own bracket block, optionally with a target prefix such as
        /// "returnvalue: ". softperiods separates blocks with a space, as for inline parameter
        /// attributes, instead of a line break. Names are converted with ToCppName and arguments
        /// are comma-separated.
        /// </summary>
        private void GenerateAttributes(CodeAttributeDeclarationCollection attributes, string value, bool softperiods)
        {

            if (attributes.Count == 0)
                return;

            IEnumerator attribute = attributes.GetEnumerator();

          while(attribute.MoveNext())
            {
                this.BeginAttributeBlock(attributes);
                if (value != null)
                    Output.Write(value);

                CodeAttributeDeclaration typeref1 = (CodeAttributeDeclaration)attribute.Current;
                Output.WriteName(ToCppName(typeref1.Name));

                if (typeref1.Arguments.Count > 0)
                {
                    Output.Write("(");
                    bool flag1 = true;
                    foreach (CodeAttributeArgument codeAttributeArgument in typeref1.Arguments)
                    {
                        if (flag1)
                            flag1 = false;
                        else
                            Output.Write(", ");

                        this.Emit(codeAttributeArgument);
                    }
                    Output.Write(")");
                }
                this.OutputAttributeBlockEnd(attributes);

                if (softperiods)
                    Output.Write(" ");
                else
                    Output.WriteLine();
           }
        }

        /// <summary>
        /// A feature set is supported only if every requested bit also appears in the fixed mask
        /// 0x1f7ffe; a request with any other bit returns false.
        /// </summary>
        protected override bool SupportsFeatures(GeneratorSupport generatorsupport)
        {
            return (((int)generatorsupport & 0x1f7ffe) == (int)generatorsupport);
        }

        /// <summary>
        /// Rejects null, empty and over-long (more than 1024 characters) names and any name
        /// containing a character above U+007F. Apart from that, it requires a keyword to be
        /// written with a leading '@'.
        /// </summary>
        protected override bool IsValidIdentifier(string s)
        {
            if (s == null || s.Length == 0 || s.Length > 1024)
                return false;

            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] > '\u007f')
                {
                    return false;
                }
            }

            // A leading '@' is stripped and the keyword check skipped, so "@class" is checked as
            // "class" by the language-independent rule alone.
            if (s[0] == '@')
            {
                s = s.Substring(1);
            }
            else if (IsKeyword(s))
            {
                return false;
            }
            return System.CodeDom.Compiler.CodeGenerator.IsValidLanguageIndependentIdentifier(s);
        }

        // Gets the valid identifier or the prefixed identifier if reserved.
        protected override string EscapeKeyword(string s)
        {
            // Keywords get an underscore prefix; for example, "class" becomes "_class", while
            // other names are returned as they are.
            if (IsKeyword(s))
            {
                return "_" + s;
            }
            return s;
        }

        /// <summary>
        /// Keywords are wrapped in __identifier(...); for example, "delete" becomes
        /// "__identifier(delete)".
        /// </summary>
        protected override string EscapeIdentifier(string s)
        {
            if (IsKeyword(s))
            {
                return "__identifier(" + s + ")";
            }
            return s;
        }

        /// <summary>
        /// An empty name becomes System::Void. Nested-type "+" and namespace "." separators both
        /// become "::", so "System.Collections.Hashtable" gives "System::Collections::Hashtable"
        /// and "Outer+Inner" gives "Outer::Inner".
        /// </summary>
        private string ToCppName(string s)
        {
            if (s.Length == 0)
            {
                s = "System::Void";
            }
            else
            {
                s = s.Replace("+", "::");
                s = s.Replace(".", "::");
            }

            return s;
        }

        /// <summary>
        /// An array reference yields only its element type's name, because the brackets are written
        /// separately by WriteArrayRank. A resolvable type uses the descriptor's full name, and an
        /// unresolvable one uses its BaseType text. Both are converted with ToCppName.
        /// </summary>
        protected override string GetTypeName(CodeTypeReference typeref)
        {
            string list;

            if (typeref.ArrayElementType != null)
            {
                list = this.GetTypeOutput(typeref.ArrayElementType);
            }
            else
            {
                TypeDescriptor descriptor = TypeContext.ResolveTypeReference(typeref);

                if (descriptor == null)
                    list = this.ToCppName(typeref.BaseType);
                else
                    list = this.ToCppName(descriptor.FullName);
            }
            return list;
        }

        // Checks whether the bracing style is set to C
        protected virtual void WriteOpeningBrace()
        {
            // The "C" bracing style puts the brace on its own line; every other style appends " {"
            // to the current line.
            if (Options.BracingStyle == "C")
            {
                Output.WriteLine();
                Output.WriteLine("{");
            }
            else
            {
                Output.WriteLine(" {");
            }
        }
        /// <summary>
        /// Pushes a scope bound to the type so that field and method lookups inside it search this
        /// declaration, and makes it the current class.
        /// </summary>
        internal virtual void BeginTypeScope(CodeTypeDeclaration codetypedeclaration)
        {
            TypeContext.PushScope();
            TypeContext.EnterTypeScope(codetypedeclaration);
            CurrentClass = codetypedeclaration;
        }

        /// <summary>
        /// Pops the scope pushed by BeginTypeScope; the two calls must stay paired.
        /// </summary>
        internal virtual void EndTypeScope()
        {
            TypeContext.PopScope();
        }


        /// <summary>
        /// Fixes the member order for both passes: delegates, nested types, fields, snippets,
        /// static constructors, constructors, methods, properties and events. Nested types recurse
        /// through Emit, so each pass visits the whole type tree.
        /// </summary>
        protected override void GenerateType(CodeTypeDeclaration codetypedeclaration)
        {
            BeginTypeScope(codetypedeclaration);
            this.Emit(codetypedeclaration.Comments);
            this.BeginTypeDeclaration(codetypedeclaration);
            GenerateDelegates(codetypedeclaration);
            GenerateNestedTypes(codetypedeclaration);
            GenerateFields(codetypedeclaration);
            GenerateSnippetMembers(codetypedeclaration);
            GenerateTypeConstructors(codetypedeclaration);
            GenerateConstructors(codetypedeclaration);
            GenerateMethods(codetypedeclaration);
            GenerateProperties(codetypedeclaration);
            GenerateEvents(codetypedeclaration);
            GenerateTypeEnd(codetypedeclaration);
            EndTypeScope();
        }


        /// <summary>
        /// Static constructors are written only in pass 1, with their bodies inline in the class.
        /// </summary>
        private void GenerateTypeConstructors(CodeTypeDeclaration codetypedeclaration)
        {
            if (generationPass == 1)
            {
                System.Collections.IEnumerator enumerator = codetypedeclaration.Members.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current is CodeTypeConstructor)
                    {
                        CurrentMember = (CodeTypeMember)enumerator.Current;

                        if (Options.BlankLinesBetweenMembers)
                            Output.WriteLine();

                        this.Emit(CurrentMember.Comments);
                        CodeTypeConstructor code1 = (CodeTypeConstructor)enumerator.Current;
                        if (code1.LinePragma != null)
                            OutputLinePragmaStart(code1.LinePragma);

                        GenerateStaticConstructor(code1);

                        if (code1.LinePragma != null)
                            OutputLinePragmaEnd(code1.LinePragma);

                    }
                }
            }
        }

        /// <summary>
        /// Runs in both passes; GenerateConstructor decides between prototype and definition.
        /// </summary>
        private void GenerateConstructors(CodeTypeDeclaration codetypedeclaration)
        {
            System.Collections.IEnumerator enumerator = codetypedeclaration.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is CodeConstructor)
                {
                    CurrentMember = (CodeTypeMember)enumerator.Current;

                    if (Options.BlankLinesBetweenMembers)
                        Output.WriteLine();

                    this.Emit(CurrentMember.Comments);
                    CodeConstructor code1 = (CodeConstructor)enumerator.Current;
                    if (code1.LinePragma != null)
                        OutputLinePragmaStart(code1.LinePragma);

                    this.Emit(code1, codetypedeclaration);

                    if (code1.LinePragma != null)
                        OutputLinePragmaEnd(code1.LinePragma);

                }
            }
            return;
        }

        /// <summary>
        /// Runs in both passes, but GenerateEvent writes nothing in pass 2.
        /// </summary>
        private void GenerateEvents(CodeTypeDeclaration codetypedeclaration)
        {
            System.Collections.IEnumerator enumerator = codetypedeclaration.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is CodeMemberEvent)
                {
                    CurrentMember = (CodeTypeMember)enumerator.Current;

                    if (Options.BlankLinesBetweenMembers)
                        Output.WriteLine();

                    this.Emit(CurrentMember.Comments);
                    CodeMemberEvent code1 = (CodeMemberEvent)enumerator.Current;
                    if (code1.LinePragma != null)
                        OutputLinePragmaStart(code1.LinePragma);

                    this.Emit(code1, codetypedeclaration);

                    if (code1.LinePragma != null)
                        OutputLinePragmaEnd(code1.LinePragma);
                }
            }
            return;
        }


        /// <summary>
        /// Fields go through OutputField, and GenerateField then skips pass 2.
        /// </summary>
        private void GenerateFields(CodeTypeDeclaration codetypedeclaration)
        {
            System.Collections.IEnumerator enumerator = codetypedeclaration.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is CodeMemberField)
                {
                    CurrentMember = (CodeTypeMember)enumerator.Current;
                    if (Options.BlankLinesBetweenMembers)
                        Output.WriteLine();

                    this.Emit(CurrentMember.Comments);

                    CodeMemberField code1 = (CodeMemberField)enumerator.Current;
                    if (code1.LinePragma != null)
                        OutputLinePragmaStart(code1.LinePragma);

                    this.OutputField(code1);

                    if (code1.LinePragma != null)
                        OutputLinePragmaEnd(code1.LinePragma);
                }
            }
            return;
        }

        /// <summary>
        /// Snippet members are copied only in pass 1, so their text appears inside the class body.
        /// </summary>
        private void GenerateSnippetMembers(CodeTypeDeclaration codetypedeclaration)
        {
            if (generationPass == 2)
                return;
            System.Collections.IEnumerator enumerator = codetypedeclaration.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is CodeSnippetTypeMember)
                {
                    CurrentMember = (CodeTypeMember)enumerator.Current;
                    if (Options.BlankLinesBetweenMembers)
                        Output.WriteLine();

                    this.Emit(CurrentMember.Comments);

                    CodeSnippetTypeMember code1 = (CodeSnippetTypeMember)enumerator.Current;
                    if (code1.LinePragma != null)
                        OutputLinePragmaStart(code1.LinePragma);

                    this.GenerateSnippetMember(code1);

                    if (code1.LinePragma != null)
                        OutputLinePragmaEnd(code1.LinePragma);

                }
            }
        }

        /// <summary>
        /// Constructors and type constructors are excluded because they have their own generators.
        /// An entry point goes through its own Emit overload.
        /// </summary>
        private void GenerateMethods(CodeTypeDeclaration codetypedeclaration)
        {
            System.Collections.IEnumerator enumerator = codetypedeclaration.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if ((enumerator.Current is CodeMemberMethod) && (!(enumerator.Current is CodeTypeConstructor)) && (!(enumerator.Current is CodeConstructor)))
                {
                    CurrentMember = (CodeTypeMember)enumerator.Current;
                    if (Options.BlankLinesBetweenMembers)
                        Output.WriteLine();

                    this.Emit(CurrentMember.Comments);

                    CodeMemberMethod code1 = (CodeMemberMethod)enumerator.Current;
                    if (code1.LinePragma != null)
                        OutputLinePragmaStart(code1.LinePragma);

                    if (enumerator.Current is CodeEntryPointMethod)
                        this.Emit((CodeEntryPointMethod)enumerator.Current, codetypedeclaration);
                    else
                        this.Emit(code1, codetypedeclaration);

                    if (code1.LinePragma != null)
                        OutputLinePragmaEnd(code1.LinePragma);
                }
            }
            return;
        }


        /// <summary>
        /// IsNested is raised around the loop so that public delegates get the "public: " label
        /// form.
        /// </summary>
        private void GenerateDelegates(CodeTypeDeclaration codetypedeclaration)
        {
            System.Collections.IEnumerator enumerator = codetypedeclaration.Members.GetEnumerator();
            IsNested = true;

            while (enumerator.MoveNext())
            {
                if (enumerator.Current is CodeTypeDelegate)
                {
                    if (Options.BlankLinesBetweenMembers)
                        Output.WriteLine();

                    GenerateDelegate((CodeTypeDelegate)enumerator.Current);
                }
            }

            IsNested = false;
        }

        /// <summary>
        /// Raising the depth marks each nested declaration as nested, which selects the label-style
        /// visibility in BeginTypeDeclaration.
        /// </summary>
        private void GenerateNestedTypes(CodeTypeDeclaration codetypedeclaration)
        {
            System.Collections.IEnumerator enumerator = codetypedeclaration.Members.GetEnumerator();
            IsNested = true;
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is CodeTypeDeclaration && !(enumerator.Current is CodeTypeDelegate))
                {
                    if (Options.BlankLinesBetweenMembers)
                        Output.WriteLine();

                    CodeTypeDeclaration code1 = (CodeTypeDeclaration)enumerator.Current;
                    this.Emit(code1, this.Output, this.Options);
                }
            }
            IsNested = false;
        }

        /// <summary>
        /// Writes the namespace header, imports, "using namespace System;" and forward declarations
        /// of all top-level types, then generates every type twice. Pass 1 produces the class
        /// bodies and pass 2 the inline definitions, and the temporary counter is reset between
        /// them.
        /// </summary>
        protected override void GenerateNamespace(CodeNamespace codenamespace)
        {
            TypeContext.PushScope();
            TypeContext.EnterNamespaceScope(codenamespace);
            this.Emit(codenamespace.Comments);
            OutputNamespaceStart(codenamespace);
            GenerateNamespaceImports(codenamespace);
            Output.WriteLine();
            Output.WriteKeyword("using namespace ");
            Output.WriteName("System");
            Output.Write(";");
            Output.WriteLine();
            GenerateForwardDeclarations(codenamespace);
	        Output.WriteLine();
            // The passes must run in this order: pass 2 definitions require the class declarations
            // written in pass 1.
            generationPass = 1;		
            GenerateTypes(codenamespace);
	        generationPass = 2;
	        tempCounter = 0;
	        GenerateTypes(codenamespace);
            OutputNamespaceEnd(codenamespace);
            TypeContext.PopScope();
        }

        /// <summary>
        /// Runs in both passes; GenerateProperty writes prototypes in pass 1 and definitions in
        /// pass 2.
        /// </summary>
        private void GenerateProperties(CodeTypeDeclaration codetypedeclaration)
        {
            System.Collections.IEnumerator enumerator = codetypedeclaration.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is CodeMemberProperty)
                {
                    CurrentMember = (CodeTypeMember)enumerator.Current;
                    if (Options.BlankLinesBetweenMembers)
                        Output.WriteLine();

                    this.Emit(CurrentMember.Comments);

                    CodeMemberProperty code1 = (CodeMemberProperty)enumerator.Current;
                    if (code1.LinePragma != null)
                        OutputLinePragmaStart(code1.LinePragma);

                    this.Emit(code1, codetypedeclaration);

                    if (code1.LinePragma != null)
                        OutputLinePragmaEnd(code1.LinePragma);

                }
            }
        }


        /// <summary>
        /// The statement is generated in its own writer set, so any lines it hoists are placed
        /// directly before it instead of before the enclosing list.
        /// </summary>
        protected override void GenerateScopedStatement(ExitStatement statement)
        {
            PushWriters();
            base.Emit(statement);

            WriteLines(PopWriters());
        }

        /// <summary>
        /// Opens a scope holding the list's top-level local declarations and captures the output
        /// with PushWriters. As a result, preWriter lines produced anywhere in the list, such as
        /// array temporaries, come before the list's statements, and postWriter lines come after
        /// them.
        /// </summary>
        protected override void GenerateStatements(System.Collections.IEnumerable ie)
        {
            TypeContext.PushScope();
            TypeContext.RecordAssignments(ie);
            this.PushWriters();
            System.Collections.IEnumerator enumerator = ie.GetEnumerator();
            while (enumerator.MoveNext())
            {
                this.Emit(
                    (CodeStatement)enumerator.Current,
                    this.Output, this.Options);
            }

            WriteLines(PopWriters());
            TypeContext.PopScope();
        }

        protected override void GenerateAttributeBlock(CodeAttributeDeclarationCollection attributes)
        {
            GenerateAttributeList(attributes, false);
        }

        /// <summary>
        /// Writes all attributes in one bracket block separated by commas. With inline set, each
        /// attribute is prefixed with "property: ". Dotted and nested names become "::" paths, and
        /// arguments are added only when there are some.
        /// </summary>
        protected virtual void GenerateAttributeList(CodeAttributeDeclarationCollection attributes, bool inline)
        {

            if (attributes.Count == 0)
                return;

            this.BeginAttributeBlock(attributes);

            bool firstarg = true;
            foreach (CodeAttributeDeclaration typeref in attributes)
            {
                if (firstarg)
                    firstarg = false;
                else
                    WriteSegment(", ");

                if (inline)
                    Output.WriteKeyword("property: ");

                StringBuilder stringbuilder = new StringBuilder(typeref.Name);

                stringbuilder = stringbuilder.Replace("+", "::");
                stringbuilder = stringbuilder.Replace(".", "::");


                Output.WriteName(stringbuilder.ToString());
                bool first = true;
                foreach (CodeAttributeArgument codeAttributeArgument in typeref.Arguments)
                {
                    if (first)
                    {
                        Output.Write("(");
                        first = false;
                    }
                    else
                        Output.Write(", ");

                    this.Emit(codeAttributeArgument);
                }
                if (!first)
                {
                    Output.Write(")");
                }                 
            }
            this.OutputAttributeBlockEnd(attributes);
        }

        /// <summary>
        /// Like GenerateAttributeList, but adds addvar as one more entry after the attributes, with
        /// a comma only when attributes came before it. The block is written even when the
        /// collection is empty.
        /// </summary>
        protected void GenerateAttributeListWithText(CodeAttributeDeclarationCollection attributes, string addvar)
        {
            BeginAttributeBlock(attributes);
            bool flag = true;
            if (attributes.Count > 0)
            {
                foreach (CodeAttributeDeclaration attdec in attributes)
                {
                    if (flag)
                        flag = false;
                    else
                        WriteSegment(", ");

                    StringBuilder stringbuilder = new StringBuilder(attdec.Name);

                    stringbuilder = stringbuilder.Replace("+", "::");
                    stringbuilder = stringbuilder.Replace(".", "::");


                    Output.WriteName(stringbuilder.ToString());
                    bool flag2 = true;
                    foreach (CodeAttributeArgument attarg in attdec.Arguments)
                    {
                        if (flag2)
                        {
                            Output.Write("(");
                            flag2 = false;
                        }
                        else
                            Output.Write(", ");

                        Emit(attarg);
                    }

                    if (!flag2)
                    {
                        Output.Write(")");
                    }
                }
            }
            if (addvar != "")
            {
                if (flag)
                {
                    flag = false;
                }
                else
                    Output.Write(", ");

                Output.Write(addvar);
            }
            OutputAttributeBlockEnd(attributes);
        }




        /// <summary>
        /// A named argument is written as Name=value; a positional one as just its value.
        /// </summary>
        protected override void GenerateAttributeArgument(CodeAttributeArgument codeattributeargument)
        {
            if (codeattributeargument.Name != null && codeattributeargument.Name.Length > 0)
            {
                this.WriteIdentifier(codeattributeargument.Name);
                Output.Write("=");
            }

           this.Emit(codeattributeargument.Value, Output, Options);
        }

        /// <summary>
        /// Both ref and out become a C++ reference marker "&amp;"; other directions write nothing.
        /// </summary>
        protected override void GenerateFieldDirection(FieldDirection fieldDirection)
        {
            switch (fieldDirection)
            {
                case FieldDirection.Ref:
                    Output.Write("&");
                    return;

                case FieldDirection.Out:
                    Output.Write("&");
                    return;

            }
        }

        /// <summary>
        /// Writes an access label ending in ":". Family maps to "protected: ", Assembly to "public
        /// private: " and FamilyOrAssembly to "public protected: ". An unlisted access value writes
        /// nothing.
        /// </summary>
        protected override void GenerateAccessModifier(MemberAttributes ma)
        {
            switch (ma & MemberAttributes.AccessMask )
            {
                case MemberAttributes.Family:
                    Output.WriteKeyword("protected: ");
                    return;

                case MemberAttributes.FamilyAndAssembly:
                    Output.WriteKeyword("protected private: ");
                    return;

                case MemberAttributes.FamilyOrAssembly:
                    Output.WriteKeyword("public protected: ");
					return;


                case MemberAttributes.Assembly:
                    Output.WriteKeyword("public private: ");
					return;

                case MemberAttributes.Private:
                    Output.WriteKeyword("private: ");
                    return;

                case MemberAttributes.Public:
                    Output.WriteKeyword("public: ");
					return;

            }
        }


        /// <summary>
        /// Public and nested-public types get "public ", and nested-private types get "private ".
        /// Other visibilities write nothing. When nested and a keyword was written, ": " follows so
        /// that it reads as an access label.
        /// </summary>
        private void WriteTypeVisibility(TypeAttributes ta)
        {
            bool f = false;
            
            switch (ta & TypeAttributes.VisibilityMask)
            {
                case TypeAttributes.Public:
                case TypeAttributes.NestedPublic:
                    Output.WriteKeyword("public ");
                    f = true;
                    break;

                case TypeAttributes.NestedPrivate:
                    Output.WriteKeyword("private ");
                    f = true;
                    break;
            }

            if (IsNested)
                {
                    if (f)
                        Output.Write(": ");
                }
        }

        /// <summary>
        /// Struct and enum declarations become "__value struct " and "__value enum ". All other
        /// types get "__gc " followed by either "interface " or optional "sealed " and "abstract "
        /// and then "class ". For example, a sealed class gives "__gc sealed class ".
        /// </summary>
        protected override void GenerateTypeKind(TypeAttributes ta, bool flag, bool flag1)
        {
            if (flag)
            {
                    Output.WriteKeyword("__value struct ");
                    return;
            }
            else
                if (flag1)
                {
                    Output.WriteKeyword("__value enum ");
                    return;
                }
            
            else
                Output.WriteKeyword("__gc ");
            
            switch (ta & TypeAttributes.ClassSemanticsMask)
            {
                case TypeAttributes.Interface:
                    Output.WriteKeyword("interface ");
					break;

                default:
                {
                     
                    if ((ta & TypeAttributes.Sealed) == TypeAttributes.Sealed)
                    {
                        Output.WriteKeyword("sealed ");
                    }

                    if ((ta & TypeAttributes.Abstract) == TypeAttributes.Abstract)
                    {
                        Output.WriteKeyword("abstract ");
                    }

                    Output.WriteKeyword("class ");
                    break;
                     
                }
       }
   }

        /// <summary>
        /// Writes a declaration such as "System::String * name[]". The pointer star depends on the
        /// resolved type, and the brackets on the rank.
        /// </summary>
        protected override void GenerateTypedName(CodeTypeReference typeref, string s)
        {
            TypeDescriptor descriptor = TypeContext.ResolveTypeReference(typeref);
            WritePointerType(typeref,descriptor);
            Output.Write(" ");
            WriteIdentifier(s);
            WriteArrayRank(typeref.ArrayRank);
        }
        // Generates code for an expression list.

        protected virtual void GenerateExpressionList(ExpressionCollection expressions)
        {
            GenerateExpressionCollection(expressions, false);
        }

        /// <summary>
        /// The extra indent level only affects continuation lines, which appear when
        /// newLineSeparated puts each item after a line break.
        /// </summary>
        protected virtual void GenerateExpressionCollection(ExpressionCollection expressions, bool newLineSeparated)
        {
            bool flag = true;
            System.Collections.IEnumerator enumerator = expressions.GetEnumerator();
            Indent = Indent + 1;

            while (enumerator.MoveNext())
            {
                if (flag)
                    flag = false;
                else
                {
                    if (newLineSeparated)
                        WriteSegment(",");
                    else
                        Output.Write(", ");
                }
                this.Emit((CodeExpression)enumerator.Current, Output, Options);
            }
            Indent = Indent - 1;
        }

        /// <summary>
        /// Identity and value equality both map to "==" because comparing managed pointers compares
        /// identity. Operators not listed here write nothing.
        /// </summary>
        protected override void GenerateOperator(BinaryOperatorType bo)
        {
            switch (bo)
            {
                case BinaryOperatorType.Add:
                    Output.Write("+");
                    return;
                case BinaryOperatorType.Subtract:
                    Output.Write("-");
                    return;
                case BinaryOperatorType.Multiply:
                    Output.Write("*");
                    return;
                case BinaryOperatorType.Divide:
                    Output.Write("/");
                    return;
                case BinaryOperatorType.Modulus:
                    Output.Write("%");
                    return;
                case BinaryOperatorType.Assign:
                    Output.Write("=");
                    return;
                case BinaryOperatorType.IdentityInequality:
                    Output.Write("!=");
                    return;
                case BinaryOperatorType.IdentityEquality:
                    Output.Write("==");
                    return;
                case BinaryOperatorType.ValueEquality:
                    Output.Write("==");
                    return;
                case BinaryOperatorType.BitwiseOr:
                    Output.Write("|");
                    return;
                case BinaryOperatorType.BitwiseAnd:
                    Output.Write("&");
                    return;
                case BinaryOperatorType.BooleanOr:
                    Output.Write("||");
                    return;
                case BinaryOperatorType.BooleanAnd:
                    Output.Write("&&");
                    return;
                case BinaryOperatorType.LessThan:
                    Output.Write("<");
                    return;
                case BinaryOperatorType.LessThanOrEqual:
                    Output.Write("<=");
                    return;
                case BinaryOperatorType.GreaterThan:
                    Output.Write(">");
                    return;
                case BinaryOperatorType.GreaterThanOrEqual:
                    Output.Write(">=");
                    return;
            }
        }

        /// <summary>
        /// Lists of more than 15 parameters put each parameter on its own line, indented three
        /// extra levels; for example, 16 parameters give 16 continuation lines. Shorter lists stay
        /// on one line.
        /// </summary>
        protected override void GenerateParameters(CodeParameterDeclarationExpressionCollection codeParameterDeclarationExpressionCollection)
        {
            bool flag = true;
            bool multiline = codeParameterDeclarationExpressionCollection.Count > 15;
            if (multiline)
                Indent = Indent + 3;

            System.Collections.IEnumerator enumerator = codeParameterDeclarationExpressionCollection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                CodeParameterDeclarationExpression code1 = (CodeParameterDeclarationExpression)enumerator.Current;
                if (flag)
                    flag = false;
                else
                    Output.Write(", ");

                if (multiline)
                    WriteSegment("");

                this.GenerateExpression(code1);
            }
            if (multiline)
            {
                Indent = Indent - 3;
            }
        }

        /// <summary>
        /// Every binary expression is fully parenthesised. When either operand is itself binary, a
        /// line break comes before the operator. Only the outermost such expression adds three
        /// indent levels, using inBinaryWrap, and it removes them again when done. For example, (a
        /// + b) * c is written as "((a + b)", a line break, then "* c)".
        /// </summary>
        protected override void GenerateBinaryOperation(BinaryExpression bo)
        {
            bool flag = false;

            Output.Write("(");
            this.GenerateExpression(bo.Left);
            Output.Write(" ");
            if (((bo.Left is BinaryExpression)) || ((bo.Right is BinaryExpression)))
            {
                if (!inBinaryWrap)
                {
                    flag = true;
                    inBinaryWrap = true;
                    Indent = Indent + 3;

                }
                WriteSegment("");

            }
            this.GenerateOperator(bo.Operator);
            Output.Write(" ");
            this.GenerateExpression(bo.Right);
            Output.Write(")");
            if (flag)
            {
                Indent = Indent - 3;
                inBinaryWrap = false;
            }
        }

        protected override void WriteSegment(string s)
        {
            Output.WriteLine(s);
        }

        /// <summary>
        /// Only the inner expression is written, because GenerateBinaryOperation already
        /// parenthesises every binary expression.
        /// </summary>
        protected override void GenerateParenthesizedExpression(ParenthesizedExpression bo)
        {
            this.GenerateExpression(bo.Expression);
        }

        /// <summary>
        /// Writes a literal for each supported runtime type. Null becomes 0, strings become managed
        /// S"..." literals, integer types are written in invariant culture, and enums become
        /// qualified member names. Any other type, such as an unsigned integer other than byte,
        /// falls through to the exception.
        /// </summary>
        protected override void GeneratePrimitive(PrimitiveExpression primitive)
        {
            if (primitive.Value == null)
            {
                Output.WriteKeyword(NullLiteral);
                return;
            }
            if (primitive.Value is string)
            {

                // The S prefix makes a managed String literal, and QuoteString repeats it on every
                // 80-character continuation piece.
                Output.WriteLiteral(
   "S" + this.FormatStringLiteral((string)primitive.Value));
                return;
            }
            if (primitive.Value is char)
            {
                this.WriteCharLiteral((char)primitive.Value);
                return;
            }
            if (primitive.Value is byte)
            {
                Output.WriteNumber(((byte)primitive.Value).ToString(CultureInfo.InvariantCulture));
                return;
            }
            if (primitive.Value is short)
            {

                Output.WriteNumber(((short)primitive.Value).ToString(CultureInfo.InvariantCulture));
                return;
            }
            if (primitive.Value is int)
            {
                Output.WriteNumber(((int)primitive.Value).ToString(CultureInfo.InvariantCulture));
                return;
            }
            if (primitive.Value is long)
            {
                Output.WriteNumber(((long)primitive.Value).ToString(CultureInfo.InvariantCulture));
                return;
            }
            if (primitive.Value is float)
            {
                this.Emit((float)primitive.Value);
                return;
            }
            if (primitive.Value is double)
            {
                this.Emit((double)primitive.Value);
                return;
            }
            if (primitive.Value is decimal)
            {
                this.Emit((decimal)primitive.Value);
                return;
            }
            if (primitive.Value is bool)
            {
                if ((bool)primitive.Value)
                {
                    Output.WriteKeyword("true");
                    return;
                }
                Output.WriteKeyword("false");
                return;
            }
            // An enum value becomes its type path with "::" plus the member name; for example, a
            // nested enum A.B+Color's Red gives A::B::Color::Red.
            if (primitive.Value.GetType().IsEnum)
            {
                string types = primitive.Value.GetType().FullName;
                types = types.Replace("+", "::");
                types = types.Replace(".", "::");

                Output.WriteName(types + "::" + primitive.Value.ToString());
                return;
            }
            // The exception message names the value's runtime type through
            // InvalidPrimitiveTypeMessage.
            throw new ArgumentException(string.Format(
   InvalidPrimitiveTypeMessage, primitive.Value.GetType().ToString()));
        }

        protected override void GenerateDouble(double d)
        {
            // The "R" round-trip format keeps full precision, so the written value parses back to
            // the same double.
            Output.WriteNumber(d.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// "F" is appended only when a decimal point appears, so 1.5f gives 1.5F while 2f gives
        /// plain 2.
        /// </summary>
        protected override void GenerateFloat(float f)
        {
            string v = f.ToString(CultureInfo.InvariantCulture);
            Output.WriteNumber(v);
            if (v.IndexOf(".") >= 0)
                Output.WriteNumber("F");
        }

        /// <summary>
        /// "L" is appended only when a decimal point appears; for example, 1.25m gives 1.25L and 3m
        /// gives 3.
        /// </summary>
        protected override void GenerateDecimal(decimal d)
        {
            string v = d.ToString(CultureInfo.InvariantCulture);
            Output.WriteNumber(v);
            if (v.IndexOf(".") >= 0)
                Output.WriteNumber("L");
        }

        /// <summary>
        /// A type used as an expression is written with its array brackets, for example as the
        /// target of a static member access.
        /// </summary>
        protected override void GenerateTypeReferenceExpression(TypeReferenceExpression expression)
        {
            OutputType(expression.Type);
            WriteArrayRank(expression.Type.ArrayRank);
        }

        /// <summary>
        /// An array type is written as its pointer element type plus brackets, such as
        /// __typeof(System::String *[]); other types are written as plain types.
        /// </summary>
        protected override void GenerateTypeOf(TypeOfExpression expression)
        {
            Output.WriteKeyword("__typeof(");
            if (expression.Type.ArrayRank > 0)
            {
                this.WritePointerType(expression.Type, TypeContext.ResolveTypeReference(expression.Type));
                this.WriteArrayRank(expression.Type.ArrayRank);
            }
            else
            {
                this.OutputType(expression.Type);

            }
            Output.Write(")");
        }

        protected override void GenerateCommentStatement(CommentStatement statement)
        {
            OutputComment(statement.Comment);
        }

        protected override void GenerateCommentStatements(CodeCommentStatementCollection csc)
        {
            foreach (CommentStatement code1 in csc)
            {
                this.Emit(code1);
            }
        }

        // Generates an equal number of opening and closing brackets.
        private string GetArrayBrackets(int i)
        {
            // Fills the array two characters at a time, so a rank of 2 gives "[][]" and a rank of
            // 0 gives an empty string.
            char[] tChChs = new char[2 * i];
            int num1 = 0;

            while (num1 < (2 * i))
            {
                tChChs[num1++] = '[';
                tChChs[num1++] = ']';
            }

            return new string(tChChs);
        }

        // Generate {{"[", "]"}, ..., {"[", "]"}} following a type name.
        private void WriteArrayRank(int i)
        {
            // A rank of 0 or less writes nothing.
            if (i > 0)
            {
                Output.Write(GetArrayBrackets(i));
            }
        }
        /// <summary>
        /// Each nested type, but not delegates, is forward-declared with the nesting depth raised,
        /// so its visibility is written as an access label.
        /// </summary>
        private void GenerateNestedForwardDeclarations(CodeTypeDeclaration codetypedeclaration)
        {
            System.Collections.IEnumerator enumerator = codetypedeclaration.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if ((enumerator.Current is CodeTypeDeclaration) && !(enumerator.Current is CodeTypeDelegate))
                {
                        IsNested = true;
                        GenerateForwardDeclaration((CodeTypeDeclaration)enumerator.Current);
                        IsNested = false;
                }
            }
            return;
        }


        /// <summary>
        /// Each top-level type of the namespace is declared once without a body, such as "public
        /// __gc class Name;", so that later declarations can refer to any of them.
        /// </summary>
        private void GenerateForwardDeclarations(CodeNamespace codenamespace)
        {
            foreach (CodeTypeDeclaration typdec in codenamespace.Types)
            {
                WriteTypeVisibility(typdec.TypeAttributes);
                this.Emit(typdec.TypeAttributes, typdec.IsStruct, typdec.IsEnum);
                WriteIdentifier(typdec.Name);
                Output.WriteLine(";");

            }
            return;
        }
        private void GenerateForwardDeclaration(CodeTypeDeclaration codetypedeclaration)
        {
            WriteTypeVisibility(codetypedeclaration.TypeAttributes);
            this.Emit(codetypedeclaration.TypeAttributes, codetypedeclaration.IsStruct, codetypedeclaration.IsEnum);
            WriteIdentifier(codetypedeclaration.Name);
            Output.WriteLine(";");
        }

        /// <summary>
        /// Every expression and every operator is reported as supported; an unknown operator simply
        /// writes nothing in GenerateOperator.
        /// </summary>
        public override bool CanGenerateExpression(ExpressionNode expression)
        {
            return true;
        }

        public override bool CanGenerateOperator(BinaryOperatorType operatorType)
        {
            return true;
        }

        protected override void GenerateBreakStatement(BreakStatement statement)
        {
            Output.WriteKeyword("break");
            Output.WriteLine(";");
        }

        /// <summary>
        /// The case list is generated as a statement list. The default label gets its statements
        /// one indent level deeper and is written only when DefaultStatements is non-empty.
        /// </summary>
        protected override void GenerateSwitchStatement(SelectStatement statement)
        {
            Output.WriteKeyword("switch ");
            Output.Write("(");
            this.GenerateExpression(statement.Expression);
            Output.Write(")");
            WriteOpeningBrace();
            Indent = Indent + 1;

            this.GenerateStatements(statement.Cases);
            if (statement.DefaultStatements.Count > 0)
            {
                Output.WriteKeyword("default:");

                Indent = Indent + 1;
                this.GenerateStatements(statement.DefaultStatements);
                Indent = Indent - 1;

            }
            Indent = Indent - 1;
            Output.WriteLine("}");
        }

        /// <summary>
        /// The case body is indented one level and followed by a blank line. No break is added, so
        /// fall-through depends on the statements given.
        /// </summary>
        protected override void GenerateCaseStatement(CaseStatement statement)
        {
            Output.WriteKeyword("case ");
            this.GenerateExpression(statement.Value);
            Output.WriteLine(":");
            Indent = Indent + 1;

            this.GenerateStatements(statement.Statements);
            Indent = Indent - 1;
            Output.WriteLine();
        }

        protected override JalveVex.ILOMD.LanguageType Language { get { return JalveVex.ILOMD.LanguageType.MCPP; } }

        /// <summary>
        /// Fills Keywords with plain C++ reserved words and the managed and Microsoft-specific
        /// double-underscore keywords. An existing table is reused and its entries are overwritten,
        /// not duplicated.
        /// </summary>
        protected override void RegisterKeywords()
        {
            string[] reservedWordsArray = new string[] {
"auto",
"bool",
"break",
"case",
"catch",
"char",
"class",
"const",
"const_cast",
"continue",
"default",
"delete",
"do",
"double",
"dynamic_cast",
"else",
"enum",
"explicit",
"extern",
"false",
"float",
"for",
"friend",
"goto",
"if",
"inline",
"int",
"interface",
"long",
"mutable",
"namespace",
"new",
"operator",
"pascal",
"private",
"protected",
"public",
"reinterpret_cast",
"return",
"short",
"signed",
"sizeof",
"static",
"static_cast",
"struct",
"super",
"switch",
"this",
"throw",
"true",
"try",
"typedef",
"typeid",
"typename",
"union",
"unsigned",
"using",
"virtual",
"void",
"volatile",
"wchar_t",
"while",
"wmain",
"xalloc",
"__abstract",
"__alignof",
"__asm",
"__assume",
"__based",
"__box",
"__cdecl",
"__declspec",
"__delegate",
"__event",
"__except",
"__fastcall",
"__finally",
"__forceinline",
"__gc",
"__if_exists",
"__if_not_exists",
"__inline",
"__int16",
"__int32",
"__int64",
"__int8",
"__interface",
"__leave",
"__multiple_inheritance",
"__nogc",
"__noop",
"__pascal",
"__pin",
"__pragma",
"__property",
"__ptr64",
"__sealed",
"__serializable",
"__single_inheritance",
"__stdcall",
"__super",
"__transient",
"__try",
"__try_cast",
"__unaligned",
"__uuidof",
"__value",
"__virtual_inheritance"};

            // Each keyword maps to the same placeholder object; the words themselves are the keys.
            object objVal=new object();
            if (Keywords == null)
            {
                Keywords = new Hashtable(reservedWordsArray.Length);
            }
            foreach (string wd in reservedWordsArray)
            {
                Keywords[wd] = objVal;
            }
        }
    
		
	  // Holds the name and signature of a candidate method.
		internal partial class MethodCandidate
		{
			/// <summary>
			/// Caches the name in name on first read, taking it from the runtime method if there is
			/// one, otherwise from the code method, and returning null when neither is set.
			/// </summary>
			public string TypeName
			{
				get
				{
					if(name != null)
						return name;
					else
						if(method != null)
					{
						name = method.Name;
						return name;
					}
					else
						if(codeMethod==null)
						return null;

					name = codeMethod.Name;
					return name;
				}
			
			}
			

			/// <summary>
			/// Builds and caches an array whose entry 0 is the return type and whose entries 1 to n
			/// are the parameter types. For example, int F(string s) gives [Int32, String].
			/// ResolveMethodArguments compares argument n with entry n+1.
			/// </summary>
			public TypeDescriptor[]  ParameterTypes
			{
				get
				{
					if(parameterTypes != null)
						return parameterTypes;

					if(method != null) 
					{ 
							int length = method.GetParameters().GetLength(0);
							parameterTypes = new TypeDescriptor[length+1];

							// For a runtime method every entry wraps the reflected Type directly,
							// so none of them is ever null.
							parameterTypes[0]=new TypeDescriptor( method.ReturnType);

							if (length > 0)							
							{ 
								// arguments
								System.Collections.IEnumerator enumerator = method.GetParameters().GetEnumerator();
								int int2=1;
								while(enumerator.MoveNext())
									parameterTypes[int2++]=new TypeDescriptor( ((ParameterInfo)enumerator.Current).ParameterType);
							}

							return parameterTypes;
					}
					else 
						if(codeMethod == null)
						return null;


						// For a code method the types are resolved through
						// TypeContextStack.Current, so they depend on the scope active when this
						// property is first read. Unresolved parameter types remain null.
						int length1 = codeMethod.Parameters.Count;
						parameterTypes = new TypeDescriptor[length1 + 1];
						parameterTypes[0] = TypeContextStack.Current.ResolveTypeReference( codeMethod.ReturnType);

						if (length1 > 0)
						{
							System.Collections.IEnumerator enumerator1 = codeMethod.Parameters.GetEnumerator();
							int int3 = 1;
							while (enumerator1.MoveNext())
								parameterTypes[int3++] = TypeContextStack.Current.InferExpressionType((CodeExpression)enumerator1.Current);
						}
						return parameterTypes;


				}
			}


			/// <summary>
			/// Wraps a reflected method; ParameterTypes reads its signature from reflection.
			/// </summary>
			public MethodCandidate(MethodInfo m)
			{
				method = m;
			} 


			/// <summary>
			/// Wraps a declared method; ParameterTypes resolves its signature against the current
			/// type context.
			/// </summary>
			public MethodCandidate(CodeMemberMethod m)
			{
				codeMethod = m;
			}
		}

		// Describes a type, either a runtime type or a declared one.
		internal partial class TypeDescriptor
		{

			/// <summary>
			/// Array rank added to the underlying type. A rank above zero makes the descriptor an
			/// array reference regardless of its element type.
			/// </summary>
			public int ArrayRank
			{
				get
				{
					return arrayRank;
				}

				set
				{
					arrayRank = value;
				}

			}

			/// <summary>
			/// Returns the runtime type's full name, or the dotted path that
			/// TypeResolver.RegisterType stored in UserData, or the declaration's plain name. It
			/// returns "Unknown" when the descriptor wraps neither a runtime type nor a
			/// declaration.
			/// </summary>
			public string FullName
			{
				get
				{
					if (runtimeType != null)
					{
						return runtimeType.FullName;
					}
					if (declaration == null)
					{
						return "Unknown";
					}
					if(declaration.UserData["FullName"]!=null)
						return (string)declaration.UserData["FullName"];
					return declaration.Name;
				}
			}


			/// <summary>
			/// The unqualified name, used where no namespace path is needed; "Unknown" when there
			/// is no underlying type.
			/// </summary>
			public string ShortName
			{
				get
				{

						if (runtimeType != null)
							return runtimeType.Name;


						if (declaration != null)
							return declaration.Name;

						return "Unknown";
				}
			}

			public Type RuntimeType
			{
				get
				{
					return runtimeType;
				}
			}


			public CodeTypeDeclaration Declaration
			{
				get
				{
					return declaration;
				}
			}

	
			// True IF THIS IS A VALUE TYPE
			public bool IsValueKind
			{
				get
				{
					// Arrays are always references, even arrays of structs. Beyond that, a runtime
					// type is a value kind when it is a value type, and a declaration when it is a
					// struct or enum.
					if(arrayRank>0)
						return false;

					if(runtimeType!=null)
						return runtimeType.IsValueType;						

					if(declaration==null)
						return false;

					return declaration.IsStruct || declaration.IsEnum;
				}
			}


			/// <summary>
			/// True for a non-zero ArrayRank or for a runtime type that is itself an array type.
			/// </summary>
			public bool IsArrayType
			{
				get
				{
					if(ArrayRank > 0)
						return true;

					if(runtimeType == null)
						return false;

					return runtimeType.IsArray;						

				}
			}

			/// <summary>
			/// Unlike IsValueKind this ignores the rank. WritePointerType uses it to leave off the
			/// star on an element type, even when array brackets follow.
			/// </summary>
			public bool IsStructOrEnum
			{
				get
				{
					if (runtimeType != null)						
						return runtimeType.IsValueType;
					
					if (declaration == null)
						return false;

					return declaration.IsStruct || declaration.IsEnum;
				}
			}

			/// <summary>
			/// Only interfaces report true. Lookups that walk base types stop at them, because they
			/// cannot be searched for fields.
			/// </summary>
			public bool IsInterfaceType
			{
				get
				{
					if(runtimeType!=null)						
						return runtimeType.IsInterface;						
					
					return declaration != null && declaration.IsInterface;
				}
			}

			/// <summary>
			/// Copies the underlying type, declaration and rank, so that rank changes on the copy
			/// do not affect the original.
			/// </summary>
			public TypeDescriptor(TypeDescriptor type) 
			{
				arrayRank = 0;
				runtimeType = type.runtimeType;
				declaration = type.declaration;
				arrayRank = type.arrayRank;
			}

			/// <summary>
			/// Same underlying type with a replaced rank; ResolveTypeReference uses it to add array
			/// dimensions to an element type.
			/// </summary>
			public TypeDescriptor(TypeDescriptor type, int rank) 
			{
				arrayRank = 0;
				runtimeType = type.runtimeType;
				declaration = type.declaration;
				arrayRank = rank;
			}

			public TypeDescriptor(Type runtimeType) 
			{
				arrayRank = 0;
				this.runtimeType = runtimeType;
				declaration = null;
			}

			public TypeDescriptor(CodeTypeDeclaration declaredType) 
			{
				arrayRank = 0;
				declaration = declaredType;
				runtimeType = null;
			}


			// type assignment check.
			// 0 == no
			// 1 == this is more derived type of [type], assignment implicit
			// 3 = identical types.
			        
			public ConversionRank ConversionRankTo(TypeDescriptor type)
			{
				// The result is built from flags: tNeedsBox records a value-to-reference
				// conversion, and tISSUBTYPE or tISEQUAL records the relation. A null target gives
				// 0.
				if (type == null)
					return 0;

				ConversionRank nRes = 0;
				// The boxing flag is worked out first and combined into a subtype result below;
				// for example, int to Object gives tNeedsBox together with tISSUBTYPE.
				if (IsValueKind && !type.IsValueKind)
					nRes = ConversionRank.tNeedsBox;

				// Any two array descriptors count as equal, whatever their element types.
				if(IsArrayType && type.IsArrayType)
					return ConversionRank.tISEQUAL;
				
				// Runtime types match a runtime target only. Equality, a class subtype or an
				// implemented interface (matched by name) count as compatible, and everything else
				// gives 0.
				if(runtimeType!=null)
				{
					if (type.runtimeType == null)
						return 0;

					if(type.runtimeType.Equals(runtimeType))
						return ConversionRank.tISEQUAL;

					if(type.runtimeType.IsClass)
					{
						if(runtimeType.IsSubclassOf(type.runtimeType))
						{
							return nRes | ConversionRank.tISSUBTYPE;
						}
						else
							return 0;
					}
					else
						if(type.runtimeType.IsInterface)
					{
						
						if(runtimeType.GetInterface(type.runtimeType.Name)!=null)
							return nRes | ConversionRank.tISSUBTYPE;
						else
							return 0;
					}
					else
						return 0;


				}
				else
					if(declaration!=null)
				{
					// A declared type with no bases can only match its own full name. Otherwise
					// each base that can be resolved is checked recursively, and the last non-zero
					// result wins.
					if(declaration.BaseTypes.Count==0)
					{
						if(FullName==type.FullName)
							return ConversionRank.tISEQUAL;
						else
							return 0;
					}


					ConversionRank nResult=0;
					ConversionRank nResult2=0;
					foreach(CodeTypeReference t in declaration.BaseTypes)
					{
						TypeDescriptor bt=TypeContextStack.Current.ResolveTypeReference(t);
						if(bt==null)
							continue;

						if(bt.FullName==type.FullName)
						{
							nResult2 = nRes | ConversionRank.tISSUBTYPE;
						}
						nResult=bt.ConversionRankTo(type);
						if(nResult!=(0))
						{
							nResult2 = nRes | nResult;
						}

					}
					return nResult2;
				}

				// nameref
				return 0;
			}

			/// <summary>
			/// For example, "System.Int32, Value" or "Outer.Inner, Reference".
			/// </summary>
			public override string ToString()
			{
				return FullName +", " + (IsValueKind?"Value":"Reference");
			}
	
		}
	
		// Symbol table of one scope.
		internal partial class SymbolScope
		{
			//scope classdef
			public System.CodeDom.CodeTypeDeclaration TypeDeclaration=null;

			//fullname 
			public string FullName = "";

			//indicates if we are inside namespace 
			public bool InNamespace = true;

			// parent/base context
			public SymbolScope Parent=null;

			/// <summary>
			/// Maps symbol names, such as variables, parameters and "__returnType__", to their
			/// TypeDescriptor within this scope only; outer scopes are reached through Parent.
			/// </summary>
			public object this[object k]
			{
				get{ return symbols[k];}
				set{ symbols[k]=value;}
			}

			public SymbolScope()
			{
				symbols=new System.Collections.Hashtable();
			}

			public bool ContainsKey(object key)
			{
				return symbols.Contains(key);
			}


			/// <summary>
			/// Binds the scope to a type only the first time, while it is still at namespace level,
			/// and appends the type name to FullName with a dot, for example "App.Outer".
			/// </summary>
			public void EnterType(CodeTypeDeclaration codetypedeclaration)
			{
				if (InNamespace)
				{
					InNamespace=false;
					TypeDeclaration=codetypedeclaration;
 
					FullName	+= FullName.Length>0?".":"";
					FullName += codetypedeclaration.Name;
	
				}
			}

			public void EnterNamespace(CodeNamespace codenamespace)
			{
				if (InNamespace)
				{
					
                	InNamespace=true;
					FullName += (FullName.Length>0)?".":codenamespace.Name;
				}
			}
		}

		// This is a type database.
		// It registers the types declared in the code tree and resolves
		// type names against them, the imported namespaces and the
		// referenced assemblies.
		internal partial class TypeResolver
		{

			/// <summary>
			/// Loads the assemblies on first use and caches them. Index 0 is mscorlib and the
			/// referenced assemblies follow with any ".dll" removed. A load that throws leaves a
			/// null entry, which ResolveTypeName skips. Without a compile unit, only mscorlib and
			/// System are loaded.
			/// </summary>
			private System.Reflection.Assembly[] LoadedAssemblies
			{
				get
				{
					if(assemblies != null)
						return assemblies;

					if(compileUnit != null)
					{
						int count=compileUnit.ReferencedAssemblies.Count;
						assemblies=new Assembly[count+1];
						assemblies[0]=Assembly.LoadWithPartialName("mscorlib");
						for(int x=0;x<count;x++)
						{
							try{
								string s=compileUnit.ReferencedAssemblies[x];
								int p=s.IndexOf(".dll");
								if(p>0)
									s=s.Substring(0,p);
								assemblies[x+1]=Assembly.LoadWithPartialName(s);
		
							}
							catch
							{
							}
						}
					}
					else
						assemblies=new Assembly[]{
							Assembly.LoadWithPartialName("mscorlib"),
							Assembly.LoadWithPartialName("System")
						};
					return assemblies;
				}
			}

			/// <summary>
			/// Registers every declared type in the tree right away, so that declared types resolve
			/// before any assembly is searched.
			/// </summary>
			public TypeResolver(CodeObject tree, TypeContextStack sts)
			{
				owner = sts;
				types = new System.Collections.Hashtable();
				cache = new System.Collections.Hashtable();

				if(tree is CodeCompileUnit)
				{
					compileUnit=(CodeCompileUnit)tree;
				}

				RegisterTree(tree);
			}

			/// <summary>
			/// A compile unit registers each of its namespaces. A single namespace or type
			/// declaration is registered on its own.
			/// </summary>
			private void RegisterTree(CodeObject tree)
			{
			
				if(tree is CodeCompileUnit)
				{
					foreach(CodeNamespace ns in (tree as CodeCompileUnit).Namespaces)
						RegisterNamespace(ns,"");
				}

				if(tree is CodeNamespace)
				{
					RegisterNamespace((CodeNamespace)tree,"");
					return;
				}

				if (tree is CodeTypeDeclaration)
				{
					RegisterType((CodeTypeDeclaration)tree,"");
					return;
				}

			}



			/// <summary>
			/// The namespace's own name becomes the prefix of every type's key, so type T in
			/// App.Model is registered as "App.Model.T".
			/// </summary>
			private void RegisterNamespace(CodeNamespace ns, string cnt)
			{
			
				string ctx=ns.Name;

				foreach(CodeTypeDeclaration type in ns.Types)
					RegisterType(type,ctx);
			
			}

			/// <summary>
			/// Stores a descriptor under the dotted path and writes the same path into the
			/// declaration's UserData, which TypeDescriptor.FullName reads later. Nested
			/// declarations recurse with the path extended, for example "App.Outer.Inner".
			/// </summary>
			private void RegisterType(CodeTypeDeclaration type, string cnt)
			{
				string ctx=(cnt.Length>0?cnt + ".":"")+type.Name;
				if(ctx.Length>0)
				{
					types[ctx]=new TypeDescriptor(type);
					type.UserData["FullName"]=ctx;
				}

				foreach(CodeTypeMember member in type.Members)
				{
					if(member is CodeTypeDeclaration)
						RegisterType((CodeTypeDeclaration)member,ctx);
				}
			}


			/// <summary>
			/// Array references resolve their element type and add this reference's rank, so
			/// string[][] gives String with rank 2. Named types resolve through ResolveTypeName
			/// with rank 0. An empty name, or an element type that cannot be resolved, gives null.
			/// </summary>
			public TypeDescriptor ResolveTypeReference(CodeTypeReference typeref, string context)
			{

				TypeDescriptor descriptor;
				if(typeref.ArrayRank >0 )
				{
					descriptor=ResolveTypeReference(typeref.ArrayElementType,context);
					if(descriptor==null)
						return null;
					descriptor=new TypeDescriptor(descriptor, descriptor.ArrayRank + typeref.ArrayRank);
				}
				else if(typeref.BaseType.Length>0)
				{
					descriptor=ResolveTypeName(typeref.BaseType, context);
					if(descriptor==null)
						return null;
					descriptor.ArrayRank=0;
				}
				else
					descriptor=null;

				return descriptor;
			}


			/// <summary>
			/// Resolves a name from the innermost context outward, then through the imported
			/// namespaces and the runtime types. A cache hit returns a copy, and a successful
			/// lookup caches a copy keyed by name plus "+" plus context.
			/// </summary>
			private TypeDescriptor ResolveTypeName(string name, string context)
			{
				
				TypeDescriptor descriptor=null;
				TypeDescriptor rd=null;
				if(cache.Contains(name+"+"+context))
					return new TypeDescriptor((TypeDescriptor)cache[name+"+"+context]);
				try
				{
	
					string ctx="";
					// Start with the innermost context and walk out to the outermost one.
					string[] matches=context.Split('.');
					// The context is trimmed one segment at a time. For context "A.B" and name T,
					// the candidates are "A.B.T", "A.T" and then "T", and the first registered key
					// wins.
					int count=matches.Length;
					for(int r=0;r<=count;r++)
					{
						ctx="";
						for(int j=0;j<(count-r);j++)
							ctx += matches[j] +".";
			
						ctx += name;
	
						if(types.Contains(ctx))
						{
							descriptor=(TypeDescriptor)types[ctx];
							rd=descriptor;return rd;
                        }
				
					}
					// j = -1 tries the bare name. Each import is then tried as a prefix, so with
					// System imported, "String" is looked up as "System.String".
					int namespacesCount = owner.ImportedNamespaces != null?owner.ImportedNamespaces.Length:0;
					// these are the defined imported namespace directives
					for(int j=-1;j<namespacesCount;j++)
					{
					
						if(j<0)
							ctx=name;
						else
							ctx=owner.ImportedNamespaces[j]+"."+name;
						
						if(types.Contains(ctx))
						{
							rd=descriptor=(TypeDescriptor)types[ctx];return rd;
						}
						// A resolution service replaces the assembly scan completely. A runtime
						// type found by either route is added to the types table so that later
						// lookups hit it directly.
						if(this.ResolutionService!=null)
						{
							Type rt=ResolutionService.GetType(ctx,false);
							if(rt!=null)
							{
								descriptor=new TypeDescriptor(rt);
								types[ctx]=descriptor;rd=descriptor;return rd;
							}
						}
						else
						{

							foreach(Assembly  assy in LoadedAssemblies)
							{
							
								if(assy != null)
								{
									Type rt=assy.GetType(ctx,false);
									if(rt!=null)
									{
										descriptor=new TypeDescriptor(rt);
										types[ctx]=descriptor;rd=descriptor;return rd;
									}
								}
							}              
						}

					}
				}
		                finally
				{
					// The finally block also runs for the early returns above, so every successful
					// lookup is cached under the name and context pair.
					if(descriptor != null)
					{
						cache[name+"+"+context]=new TypeDescriptor(descriptor);
					}
				}
				return rd;
			}
		}


		// This is the main context tracking class of the code generator.
		// Types declared or returned are TypeDescriptor instances.
		// It is used as a stack of symbol scopes.
		internal partial class TypeContextStack : Stack
		{

			/// <summary>
			/// Lets the host supply a type-resolution service, which ResolveTypeName uses instead
			/// of loading assemblies.
			/// </summary>
			internal System.ComponentModel.Design.ITypeResolutionService ResolverService
			{ 
				set
				{
					resolver.ResolutionService=value;
				}
			}
			/// <summary>
			/// Warnings, such as a property referenced as a field, are collected here instead of
			/// being thrown.
			/// </summary>
			public System.Collections.Specialized.StringCollection Warnings
			{
				get {return warnings;}
			}

			/// <summary>
			/// Lookup failures are recorded here, and resolution then continues with a null type.
			/// </summary>
			public System.Collections.Specialized.StringCollection Errors
			{
				get{return errors;}
			}

			/// <summary>
			/// Walks from the current scope outward and returns the nearest type declaration, or
			/// null when the walk reaches the root without finding one.
			/// </summary>
			public CodeTypeDeclaration CurrentTypeDeclaration
			{
				get
				{
					for(SymbolScope st=currentScope;st != null;st = st.Parent)
					{
						if (st.TypeDeclaration != null)
						{
							return st.TypeDeclaration;
						}
					}

					return null;
				}
			}
			/// <summary>
			/// Returns a new descriptor on each read, so changes by a caller do not leak into the
			/// scopes.
			/// </summary>
			public TypeDescriptor CurrentTypeDescriptor
			{
				get
				{
					CodeTypeDeclaration t = CurrentTypeDeclaration;
					if(t != null)
					{
						return new TypeDescriptor(t);
					}
					else 
						return null;
				}
			}

			/// <summary>
			/// Creates the registry for the whole tree and a root scope, which is bound to the tree
			/// when the tree is itself a type declaration. Scopes pushed later inherit from this
			/// root.
			/// </summary>
			public TypeContextStack(CodeObject tree)
			{
				warnings=new System.Collections.Specialized.StringCollection();
				errors=new System.Collections.Specialized.StringCollection();
				// Current is replaced by every newly constructed stack. MethodCandidate and
				// ConversionRankTo resolve through the most recently created context.
				Current=this;
				resolver = new TypeResolver(tree,this);

				currentScope = new SymbolScope();
				if(tree is CodeTypeDeclaration)
					currentScope.TypeDeclaration = tree as CodeTypeDeclaration;
				this.Push(currentScope);
			}


			private void AddWarning(string message)
			{
				warnings.Add(message);
			}
			private void AddError(string message)
			{
				errors.Add(message);
			}

			// Open a new symbol table bound to the current one.
			public void PushScope()
			{
				// The new scope inherits the parent's FullName, so names declared inside it
				// resolve against the same namespace and type path.
				SymbolScope last=currentScope;

				currentScope = new SymbolScope();

				// BIND THE SYMBOL TABLE
				currentScope.Parent = last; 		
		    
				// COPY FULLY QUALIFIED CONTEXT FROM PARENT
				currentScope.FullName = last.FullName;  

				Push(currentScope);
			}

			/// <summary>
			/// The root scope must not be popped: once the stack is empty, Peek throws
			/// InvalidOperationException.
			/// </summary>
			public void PopScope()
			{
				this.Pop();
				currentScope = (SymbolScope)this.Peek();
			}

			// create context from a declaration
			public void EnterTypeScope(CodeTypeDeclaration codetypedeclaration)
			{
				currentScope.EnterType(codetypedeclaration);
			}

			// create context from a namespace declaration
			public void EnterNamespaceScope(CodeNamespace codenamespace)
			{
				currentScope.EnterNamespace(codenamespace);
			}

			/// <summary>
			/// Stores a type under a name in the innermost scope, hiding any outer symbol with the
			/// same name.
			/// </summary>
			public void SetVariableType(string name, TypeDescriptor typeref)
			{
				currentScope[name]=typeref;
			}

			// context for variable definition
			public void RecordAssignments(System.Collections.IEnumerable ie)
			{
				// Only the list's top-level variable declarations are recorded. Declarations in
				// nested blocks are recorded when GenerateStatements handles those blocks in their
				// own scopes.
				foreach(CodeStatement cs in ie)
				{
					if(cs is VariableDeclarationStatement)
					{
						VariableDeclarationStatement dv=(VariableDeclarationStatement)cs;
						currentScope[dv.Name]=resolver.ResolveTypeReference(dv.Type,currentScope.FullName);
						
					}
				}
			}

			/// <summary>
			/// Parameter types are resolved against the current scope's FullName; a type that
			/// cannot be resolved is stored as null.
			/// </summary>
			public void RecordParameters(CodeParameterDeclarationExpressionCollection phl)
			{

				foreach(CodeParameterDeclarationExpression p in phl)
				{
					currentScope[p.Name]=resolver.ResolveTypeReference(p.Type,currentScope.FullName);
				
				}
			}


			// Search the symbol table
			public TypeDescriptor LookupVariableType(string name)
			{
				// The search goes from the current scope to the fields of the current type and its
				// first-base chain, then through each outer scope with the same field check. It
				// returns null when nothing matches.
				if(currentScope.ContainsKey(name))
					return (TypeDescriptor)currentScope[name];


				TypeDescriptor found = null;
				if (currentScope.TypeDeclaration != null)
				{
					if ((found = ResolveFieldType(null, name))!=null)
						return found;
				}
				
				for(SymbolScope st=currentScope.Parent;st != null;st =st.Parent)
				{
					if(st.ContainsKey(name))
						return (TypeDescriptor)st[name];
					if (st.TypeDeclaration != null)
					{
						if ((found = ResolveFieldType(null, name)) != null)
							return found;
					}
					


				}

				return null;
			}


			// look for property
			private Type FindPropertyType(Type runtimeType, string name)
			{
				// Returns the first property with this name, searching public, non-public,
				// instance and static members alike, or null if there is none.
				foreach(System.Reflection.MemberInfo mbr in runtimeType.GetMember(name,System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static))
				{
                    if(mbr.MemberType== MemberTypes.Property)
					{
						System.Type r=((PropertyInfo)mbr).PropertyType;
						return r;
					}
				}

				return null;
			}


			// look for field
			private Type FindFieldType(Type runtimeType, string name)
			{
				// Returns the first field with this name under the same binding flags;
				// ResolveFieldType tries this before properties.
				foreach(System.Reflection.MemberInfo mbr in runtimeType.GetMember(name,System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static))
				{
					if(mbr.MemberType== MemberTypes.Field)
					{
						System.Type r=((FieldInfo)mbr).FieldType;
						return r;
					}
				}

				return null;
			}

			// Look up the method reference and return return type + parameter types list
			public TypeDescriptor[] FindMethodSignature(TypeDescriptor context, string name)
			{
				// Walks declared types along their first base until it reaches a runtime type,
				// matching a method by name only. It returns return and parameter types in one
				// array, return type first. Errors are recorded when a declaration has no base,
				// the base cannot be resolved or the base is an interface.
				if(context == null)
					return null;

				TypeDescriptor[] rtc;

                do{
					if(context.Declaration != null)
					{
						CodeTypeDeclaration codetypedeclaration=context.Declaration;
							
						CodeMemberMethod cmm=null;
						foreach(CodeTypeMember ct in codetypedeclaration.Members)
						{
							if(ct is CodeMemberMethod && name == ct.Name)
							{
								// bind the expression.
								cmm=(CodeMemberMethod)ct;
								break;
							}
						}

						if(cmm!=null)
						{
							// found it, return method refs;
							int count=cmm.Parameters.Count;
							rtc=new TypeDescriptor[count+1];
							rtc[0]=ResolveTypeReference(cmm.ReturnType);
							if(count >0)
							{
								System.Collections.IEnumerator iInter=cmm.Parameters.GetEnumerator();
								int n=1;
								while(iInter.MoveNext())
									rtc[n++]=InferExpressionType((CodeExpression)iInter.Current);

							}
							return rtc;
						}

						if(codetypedeclaration.BaseTypes.Count==0)						
						{ 
							AddError("No BaseType found for " + codetypedeclaration.Name);
							return null;

						}
						CodeTypeReference typeref=codetypedeclaration.BaseTypes[0];

						context=ResolveTypeReference(typeref);
						if(context==null)
						{
							AddError("Unknown base type: " + typeref.BaseType);
							return null;                        
                        }
	
						if(context.IsInterfaceType)
						{
							AddError("Unsearchable base type: " + typeref.BaseType);
							return null;
						}
					}
				}while(context.RuntimeType == null);


			// no more searchable context
			Type runtimeType=context.RuntimeType;

			
			// Reflection returns the first method with this name, so overloads are not told apart
			// here.
			foreach(System.Reflection.MemberInfo mbr in runtimeType.GetMember(name,System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static))
			{
    			if(mbr.MemberType==MemberTypes.Method)
				{
					System.Reflection.MethodInfo mi=((System.Reflection.MethodInfo)mbr);
					int count=mi.GetParameters().GetLength(0);
					rtc=new TypeDescriptor[count+1];

					rtc[0]=new TypeDescriptor( mi.ReturnType);
                    
					if(count >0)
					{
						System.Collections.IEnumerator iInter=mi.GetParameters().GetEnumerator();
						int n=1;
						while(iInter.MoveNext())
							rtc[n++]=new TypeDescriptor(((System.Reflection.ParameterInfo)iInter.Current).ParameterType);

					}
					return rtc;
				}
			}
			return null;
		}


			/// <summary>
			/// Collects declared methods with matching name and argument count, then picks the
			/// first one where every argument whose type is known converts as a subtype. Entry 0 of
			/// the result is that method's return type, and entry n+1 is true when argument n needs
			/// boxing.
			/// </summary>
			public object[] ResolveMethodArguments(IndexerExpression invokeExp)
			{
				int length=invokeExp.Parameters.Count;
				ArrayList gac = FindMethodCandidates(InferExpressionType(invokeExp.Method.TargetObject) , invokeExp.Method.MethodName, length);

				if(gac.Count == 0)
				{ 
					AddError("Can't find any matching functions for: " + invokeExp.Method.MethodName);
					return null;
				}

				object[] rc=new object[length + 1];
				
				TypeDescriptor[] types = new TypeDescriptor[length];
				for(int y=0;y<length;y++)
				{
					types[y] = Current.InferExpressionType((CodeExpression)invokeExp.Parameters[y]);
				}

				// Entry 0 holds the return type, entry n+1 tells whether
				// parameter n has to be boxed.

				bool matched=false;
				foreach(MethodCandidate mi in gac)
				{
					bool found=true;

					// compare parameters
					for(int n=0;n<length;n++)
					{ 
						if(types[n]==null)
						{
							rc[n+1]=null;
							continue;
						}
						// For example, passing the literal 5 to F(Object): Int32 to Object gives
						// tNeedsBox together with tISSUBTYPE, so the flag is true and
						// GenerateMethodInvoke writes __box(5).
						ConversionRank res = types[n].ConversionRankTo(mi.ParameterTypes[n+1]);
						if((res & ConversionRank.tISSUBTYPE) ==0 )
						{
							found=false;
							break;
						}
						rc[n+1]=( res == (ConversionRank.tNeedsBox | ConversionRank.tISSUBTYPE) );

					}

					if(found)
					{
						// use the correct return type
						rc[0]= mi.ParameterTypes[0];
						matched=true;
						break;
					}


				}
				// When no candidate fits, the first candidate's return type is still used and no
				// argument is boxed.
				if(!matched)
				{
					rc[0] =(( (gac[0] as MethodCandidate).ParameterTypes[0]));

					for(int x=0 ;x<length;x++)
					{
						rc[x+1]=null;
					}
				}

				return rc;
			}



			// Resolves true method call placeholders
			public ArrayList FindMethodCandidates(TypeDescriptor context, string name, int expCount)
			{
				// Collects only declared methods (runtime types are not searched), walking from
				// the given type, or the current type when none is given, along the first base.
				// The walk stops at a runtime type, an interface, a type with no base or a base
				// that cannot be resolved.
				ArrayList fr=new ArrayList();
				if(context == null) 
				{
					context=CurrentTypeDescriptor;
					if(context == null)
						return fr;
				}	

				do{
					if(context.Declaration == null)
						break;

					CodeTypeDeclaration codetypedeclaration=context.Declaration;

					foreach(CodeTypeMember ct in codetypedeclaration.Members)
					{
						if(ct is CodeMemberMethod && name == ct.Name && (ct as CodeMemberMethod).Parameters.Count == expCount)
						{
							fr.Add(new MethodCandidate((CodeMemberMethod)ct));
						}
					}
					if(codetypedeclaration.BaseTypes.Count==0)
						return fr;

					CodeTypeReference typeref=codetypedeclaration.BaseTypes[0];
                    

					context=ResolveTypeReference(typeref);
					if(context==null)
					{
						AddError("Unknown base type: " + typeref.BaseType);
						return fr;
					}
					
				}while (!context.IsInterfaceType);

			  return fr;
			}			

			// this is used to get data for a property reference
			public TypeDescriptor[] GetPropertySignature(PropertyReferenceExpression exp)
			{
				// A property's type is the return type of its get_ accessor, looked up by name on
				// the target's type.
				return FindMethodSignature(InferExpressionType(exp.TargetObject),"get_"+exp.PropertyName);
			}	
	
			// there were some subscript expressions	
			public TypeDescriptor[] GetIndexerSignature(DelegateInvokeExpression exp)
			{
				// Indexer access resolves through the get_Item accessor, the same name
				// GenerateIndexerAccess uses as Item.
				return FindMethodSignature(InferExpressionType(exp.TargetObject),"get_Item");
			}
			


			/// <summary>
			/// For declared types, or when no context is given (meaning the current type), the
			/// field is searched by name along the first-base chain. For runtime types, a field is
			/// searched first and then a property of the same name, with a warning. Failures are
			/// recorded as errors and return null.
			/// </summary>
			private TypeDescriptor ResolveFieldType(TypeDescriptor context, string name)
			{
				if(context == null || context.Declaration != null) 
				{
					CodeTypeDeclaration cmm = null;
					if (context != null)
						cmm = context.Declaration;
					else
						cmm = CurrentTypeDeclaration;

					if (cmm == null)
						return null;

					CodeMemberField cdm = null;
					
					foreach(CodeTypeMember ct in cmm.Members)
					{
						if(ct is CodeMemberField && name == ct.Name)
						{
							cdm=(CodeMemberField)ct;
							break;
						}
					}

					if(cdm!=null)
					{
						return ResolveTypeReference(cdm.Type);
					}

					if(cmm.BaseTypes.Count==0)
					{
						AddError("No BaseType found for " + cmm.Name);
						return null;
					}
					CodeTypeReference typeref=cmm.BaseTypes[0];
		
					TypeDescriptor rqd=ResolveTypeReference(typeref);
					if(rqd==null)
					{
						AddError("Unknown base type: " + typeref.BaseType);
						return null;
					}
	
					if(!rqd.IsInterfaceType)
					{
						return ResolveFieldType(rqd,name);
					}
					else
					{
						AddError("Unsearchable base type: "+typeref.BaseType);
						return null;
					}

				}

				if(context.RuntimeType != null) 
				{
					Type ic = FindFieldType(context.RuntimeType, name);
					if (ic != null)
						return new TypeDescriptor(ic);

					ic = FindPropertyType(context.RuntimeType, name);
					if (ic != null)
					{
						AddWarning("Property referenced as a field: " + name);
						return new TypeDescriptor(ic);
					}
					
					AddError("Field " + name + " not found on type " + context.RuntimeType);
				}
				return null;
			}


			// this table doesn't store types with references.

			public TypeDescriptor ResolveTypeReference(CodeTypeReference typeref)
			{
				// Resolves against the current scope's namespace and type path; array ranks are
				// kept.
				return resolver.ResolveTypeReference(typeref, currentScope.FullName);
			}

            // given any code expression compute the context type;		
			public TypeDescriptor InferExpressionType(CodeExpression exp)
			{
				// Infers a type for each kind of expression in turn and returns null for kinds it
				// does not know. A null result means code generation later uses "->", no boxing
				// and a pointer star.
				if (exp == null)
					return null;

				if(exp is PrimitiveExpression)
				{
					PrimitiveExpression cp=(PrimitiveExpression)exp;
					if(cp.Value==null)
						return null;
					return new TypeDescriptor(cp.Value.GetType());
				}
				else if(exp is TypeReferenceExpression)
				{
					return resolver.ResolveTypeReference(((TypeReferenceExpression)exp).Type,currentScope.FullName);
				}
				else if (exp is ThisReferenceExpression )
				{
					return CurrentTypeDescriptor;
				}
				else if (exp is BaseReferenceExpression)
				{
					// The base type of this is the current type's first base type. With no base,
					// the case falls through to the final null return.
					CodeTypeDeclaration ctd = CurrentTypeDescriptor.Declaration;
					if(ctd != null && ctd.BaseTypes.Count > 0)
						return ResolveTypeReference(ctd.BaseTypes[0]);
				}
				else if (exp is NameReferenceExpression)
				{
					return LookupVariableType(((NameReferenceExpression)exp).Name);
				}
				else if(exp is IdentifierExpression)
				{
					return LookupVariableType(((IdentifierExpression)exp).VariableName);
				}
				else if (exp is PropertyReference)
				{
					return ResolveFieldType(InferExpressionType(((PropertyReference)exp).TargetObject),((PropertyReference)exp).FieldName);
				}
				else if(exp is CastExpression)
				{
					return ResolveTypeReference(((CastExpression)exp).TargetType);
				}
				else if(exp is ConstructorCallExpression)
				{
					return ResolveTypeReference(((ConstructorCallExpression)exp).CreateType);
				}
				else if (exp is SnippetExpression )
				{
					return new TypeDescriptor(typeof(object));
				}
				else if (exp is ArrayIndexerExpression )
				{
					// Each index removes one rank level, so indexing a string[][] once gives rank
					// 1 and indexing it twice gives String itself.
					ArrayIndexerExpression lex=(ArrayIndexerExpression)exp;
					TypeDescriptor descriptor=InferExpressionType(lex.TargetObject);
					if(descriptor!=null)
					{
						descriptor=new TypeDescriptor(descriptor);
						descriptor.ArrayRank = descriptor.ArrayRank -lex.Indices.Count;
					}
					return descriptor;
				}
				else if(exp is DelegateInvokeExpression)
				{
					TypeDescriptor[] rgt=GetIndexerSignature((DelegateInvokeExpression)exp);
					if(rgt!=null)
						return rgt[0];
					return null;
				}
				else if (exp is PropertyReferenceExpression )
				{
					TypeDescriptor[] signature=GetPropertySignature((PropertyReferenceExpression)exp);
					if(signature != null)
						return signature[0];
					return null;
				}
				else if(exp is IndexerExpression)
				{
					object[] arguments=ResolveMethodArguments((IndexerExpression)exp);
					if(arguments!=null)
						return (TypeDescriptor)arguments[0];
					return null;
				}
				else if(exp is PropertyValueExpression)
				{
					// Inside accessors, value has the property's type, which GenerateProperty
					// stores under this reserved name.
					return LookupVariableType("__returnType__");
				}
				else if(exp is TypeOfExpression)
				{
					return new TypeDescriptor(typeof(Type));
				}
				else if (exp is ArrayCreateExpression)
				{
					// The created type gets one extra rank level; for example, creating string
					// elements gives String with rank 1.
					TypeDescriptor descriptor=ResolveTypeReference((((ArrayCreateExpression)exp).CreateType));
					if(descriptor!=null)
						descriptor.ArrayRank = descriptor.ArrayRank + 1;
					return descriptor;
				}
				else if(exp is BinaryExpression)
				{
					// A binary expression takes the type of its right operand; for example, a + 1
					// is inferred as Int32 from the literal.
					return InferExpressionType(((BinaryExpression)exp).Right);
				}
				else if(exp is CodeParameterDeclarationExpression)
				{
					return ResolveTypeReference(((CodeParameterDeclarationExpression)exp).Type);
				}
				
				return null;
			}
		}
	
	}


}

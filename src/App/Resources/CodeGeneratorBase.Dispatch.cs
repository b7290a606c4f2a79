namespace App.Resources
{
    using CodeModel;
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// The rest of the generators' base: the entry points (Generate, SetWriter, options, current
    /// type), the dispatch of statements and expressions by node class to the language's
    /// generators, the member walkers, and the output helpers the three languages share. What has
    /// no language form of its own here (casts, operators, fields, properties, primitives) is
    /// written in the siblings' C-like form with the string-table tokens they use.
    /// </summary>
    internal abstract partial class CodeGeneratorBase
    {
        private SourceWriter output = new SourceWriter();
        private readonly Stack expressions = new Stack();

        /// <summary>The generated text and its writer (one name for GetOutput(), Output and aba()).</summary>
        protected SourceWriter Output
        {
            get { return this.output; }
        }

        protected CodeTypeMember CurrentMember
        {
            get { return this.currentMember; }
            set { this.currentMember = value; }
        }

        internal CodeGeneratorOptions GetOptions()
        {
            if (this.options == null)
            {
                this.options = new CodeGeneratorOptions();
            }
            return this.options;
        }

        internal void SetOptions(CodeGeneratorOptions value)
        {
            this.options = value;
            this.output.SetIndentString(this.GetOptions().IndentString);
        }

        /// <summary>Starts a fresh output that sends its text on to the writer.</summary>
        internal void SetWriter(ICodeWriter writer)
        {
            this.output = new SourceWriter(writer);
            this.output.SetIndentString(this.GetOptions().IndentString);
        }

        /// <summary>Regions around the members are written only in this mode.</summary>
        internal void SetOutputMode(bool regions)
        {
            this.isInTypeBody = regions;
        }

        internal void SetCurrentType(CodeTypeDeclaration2 type)
        {
            this.currentType = type;
        }

        internal CodeTypeDeclaration2 GetCurrentType()
        {
            return this.currentType;
        }

        /// <summary>
        /// Writes a compile unit, namespace, type, member, statement or expression; with a writer
        /// the text also goes there. Returns the text this call wrote.
        /// </summary>
        internal string Generate(CodeObject code, ICodeWriter writer, CodeGeneratorOptions options)
        {
            if (writer != null)
            {
                this.SetWriter(writer);
            }
            if (options != null)
            {
                this.SetOptions(options);
            }
            int start = this.output.GetText().Length;
            if (code is CodeCompileUnit)
            {
                CodeCompileUnit unit = (CodeCompileUnit) code;
                this.GenerateCompileUnitStart(unit);
                this.GenerateCompileUnit(unit);
                foreach (CodeNamespace ns in unit.Namespaces)
                {
                    this.GenerateNamespace(ns);
                }
            }
            else if (code is CodeNamespace)
            {
                this.GenerateNamespace((CodeNamespace) code);
            }
            else if (code is CodeTypeDeclaration2)
            {
                this.GenerateCodeFromType((CodeTypeDeclaration2) code, this.output, this.GetOptions());
            }
            else if (code is CodeTypeMember)
            {
                this.GenerateMember((CodeTypeMember) code, this.currentType);
            }
            else if (code is CodeStatement)
            {
                this.GenerateStatement((CodeStatement) code);
            }
            else if (code is CodeExpression)
            {
                this.GenerateExpression((CodeExpression) code);
            }
            return this.output.GetText().Substring(start);
        }

        protected void GenerateCodeFromType(CodeTypeDeclaration2 type, SourceWriter writer, CodeGeneratorOptions options)
        {
            CodeTypeDeclaration2 outer = this.currentType;
            this.output = writer;
            this.options = options;
            this.currentType = type;
            this.GenerateType(type);
            this.currentType = outer;
        }

        /// <summary>One member on its own, as the member walkers write it.</summary>
        protected void GenerateMember(CodeTypeMember member, CodeTypeDeclaration2 type)
        {
            this.currentMember = member;
            if (member is CodeConstructorDeclaration)
            {
                this.GenerateMethod((CodeConstructorDeclaration) member, type);
            }
            else if (member is CodeStaticConstructorDeclaration)
            {
                this.GenerateTypeMember((CodeStaticConstructorDeclaration) member);
            }
            else if (member is CodeMethodDeclaration)
            {
                this.GenerateMemberSignature((CodeMethodDeclaration) member, type);
            }
            else if (member is CodeMemberField)
            {
                this.GenerateFieldDeclaration((CodeMemberField) member);
            }
            else if (member is CodeMemberProperty)
            {
                this.GeneratePropertyDeclaration((CodeMemberProperty) member, type);
            }
            else if (member is CodeEventDeclaration)
            {
                this.GenerateMethodSignature((CodeEventDeclaration) member, type);
            }
            else if (member is CodeSnippetTypeMember)
            {
                this.GenerateSnippetMember((CodeSnippetTypeMember) member);
            }
            else if (member is CodeTypeDeclaration2)
            {
                this.GenerateCodeFromType((CodeTypeDeclaration2) member, this.output, this.GetOptions());
            }
        }

        /// <summary>Writes the members of one kind in their order, each after its comments.</summary>
        protected void GenerateMembersWhere(CodeTypeDeclaration2 type, Predicate<CodeTypeMember> which)
        {
            foreach (CodeTypeMember member in type.Members)
            {
                if (!which(member))
                {
                    continue;
                }
                if (this.GetOptions().BlankLinesBetweenMembers)
                {
                    this.Output.WriteLine();
                }
                this.GenerateComments(member.Comments);
                this.GenerateMember(member, type);
            }
        }

        protected void GenerateFields(CodeTypeDeclaration2 type)
        {
            this.GenerateMembersWhere(type, m => m is CodeMemberField);
        }

        protected void GenerateEvents(CodeTypeDeclaration2 type)
        {
            this.GenerateMembersWhere(type, m => m is CodeEventDeclaration);
        }

        protected void GenerateProperties(CodeTypeDeclaration2 type)
        {
            this.GenerateMembersWhere(type, m => m is CodeMemberProperty);
        }

        /// <summary>Methods other than constructors and the entry point (which GenerateTrailingMembers writes).</summary>
        protected void GenerateMethods(CodeTypeDeclaration2 type)
        {
            this.GenerateMembersWhere(type, m => m is CodeMethodDeclaration && !(m is CodeConstructorDeclaration)
                && !(m is CodeStaticConstructorDeclaration) && !(m is CodeEntryPointDeclaration) && m.Name != StringTable.DecodeTextAt9882Len38());
        }

        protected void GenerateMembers(CodeTypeDeclaration2 type)
        {
            this.GenerateProperties(type);
            this.GenerateMethods(type);
        }

        protected void GenerateNestedTypes(CodeTypeDeclaration2 type)
        {
            this.GenerateMembersWhere(type, m => m is CodeTypeDeclaration2);
        }

        protected void GenerateImports(CodeNamespace ns)
        {
            foreach (CodeNamespaceImport import in ns.Imports)
            {
                this.GenerateNamespaceImport(import);
            }
        }

        protected virtual void GenerateNamespaceImport(CodeNamespaceImport import)
        {
            this.Output.WriteKeyword(StringTable.ImportKeyword());
            this.Output.WriteReference(import.Namespace, null);
            this.Output.WriteLine(this.StatementEnd());
        }

        protected virtual void GenerateNamespaceStart(CodeNamespace ns)
        {
        }

        protected virtual void GenerateFileHeader()
        {
        }

        protected virtual void InitializeKeywords()
        {
            this.Keywords = new List<string>();
        }

        protected bool CheckTypeAttributes(CodeAttributeDeclarationCollection attributes)
        {
            return attributes.Count > 0;
        }

        /// <summary>
        /// The attribute pass of GenerateType. The generators write a type's attributes with its
        /// header (GenerateTypeStart), so the pass itself only brackets IsEmittingTypeAttributes.
        /// </summary>
        protected void GenerateTypeAttributes(CodeTypeDeclaration2 type)
        {
        }

        protected virtual void GenerateEntryPoint(CodeEntryPointDeclaration member, CodeTypeDeclaration2 type)
        {
            this.GenerateMemberSignature(member, type);
        }

        /// <summary>An event: access, keyword, type and name.</summary>
        protected virtual void GenerateMethodSignature(CodeEventDeclaration member, CodeTypeDeclaration2 type)
        {
            this.OutputMemberAccess(member.Attributes, member.GetSymbol());
            this.Output.WriteKeyword(StringTable.DecodeAt12654Len12());
            this.OutputTypeNamePair(member.Type, member.Name, member.GetSymbol());
            this.Output.WriteLine(this.StatementEnd());
        }

        /// <summary>A field (an enum member inside an enum): modifiers, type and name, initial value.</summary>
        protected virtual void GenerateFieldDeclaration(CodeMemberField field)
        {
            object item = field.UserData[UserDataKey.Source];
            if (field.CustomAttributes.Count > 0)
            {
                this.OutputAttributes(field.CustomAttributes, false);
            }
            if (this.IsCurrentEnum())
            {
                this.OutputIdentifier(field.Name, item, false);
            }
            else
            {
                this.OutputMemberAccess(field.Attributes, item as NamedItem);
                this.GenerateMemberAttributes(field.Attributes, item as NamedItem);
                this.OutputTypeNamePair(field.Type, field.Name, item);
            }
            if (field.InitExpression != null)
            {
                this.Output.Write(StringTable.DecodeAt20914Len6());
                this.GenerateExpression(field.InitExpression);
            }
            this.Output.WriteLine(this.IsCurrentEnum() ? StringTable.SegmentAt416Len4() : this.StatementEnd());
        }

        /// <summary>A property: modifiers, type and name, then its get and set bodies in a block.</summary>
        protected virtual void GeneratePropertyDeclaration(CodeMemberProperty property, CodeTypeDeclaration2 type)
        {
            NamedItem item = property.UserData[UserDataKey.Source] as NamedItem;
            if (property.CustomAttributes.Count > 0)
            {
                this.OutputAttributes(property.CustomAttributes, false);
            }
            if (!this.IsCurrentInterface())
            {
                this.OutputMemberAccess(property.Attributes, item);
                this.GenerateMemberAttributes(property.Attributes, item);
            }
            this.OutputTypeNamePair(property.Type, property.Name, item);
            this.OutputStartingBrace();
            this.SetIndent(this.GetIndent() + 1);
            // A converted property's bodies are its model lists; a CodeDom property's its collections.
            CodePropertyDeclaration model = property as CodePropertyDeclaration;
            if (property.HasGet || (model != null && model.GetGetStatements().Count > 0))
            {
                this.GenerateAccessor(this.AccessorKeyword(true), model != null && model.GetGetStatements().Count > 0 ? (IEnumerable) model.GetGetStatements() : property.GetStatements);
            }
            if (property.HasSet || (model != null && model.GetSetStatements().Count > 0))
            {
                this.GenerateAccessor(this.AccessorKeyword(false), model != null && model.GetSetStatements().Count > 0 ? (IEnumerable) model.GetSetStatements() : property.SetStatements);
            }
            this.SetIndent(this.GetIndent() - 1);
            this.Output.WritePunctuationLine(StringTable.SegmentAt178Len2());
        }

        protected virtual string AccessorKeyword(bool getter)
        {
            return getter ? StringTable.PropertyGetKeyword() : StringTable.PropertySetKeyword();
        }

        private void GenerateAccessor(string keyword, IEnumerable statements)
        {
            this.Output.WriteKeyword(keyword);
            if (this.IsCurrentInterface())
            {
                this.Output.WriteLine(this.StatementEnd());
                return;
            }
            this.OutputStartingBrace();
            this.SetIndent(this.GetIndent() + 1);
            this.IsInsideProperty = true;
            try
            {
                this.GenerateStatements(statements);
            }
            finally
            {
                this.IsInsideProperty = false;
            }
            this.SetIndent(this.GetIndent() - 1);
            this.Output.WritePunctuationLine(StringTable.SegmentAt178Len2());
        }

        // What the converter asks of the language before it builds the model.
        internal virtual bool MarksOverloads() { return false; }
        internal virtual bool UsesMemberNameHints() { return false; }
        internal virtual bool ListsImplementedInterfaces() { return false; }
        internal virtual bool KeepsMemberOrder() { return false; }

        /// <summary>What ends a declaration or a statement.</summary>
        protected virtual string StatementEnd()
        {
            return StringTable.ExtraString01();
        }

        // ---- statements ----

        protected void GenerateStatements(IEnumerable statements)
        {
            if (statements == null)
            {
                return;
            }
            foreach (CodeStatement statement in statements)
            {
                this.GenerateStatement(statement);
            }
        }

        /// <summary>Sends each statement to its language's generator by its kind.</summary>
        protected void GenerateStatement(CodeStatement statement)
        {
            if (statement.LinePragma != null)
            {
                this.StartLinePragma(statement.LinePragma);
            }
            StatementNode node = statement as StatementNode;
            if (node == null)
            {
                if (statement is CodeCommentStatement)
                {
                    this.GenerateComment(((CodeCommentStatement) statement).Comment);
                }
                else if (statement is CodeSnippetStatement)
                {
                    this.Output.WriteLine(((CodeSnippetStatement) statement).Value);
                }
                else
                {
                    this.GenerateCommentText(new CommentNode(StringTable.UnsupportedStatementComment()));
                }
            }
            else
            {
                switch (node.Kind())
                {
                    case StatementKind.Expression:
                        this.GenerateTypeDeclaration((CodeExpressionStatement) node);
                        break;
                    case StatementKind.Assign:
                        this.GenerateAssignStatement((CodeAssignmentStatement) node);
                        break;
                    case StatementKind.Return:
                        this.GenerateProperty((ReturnStatementSource) node);
                        break;
                    case StatementKind.Throw:
                        this.GenerateEventReference((CodeReturnStatement) node);
                        break;
                    case StatementKind.If:
                        this.GenerateParameter((IfStatementSource) node);
                        break;
                    case StatementKind.DoWhile:
                        this.GenerateDoWhile((DoWhileStatement) node);
                        break;
                    case StatementKind.Try:
                        this.GenerateField((TryStatementSource) node);
                        break;
                    case StatementKind.Goto:
                        this.GenerateIndexer((GotoStatementSource) node);
                        break;
                    case StatementKind.Label:
                        this.GenerateAttribute((ExpressionStatementSource) node);
                        break;
                    case StatementKind.VariableDeclaration:
                        this.GenerateTypeParameter((DeclarationStatementSource) node);
                        break;
                    case StatementKind.AttachEvent:
                        this.GenerateEnumMember((CodePropertyAssignment) node);
                        break;
                    case StatementKind.Using:
                        this.GenerateUsing((CodeUsingStatement) node);
                        break;
                    case StatementKind.Comment:
                        this.GenerateCommentText((CommentNode) node);
                        break;
                    case StatementKind.Nested:
                        this.GenerateStatements(((NestedStatement) node).GetStatements());
                        break;
                    case StatementKind.Empty:
                        break;
                    default:
                        this.GenerateCommentText(new CommentNode(StringTable.UnsupportedStatementComment()));
                        break;
                }
            }
            if (statement.LinePragma != null)
            {
                this.EndLinePragma(statement.LinePragma);
            }
        }

        protected virtual void GenerateAssignStatement(CodeAssignmentStatement statement)
        {
            this.GenerateExpression(statement.GetLeft());
            this.Output.Write(StringTable.DecodeAt20914Len6());
            this.GenerateExpression(statement.GetRight());
            this.Output.WriteLine(this.StatementEnd());
        }

        protected void GenerateComments(CodeCommentStatementCollection comments)
        {
            foreach (CodeCommentStatement comment in comments)
            {
                this.GenerateComment(comment.Comment);
            }
        }

        protected void GenerateCommentText(CommentNode comment)
        {
            this.GenerateComment(new CodeComment(comment.GetText()));
        }

        /// <summary>A comment's text on one line.</summary>
        protected string FormatCommentText(string text)
        {
            return text == null ? string.Empty : text.Replace("\r", string.Empty).Replace('\n', ' ');
        }

        protected void StartRegion(string name)
        {
            this.Output.WriteKeyword(StringTable.RegionStartKeyword());
            this.Output.WriteLine(name);
        }

        protected void ClosePending()
        {
            this.Output.WriteKeyword(StringTable.RegionEndKeyword());
            this.Output.WriteLine();
        }

        // ---- expressions ----

        protected object CurrentExpression()
        {
            return this.expressions.Count > 0 ? this.expressions.Peek() : null;
        }

        /// <summary>Sends each expression to its language's generator by its node class.</summary>
        protected void GenerateExpression(CodeExpression expression)
        {
            if (expression == null)
            {
                return;
            }
            bool outer = this.isGeneratingExpression;
            this.isGeneratingExpression = true;
            this.expressions.Push(expression);
            try
            {
                this.DispatchExpression(expression);
            }
            finally
            {
                this.expressions.Pop();
                this.isGeneratingExpression = outer;
            }
        }

        private void DispatchExpression(CodeExpression e)
        {
            if (e is CodePrimitiveExpression) this.GeneratePrimitive(((CodePrimitiveExpression) e).GetValue());
            else if (e is SnippetExpression) this.GenerateThrow((SnippetExpression) e);
            else if (e is EventMember) this.Output.WriteKeyword(this.ThisToken());
            else if (e is CodeBaseReference) this.Output.WriteKeyword(this.BaseToken());
            else if (e is TypeReferenceExpression) this.OutputType(((TypeReferenceExpression) e).GetReferencedType());
            else if (e is CodeDefaultValueExpression) this.OutputType(((CodeDefaultValueExpression) e).GetReferencedType());
            else if (e is TypeOfExpression) this.GenerateTypeOf((TypeOfExpression) e);
            else if (e is CodeArgumentReference) this.OutputIdentifier(((CodeArgumentReference) e).GetName(), null, true);
            else if (e is CodeVariableReference) this.GenerateVariableReference((CodeVariableReference) e);
            else if (e is CodeDelegateInvokeExpression) this.GenerateAssignment((CodeDelegateInvokeExpression) e);
            else if (e is VariableReference) this.GenerateLabel((VariableReference) e);
            else if (e is CodeObjectCreateExpression) this.GenerateLoop((CodeObjectCreateExpression) e);
            else if (e is AttributeArgument) this.GenerateOperatorExpression((AttributeArgument) e);
            else if (e is AttributeList) this.GenerateCallExpression((AttributeList) e);
            else if (e is ConstructorInvoke) this.GenerateMethodInvoke((ConstructorInvoke) e);
            else if (e is CodeIndexerReference) this.GenerateCatch((CodeIndexerReference) e);
            else if (e is CodeArrayIndexerExpression) this.GenerateCast((CodeArrayIndexerExpression) e);
            else if (e is CodeArrayCreateExpression) this.GenerateBlock((CodeArrayCreateExpression) e);
            else if (e is ArrayCreate) this.GenerateGoto((ArrayCreate) e);
            else if (e is CodeCastExpression) this.GenerateCastExpression((CodeCastExpression) e);
            else if (e is BinaryOperatorExpression) this.GenerateBinaryOperator((BinaryOperatorExpression) e);
            else if (e is AnonymousMethodExpression) this.GenerateMethodReturn((AnonymousMethodExpression) e);
            else if (e is CodeSnippetExpression) this.Output.Write(((CodeSnippetExpression) e).Value);
            else if (e is System.CodeDom.CodePrimitiveExpression) this.GeneratePrimitive(((System.CodeDom.CodePrimitiveExpression) e).Value);
            else if (e is CodeTypeReferenceExpression) this.OutputType(((CodeTypeReferenceExpression) e).Type);
            else if (e is CodeParameterDeclarationExpression) this.OutputTypeNamePair(((CodeParameterDeclarationExpression) e).Type, ((CodeParameterDeclarationExpression) e).Name, null);
            else this.Output.WriteComment(StringTable.UnsupportedStatementComment());
        }

        protected virtual string ThisToken()
        {
            return StringTable.ThisKeyword();
        }

        protected virtual string BaseToken()
        {
            return StringTable.BaseKeyword();
        }

        protected virtual void GenerateTypeOf(TypeOfExpression expression)
        {
            this.Output.WriteKeyword(StringTable.TypeOfKeyword());
            this.Output.Write(StringTable.DecodeTextAt380Len2());
            this.OutputType(expression.GetReferencedType());
            this.Output.Write(StringTable.DecodeTextAt394Len2());
        }

        /// <summary>A constant: null, a string or char (quoted by the language), a boolean or a number.</summary>
        protected virtual void GeneratePrimitive(object value)
        {
            if (value == null)
            {
                this.Output.WriteKeyword(StringTable.NullKeyword());
            }
            else if (value is string)
            {
                this.Output.WriteLiteral(this.FormatName((string) value));
            }
            else if (value is char)
            {
                this.Output.WriteLiteral(this.FormatName(value.ToString()));
            }
            else if (value is bool)
            {
                this.Output.WriteKeyword((bool) value ? StringTable.TrueKeyword() : StringTable.FalseKeyword());
            }
            else if (value is float)
            {
                this.GenerateFloat((float) value);
            }
            else if (value is double)
            {
                this.Output.WriteNumber(((double) value).ToString("R", CultureInfo.InvariantCulture));
            }
            else
            {
                this.Output.WriteNumber(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        protected virtual void GenerateCastExpression(CodeCastExpression expression)
        {
            this.Output.Write(StringTable.DecodeTextAt380Len2());
            this.OutputType(expression.GetTargetType());
            this.Output.Write(StringTable.DecodeTextAt394Len2());
            this.GenerateExpression(expression.GetExpression());
        }

        /// <summary>left op right in brackets; a unary operator goes before its operand.</summary>
        protected virtual void GenerateBinaryOperator(BinaryOperatorExpression expression)
        {
            this.Output.Write(StringTable.DecodeTextAt380Len2());
            if (expression.GetRight() == null)
            {
                this.Output.Write(this.GetOperatorText(expression.GetOperator()));
                this.GenerateExpression(expression.GetLeft());
            }
            else
            {
                this.GenerateExpression(expression.GetLeft());
                this.Output.Write(StringTable.DecodeTextAt36Len2());
                this.Output.Write(this.GetOperatorText(expression.GetOperator()));
                this.Output.Write(StringTable.DecodeTextAt36Len2());
                this.GenerateExpression(expression.GetRight());
            }
            this.Output.Write(StringTable.DecodeTextAt394Len2());
        }

        /// <summary>The operator's own name stands for its token where a language gives none.</summary>
        protected virtual string GetOperatorText(BinaryOperatorType op)
        {
            return op.ToString();
        }

        // ---- output helpers ----

        protected int GetIndent()
        {
            return this.Output.Indent;
        }

        protected void SetIndent(int value)
        {
            this.Output.Indent = value;
        }

        /// <summary>A name: a reference to an item, or the name a declaration gives.</summary>
        protected void OutputIdentifier(string name, object item, bool reference)
        {
            string text = this.EscapeString(name);
            if (reference)
            {
                this.Output.WriteReference(text, item);
            }
            else
            {
                this.Output.WriteDeclaration(text, item);
            }
        }

        protected void OutputType(CodeTypeReference type)
        {
            if (type != null)
            {
                this.Output.WriteReference(this.GetTypeOutput(type), type.UserData[UserDataKey.Type]);
            }
        }

        /// <summary>The type's name, then one bracket pair per array rank; a generic instance's name without its arity, then its arguments.</summary>
        protected virtual string GetTypeOutput(CodeTypeReference type)
        {
            if (type.ArrayElementType != null)
            {
                return this.GetTypeOutput(type.ArrayElementType) + StringTable.DecodeAt4024Len2() + new string(',', Math.Max(0, type.ArrayRank - 1)) + StringTable.DecodeAt4030Len2();
            }
            if (type.TypeArguments.Count > 0)
            {
                string[] arguments = new string[type.TypeArguments.Count];
                for (int i = 0; i < arguments.Length; i++)
                {
                    arguments[i] = this.GetTypeOutput(type.TypeArguments[i]);
                }
                int tick = type.BaseType.IndexOf('`');
                return this.QuoteIdentifier(tick < 0 ? type.BaseType : type.BaseType.Substring(0, tick)) + this.FormatTypeArguments(arguments);
            }
            return this.QuoteIdentifier(type.BaseType);
        }

        /// <summary>A generic instance's arguments as the browser lists them.</summary>
        protected virtual string FormatTypeArguments(string[] arguments)
        {
            return StringTable.GenericListOpen() + string.Join(StringTable.GenericListSeparator(), arguments) + StringTable.GenericListClose();
        }

        internal string GetTypeName(TypeSymbol type, SymbolSource context)
        {
            // A method's type parameter, read by its position, is named as its method declares it (T).
            GenericMethodParameter parameter = type as GenericMethodParameter;
            object[] parameters = parameter != null && parameter.OwnerMethod() != null ? parameter.OwnerMethod().GenericArguments() : null;
            if (parameters != null && parameter.Position() < parameters.Length && parameters[parameter.Position()] is GenericParameter)
            {
                return ((NamedItem)parameters[parameter.Position()]).GetName();
            }
            // A generic type is named without its arity (Box, not Box`1): its parameters or arguments follow.
            string name = type == null ? string.Empty : type.GetName();
            return name.IndexOf('`') < 0 ? name : name.Substring(0, name.IndexOf('`'));
        }

        /// <summary>The symbol a type reference or an expression stands for, when the converter recorded one.</summary>
        protected TypeSymbol ResolveType(CodeObject node)
        {
            if (node == null)
            {
                return null;
            }
            return (node.UserData[UserDataKey.Type] as TypeSymbol) ?? (node.UserData[UserDataKey.Symbol] as TypeSymbol);
        }

        protected void OutputTypeNamePair(CodeTypeReference type, string name, object item)
        {
            this.OutputTypeNamePairCore(type, name, item);
        }

        /// <summary>Type then name; a language that puts the name first overrides this.</summary>
        protected virtual void OutputTypeNamePairCore(CodeTypeReference type, string name, object item)
        {
            this.OutputType(type);
            this.Output.Write(StringTable.DecodeTextAt36Len2());
            this.OutputIdentifier(name, item, false);
        }

        /// <summary>Expressions with separators; with a wrap count a new line starts after that many.</summary>
        protected void OutputExpressionList(IEnumerable expressions, bool newLines = false, int wrap = 0, CodeTypeReference type = null)
        {
            int count = 0;
            foreach (CodeExpression expression in expressions)
            {
                if (count > 0)
                {
                    this.Output.Write(StringTable.SegmentAt416Len4());
                    if (newLines || (wrap > 0 && count % wrap == 0))
                    {
                        this.Output.WriteLine();
                    }
                }
                this.GenerateExpression(expression);
                count++;
            }
        }

        protected void OutputParameters(CodeParameterDeclarationExpressionCollection parameters)
        {
            bool first = true;
            foreach (CodeParameterDeclarationExpression parameter in parameters)
            {
                if (!first)
                {
                    this.Output.Write(StringTable.SegmentAt416Len4());
                }
                first = false;
                this.OutputDirection(parameter.Direction);
                this.OutputTypeNamePair(parameter.Type, parameter.Name, parameter.UserData[UserDataKey.Source]);
            }
        }

        /// <summary>A ref or out parameter's mark; a language with one writes it.</summary>
        protected virtual void OutputDirection(FieldDirection direction)
        {
        }

        /// <summary>Each attribute between the language's brackets, with its arguments.</summary>
        protected void OutputAttributes(CodeAttributeDeclarationCollection attributes, bool inline, string prefix = null, bool newLine = false)
        {
            foreach (CodeAttributeDeclaration attribute in attributes)
            {
                this.GenerateAttributes(attributes);
                if (prefix != null)
                {
                    this.Output.Write(prefix);
                }
                this.Output.WriteReference(attribute.Name, attribute.AttributeType);
                if (attribute.Arguments.Count > 0)
                {
                    this.Output.Write(StringTable.DecodeTextAt380Len2());
                    bool first = true;
                    foreach (CodeAttributeArgument argument in attribute.Arguments)
                    {
                        if (!first)
                        {
                            this.Output.Write(StringTable.SegmentAt416Len4());
                        }
                        first = false;
                        if (!string.IsNullOrEmpty(argument.Name))
                        {
                            this.Output.Write(argument.Name + StringTable.DecodeAt20914Len6());
                        }
                        this.GenerateExpression(argument.Value);
                    }
                    this.Output.Write(StringTable.DecodeTextAt394Len2());
                }
                this.GenerateReturnTypeAttributes(attributes);
                if (inline && !newLine)
                {
                    this.Output.Write(StringTable.DecodeTextAt36Len2());
                }
                else
                {
                    this.Output.WriteLine();
                }
            }
        }

        /// <summary>The access keyword of a member.</summary>
        protected virtual void OutputMemberAccess(MemberAttributes attributes, NamedItem item)
        {
            switch (attributes & MemberAttributes.AccessMask)
            {
                case MemberAttributes.Public:
                    this.Output.WriteKeyword(StringTable.PublicKeyword());
                    break;
                case MemberAttributes.Family:
                case MemberAttributes.FamilyOrAssembly:
                    this.Output.WriteKeyword(StringTable.ProtectedKeyword());
                    break;
                case MemberAttributes.Assembly:
                case MemberAttributes.FamilyAndAssembly:
                    this.Output.WriteKeyword(StringTable.InternalKeyword());
                    break;
                case MemberAttributes.Private:
                    this.Output.WriteKeyword(StringTable.PrivateKeyword());
                    break;
            }
        }

        /// <summary>Ends a header line and opens a block, on the same line or the next by BracingStyle.</summary>
        protected void OutputStartingBrace()
        {
            if (this.GetOptions().BracingStyle == "C")
            {
                this.Output.WriteLine();
            }
            else
            {
                this.Output.Write(StringTable.DecodeTextAt36Len2());
            }
            this.Output.WritePunctuationLine(StringTable.SegmentAt174Len2());
        }

        protected bool IsCurrentInterface()
        {
            return this.currentType != null && !(this.currentType is CodeInterfaceDeclaration) && this.currentType.IsInterface;
        }
    }

    internal partial class Reporting
    {
        /// <summary>The arguments the converter gave a constructor's this(...) or base(...) call.</summary>
        internal static class ArgumentChecker
        {
            /// <summary>Throws on a missing argument, which the member's writer turns into an error comment.</summary>
            internal static void Check(CodeExpressionList arguments, TypeDefinition definition, CodeConverter provider)
            {
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (arguments.ItemAt(i) == null)
                    {
                        throw new ArgumentException(StringTable.InvalidIdentifierMessage(), ((NamedItem) definition) != null ? definition.GetName() : i.ToString());
                    }
                }
            }
        }
    }
}

/*
 * Walks a code-model tree of namespaces, types and members and writes source text through an
 * Output writer. Language-specific pieces such as keywords, quoting, blocks and member signatures
 * are left to the abstract methods a subclass supplies. GenerateNamespace writes comments, the
 * namespace start and the imports, then hands each type to GenerateTypes. GenerateType then visits
 * the type's members in a fixed series of passes, each of which filters the whole Members list by
 * kind. The passes share the currentType and currentMember fields, and the ones shown here catch a
 * failing member, write the error as comment text and carry on with the next member.
 */
namespace App.Resources
{
    using JalveVex.ILOMD;
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;

    internal abstract partial class CodeGeneratorBase
    {
        protected const int IndentWidth = 8;
        private CodeGeneratorOptions options;
        /// <summary>
        /// The type being emitted. GenerateType sets it, and the IsCurrent checks read it; it is
        /// null until the first type is generated.
        /// </summary>
        private CodeTypeDeclaration2 currentType;
        private CodeNamespace currentNamespace;
        /// <summary>
        /// Set by each member pass just before that member's comments are written. After a pass
        /// ends it still points at the last member that pass handled.
        /// </summary>
        private CodeTypeMember currentMember;
        /// <summary>
        /// Read only through IsInTypeBody. The constructor, static constructor and named-method
        /// passes open a region only while this is true.
        /// </summary>
        private bool isInTypeBody;
        protected Hashtable UserData;
        /// <summary>
        /// Holds the items behind HasMultipleContexts and GeneratorContext.Pop.
        /// </summary>
        protected GeneratorContext Context;
        protected bool IsSingleLine;
        /// <summary>
        /// Gates IsSimpleValue: while this is false, that check returns false without looking at
        /// the current expression.
        /// </summary>
        private bool isGeneratingExpression;
        protected bool IsInsideMethod;
        protected bool IsInsideProperty;
        /// <summary>
        /// True only while GenerateTypeAttributes runs for a type whose attributes passed
        /// CheckTypeAttributes. GenerateType resets it in a finally block.
        /// </summary>
        protected bool IsEmittingTypeAttributes;
        /// <summary>
        /// IsReservedWord searches this list.
        /// </summary>
        protected List<string> Keywords;
        protected CodeConverter Provider;

        protected abstract bool SupportsFeature(GeneratorSupport support);
        protected abstract bool IsKeyword(string value);
        protected abstract string QuoteIdentifier(string value);
        protected abstract string EscapeString(string value);
        protected abstract void GenerateBlock(CodeArrayCreateExpression element);
        protected abstract void GenerateLoop(CodeObjectCreateExpression element);
        protected abstract void GenerateAssignment(CodeDelegateInvokeExpression element);
        protected abstract void GenerateVariableReference(CodeVariableReference element);
        protected abstract void GenerateMethodInvoke(ConstructorInvoke element);
        protected abstract void GenerateCast(CodeArrayIndexerExpression element);
        protected abstract void GenerateThrow(SnippetExpression element);
        protected abstract void GenerateCallExpression(AttributeList element);
        protected abstract void GenerateOperatorExpression(AttributeArgument element);
        protected abstract void GenerateCatch(CodeIndexerReference element);
        protected abstract void GenerateGoto(ArrayCreate element);
        protected abstract void GenerateTypeDeclaration(CodeExpressionStatement element);
        protected abstract void GenerateEventReference(CodeReturnStatement element);
        protected abstract void GenerateComment(CodeComment comment);
        protected abstract void GenerateProperty(ReturnStatementSource element);
        protected abstract void GenerateField(TryStatementSource element);
        protected abstract void GenerateEnumMember(CodePropertyAssignment element);
        protected abstract void GenerateIndexer(GotoStatementSource element);
        protected abstract void GenerateAttribute(ExpressionStatementSource element);
        protected abstract void GenerateTypeParameter(DeclarationStatementSource element);
        protected abstract void GenerateParameter(IfStatementSource element);
        protected abstract void GenerateLabel(VariableReference element);
        protected abstract void StartLinePragma(CodeLinePragma linePragma);
        protected abstract void EndLinePragma(CodeLinePragma linePragma);
        protected abstract void GenerateSnippetMember(CodeSnippetTypeMember member);
        /// <summary>
        /// Flags default to Full. GenerateMethodReturn passes Inline with a null type, so an
        /// implementation must accept a missing type.
        /// </summary>
        protected abstract void GenerateMemberSignature(CodeMethodDeclaration member, CodeTypeDeclaration2 type, GeneratorFlags flags = GeneratorFlags.Full);
        protected abstract void GenerateMethod(CodeConstructorDeclaration member, CodeTypeDeclaration2 type);
        protected abstract void GenerateTypeMember(CodeStaticConstructorDeclaration member);
        protected abstract void GenerateTypeStart(CodeTypeDeclaration2 type);
        protected abstract void GenerateTypeEnd(CodeTypeDeclaration2 type);
        protected abstract void GenerateNamespaceEnd(CodeNamespace ns);
        protected abstract void GenerateAttributes(CodeAttributeDeclarationCollection attributes);
        protected abstract void GenerateReturnTypeAttributes(CodeAttributeDeclarationCollection attributes);
        protected abstract string FormatName(string name);

        internal virtual void SetNamespace(CodeNamespace ns)
        {
            this.currentNamespace = ns;
        }

        /// <summary>
        /// Class, struct and enum checks all return false when no type is current or when the
        /// current type is a CodeInterfaceDeclaration. Otherwise they defer to the type's own
        /// IsClass, IsStruct or IsEnum.
        /// </summary>
        protected bool IsCurrentClass()
        {
            return ((this.currentType != null) && !(this.currentType is CodeInterfaceDeclaration)) && this.currentType.IsClass;
        }

        protected bool IsCurrentStruct()
        {
            return ((this.currentType != null) && !(this.currentType is CodeInterfaceDeclaration)) && this.currentType.IsStruct;
        }

        protected bool IsCurrentEnum()
        {
            return ((this.currentType != null) && !(this.currentType is CodeInterfaceDeclaration)) && this.currentType.IsEnum;
        }

        /// <summary>
        /// Unlike the three checks above, this one is true exactly when a type is current and it is
        /// a CodeInterfaceDeclaration.
        /// </summary>
        protected bool IsCurrentDelegate()
        {
            return ((this.currentType != null) && (this.currentType is CodeInterfaceDeclaration));
        }

        public bool IsInTypeBody()
        {
            return this.isInTypeBody;
        }

        /// <summary>
        /// Emits one type in this order: comments, start, attributes (early), constructors, the
        /// single named method, static constructors, snippets, fields, attributes (late), events,
        /// other members, nested types, end. Each pass rescans every member, so changing the order
        /// changes where each kind appears in the output.
        /// </summary>
        protected virtual void GenerateType(CodeTypeDeclaration2 type)
        {
            this.currentType = type;
            this.GenerateComments(type.Comments);
            this.GenerateTypeStart(type);
            // A missing AttributesLast key counts as false. If the key is present, its value must
            // be a bool, or the cast throws before any member is written.
            bool attributesLast = type.UserData.Contains(UserDataKey.AttributesLast) && ((bool) type.UserData[UserDataKey.AttributesLast]);
            bool hasAttributes = this.CheckTypeAttributes(type.CustomAttributes);
            // Attributes are written either before the member passes or after the fields, never
            // both. The flag picks which of the two blocks runs.
            if (!attributesLast)
            {
                // The flag is reset in finally so that an exception from GenerateTypeAttributes
                // cannot leave later output believing type attributes are still being emitted.
                this.IsEmittingTypeAttributes = hasAttributes;
                try
                {
                    this.GenerateTypeAttributes(type);
                }
                finally
                {
                    this.IsEmittingTypeAttributes = false;
                }
            }
            this.GeneratePropertyMembers(type);
            this.GenerateTrailingMembers(type);
            this.GenerateMethodMembers(type);
            this.GenerateSnippetMembers(type);
            this.GenerateFields(type);
            if (attributesLast)
            {
                this.IsEmittingTypeAttributes = hasAttributes;
                try
                {
                    this.GenerateTypeAttributes(type);
                }
                finally
                {
                    this.IsEmittingTypeAttributes = false;
                }
            }
            this.GenerateEvents(type);
            this.currentType = type;
            this.GenerateMembers(type);
            this.GenerateNestedTypes(type);
            this.GenerateTypeEnd(type);
        }

        /// <summary>
        /// Emits only CodeStaticConstructorDeclaration members, through GenerateTypeMember. Every
        /// other member kind falls through to the next iteration.
        /// </summary>
        private void GenerateMethodMembers(CodeTypeDeclaration2 type)
        {
            // Records whether a region has been opened, so that at most one region per type wraps
            // this pass.
            bool flag = false;
            foreach (CodeTypeMember member in type.Members)
            {
                try
                {
                    if (member is CodeStaticConstructorDeclaration)
                    {
                        this.currentMember = member;
                        if (this.options.BlankLinesBetweenMembers)
                        {
                            this.Output.WriteLine();
                        }
                        if (!flag && this.IsInTypeBody())
                        {
                            // The region is named from the type name plus a fixed suffix. It opens
                            // before the first matching member's comments, so those comments fall
                            // inside it.
                            this.StartRegion(type.Name + StringTable.MethodMemberRegionSuffix());
                            flag = true;
                        }
                        this.GenerateComments(this.currentMember.Comments);
                        CodeStaticConstructorDeclaration method = (CodeStaticConstructorDeclaration) member;
                        // StartLinePragma and EndLinePragma are both guarded by the same null
                        // test, so each start is matched by exactly one end when the member
                        // generates cleanly.
                        if (method.LinePragma != null)
                        {
                            this.StartLinePragma(method.LinePragma);
                        }
                        this.GenerateTypeMember(method);
                        if (method.LinePragma != null)
                        {
                            this.EndLinePragma(method.LinePragma);
                        }
                    }
                    continue;
                }
                catch (Exception exception)
                {
                    this.GenerateCommentText(new CommentNode(StringTable.ErrorMessagePrefix() + exception.Message));
                    this.GenerateCommentText(new CommentNode(StringTable.StackTracePrefix() + DiagnosticsHost.ExceptionInfo.GetDetails(exception)));
                }
            }
            // ClosePending runs only when StartRegion ran, keeping the two paired. A type with no
            // matching members gets neither.
            if (flag)
            {
                this.ClosePending();
            }
        }

        /// <summary>
        /// Each type goes through GenerateCodeFromType with this generator's output and options.
        /// When BlankLinesBetweenMembers is set, a blank line comes before every type, the first
        /// included.
        /// </summary>
        protected void GenerateTypes(CodeNamespace ns)
        {
            foreach (CodeTypeDeclaration2 type in ns.Types)
            {
                if (this.options.BlankLinesBetweenMembers)
                {
                    this.Output.WriteLine();
                }
                this.GenerateCodeFromType(type, this.output, this.options);
            }
        }

        protected virtual void ValidateIdentifier(string value)
        {
            if (!this.IsKeyword(value))
            {
                throw new ArgumentException(StringTable.InvalidIdentifierMessage(), value);
            }
        }

        /// <summary>
        /// Forwards to the virtual ValidateIdentifier, so an override there also changes this
        /// public entry point.
        /// </summary>
        public void ValidateName(string value)
        {
            this.ValidateIdentifier(value);
        }

        /// <summary>
        /// Despite its name, this pass emits CodeConstructorDeclaration members through
        /// GenerateMethod, after checking their constructor-chaining arguments.
        /// </summary>
        private void GeneratePropertyMembers(CodeTypeDeclaration2 type)
        {
            bool flag = false;
            foreach (CodeTypeMember member in type.Members)
            {
                try
                {
                    if (member is CodeConstructorDeclaration)
                    {
                        this.currentMember = member;
                        if (this.options.BlankLinesBetweenMembers)
                        {
                            this.Output.WriteLine();
                        }
                        if (!flag && this.IsInTypeBody())
                        {
                            this.StartRegion(type.Name + StringTable.PropertyMemberRegionSuffix());
                            flag = true;
                        }
                        this.GenerateComments(this.currentMember.Comments);
                        CodeConstructorDeclaration property = (CodeConstructorDeclaration) member;
                        if (property.LinePragma != null)
                        {
                            this.StartLinePragma(property.LinePragma);
                        }
                        // The this-arguments take precedence: the base arguments are checked only
                        // when the this-argument list is empty. A constructor with both has only
                        // its this-arguments passed to ArgumentChecker.
                        if (property.ThisArguments().Count > 0)
                        {
                            // The as cast yields null when the TypeDefinition entry is missing or
                            // of another type, and that null is passed on to Check.
                            CodeModel.TypeDefinition definition = property.UserData[UserDataKey.TypeDefinition] as CodeModel.TypeDefinition;
                            Reporting.ArgumentChecker.Check(property.ThisArguments(), definition, this.Provider);
                        }
                        else if (property.BaseArguments().Count > 0)
                        {
                            CodeModel.TypeDefinition baseDefinition = property.UserData[UserDataKey.TypeDefinition] as CodeModel.TypeDefinition;
                            Reporting.ArgumentChecker.Check(property.BaseArguments(), baseDefinition, this.Provider);
                        }
                        this.GenerateMethod(property, type);
                        if (property.LinePragma != null)
                        {
                            this.EndLinePragma(property.LinePragma);
                        }
                    }
                    continue;
                }
                catch (Exception exception)
                {
                    this.GenerateCommentText(new CommentNode(StringTable.ErrorMessagePrefix() + exception.Message));
                    this.GenerateCommentText(new CommentNode(StringTable.StackTracePrefix() + DiagnosticsHost.ExceptionInfo.GetDetails(exception)));
                }
            }
            if (flag)
            {
                this.ClosePending();
            }
        }

        /// <summary>
        /// Emits CodeSnippetTypeMember members through GenerateSnippetMember. Unlike the other
        /// passes, it opens no region, and its try covers only snippet members.
        /// </summary>
        private void GenerateSnippetMembers(CodeTypeDeclaration2 type)
        {
            foreach (CodeTypeMember member in type.Members)
            {
                if (member is CodeSnippetTypeMember)
                {
                    try
                    {
                        this.currentMember = member;
                        if (this.options.BlankLinesBetweenMembers)
                        {
                            this.Output.WriteLine();
                        }
                        this.GenerateComments(this.currentMember.Comments);
                        CodeSnippetTypeMember snippet = (CodeSnippetTypeMember) member;
                        if (snippet.LinePragma != null)
                        {
                            this.StartLinePragma(snippet.LinePragma);
                        }
                        this.GenerateSnippetMember(snippet);
                        if (snippet.LinePragma != null)
                        {
                            this.EndLinePragma(snippet.LinePragma);
                        }
                    }
                    catch (Exception exception)
                    {
                        this.GenerateCommentText(new CommentNode(StringTable.ErrorMessagePrefix() + exception.Message));
                        this.GenerateCommentText(new CommentNode(StringTable.StackTracePrefix() + DiagnosticsHost.ExceptionInfo.GetDetails(exception)));
                    }
                }
            }
        }

        /// <summary>
        /// Looks for a plain method, one that is neither a static constructor nor a constructor,
        /// whose Name equals a fixed StringTable value. It emits that method inside a region.
        /// </summary>
        protected void GenerateTrailingMembers(CodeTypeDeclaration2 type)
        {
            bool flag = false;
            foreach (CodeTypeMember member in type.Members)
            {
                try
                {
                    if (((member is CodeMethodDeclaration) && !(member is CodeStaticConstructorDeclaration)) && !(member is CodeConstructorDeclaration))
                    {
                        this.currentMember = member;
                        // Methods with any other name are skipped here, so this pass writes
                        // nothing for them.
                        if (this.currentMember.Name != StringTable.DecodeTextAt9882Len38())
                        {
                            continue;
                        }
                        if (this.options.BlankLinesBetweenMembers)
                        {
                            this.Output.WriteLine();
                        }
                        if (!flag && this.IsInTypeBody())
                        {
                            // The region name comes from a fixed StringTable value instead of the
                            // type name used by the other passes.
                            this.StartRegion(StringTable.EntryPointRegionName());
                            flag = true;
                        }
                        this.GenerateComments(this.currentMember.Comments);
                        CodeMethodDeclaration field = (CodeMethodDeclaration) member;
                        if (field.LinePragma != null)
                        {
                            this.StartLinePragma(field.LinePragma);
                        }
                        // An entry-point declaration is routed to GenerateEntryPoint. Any other
                        // matching method gets its full signature through GenerateMemberSignature.
                        if (member is CodeEntryPointDeclaration)
                        {
                            this.GenerateEntryPoint((CodeEntryPointDeclaration) member, type);
                        }
                        else
                        {
                            this.GenerateMemberSignature(field, type, GeneratorFlags.Full);
                        }
                        if (field.LinePragma != null)
                        {
                            this.EndLinePragma(field.LinePragma);
                        }
                        // Stops after the first matching method, so at most one is emitted. If
                        // that method throws, the catch runs and the loop keeps searching for
                        // another match.
                        break;
                    }
                    continue;
                }
                catch (Exception exception)
                {
                    this.GenerateCommentText(new CommentNode(StringTable.ErrorMessagePrefix() + exception.Message));
                    this.GenerateCommentText(new CommentNode(StringTable.StackTracePrefix() + DiagnosticsHost.ExceptionInfo.GetDetails(exception)));
                }
            }
            if (flag)
            {
                this.ClosePending();
            }
        }

        /// <summary>
        /// BeginScope follows the namespace start, and EndScope comes only after
        /// GenerateNamespaceEnd, so the closing text is written while the scope is still open. A
        /// blank line separates the imports from the types.
        /// </summary>
        protected virtual void GenerateNamespace(CodeNamespace ns)
        {
            this.GenerateComments(ns.Comments);
            this.GenerateNamespaceStart(ns);
            this.Output.BeginScope(ns);
            this.GenerateImports(ns);
            this.Output.WriteLine();
            this.GenerateTypes(ns);
            this.GenerateNamespaceEnd(ns);
            this.Output.EndScope();
        }

        /// <summary>
        /// Checks three masked parts of the attributes in order: the vtable bits, then the scope
        /// bits, then the access bits. The new keyword is written when the vtable part is exactly
        /// New.
        /// </summary>
        protected virtual void GenerateMemberAttributes(MemberAttributes attributes, CodeModel.NamedItem item)
        {
            MemberAttributes masked = attributes & MemberAttributes.VTableMask;
            if (masked == MemberAttributes.New)
            {
                this.Output.WriteKeyword(StringTable.NewKeyword());
            }
            masked = attributes & MemberAttributes.ScopeMask;
            // Abstract, Static and Override write their keyword and return. Final returns with
            // nothing written. In all four cases no access keyword is written; for example,
            // Public|Static yields only the static keyword.
            switch (masked)
            {
                case MemberAttributes.Abstract:
                    this.Output.WriteKeyword(StringTable.AbstractKeyword());
                    return;

                case MemberAttributes.Final:
                    return;

                case MemberAttributes.Static:
                    this.Output.WriteKeyword(StringTable.StaticKeyword());
                    return;

                case MemberAttributes.Override:
                    this.Output.WriteKeyword(StringTable.OverrideKeyword());
                    return;
            }
            // This point is reached only when the scope part matches none of the four cases above.
            // Family and Public both write the same AccessKeyword, and every other access level
            // writes nothing.
            masked = attributes & MemberAttributes.AccessMask;
            switch (masked)
            {
                case MemberAttributes.Family:
                case MemberAttributes.Public:
                    this.Output.WriteKeyword(StringTable.AccessKeyword());
                    return;
            }
        }

        /// <summary>
        /// Writes the anonymous method's signature inline, with no owning type.
        /// </summary>
        protected virtual void GenerateMethodReturn(AnonymousMethodExpression methodReturn)
        {
            this.GenerateMemberSignature(methodReturn.Method, null, GeneratorFlags.Inline);
        }

        protected virtual void GenerateFloat(float value)
        {
            // InvariantCulture keeps the number text independent of the thread's culture. For
            // example, a decimal separator stays a period even under a culture that uses a comma.
            this.Output.WriteNumber(value.ToString(StringTable.FloatFormat(), CultureInfo.InvariantCulture));
        }

        protected bool HasMultipleContexts()
        {
            // True only when the context holds two or more items; zero or one gives false.
            return (this.Context.Items().Count > 1);
        }

        /// <summary>
        /// Outside expression generation this always returns false. Inside it, the result is true
        /// only when the current expression is non-null and is a cast, a DeclarationStatementSource
        /// or an anonymous method.
        /// </summary>
        protected bool IsSimpleValue()
        {
            if (this.isGeneratingExpression)
            {
                object expression = this.CurrentExpression();
                return ((expression != null) && (((expression is CodeCastExpression) || (expression is DeclarationStatementSource)) || (expression is AnonymousMethodExpression)));
            }
            return false;
        }

        /// <summary>
        /// Writes a leading keyword and an opening brace, then the statements one indent level
        /// deeper. It restores the indent and writes the closing punctuation line, then a second
        /// keyword and the condition between ConditionStart and ConditionEnd.
        /// </summary>
        protected virtual void GenerateDoWhile(DoWhileStatement statement)
        {
            this.Output.WriteKeyword(StringTable.DecodeAt278Len4());
            this.OutputStartingBrace();
            int indent = this.GetIndent();
            // The indent is read and then set again instead of being incremented in place, so it
            // moves through GetIndent and SetIndent. For example, a body at indent 2 is written at
            // 3, and the trailing condition goes back to 2.
            this.SetIndent(indent + 1);
            this.GenerateStatements(statement.GetStatements());
            indent = this.GetIndent();
            this.SetIndent(indent - 1);
            this.Output.WritePunctuationLine(StringTable.SegmentAt178Len2());
            this.Output.WriteKeyword(StringTable.DecodeAt10814Len10());
            this.Output.WritePunctuation(StringTable.ConditionStart());
            this.GenerateExpression(statement.GetCondition());
            this.Output.WritePunctuationLine(StringTable.ConditionEnd());
        }

        /// <summary>
        /// The using statement's own content is not emitted: a comment statement is generated in
        /// its place.
        /// </summary>
        protected virtual void GenerateUsing(CodeUsingStatement statement)
        {
            this.GenerateStatement(new CommentNode(StringTable.UnsupportedStatementComment()));
        }

        /// <summary>
        /// Only writes the file header; the compile unit's namespaces are not visited in this
        /// method.
        /// </summary>
        protected virtual void GenerateCompileUnit(CodeCompileUnit unit)
        {
            this.GenerateFileHeader();
        }

        protected virtual void GenerateCompileUnitStart(CodeCompileUnit unit)
        {
        }

        /// <summary>
        /// List.Contains uses default string equality, which is ordinal and case-sensitive, so a
        /// word differing from a listed one only in case is not reserved.
        /// </summary>
        protected virtual bool IsReservedWord(string value)
        {
            return this.Keywords.Contains(value);
        }

        /// <summary>
        /// UserData, Context and Provider are assigned before InitializeKeywords runs, so that
        /// method can already use them.
        /// </summary>
        internal CodeGeneratorBase(CodeConverter provider)
        {
            this.UserData = new Hashtable();
            this.Context = new GeneratorContext();
            this.Provider = provider;
            this.InitializeKeywords();
        }

        /// <summary>
        /// Pop removes from index 0, so items come out in the order they were added at the end. On
        /// an empty list it returns null instead of throwing.
        /// </summary>
        internal class GeneratorContext
        {
            internal object Pop()
            {
                if (this.items.Count > 0)
                {
                    object item = this.items[0];
                    this.items.RemoveAt(0);
                    return item;
                }
                return null;
            }

            /// <summary>
            /// Returns the live list, not a copy, so callers that add to or remove from it change
            /// what Pop and HasMultipleContexts see.
            /// </summary>
            internal ArrayList Items()
            {
                return this.items;
            }

            private ArrayList items = new ArrayList();

        }

        /// <summary>
        /// These are plain sequential values starting at 0, not bit flags. Combining them with the
        /// or operator produces another member, for example Inline (1) or Nested (2) gives Forced
        /// (3).
        /// </summary>
        internal enum GeneratorFlags
        {
            Full,
            Inline,
            Nested,
            Forced,
            Signature,
            Body,
            LocalDeclaration
        }
    }
}

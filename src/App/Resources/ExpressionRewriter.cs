/*
 * Rewrites lists of code-model statements in place, one statement at a time, through a context
 * that carries the host converter, the list, a visitor callback and a cursor Index. Contexts
 * blanks statements that touch the state field, turns false/0 and true/1 returns into
 * YieldStatement nodes, and maps bracketed member names to declared variables. MethodRewriter
 * turns delegate creations and cached-delegate checks into AnonymousMethodExpression nodes, while
 * ExpressionBuilder and QueryRewriter build expressions from call arguments. Passes queue
 * statements on the context's pending list while they rewrite. They remove those statements only
 * after the current statement's expressions are replaced, then move Index back to that statement.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CodeModel;

namespace App.Resources
{
    internal partial class ExpressionRewriter
    {
        /// <summary>
        /// Builds a context for one statement list. Its parameters match the ContextBase
        /// constructor: host converter, list, and the visitor to run on each statement.
        /// </summary>
        internal delegate ContextBase ContextFactory(CodeConverter cdc, CodeStatementList cs, ExpressionRewriter.ContextVisitor walker);
        /// <summary>
        /// Per-statement callback. It receives a context whose Index selects the statement to
        /// process. RewriteStatementAt, RewriteStatementTree, RewriteStatementChildren and
        /// RewriteQueryStatement all have this shape.
        /// </summary>
        internal delegate void ContextVisitor(ExpressionRewriter.ContextBase ic);
        /// <summary>
        /// Maps one expression node to another. ExpressionMapper has the same signature, so a
        /// method fitting either can be wrapped in both.
        /// </summary>
        internal delegate ExpressionNode ExpressionTransform(ExpressionNode exp);
        internal delegate ExpressionNode ExpressionMapper(ExpressionNode exp);
        /// <summary>
        /// Per-walk state shared by the visitor passes. A pass reads Statements.StatementAt(Index),
        /// may replace or queue statements, and may move Index. Later statements of the walk
        /// therefore see the list as the earlier ones left it.
        /// </summary>
        internal class ContextBase
        {
            #region Variables, Constructor
            internal CodeConverter Host;
            internal CodeStatementList Statements;
            internal ExpressionRewriter.ContextVisitor Visitor;
            /// <summary>
            /// Starts at 0. After removing pending statements, the passes below reset it to the
            /// current statement's new position, so the walk does not skip or repeat a statement.
            /// </summary>
            internal int Index = 0;//position in collection Statements
            #endregion
            internal ContextBase(CodeConverter host, CodeStatementList statements, ExpressionRewriter.ContextVisitor visitor)
            {
                this.Host = host;
                this.Statements = statements;
                this.Visitor = visitor;
            }

            /// <summary>
            /// Stays null until GetPendingStatements is first called. It starts with capacity 1
            /// because a single rewrite usually queues one or two statements.
            /// </summary>
            private List<StatementNode> PendingStatements;
            /// <summary>
            /// Always returns a non-null list, so calling it just to test Count creates the list.
            /// Queued statements stay in Statements until the pass has finished the current
            /// statement's expressions, which keeps Index and the statements before it valid during
            /// the rewrite.
            /// </summary>
            internal List<StatementNode> GetPendingStatements()
            {
                if (PendingStatements == null)
                    PendingStatements = new List<StatementNode>(1);
                return PendingStatements;
            }
            private List<DeclarationStatementSource> PendingTargets;
        }
        /// <summary>
        /// Adds no members of its own. RewriteQueryStatement casts its context to this type, so
        /// that pass must be given a NestedRewriteContext.
        /// </summary>
        internal class NestedRewriteContext : ContextBase
        {
            internal NestedRewriteContext(CodeConverter host, CodeStatementList statements, ContextVisitor visitor)
                : base(host, statements, visitor)
            { }
        }

        internal static class TypeArgumentReader
        {
            /// <summary>
            /// Returns the text between the first '&lt;' and the first '&gt;'. For "a&lt;b&gt;c" it
            /// returns "b". It returns null when either bracket is missing, when nothing lies
            /// between them ("&lt;&gt;"), or when '&gt;' comes before '&lt;'. RewriteTypeReference
            /// slices names the same way.
            /// </summary>
            static string ExtractTypeArgument(string name)
            {
                int start = name.IndexOf('<');
                int end = name.IndexOf('>');
                if (start == -1 || end == -1 || end - start <= 1)
                    return null;
                return name.Substring(start + 1, end - (start + 1));
            }
        }
        #region replacers
        internal static partial class Contexts
        {
            /// <summary>
            /// Builds a TypeContext whose visitor is RewriteStatementAt and walks coll with it.
            /// Every declaration named in the aliases map that is not yet in any list is then added
            /// to the front of coll. Reporting.Current must already be set, because the walk and
            /// the insertion both go through it.
            /// </summary>
            internal static void RewriteBlock(CodeConverter decompiler, TypeDefinition td, TypeSymbol md, TypeDefinition memberData, TypeSymbol typeData, CodeStatementList coll)
            {
                // Every statement in coll is visited through RewriteStatementAt. aliases collects the
                // compiler-name-to-id mappings made while rewriting.
                TypeContext h = new TypeContext(decompiler, td, md, memberData, coll, new ContextVisitor(RewriteStatementAt), null);

                // During the walk, RewriteTypeReference fills h.aliases with each bracketed member
                // name it turns into a variable, keyed by that member name.
                Walk(h, true);

                if (h.aliases.Count > 0)
                {
                    // Each declaration goes in at index 0, so a declaration inserted later ends up
                    // above one inserted earlier. The final order is the reverse of the
                    // dictionary's enumeration order.
                    foreach (KeyValuePair<string, string> kvp in h.aliases)
                    {
                        DeclarationStatementSource declaration = Reporting.Current.FindVariable(kvp.Value);
                        // FindVariable may return null for an unknown id, and that case is
                        // skipped. A declaration that already has an owner list is also skipped,
                        // so a variable is never declared twice in the output.
                        if (declaration != null && declaration.GetOwnerList() == null)
                            coll.InsertStatement(0, declaration);
                    }
                }
                // Reporting.Complete runs last, after the declarations have been inserted.
                Reporting.Complete();
            }

            /// <summary>
            /// Reports the goto labels in both branches of the if, so labels stay tracked after the
            /// if itself is blanked by the caller.
            /// </summary>
            private static void ProcessRewriteLists(IfStatementSource body)
            {
                ScanDeclarations(body.GetTrueStatements());
                ScanDeclarations(body.GetFalseStatements());
            }

            /// <summary>
            /// Visitor used by RewriteBlock. It first applies the statement-kind rules below. A
            /// matched rule either blanks or replaces the statement and returns at once, skipping
            /// the expression rewriting. An unmatched statement falls through to have the
            /// expressions of its direct block children, and then its own expressions, passed
            /// through RewriteTypeReference.
            /// </summary>
            internal static void RewriteStatementAt(ContextBase walker)
            {
                StatementNode s = walker.Statements.StatementAt(walker.Index);
                // Null and Empty statements are left as they are. This also skips the child
                // rewriting at the end, so blanked statements cost nothing on later visits.
                if (s != null && s.Kind() != StatementKind.Empty)
                {
                    switch (s.Kind())
                    {
                        // The catch bodies and the non-empty finally body are appended after the
                        // last statement of the current list, in that order, and the try statement
                        // is blanked. The try body is not appended. Because the method returns
                        // here, the appended statements are rewritten only if the walk reaches
                        // them at the end of the list.
                        case StatementKind.Try:
                            TryStatementSource tc = (TryStatementSource)s;
                            foreach (CatchClauseSource clause in tc.GetCatchClauses())
                            {
                                walker.Statements.AddStatements(clause.GetStatements());
                            }
                            if (tc.GetFinallyStatements().Count > 0)
                                walker.Statements.AddStatements(tc.GetFinallyStatements());
                            walker.Statements.SetStatement(walker.Index, new EmptyStatement());
                            return;
                        // Both sides of an assignment are checked against StateField. A write to
                        // it or a read from it blanks the statement. Any other assignment breaks
                        // out to the child rewriting.
                        case StatementKind.Assign:
                            CodeAssignmentStatement assignment = (CodeAssignmentStatement)s;
                            ExpressionNode t = assignment.GetLeft();
                            if (t.Kind() == ExpressionKind.DelegateInvoke)
                            {
                                CodeDelegateInvokeExpression invoke = (CodeDelegateInvokeExpression)t;
                                TypeContext context = (TypeContext)walker;
                                // Writing to the field named by StateField marks a state assignment that
                                // has no counterpart in source, so the statement is blanked. A
                                // null StateField disables this match.
                                if (context.StateField != null && invoke.GetMemberName() == ((NamedItem)context.StateField).GetName())
                                {
                                    walker.Statements.SetStatement(walker.Index, new EmptyStatement());
                                    return;
                                }
                            }
                            // A read of the state field also blanks the statement. When the value
                            // went into an argument reference, that variable name is passed to
                            // DropVariable, because nothing will assign it any more.
                            t = assignment.GetRight();
                            if (t.Kind() == ExpressionKind.DelegateInvoke)
                            {
                                CodeDelegateInvokeExpression invoke = (CodeDelegateInvokeExpression)t;
                                TypeContext context = (TypeContext)walker;
                                if (context.StateField != null && invoke.GetMemberName() == ((NamedItem)context.StateField).GetName())
                                {
                                    walker.Statements.SetStatement(walker.Index, new EmptyStatement());
                                    if (assignment.GetLeft() != null && assignment.GetLeft().Kind() == ExpressionKind.ArgumentReference)
                                    {
                                        CodeArgumentReference argument = (CodeArgumentReference)assignment.GetLeft();
                                        Reporting.Current.DropVariable(argument.GetName());
                                    }

                                    //statement below happens in a case when yield return isn't written on same lines as conditional expression
                                    //e.g. 
                                    //if(x > 4) {
                                    // yield return 4;
                                    //}
                                    if (walker.Index + 1 < walker.Statements.Count)
                                    {
                                        // Only the very next statement is examined, and only when
                                        // it exists (the bound check keeps StatementAt in range)
                                        // and is an if whose condition is a binary operator.
                                        IfStatementSource nextIf = walker.Statements.StatementAt(walker.Index + 1) as IfStatementSource;
                                        if (nextIf != null && nextIf.GetCondition() != null && nextIf.GetCondition().Kind() == ExpressionKind.BinaryOperator)
                                        {
                                            BinaryOperatorExpression condition = (BinaryOperatorExpression)nextIf.GetCondition();
                                            // The left side of the assignment must equal the
                                            // condition's left operand. For example, x = state; if
                                            // (x > 4) {...} matches, and the if's branches are
                                            // scanned for labels before the if is blanked.
                                            if (RewriterModel.SameExpression(assignment.GetLeft(), condition.GetLeft()))
                                            {
                                                // delay all statements - in fact they are fitted to predicate as condition is part 
                                                // of source expression
                                                ProcessRewriteLists(nextIf);
                                                //delete yield statement
                                                walker.Statements.SetStatement(walker.Index + 1, new EmptyStatement());
                                                return;
                                            }
                                        }
                                    }
                                    // Even without a following if, the state read is fully handled
                                    // here, so its blanked statement gets no child rewriting.
                                    return;
                                }
                            }
                            break;
                        // A declaration whose initializer reads the state field is handled like
                        // the read case above. The statement is blanked, and the declared name is
                        // passed to DropVariable.
                        case StatementKind.VariableDeclaration:
                            #region yield break;
                            DeclarationStatementSource declaration = (DeclarationStatementSource)s;
                            if (declaration.GetInitExpression() != null && declaration.GetInitExpression().Kind() == ExpressionKind.DelegateInvoke)
                            {
                                CodeDelegateInvokeExpression invoke = (CodeDelegateInvokeExpression)declaration.GetInitExpression();
                                TypeContext context = (TypeContext)walker;
                                if (context.StateField != null && invoke.GetMemberName() == ((NamedItem)context.StateField).GetName())
                                {
                                    walker.Statements.SetStatement(walker.Index, new EmptyStatement());
                                    Reporting.Current.DropVariable(declaration.GetVariableName());
                                    //statement below happens in a case when yield return isn't written on same lines as conditional expression
                                    //e.g. 
                                    //if(x > 4) {
                                    // yield break;
                                    //}
                                    if (walker.Index + 1 < walker.Statements.Count)
                                    {
                                        IfStatementSource nextIf = walker.Statements.StatementAt(walker.Index + 1) as IfStatementSource;
                                        if (nextIf != null && nextIf.GetCondition() != null && nextIf.GetCondition().Kind() == ExpressionKind.BinaryOperator)
                                        {
                                            var condition = nextIf.GetCondition() as BinaryOperatorExpression;
                                            var argument = condition != null ? condition.GetLeft() as CodeArgumentReference : null;
                                            // Unlike the assignment case, the match is by name.
                                            // The condition's left operand must be an argument
                                            // reference whose name equals the declared variable
                                            // name, and any other left operand leaves the if
                                            // untouched.
                                            if (argument != null && argument.GetName() == declaration.GetVariableName())
                                            {
                                                // delay all statements - in fact they are fitted to predicate as condition is part 
                                                // of source expression
                                                ProcessRewriteLists(nextIf);
                                                //delete yield statement
                                                walker.Statements.SetStatement(walker.Index + 1, new EmptyStatement());
                                                return;
                                            }
                                        }
                                    }
                                    return;
                                }
                            }
                            #endregion
                            break;
                        // Only returns of a primitive constant are considered. Any other return
                        // expression breaks out to the child rewriting unchanged.
                        case StatementKind.Return:
                            ReturnStatementSource returnStatement = (ReturnStatementSource)s;
                            if (returnStatement.GetExpression() != null && returnStatement.GetExpression().Kind() == ExpressionKind.Primitive)
                            {
                                #region yield return false; 
                                CodePrimitiveExpression value = (CodePrimitiveExpression)returnStatement.GetExpression();
                                // && binds tighter than ||, so this reads as (bool false) or (int
                                // 0). A long 0 or a string fails both tests.
                                if (value.GetValue() is bool && ((bool)value.GetValue()) == false ||
                                    value.GetValue() is Int32 && ((int)value.GetValue()) == 0)
                                {
                                    // Inside any For, ForEach, While or DoWhile ancestor, the
                                    // return becomes a YieldStatement with no expression. Outside
                                    // loops it is simply blanked.
                                    if (ContainsJump(s))
                                    {
                                        walker.Statements.SetStatement(walker.Index, new YieldStatement(null));
                                    }
                                    else
                                        walker.Statements.SetStatement(walker.Index, new EmptyStatement());
                                    return;
                                }
                                #endregion
                                //yield return true;
                                else if (value.GetValue() is Boolean && ((bool)value.GetValue()) == true ||
                                    value.GetValue() is Int32 && ((int)value.GetValue()) == 1)
                                {
                                    //find yield condition
                                    if (walker.Index > 0)
                                    {
                                        // Searches backward from the statement just before the
                                        // return for an assignment to CurrentField. For [f.cur =
                                        // 5; return true;], the return becomes a YieldStatement of
                                        // 5 and the assignment at the index given by
                                        // condition.GetIndex() is blanked. Without such an
                                        // assignment the return is left as it is.
                                        CodeAssignmentStatement condition = FindPrecedingAssignment((TypeContext)walker, walker.Statements, walker.Index - 1);
                                        if (condition != null)
                                        {
                                            walker.Statements.SetStatement(walker.Index, new YieldStatement(condition.GetRight()));
                                            //remove condition statement - it will be fitted to predicate
                                            walker.Statements.SetStatement(condition.GetIndex(), new EmptyStatement());
                                        }
                                    }
                                }
                            }
                            break;
                    }
                    // The statement is read again because the switch may have replaced it. A
                    // return of true, for example, is now a YieldStatement, so its blocks are the
                    // ones that get walked.
                    StatementNode current = walker.Statements.StatementAt(walker.Index);
                    if (current != null)
                    {
                        // Goes down only one level. Each direct block child gets its own
                        // expressions rewritten, but statements nested deeper are not reached by
                        // this loop.
                        for (int count = current.BlockStatementCount(), i = 0; i < count; i++)
                        {
                            StatementNode child = current.BlockStatementAt(i) as StatementNode;
                            if (child != null)
                                RewriteChildStatements(walker, child);
                        }
                    }
                    // The original statement s is passed even when the slot now holds a
                    // replacement. The moved expression inside a new YieldStatement is shared with
                    // s, so it is still rewritten.
                    RewriteChildStatements(walker, s);
                }
            }

            /// <summary>
            /// Rewrites each top-level expression of stmt. The node returned by
            /// RewriteTypeReference is what gets its children rewritten, and it is then stored back
            /// in place of the old one. RewriteTypeReference never returns null for a non-null
            /// input, so every slot is written back.
            /// </summary>
            static void RewriteChildStatements(ContextBase walker, StatementNode stmt)
            {
                ExpressionNode parent = null;
                for (int s1 = stmt.ExpressionCount(), s2 = 0; s2 < s1; s2++)
                {
                    ExpressionNode s3 = stmt.ExpressionAt(s2);
                    if (s3 != null)
                    {
                        parent = RewriteTypeReference(walker, s3);
                        if (parent != null)
                        {
                            RewriteChildExpressions(parent, walker);
                            stmt.SetExpressionAt(s2, parent);
                            parent = null;
                        }
                    }
                }
            }
            /// <summary>
            /// Works post-order: children are rewritten before their parent is passed to
            /// RewriteTypeReference, so a replacement node's own children have already been
            /// handled.
            /// </summary>
            static void RewriteChildExpressions(ExpressionNode exp, ContextBase walker)
            {
                for (int s1 = exp.ExpressionCount(), s2 = 0; s2 < s1; s2++)
                {
                    ExpressionNode s3 = exp.ExpressionAt(s2);
                    if (s3 != null)
                    {
                        RewriteChildExpressions(s3, walker);
                        ExpressionNode s4 = RewriteTypeReference(walker, s3);
                        exp.SetExpressionAt(s2, s4);
                    }
                }
            }
            /// <summary>
            /// Only DelegateInvoke nodes are candidates, and every other node is returned
            /// unchanged. The context must be a TypeContext, since the cast would otherwise throw.
            /// A match is looked up in CapturedFields first, then in the aliases map, then by
            /// parsing the bracketed part of the member name.
            /// </summary>
            static ExpressionNode RewriteTypeReference(ContextBase walker, ExpressionNode exp)
            {
                if (exp != null && exp.Kind() == ExpressionKind.DelegateInvoke)
                {
                    TypeContext context = (TypeContext)walker;
                    CodeDelegateInvokeExpression invoke = (CodeDelegateInvokeExpression)exp;
                    string name = invoke.GetMemberName();

                    // The names in CapturedFields are checked before the aliases map and bracket parsing. A match
                    // becomes a plain variable reference, not an argument reference tied to a
                    // declaration.
                    if (context.CapturedFields != null)
                        foreach (NamedItem attribute in context.CapturedFields)
                        {
                            if (name == ((NamedItem)attribute).GetName())
                                return new CodeVariableReference(((NamedItem)attribute).GetName());
                        }
                    // A name seen before reuses its recorded id, so every occurrence of the same
                    // member name maps to the same declaration.
                    string mapped = context.aliases.ContainsKey(name) ? context.aliases[name] : null;
                    if (mapped != null)
                    {
                        return new CodeArgumentReference(Reporting.Current.FindVariable(mapped), true);
                    }

                    // Extracts the text between the first '<' and the first '>'. For "a<b>c" the
                    // id is "b". Names with no brackets, or with nothing between them, are
                    // returned unchanged.
                    int open = name.IndexOf('<');
                    int close = name.IndexOf('>');
                    if (open != -1 && close != -1 && close - open > 1)
                    {
                        string id = name.Substring(open + 1, close - (open + 1));
                        // When a variable with this id already exists but this member name is not
                        // yet aliased, the id gets a fixed prefix from StringTable. A second name
                        // with the same inner text then maps to the prefixed id rather than
                        // reusing the first variable.
                        if (Reporting.Current.HasVariable(id) && !context.aliases.ContainsKey(name))
                            id = string.Concat(StringTable.DecodeTextAt6086Len4(), id);
                        // A variable that does not exist yet is declared here, with the type
                        // stored in the invoke's UserData, which may be null when no type was
                        // attached.
                        DeclarationStatementSource declaration = Reporting.Current.FindVariable(id);
                        if (declaration == null)
                        {
                            TypeSymbol type = invoke.UserData[UserDataKey.Type] as TypeSymbol;
                            declaration = Reporting.Current.DeclareVariable(type, id);
                        }
                        // The alias is recorded so that later occurrences take the lookup path
                        // above, and so that RewriteBlock can insert the declaration once the walk
                        // is done.
                        if (!context.aliases.ContainsKey(name))
                            context.aliases[name] = id;
                        return new CodeArgumentReference(declaration, true);
                    }
                }
                return exp;
            }

            /// <summary>
            /// Takes the type returned by the list's last return statement and returns its first
            /// method whose name equals a fixed StringTable string. It returns null when there is
            /// no such type, the type has no methods, or no method matches.
            /// </summary>
            internal static TypeDefinition FindMainMethod(CodeStatementList coll)
            {
                TypeSymbol type = FindTargetBinding(coll);
                if (type != null)
                {
                    TypeDefinition[] members = type.GetMethods();
                    if (members != null && members.Length != 0)
                    {
                        foreach (TypeDefinition member in members)
                        {
                            if (((NamedItem)member).GetName() == StringTable.DecodeTextAt19626Len16())
                                return member;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Finds the type of the value returned by the last return statement in coll. Only an
            /// ArrayCreate (its UserData type) and an argument reference (its declaration's
            /// UserData type) yield a type. Every other kind, and a list with no return, gives
            /// null.
            /// </summary>
            private static TypeSymbol FindTargetBinding(CodeStatementList coll)
            {
                if (coll != null && coll.Count > 0)
                {
                    ExpressionNode returned = null;
                    // Scans from the end and stops at the first hit, so in [return a; ...; return
                    // b;] the expression b is used.
                    for (int i = coll.Count - 1; i >= 0; i--)
                    {
                        if (coll.StatementAt(i).Kind() == StatementKind.Return)
                        {
                            returned = ((ReturnStatementSource)coll.StatementAt(i)).GetExpression();
                            break;
                        }
                    }
                    if (returned != null)
                    {
                        TypeSymbol type = null;
                        switch (returned.Kind())
                        {
                            case ExpressionKind.ArrayCreate:
                                type = ((ArrayCreate)returned).UserData[UserDataKey.Type] as TypeSymbol;
                                break;
                            case ExpressionKind.ArgumentReference:
                                DeclarationStatementSource declaration = ((CodeArgumentReference)returned).GetDeclaration();
                                if (declaration != null)
                                    type = declaration.UserData[UserDataKey.Type] as TypeSymbol;
                                break;
                        }
                        return type;
                    }
                }
                return null;
            }

            /// <summary>
            /// Recurses into every nested block and reports each goto target through
            /// Reporting.KeepLabel, so labels referenced inside the folded bodies are tracked.
            /// </summary>
            internal static void ScanDeclarations(CodeStatementList cs)
            {
                for (int i = 0; i < cs.Count; i++)
                {
                    CompoundStatement block = cs.StatementAt(i) as CompoundStatement;
                    if (block != null)
                    {
                        for (int count = block.BlockCount(), j = 0; j < count; j++)
                            ScanDeclarations(block.BlockAt(j));
                    }
                    // Checked after the recursion into the statement's blocks, so labels are
                    // reported in depth-first order. Goto statements at any depth reachable
                    // through CompoundStatement blocks are reported.
                    if (cs.StatementAt(i).Kind() == StatementKind.Goto)
                    {
                        GotoStatementSource jump = (GotoStatementSource)cs.StatementAt(i);
                        Reporting.KeepLabel(jump.GetLabel());
                    }
                }
            }

            /// <summary>
            /// Walks from the statement's owner list upward through GetParent and returns true at
            /// the first loop statement: For, ForEach, While or DoWhile. A statement with no owner
            /// list gets false, and so does one whose ancestors include no loop.
            /// </summary>
            internal static bool ContainsJump(StatementNode stmt)
            {
                for (IModelNode parent = stmt.GetOwnerList(); parent != null; parent = parent.GetParent())
                {
                    StatementNode statement = parent as StatementNode;
                    if (statement != null)
                    {
                        if (statement.Kind() == StatementKind.For || statement.Kind() == StatementKind.ForEach ||
                            statement.Kind() == StatementKind.While || statement.Kind() == StatementKind.DoWhile)
                            return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Searches backward from start down to index 0 inclusive for an assignment to the
            /// field named by CurrentField. It returns null when start is negative or when CurrentField is null.
            /// </summary>
            internal static CodeAssignmentStatement FindPrecedingAssignment(TypeContext yc, CodeStatementList coll, int start)
            {
                if (start >= 0 && yc != null && yc.CurrentField != null)
                {
                    for (int i = start; i >= 0; i--)
                    {
                        // Non-assignment statements are skipped. The loop reads StatementAt(i) for
                        // every index down to 0, so no slot in that range may be null.
                        if (coll.StatementAt(i).Kind() == StatementKind.Assign)
                        {
                            CodeAssignmentStatement assignment = (CodeAssignmentStatement)coll.StatementAt(i);
                            if (assignment.GetLeft() != null && assignment.GetLeft().Kind() == ExpressionKind.DelegateInvoke &&
                                ((CodeDelegateInvokeExpression)assignment.GetLeft()).GetMemberName() == ((NamedItem)yc.CurrentField).GetName())
                                return assignment;
                        }
                    }
                }
                return null;
            }
        }
        internal static partial class ExpressionBuilder
        {
            /// <summary>
            /// Set once in the static constructor from StringTable and read-only afterwards.
            /// </summary>
            internal static readonly string SelectName;
            internal static readonly string SelectManyName;
            internal static readonly string WhereName;
            internal static readonly string OrderByName;
            internal static readonly string JoinName;

            /// <summary>
            /// Needs at least two arguments. The first is built into a seed, where a primitive null
            /// counts as no seed. The second must be a cast wrapping either a lambda, whose body
            /// expression is used, or a call named by a fixed StringTable string, whose first
            /// argument is used. Either part goes to BuildMemberAccess with the seed. Every other
            /// shape returns null.
            /// </summary>
            private static ExpressionNode TryBuildAggregate(ContextBase context, AttributeList call, List<ExpressionNode> items)
            {
                if (call.GetArguments().Count >= 2)
                {
                    ExpressionNode seed = BuildNode(context, call.GetArguments().ItemAt(0), items);
                    if (seed != null)
                    {
                        CodePrimitiveExpression primitive = seed as CodePrimitiveExpression;
                        // A literal null as the first argument is turned into a missing seed, so
                        // BuildMemberAccess gets null instead of a null constant.
                        if (primitive != null && primitive.GetValue() == null)
                            seed = null;
                    }
                    if (call.GetArguments().ItemAt(1).Kind() == ExpressionKind.Cast)
                    {
                        CodeCastExpression cast = (CodeCastExpression)call.GetArguments().ItemAt(1);
                        if (cast.GetExpression() != null)
                        {
                            switch (cast.GetExpression().Kind())
                            {
                                case ExpressionKind.Lambda:
                                    AnonymousMethodExpression lambda = (AnonymousMethodExpression)cast.GetExpression();
                                    if (lambda != null && lambda.GetBodyExpression() != null)
                                        return BuildMemberAccess(context, lambda.GetBodyExpression(), seed);
                                    break;
                                case ExpressionKind.MethodInvoke:
                                    {
                                        AttributeList inner = (AttributeList)cast.GetExpression();
                                        if (inner != null && inner.GetMethod().GetMemberName() == StringTable.DecodeTextAt17366Len38() && inner.GetArguments().Count > 0)
                                        {
                                            AttributeArgument argument = inner.GetArguments().ItemAt(0) as AttributeArgument;
                                            return BuildMemberAccess(context, argument, seed);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Bundles the call and context into an ExpressionContext passed by ref. When the first
            /// argument converts to a member access, the result is the binary node first = second,
            /// with second built from the second argument as a call. Otherwise it returns null.
            /// </summary>
            private static ExpressionNode BuildPairNode(ContextBase context, AttributeList call, List<ExpressionNode> items)
            {
                ExpressionContext state = default(ExpressionContext);
                state.Call = call;
                state.Context = context;

                var first = TryBuildMemberAccess(state.Call.GetArguments().ItemAt(0), ref state);
                if (first != null)
                {
                    var second = BuildCall(state.Context, state.Call.GetArguments().ItemAt(1) as AttributeList, items);
                    return new BinaryOperatorExpression(first, BinaryOperatorType.Assign, second);
                }

                return null;
            }

            private static ExpressionNode BuildCollectionInit(ContextBase context, AttributeList call, List<ExpressionNode> items)
            {
                // The result stays null unless the first argument is a matching cast or a typeof;
                // only then are the second argument's elements added.
                ArrayCreate creation = null;
                switch (call.GetArguments().ItemAt(0).Kind())
                {
                    case ExpressionKind.Cast:
                        var inner = ((CodeCastExpression)call.GetArguments().ItemAt(0)).GetExpression() as AttributeList;
                        // The cast branch needs an inner call named by the same StringTable string
                        // used in TryBuildAggregate, with an AttributeArgument first and a type
                        // reference second. The element type comes from that second argument, so
                        // an inner call with fewer than two arguments yields no creation.
                        if (inner != null && inner.GetMethod().GetMemberName() == StringTable.DecodeTextAt17366Len38() && inner.GetArguments().ItemAt(0) is AttributeArgument)
                        {
                            TypeReferenceExpression typeReference = inner.GetArguments().ItemAt(1) as TypeReferenceExpression;
                            if (typeReference != null)
                                creation = new ArrayCreate(typeReference.GetReferencedType(), new ExpressionNode[0]);
                        }
                        break;
                    case ExpressionKind.TypeOf:
                        // A typeof argument gives the element type directly, and the creation
                        // starts with no elements.
                        creation = new ArrayCreate(((TypeOfExpression)call.GetArguments().ItemAt(0)).GetReferencedType(), new ExpressionNode[0]);
                        break;
                }

                if (creation != null && call.GetArguments().Count >= 2)
                {
                    // BuildElements receives null instead of the caller's items list. Its elements
                    // are appended to the empty creation in the order returned.
                    List<ExpressionNode> elements = BuildElements(context, call.GetArguments().ItemAt(1), null);
                    if (elements != null && elements.Count > 0)
                        foreach (ExpressionNode element in elements)
                            creation.GetArguments().AddItem(element);
                }
                return creation;
            }
            /// <summary>
            /// When there are exactly two arguments and the first is a method call, the first
            /// argument is passed to BuildCall. Its result is discarded, and null is returned in
            /// every case.
            /// </summary>
            private static ExpressionNode ProcessPairArgument(ContextBase context, AttributeList call, List<ExpressionNode> items)
            {
                if (call != null && call.GetArguments().Count == 2 && call.GetArguments().ItemAt(0).Kind() == ExpressionKind.MethodInvoke)
                {
                    BuildCall(context, (AttributeList)call.GetArguments().ItemAt(0), items);
                }
                return null;
            }
            /// <summary>
            /// With exactly two arguments, the first must be a method call that builds to a source,
            /// and the second must give a type. The result is the comparison ((type)source) != 0,
            /// built from a cast, an IdentityInequality operator and the primitive 0. Any failed
            /// step returns null.
            /// </summary>
            private static ExpressionNode BuildArrayCreation(ContextBase context, AttributeList call, List<ExpressionNode> items)
            {
                if (call != null && call.GetArguments().Count == 2)
                {
                    ExpressionNode source = null;
                    if (call.GetArguments().ItemAt(0).Kind() == ExpressionKind.MethodInvoke)
                    {
                        source = BuildCall(context, (AttributeList)(call.GetArguments().ItemAt(0)), items);
                    }
                    if (source != null)
                    {
                        System.CodeDom.CodeTypeReference type = BuildTypeReference(context, call.GetArguments().ItemAt(1), items);
                        if (type != null)
                        {
                            return new BinaryOperatorExpression(new CodeCastExpression(type, source), BinaryOperatorType.IdentityInequality, new CodePrimitiveExpression(0));
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Builds an indexer from two arguments: left[right]. For arguments a and i it yields
            /// a[i]. A null from either side returns null.
            /// </summary>
            private static ExpressionNode BuildBinaryNode(ContextBase context, AttributeList call, List<ExpressionNode> items)
            {
                if (call != null && call.GetArguments().Count == 2)
                {
                    ExpressionNode left = BuildNode(context, call.GetArguments().ItemAt(0), items);
                    ExpressionNode right = BuildNode(context, call.GetArguments().ItemAt(1), items);
                    if (left != null && right != null)
                    {
                        return new CodeArrayIndexerExpression(left, new ExpressionNode[] { right });
                    }
                }

                return null;
            }

            /// <summary>
            /// Exactly three arguments become condition ? whenTrue : whenFalse, each built in order
            /// from arguments 0, 1 and 2.
            /// </summary>
            private static ExpressionNode BuildTernaryNode(ContextBase context, AttributeList call, List<ExpressionNode> items)
            {
                if (call == null || call.GetArguments().Count != 3)
                    return null;

                return new ConditionalExpression(BuildNode(context, call.GetArguments().ItemAt(0), items), BuildNode(context, call.GetArguments().ItemAt(1), items), BuildNode(context, call.GetArguments().ItemAt(2), items));
            }

            /// <summary>
            /// The second argument is built first and must become a delegate-invoke member access.
            /// The first argument then becomes its target object, unless it built to a primitive
            /// null, which leaves the target as it was. RewriteQueries runs on the target before it
            /// is returned.
            /// </summary>
            private static ExpressionNode BuildAssignmentNode(ContextBase context, AttributeList call, List<ExpressionNode> items)
            {
                if (call != null && call.GetArguments().Count == 2)
                {
                    CodeDelegateInvokeExpression target = BuildNode(context, call.GetArguments().ItemAt(1), items) as CodeDelegateInvokeExpression;
                    if (target != null)
                    {
                        ExpressionNode value = BuildNode(context, call.GetArguments().ItemAt(0), items);
                        if (value != null)
                        {
                            CodePrimitiveExpression primitive = value as CodePrimitiveExpression;
                            if (primitive == null || primitive.GetValue() != null)
                                target.SetTargetObject(value);
                        }
                        QueryRewriter.RewriteQueries(context, target);
                        return target;
                    }
                }
                return null;
            }

            /// <summary>
            /// Visitor pass that replaces each top-level expression of the current statement with
            /// the result of RewriteExpression, then rewrites that result's children through
            /// RewriteNested. A null result keeps the original expression.
            /// </summary>
            internal static void RewriteStatementTree(ContextBase context)
            {
                StatementNode statement = context.Statements.StatementAt(context.Index);
                if (statement != null && statement.Kind() != StatementKind.Empty)
                {
                    ExpressionNode replacement = null;
                    for (int count = statement.ExpressionCount(), i = 0; i < count; i++)
                    {
                        ExpressionNode element = statement.ExpressionAt(i);
                        if (element != null)
                        {
                            replacement = RewriteExpression(context, element);
                            if (replacement != null)
                            {
                                RewriteNested(replacement, context);
                                statement.SetExpressionAt(i, replacement);
                                replacement = null;
                            }
                        }
                    }

                    // Statements queued while rewriting are handed to RemoveStatement. Index is then reset to
                    // wherever the current statement ended up, falling back to the last position
                    // if it is gone, so the walk continues after the current statement.
                    if (context.GetPendingStatements().Count > 0)
                    {
                        foreach (StatementNode pending in context.GetPendingStatements())
                        {
                            context.Statements.RemoveStatement(pending);
                        }
                        context.GetPendingStatements().Clear();
                        context.Index = context.Statements.IndexOf(statement);
                        if (context.Index == -1) context.Index = context.Statements.Count - 1;
                    }
                }
            }

            /// <summary>
            /// Reads the operator names once from StringTable. Every later comparison against these
            /// fields uses the same strings.
            /// </summary>
            static ExpressionBuilder()
            {
                SelectName = StringTable.DecodeTextAt3718Len68();
                SelectManyName = StringTable.DecodeTextAt2530Len70();
                WhereName = StringTable.DecodeTextAt19856Len86();
                OrderByName = StringTable.DecodeTextAt31054Len74();
                JoinName = StringTable.DecodeTextAt12296Len12();
            }

            /// <summary>
            /// par is only tested for being a cast. The lambda is then read from argument 0 of
            /// state.Call, which is the same node when called from BuildPairNode. The member access
            /// is built from the lambda body with the body's own target object as the seed.
            /// </summary>
            internal static ExpressionNode TryBuildMemberAccess(ExpressionNode par, ref ExpressionContext state)
            {
                if (par != null && par.Kind() == ExpressionKind.Cast)
                {
                    AnonymousMethodExpression lambda = ((CodeCastExpression)state.Call.GetArguments().ItemAt(0)).GetExpression() as AnonymousMethodExpression;
                    if (lambda != null && lambda.GetBodyExpression() != null)
                        return BuildMemberAccess(state.Context, lambda.GetBodyExpression(), lambda.GetBodyExpression().GetTargetObject());
                }
                return null;
            }

            /// <summary>
            /// Builds nested array type references from outer to inner, one per entry of dims
            /// starting at curdim. With dims [1, 2] the outer reference has rank 1 and its element
            /// is a rank-2 reference whose element is elType. A dimension that is not an int
            /// primitive leaves ArrayRank at its default. curdim must be below dims.Count.
            /// </summary>
            internal static System.CodeDom.CodeTypeReference BuildArrayTypeReference(System.CodeDom.CodeTypeReference elType, List<ExpressionNode> dims, int curdim)
            {
                System.CodeDom.CodeTypeReference reference = new System.CodeDom.CodeTypeReference();
                if (curdim + 1 < dims.Count)
                    reference.ArrayElementType = BuildArrayTypeReference(elType, dims, curdim + 1);
                else
                    reference.ArrayElementType = elType;
                CodePrimitiveExpression rank = dims[curdim] as CodePrimitiveExpression;
                if (rank != null && rank.GetValue() is int)
                    reference.ArrayRank = (int)rank.GetValue();
                return reference;
            }

            /// <summary>
            /// A by-ref EnumSymbol is unwrapped to its wrapped type. A generic instance whose short
            /// name equals a fixed StringTable string, and which has exactly one type argument,
            /// gives that argument. Everything else gives null.
            /// </summary>
            internal static TypeSymbol ResolveBoundTypeArgument(TypeSymbol td)
            {
                EnumSymbol symbol = td as EnumSymbol;
                if (symbol != null && ((TypeSymbol)symbol).IsByRef())
                    return symbol.WrappedType() as TypeSymbol;
                if (td.GetShortName() == StringTable.DecodeTextAt1084Len52() && td.IsGenericInstance())
                {
                    object[] arguments = td.GetGenericArguments();
                    if (arguments != null && arguments.Length == 1)
                        return arguments[0] as TypeSymbol;
                }
                return null;
            }

            /// <summary>
            /// Pairs a start node, and optionally an end node, with their positions. An index of -1
            /// means unset, which is what the one-node constructor leaves in EndIndex, along with a
            /// null End.
            /// </summary>
            internal class PositionedNode
            {
                internal ExpressionNode Start;
                internal ExpressionNode End;
                internal int StartIndex = -1, EndIndex = -1;
                internal PositionedNode(int startIndex, ExpressionNode start)
                {
                    StartIndex = startIndex;
                    Start = start;
                }
                internal PositionedNode(int startIndex, ExpressionNode start, int endIndex, ExpressionNode end)
                {
                    StartIndex = startIndex;
                    Start = start;
                    EndIndex = endIndex;
                    End = end;
                }
            }

            /// <summary>
            /// LayoutKind.Auto lets the runtime order the fields. The struct is passed by ref so
            /// that callees work on the caller's copy.
            /// </summary>
            [StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
            internal struct ExpressionContext
            {
                public AttributeList Call;
                public ContextBase Context;
            }
        }
        #endregion

        internal static class MethodRewriter
        {
            /// <summary>
            /// Post-order: each child's subtree is rewritten before the child itself is passed to
            /// RewriteExpressionNode, and the result always replaces the child.
            /// </summary>
            private static void RewriteNestedExpressions(ExpressionNode expression, ContextBase context)
            {
                for (int count = expression.ExpressionCount(), i = 0; i < count; i++)
                {
                    ExpressionNode element = expression.ExpressionAt(i);
                    if (element != null)
                    {
                        RewriteNestedExpressions(element, context);
                        ExpressionNode replacement = RewriteExpressionNode(context, element);
                        expression.SetExpressionAt(i, replacement);
                    }
                }
            }

            /// <summary>
            /// Visitor pass like RewriteStatementTree, but using RewriteExpressionNode. Statements
            /// queued by FindPrecedingDelegateCall or TryInlineDelegateCall while the expressions
            /// are rewritten are removed only after the whole statement is done.
            /// </summary>
            internal static void RewriteStatementChildren(ContextBase context)
            {
                var statement = context.Statements.StatementAt(context.Index);
                if (statement != null && statement.Kind() != StatementKind.Empty)
                {
                    ExpressionNode replacement = null;
                    for (int count = statement.ExpressionCount(), i = 0; i < count; i++)
                    {
                        ExpressionNode element = statement.ExpressionAt(i);
                        if (element != null)
                        {
                            replacement = RewriteExpressionNode(context, element);
                            if (replacement != null)
                            {
                                RewriteNestedExpressions(replacement, context);
                                statement.SetExpressionAt(i, replacement);
                                replacement = null;
                            }
                        }
                    }

                    // After removal, Index is moved to the current statement's new position. If
                    // the statement is no longer in the list, Index moves to the last statement.
                    if (context.GetPendingStatements().Count > 0)
                    {
                        foreach (var t in context.GetPendingStatements())
                        {
                            context.Statements.RemoveStatement(t);
                        }
                        context.GetPendingStatements().Clear();
                        context.Index = context.Statements.IndexOf(statement);
                        if (context.Index == -1) context.Index = context.Statements.Count - 1;
                    }
                }
            }

            /// <summary>
            /// Runs only while a member is being converted. Nested methods of a marked declaring
            /// type are passed to RemoveClosures first, and it then runs once on the whole list.
            /// </summary>
            internal static void RegisterCapturedMethods(CodeConverter converter, CodeStatementList statements)
            {
                if (converter.currentMember != null)
                {
                    CodeMethodDeclaration current = converter.currentMember as CodeMethodDeclaration;
                    if (current != null && current.HasNestedMethods())
                    {
                        // Each nested method is traced back through its UserData member to the
                        // declaring type. Only an IsHidden declaring type triggers the
                        // type-specific RemoveClosures call.
                        foreach (CodeMethodDeclaration method in current.GetNestedMethods().GetMethods())
                        {
                            TypeDefinition member = method.UserData[UserDataKey.Member] as TypeDefinition;
                            if (member != null)
                            {
                                TypeSymbol declaringType = ((SymbolSource)member).GetDeclaringType();
                                if (declaringType != null && ((NamedItem)declaringType).IsHidden())
                                    Reporting.Adapters.RemoveClosures(statements, declaringType);
                            }
                        }
                    }
                    Reporting.Adapters.RemoveClosures(statements);
                }
            }

            /// <summary>
            /// Returns true when any record in the member's body has a kind code listed in the
            /// fixed array. A null or empty body returns false. Callers keep a converted method's
            /// parameters only when this is true.
            /// </summary>
            private static bool HasSpecialOpcode(TypeDefinition member)
            {
                EntryList method = member.GetBody();
                if (method != null && method.GetRecords() != null && method.GetRecords().Length != 0)
                {
                    ushort[] codes = { 2, 3, 4, 5, 14, 15, 16, 65035 };
                    foreach (EntryRecord item in method.GetRecords())
                    {
                        if (Array.IndexOf<ushort>(codes, (ushort)item.Kind.Code) != -1)
                            return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Only b.Name changes. With an owner (a's source as a TypeDefinition), two
            /// StringTable-delimited forms of the owner's name are removed, and the name is then
            /// cut at the first '|'. Without one, the name is cut at '|' and then at the first
            /// occurrence of a StringTable string. For example "run|x" becomes "run".
            /// </summary>
            private static void CleanMethodName(CodeMethodDeclaration a, CodeMethodDeclaration b)
            {
                var owner = a != null ? a.GetSource() as TypeDefinition : null;
                string name = b.Name;
                if (owner != null)
                {
                    name = name.Replace(string.Concat(StringTable.DecodeTextAt3304Len2(), ((NamedItem)owner).GetName(), StringTable.DecodeTextAt29756Len8()), string.Empty);
                    name = name.Replace(string.Concat(StringTable.DecodeTextAt3304Len2(), ((NamedItem)owner).GetName(), StringTable.DecodeTextAt3828Len2()), string.Empty);
                    int index = name.IndexOf('|');
                    if (index != -1)
                        name = name.Substring(0, index);
                    b.Name = name;
                }
                else
                {
                    int index = name.IndexOf('|');
                    if (index != -1)
                        name = name.Substring(0, index);

                    index = name.IndexOf(StringTable.DecodeTextAt29756Len8());
                    if (index != -1)
                        name = name.Substring(0, index);

                    b.Name = name;
                }
            }
            /// <summary>
            /// Handles only static lambda members. A method already registered among the owner's
            /// nested methods is returned as is. Otherwise the member is converted, with the
            /// field-reading handler only when its declaring type IsHidden, and is registered under
            /// the owner after its name is cleaned. Without an owner, the converted method is
            /// returned but not registered.
            /// </summary>
            private static CodeMethodDeclaration CreateLambdaMethod(ContextBase context, AttributeArgument argument)
            {
                if (argument != null)
                {
                    var member = argument.UserData[UserDataKey.LambdaMethod] as TypeDefinition;
                    if (member != null && member.IsStatic())
                    {
                        var owner = context.Host.FindMethodFor(member);
                        if (owner != null && owner.HasNestedMethods())
                        {
                            var existing = owner.GetNestedMethods().Find(member);
                            if (existing != null) return existing;
                        }
                        TypeSymbol declaringType = ((SymbolSource)member).GetDeclaringType();
                        var hasHandler = declaringType != null && ((NamedItem)declaringType).IsHidden();
                        // This handler only turns fields into variables. The handler in
                        // CreateAnonymousMethod also calls Report on the result.
                        var handler = new CodeConverter.StatementHandler(statements => Reporting.Adapters.ReadFieldsAsVariables(statements, declaringType));
                        var method = context.Host.ConvertMember(null, member, false, hasHandler ? handler : null) as CodeMethodDeclaration;
                        // Parameters are kept only when HasSpecialOpcode finds a listed record
                        // kind in the member's body.
                        if (method.Parameters.Count > 0 && !HasSpecialOpcode(member))
                            method.Parameters.Clear();
                        if (owner != null)
                        {
                            CleanMethodName(context.Host.GetCurrentMethod(), method);
                            owner.GetNestedMethods().GetMethods().Add(method);
                            method.SetParentMethod(owner);
                        }
                        return method;
                    }
                }
                return null;
            }

            /// <summary>
            /// Converts the method named in the creation's UserData every time it is called. No
            /// cached result is looked up here, so repeated calls produce separate declarations.
            /// </summary>
            internal static CodeMethodDeclaration CreateAnonymousMethod(ContextBase context, CodeObjectCreateExpression creation)
            {
                if (creation != null)
                {
                    var member = creation.UserData[UserDataKey.Method] as TypeDefinition;
                    if (member != null)
                    {
                        TypeSymbol declaringType = ((SymbolSource)member).GetDeclaringType();
                        var hasHandler = declaringType != null && ((NamedItem)declaringType).IsHidden();
                        // The handler runs ReadFieldsAsVariables and then Report on the converted body. It is passed
                        // only when the declaring type is marked.
                        var handler = new CodeConverter.StatementHandler(statements =>
                        {
                            Reporting.Adapters.ReadFieldsAsVariables(statements, declaringType);
                            Reporting.Report(statements);
                        });

                        var method = context.Host.ConvertMember(null, member, false, hasHandler ? handler : null) as CodeMethodDeclaration;
                        if (method.Parameters.Count > 0 && !HasSpecialOpcode(member))
                            method.Parameters.Clear();

                        return method;
                    }
                }
                return null;
            }

            /// <summary>
            /// Scans backward from the current statement, inclusive, for an if whose binary
            /// condition has the call as its left side and whose true branch is a single assignment
            /// of a new object to that same call. The first such match turns the created delegate
            /// into a method, and the if is queued for removal.
            /// </summary>
            static CodeMethodDeclaration FindPrecedingDelegateCall(ContextBase context, CodeDelegateInvokeExpression call)
            {
                for (int i = context.Index; i >= 0; i--)
                {
                    IfStatementSource check = context.Statements.StatementAt(i) as IfStatementSource;
                    if (check != null)
                    {
                        var condition = check.GetCondition() as BinaryOperatorExpression;
                        if (condition != null && condition.GetLeft().SameAs(call) && check.GetTrueStatements().Count == 1)
                        {
                            CodeAssignmentStatement assignment = check.GetTrueStatements().StatementAt(0) as CodeAssignmentStatement;
                            if (assignment != null && assignment.GetLeft().SameAs(call))
                            {
                                CodeObjectCreateExpression creation = assignment.GetRight() as CodeObjectCreateExpression;
                                if (creation != null)
                                {
                                    CodeMethodDeclaration method = CreateAnonymousMethod(context, creation);
                                    if (method != null)
                                    {
                                        // The cache check is queued as pending. After rewriting,
                                        // it is moved out of its position through RemoveStatement.
                                        context.GetPendingStatements().Add(check);
                                        return method;
                                    }
                                }
                            }
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Three cases produce anonymous methods. A delegate creation with a target object,
            /// whose member or declaring type IsHidden, is converted. An AnonymousMethod node
            /// carrying LambdaMarker is converted and renamed. A delegate invoke matched by
            /// FindPrecedingDelegateCall is replaced. Anything else is returned unchanged.
            /// </summary>
            private static ExpressionNode RewriteExpressionNode(ContextBase context, ExpressionNode expression)
            {
                if (expression != null)
                {
                    switch (expression.Kind())
                    {
                        case ExpressionKind.DelegateCreate:
                            CodeObjectCreateExpression creation = (CodeObjectCreateExpression)expression;
                            if (creation != null && creation.GetTargetObject() != null)
                            {
                                var member = creation.UserData[UserDataKey.Method] as TypeDefinition;
                                if (member != null)
                                {
                                    if (((NamedItem)((SymbolSource)member).GetDeclaringType()).IsHidden() ||
                                        ((NamedItem)member).IsHidden())
                                    {
                                        var method = CreateAnonymousMethod(context, creation);
                                        if (method != null)
                                        {
                                            // The true flag is passed only when the body is a
                                            // single return statement; every other body, including
                                            // a single non-return statement, gets false.
                                            if (method.Statements.Count == 1)
                                            {
                                                ReturnStatementSource single = method.Statements[0] as ReturnStatementSource;
                                                if (single != null)
                                                    return new AnonymousMethodExpression(method, true);
                                            }
                                            return new AnonymousMethodExpression(method, false);
                                        }
                                    }
                                }
                            }
                            break;
                        case ExpressionKind.AnonymousMethod:
                            AttributeArgument argument = (AttributeArgument)expression;
                            if (argument.UserData.Contains(UserDataKey.LambdaMarker))
                            {
                                CodeMethodDeclaration lambda = CreateLambdaMethod(context, argument);
                                if (lambda != null)
                                {
                                    // The converted method is stored on the node and its target is
                                    // cleared, so the renamed node refers to the lambda by name
                                    // alone.
                                    argument.UserData[UserDataKey.ConvertedMethod] = lambda;
                                    argument.SetTargetObject(null);
                                    expression = argument.Renamed(lambda.Name);
                                }
                            }
                            break;
                        case ExpressionKind.DelegateInvoke:
                            CodeDelegateInvokeExpression invoke = (CodeDelegateInvokeExpression)expression;
                            if (invoke != null)
                            {
                                CodeMethodDeclaration method = FindPrecedingDelegateCall(context, invoke);
                                if (method != null)
                                {
                                    if (method.Statements.Count == 1)
                                    {
                                        ReturnStatementSource single = method.Statements[0] as ReturnStatementSource;
                                        if (single != null)
                                            return new AnonymousMethodExpression(method, true);
                                    }
                                    return new AnonymousMethodExpression(method, false);
                                }
                            }
                            break;
                    }
                }
                return expression;
            }

            /// <summary>
            /// Handles a delegate creation whose target's type IsHidden and whose member body is a
            /// single return. The field read in that return is matched against the nearest earlier
            /// assignment to a member with the same name and owner token. The return expression is
            /// then rewritten to use the assigned value or the assigned variable. Every other case
            /// returns null.
            /// </summary>
            private static ExpressionNode TryInlineDelegateCall(ContextBase context, CodeObjectCreateExpression creation)
            {
                if (creation != null)
                {
                    TypeSymbol targetType = null;
                    if (creation.GetTargetObject() != null)
                    {
                        switch (creation.GetTargetObject().Kind())
                        {
                            case ExpressionKind.TypeReference:
                                TypeReferenceExpression typeReference = (TypeReferenceExpression)creation.GetTargetObject();
                                targetType = typeReference != null && typeReference.GetReferencedType() != null
                                    ? typeReference.GetReferencedType().UserData[UserDataKey.Type] as TypeSymbol
                                    : null;
                                break;
                            case ExpressionKind.ArgumentReference:
                                CodeArgumentReference reference = (CodeArgumentReference)creation.GetTargetObject();
                                targetType = reference != null ? reference.UserData[UserDataKey.Type] as TypeSymbol : null;
                                break;
                        }
                    }
                    if (targetType != null && ((NamedItem)targetType).IsHidden())
                    {
                        var member = creation.UserData[UserDataKey.Method] as TypeDefinition;
                        if (member != null)
                        {
                            // The body is produced again with the host's naming conventions. Only
                            // a body of exactly one statement can be inlined.
                            CodeStatementList body = context.Host.DecompileMethodBody(member, context.Host.namingConventions);
                            if (body.Count == 1)
                            {
                                ReturnStatementSource single = body.StatementAt(0) as ReturnStatementSource;
                                if (single != null)
                                {
                                    CodeDelegateInvokeExpression call = QueryRewriter.FindFieldAccess(single.GetExpression());
                                    for (int i = context.Index; i >= 0; i--)
                                    {
                                        CodeAssignmentStatement assignment = context.Statements.StatementAt(i) as CodeAssignmentStatement;
                                        if (assignment != null)
                                        {
                                            CodeDelegateInvokeExpression target = assignment.GetLeft() as CodeDelegateInvokeExpression;
                                            if (target != null && call != null && target.GetMemberName() == call.GetMemberName() &&
                                                target.GetTargetObject() != null && call.GetTargetObject() != null)
                                            {
                                                var targetOwner = target.GetTargetObject().UserData[UserDataKey.Type] as TypeSymbol;
                                                var callOwner = call.GetTargetObject().UserData[UserDataKey.Type] as TypeSymbol;
                                                // Owners are compared by
                                                // GetToken. Both are cast without
                                                // a null check, so both must carry a type.
                                                if (((NamedItem)targetOwner).GetToken() == ((NamedItem)callOwner).GetToken())
                                                {
                                                    CodeArgumentReference argument = target.GetTargetObject() as CodeArgumentReference;
                                                    if (argument != null)
                                                    {
                                                        DeclarationStatementSource declaration = argument.GetDeclaration();
                                                        // The variable must be declared in this same list,
                                                        // compared by reference, so queuing its declaration
                                                        // removes it from the list being walked.
                                                        if (declaration != null && (object)declaration.GetOwnerList() == context.Statements)
                                                        {
                                                            // When CountUses reports at most one use, the
                                                            // assignment and the declaration are both queued for
                                                            // removal, and the assigned value is substituted for
                                                            // the field read. For example, v.f = x; followed by
                                                            // a body returning v.f gives x.
                                                            if (Reporting.CountUses(context.Statements, declaration.GetVariableName(), context.Index, -1) <= 1)
                                                            {
                                                                context.GetPendingStatements().Add(assignment);
                                                                context.GetPendingStatements().Add(declaration);
                                                                return QueryRewriter.ReplaceIn(single.GetExpression(), call, assignment.GetRight());
                                                            }
                                                            // With more uses, the variable is kept and the field
                                                            // read is retargeted to it, so the returned
                                                            // expression reads through the variable.
                                                            call.SetTargetObject(target.GetTargetObject());
                                                            return single.GetExpression();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return null;
            }
        }

        internal static partial class QueryRewriter
        {
            /// <summary>
            /// Read once from StringTable in the static constructor.
            /// </summary>
            internal static readonly string QueryMarkerName;

            /// <summary>
            /// Enum.GetNames returns the names sorted by value. Because QueryType's values follow
            /// declaration order from 0, index i holds the name of value i.
            /// </summary>
            private static string[] QueryTypeNames;

            /// <summary>
            /// After RewriteQueries runs, pending statements go to RemoveStatement. The cursor returns to the original
            /// statement, and unlike the other passes it has no -1 fallback.
            /// </summary>
            internal static void RewriteQueryStatement(ContextBase replacerParameters)
            {
                var s = replacerParameters.Statements.StatementAt(replacerParameters.Index);
                // The cast throws if the context is any other ContextBase type. The statement s is
                // captured first so the cursor can return to it after removals.
                RewriteQueries((NestedRewriteContext)replacerParameters);
                if (replacerParameters.GetPendingStatements().Count > 0)
                {
                    foreach (var t in replacerParameters.GetPendingStatements())
                    {
                        replacerParameters.Statements.RemoveStatement(t);
                    }
                    replacerParameters.GetPendingStatements().Clear();
                    replacerParameters.Index = replacerParameters.Statements.IndexOf(s);
                }
            }

            /// <summary>
            /// The clauses from the first argument are collected into qItem before the second
            /// argument is appended. This keeps qItem's arguments in source order.
            /// </summary>
            private static void AppendQueryClause(AttributeList callToBeProcessed, NestedRewriteContext replacerParameters, QueryBuilderState qItem)
            {
                CollectClauses(replacerParameters, qItem, callToBeProcessed.GetArguments().ItemAt(0));
                qItem.GetArguments().Add(callToBeProcessed.GetArguments().ItemAt(1));
            }

            #region Overloads
            /// <summary>
            /// Returns the single item collected by CollectItems. With zero or several items, the original
            /// expression is returned.
            /// </summary>
            private static ExpressionNode SimplifyQueryExpression(ExpressionNode statement)
            {
                List<ExpressionNode> t = new List<ExpressionNode>();
                CollectItems(statement, t);
                if (t.Count == 1)
                    return t[0];
                return statement;
            }

            /// <summary>
            /// Follows the target chain of AttributeList calls until a call whose target is query-marked. It
            /// returns null as soon as a link is not a AttributeList call.
            /// </summary>
            internal static ExpressionNode FindQueryRoot(ExpressionNode stmt)
            {
                while (stmt != null)
                {
                    AttributeList call = stmt as AttributeList;
                    if (call == null) return null;
                    // The target is tested before stepping to it, so the call returned is the one
                    // whose target is marked. For a.b().c() with a marked, c() steps to b(), and
                    // b() is returned.
                    if (IsQueryMarked(call.GetMethod().GetTargetObject())) return stmt;
                    stmt = call.GetMethod().GetTargetObject();
                }
                return null;
            }
            #endregion

            static QueryRewriter()
            {
                QueryMarkerName = StringTable.DecodeTextAt28254Len44();
                QueryTypeNames = Enum.GetNames(typeof(QueryType));
            }

            /// <summary>
            /// Marked means the UserData type IsHidden. A null expression, or one with no type,
            /// counts as unmarked.
            /// </summary>
            internal static bool IsQueryMarked(ExpressionNode atexp)
            {
                var type = atexp != null ? atexp.UserData[UserDataKey.Type] as TypeSymbol : null;

                return type != null && ((NamedItem)type).IsHidden();
            }

            /// <summary>
            /// Only joined clauses are considered. A match needs a snippet FromItem with exactly
            /// the given text and a FromSource that SameExpression reports as equal.
            /// </summary>
            internal static bool HasMatchingFromClause(List<FromClauseInfo> fromClauses, string fromItemClause, ExpressionNode fromCollectionClause)
            {
                foreach (FromClauseInfo h in fromClauses)
                {
                    if (h.IsJoined && h.FromItem != null && h.FromItem.Kind() == ExpressionKind.Snippet &&
                        ((SnippetExpression)h.FromItem).GetText() == fromItemClause &&
                        RewriterModel.SameExpression(h.FromSource, fromCollectionClause))
                        return true;
                }
                return false;
            }

            //returns -1 if fromClause with fromCollectionClause isn't found
            internal static int FindFromClauseIndex(List<FromClauseInfo> fromClauses, ExpressionNode fromCollectionClause)
            {
                // For a method call, the method expression is what is passed to
                // Reporting.GetSource. Only non-joined clauses are compared, and the first
                // matching index is returned. fromCollectionClause must not be null, because
                // Kind() is called on it first.
                AttributeList fromCollectionAsAssignment = fromCollectionClause.Kind() == ExpressionKind.MethodInvoke ? fromCollectionClause as AttributeList : null;
                var source = Reporting.GetSource(fromCollectionAsAssignment != null ? fromCollectionAsAssignment.GetMethod() : fromCollectionClause);
                if (source != null)
                    for (int i = 0; i < fromClauses.Count; i++)
                    {
                        FromClauseInfo clause = fromClauses[i];
                        if (clause != null && !clause.IsJoined && RewriterModel.SameExpression(source, clause.FromItem))
                            return i;
                    }
                return -1;
            }

            /// <summary>
            /// IsJoined separates the two lookups: HasMatchingFromClause checks joined clauses and
            /// FindFromClauseIndex checks the others.
            /// </summary>
            internal class FromClauseInfo
            {
                internal ExpressionNode FromSource;
                internal ExpressionNode FromItem;
                internal bool IsJoined;
            }

            /// <summary>
            /// Holds both sides of a join: the two clause states, the expressions being joined, and
            /// the selector on each side.
            /// </summary>
            internal class JoinInfo
            {
                internal QueryBuilderState LeftClause;
                internal QueryBuilderState RightClause;
                internal ExpressionNode LeftExpression;
                internal ExpressionNode RightExpression;
                internal ExpressionNode LeftSelector;
                internal ExpressionNode RightSelector;
            }

            /// <summary>
            /// Adds the target the grouped results are stored into.
            /// </summary>
            internal class GroupJoinInfo : JoinInfo
            {
                internal ExpressionNode GroupIntoTarget;
            }

            /// <summary>
            /// Holds the parts of one select-like clause: its state, filter, key, result and
            /// ordering selectors. Any of them may be null.
            /// </summary>
            internal class SelectInfo
            {
                internal QueryBuilderState Clause;
                internal ExpressionNode Predicate;
                internal ExpressionNode KeySelector;
                internal ExpressionNode ResultSelector;
                internal ExpressionNode OrderSelector;
            }

            /// <summary>
            /// Accumulates one query. Its lists are created on first access through the getters,
            /// while HasNoOrderings checks without creating the list.
            /// </summary>
            internal class QueryBuilderState
            {
                internal ExpressionNode SourceExpression;
                private List<ExpressionNode> ArgumentList;
                internal ExpressionNode OuterResultSelector;
                internal bool IsDistinct;
                private List<FromClauseInfo> FromClauses;
                private List<CodeVariableReference> OrderClauses;

                #region Child Objects
                internal List<ExpressionNode> GetArguments()
                {
                    if (ArgumentList == null)
                        ArgumentList = new List<ExpressionNode>();
                    return ArgumentList;
                }

                internal List<FromClauseInfo> GetFromClauses()
                {
                    if (FromClauses == null)
                        FromClauses = new List<FromClauseInfo>();
                    return FromClauses;
                }

                internal bool HasNoOrderings()
                {
                    return OrderClauses == null || OrderClauses.Count == 0;
                }

                internal List<CodeVariableReference> GetOrderClauses()
                {
                    if (OrderClauses == null)
                        OrderClauses = new List<CodeVariableReference>();
                    return OrderClauses;
                }
                #endregion
            }

            /// <summary>
            /// None has value 0. The names of all nine members are read into QueryTypeNames, with
            /// indexes equal to the values.
            /// </summary>
            internal enum QueryType
            {
                None,

                Select,

                SelectMany,

                Where,

                OrderBy,

                OrderByDescending,

                Join,

                GroupJoin,

                GroupBy
            }
        }
    }
}

using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CodeModel;

namespace App.Resources
{
	/// <summary>
	/// The rewriter's entry half, run by CodeConverter on each converted body: with OptimizeCode
	/// on, the closures' fields become the variables they captured, ExpressionRewriter.cs's
	/// MethodRewriter runs (a delegate of a compiler-made method becomes a lambda), a goto to the
	/// very next label goes, and a method's closing bare return goes. ExpressionBuilder and
	/// QueryRewriter are not run: the first commit holds neither the rebuild of an expression
	/// tree's constants, parameters and lambdas nor the query clauses, and a half rebuild leaves
	/// nodes no generator prints.
	/// </summary>
	internal partial class ExpressionRewriter
	{
		internal static void RewriteStatements(CodeConverter converter, CodeStatementList statements)
		{
			if (!converter.optimizeCode)
			{
				return;
			}
			// a lambda's method is converted on the way, with a factory of its own
			IdFactory current = Reporting.Current;
			MethodRewriter.RegisterCapturedMethods(converter, statements);
			Contexts.Walk(new NestedRewriteContext(converter, statements, MethodRewriter.RewriteStatementChildren), true);
			Reporting.Current = current;
			RemoveJumpsToNext(statements);
			if (statements.Count != 0 && statements.StatementAt(statements.Count - 1) is ReturnStatementSource && ((ReturnStatementSource)statements.StatementAt(statements.Count - 1)).GetExpression() == null)
			{
				statements.RemoveAt(statements.Count - 1);
			}
		}

		private static void RemoveJumpsToNext(CodeStatementList statements)
		{
			for (int i = statements.Count - 2; i >= 0; i--)
			{
				GotoStatementSource jump = statements.StatementAt(i) as GotoStatementSource;
				ExpressionStatementSource label = statements.StatementAt(i + 1) as ExpressionStatementSource;
				if (jump != null && label != null && jump.GetLabel() == label.GetLabel())
				{
					statements.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Puts map(e) in place of each expression e under the node, innermost first: the nodes
		/// keep their expressions in fields, expression lists and statement lists.
		/// </summary>
		internal static void Replace(object node, Func<ExpressionNode, ExpressionNode> map)
		{
			if (node is CodeStatementList)
			{
				foreach (StatementNode statement in (CodeStatementList)node)
				{
					Replace(statement, map);
				}
				return;
			}
			if (node is CodeStatementCollection)
			{
				foreach (CodeStatement statement in (CodeStatementCollection)node)
				{
					Replace(statement, map);
				}
				return;
			}
			if (node is CodeExpressionList)
			{
				CodeExpressionList list = (CodeExpressionList)node;
				for (int i = 0; i < list.Count; i++)
				{
					Replace(list.ItemAt(i), map);
					list.SetItem(i, map(list.ItemAt(i)));
				}
				return;
			}
			if (!(node is StatementNode || node is ExpressionNode))
			{
				return;
			}
			for (Type type = node.GetType(); type != null && type != typeof(CodeObject); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					object value = field.Name != "parent" ? field.GetValue(node) : null;
					if (value is ExpressionNode)
					{
						Replace(value, map);
						field.SetValue(node, map((ExpressionNode)value));
					}
					else if (value is CodeStatementList || value is CodeExpressionList || value is StatementNode)
					{
						Replace(value, map);
					}
					else if (value is StatementBlock)
					{
						foreach (CatchClauseSource clause in (StatementBlock)value)
						{
							Replace(clause, map);
						}
					}
				}
			}
		}

		internal static class Simplifier
		{
			/// <summary>
			/// Drops what the compiler adds to a type and C# leaves unsaid: a lone public
			/// constructor without parameters whose body is empty and that chains to nothing but
			/// the base's own parameterless constructor.
			/// </summary>
			internal static void Simplify(CodeTypeMember member)
			{
				CodeTypeDeclaration type = member as CodeTypeDeclaration;
				if (type == null)
				{
					return;
				}
				CodeConstructorDeclaration found = null;
				foreach (CodeTypeMember candidate in type.Members)
				{
					CodeConstructorDeclaration constructor = candidate as CodeConstructorDeclaration;
					if (constructor != null)
					{
						if (found != null)
						{
							return;
						}
						found = constructor;
					}
				}
				if (found != null && found.Parameters.Count == 0 && found.Statements.Count == 0 && found.ThisArguments().Count == 0 && (found.Attributes & MemberAttributes.AccessMask) == MemberAttributes.Public)
				{
					CodeExpressionList chain = found.BaseArguments();
					if (chain.Count == 0 || chain.Count == 1 && chain.ItemAt(0) is SnippetExpression && ((SnippetExpression)chain.ItemAt(0)).GetText().Length == 0)
					{
						type.Members.Remove(found);
					}
				}
			}
		}

		internal static partial class Contexts
		{
			/// <summary>
			/// Runs the context's visitor on each statement of its list and, when nested, on the
			/// statements of their blocks and catch clauses, each list in a context of its own.
			/// </summary>
			internal static void Walk(ContextBase context, bool nested)
			{
				for (context.Index = 0; context.Index < context.Statements.Count; context.Index++)
				{
					context.Visitor(context);
					if (!nested || context.Index < 0 || context.Index >= context.Statements.Count)
					{
						continue;
					}
					StatementNode statement = context.Statements.StatementAt(context.Index);
					List<CodeStatementList> blocks = new List<CodeStatementList>();
					for (int i = 0; statement is CompoundStatement && i < ((CompoundStatement)statement).BlockCount(); i++)
					{
						blocks.Add(((CompoundStatement)statement).BlockAt(i));
					}
					if (statement is TryStatementSource)
					{
						foreach (CatchClauseSource clause in ((TryStatementSource)statement).GetCatchClauses())
						{
							blocks.Add(clause.GetStatements());
						}
					}
					TypeContext outer = context as TypeContext;
					foreach (CodeStatementList block in blocks)
					{
						Walk(outer != null ? new TypeContext(context.Host, outer.definition, outer.memberSet, outer.outerDefinition, block, context.Visitor, outer) : (ContextBase)new NestedRewriteContext(context.Host, block, context.Visitor), true);
					}
				}
			}
		}

		/// <summary>The calls to System.Linq.Expressions.Expression's factories, rebuilt as the code they describe.</summary>
		internal static partial class ExpressionBuilder
		{
			private delegate ExpressionNode CallBuilder(ContextBase context, AttributeList call, List<ExpressionNode> items);

			private static readonly Dictionary<string, CallBuilder> Builders = new Dictionary<string, CallBuilder>
			{
				{ "Property", TryBuildAggregate }, { "Bind", BuildPairNode }, { "New", BuildCollectionInit },
				{ "ArrayIndex", BuildBinaryNode }, { "Condition", BuildTernaryNode }, { "Assign", BuildAssignmentNode }
			};

			internal static ExpressionNode BuildCall(ContextBase context, AttributeList call, List<ExpressionNode> items)
			{
				MemberItem method = call != null ? call.UserData[UserDataKey.Method] as MemberItem : null;
				MetadataType type = method != null ? method.OuterType() : null;
				CallBuilder builder;
				if (type == null || type.GetNamespace() != "System.Linq.Expressions" || type.GetName() != "Expression" || !Builders.TryGetValue(call.GetMethod().GetMemberName(), out builder))
				{
					return null;
				}
				return builder(context, call, items ?? new List<ExpressionNode>());
			}

			internal static ExpressionNode BuildNode(ContextBase context, ExpressionNode expression, List<ExpressionNode> items)
			{
				return BuildCall(context, expression as AttributeList, items) ?? expression;
			}

			/// <summary>The elements of an array of expressions, each rebuilt.</summary>
			internal static List<ExpressionNode> BuildElements(ContextBase context, ExpressionNode expression, List<ExpressionNode> items)
			{
				CodeArrayCreateExpression array = expression as CodeArrayCreateExpression;
				List<ExpressionNode> elements = array != null ? new List<ExpressionNode>() : null;
				for (int i = 0; array != null && i < array.GetInitializers().Count; i++)
				{
					elements.Add(BuildNode(context, array.GetInitializers().ItemAt(i), items));
				}
				return elements;
			}

			internal static ExpressionNode BuildMemberAccess(ContextBase context, MemberAccessNode member, ExpressionNode seed)
			{
				return member != null ? new VariableReference(seed, member.GetMemberName()) : null;
			}

			internal static CodeTypeReference BuildTypeReference(ContextBase context, ExpressionNode expression, List<ExpressionNode> items)
			{
				return expression is TypeOfExpression ? ((TypeOfExpression)expression).GetReferencedType() : null;
			}

			private static ExpressionNode RewriteExpression(ContextBase context, ExpressionNode expression)
			{
				return BuildCall(context, expression as AttributeList, null);
			}

			private static void RewriteNested(ExpressionNode expression, ContextBase context)
			{
				for (int i = 0; i < expression.ExpressionCount(); i++)
				{
					ExpressionNode element = expression.ExpressionAt(i);
					if (element != null)
					{
						RewriteNested(element, context);
						expression.SetExpressionAt(i, RewriteExpression(context, element) ?? element);
					}
				}
			}
		}

		internal static partial class QueryRewriter
		{
			/// <summary>Simplifies the query calls among the statement's expressions.</summary>
			internal static void RewriteQueries(NestedRewriteContext context)
			{
				RewriteQueries(context, context.Statements.StatementAt(context.Index));
			}

			internal static void RewriteQueries(ContextBase context, CodeObject node)
			{
				for (int i = 0; i < node.ExpressionCount(); i++)
				{
					if (node.ExpressionAt(i) != null)
					{
						RewriteQueries(context, node.ExpressionAt(i));
						node.SetExpressionAt(i, SimplifyQueryExpression(node.ExpressionAt(i)));
					}
				}
			}

			private static void CollectClauses(NestedRewriteContext context, QueryBuilderState clause, ExpressionNode source)
			{
				clause.SourceExpression = SimplifyQueryExpression(source);
			}

			/// <summary>The calls of a query chain, from the outermost to its query-marked root.</summary>
			private static void CollectItems(ExpressionNode expression, List<ExpressionNode> items)
			{
				ExpressionNode root = FindQueryRoot(expression);
				for (ExpressionNode link = expression; root != null && link != null; link = link == root ? null : ((AttributeList)link).GetMethod().GetTargetObject())
				{
					items.Add(link);
				}
			}

			/// <summary>The expression with value in place of each part equal to call.</summary>
			internal static ExpressionNode ReplaceIn(ExpressionNode expression, ExpressionNode call, ExpressionNode value)
			{
				Replace(expression, part => part.SameAs(call) ? value : part);
				return expression.SameAs(call) ? value : expression;
			}

			/// <summary>The first field access in the expression, itself first.</summary>
			internal static CodeDelegateInvokeExpression FindFieldAccess(ExpressionNode expression)
			{
				CodeDelegateInvokeExpression found = expression as CodeDelegateInvokeExpression;
				for (int i = 0; found == null && expression != null && i < expression.ExpressionCount(); i++)
				{
					found = FindFieldAccess(expression.ExpressionAt(i));
				}
				return found;
			}
		}
	}

	internal partial class IdFactory
	{
		private readonly Dictionary<string, DeclarationStatementSource> madeVariables = new Dictionary<string, DeclarationStatementSource>();
		private readonly ArrayList keptLabels = new ArrayList();

		/// <summary>A local of the body, or one the rewriter made, by name.</summary>
		internal DeclarationStatementSource FindVariable(string name)
		{
			foreach (DeclarationStatementSource declaration in declarations)
			{
				if (declaration.GetVariableName() == name)
				{
					return declaration;
				}
			}
			DeclarationStatementSource made;
			return madeVariables.TryGetValue(name, out made) ? made : null;
		}

		internal bool HasVariable(string name)
		{
			return FindVariable(name) != null;
		}

		/// <summary>A new local, in no list until the rewriter places it.</summary>
		internal DeclarationStatementSource DeclareVariable(TypeSymbol type, string name)
		{
			DeclarationStatementSource declaration = new DeclarationStatementSource(type != null ? typeReference(type) : new CodeTypeReference(typeof(object)), name);
			madeVariables[name] = declaration;
			return declaration;
		}

		/// <summary>Drops the declaration of a local whose value the rewriter took away.</summary>
		internal void DropVariable(string name)
		{
			DeclarationStatementSource declaration = FindVariable(name);
			if (declaration != null && declaration.GetOwnerList() != null)
			{
				declaration.GetOwnerList().RemoveStatement(declaration);
			}
		}

		internal ArrayList KeptLabels()
		{
			return keptLabels;
		}
	}

	internal partial class Reporting
	{
		/// <summary>A label to keep though the goto that named it is folded away.</summary>
		internal static void KeepLabel(string label)
		{
			if (Current != null)
			{
				Current.KeptLabels().Add(label);
			}
		}

		internal static void Complete()
		{
			if (Current != null)
			{
				Current.Complete();
			}
		}

		/// <summary>How often the statements from start (to end, or to the last when end is -1) name the variable.</summary>
		internal static int CountUses(CodeStatementList statements, string name, int start, int end)
		{
			int count = 0;
			for (int i = start; i < statements.Count && (end == -1 || i <= end); i++)
			{
				ExpressionRewriter.Replace(statements.StatementAt(i), delegate(ExpressionNode expression)
				{
					if (expression is CodeVariableReference && ((CodeVariableReference)expression).GetVariableName() == name || expression is CodeArgumentReference && ((CodeArgumentReference)expression).GetName() == name)
					{
						count++;
					}
					return expression;
				});
			}
			return count;
		}

		/// <summary>The expression a query reads from, under its casts.</summary>
		internal static ExpressionNode GetSource(ExpressionNode expression)
		{
			while (expression is CodeCastExpression)
			{
				expression = ((CodeCastExpression)expression).GetExpression();
			}
			return expression;
		}

		internal static class Adapters
		{
			/// <summary>
			/// closure = new C(); closure.x = x; ... closure.x: the closure's fields are read as
			/// the variables they captured. Closures are the variables that delegates of
			/// compiler-made methods (of the given type, when one is given) are made on.
			/// </summary>
			internal static void RemoveClosures(CodeStatementList statements, TypeSymbol type = null)
			{
				ArrayList closures = new ArrayList();
				ExpressionRewriter.Replace(statements, delegate(ExpressionNode expression)
				{
					CodeObjectCreateExpression creation = expression as CodeObjectCreateExpression;
					MethodEntity method = creation != null ? creation.UserData[UserDataKey.Method] as MethodEntity : null;
					if (creation != null && creation.GetTargetObject() is CodeVariableReference && method != null && method.IsHidden() && (type == null || method.OuterType() == type))
					{
						closures.Add(((CodeVariableReference)creation.GetTargetObject()).GetVariableName());
					}
					return expression;
				});
				if (closures.Count == 0)
				{
					return;
				}
				for (int i = statements.Count - 1; i >= 0; i--)
				{
					CodeAssignmentStatement assignment = statements.StatementAt(i) as CodeAssignmentStatement;
					if (assignment != null && assignment.GetLeft() is CodeVariableReference && assignment.GetRight() is ArrayCreate && closures.Contains(((CodeVariableReference)assignment.GetLeft()).GetVariableName()))
					{
						statements.RemoveAt(i);
					}
				}
				ExpressionRewriter.Replace(statements, delegate(ExpressionNode expression)
				{
					CodeDelegateInvokeExpression field = expression as CodeDelegateInvokeExpression;
					return field != null && field.GetTargetObject() is CodeVariableReference && closures.Contains(((CodeVariableReference)field.GetTargetObject()).GetVariableName()) ? new CodeVariableReference(field.GetMemberName()) : expression;
				});
				// a captured parameter is the parameter itself
				for (int i = statements.Count - 1; i >= 0; i--)
				{
					CodeAssignmentStatement assignment = statements.StatementAt(i) as CodeAssignmentStatement;
					if (assignment != null && assignment.GetLeft() is CodeVariableReference && assignment.GetRight() is CodeArgumentReference && ((CodeVariableReference)assignment.GetLeft()).GetVariableName() == ((CodeArgumentReference)assignment.GetRight()).GetName())
					{
						statements.RemoveAt(i);
					}
				}
			}

			/// <summary>In a method of a closure type, the closure's own fields are the captured variables.</summary>
			internal static void ReadFieldsAsVariables(CodeStatementList statements, TypeSymbol type)
			{
				ExpressionRewriter.Replace(statements, delegate(ExpressionNode expression)
				{
					CodeDelegateInvokeExpression captured = expression as CodeDelegateInvokeExpression;
					return captured != null && captured.GetTargetObject() is EventMember ? new CodeVariableReference(captured.GetMemberName()) : expression;
				});
			}
		}
	}
}

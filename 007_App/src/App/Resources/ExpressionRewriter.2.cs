using System;
using System.CodeDom;
using System.Collections;
using System.Reflection;
using CodeModel;

namespace App.Resources
{
	/// <summary>
	/// The rewriter's entry half, run by CodeConverter on each converted body: with OptimizeCode
	/// on, a delegate made from a compiler-made closure method becomes a lambda over the captured
	/// variables, a goto to the very next label goes, and a method's closing bare return goes.
	/// ExpressionRewriter.cs (its contexts, iterator and query rewriters) stays out of the build.
	/// </summary>
	internal partial class ExpressionRewriter
	{
		internal static void RewriteStatements(CodeConverter converter, CodeStatementList statements)
		{
			if (!converter.optimizeCode)
			{
				return;
			}
			RewriteClosures(converter, statements);
			RemoveJumpsToNext(statements);
			if (statements.Count != 0 && statements.StatementAt(statements.Count - 1) is ReturnStatementSource && ((ReturnStatementSource)statements.StatementAt(statements.Count - 1)).GetExpression() == null)
			{
				statements.RemoveAt(statements.Count - 1);
			}
		}

		private static bool IsCompilerMade(TableEntry item)
		{
			return item != null && item.IsHidden();
		}

		/// <summary>
		/// closure = new C(); closure.x = x; ... new D(closure.M) becomes x => body of M, with the
		/// closure's fields read as the variables they captured.
		/// </summary>
		private static void RewriteClosures(CodeConverter converter, CodeStatementList statements)
		{
			ArrayList closures = new ArrayList();
			for (int i = statements.Count - 1; i >= 0; i--)
			{
				CodeAssignmentStatement assignment = statements.StatementAt(i) as CodeAssignmentStatement;
				if (assignment != null && assignment.GetLeft() is CodeVariableReference && assignment.GetRight() is ArrayCreate && IsCompilerMade(assignment.GetRight().UserData[UserDataKey.Type] as TableEntry))
				{
					closures.Add(((CodeVariableReference)assignment.GetLeft()).GetVariableName());
					statements.RemoveAt(i);
				}
			}
			if (closures.Count == 0)
			{
				return;
			}
			Replace(statements, delegate(ExpressionNode expression)
			{
				CodeDelegateInvokeExpression field = expression as CodeDelegateInvokeExpression;
				if (field != null && field.GetTargetObject() is CodeVariableReference && closures.Contains(((CodeVariableReference)field.GetTargetObject()).GetVariableName()))
				{
					return new CodeVariableReference(field.GetMemberName());
				}
				CodeObjectCreateExpression creation = expression as CodeObjectCreateExpression;
				MethodEntity method = creation != null ? creation.UserData[UserDataKey.Method] as MethodEntity : null;
				if (method != null && IsCompilerMade(method))
				{
					CodeMethodDeclaration body = converter.ConvertMember(method.OuterType(), method, false) as CodeMethodDeclaration;
					if (body != null)
					{
						Replace(body.Statements, delegate(ExpressionNode inner)
						{
							CodeDelegateInvokeExpression captured = inner as CodeDelegateInvokeExpression;
							return captured != null && captured.GetTargetObject() is EventMember ? new CodeVariableReference(captured.GetMemberName()) : inner;
						});
						return new AnonymousMethodExpression(body, true);
					}
				}
				return expression;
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

		/// <summary>
		/// The two contexts CodeConverter calls for a body the compiler moved into a state machine
		/// (while ExpressionRewriter.cs, which holds the rest of them, stays out).
		/// </summary>
		internal static partial class Contexts
		{
			/// <summary>The MoveNext of the compiler-made type the body creates, or null.</summary>
			internal static TypeDefinition FindMainMethod(CodeStatementList statements)
			{
				foreach (StatementNode statement in statements)
				{
					ExpressionNode value = statement is CodeAssignmentStatement ? ((CodeAssignmentStatement)statement).GetRight() : statement is ReturnStatementSource ? ((ReturnStatementSource)statement).GetExpression() : null;
					TypeSymbol type = value is ArrayCreate ? value.UserData[UserDataKey.Type] as TypeSymbol : null;
					if (IsCompilerMade(type))
					{
						return type.FindMethod("MoveNext");
					}
				}
				return null;
			}

			internal static void RewriteBlock(CodeConverter converter, TypeDefinition method, TypeSymbol declaringType, TypeDefinition mainMethod, TypeSymbol returnType, CodeStatementList statements)
			{
				RewriteStatements(converter, statements);
			}
		}
	}
}

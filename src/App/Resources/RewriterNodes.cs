using System.Collections.Generic;
using System.Reflection;
using System.CodeDom;

// What ExpressionRewriter reads of the code model beyond CodeNodes.cs: a node's expressions by
// position, the statements of a statement's blocks, structural equality, and the nodes it makes
// (yield, the conditional operator) and the lambdas a method holds.
namespace App.Resources
{
	/// <summary>yield return value, or yield break when the value is null.</summary>
	public class YieldStatement : StatementNode
	{
		private readonly ExpressionNode expression;
		internal YieldStatement(ExpressionNode expression) { this.expression = expression; }
		internal ExpressionNode GetExpression() { return expression; }
		internal override StatementKind Kind() { return StatementKind.Yield; }
	}

	/// <summary>condition ? trueValue : falseValue.</summary>
	public class ConditionalExpression : ExpressionNode
	{
		private readonly ExpressionNode condition;
		private readonly ExpressionNode trueValue;
		private readonly ExpressionNode falseValue;
		internal ConditionalExpression(ExpressionNode condition, ExpressionNode trueValue, ExpressionNode falseValue)
		{
			this.condition = condition;
			this.trueValue = trueValue;
			this.falseValue = falseValue;
		}
		internal ExpressionNode GetCondition() { return condition; }
		internal ExpressionNode GetTrueValue() { return trueValue; }
		internal ExpressionNode GetFalseValue() { return falseValue; }
		internal override ExpressionKind Kind() { return ExpressionKind.Conditional; }
	}

	/// <summary>The methods converted for the lambdas of a method, kept with the method's declaration.</summary>
	public class NestedMethods
	{
		private readonly List<CodeMethodDeclaration> methods = new List<CodeMethodDeclaration>();
		internal List<CodeMethodDeclaration> GetMethods() { return methods; }
		internal CodeMethodDeclaration Find(CodeModel.TypeDefinition member) { return methods.Find(m => m.Represents(member)); }
	}

	internal static class RewriterModel
	{
		/// <summary>The expression slots of a node: its expression fields, then the items of its expression lists.</summary>
		private static List<KeyValuePair<object, object>> Slots(CodeObject node)
		{
			List<KeyValuePair<object, object>> slots = new List<KeyValuePair<object, object>>();
			for (System.Type type = node.GetType(); type != null && type != typeof(CodeObject); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (typeof(ExpressionNode).IsAssignableFrom(field.FieldType))
					{
						slots.Add(new KeyValuePair<object, object>(field, null));
					}
					else if (field.FieldType == typeof(CodeExpressionList) && field.GetValue(node) != null)
					{
						CodeExpressionList list = (CodeExpressionList)field.GetValue(node);
						for (int i = 0; i < list.Count; i++)
						{
							slots.Add(new KeyValuePair<object, object>(list, i));
						}
					}
				}
			}
			return slots;
		}

		internal static int ExpressionCount(this CodeObject node) { return Slots(node).Count; }

		internal static ExpressionNode ExpressionAt(this CodeObject node, int index)
		{
			KeyValuePair<object, object> slot = Slots(node)[index];
			return slot.Key is FieldInfo ? (ExpressionNode)((FieldInfo)slot.Key).GetValue(node) : ((CodeExpressionList)slot.Key).ItemAt((int)slot.Value);
		}

		internal static void SetExpressionAt(this CodeObject node, int index, ExpressionNode value)
		{
			KeyValuePair<object, object> slot = Slots(node)[index];
			if (slot.Key is FieldInfo)
			{
				((FieldInfo)slot.Key).SetValue(node, value);
			}
			else
			{
				((CodeExpressionList)slot.Key).SetItem((int)slot.Value, value);
			}
		}

		/// <summary>The statements of the statement's blocks, block after block.</summary>
		private static List<StatementNode> BlockStatements(StatementNode statement)
		{
			List<StatementNode> statements = new List<StatementNode>();
			CompoundStatement compound = statement as CompoundStatement;
			for (int i = 0; compound != null && i < compound.BlockCount(); i++)
			{
				foreach (StatementNode child in compound.BlockAt(i))
				{
					statements.Add(child);
				}
			}
			return statements;
		}

		internal static int BlockStatementCount(this StatementNode statement) { return BlockStatements(statement).Count; }
		internal static StatementNode BlockStatementAt(this StatementNode statement, int index) { return BlockStatements(statement)[index]; }

		/// <summary>Same kind of node, same names and values, and equal expressions slot by slot.</summary>
		internal static bool SameExpression(ExpressionNode first, ExpressionNode second)
		{
			if (first == null || second == null || first.GetType() != second.GetType())
			{
				return first == second;
			}
			if (first is MemberAccessNode && ((MemberAccessNode)first).GetMemberName() != ((MemberAccessNode)second).GetMemberName()
				|| first is CodeVariableReference && ((CodeVariableReference)first).GetVariableName() != ((CodeVariableReference)second).GetVariableName()
				|| first is CodeArgumentReference && ((CodeArgumentReference)first).GetName() != ((CodeArgumentReference)second).GetName()
				|| first is CodePrimitiveExpression && !Equals(((CodePrimitiveExpression)first).GetValue(), ((CodePrimitiveExpression)second).GetValue())
				|| first is BinaryOperatorExpression && ((BinaryOperatorExpression)first).GetOperator() != ((BinaryOperatorExpression)second).GetOperator()
				|| first.ExpressionCount() != second.ExpressionCount())
			{
				return false;
			}
			for (int i = 0; i < first.ExpressionCount(); i++)
			{
				if (!SameExpression(first.ExpressionAt(i), second.ExpressionAt(i)))
				{
					return false;
				}
			}
			return true;
		}

		internal static bool SameAs(this ExpressionNode first, ExpressionNode second) { return SameExpression(first, second); }

		internal static void RemoveStatement(this CodeStatementList statements, StatementNode statement)
		{
			int index = statements.IndexOf(statement);
			if (index != -1)
			{
				statements.RemoveAt(index);
			}
		}

		/// <summary>The method reference under another name, with the same target and user data.</summary>
		internal static AttributeArgument Renamed(this AttributeArgument argument, string name)
		{
			AttributeArgument renamed = new AttributeArgument(argument.GetTargetObject(), name);
			foreach (object key in argument.UserData.Keys)
			{
				renamed.UserData[key] = argument.UserData[key];
			}
			return renamed;
		}

		/// <summary>The member a lambda's body returns (x => x.Member), or null.</summary>
		internal static MemberAccessNode GetBodyExpression(this AnonymousMethodExpression lambda)
		{
			CodeStatementCollection statements = lambda.Method != null ? lambda.Method.Statements : null;
			ReturnStatementSource single = statements != null && statements.Count == 1 ? statements[0] as ReturnStatementSource : null;
			return single != null ? single.GetExpression() as MemberAccessNode : null;
		}

		internal static bool HasNestedMethods(this CodeMethodDeclaration method) { return method.UserData.Contains(typeof(NestedMethods)); }

		internal static NestedMethods GetNestedMethods(this CodeMethodDeclaration method)
		{
			if (!method.HasNestedMethods())
			{
				method.UserData[typeof(NestedMethods)] = new NestedMethods();
			}
			return (NestedMethods)method.UserData[typeof(NestedMethods)];
		}

		/// <summary>The method whose nested list holds this one.</summary>
		internal static void SetParentMethod(this CodeMethodDeclaration method, CodeMethodDeclaration parent) { method.UserData[typeof(CodeMethodDeclaration)] = parent; }
	}
}

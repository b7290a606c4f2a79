using System.CodeDom;
using System.Collections;
using JalveVex.ILOMD;

namespace App.Resources
{
	internal partial class IdFactory
	{
		private CodeStatementList statements;

		/// <summary>
		/// The converter's factory: types named as the converter names them; with extractNames,
		/// locals named from the method's PDB (LocalSymbolReader.cs, over the stand-in stubs/SymReader).
		/// </summary>
		internal IdFactory(CodeStatementList statements, TypeDefinition method, EntryList body, CodeConverter converter, CodeGeneratorBase generator, NamingConventions conventions, bool optimize, bool extractNames)
			: this(statements, method, body, type => converter.ConvertTypeReference(type, method), conventions.LocalVariablePrefix, extractNames ? LocalSymbolReader.GetMethodVariables(method) : null)
		{
			this.statements = statements;
		}

		/// <summary>The body's context: what is left to tidy once the body is rewritten.</summary>
		internal IdFactory Context
		{
			get { return this; }
		}

		/// <summary>Drops the declarations of locals that no statement reads or writes any more.</summary>
		internal void Complete()
		{
			if (statements != null)
			{
				Process(statements);
			}
		}

		internal void Process(CodeStatementList list)
		{
			ArrayList used = new ArrayList();
			Collect(list, used);
			for (int i = list.Count - 1; i >= 0; i--)
			{
				DeclarationStatementSource declaration = list.StatementAt(i) as DeclarationStatementSource;
				if (declaration != null && declaration.GetInitExpression() == null && !used.Contains(declaration.GetVariableName()))
				{
					list.RemoveAt(i);
				}
			}
		}

		/// <summary>The names of the variables the statements use, found by walking their nodes.</summary>
		private static void Collect(object node, ArrayList used)
		{
			if (node == null || node is string || node.GetType().IsPrimitive || node is CodeTypeReference)
			{
				return;
			}
			if (node is CodeVariableReference)
			{
				used.Add(((CodeVariableReference)node).GetVariableName());
				return;
			}
			if (node is CodeArgumentReference)
			{
				used.Add(((CodeArgumentReference)node).GetName());
				return;
			}
			if (node is IEnumerable)
			{
				foreach (object item in (IEnumerable)node)
				{
					Collect(item, used);
				}
				return;
			}
			if (!(node is CodeObject))
			{
				return;
			}
			foreach (System.Reflection.FieldInfo field in node.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
			{
				if (field.Name != "parent" && (typeof(CodeObject).IsAssignableFrom(field.FieldType) || typeof(IEnumerable).IsAssignableFrom(field.FieldType)) && field.FieldType != typeof(string))
				{
					Collect(field.GetValue(node), used);
				}
			}
		}
	}

	internal partial class Reporting
	{
		/// <summary>The factory of the body being converted, which the rewriter asks about its variables.</summary>
		internal static IdFactory Current;

		/// <summary>Drops the labels that no goto of the body names any more and the rewriter did not keep.</summary>
		internal static void Report(CodeStatementList statements)
		{
			ArrayList targets = new ArrayList(Current != null ? Current.KeptLabels() : new ArrayList());
			Walk(statements, targets, false);
			Walk(statements, targets, true);
		}

		private static void Walk(CodeStatementList statements, ArrayList targets, bool remove)
		{
			for (int i = statements.Count - 1; i >= 0; i--)
			{
				StatementNode statement = statements.StatementAt(i);
				if (!remove && statement is GotoStatementSource)
				{
					targets.Add(((GotoStatementSource)statement).GetLabel());
				}
				else if (remove && statement is ExpressionStatementSource && ((ExpressionStatementSource)statement).GetStatement() == null && !targets.Contains(((ExpressionStatementSource)statement).GetLabel()))
				{
					statements.RemoveAt(i);
				}
				else if (statement is CompoundStatement)
				{
					for (int block = 0; block < ((CompoundStatement)statement).BlockCount(); block++)
					{
						Walk(((CompoundStatement)statement).BlockAt(block), targets, remove);
					}
				}
			}
		}
	}
}

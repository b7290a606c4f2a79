using System.Collections.Generic;
using CodeModel;

namespace App.Resources
{
	internal partial class ExpressionRewriter
	{
		internal static partial class Contexts
		{
			/// <summary>
			/// The context of a body the compiler moved into an iterator's state machine: the
			/// machine's fields as the rewriter reads them, shared with the contexts of its blocks.
			/// </summary>
			internal partial class TypeContext
			{
				internal TypeDefinition definition;
				internal TypeDefinition outerDefinition;
				internal TypeSymbol memberSet;
				internal string namespaceName;
				internal CustomAttribute attribute;
				internal MachineFields state;
				/// <summary>A compiler-made field's name and the local it becomes.</summary>
				internal Dictionary<string, string> aliases;

				/// <summary>The field holding the machine's state, whose writes have no source.</summary>
				internal FieldDefinition StateField { get { return state != null ? state.StateField : null; } }
				/// <summary>The field holding the value a yield return gives.</summary>
				internal FieldDefinition CurrentField { get { return state != null ? state.CurrentField : null; } }
				/// <summary>The fields that hold the method's parameters under their own names.</summary>
				internal List<FieldDefinition> CapturedFields { get { return state != null ? state.CapturedFields : null; } }

				internal class MachineFields
				{
					internal FieldDefinition StateField;
					internal FieldDefinition CurrentField;
					internal readonly List<FieldDefinition> CapturedFields = new List<FieldDefinition>();
				}

				/// <summary>
				/// Sorts the machine's fields by the compiler's names: &lt;&gt;1__ the state, &lt;&gt;2__ the
				/// current value, a plain name a parameter.
				/// </summary>
				private void InitializeMembers(CodeConverter converter, TypeSymbol memberSet)
				{
					state = new MachineFields();
					foreach (FieldDefinition field in memberSet.GetFields())
					{
						string name = field.GetName();
						if (name.StartsWith("<>1__"))
						{
							state.StateField = field;
						}
						else if (name.StartsWith("<>2__"))
						{
							state.CurrentField = field;
						}
						else if (name.IndexOf('<') < 0)
						{
							state.CapturedFields.Add(field);
						}
					}
				}
			}
		}
	}
}

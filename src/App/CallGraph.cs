using System.Collections;
using App.Resources;

namespace App
{
	/// <summary>Where a call tree is built: the host's options, and the error that stopped it.</summary>
	internal class DecompilerContext
	{
		internal readonly object Options;
		internal string Error;

		internal DecompilerContext(object options)
		{
			Options = options;
		}

		internal void SetError(string message)
		{
			Error = message;
		}
	}

	/// <summary>
	/// The calls of a method: each method its IL calls or takes the address of, once, in the order
	/// of the code. A method reference is first resolved to its definition in the referenced assembly.
	/// </summary>
	internal class CallGraph
	{
		private readonly DecompilerContext context;

		internal CallGraph(DecompilerContext context)
		{
			this.context = context;
		}

		/// <summary>The called methods as a TableEntry[]; null for what is no method or has no body.</summary>
		internal object[] GetChildren(TableEntry member)
		{
			MethodEntity method = member as MethodEntity;
			if (method != null && method.Kind() == MetadataKind.MethodRef)
			{
				BoxedValue target = method.Module().ResolveAssembly(method.OuterType() as TypeReference);
				method = target != null ? target.ResolveMethod((MethodDefinition)method) : null;
			}
			if (method == null || !method.HasBody())
			{
				return null;
			}
			ArrayList callees = new ArrayList();
			foreach (EntryRecord record in method.Module().MetadataReader().GetMethodBody(method))
			{
				if (record.Kind.OperandType == System.Reflection.Emit.OperandType.InlineMethod)
				{
					TableEntry callee = method.Module().ResolveToken((int)record.Value);
					if (callee != null && !callees.Contains(callee))
					{
						callees.Add(callee);
					}
				}
			}
			return (TableEntry[])callees.ToArray(typeof(TableEntry));
		}
	}
}

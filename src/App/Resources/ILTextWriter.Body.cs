using System;
using System.Collections;
using System.Globalization;
using System.Reflection.Emit;

namespace App.Resources
{
	/// <summary>
	/// The core of the IL listing: method headers, instruction lines with their offsets and
	/// resolved operands, and the try/catch/finally regions built from the exception clauses.
	/// </summary>
	public partial class ILTextWriter
	{
		protected override void WriteMethod(MethodEntity methodDef)
		{
			WriteMethod(methodDef, true, true, true, true, true);
		}

		/// <summary>
		/// Writes a method's header line; with body set, also its locals and instructions.
		/// </summary>
		internal void WriteMethod(MethodEntity method, bool body, bool flags, bool signature, bool endLine, bool generics)
		{
			if (flags)
			{
				Output.Focus(".method ");
				Output.Append(MethodFlags(method));
			}
			if (signature)
			{
				WriteTypeName(method.ReturnType(), false);
				Output.Append(" ");
				Output.SetValue(method.Name(), method);
				if (generics)
				{
					WriteParameters(method);
				}
				Output.Append("(");
				ParameterItem[] parameters = method.GetParameters() ?? new ParameterItem[0];
				for (int i = 0; i < parameters.Length; i++)
				{
					if (i > 0)
					{
						Output.Append(", ");
					}
					WriteTypeName(parameters[i].ParameterType(), false);
					Output.Append(" " + parameters[i].Name());
				}
				Output.Append(")");
			}
			if (endLine || body)
			{
				Output.Select(string.Empty);
			}
			if (!body)
			{
				return;
			}
			Output.Select("{");
			Output.SetPosition(Output.GetPosition() + 1);
			EntryList code = method.Module() != null ? method.Module().MetadataReader().GetMethodBody(method) : null;
			if (code != null)
			{
				Output.Focus(".maxstack ");
				Output.Select(code.GetMaxStack().ToString());
				MetadataType[] locals = code.GetKeys();
				if (locals != null && locals.Length != 0)
				{
					Output.Focus(".locals init ");
					Output.Append("(");
					for (int i = 0; i < locals.Length; i++)
					{
						Output.Append((i > 0 ? ", " : string.Empty) + "[" + i + "] ");
						WriteTypeName(locals[i], false);
						Output.Append(" " + LocalName(i));
					}
					Output.Select(")");
				}
				WriteBlocks(CollectBlocks(code));
			}
			Output.SetPosition(Output.GetPosition() - 1);
			Output.Select("}");
		}

		private static string MethodFlags(MethodEntity method)
		{
			string text = method.IsPublic() ? "public " : method.IsPrivate() ? "private " : method.IsFamily() ? "family " : method.IsAssembly() ? "assembly " : method.IsFamilyOrAssembly() ? "famorassem " : method.IsFamilyAndAssembly() ? "famandassem " : string.Empty;
			if (method.IsStatic()) text += "static ";
			if (method.IsVirtual()) text += "virtual ";
			if (method.IsAbstract()) text += "abstract ";
			if (method.IsFinal()) text += "final ";
			if (method.IsSpecialName()) text += "specialname ";
			return text;
		}

		internal void WriteTypeName(MetadataType type, bool qualified)
		{
			if (type == null)
			{
				Output.Append("void");
				return;
			}
			Output.SetValue(TypeText(type), type);
		}

		internal static string TypeText(TableEntry type)
		{
			string name = type.FullName();
			return string.IsNullOrEmpty(name) ? type.Name() : name;
		}

		internal override void WriteType(MetadataType type)
		{
			Output.Focus(".class ");
			Output.SetValue(TypeText(type), type);
			if (type.BaseType() != null)
			{
				Output.Focus(" extends ");
				WriteTypeName(type.BaseType(), true);
			}
			Output.Select(string.Empty);
			Output.Select("{");
			Output.SetPosition(Output.GetPosition() + 1);
			foreach (FieldDefinition field in type.Fields())
			{
				WriteField(field);
			}
			foreach (MethodEntity method in type.Methods())
			{
				WriteMethod(method, false, true, true, true, false);
			}
			Output.SetPosition(Output.GetPosition() - 1);
			Output.Select("}");
		}

		protected override void WriteField(FieldDefinition fieldDef)
		{
			Output.Focus(".field ");
			Output.Append((fieldDef.IsPublic() ? "public " : fieldDef.IsPrivate() ? "private " : string.Empty) + (fieldDef.IsStatic() ? "static " : string.Empty));
			WriteTypeName(fieldDef.FieldType(), false);
			Output.Append(" ");
			Output.SetValue(fieldDef.Name(), fieldDef);
			Output.Select(string.Empty);
		}

		protected override void WriteAttribute(CustomAttribute attribute)
		{
			Output.Focus(".custom ");
			Output.SetValue(OperandText(attribute.Constructor()), attribute);
			Output.Select(string.Empty);
		}

		private static string LocalName(int index)
		{
			return "V_" + index;
		}

		internal static string Label(int offset)
		{
			return "IL_" + offset.ToString("x4");
		}

		/// <summary>
		/// The text of a metadata item named by an operand: a method or field with its owner, a
		/// type by its full name.
		/// </summary>
		internal static string OperandText(TableEntry item)
		{
			if (item == null)
			{
				return string.Empty;
			}
			MethodEntity method = item as MethodEntity;
			if (method != null)
			{
				string text = (method.OuterType() != null ? TypeText(method.OuterType()) + "::" : string.Empty) + method.Name() + "(";
				ParameterItem[] parameters = method.GetParameters() ?? new ParameterItem[0];
				for (int i = 0; i < parameters.Length; i++)
				{
					text += (i > 0 ? ", " : string.Empty) + (parameters[i].ParameterType() != null ? TypeText(parameters[i].ParameterType()) : string.Empty);
				}
				return text + ")";
			}
			FieldDefinition field = item as FieldDefinition;
			if (field != null)
			{
				return (field.OuterType() != null ? TypeText(field.OuterType()) + "::" : string.Empty) + field.Name();
			}
			return TypeText(item);
		}

		/// <summary>
		/// The operand of an instruction as text: labels for branch targets, names for tokens,
		/// arguments and locals.
		/// </summary>
		internal static string OperandText(EntryRecord record, MethodEntity method)
		{
			object value = record.Value;
			switch (record.Kind.OperandType)
			{
				case OperandType.InlineNone:
					return string.Empty;
				case OperandType.ShortInlineBrTarget:
				case OperandType.InlineBrTarget:
					return Label((int)value);
				case OperandType.InlineSwitch:
					string[] labels = Array.ConvertAll((int[])value, Label);
					return "(" + string.Join(", ", labels) + ")";
				case OperandType.InlineString:
					return "\"" + ((string)value).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
				case OperandType.ShortInlineVar:
				case OperandType.InlineVar:
					if (value is ParameterItem)
					{
						return ((ParameterItem)value).Name();
					}
					return record.Kind.Name.Contains("loc") ? LocalName((int)value) : Convert.ToString(value, CultureInfo.InvariantCulture);
				case OperandType.InlineField:
				case OperandType.InlineMethod:
				case OperandType.InlineType:
				case OperandType.InlineTok:
				case OperandType.InlineSig:
					TableEntry item = null;
					try
					{
						item = method.Module().GetItem((int)value);
					}
					catch
					{
					}
					return item != null ? OperandText(item) : "0x" + ((int)value).ToString("x8");
				default:
					return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		private MethodEntity currentMethod;

		private void WriteInstruction(EntryRecord record)
		{
			Output.Append(Label(record.Position) + ": ");
			Output.Focus(record.Kind.Name);
			string operand = OperandText(record, currentMethod);
			if (operand.Length != 0)
			{
				Output.Append(" ");
				Output.SetValue(operand, record.Value);
			}
			Output.Select(string.Empty);
		}

		private void WriteRegion(string keyword, ArrayList body)
		{
			Output.Focus(keyword);
			Output.Select(string.Empty);
			Output.Select("{");
			Output.SetPosition(Output.GetPosition() + 1);
			WriteBlocks(body);
			Output.SetPosition(Output.GetPosition() - 1);
			Output.Select("}");
		}

		private void WriteTryBlock(TryBlock block)
		{
			WriteRegion(".try", block.TryBlocks);
			foreach (CatchHandler handler in block.CatchBlocks)
			{
				WriteHandler(handler);
			}
			foreach (FinallyHandler handler in block.FinallyBlocks)
			{
				WriteHandler(handler);
			}
		}

		private void WriteHandler(CatchHandler handler)
		{
			WriteRegion(handler.CatchType != null ? "catch " + TypeText(handler.CatchType) : "filter", handler.Handlers);
		}

		private void WriteHandler(FinallyHandler handler)
		{
			WriteRegion(handler.Id == 4 ? "fault" : "finally", handler.Body);
		}

		private void WriteScope(NestedScope scope)
		{
			Output.SetPosition(Output.GetPosition() + 1);
			WriteBlocks(scope.Children);
			Output.SetPosition(Output.GetPosition() - 1);
		}

		/// <summary>
		/// The IL blocks of a method body: its instructions in order, each protected range a
		/// TryBlock holding the instructions of its range and of its handlers, nested as the
		/// exception clauses nest.
		/// </summary>
		internal ArrayList CollectBlocks(EntryList code)
		{
			currentMethod = code.GetMethod();
			return BuildBlocks(code);
		}

		internal static ArrayList BuildBlocks(EntryList code)
		{
			ArrayList regions = new ArrayList();
			PairBase[] handlers = code.GetHandlers() ?? new PairBase[0];
			foreach (PairBase handler in handlers)
			{
				Span2 range = handler.TrySpan();
				int[] region = null;
				foreach (int[] other in regions)
				{
					if (other[0] == range.Low && other[1] == range.Low + range.High)
					{
						region = other;
					}
				}
				int end = handler.HandlerSpan().Low + handler.HandlerSpan().High;
				if (region == null)
				{
					regions.Add(new int[] { range.Low, range.Low + range.High, end });
				}
				else
				{
					region[2] = Math.Max(region[2], end);
				}
			}
			return BuildBlocks(code, handlers, regions, 0, int.MaxValue);
		}

		private static ArrayList BuildBlocks(EntryList code, PairBase[] handlers, ArrayList regions, int from, int to)
		{
			ArrayList blocks = new ArrayList();
			EntryRecord[] records = code.GetRecords() ?? new EntryRecord[0];
			int written = -1;
			foreach (EntryRecord record in records)
			{
				int position = record.Position;
				// instructions of a region already written are skipped
				if (position < from || position >= to || position < written)
				{
					continue;
				}
				// the outermost region that starts here and lies in this range
				int[] region = null;
				foreach (int[] candidate in regions)
				{
					if (candidate[0] == position && candidate[2] <= to && (region == null || candidate[2] > region[2] || candidate[2] == region[2] && candidate[1] > region[1]))
					{
						region = candidate;
					}
				}
				if (region == null)
				{
					blocks.Add(record);
					continue;
				}
				ArrayList inner = (ArrayList)regions.Clone();
				inner.Remove(region);
				TryBlock block = new TryBlock(TryBlock.BlockKind.None);
				written = region[2];
				block.TryBlocks = BuildBlocks(code, handlers, inner, region[0], region[1]);
				block.CatchBlocks = new ArrayList();
				block.FinallyBlocks = new ArrayList();
				foreach (PairBase handler in handlers)
				{
					if (handler.TrySpan().Low != region[0] || handler.TrySpan().Low + handler.TrySpan().High != region[1])
					{
						continue;
					}
					int start = handler is SizedPair ? ((SizedPair)handler).FilterOffset() : handler.HandlerSpan().Low;
					ArrayList body = BuildBlocks(code, handlers, inner, start, handler.HandlerSpan().Low + handler.HandlerSpan().High);
					if (handler is PairWithTarget || handler is SizedPair)
					{
						CatchHandler catchHandler = new CatchHandler();
						catchHandler.Offset = start;
						catchHandler.CatchType = handler is PairWithTarget ? ((PairWithTarget)handler).GetTarget() : null;
						catchHandler.Handlers = body;
						block.CatchBlocks.Add(catchHandler);
						if (block.Kind == TryBlock.BlockKind.None)
						{
							block.Kind = handler is SizedPair ? TryBlock.BlockKind.Filter : TryBlock.BlockKind.Catch;
						}
					}
					else
					{
						FinallyHandler finallyHandler = new FinallyHandler();
						finallyHandler.Id = handler is DefaultSession ? 4 : 2;
						finallyHandler.Body = body;
						block.FinallyBlocks.Add(finallyHandler);
						if (block.Kind == TryBlock.BlockKind.None)
						{
							block.Kind = TryBlock.BlockKind.Finally;
						}
					}
				}
				blocks.Add(block);
			}
			return blocks;
		}
	}
}

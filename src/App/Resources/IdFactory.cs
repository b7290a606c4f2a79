using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.SymbolStore;

namespace App.Resources
{
	/// <summary>
	/// Turns a method's IL into the model's statements, one instruction at a time on an
	/// expression stack: locals, arguments, fields, array elements, calls, object creation,
	/// casts, arithmetic and comparisons, returns and throws. Branches become conditional gotos
	/// to labels named by offset; the exception clauses become try/catch/finally statements.
	/// Loops and ifs are left to the rewriter and the generators.
	/// </summary>
	internal partial class IdFactory
	{
		private readonly MethodEntity method;
		private readonly EntryList body;
		private readonly Func<MetadataType, CodeTypeReference> typeReference;
		private readonly Stack<ExpressionNode> stack = new Stack<ExpressionNode>();
		private readonly Hashtable branchDepths = new Hashtable();
		private readonly CodeStatementList declarations = new CodeStatementList();
		private readonly Hashtable names = new Hashtable();
		private int spills;
		private int catches;

		/// <summary>The label of the instruction at an offset, as branches name it.</summary>
		internal static string Create(int offset)
		{
			return ILTextWriter.Label(offset);
		}

		/// <summary>Locals take the names of variables (a PDB's, by slot); the others, and a name already given, are the prefix and their slot.</summary>
		internal IdFactory(CodeStatementList statements, MethodEntity method, EntryList body, Func<MetadataType, CodeTypeReference> typeReference, string localPrefix = "V_", ISymbolVariable[] variables = null)
		{
			this.localPrefix = localPrefix;
			foreach (ISymbolVariable variable in variables ?? new ISymbolVariable[0])
			{
				if (variable != null && !string.IsNullOrEmpty(variable.Name) && !names.ContainsKey(variable.AddressField1) && !names.ContainsValue(variable.Name))
				{
					names[variable.AddressField1] = variable.Name;
				}
			}
			this.method = method;
			this.body = body;
			this.typeReference = typeReference ?? DefaultTypeReference;
			foreach (EntryRecord record in body.GetRecords() ?? new EntryRecord[0])
			{
				if (record.Kind.OperandType == System.Reflection.Emit.OperandType.InlineSwitch)
				{
					foreach (int target in (int[])record.Value)
					{
						branchDepths[target] = null;
					}
				}
				else if (record.Kind.OperandType == System.Reflection.Emit.OperandType.InlineBrTarget || record.Kind.OperandType == System.Reflection.Emit.OperandType.ShortInlineBrTarget)
				{
					branchDepths[(int)record.Value] = null;
				}
			}
			MetadataType[] locals = body.GetKeys() ?? new MetadataType[0];
			for (int i = 0; i < locals.Length; i++)
			{
				declarations.AddStatement(new DeclarationStatementSource(this.typeReference(locals[i]), LocalName(i)));
			}
			CodeStatementList code = new CodeStatementList();
			Translate(ILTextWriter.BuildBlocks(body), code);
			statements.AddStatements(declarations);
			statements.AddStatements(code);
		}

		private static CodeTypeReference DefaultTypeReference(MetadataType type)
		{
			CodeTypeReference reference = new CodeTypeReference(type != null ? ILTextWriter.TypeText(type) : "System.Void");
			reference.UserData[UserDataKey.Type] = type;
			return reference;
		}

		/// <summary>A local is named the naming conventions' prefix and its slot number.</summary>
		private readonly string localPrefix;

		private string LocalName(int index)
		{
			return names[index] as string ?? localPrefix + index;
		}

		private void Translate(ArrayList blocks, CodeStatementList statements)
		{
			foreach (object block in blocks)
			{
				if (block is EntryRecord)
				{
					Translate((EntryRecord)block, statements);
				}
				else if (block is TryBlock)
				{
					TryBlock region = (TryBlock)block;
					TryStatementSource statement = new TryStatementSource();
					stack.Clear();
					Translate(region.TryBlocks, statement.GetTryStatements());
					foreach (CatchHandler handler in region.CatchBlocks)
					{
						string name = catches++ == 0 ? "e" : "e" + catches;
						CatchClauseSource clause = new CatchClauseSource(handler.CatchType != null ? typeReference(handler.CatchType) : null, name);
						stack.Clear();
						stack.Push(new CodeVariableReference(name));
						Translate(handler.Handlers, clause.GetStatements());
						statement.AddCatch(clause);
					}
					foreach (FinallyHandler handler in region.FinallyBlocks)
					{
						stack.Clear();
						Translate(handler.Body, statement.GetFinallyStatements());
					}
					stack.Clear();
					statements.AddStatement(statement);
				}
			}
		}

		private ExpressionNode Pop()
		{
			return stack.Count != 0 ? stack.Pop() : new SnippetExpression("?");
		}

		private ExpressionNode[] Pop(int count)
		{
			ExpressionNode[] values = new ExpressionNode[count];
			for (int i = count - 1; i >= 0; i--)
			{
				values[i] = Pop();
			}
			return values;
		}

		/// <summary>
		/// Values left on the stack across a branch or a label go into stack variables S_n, so
		/// each path leaves them where the other reads them.
		/// </summary>
		private void Spill(CodeStatementList statements)
		{
			ExpressionNode[] values = stack.ToArray();
			Array.Reverse(values);
			stack.Clear();
			for (int i = 0; i < values.Length; i++)
			{
				string name = "S_" + i;
				if (i >= spills)
				{
					declarations.AddStatement(new DeclarationStatementSource(new CodeTypeReference(typeof(object)), name));
					spills = i + 1;
				}
				if (!(values[i] is CodeVariableReference && ((CodeVariableReference)values[i]).GetVariableName() == name))
				{
					statements.AddStatement(new CodeAssignmentStatement(new CodeVariableReference(name), values[i]));
				}
				stack.Push(new CodeVariableReference(name));
			}
		}

		private void Branch(int target, CodeStatementList statements, ExpressionNode condition)
		{
			if (stack.Count != 0)
			{
				Spill(statements);
			}
			branchDepths[target] = stack.Count;
			GotoStatementSource jump = new GotoStatementSource(Create(target));
			if (condition == null)
			{
				statements.AddStatement(jump);
				return;
			}
			IfStatementSource test = new IfStatementSource(condition);
			test.GetTrueStatements().AddStatement(jump);
			statements.AddStatement(test);
		}

		private ExpressionNode Argument(object value)
		{
			ParameterItem parameter = value as ParameterItem;
			if (parameter != null)
			{
				return new CodeArgumentReference(parameter.Name());
			}
			return new EventMember();
		}

		private TableEntry Token(EntryRecord record)
		{
			return method.Module().GetItem((int)record.Value);
		}

		private ExpressionNode StaticTarget(MemberItem member)
		{
			return new TypeReferenceExpression(typeReference(member.OuterType()));
		}

		private void Binary(BinaryOperatorType op)
		{
			ExpressionNode right = Pop();
			ExpressionNode left = Pop();
			stack.Push(new BinaryOperatorExpression(left, op, right));
		}

		private static readonly Hashtable operators = new Hashtable
		{
			{ "add", BinaryOperatorType.Add }, { "sub", BinaryOperatorType.Subtract }, { "mul", BinaryOperatorType.Multiply },
			{ "div", BinaryOperatorType.Divide }, { "rem", BinaryOperatorType.Modulus }, { "and", BinaryOperatorType.BitwiseAnd },
			{ "or", BinaryOperatorType.BitwiseOr }, { "xor", BinaryOperatorType.ExclusiveOr }, { "shl", BinaryOperatorType.ShiftLeft },
			{ "shr", BinaryOperatorType.ShiftRight }, { "ceq", BinaryOperatorType.ValueEquality }, { "cgt", BinaryOperatorType.GreaterThan },
			{ "clt", BinaryOperatorType.LessThan }, { "beq", BinaryOperatorType.ValueEquality }, { "bne", BinaryOperatorType.IdentityInequality },
			{ "bge", BinaryOperatorType.GreaterThanOrEqual }, { "bgt", BinaryOperatorType.GreaterThan }, { "ble", BinaryOperatorType.LessThanOrEqual },
			{ "blt", BinaryOperatorType.LessThan }
		};

		private static readonly Hashtable conversions = new Hashtable
		{
			{ "i1", typeof(sbyte) }, { "i2", typeof(short) }, { "i4", typeof(int) }, { "i8", typeof(long) }, { "u1", typeof(byte) },
			{ "u2", typeof(ushort) }, { "u4", typeof(uint) }, { "u8", typeof(ulong) }, { "r4", typeof(float) }, { "r8", typeof(double) },
			{ "i", typeof(IntPtr) }, { "u", typeof(UIntPtr) }, { "r", typeof(double) }
		};

		private void Translate(EntryRecord record, CodeStatementList statements)
		{
			if (branchDepths.ContainsKey(record.Position))
			{
				if (stack.Count != 0)
				{
					Spill(statements);
				}
				object depth = branchDepths[record.Position];
				if (depth != null && stack.Count == 0)
				{
					for (int i = 0; i < (int)depth; i++)
					{
						stack.Push(new CodeVariableReference("S_" + i));
					}
				}
				statements.AddStatement(new ExpressionStatementSource(Create(record.Position)));
			}
			string name = record.Kind.Name;
			string[] parts = name.Split('.');
			string root = parts[0];
			object value = record.Value;
			switch (root)
			{
				case "nop":
				case "endfinally":
				case "endfilter":
				case "constrained":
				case "volatile":
				case "tail":
				case "readonly":
				case "unaligned":
				case "box":
					return;
				case "ldarg":
				case "ldarga":
					stack.Push(Argument(parts.Length > 1 && parts[1] != "s" ? (object)ArgumentAt(int.Parse(parts[1])) : value));
					return;
				case "starg":
					statements.AddStatement(new CodeAssignmentStatement(Argument(value), Pop()));
					return;
				case "ldloc":
				case "ldloca":
					stack.Push(new CodeVariableReference(LocalName(parts.Length > 1 && parts[1] != "s" ? int.Parse(parts[1]) : (int)value)));
					return;
				case "stloc":
					statements.AddStatement(new CodeAssignmentStatement(new CodeVariableReference(LocalName(parts.Length > 1 && parts[1] != "s" ? int.Parse(parts[1]) : (int)value)), Pop()));
					return;
				case "ldc":
					if (parts.Length > 2 && parts[2] == "m1")
					{
						value = -1;
					}
					else if (parts.Length > 2 && parts[2] != "s")
					{
						value = int.Parse(parts[2]);
					}
					stack.Push(new CodePrimitiveExpression(value));
					return;
				case "ldnull":
					stack.Push(new CodePrimitiveExpression(null));
					return;
				case "ldstr":
					stack.Push(new CodePrimitiveExpression(value));
					return;
				case "ldfld":
				case "ldflda":
				{
					FieldDefinition field = Token(record) as FieldDefinition;
					stack.Push(new CodeDelegateInvokeExpression(Pop(), field != null ? field.Name() : "?"));
					return;
				}
				case "ldsfld":
				case "ldsflda":
				{
					FieldDefinition field = Token(record) as FieldDefinition;
					stack.Push(new CodeDelegateInvokeExpression(field != null ? StaticTarget(field) : null, field != null ? field.Name() : "?"));
					return;
				}
				case "stfld":
				{
					FieldDefinition field = Token(record) as FieldDefinition;
					ExpressionNode stored = Pop();
					statements.AddStatement(new CodeAssignmentStatement(new CodeDelegateInvokeExpression(Pop(), field != null ? field.Name() : "?"), stored));
					return;
				}
				case "stsfld":
				{
					FieldDefinition field = Token(record) as FieldDefinition;
					statements.AddStatement(new CodeAssignmentStatement(new CodeDelegateInvokeExpression(field != null ? StaticTarget(field) : null, field != null ? field.Name() : "?"), Pop()));
					return;
				}
				case "ldelem":
				case "ldelema":
				{
					ExpressionNode index = Pop();
					stack.Push(new CodeArrayIndexerExpression(Pop(), index));
					return;
				}
				case "stelem":
				{
					ExpressionNode stored = Pop();
					ExpressionNode index = Pop();
					statements.AddStatement(new CodeAssignmentStatement(new CodeArrayIndexerExpression(Pop(), index), stored));
					return;
				}
				case "ldlen":
					stack.Push(new VariableReference(Pop(), "Length"));
					return;
				case "ldind":
					return;
				case "stind":
				{
					ExpressionNode stored = Pop();
					statements.AddStatement(new CodeAssignmentStatement(Pop(), stored));
					return;
				}
				case "call":
				case "callvirt":
					Call(Token(record) as MethodEntity, statements);
					return;
				case "newobj":
					NewObject(Token(record) as MethodEntity);
					return;
				case "newarr":
					stack.Push(new CodeArrayCreateExpression(typeReference(Token(record) as MetadataType), Pop()));
					return;
				case "castclass":
				case "isinst":
				case "unbox":
					stack.Push(new CodeCastExpression(typeReference(Token(record) as MetadataType), Pop()));
					return;
				case "conv":
				{
					string target = parts[parts.Length - 1] == "un" ? parts[parts.Length - 2] : parts[parts.Length - 1];
					Type type = conversions[target] as Type;
					stack.Push(new CodeCastExpression(new CodeTypeReference(type ?? typeof(object)), Pop()));
					return;
				}
				case "neg":
					stack.Push(new BinaryOperatorExpression(Pop(), BinaryOperatorType.Negate, null));
					return;
				case "not":
					stack.Push(new BinaryOperatorExpression(Pop(), BinaryOperatorType.BitwiseNot, null));
					return;
				case "ldtoken":
				{
					MetadataType type = Token(record) as MetadataType;
					stack.Push(type != null ? (ExpressionNode)new TypeOfExpression(typeReference(type)) : new SnippetExpression(ILTextWriter.OperandText(record, method)));
					return;
				}
				case "ldftn":
				case "ldvirtftn":
				{
					MethodEntity target = Token(record) as MethodEntity;
					ExpressionNode owner = root == "ldvirtftn" ? Pop() : null;
					AttributeArgument reference = new AttributeArgument(owner, target != null ? target.Name() : "?");
					reference.UserData[UserDataKey.Method] = target;
					stack.Push(reference);
					return;
				}
				case "initobj":
				{
					MetadataType type = Token(record) as MetadataType;
					statements.AddStatement(new CodeAssignmentStatement(Pop(), new CodeDefaultValueExpression(typeReference(type))));
					return;
				}
				case "dup":
				{
					// a value worth computing once is kept in a stack variable, read twice
					if (stack.Count != 0 && !(stack.Peek() is CodeVariableReference || stack.Peek() is CodeArgumentReference || stack.Peek() is EventMember || stack.Peek() is CodePrimitiveExpression))
					{
						Spill(statements);
					}
					ExpressionNode top = Pop();
					stack.Push(top);
					stack.Push(top);
					return;
				}
				case "pop":
				{
					ExpressionNode dropped = Pop();
					if (dropped is AttributeList || dropped is ArrayCreate || dropped is ConstructorInvoke)
					{
						statements.AddStatement(new CodeExpressionStatement(dropped));
					}
					return;
				}
				case "ret":
					statements.AddStatement(new ReturnStatementSource(stack.Count != 0 ? Pop() : null));
					return;
				case "throw":
					statements.AddStatement(new CodeReturnStatement(Pop()));
					return;
				case "rethrow":
					statements.AddStatement(new CodeReturnStatement(null));
					return;
				case "br":
				case "leave":
					Branch((int)value, statements, null);
					stack.Clear();
					return;
				case "brtrue":
				case "brinst":
					Branch((int)value, statements, PopCondition());
					return;
				case "brfalse":
				case "brnull":
				case "brzero":
					Branch((int)value, statements, new BinaryOperatorExpression(PopCondition(), BinaryOperatorType.Not, null));
					return;
				case "switch":
				{
					ExpressionNode selector = Pop();
					int[] targets = (int[])value;
					for (int i = 0; i < targets.Length; i++)
					{
						Branch(targets[i], statements, new BinaryOperatorExpression(selector, BinaryOperatorType.ValueEquality, new CodePrimitiveExpression(i)));
					}
					return;
				}
			}
			if (operators.Contains(root))
			{
				BinaryOperatorType op = (BinaryOperatorType)operators[root];
				if (root.StartsWith("b"))
				{
					ExpressionNode right = Pop();
					ExpressionNode left = Pop();
					Branch((int)value, statements, new BinaryOperatorExpression(left, op, right));
					return;
				}
				Binary(op);
				return;
			}
			// what has no statement of its own here (sizeof, localloc, arglist, ...) is named as a comment
			statements.AddStatement(new CommentNode(name + " " + ILTextWriter.OperandText(record, method)));
		}

		private ParameterItem ArgumentAt(int index)
		{
			ParameterItem[] parameters = method.GetParameters() ?? new ParameterItem[0];
			if (!method.IsStatic())
			{
				index--;
			}
			return index >= 0 && index < parameters.Length ? parameters[index] : null;
		}

		private ExpressionNode PopCondition()
		{
			if (stack.Count != 0)
			{
				return Pop();
			}
			return new CodePrimitiveExpression(true);
		}

		private void Call(MethodEntity target, CodeStatementList statements)
		{
			int count = target != null && target.GetParameters() != null ? target.GetParameters().Length : 0;
			ExpressionNode[] arguments = Pop(count);
			ExpressionNode owner = target != null && target.HasThis() ? Pop() : target != null ? StaticTarget(target) : null;
			AttributeArgument reference = new AttributeArgument(owner, target != null ? target.Name() : "?");
			AttributeList call = new AttributeList(reference, arguments);
			call.UserData[UserDataKey.Method] = target;
			call.UserData[UserDataKey.Type] = target != null ? target.OuterType() : null;
			MetadataType returnType = target != null ? target.ReturnType() : null;
			if (returnType == null || IsVoid(returnType) || target.IsConstructor())
			{
				statements.AddStatement(new CodeExpressionStatement(call));
			}
			else
			{
				stack.Push(call);
			}
		}

		private static bool IsVoid(MetadataType type)
		{
			PrimitiveTypeSignature primitive = type as PrimitiveTypeSignature;
			return primitive != null && primitive.ElementTypeCode() == 1;
		}

		private void NewObject(MethodEntity constructor)
		{
			int count = constructor != null && constructor.GetParameters() != null ? constructor.GetParameters().Length : 0;
			ExpressionNode[] arguments = Pop(count);
			MetadataType type = constructor != null ? constructor.OuterType() : null;
			if (type != null && type.IsDelegate() && arguments.Length == 2 && arguments[1] is AttributeArgument)
			{
				// new D(target, ldftn m) is the delegate of target.m
				AttributeArgument function = (AttributeArgument)arguments[1];
				MethodEntity target = function.UserData[UserDataKey.Method] as MethodEntity;
				ExpressionNode owner = arguments[0] is CodePrimitiveExpression && ((CodePrimitiveExpression)arguments[0]).GetValue() == null && target != null ? StaticTarget(target) : arguments[0];
				CodeObjectCreateExpression creation = new CodeObjectCreateExpression(typeReference(type), owner, function.GetMemberName());
				creation.UserData[UserDataKey.Method] = target;
				stack.Push(creation);
				return;
			}
			ArrayCreate create = new ArrayCreate(typeReference(type), arguments);
			create.UserData[UserDataKey.Method] = constructor;
			create.UserData[UserDataKey.Type] = type;
			stack.Push(create);
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using System.CodeDom;

// The code model the decompiler builds and the generators print: System.CodeDom nodes with a kind
// and the accessors the converter, the rewriter, the flowchart builder and the generators read.
// The nodes live in App.Resources, the namespace their callers name them from; several share a
// name with a System.CodeDom class, and the callers' own namespace is the one that wins.
namespace App.Resources
{
	public enum ExpressionKind
	{
		Primitive, Snippet, ThisReference, BaseReference, TypeReference, DefaultValue, ArgumentReference,
		VariableReference, DelegateInvoke, MethodReference, MethodInvoke, PropertyReference, Indexer,
		ArrayIndexer, ArrayCreate, ObjectCreate, DelegateCreate, Cast, TypeOf, BinaryOperator, Lambda,
		AnonymousMethod, Query, Conditional
	}

	public enum StatementKind
	{
		Empty, Comment, Expression, Assign, Return, Throw, If, DoWhile, While, For, ForEach, Try, Goto,
		Label, VariableDeclaration, AttachEvent, Using, Yield, Nested
	}

	/// <summary>The operators of <see cref="BinaryOperatorExpression"/>: CodeDom's binary operators and the unary ones it lacks.</summary>
	public enum BinaryOperatorType
	{
		Add, Subtract, Multiply, Divide, Modulus, Assign, IdentityInequality, IdentityEquality, ValueEquality,
		BitwiseOr, BitwiseAnd, BooleanOr, BooleanAnd, LessThan, LessThanOrEqual, GreaterThan, GreaterThanOrEqual,
		ExclusiveOr, ShiftLeft, ShiftRight, Negate, Not, BitwiseNot
	}

	/// <summary>What an exit statement of the VB generator leaves: the method, a try or a catch.</summary>
	public enum ExitKind
	{
		Method, TryStart, CatchStart
	}

	/// <summary>
	/// The keys the converter and the generators store in a node's UserData. Source is the item a
	/// node stands for or refers to (the generators link and mark it); Symbol and Type are the type
	/// symbol of a declaration, a type reference or an expression.
	/// </summary>
	public enum UserDataKey
	{
		AttributesLast, ChainedConstructor, ConvertedMethod, DelegateMethod, HiddenType, IsPartial,
		LambdaMarker, LambdaMethod, MarshalFlag, MarshalTarget, Member, MemberAccess, MemberCategory, Method,
		Namespace, NamespaceHeader, ReplacedMemberName, Source, Symbol, SyntheticStatement, Type, TypeDefinition,
		Unsafe, TypeItem, Metadata, IsDesigner
	}

	/// <summary>A statement list or a statement: each knows the node that holds it.</summary>
	public interface IModelNode
	{
		IModelNode GetParent();
		void SetParent(IModelNode parent);
	}

	public abstract class ExpressionNode : CodeExpression
	{
		internal abstract ExpressionKind Kind();
	}

	public abstract class StatementNode : CodeStatement, IModelNode
	{
		private IModelNode parent;
		internal abstract StatementKind Kind();
		public IModelNode GetParent() { return parent; }
		public void SetParent(IModelNode value) { parent = value; }
		/// <summary>The list that holds the statement directly, or null.</summary>
		internal CodeStatementList GetOwnerList() { return parent as CodeStatementList; }
		/// <summary>The statement's position in its list, or -1.</summary>
		internal int GetIndex() { CodeStatementList list = GetOwnerList(); return list == null ? -1 : list.IndexOf(this); }
	}

	/// <summary>The holder a statement list is made for (a method body, a block, a clause).</summary>
	public interface StatementOwner : IModelNode
	{
	}

	/// <summary>Statements in order; an IList for the flowchart builder, which walks lists by index.</summary>
	public class CodeStatementList : CollectionBase, IModelNode
	{
		private IModelNode parent;

		internal CodeStatementList() { }
		internal CodeStatementList(StatementOwner owner) { parent = owner; }

		public IModelNode GetParent() { return parent; }
		public void SetParent(IModelNode value) { parent = value; }
		internal StatementNode StatementAt(int index) { return (StatementNode)InnerList[index]; }
		internal void SetStatement(int index, StatementNode statement) { InnerList[index] = statement; statement.SetParent(this); }
		internal void AddStatement(StatementNode statement) { InnerList.Add(statement); statement.SetParent(this); }
		internal void InsertStatement(int index, StatementNode statement) { InnerList.Insert(index, statement); statement.SetParent(this); }
		internal void AddStatements(CodeStatementList list) { foreach (StatementNode s in list) AddStatement(s); }
		internal int IndexOf(StatementNode statement) { return InnerList.IndexOf(statement); }
		internal void RemoveStatementAt(int index) { InnerList.RemoveAt(index); }
	}

	public class CodeExpressionList : IEnumerable
	{
		private readonly List<ExpressionNode> items = new List<ExpressionNode>();

		internal CodeExpressionList() { }
		internal CodeExpressionList(IEnumerable<ExpressionNode> items) { if (items != null) this.items.AddRange(items); }

		public int Count { get { return items.Count; } }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		internal ExpressionNode ItemAt(int index) { return items[index]; }
		internal void SetItem(int index, ExpressionNode item) { items[index] = item; }
		internal void AddItem(ExpressionNode item) { items.Add(item); }
		internal void Clear() { items.Clear(); }
	}

	/// <summary>The catch clauses of a try.</summary>
	public class StatementBlock : IEnumerable
	{
		private readonly List<CatchClauseSource> items = new List<CatchClauseSource>();
		public int Count { get { return items.Count; } }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		internal CatchClauseSource GetItem(int index) { return items[index]; }
		internal void AddItem(CatchClauseSource clause) { items.Add(clause); }
	}

	// ---- expressions ----

	public class CodePrimitiveExpression : ExpressionNode
	{
		private readonly object value;
		internal CodePrimitiveExpression(object value) { this.value = value; }
		internal object GetValue() { return value; }
		internal override ExpressionKind Kind() { return ExpressionKind.Primitive; }
	}

	public class SnippetExpression : ExpressionNode
	{
		private readonly string text;
		internal SnippetExpression(string text) { this.text = text; }
		internal string GetText() { return text; }
		internal override ExpressionKind Kind() { return ExpressionKind.Snippet; }
	}

	/// <summary>"this": the instance the members of the current type are reached through.</summary>
	public class EventMember : ExpressionNode
	{
		internal override ExpressionKind Kind() { return ExpressionKind.ThisReference; }
	}

	/// <summary>"base": the base type's members reached from the current type.</summary>
	public class CodeBaseReference : ExpressionNode
	{
		private readonly CodeTypeReference typeReference;
		internal CodeBaseReference(CodeTypeReference typeReference) { this.typeReference = typeReference; }
		internal CodeTypeReference GetTypeReference() { return typeReference; }
		internal override ExpressionKind Kind() { return ExpressionKind.BaseReference; }
	}

	/// <summary>A type named as the target of a static member.</summary>
	public class TypeReferenceExpression : ExpressionNode
	{
		private readonly CodeTypeReference type;
		internal TypeReferenceExpression(CodeTypeReference type) { this.type = type; }
		internal CodeTypeReference GetReferencedType() { return type; }
		internal override ExpressionKind Kind() { return ExpressionKind.TypeReference; }
	}

	/// <summary>The default value of a type.</summary>
	public class CodeDefaultValueExpression : ExpressionNode
	{
		private readonly CodeTypeReference type;
		internal CodeDefaultValueExpression(CodeTypeReference type) { this.type = type; }
		internal CodeTypeReference GetReferencedType() { return type; }
		internal override ExpressionKind Kind() { return ExpressionKind.DefaultValue; }
	}

	public class TypeOfExpression : ExpressionNode
	{
		private readonly CodeTypeReference type;
		internal TypeOfExpression(CodeTypeReference type) { this.type = type; }
		internal CodeTypeReference GetReferencedType() { return type; }
		internal override ExpressionKind Kind() { return ExpressionKind.TypeOf; }
	}

	/// <summary>A method parameter used in the body.</summary>
	public class CodeArgumentReference : ExpressionNode
	{
		private readonly string name;
		private readonly DeclarationStatementSource declaration;
		private readonly bool isArgument;
		internal CodeArgumentReference(string name) { this.name = name; isArgument = true; }
		internal CodeArgumentReference(DeclarationStatementSource declaration, bool isArgument)
		{
			this.declaration = declaration;
			this.name = declaration != null ? declaration.GetVariableName() : null;
			this.isArgument = isArgument;
		}
		internal string GetName() { return name; }
		internal DeclarationStatementSource GetDeclaration() { return declaration; }
		internal bool IsArgument() { return isArgument; }
		internal override ExpressionKind Kind() { return ExpressionKind.ArgumentReference; }
	}

	/// <summary>A local variable used in the body.</summary>
	public class CodeVariableReference : ExpressionNode
	{
		private readonly string name;
		internal CodeVariableReference(string name) { this.name = name; }
		internal string GetVariableName() { return name; }
		internal override ExpressionKind Kind() { return ExpressionKind.VariableReference; }
	}

	/// <summary>The member-access nodes: a target (null for a static member written bare) and a name.</summary>
	public abstract class MemberAccessNode : ExpressionNode
	{
		private ExpressionNode targetObject;
		private readonly string memberName;
		protected MemberAccessNode(ExpressionNode targetObject, string memberName)
		{
			this.targetObject = targetObject;
			this.memberName = memberName;
		}
		/// <summary>The expression the member is reached through (one name for the generators'
		/// GetTargetObject, TargetObject and ug).</summary>
		internal ExpressionNode GetTargetObject() { return targetObject; }
		internal void SetTargetObject(ExpressionNode value) { targetObject = value; }
		internal string GetMemberName() { return memberName; }
	}

	/// <summary>A field read or written.</summary>
	public class CodeDelegateInvokeExpression : MemberAccessNode
	{
		internal CodeDelegateInvokeExpression(ExpressionNode targetObject, string fieldName) : base(targetObject, fieldName) { }
		internal override ExpressionKind Kind() { return ExpressionKind.DelegateInvoke; }
	}

	/// <summary>A property read or written.</summary>
	public class VariableReference : MemberAccessNode
	{
		internal VariableReference(ExpressionNode targetObject, string propertyName) : base(targetObject, propertyName) { }
		internal override ExpressionKind Kind() { return ExpressionKind.PropertyReference; }
	}

	/// <summary>The method a call names.</summary>
	public class AttributeArgument : MemberAccessNode
	{
		private readonly List<CodeTypeReference> typeArguments = new List<CodeTypeReference>();
		internal AttributeArgument(ExpressionNode targetObject, string methodName) : base(targetObject, methodName) { }
		internal List<CodeTypeReference> GetTypeArguments() { return typeArguments; }
		internal override ExpressionKind Kind() { return ExpressionKind.MethodReference; }
	}

	/// <summary>A method call.</summary>
	public class AttributeList : ExpressionNode
	{
		private readonly AttributeArgument method;
		private readonly CodeExpressionList arguments;
		internal AttributeList(AttributeArgument method, params ExpressionNode[] arguments)
		{
			this.method = method;
			this.arguments = new CodeExpressionList(arguments);
		}
		internal AttributeArgument GetMethod() { return method; }
		internal CodeExpressionList GetArguments() { return arguments; }
		internal override ExpressionKind Kind() { return ExpressionKind.MethodInvoke; }
	}

	/// <summary>A delegate called: target(arguments).</summary>
	public class ConstructorInvoke : ExpressionNode
	{
		private readonly ExpressionNode targetObject;
		private readonly CodeExpressionList arguments;
		internal ConstructorInvoke(ExpressionNode targetObject, params ExpressionNode[] arguments)
		{
			this.targetObject = targetObject;
			this.arguments = new CodeExpressionList(arguments);
		}
		internal ExpressionNode GetTargetObject() { return targetObject; }
		internal CodeExpressionList GetArguments() { return arguments; }
		internal override ExpressionKind Kind() { return ExpressionKind.DelegateInvoke; }
	}

	/// <summary>An indexer: target[indices].</summary>
	public class CodeIndexerReference : ExpressionNode
	{
		private readonly ExpressionNode targetObject;
		private readonly CodeExpressionList indices;
		internal CodeIndexerReference(ExpressionNode targetObject, params ExpressionNode[] indices)
		{
			this.targetObject = targetObject;
			this.indices = new CodeExpressionList(indices);
		}
		internal ExpressionNode GetTargetObject() { return targetObject; }
		internal CodeExpressionList GetIndices() { return indices; }
		internal override ExpressionKind Kind() { return ExpressionKind.Indexer; }
	}

	/// <summary>An array element: target[indices].</summary>
	public class CodeArrayIndexerExpression : ExpressionNode
	{
		private readonly ExpressionNode targetObject;
		private readonly CodeExpressionList indices;
		internal CodeArrayIndexerExpression(ExpressionNode targetObject, params ExpressionNode[] indices)
		{
			this.targetObject = targetObject;
			this.indices = new CodeExpressionList(indices);
		}
		internal ExpressionNode GetTargetObject() { return targetObject; }
		internal CodeExpressionList GetIndices() { return indices; }
		internal override ExpressionKind Kind() { return ExpressionKind.ArrayIndexer; }
	}

	/// <summary>A new array: of a size, or filled from initializers.</summary>
	public class CodeArrayCreateExpression : ExpressionNode
	{
		private readonly CodeTypeReference createType;
		private readonly CodeExpressionList initializers;
		private readonly ExpressionNode sizeExpression;
		private readonly int size;
		internal CodeArrayCreateExpression(CodeTypeReference createType, params ExpressionNode[] initializers)
		{
			this.createType = createType;
			this.initializers = new CodeExpressionList(initializers);
			this.size = this.initializers.Count;
		}
		internal CodeArrayCreateExpression(CodeTypeReference createType, ExpressionNode sizeExpression)
		{
			this.createType = createType;
			this.initializers = new CodeExpressionList();
			this.sizeExpression = sizeExpression;
		}
		internal CodeTypeReference GetCreateType() { return createType; }
		internal CodeExpressionList GetInitializers() { return initializers; }
		internal ExpressionNode GetSizeExpression() { return sizeExpression; }
		internal int GetSize() { return size; }
		internal override ExpressionKind Kind() { return ExpressionKind.ArrayCreate; }
	}

	/// <summary>A new object: new T(arguments), with an optional object or collection initializer.</summary>
	public class ArrayCreate : ExpressionNode
	{
		private readonly CodeTypeReference createType;
		private readonly CodeExpressionList arguments;
		private readonly CodeStatementList initializerStatements = new CodeStatementList();
		private bool skipInitializer;
		internal ArrayCreate(CodeTypeReference createType, params ExpressionNode[] arguments)
		{
			this.createType = createType;
			this.arguments = new CodeExpressionList(arguments);
		}
		internal CodeTypeReference GetCreateType() { return createType; }
		internal CodeExpressionList GetArguments() { return arguments; }
		internal CodeStatementList GetInitializerStatements() { return initializerStatements; }
		internal bool SkipsInitializer() { return skipInitializer; }
		internal void SetSkipInitializer(bool value) { skipInitializer = value; }
		internal override ExpressionKind Kind() { return ExpressionKind.ObjectCreate; }
	}

	/// <summary>A delegate made from a method: new D(target.method).</summary>
	public class CodeObjectCreateExpression : MemberAccessNode
	{
		private readonly CodeTypeReference delegateType;
		internal CodeObjectCreateExpression(CodeTypeReference delegateType, ExpressionNode targetObject, string methodName) : base(targetObject, methodName)
		{
			this.delegateType = delegateType;
		}
		internal CodeTypeReference GetCreateType() { return delegateType; }
		internal override ExpressionKind Kind() { return ExpressionKind.DelegateCreate; }
	}

	public class CodeCastExpression : ExpressionNode
	{
		private readonly CodeTypeReference targetType;
		private readonly ExpressionNode expression;
		internal CodeCastExpression(CodeTypeReference targetType, ExpressionNode expression)
		{
			this.targetType = targetType;
			this.expression = expression;
		}
		internal CodeTypeReference GetTargetType() { return targetType; }
		internal ExpressionNode GetExpression() { return expression; }
		internal override ExpressionKind Kind() { return ExpressionKind.Cast; }
	}

	/// <summary>An operator: left op right, or op left for the unary ones (right is null).</summary>
	public class BinaryOperatorExpression : ExpressionNode
	{
		private readonly ExpressionNode left;
		private readonly BinaryOperatorType op;
		private readonly ExpressionNode right;
		internal BinaryOperatorExpression(ExpressionNode left, BinaryOperatorType op, ExpressionNode right)
		{
			this.left = left;
			this.op = op;
			this.right = right;
		}
		internal BinaryOperatorExpression(ExpressionNode left, CodeBinaryOperatorType op, ExpressionNode right) : this(left, (BinaryOperatorType)(int)op, right) { }
		internal ExpressionNode GetLeft() { return left; }
		internal BinaryOperatorType GetOperator() { return op; }
		internal ExpressionNode GetRight() { return right; }
		internal override ExpressionKind Kind() { return ExpressionKind.BinaryOperator; }
	}

	/// <summary>A lambda or an anonymous method: parameters and a body held as a method.</summary>
	public class AnonymousMethodExpression : ExpressionNode
	{
		internal CodeMethodDeclaration Method;
		private readonly bool isLambda;
		internal AnonymousMethodExpression(CodeMethodDeclaration method, bool isLambda)
		{
			Method = method;
			this.isLambda = isLambda;
		}
		internal override ExpressionKind Kind() { return isLambda ? ExpressionKind.Lambda : ExpressionKind.AnonymousMethod; }
	}

	// ---- statements ----

	public class EmptyStatement : StatementNode
	{
		internal override StatementKind Kind() { return StatementKind.Empty; }
	}

	/// <summary>A comment line among the statements.</summary>
	public class CommentNode : StatementNode
	{
		private readonly string text;
		internal CommentNode(string text) { this.text = text; }
		internal string GetText() { return text; }
		internal override StatementKind Kind() { return StatementKind.Comment; }
	}

	public class CodeExpressionStatement : StatementNode
	{
		private readonly ExpressionNode expression;
		internal CodeExpressionStatement(ExpressionNode expression) { this.expression = expression; }
		internal ExpressionNode GetExpression() { return expression; }
		internal override StatementKind Kind() { return StatementKind.Expression; }
	}

	public class CodeAssignmentStatement : StatementNode
	{
		private readonly ExpressionNode left;
		private readonly ExpressionNode right;
		internal CodeAssignmentStatement(ExpressionNode left, ExpressionNode right)
		{
			this.left = left;
			this.right = right;
		}
		internal ExpressionNode GetLeft() { return left; }
		internal ExpressionNode GetRight() { return right; }
		internal override StatementKind Kind() { return StatementKind.Assign; }
	}

	/// <summary>return [expression] (for the VB generator also an exit from a try or catch).</summary>
	public class ReturnStatementSource : StatementNode
	{
		private readonly ExpressionNode expression;
		private readonly ExitKind exitKind;
		internal ReturnStatementSource(ExpressionNode expression) { this.expression = expression; }
		internal ReturnStatementSource(ExpressionNode expression, ExitKind exitKind) { this.expression = expression; this.exitKind = exitKind; }
		internal ExpressionNode GetExpression() { return expression; }
		internal ExitKind GetExitKind() { return exitKind; }
		internal override StatementKind Kind() { return StatementKind.Return; }
	}

	/// <summary>throw [expression].</summary>
	public class CodeReturnStatement : StatementNode
	{
		private readonly ExpressionNode expression;
		internal CodeReturnStatement(ExpressionNode expression) { this.expression = expression; }
		internal ExpressionNode GetExpression() { return expression; }
		internal override StatementKind Kind() { return StatementKind.Throw; }
	}

	/// <summary>Statements that hold statement lists (blocks); each list knows the statement.</summary>
	public abstract class CompoundStatement : StatementNode, StatementOwner
	{
		private readonly List<CodeStatementList> blocks = new List<CodeStatementList>();
		protected CodeStatementList NewList()
		{
			CodeStatementList list = new CodeStatementList(this);
			blocks.Add(list);
			return list;
		}
		internal int BlockCount() { return blocks.Count; }
		internal CodeStatementList BlockAt(int index) { return blocks[index]; }
	}

	public class IfStatementSource : CompoundStatement
	{
		private readonly ExpressionNode condition;
		private readonly CodeStatementList trueStatements;
		private readonly CodeStatementList falseStatements;
		internal IfStatementSource(ExpressionNode condition)
		{
			this.condition = condition;
			trueStatements = NewList();
			falseStatements = NewList();
		}
		internal ExpressionNode GetCondition() { return condition; }
		internal CodeStatementList GetTrueStatements() { return trueStatements; }
		internal CodeStatementList GetFalseStatements() { return falseStatements; }
		internal override StatementKind Kind() { return StatementKind.If; }
	}

	/// <summary>The loops: do-while (condition after the body), while, for and foreach.</summary>
	public class DoWhileStatement : CompoundStatement
	{
		private readonly ExpressionNode condition;
		private readonly CodeStatementList statements;
		internal DoWhileStatement(ExpressionNode condition)
		{
			this.condition = condition;
			statements = NewList();
		}
		internal ExpressionNode GetCondition() { return condition; }
		internal CodeStatementList GetStatements() { return statements; }
		internal override StatementKind Kind() { return StatementKind.DoWhile; }
	}

	public class CatchClauseSource : CompoundStatement
	{
		private readonly CodeTypeReference catchType;
		private readonly string variableName;
		private readonly CodeStatementList statements;
		internal CatchClauseSource(CodeTypeReference catchType, string variableName)
		{
			this.catchType = catchType;
			this.variableName = variableName;
			statements = NewList();
		}
		internal CodeTypeReference GetCatchType() { return catchType; }
		internal string GetCatchTypeName() { return catchType != null ? catchType.BaseType : string.Empty; }
		internal string GetVariableName() { return variableName; }
		internal CodeStatementList GetStatements() { return statements; }
		internal override StatementKind Kind() { return StatementKind.Nested; }
	}

	public class TryStatementSource : CompoundStatement
	{
		private readonly CodeStatementList tryStatements;
		private readonly StatementBlock catchClauses = new StatementBlock();
		private readonly CodeStatementList finallyStatements;
		internal TryStatementSource()
		{
			tryStatements = NewList();
			finallyStatements = NewList();
		}
		internal CodeStatementList GetTryStatements() { return tryStatements; }
		internal StatementBlock GetCatchClauses() { return catchClauses; }
		internal CodeStatementList GetFinallyStatements() { return finallyStatements; }
		internal void AddCatch(CatchClauseSource clause) { catchClauses.AddItem(clause); clause.SetParent(this); }
		internal override StatementKind Kind() { return StatementKind.Try; }
	}

	/// <summary>using (resource) { statements }.</summary>
	public class CodeUsingStatement : CompoundStatement
	{
		private readonly ExpressionNode resource;
		private readonly CodeStatementList statements;
		internal CodeUsingStatement(ExpressionNode resource)
		{
			this.resource = resource;
			statements = NewList();
		}
		internal ExpressionNode GetResource() { return resource; }
		internal CodeStatementList GetStatements() { return statements; }
		internal override StatementKind Kind() { return StatementKind.Using; }
	}

	/// <summary>A block of statements inside statements (also a nested array initializer).</summary>
	public class NestedStatement : CompoundStatement
	{
		private readonly CodeStatementList statements;
		internal NestedStatement() { statements = NewList(); }
		internal CodeStatementList GetStatements() { return statements; }
		internal override StatementKind Kind() { return StatementKind.Nested; }
	}

	/// <summary>goto label.</summary>
	public class GotoStatementSource : StatementNode
	{
		private readonly string label;
		internal GotoStatementSource(string label) { this.label = label; }
		internal string GetLabel() { return label; }
		internal override StatementKind Kind() { return StatementKind.Goto; }
	}

	/// <summary>label: [statement].</summary>
	public class ExpressionStatementSource : StatementNode
	{
		private readonly string label;
		private readonly StatementNode statement;
		internal ExpressionStatementSource(string label, StatementNode statement = null)
		{
			this.label = label;
			this.statement = statement;
		}
		internal string GetLabel() { return label; }
		internal StatementNode GetStatement() { return statement; }
		internal override StatementKind Kind() { return StatementKind.Label; }
	}

	/// <summary>A local declared: type name [= init].</summary>
	public class DeclarationStatementSource : StatementNode
	{
		private readonly CodeTypeReference variableType;
		private readonly string variableName;
		private ExpressionNode initExpression;
		internal DeclarationStatementSource(CodeTypeReference variableType, string variableName, ExpressionNode initExpression = null)
		{
			this.variableType = variableType;
			this.variableName = variableName;
			this.initExpression = initExpression;
		}
		internal CodeTypeReference GetVariableType() { return variableType; }
		internal string GetVariableName() { return variableName; }
		internal ExpressionNode GetInitExpression() { return initExpression; }
		internal void SetInitExpression(ExpressionNode value) { initExpression = value; }
		internal override StatementKind Kind() { return StatementKind.VariableDeclaration; }
	}

	/// <summary>An event handler attached: target.event += value.</summary>
	public class CodePropertyAssignment : StatementNode
	{
		private readonly CodeDelegateInvokeExpression target;
		private readonly ExpressionNode value;
		internal CodePropertyAssignment(CodeDelegateInvokeExpression target, ExpressionNode value)
		{
			this.target = target;
			this.value = value;
		}
		internal CodeDelegateInvokeExpression GetTarget() { return target; }
		internal ExpressionNode GetValue() { return value; }
		internal override StatementKind Kind() { return StatementKind.AttachEvent; }
	}

	// ---- declarations ----

	public class TypeParameterNode : CodeTypeParameter
	{
		private readonly CodeModel.NamedItem item;
		internal TypeParameterNode(CodeModel.NamedItem item, string name, CodeTypeReference[] constraints) : base(name)
		{
			this.item = item;
			if (constraints != null) Constraints.AddRange(constraints);
		}
		internal CodeModel.NamedItem GetItem() { return item; }
	}

	/// <summary>The type parameters of a generic type or method.</summary>
	public class TypeParameterList : IEnumerable
	{
		private readonly List<TypeParameterNode> items = new List<TypeParameterNode>();
		public int Count { get { return items.Count; } }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		internal TypeParameterNode ItemAt(int index) { return items[index]; }
		internal void AddItem(TypeParameterNode item) { items.Add(item); }
		/// <summary>The names, separated for a declaration's type parameter list.</summary>
		internal string JoinNames(string separator) { return string.Join(separator, items.ConvertAll(p => p.Name).ToArray()); }
	}

	/// <summary>A pointer type: its element's name, whether it points at a pointer, the element's size.</summary>
	public class PointerTypeReference : CodeTypeReference
	{
		private bool doublePointer;
		private int elementSize;
		internal PointerTypeReference(string elementTypeName) : base(elementTypeName) { }
		internal bool IsDoublePointer() { return doublePointer; }
		internal void SetDoublePointer(bool value) { doublePointer = value; }
		internal int GetElementSize() { return elementSize; }
		internal void SetElementSize(int value) { elementSize = value; }
	}

	public class CodeTypeDeclaration2 : CodeTypeDeclaration
	{
		private readonly TypeParameterList typeParameters = new TypeParameterList();
		internal CodeTypeDeclaration2(string name) : base(name) { }
		internal TypeParameterList TypeParameters() { return typeParameters; }
		internal void SetSource(CodeModel.NamedItem item) { UserData[UserDataKey.Source] = item; }
		internal CodeModel.NamedItem GetSource() { return UserData[UserDataKey.Source] as CodeModel.NamedItem; }
		internal CodeModel.NamedItem GetSymbol() { return GetSource(); }
	}

	/// <summary>A delegate type: its return type and parameters.</summary>
	public class CodeInterfaceDeclaration : CodeTypeDeclaration2
	{
		private CodeTypeReference returnType = new CodeTypeReference(typeof(void));
		private readonly CodeParameterDeclarationExpressionCollection parameters = new CodeParameterDeclarationExpressionCollection();
		internal CodeInterfaceDeclaration(string name) : base(name) { }
		internal CodeTypeReference GetReturnType() { return returnType; }
		internal void SetReturnType(CodeTypeReference value) { returnType = value; }
		internal CodeParameterDeclarationExpressionCollection GetParameters() { return parameters; }
	}

	public class CodeMethodDeclaration : CodeMemberMethod
	{
		private readonly TypeParameterList typeParameters = new TypeParameterList();
		private bool isExtern;
		internal TypeParameterList TypeParameters() { return typeParameters; }
		internal void SetSource(CodeModel.NamedItem item) { UserData[UserDataKey.Source] = item; }
		internal CodeModel.NamedItem GetSource() { return UserData[UserDataKey.Source] as CodeModel.NamedItem; }
		internal CodeModel.NamedItem GetSymbol() { return GetSource(); }
		/// <summary>Whether the declaration was made for this method.</summary>
		internal bool Represents(CodeModel.TypeDefinition method) { return method != null && GetSource() == method; }
		/// <summary>An extern method: declared here, its body elsewhere.</summary>
		internal bool IsExtern() { return isExtern; }
		internal void SetExtern(bool value) { isExtern = value; }
		/// <summary>True when the body starts with statements the VB generator writes before the rest.</summary>
		internal bool HasProlog() { return UserData.Contains(UserDataKey.LambdaMarker); }
	}

	public class CodeEntryPointDeclaration : CodeMethodDeclaration
	{
	}

	public class CodeStaticConstructorDeclaration : CodeMethodDeclaration
	{
	}

	public class CodeConstructorDeclaration : CodeMethodDeclaration
	{
		private readonly CodeExpressionList baseArguments = new CodeExpressionList();
		private readonly CodeExpressionList thisArguments = new CodeExpressionList();
		internal CodeExpressionList BaseArguments() { return baseArguments; }
		internal CodeExpressionList ThisArguments() { return thisArguments; }
	}

	public class CodeFieldDeclaration : CodeMemberField
	{
		internal CodeFieldDeclaration(CodeTypeReference type, string name) : base(type, name) { }
		internal void SetSource(CodeModel.NamedItem item) { UserData[UserDataKey.Source] = item; }
		internal CodeModel.NamedItem GetSymbol() { return UserData[UserDataKey.Source] as CodeModel.NamedItem; }
	}

	/// <summary>A property: the bodies of its get and set, and its accessor methods in order.</summary>
	public class CodePropertyDeclaration : CodeMemberProperty, StatementOwner
	{
		private readonly List<CodeMethodDeclaration> accessors = new List<CodeMethodDeclaration>();
		private readonly CodeStatementList getStatements;
		private readonly CodeStatementList setStatements;
		private IModelNode parent;
		internal CodePropertyDeclaration()
		{
			getStatements = new CodeStatementList(this);
			setStatements = new CodeStatementList(this);
		}
		public IModelNode GetParent() { return parent; }
		public void SetParent(IModelNode value) { parent = value; }
		internal CodeStatementList GetGetStatements() { return getStatements; }
		internal CodeStatementList GetSetStatements() { return setStatements; }
		internal List<CodeMethodDeclaration> GetAccessors() { return accessors; }
		internal CodeParameterDeclarationExpressionCollection GetParameters() { return Parameters; }
		internal void SetSource(CodeModel.NamedItem item) { UserData[UserDataKey.Source] = item; }
		internal CodeModel.NamedItem GetSymbol() { return UserData[UserDataKey.Source] as CodeModel.NamedItem; }
	}

	public class CodeEventDeclaration : CodeMemberEvent
	{
		internal void SetSource(CodeModel.NamedItem item) { UserData[UserDataKey.Source] = item; }
		internal CodeModel.NamedItem GetSymbol() { return UserData[UserDataKey.Source] as CodeModel.NamedItem; }
	}
}

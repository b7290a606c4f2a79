using System;
using CodeTypeReference = System.CodeDom.CodeTypeReference;
using MemberAttributes = System.CodeDom.MemberAttributes;
using CodeParameterDeclarationExpression = System.CodeDom.CodeParameterDeclarationExpression;
using System.CodeDom.Compiler;
using System.Reflection;
using App.Resources;
using Xunit;

namespace Security.Tests
{
	public class CodeGeneratorTests
	{
		// class Counter { int count; int Count { get; } void Run(int limit) { if/else; do-while; try/catch with a call } }
		private static CodeTypeDeclaration2 BuildCounter()
		{
			CodeTypeDeclaration2 type = new CodeTypeDeclaration2("Counter") { IsClass = true, TypeAttributes = TypeAttributes.Public };
			type.Members.Add(new CodeFieldDeclaration(new CodeTypeReference(typeof(int)), "count") { Attributes = MemberAttributes.Private });
			CodePropertyDeclaration property = new CodePropertyDeclaration { Name = "Count", Type = new CodeTypeReference(typeof(int)), Attributes = MemberAttributes.Public | MemberAttributes.Final, HasGet = true };
			property.GetGetStatements().AddStatement(new ReturnStatementSource(Count()));
			type.Members.Add(property);
			CodeMethodDeclaration method = new CodeMethodDeclaration { Name = "Run", ReturnType = new CodeTypeReference(typeof(void)), Attributes = MemberAttributes.Public | MemberAttributes.Final };
			method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(int), "limit"));
			IfStatementSource test = new IfStatementSource(new BinaryOperatorExpression(new CodeArgumentReference("limit"), BinaryOperatorType.GreaterThan, new CodePrimitiveExpression(0)));
			test.GetTrueStatements().AddStatement(new CodeAssignmentStatement(Count(), new CodeArgumentReference("limit")));
			test.GetFalseStatements().AddStatement(new CodeAssignmentStatement(Count(), new CodePrimitiveExpression(0)));
			DoWhileStatement loop = new DoWhileStatement(new BinaryOperatorExpression(Count(), BinaryOperatorType.LessThan, new CodePrimitiveExpression(10)));
			loop.GetStatements().AddStatement(new CodeAssignmentStatement(Count(), new BinaryOperatorExpression(Count(), BinaryOperatorType.Add, new CodePrimitiveExpression(1))));
			TryStatementSource guarded = new TryStatementSource();
			guarded.GetTryStatements().AddStatement(new CodeExpressionStatement(new AttributeList(new AttributeArgument(new TypeReferenceExpression(new CodeTypeReference("System.Console")), "WriteLine"), Count())));
			CatchClauseSource handler = new CatchClauseSource(new CodeTypeReference(typeof(Exception)), "e");
			handler.GetStatements().AddStatement(new CodeReturnStatement(new CodeVariableReference("e")));
			guarded.AddCatch(handler);
			method.Statements.Add(test);
			method.Statements.Add(loop);
			method.Statements.Add(guarded);
			type.Members.Add(method);
			return type;
		}

		private static System.CodeDom.CodeNamespace Wrap(CodeTypeDeclaration2 type)
		{
			System.CodeDom.CodeNamespace ns = new System.CodeDom.CodeNamespace("Demo");
			ns.Types.Add(type);
			return ns;
		}

		private static CodeDelegateInvokeExpression Count()
		{
			return new CodeDelegateInvokeExpression(new EventMember(), "count");
		}

		public static TheoryData<string> Languages()
		{
			return new TheoryData<string> { "MCPP", "Delphi", "VB", "CSharp" };
		}

		private static CodeGeneratorBase Create(string language)
		{
			switch (language)
			{
				case "MCPP": return new CSharpCodeGenerator(null);
				case "Delphi": return new CSharpCodeGenerator2(null);
				case "VB": return new CSharpCodeGenerator3(null);
				default: return new CSharpWriter(null);
			}
		}

		[Theory]
		[MemberData(nameof(Languages))]
		public void TheClassPrintsInEachLanguage(string language)
		{
			string text = Create(language).Generate(Wrap(BuildCounter()), null, new CodeGeneratorOptions());

			// Every member and every statement of the model comes out once per pass the language makes.
			foreach (string name in new[] { "Counter", "count", "Count", "Run", "limit", "WriteLine", "System.Exception" })
				Assert.Contains(name, text);
			if (language == "CSharp")
			{
				foreach (string csharp in new[] { "namespace Demo", "public class Counter", "private int", "public int", "get",
					"public void", "int", "limit", "this", ">", "+", "<", "System.Console", "System.Exception", "e" })
					Assert.Contains(csharp, text);
				Assert.DoesNotContain("virtual", text);
			}
		}

		[Fact]
		public void DelphiWritesEachBodyOnceAfterTheImplementationKeyword()
		{
			string text = new CSharpCodeGenerator2(null).Generate(Wrap(BuildCounter()), null, new CodeGeneratorOptions());

			Assert.Single(System.Text.RegularExpressions.Regex.Matches(text, "BeginKeywordText"));
			Assert.True(text.IndexOf("BeginKeywordText") > text.IndexOf(StringTable.cxj()));
			// Run(limit: Integer) has no vararg item.
			Assert.DoesNotContain(StringTable.DecodeAt11548Len20(), text);
		}

		[Fact]
		public void VisualBasicOpensAQuotedRunBeforeALeadingQuote()
		{
			string text = new CSharpCodeGenerator3(null).Generate(new ReturnStatementSource(new CodePrimitiveExpression("\"a")), null, new CodeGeneratorOptions());
			Assert.Contains(StringTable.DecodeAt3366Len2() + "\"\"a\"", text);
		}

		[Fact]
		public void VisualBasicKeepsTheTypeOfACatchWithAnEmptyBody()
		{
			TryStatementSource guarded = new TryStatementSource();
			guarded.AddCatch(new CatchClauseSource(new CodeTypeReference(typeof(InvalidOperationException)), "e"));
			Assert.Contains("System.InvalidOperationException", new CSharpCodeGenerator3(null).Generate(guarded, null, new CodeGeneratorOptions()));
		}

		public static TheoryData<System.CodeDom.CodeStatement, string> Statements()
		{
			NestedStatement nested = new NestedStatement();
			nested.GetStatements().AddStatement(new GotoStatementSource("inner"));
			CodeUsingStatement guarded = new CodeUsingStatement(new CodeVariableReference("stream"));
			guarded.GetStatements().AddStatement(new EmptyStatement());
			return new TheoryData<System.CodeDom.CodeStatement, string>
			{
				{ new ReturnStatementSource(new CodePrimitiveExpression(1)), StringTable.DecodeAt12604Len12() + StringTable.DecodeTextAt36Len2() + "1" },
				{ new CodeReturnStatement(null), StringTable.DecodeAt24296Len10() + StringTable.ExtraString01() },
				{ new GotoStatementSource("done"), StringTable.DecodeAt14930Len10() + StringTable.DecodeTextAt36Len2() + "done" },
				{ new ExpressionStatementSource("done", new EmptyStatement()), "done" + StringTable.DecodeAt396Len2() },
				{ new DeclarationStatementSource(new CodeTypeReference(typeof(string)), "name", new CodePrimitiveExpression("a\"b")), "string" + StringTable.DecodeTextAt36Len2() + "name" + StringTable.DecodeAt20914Len6() + "\"a\\\"b\"" },
				{ new CodePropertyAssignment(new CodeDelegateInvokeExpression(null, "Click"), new CodeVariableReference("handler")), "Click += handler" },
				{ new CodeAssignmentStatement(new CodeVariableReference("x"), new BinaryOperatorExpression(new CodeVariableReference("x"), BinaryOperatorType.ShiftLeft, new CodePrimitiveExpression(2))), "x" + StringTable.DecodeAt20914Len6() + StringTable.DecodeTextAt380Len2() + "x" },
				{ guarded, "using" },
				{ new CommentNode("note"), StringTable.ExtraString03() + "note" },
				{ nested, "inner" },
				{ new System.CodeDom.CodeMethodReturnStatement(), StringTable.UnsupportedStatementComment() },
			};
		}

		[Theory]
		[MemberData(nameof(Statements))]
		public void EachStatementKindGoesToItsWriter(System.CodeDom.CodeStatement statement, string expected)
		{
			Assert.Contains(expected, new CSharpWriter(null).Generate(statement, null, new CodeGeneratorOptions()));
		}
	}
}

using System.CodeDom.Compiler;
using System.Linq;
using System.Text;
using App.Resources;
using CodeModel;
using JalveVex.ILOMD;
using Xunit;

namespace Security.Tests
{
	public class DecompilerTests
	{
		static BoxedValue Sample { get { return ValueBoxer.LoadAssembly(PeFileTests.SamplePath); } }

		static MetadataType Type(string name)
		{
			return Sample.GetTypeDefinitions(true).Single(t => t.Name() == name);
		}

		static MethodEntity Method(string type, string name)
		{
			return Type(type).Methods().Single(m => m.Name() == name);
		}

		class TextOutput : ICodeOutput
		{
			public readonly StringBuilder Text = new StringBuilder();
			public void Reset() { }
			public void Write(string value) { Text.Append(value); }
			public void SetIndented(bool value) { }
			public void Append(string value) { Text.Append(value); }
			public void Flush() { }
			public void WriteObject(object value) { }
			public void WriteFormatted(string value, object argument) { Text.Append(value); }
			public void SetIndentLevel(int value) { }
			public void SetSuppressed(bool value) { }
			public void WriteLine(string value) { Text.AppendLine(value); }
			public void WriteComment(string value) { Text.Append(value); }
			public void WriteValue(object value) { }
		}

		[Fact]
		public void IlListingShowsEachInstructionWithItsOperandInsideItsRegions()
		{
			var output = new BufferedWriter();
			var run = Method("Widget", "Run");
			((IMemberDecompiler)new MethodCollector(output)).DecompileMember(run);
			string text = string.Concat(output.GetItems().Cast<QueuedMessage>().Select(m => m.Text));
			var lines = text.Split('\n').Select(l => l.Trim()).ToArray();
			var records = run.Module().MetadataReader().GetMethodBody(run).GetRecords();
			Assert.Equal(records.Select(r => ILTextWriter.Label(r.Position) + ": " + r.Kind.ToString()), lines.Where(l => l.StartsWith("IL_")).Select(l => l.Split(' ').Take(2).Aggregate((a, b) => a + " " + b)));
			Assert.Contains("IL_0055: callvirt Sample" + StringTable.NamespaceSeparator() + "Changed::Invoke(Object, " + StringTable.Int32Keyword() + ")", lines);
			Assert.Contains("IL_0011: brfalse.s IL_0019", lines);
			// the loop's try/catch sits inside the try of the finally; the catch names its type
			Assert.Equal(new[] { ".try", ".try", "catch System" + StringTable.NamespaceSeparator() + "InvalidOperationException", "finally" }, lines.Where(l => l.StartsWith(".try") || l.StartsWith("catch") || l.StartsWith("finally")));
		}

		[Fact]
		public void IlBecomesStatementsWithGotosTryBlocksAndCreations()
		{
			var run = new CodeStatementList();
			new IdFactory(run, Method("Widget", "Run"), Method("Widget", "Run").GetBody(), null);
			var outer = run.OfType<TryStatementSource>().Single();
			var total = (CodeAssignmentStatement)outer.GetFinallyStatements().Cast<StatementNode>().Single();
			Assert.Equal("total", ((CodeDelegateInvokeExpression)total.GetLeft()).GetMemberName());
			Assert.Equal(BinaryOperatorType.Add, ((BinaryOperatorExpression)total.GetRight()).GetOperator());
			var inner = outer.GetTryStatements().OfType<TryStatementSource>().Single();
			Assert.Equal("InvalidOperationException", ((MetadataType)inner.GetCatchClauses().GetItem(0).GetCatchType().UserData[UserDataKey.Type]).Name());
			// the loop's test jumps back to its body's label
			var loop = inner.GetTryStatements().OfType<IfStatementSource>().Last();
			Assert.Equal("IL_0008", ((GotoStatementSource)loop.GetTrueStatements().StatementAt(0)).GetLabel());
			Assert.Contains(inner.GetTryStatements().OfType<ExpressionStatementSource>(), l => l.GetLabel() == "IL_0008");
			// the call through the event's field is read from the stack variable both paths leave
			Assert.Contains(run.OfType<CodeExpressionStatement>(), s => s.GetExpression() is AttributeList call && call.GetMethod().GetMemberName() == "Invoke" && call.GetArguments().Count == 2);

			var points = new CodeStatementList();
			new IdFactory(points, Method("Widget", "Points"), Method("Widget", "Points").GetBody(), null);
			var iterator = (ArrayCreate)points.OfType<CodeAssignmentStatement>().First().GetRight();
			Assert.StartsWith("<Points>", ((MetadataType)iterator.UserData[UserDataKey.Type]).Name());
			Assert.Equal(-2, ((CodePrimitiveExpression)iterator.GetArguments().ItemAt(0)).GetValue());

			var scale = new CodeStatementList();
			new IdFactory(scale, Method("Widget", "Scale"), Method("Widget", "Scale").GetBody(), null);
			var function = (CodeObjectCreateExpression)scale.OfType<CodeAssignmentStatement>().Last().GetRight();
			Assert.Equal("<Scale>b__0", function.GetMemberName());
		}

		[Fact]
		public void RewriterMakesTheClosureALambdaWhenOptimizing()
		{
			foreach (bool optimize in new[] { true, false })
			{
				var converter = new CodeConverter(optimize ? DecompilerOptions.OptimizeCode : DecompilerOptions.None, NamingConventions.CreateDefault(), false);
				var scale = (CodeMethodDeclaration)converter.Convert(Method("Widget", "Scale"), LanguageType.CSharp);
				var value = scale.Statements.OfType<CodeAssignmentStatement>().Last().GetRight();
				if (!optimize)
				{
					Assert.IsType<CodeObjectCreateExpression>(value);
					continue;
				}
				var lambda = ((AnonymousMethodExpression)value).Method;
				Assert.Equal("x", lambda.Parameters[0].Name);
				var product = (BinaryOperatorExpression)((ReturnStatementSource)lambda.Statements[lambda.Statements.Count - 1]).GetExpression();
				Assert.Equal("factor", ((CodeVariableReference)product.GetRight()).GetVariableName());
			}
		}

		[Fact]
		public void RewriterTurnsTheIteratorsStateMachineIntoAYield()
		{
			var machine = Sample.GetTypeDefinitions(true).Single(t => t.Name().StartsWith("<Points>"));
			var moveNext = machine.Methods().Single(m => m.Name() == "MoveNext");
			var points = Method("Widget", "Points");
			var converter = new CodeConverter(DecompilerOptions.OptimizeCode, NamingConventions.CreateDefault(), false);
			converter.Convert(points, LanguageType.CSharp);
			// as the converter does for a body the compiler moved into a state machine
			var statements = new CodeStatementList();
			Reporting.Current = new IdFactory(statements, moveNext, moveNext.GetBody(), converter, null, NamingConventions.CreateDefault(), true, false);
			ExpressionRewriter.Contexts.RewriteBlock(converter, points, machine, moveNext, points.GetReturnType(), statements);
			// current = value; state = 1; return true becomes yield return value; the state's writes
			// and the return false go; the loop's field <i>5__1 is a local i, declared first
			var yield = statements.OfType<YieldStatement>().Single();
			Assert.Equal("V_1", ((CodeVariableReference)yield.GetExpression()).GetVariableName());
			Assert.Empty(statements.OfType<ReturnStatementSource>());
			Assert.Empty(statements.OfType<CodeAssignmentStatement>().Where(a => a.GetLeft() is CodeDelegateInvokeExpression field && field.GetTargetObject() is EventMember));
			Assert.Equal("i", ((DeclarationStatementSource)statements.StatementAt(0)).GetVariableName());
		}

		// Every type of the sample, optimized or not, prints whole (Delphi threw at Widget's lambda);
		// the lambda is one, generic arguments, ref, explicit and non-virtual members, attribute arguments are right.
		[Theory]
		[InlineData(LanguageType.CSharp)]
		[InlineData(LanguageType.VB)]
		[InlineData(LanguageType.MCPP)]
		[InlineData(LanguageType.Delphi)]
		[InlineData(LanguageType.IL)]
		public void EveryTypePrintsWithItsMethodsNamesParametersLocalsAndCalls(LanguageType language)
		{
			var texts = new System.Collections.Generic.Dictionary<string, string>();
			foreach (bool optimize in new[] { false, true })
				foreach (MetadataType type in Sample.GetTypeDefinitions(true))
				{
					var converter = new CodeConverter(optimize ? DecompilerOptions.OptimizeCode : DecompilerOptions.None, NamingConventions.CreateDefault(), false);
					var output = new TextOutput();
					var listing = new BufferedWriter();
					if (language == LanguageType.IL)
						((IMemberDecompiler)new MethodCollector(listing)).DecompileMember(type);
					else
						converter.WriteCodeOf(converter.Convert(type, language), null, new CodeGeneratorOptions(), false, output, language);
					texts[(optimize ? "+" : "") + type.Name()] = output.Text + string.Concat(listing.GetItems().Cast<QueuedMessage>().Select(m => m.Text));
				}
			var names = new[] { "Widget", "Shape", "total", "Run", "count", "OnChanged", "Last", "Points", "factor" };
			Assert.Empty(names.Concat(language == LanguageType.IL ? new string[0] : new[] { "IWidget", "V_4", "Invoke", "IL_0008" }).Where(name => !texts["Widget"].Contains(name)));
			if (language == LanguageType.IL)
				return;
			string widget = texts["+Widget"], gadget = texts["Gadget"];
			if (language != LanguageType.MCPP)
				Assert.DoesNotContain("<Scale>b__0", widget);
			Assert.DoesNotContain("Box`1", texts["Box`1"]);
			Assert.DoesNotContain("Sample.IWidget.Run", gadget);
			Assert.Contains("Related" + StringTable.DecodeAt20914Len6(), widget);
			Assert.DoesNotContain("MethodGenericMarker", gadget);
			if (language == LanguageType.VB)
				Assert.Contains("List" + StringTable.DecodeTextAt380Len2() + StringTable.OfKeywordText() + "T", texts["Box`1"]);
			if (language != LanguageType.CSharp)
				return;
			Assert.Contains(StringTable.DecodeTextAt394Len2() + " =>", widget);
			Assert.Contains("List<T>", texts["Box`1"]);
			Assert.DoesNotContain("virtual", widget);
			Assert.Contains("ref " + StringTable.Int32Keyword(), gadget);
			Assert.DoesNotContain("private", gadget);
			Assert.Contains("typeof", widget);
			Assert.Contains("Value" + StringTable.DecodeAt20914Len6() + "5", widget);
			// a generic instance method is called on this, not on its type
			Assert.Contains("this" + StringTable.SegmentAt106Len2() + "Put", widget);
			Assert.Equal(System.CodeDom.MemberAttributes.Assembly, new CodeConverter(DecompilerOptions.None, NamingConventions.CreateDefault(), false).GetMemberAttributes((MemberItem)Type("Tally")) & System.CodeDom.MemberAttributes.AccessMask);
			Assert.Contains("enum Color : ", texts["Color"]);
			Assert.Contains("namespace Sample", texts["Part"]);
		}
	}
}

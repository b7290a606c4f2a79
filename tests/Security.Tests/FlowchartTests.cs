using System.CodeDom;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Resources;
using CodeModel;
using Diagramming;
using JalveVex.ILOMD;
using FlowchartExtensions;
using JalveVex.UML;
using UmlCore;
using Xunit;

namespace Security.Tests
{
	/// <summary>Method flowcharts: FlowBuilder's graph of a method, FlowchartLayout's placement rules.</summary>
	public class FlowchartTests
	{
		private static void Arrange(UmlObjectsCollection items, int gridSize)
		{
			using (var bmp = new Bitmap(1, 1))
			using (var g = Graphics.FromImage(bmp))
				new FlowchartLayout().Arrange(items, gridSize, g);
		}

		private static MethodEntity Run()
		{
			return ValueBoxer.LoadAssembly(PeFileTests.SamplePath).GetTypeDefinitions(true).Single(t => t.Name() == "Widget").Methods().Single(m => m.Name() == "Run");
		}

		/// <summary>The objects of a flow as the diagram view holds them, those in arms and blocks included.</summary>
		private static List<UmlObject> AllOf(UmlObjectsCollection flow)
		{
			var view = new SyntaxView();
			view.GetItems().AddRange(flow);
			return view.GetAllObjects().Cast<UmlObject>().ToList();
		}

		/// <summary>Run's try/finally holds its try/catch, and the catch names its type.</summary>
		private static void AssertTryBlocks(UmlObjectsCollection flow)
		{
			var outer = flow.OfType<TryCatchFinallyStatement>().Single();
			Assert.Equal(new[] { typeof(TryStatementsHolder), typeof(FinallyStatementsHolder) }, outer.GetStatements().Cast<object>().Select(o => o.GetType()));
			var inner = ((TryStatementsHolder)outer.GetStatements()[0]).GetStatements().OfType<TryCatchFinallyStatement>().Single();
			Assert.IsType<CatchClauseHolder>(inner.GetStatements()[1]);
			Assert.EndsWith("InvalidOperationException", inner.GetStatements()[1].GetText());
		}

		[Fact]
		public void MethodFlowLinksBranchesAndGotosToTheirLabels()
		{
			var method = (CodeMemberMethod)new CodeConverter(DecompilerOptions.None, NamingConventions.CreateDefault(), false).Convert(Run(), LanguageType.CSharp);
			UmlObjectsCollection flow = new FlowBuilder().BuildMethodFlow(method, LanguageType.CSharp);
			Assert.IsType<EntryPoint>(flow[0]);
			Assert.IsType<ReturnStatement>(flow[flow.Count - 1]);
			var all = AllOf(flow);
			// each branch leaves by a True and a False link; each goto by one jump to its label
			foreach (var c in all.OfType<FlowConditionStatement>())
			{
				var branches = c.GetLinks().OfType<ConnectorLabel>().ToList();
				Assert.Equal(2, branches.Count);
				Assert.Same(c.GetTrueStatements()[0], branches[0].To());
			}
			var gotos = all.OfType<FlowGotoStatement>().ToList();
			foreach (var g in gotos)
				Assert.Equal(g.GetLabel(), Assert.IsType<FlowLabelStatement>(g.GetLinks().Cast<UmlConnector>().Single().To()).GetText());
			// the loop jumps back up
			Assert.Contains(gotos, g => all.IndexOf(g.GetLinks()[0].To()) < all.IndexOf(g));
			AssertTryBlocks(flow);
		}

		[Fact]
		public void BlockFlowLinksBranchesLoopsAndJumpsToTheirTargets()
		{
			UmlObjectsCollection flow = new FlowBuilder().BuildBlockFlow(MethodCollector.CollectBlocks(Run()));
			Assert.IsType<EntryPoint>(flow[0]);
			Assert.EndsWith(": ret", Assert.IsType<ReturnStatement>(flow[flow.Count - 1]).GetText());
			var all = AllOf(flow);
			// a condition's True link goes to the instruction at its target: forward for the if, back for the loop
			var conditions = all.OfType<FlowConditionStatement>().ToList();
			foreach (var c in conditions)
				Assert.StartsWith(IdFactory.Create((int)c.GetTag()) + ":", c.GetLinks().OfType<ConnectorLabel>().Single().To().GetText());
			Assert.Contains(conditions, c => string.CompareOrdinal(c.GetLinks().OfType<ConnectorLabel>().Single().To().GetText(), c.GetText()) > 0);
			Assert.Contains(conditions, c => string.CompareOrdinal(c.GetLinks().OfType<ConnectorLabel>().Single().To().GetText(), c.GetText()) < 0);
			// a goto has no way on but its jump (to an instruction, or to another goto)
			foreach (var g in all.OfType<FlowGotoStatement>())
			{
				UmlObject target = g.GetLinks().Cast<UmlConnector>().Single().To();
				Assert.True(target is FlowGotoStatement || target.GetText().StartsWith(g.GetLabel() + ":"), g.GetLabel());
			}
			AssertTryBlocks(flow);
		}

		[Fact]
		public void LayoutPlacesArmsLabelsBlocksAndTheReturn()
		{
			const int grid = UmlMetrics.GridSize, margin = 4;
			var items = new UmlObjectsCollection(null);
			var entry = new EntryPoint();
			var cond = new FlowConditionStatement("i < n");
			var yes = new CommonFlowStatement("sum += i");
			var no = new CommonFlowStatement("sum -= 1");
			cond.GetTrueStatements().Add(yes);
			cond.GetFalseStatements().Add(no);
			var label = new FlowLabelStatement("L1");
			var afterLabel = new CommonFlowStatement("i++");
			var tryStmt = new TryCatchFinallyStatement();
			var tryHolder = new TryStatementsHolder();
			var inTry = new CommonFlowStatement("Run()");
			tryHolder.GetStatements().Add(inTry);
			tryStmt.GetStatements().Add(tryHolder);
			var ret = new ReturnStatement("sum");
			foreach (UmlObject o in new UmlObject[] { entry, cond, label, afterLabel, tryStmt, ret })
				items.Add(o);
			Arrange(items, margin);

			// one column, centred: the entry and the condition share their centre line
			Assert.InRange(cond.Location.X + cond.Size.Width / 2 - (entry.Location.X + 8), -1, 1);
			Assert.Equal(entry.Location.Y + 16 + 3 * grid, cond.Location.Y);
			// the true arm goes right of the column at the condition's height, the false arm below it
			Assert.Equal(cond.Location.Y, yes.Location.Y);
			Assert.True(yes.Location.X > cond.Location.X + cond.Size.Width);
			Assert.Equal(yes.Location.Y + (int)yes.Size.Height + 6 * grid, no.Location.Y);
			Assert.True(label.Location.Y > no.Location.Y);
			// after a label the flow goes on to the right, on the same line
			Assert.Equal(label.Location.Y, afterLabel.Location.Y);
			Assert.True(afterLabel.Location.X > label.Location.X + label.Size.Width);
			// a try block's holders hang four cells in below it, their statements right of and below the holder
			Assert.Equal(tryStmt.Location.X + 4 * grid, tryHolder.Location.X);
			Assert.Equal(tryStmt.Location.Y + (int)tryStmt.Size.Height + 3 * grid, tryHolder.Location.Y);
			Assert.True(inTry.Location.X > tryHolder.Location.X + tryHolder.Size.Width);
			Assert.True(inTry.Location.Y > tryHolder.Location.Y + tryHolder.Size.Height);
			// the return goes to the left margin below everything
			Assert.Equal(grid + margin, ret.Location.X);
			Assert.True(ret.Location.Y > inTry.Location.Y + inTry.Size.Height);
		}
	}
}

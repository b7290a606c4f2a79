using System.Drawing;
using FlowchartExtensions;
using JalveVex.UML;
using UmlCore;
using Xunit;

namespace Security.Tests
{
	/// <summary>Method flowcharts: FlowchartLayout's placement rules.</summary>
	public class FlowchartTests
	{
		private static void Arrange(UmlObjectsCollection items, int gridSize)
		{
			using (var bmp = new Bitmap(1, 1))
			using (var g = Graphics.FromImage(bmp))
				new FlowchartLayout().Arrange(items, gridSize, g);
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

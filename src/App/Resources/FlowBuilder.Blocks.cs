using System.Collections;
using JalveVex.UML;
using UmlCore;

namespace App.Resources
{
	/// <summary>
	/// The rest of FlowBuilder: its writers, its options, and the IL blocks' nodes. Each IL
	/// instruction is one node showing its line; a conditional branch is a condition whose true
	/// link goes to its target, an unconditional one a goto, ret a return; a protected region is a
	/// try statement with a holder per block and handler. Every node is kept under its offset's
	/// label for ResolveGotoTargets.
	/// </summary>
	public partial class FlowBuilder
	{
		private ExpressionEmitter expressionEmitter;
		private CodeModel.MethodCollector methodCollector;
		private CodeModel.ILOMDContainer messageContainer;
		private CodeModel.MessageSink messageSink;

		private partial class ExpressionEmitter
		{
			internal string text=string.Empty;
			private bool indented;
		}

		/// <summary>A flowchart is placed by FlowchartLayout.</summary>
		private class DefaultOptions : IFlowOptions
		{
			public IArranger CreateArranger()
			{
				return new FlowchartExtensions.FlowchartLayout();
			}
		}

		private UmlObject ConvertBlockStatement(ArrayList a, int i)
		{
			TryBlock block = a[i] as TryBlock;
			if(block!=null)
			{
				// a jump to the region's first instruction enters the whole try statement
				UmlObject t = this.ConvertTryBlock(block);
				EntryRecord first = FirstRecord(block.TryBlocks);
				if(first!=null)
					labelTargets[IdFactory.Create(first.Position)] = t;
				return t;
			}
			EntryRecord record = (EntryRecord)a[i];
			expressionEmitter.text = string.Empty;
			methodCollector.WriteInstruction(record);
			string text = expressionEmitter.text;
			UmlObject ret;
			switch(record.Kind.FlowControl)
			{
				case System.Reflection.Emit.FlowControl.Cond_Branch:
					ret = new FlowConditionStatement(text);
					if(record.Value is int)
						ret.SetTag(record.Value);
					break;
				case System.Reflection.Emit.FlowControl.Branch:
					ret = new FlowGotoStatement(IdFactory.Create((int)record.Value));
					break;
				default:
					// endfinally and endfilter flow on like any other instruction; only ret ends the method
					if(record.Kind.Code == System.Reflection.Emit.OpCodes.Ret.Value)
						ret = new ReturnStatement(text);
					else
						ret = new CommonFlowStatement(text);
					break;
			}
			labelTargets[IdFactory.Create(record.Position)] = ret;
			return ret;
		}

		private UmlObject ConvertTryBlock(TryBlock block)
		{
			TryCatchFinallyStatement t = new TryCatchFinallyStatement();
			TryStatementsHolder tc = new TryStatementsHolder();
			this.AppendStatements(block.TryBlocks, tc.GetStatements(), tc);
			AddHolder(t, tc);
			foreach(CatchHandler handler in block.CatchBlocks)
			{
				CatchClauseHolder cc = new CatchClauseHolder();
				if(handler.CatchType!=null)
					cc.SetText(StringTable.DecodeSegment76() + ILTextWriter.TypeText(handler.CatchType));
				this.AppendStatements(handler.Handlers, cc.GetStatements(), cc);
				AddHolder(t, cc);
			}
			foreach(FinallyHandler handler in block.FinallyBlocks)
			{
				FinallyStatementsHolder fn = new FinallyStatementsHolder();
				this.AppendStatements(handler.Body, fn.GetStatements(), fn);
				AddHolder(t, fn);
			}
			return t;
		}
		private static EntryRecord FirstRecord(ArrayList blocks)
		{
			if(blocks==null || blocks.Count==0)
				return null;
			TryBlock block = blocks[0] as TryBlock;
			return block!=null ? FirstRecord(block.TryBlocks) : (EntryRecord)blocks[0];
		}
		private static void AddHolder(TryCatchFinallyStatement t, FlowchartExtensions.CollectionContainer holder)
		{
			t.GetStatements().Add(holder);
			t.GetLinks().Add(new FlowchartExtensions.ConnectorHolder(holder));
		}
	}
}

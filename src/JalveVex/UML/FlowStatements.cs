using System.Drawing;

namespace JalveVex.UML
{
	/// <summary>A step of a flowchart, drawn as a box with its text.</summary>
	public class UmlFlowStatement : UmlObject
	{
		public UmlFlowStatement()
		{
		}
		public UmlFlowStatement(string text) : this()
		{
			this.SetText(text);
		}
	}

	public class CommonFlowStatement : UmlFlowStatement
	{
		public CommonFlowStatement(string text) : base(text)
		{
		}
	}

	public class DataDeclarationStatement : UmlFlowStatement
	{
		private UmlShape dataShape;

		public DataDeclarationStatement(string text) : base(text)
		{
			this.BackColor=Color.Honeydew;
		}
		public override bool ShouldSerializeBackColor()
		{
			return this.BackColor!=Color.Honeydew;
		}
		public override UmlShape Shape
		{
			get
			{
				if(dataShape==null)
					dataShape=new DataDeclarationShape();
				return dataShape;
			}
		}
	}

	/// <summary>A jump target; gotos name it by its text.</summary>
	public class FlowLabelStatement : UmlFlowStatement
	{
		protected string label;
		private UmlShape labelShape;

		public FlowLabelStatement()
		{
			this.BackColor=Color.PaleGreen;
		}
		public FlowLabelStatement(string text) : this()
		{
			this.SetText(text);
		}
		public override bool ShouldSerializeBackColor()
		{
			return this.BackColor!=Color.PaleGreen;
		}
		public override UmlShape Shape
		{
			get
			{
				if(labelShape==null)
					labelShape=new FlowLabelStatementShape();
				return labelShape;
			}
		}
	}

	public partial class FlowGotoStatement
	{
		private UmlShape gotoShape;
	}

	/// <summary>A branch on its condition text: the true arm and the false arm are its two collections.</summary>
	public class FlowConditionStatement : UmlFlowStatement, IUmlObjectsCollectionContainer
	{
		private UmlObjectsCollection trueStatements;
		private UmlObjectsCollection falseStatements;
		private UmlShape conditionShape;

		public FlowConditionStatement(string text) : base(text)
		{
			this.BackColor=Color.LightBlue;
			this.trueStatements=new UmlObjectsCollection(this);
			this.falseStatements=new UmlObjectsCollection(this);
		}
		public override bool ShouldSerializeBackColor()
		{
			return this.BackColor!=Color.LightBlue;
		}
		public UmlObjectsCollection GetTrueStatements()
		{
			return trueStatements;
		}
		public UmlObjectsCollection GetFalseStatements()
		{
			return falseStatements;
		}
		public int CollectionCount
		{
			get { return 2; }
		}
		public UmlObjectsCollection GetCollection(int index)
		{
			return index==0 ? trueStatements : falseStatements;
		}
		public override UmlShape Shape
		{
			get
			{
				if(conditionShape==null)
					conditionShape=new FlowConditionStatementShape();
				return conditionShape;
			}
		}
	}

	/// <summary>A try statement: its statements are the try, catch and finally holders.</summary>
	public class TryCatchFinallyStatement : FlowchartExtensions.CollectionContainer
	{
		public TryCatchFinallyStatement() : base(FlowchartExtensions.StringResources.TryCatchFinallyCaption())
		{
		}
	}

	public partial class EntryPoint
	{
		private UmlShape entryShape;
	}

	public partial class ReturnStatement
	{
		private UmlShape returnShape;
	}
}

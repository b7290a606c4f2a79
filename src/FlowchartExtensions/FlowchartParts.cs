using System.Drawing;
using JalveVex.UML;
using UmlCore;

namespace FlowchartExtensions
{
	/// <summary>The texts of the flowchart's captions and commands.</summary>
	public static class StringResources
	{
		public static string TryCaption() { return "try"; }
		public static string CatchCaption() { return "catch"; }
		public static string FinallyCaption() { return "finally"; }
		public static string TryCatchFinallyCaption() { return "try/catch/finally"; }
		public static string CopyImage() { return "Copy image"; }
	}

	/// <summary>A header box whose caption is its text and whose one collection is its statements.</summary>
	public partial class CollectionContainer
	{
		private UmlShape containerShape;
		private UmlObjectsCollection statements;

		public void SetCaption(string caption)
		{
			this.SetText(caption);
		}
		public UmlObjectsCollection GetStatements()
		{
			if(statements==null)
				statements=new UmlObjectsCollection(this);
			return statements;
		}
	}

	public partial class ConnectorLabel
	{
		private string description;

		protected override ConnectorRenderer CreateRenderer()
		{
			return new LabelConnector(this);
		}
		internal partial class LabelConnector
		{
			private PointF labelPoint;
			private ConnectorLabel owner;
		}
	}

	public partial class FlowchartLayout : IArranger
	{
	}
}

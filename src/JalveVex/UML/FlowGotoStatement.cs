/*
 * Models a goto flow statement as a small red box that holds a target label string. Its shape is
 * created on first use and connects in on the left and out on the right.
 */
using System.Drawing;
using UmlCore;

namespace JalveVex.UML
{
	public partial class FlowGotoStatement : FlowLabelStatement
	{
		public FlowGotoStatement() : base()
		{
			this.label=string.Empty;
			this.BackColor=Color.Red;
		}
		public override void Recalculate(Graphics g)
		{
			// The base measurement is skipped, so the box is always two grid steps square and the
			// label text never changes its size.
			this.obj_size=new SizeF(2*UmlMetrics.GridSize,2*UmlMetrics.GridSize);
			return;
		}
		public FlowGotoStatement(string _label) : this()
		{
			this.label=_label;
		}
		public string GetLabel()
		{
			return label;
		}
		public override UmlShape Shape
		{
			get
			{
				if(gotoShape==null)
					this.gotoShape=new GotoShape();
				return (gotoShape);
			}
		}

		#region Nested type: GotoShape
public class GotoShape : FlowLabelStatementShape
{
	#region Constructor
	public GotoShape() : base()
	{
	}
	#endregion

	#region Connections properties
	public override Connections ConnectionsIn
	{
		get 
		{ 
			return Connections.LeftCenter;
		}
	}
	public override Connections ConnectionsOut
	{
		get 
		{ 
			return Connections.RightCenter;
		}
	}
	#endregion
}

		#endregion
	}
}

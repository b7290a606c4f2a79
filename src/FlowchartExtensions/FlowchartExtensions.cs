/*
 * Supplies two connector types and a box whose height grows with its call signature.
 * ConnectorLabel carries a description that its nested renderer draws beside the connector's start
 * point, colored by which end is selected. ConnectorHolder only records its starting object.
 * AutoSizedBox doubles the base height, then raises it to a minimum set by the longer of its
 * return and parameter lists.
 */
using System;
using JalveVex.UML;
using UmlCore;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FlowchartExtensions
{
	public class ConnectorHolder : UmlConnector
	{
		public ConnectorHolder()
		{
		}

		public ConnectorHolder(UmlObject startObject) : this()
		{
			this.fromObject = startObject;
		}

		#region Nested type: PlainConnector

		internal class PlainConnector : ConnectorRenderer
		{
			#region Constructor
			public PlainConnector()
			{
			}
			#endregion
		}
		#endregion
	}
}

namespace FlowchartExtensions
{
	public partial class ConnectorLabel : UmlConnector
	{
		public ConnectorLabel() : base()
		{
			this.description = string.Empty;
		}
		public ConnectorLabel(string description,UmlObject startObject) : this()
		{
			this.fromObject=startObject;
			this.description = description;
		}

		#region Nested type: LabelConnector
internal partial class LabelConnector : ConnectorRenderer
{
	#region Constructor
	public LabelConnector(ConnectorLabel _owner)
	{ 
		this.labelPoint=PointF.Empty;
		this.owner=_owner;
	}
	#endregion
	protected override ConnectorFlags Flags 
	{
		get
		{
			return ConnectorFlags.ShowAsNormal;
		}
	}
	protected override void SetStartEndPoints(PointF start, PointF end) 
	{
		// Only the start is kept, because the label is anchored there and the end point is not
		// used.
		labelPoint=start;
	}
	protected override void DrawConnectionPoints(UmlObject from, UmlObject to, Graphics g) 
	{
		// Until SetStartEndPoints stores a start, labelPoint stays Empty and no text is drawn.
		if(labelPoint!=PointF.Empty)
		{
			// Red when the source is selected, otherwise blue when the target is, otherwise the
			// system text color; the source check wins if both are selected.
			Brush brush=from.IsSelected() ? Brushes.Red : to.IsSelected() ? Brushes.Blue : SystemBrushes.WindowText;
			g.DrawString(owner.description,owner.To().Shape.Font,brush,
				this.labelPoint.X+UmlMetrics.GridSize/2,
				this.labelPoint.Y+UmlMetrics.GridSize/2);
		}
	}
}
	#endregion
}
}

namespace FlowchartExtensions
{

	public class AutoSizedBox : UmlFlowStatement
	{
	#region Constructor
	public AutoSizedBox() 
	{
	}
		
	public override void Recalculate(Graphics g) 
	{
		base.Recalculate (g);
		this.obj_size.Height*=2.0f;
		UmlObject.CallSignature coll=UmlObject.GetCallSignature(this);
		int count=0;
		if(coll.Returns!=null && coll.Returns.Length>0)
			count=coll.Returns.Length;
		if(coll.Parameters!=null && coll.Parameters.Length>0)
			if(coll.Parameters.Length>count)
				count=coll.Parameters.Length;
		// Example: with 3 returns and 1 parameter, count is 3, so the height becomes at least
		// (3+2) × 2 × RowHeight.
		if(obj_size.Height<(count+2)*(UmlMetrics.RowHeight*2))
			obj_size.Height=(count+2)*(UmlMetrics.RowHeight*2);
	}
	#endregion

	}
}

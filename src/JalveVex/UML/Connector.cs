using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using UmlCore;

namespace JalveVex.UML
{
	/// <summary>The sides of an object a link may leave or enter by.</summary>
	[Flags]
	public enum Connections
	{
		None=0,
		LeftCenter=1,
		TopCenter=2,
		RightCenter=4,
		BottomCenter=8
	}

	[Flags]
	public enum ConnectorFlags
	{
		ShowAsNormal=0,
		ShowDashed=1
	}

	/// <summary>
	/// The path of a link: it leaves its start object by one of the shape's out sides and enters
	/// the end object by one of its in sides, taking the nearest pair of sides that face each
	/// other, with square bends. When no pair faces the other (a jump back up), it goes around
	/// on the right of both objects.
	/// </summary>
	public class Connector
	{
		private static readonly Connections[] sides = { Connections.LeftCenter, Connections.TopCenter, Connections.RightCenter, Connections.BottomCenter };
		protected bool backward;

		public PointF[] Route(UmlObject from, UmlObject to)
		{
			RectangleF a=from.GetBounds(), b=to.GetBounds();
			float best=float.MaxValue;
			PointF p=PointF.Empty, q=PointF.Empty;
			Connections s=Connections.BottomCenter, t=Connections.TopCenter;
			foreach(Connections os in sides)
				foreach(Connections ins in sides)
				{
					if((from.Shape.ConnectionsOut & os)==0 || (to.Shape.ConnectionsIn & ins)==0)
						continue;
					PointF p1=from.RequestConnectionPoint(os, UmlShape.SidePoint(a, os), this);
					PointF q1=to.RequestConnectionPoint(ins, UmlShape.SidePoint(b, ins), this);
					float score=Math.Abs(p1.X-q1.X)+Math.Abs(p1.Y-q1.Y);
					// a jump back comes in from above when it can: its way over stays clear of the column
					if(!Ahead(os, p1, q1) || !Ahead(ins, q1, p1))
						score+=ins==Connections.TopCenter ? 100000 : 200000;
					if(score<best)
					{
						best=score; p=p1; q=q1; s=os; t=ins;
					}
				}
			backward=best>=100000;
			if(backward)
			{
				PointF p2=Step(p, s), q2=Step(q, t);
				float right=Math.Max(a.Right, b.Right)+2*UmlMetrics.GridSize;
				return new PointF[] { p, p2, new PointF(right, p2.Y), new PointF(right, q2.Y), q2, q };
			}
			bool sv=Vertical(s), tv=Vertical(t);
			if(sv && tv)
			{
				float mid=(p.Y+q.Y)/2;
				return new PointF[] { p, new PointF(p.X, mid), new PointF(q.X, mid), q };
			}
			if(!sv && !tv)
			{
				float mid=(p.X+q.X)/2;
				return new PointF[] { p, new PointF(mid, p.Y), new PointF(mid, q.Y), q };
			}
			return new PointF[] { p, sv ? new PointF(p.X, q.Y) : new PointF(q.X, p.Y), q };
		}

		private static bool Vertical(Connections side)
		{
			return side==Connections.TopCenter || side==Connections.BottomCenter;
		}
		/// <summary>Whether q lies beyond p in the direction the side faces.</summary>
		private static bool Ahead(Connections side, PointF p, PointF q)
		{
			switch(side)
			{
				case Connections.LeftCenter: return q.X<p.X;
				case Connections.RightCenter: return q.X>p.X;
				case Connections.TopCenter: return q.Y<p.Y;
				default: return q.Y>p.Y;
			}
		}
		private static PointF Step(PointF p, Connections side)
		{
			float g=UmlMetrics.GridSize;
			switch(side)
			{
				case Connections.LeftCenter: return new PointF(p.X-g, p.Y);
				case Connections.RightCenter: return new PointF(p.X+g, p.Y);
				case Connections.TopCenter: return new PointF(p.X, p.Y-g);
				default: return new PointF(p.X, p.Y+g);
			}
		}
	}

	/// <summary>
	/// Draws a link along its route with an arrow head at the end; a jump back is dashed. The
	/// subclasses choose the flags and draw more at the ends (a caption).
	/// </summary>
	public class ConnectorRenderer : Connector
	{
		protected virtual ConnectorFlags Flags
		{
			get { return backward ? ConnectorFlags.ShowDashed : ConnectorFlags.ShowAsNormal; }
		}
		protected virtual void SetStartEndPoints(PointF start, PointF end)
		{
		}
		protected virtual void DrawConnectionPoints(UmlObject from, UmlObject to, Graphics g)
		{
		}

		public void Draw(UmlObject from, UmlObject to, Graphics g)
		{
			PointF[] points=this.Route(from, to);
			PointF end=points[points.Length-1], before=points[points.Length-2];
			this.SetStartEndPoints(points[0], end);
			using(Pen pen=new Pen(from.IsSelected() ? Color.Red : Color.DimGray))
			{
				if((this.Flags & ConnectorFlags.ShowDashed)!=0)
					pen.DashStyle=DashStyle.Dash;
				g.DrawLines(pen, points);
			}
			// the arrow head: a small triangle pointing along the last segment
			double angle=Math.Atan2(end.Y-before.Y, end.X-before.X);
			float len=UmlMetrics.GridSize, half=UmlMetrics.GridSize/2f;
			PointF back=new PointF(end.X-(float)(len*Math.Cos(angle)), end.Y-(float)(len*Math.Sin(angle)));
			PointF[] head={ end,
				new PointF(back.X+(float)(half*Math.Sin(angle)), back.Y-(float)(half*Math.Cos(angle))),
				new PointF(back.X-(float)(half*Math.Sin(angle)), back.Y+(float)(half*Math.Cos(angle))) };
			g.FillPolygon(from.IsSelected() ? Brushes.Red : Brushes.DimGray, head);
			this.DrawConnectionPoints(from, to, g);
		}
	}
}

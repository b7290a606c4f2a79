using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using UmlCore;

namespace JalveVex.UML
{
	/// <summary>
	/// How an object looks: its outline (a rectangle here), its font and the sides links may
	/// leave and enter by. Draw fills the outline with the object's BackColor, outlines it (red
	/// when selected) and centres the text in its ForeColor.
	/// </summary>
	public class UmlShape
	{
		public const int CornerRadius=8;
		private Font font;

		public Font Font
		{
			get { return font!=null ? font : Control.DefaultFont; }
			set { font=value; }
		}
		public virtual Connections ConnectionsIn
		{
			get { return Connections.TopCenter | Connections.LeftCenter; }
		}
		public virtual Connections ConnectionsOut
		{
			get { return Connections.BottomCenter | Connections.RightCenter; }
		}

		/// <summary>The text's size plus a grid cell each side, at least two cells high.</summary>
		public virtual SizeF Measure(Graphics g, UmlObject o)
		{
			string text=o.GetText();
			SizeF s=string.IsNullOrEmpty(text) ? SizeF.Empty : g.MeasureString(text, this.Font);
			return new SizeF(s.Width+2*UmlMetrics.GridSize, System.Math.Max(s.Height+UmlMetrics.GridSize, 2*UmlMetrics.GridSize));
		}

		protected virtual GraphicsPath GetPath(RectangleF r)
		{
			GraphicsPath path=new GraphicsPath();
			path.AddRectangle(r);
			return path;
		}

		public virtual void Draw(Graphics g, UmlObject o)
		{
			RectangleF r=o.GetBounds();
			using(GraphicsPath path=this.GetPath(r))
			using(Brush back=new SolidBrush(o.BackColor))
			using(Pen pen=new Pen(o.IsSelected() ? Color.Red : Color.Black))
			{
				g.FillPath(back, path);
				g.DrawPath(pen, path);
			}
			string text=o.GetText();
			if(!string.IsNullOrEmpty(text))
				using(Brush fore=new SolidBrush(o.ForeColor))
				using(StringFormat format=new StringFormat())
				{
					format.Alignment=StringAlignment.Center;
					format.LineAlignment=StringAlignment.Center;
					g.DrawString(text, this.Font, fore, r, format);
				}
		}

		/// <summary>The middle of one side of a rectangle.</summary>
		public static PointF SidePoint(RectangleF r, Connections side)
		{
			switch(side)
			{
				case Connections.LeftCenter: return new PointF(r.Left, r.Top+r.Height/2);
				case Connections.RightCenter: return new PointF(r.Right, r.Top+r.Height/2);
				case Connections.TopCenter: return new PointF(r.Left+r.Width/2, r.Top);
				default: return new PointF(r.Left+r.Width/2, r.Bottom);
			}
		}
	}

	/// <summary>A block with rounded corners of the given radius (calls, containers).</summary>
	public class UmlCallStatementBlockShape : UmlShape
	{
		private float radius;

		public UmlCallStatementBlockShape(float radius)
		{
			this.radius=radius;
		}
		protected override GraphicsPath GetPath(RectangleF r)
		{
			float d=System.Math.Min(2*radius, System.Math.Min(r.Width, r.Height));
			GraphicsPath path=new GraphicsPath();
			path.AddArc(r.Left, r.Top, d, d, 180, 90);
			path.AddArc(r.Right-d, r.Top, d, d, 270, 90);
			path.AddArc(r.Right-d, r.Bottom-d, d, d, 0, 90);
			path.AddArc(r.Left, r.Bottom-d, d, d, 90, 90);
			path.CloseFigure();
			return path;
		}
	}

	/// <summary>An ellipse: the flow's start and ends.</summary>
	public class EntryShape : UmlShape
	{
		protected override GraphicsPath GetPath(RectangleF r)
		{
			GraphicsPath path=new GraphicsPath();
			path.AddEllipse(r);
			return path;
		}
	}
	public class ReturnShape : EntryShape
	{
	}

	/// <summary>A label: an ellipse that links may reach and leave on every side.</summary>
	public class FlowLabelStatementShape : EntryShape
	{
		public override Connections ConnectionsIn
		{
			get { return Connections.LeftCenter | Connections.TopCenter | Connections.RightCenter | Connections.BottomCenter; }
		}
		public override Connections ConnectionsOut
		{
			get { return this.ConnectionsIn; }
		}
	}

	/// <summary>A diamond around the condition; the true arm leaves right, the false one down.</summary>
	public class FlowConditionStatementShape : UmlShape
	{
		public override SizeF Measure(Graphics g, UmlObject o)
		{
			SizeF s=base.Measure(g, o);
			return new SizeF(s.Width*1.5f, s.Height*1.5f);
		}
		protected override GraphicsPath GetPath(RectangleF r)
		{
			GraphicsPath path=new GraphicsPath();
			path.AddPolygon(new PointF[] {
				UmlShape.SidePoint(r, Connections.TopCenter), UmlShape.SidePoint(r, Connections.RightCenter),
				UmlShape.SidePoint(r, Connections.BottomCenter), UmlShape.SidePoint(r, Connections.LeftCenter) });
			return path;
		}
	}

	/// <summary>A parallelogram, the flowchart's sign for data.</summary>
	public class DataDeclarationShape : UmlShape
	{
		protected override GraphicsPath GetPath(RectangleF r)
		{
			float slant=UmlMetrics.GridSize;
			GraphicsPath path=new GraphicsPath();
			path.AddPolygon(new PointF[] {
				new PointF(r.Left+slant, r.Top), new PointF(r.Right, r.Top),
				new PointF(r.Right-slant, r.Bottom), new PointF(r.Left, r.Bottom) });
			return path;
		}
	}
}

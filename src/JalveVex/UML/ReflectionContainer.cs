using System.Drawing;
using UmlCore;

namespace JalveVex.UML
{
	/// <summary>
	/// A type (class, struct, enum, …) drawn as a UML box: its name on top, then one row per item
	/// (fields, methods, properties, events), each marked with that item's colour.
	/// </summary>
	public class ReflectionContainer : UmlObject
	{
		private UmlObjectsCollection items;
		private UmlShape containerShape;

		public ReflectionContainer()
		{
			this.items=new UmlObjectsCollection(this);
		}
		public void SetName(string name)
		{
			this.SetText(name);
		}
		public UmlObjectsCollection GetItems()
		{
			return items;
		}
		public override UmlShape Shape
		{
			get
			{
				if(containerShape==null)
					containerShape=new ReflectionContainerShape();
				return containerShape;
			}
		}
	}

	public class ReflectionContainerShape : UmlShape
	{
		public override SizeF Measure(Graphics g, UmlObject o)
		{
			SizeF size=base.Measure(g, o);
			foreach(UmlObject item in ((ReflectionContainer)o).GetItems())
			{
				SizeF row=g.MeasureString(item.GetText(), this.Font);
				size.Width=System.Math.Max(size.Width, row.Width+UmlMetrics.RowHeight+2*UmlMetrics.GridSize);
				size.Height+=UmlMetrics.RowHeight;
			}
			return size;
		}
		public override void Draw(Graphics g, UmlObject o)
		{
			RectangleF r=o.GetBounds();
			ReflectionContainer c=(ReflectionContainer)o;
			float header=r.Height-c.GetItems().Count*UmlMetrics.RowHeight;
			using(Brush back=new SolidBrush(o.BackColor))
			using(Brush fore=new SolidBrush(o.ForeColor))
			using(Pen pen=new Pen(o.IsSelected() ? Color.Red : Color.Black))
			using(StringFormat centre=new StringFormat())
			{
				centre.Alignment=StringAlignment.Center;
				centre.LineAlignment=StringAlignment.Center;
				g.FillRectangle(back, r);
				g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
				g.DrawString(o.GetText(), this.Font, fore, new RectangleF(r.X, r.Y, r.Width, header), centre);
				float y=r.Y+header;
				g.DrawLine(pen, r.X, y, r.Right, y);
				foreach(UmlObject item in c.GetItems())
				{
					float mark=UmlMetrics.RowHeight-UmlMetrics.GridSize;
					using(Brush itemBack=new SolidBrush(item.BackColor))
						g.FillRectangle(itemBack, r.X+UmlMetrics.GridSize/2, y+UmlMetrics.GridSize/2, mark, mark);
					g.DrawString(item.GetText(), this.Font, fore, r.X+UmlMetrics.RowHeight, y+1);
					y+=UmlMetrics.RowHeight;
				}
			}
		}
	}
}

namespace JalveVex.UML.Symbols
{
	/// <summary>A member of a type box: one row with its text.</summary>
	public class SymbolBase : UmlObject
	{
	}

	/// <summary>A row whose text is kept as given in _text.</summary>
	public class TextSymbolBase : SymbolBase
	{
		protected string _text;

		public override string GetText()
		{
			return _text;
		}
		public override void SetText(string value)
		{
			_text=value;
		}
	}
}

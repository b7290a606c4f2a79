using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FlowchartExtensions;
using JalveVex.UML;
using UmlCore;

namespace Diagramming
{
	/// <summary>
	/// The diagram view a document window hosts: it lays out its items with the arranger of its
	/// options whenever they change, draws their links and shapes and the title note, scrolls, and
	/// lets a click select an object (and drag it when editable).
	/// </summary>
	public class SyntaxView : Panel
	{
		private UmlObjectsCollection items=new UmlObjectsCollection(null);
		private UmlLegend legend=new UmlLegend();
		private IArranger arranger;
		private Image icon;
		private int indent;
		private bool editable;
		private UmlObject dragged;
		private Point dragFrom;

		public SyntaxView()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			this.AutoScroll=true;
			this.items.Changed+=delegate { this.Arrange(); };
		}

		public UmlObjectsCollection GetItems()
		{
			return items;
		}
		public void SetTitle(string title)
		{
			legend.SetText(title);
			this.Arrange();
		}
		public void SetOptions(IFlowOptions options)
		{
			this.arranger=options.CreateArranger();
		}
		public void ApplyOptions(IFlowOptions options)
		{
			this.SetOptions(options);
			this.Arrange();
		}
		public void SetArranger(IArranger arranger)
		{
			this.arranger=arranger;
		}
		public void SetIcon(Image icon)
		{
			this.icon=icon;
		}
		public void SetBorderStyle(BorderStyle style)
		{
			this.BorderStyle=style;
		}
		/// <summary>The margin, in pixels, the arranger leaves beside the first grid cell.</summary>
		public void SetIndent(int indent)
		{
			this.indent=indent;
		}
		public void SetEditable(bool editable)
		{
			this.editable=editable;
		}

		public void OnInitContextMenu()
		{
			ContextMenuStrip menu=new ContextMenuStrip();
			menu.Items.Add(StringResources.CopyImage(), icon, delegate { Clipboard.SetImage(this.CreateImage()); });
			this.ContextMenuStrip=menu;
		}

		/// <summary>The whole diagram as a picture.</summary>
		public Bitmap CreateImage()
		{
			Size size=this.AutoScrollMinSize;
			Bitmap bmp=new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1));
			using(Graphics g=Graphics.FromImage(bmp))
			{
				g.Clear(this.BackColor);
				this.DrawDiagram(g);
			}
			return bmp;
		}

		/// <summary>Every object of the items, those in branch arms and blocks included.</summary>
		public ArrayList GetAllObjects()
		{
			ArrayList all=new ArrayList();
			Collect(items, all);
			return all;
		}
		private static void Collect(UmlObjectsCollection coll, ArrayList all)
		{
			foreach(UmlObject o in coll)
			{
				if(all.Contains(o))
					continue;
				all.Add(o);
				IUmlObjectsCollectionContainer holder=o as IUmlObjectsCollectionContainer;
				if(holder!=null)
					for(int i=0;i<holder.CollectionCount;i++)
						Collect(holder.GetCollection(i), all);
			}
		}

		/// <summary>
		/// Lays the items out and sizes the scrolled area to them; the title goes top right. Items
		/// filled on a task's thread are laid out on the view's own.
		/// </summary>
		public void Arrange()
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke((MethodInvoker)this.Arrange);
				return;
			}
			if(arranger==null)
				arranger=new FlowchartLayout();
			ArrayList all=this.GetAllObjects();
			float right=0, bottom=0;
			using(Graphics g=this.CreateGraphics())
			{
				foreach(UmlObject o in all)
					o.Shape.Font=this.Font;
				legend.Shape.Font=this.Font;
				arranger.Arrange(items, indent, g);
				legend.Recalculate(g);
			}
			foreach(UmlObject o in all)
			{
				right=Math.Max(right, o.GetBounds().Right);
				bottom=Math.Max(bottom, o.GetBounds().Bottom);
			}
			legend.Location=new Point((int)right+4*UmlMetrics.GridSize, indent+UmlMetrics.GridSize);
			this.AutoScrollMinSize=new Size((int)legend.GetBounds().Right+UmlMetrics.GridSize, (int)Math.Max(bottom, legend.GetBounds().Bottom)+UmlMetrics.GridSize);
			// the start of the flow in the middle of the view
			if(items.Count>0)
				this.AutoScrollPosition=new Point(Math.Max(0, items[0].Location.X-this.ClientSize.Width/2), 0);
			this.Invalidate();
		}

		private void DrawDiagram(Graphics g)
		{
			g.SmoothingMode=SmoothingMode.AntiAlias;
			ArrayList all=this.GetAllObjects();
			foreach(UmlObject o in all)
				foreach(UmlConnector link in o.GetLinks())
					if(link.To()!=null)
						link.Renderer.Draw(o, link.To(), g);
			foreach(UmlObject o in all)
				o.Draw(g);
			if(!string.IsNullOrEmpty(legend.GetText()))
				legend.Draw(g);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.TranslateTransform(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);
			this.DrawDiagram(e.Graphics);
			base.OnPaint(e);
		}

		private UmlObject HitTest(Point pt)
		{
			ArrayList all=this.GetAllObjects();
			for(int i=all.Count-1;i>=0;i--)
				if(((UmlObject)all[i]).GetBounds().Contains(pt))
					return (UmlObject)all[i];
			return null;
		}
		private Point ToDiagram(Point pt)
		{
			return new Point(pt.X-this.AutoScrollPosition.X, pt.Y-this.AutoScrollPosition.Y);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.Focus();
			UmlObject hit=this.HitTest(this.ToDiagram(e.Location));
			foreach(UmlObject o in this.GetAllObjects())
				o.SetSelected(o==hit);
			dragged=editable ? hit : null;
			dragFrom=this.ToDiagram(e.Location);
			this.Invalidate();
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if(dragged!=null)
			{
				Point pt=this.ToDiagram(e.Location);
				dragged.Location=new Point(dragged.Location.X+pt.X-dragFrom.X, dragged.Location.Y+pt.Y-dragFrom.Y);
				dragFrom=pt;
				this.Invalidate();
			}
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			dragged=null;
		}
	}

	/// <summary>Sets up a new diagram view: its default arranger and the icon of its commands.</summary>
	public class SyntaxViewFactory
	{
		private Bitmap icon;

		public SyntaxViewFactory(IServiceProvider serviceProvider, Bitmap icon, string[] commands, string[] tips)
		{
			this.icon=icon;
		}
		public void Initialize(SyntaxView view)
		{
			view.SetArranger(new FlowchartLayout());
			view.SetIcon(icon);
		}
		/// <summary>Called once the view sits in its window: lays out what it holds.</summary>
		public void Complete(SyntaxView view)
		{
			view.Arrange();
		}
	}
}

using System;
using System.Collections;
using System.Drawing;
using UmlCore;

namespace JalveVex.UML
{
	/// <summary>
	/// A diagram item: text, colours, place and size, and the links that leave it. How it looks is
	/// its Shape's business.
	/// </summary>
	public class UmlObject
	{
		protected SizeF obj_size;
		private string text;
		private object tag;
		private bool selected;
		private UmlShape shape;
		private UmlConnectorsCollection links;
		private CallSignature signature=new CallSignature();

		public UmlObject()
		{
			this.links=new UmlConnectorsCollection();
			this.BackColor=Color.White;
			this.ForeColor=Color.Black;
		}

		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public Point Location { get; set; }

		public virtual bool ShouldSerializeBackColor()
		{
			return this.BackColor!=Color.White;
		}

		public virtual string GetText()
		{
			return text;
		}
		public virtual void SetText(string value)
		{
			text=value;
		}
		public object GetTag()
		{
			return tag;
		}
		public void SetTag(object value)
		{
			tag=value;
		}
		public bool IsSelected()
		{
			return selected;
		}
		public void SetSelected(bool value)
		{
			selected=value;
		}

		/// <summary>The links that leave this object (the flow goes on to each link's To()).</summary>
		public UmlConnectorsCollection GetLinks()
		{
			return links;
		}
		public UmlConnectorsCollection Dependents()
		{
			return links;
		}

		public virtual UmlShape Shape
		{
			get
			{
				if(shape==null)
					shape=new UmlShape();
				return shape;
			}
		}

		public virtual SizeF Size
		{
			get { return obj_size; }
		}

		public RectangleF GetBounds()
		{
			return new RectangleF(this.Location, this.Size);
		}

		/// <summary>Sizes the object to its text in the shape's font.</summary>
		public virtual void Recalculate(Graphics g)
		{
			obj_size=this.Shape.Measure(g, this);
		}

		public virtual void Draw(Graphics g)
		{
			this.Shape.Draw(g, this);
		}

		/// <summary>
		/// A connector asks where it may touch this object on the given side, offering the point it
		/// would like. Objects attach it at the middle of that side.
		/// </summary>
		public virtual PointF RequestConnectionPoint(Connections connection, PointF connectionPt, Connector cntor)
		{
			return UmlShape.SidePoint(this.GetBounds(), connection);
		}

		/// <summary>What a call block takes and gives back, one name per row.</summary>
		public class CallSignature
		{
			public string[] Parameters;
			public string[] Returns;
		}
		public static CallSignature GetCallSignature(UmlObject o)
		{
			return o.signature;
		}
	}

	/// <summary>Objects that hold further lists of objects (branch arms, try blocks, container rows).</summary>
	public interface IUmlObjectsCollectionContainer
	{
		int CollectionCount { get; }
		UmlObjectsCollection GetCollection(int index);
	}

	/// <summary>Choices of a diagram view: how it arranges its objects.</summary>
	public interface IFlowOptions
	{
		IArranger CreateArranger();
	}

	/// <summary>
	/// A list of diagram objects. Changes made between BeginUpdate and EndUpdate are announced once,
	/// by Changed at the last EndUpdate.
	/// </summary>
	public class UmlObjectsCollection : CollectionBase
	{
		private UmlObject owner;
		private int updates;
		public event EventHandler Changed;

		public UmlObjectsCollection(UmlObject owner)
		{
			this.owner=owner;
		}
		public UmlObject Owner
		{
			get { return owner; }
		}
		public UmlObject this[int index]
		{
			get { return (UmlObject)List[index]; }
		}
		public UmlObject GetItem(int index)
		{
			return this[index];
		}
		public int Add(UmlObject o)
		{
			return List.Add(o);
		}
		public void AddRange(UmlObjectsCollection items)
		{
			foreach(UmlObject o in items)
				this.Add(o);
		}
		public void BeginUpdate()
		{
			updates++;
		}
		public void EndUpdate()
		{
			if(updates>0)
				updates--;
			this.OnChanged();
		}
		protected override void OnClearComplete()
		{
			this.OnChanged();
		}
		protected override void OnInsertComplete(int index, object value)
		{
			this.OnChanged();
		}
		protected override void OnRemoveComplete(int index, object value)
		{
			this.OnChanged();
		}
		private void OnChanged()
		{
			if(updates==0 && Changed!=null)
				Changed(this, EventArgs.Empty);
		}
	}

	/// <summary>The links leaving one object.</summary>
	public class UmlConnectorsCollection : CollectionBase
	{
		public UmlConnector this[int index]
		{
			get { return (UmlConnector)List[index]; }
		}
		public UmlConnector GetItem(int index)
		{
			return this[index];
		}
		public int Add(UmlConnector c)
		{
			return List.Add(c);
		}
	}

	/// <summary>
	/// A link from the object whose links hold it to another object. The subclasses' constructors
	/// take that other object and keep it in fromObject: the flow comes from the holder into it.
	/// The link is drawn by the renderer that CreateRenderer makes.
	/// </summary>
	public class UmlConnector
	{
		protected UmlObject fromObject;
		private ConnectorRenderer renderer;

		public UmlConnector()
		{
		}
		public UmlObject To()
		{
			return fromObject;
		}
		public UmlObject GetTarget()
		{
			return fromObject;
		}
		protected virtual ConnectorRenderer CreateRenderer()
		{
			return new ConnectorRenderer();
		}
		public ConnectorRenderer Renderer
		{
			get
			{
				if(renderer==null)
					renderer=this.CreateRenderer();
				return renderer;
			}
		}
	}
}

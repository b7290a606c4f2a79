/*
 * Defines a lavender box that holds exactly one nested statement collection. That collection is
 * exposed at index 0 through the collection-container interface, so layout code can recurse into
 * it. Its shape is created on first use and takes connections in on the left and top and out on
 * the right and bottom.
 */
using JalveVex.UML;
using UmlCore;
using System.Drawing;

namespace FlowchartExtensions
{
	public partial class CollectionContainer : AutoSizedBox,IUmlObjectsCollectionContainer
	{
		public CollectionContainer()
		{
			this.BackColor=Color.Lavender;
		}
		/// <summary>
		/// Chains to the parameterless constructor first, so the default background is set before
		/// the caption.
		/// </summary>
		public CollectionContainer(string label) : this()
		{
			this.SetCaption(label);
		}
		#region Overrides of IUmlObjectContainer

		/// <summary>
		/// Lavender is the constructor default, so only a changed color reports that it needs
		/// serializing.
		/// </summary>
		public override bool ShouldSerializeBackColor()
		{
			return this.BackColor!=Color.Lavender;
		}
		#endregion

		#region Overrides of UmlObject

		public override UmlShape Shape
		{
			get
			{
				// Built once on first access and reused by every later call.
				if(this.containerShape==null)
					this.containerShape=new ContainerShape();
				return this.containerShape;
			}
		}
		#endregion

		#region Implementation of UmlObjectsCollectionHolder

		public int CollectionCount 
		{
			get
			{	
				return 1;
			}
		}

		public UmlObjectsCollection GetCollection(int index)
		{
			// Any index other than 0 yields null, matching a CollectionCount of 1.
			if(index!=0)
				return null;
			return GetStatements();
		}

		#region Nested type: ContainerShape
public class ContainerShape : UmlCallStatementBlockShape
{
	public ContainerShape() : base((float)UmlShape.CornerRadius)
	{
	}
	#region Connections properties
	public override Connections ConnectionsIn
	{
		get 
		{ 
			return (Connections.LeftCenter | Connections.TopCenter);
		}
	}
	public override Connections ConnectionsOut
	{
		get 
		{ 
			return (Connections.RightCenter | Connections.BottomCenter);
		}
	}
	#endregion
}
		#endregion

		#endregion
	}
}

using System.Collections;
using System.Drawing;
using JalveVex.UML;

namespace UmlCore
{
	/// <summary>The diagram's grid: objects are placed and spaced in grid cells.</summary>
	public static class UmlMetrics
	{
		public const int GridSize=8;
		public const int RowHeight=16;
	}

	/// <summary>Places a diagram's objects, starting gridSize pixels in from the corner.</summary>
	public interface IArranger
	{
		void Arrange(UmlObjectsCollection coll, int gridSize, Graphics g);
	}

	/// <summary>
	/// Base of the arrangers: statements lists the objects in the order they were placed,
	/// return_obj is the one the arranger put last.
	/// </summary>
	public class UmlArranger
	{
		protected ArrayList statements=new ArrayList();
		protected UmlObject return_obj;
	}

	/// <summary>The note that names a diagram.</summary>
	public class UmlLegend : UmlObject
	{
		public UmlLegend()
		{
			this.BackColor=Color.LightYellow;
		}
	}
}

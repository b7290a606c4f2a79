/*
 * Arranges a flowchart with the inherited PlanLayout, then moves the collection's last object
 * below all planned objects at the left margin.
 */
using UmlCore;
using System.Collections;
using System.Drawing;
using JalveVex.UML;

namespace FlowchartExtensions
{
	public partial class LinearLayout : FlowchartLayout
	{
	
		#region Implementation of IArranger

		public void Arrange(UmlObjectsCollection coll, int gridSize,Graphics g)
		{
			statements=new ArrayList();
			// An empty collection leaves statements empty and positions nothing.
			if(coll.Count>0)
			{
				Point _update_loc = new Point(UmlMetrics.GridSize+gridSize,UmlMetrics.GridSize+gridSize);
				_update_loc= PlanLayout(coll,0,gridSize,g,_update_loc,0,null);
				return_obj=coll[coll.Count-1];
				if(return_obj!=null)
					return_obj.Location=new Point(UmlMetrics.GridSize+gridSize,_update_loc.Y+UmlMetrics.GridSize+gridSize);
			}
		}
		#endregion

		#region Constructor
		public LinearLayout()
		{
		}
		#endregion
	}
}

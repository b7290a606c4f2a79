using UmlCore;
using JalveVex.UML;
using System.Collections;
using System.Drawing;

namespace FlowchartExtensions
{
	public partial class FlowchartLayout : UmlArranger
	{
		#region Private members
		#region Private member calc_sizes
		/// <summary>
		/// Returns the widest object at this level, counting each nested collection as its own
		/// widest item plus two grid cells of indent; recursion depth follows nesting depth.
		/// Legends are skipped.
		/// </summary>
		private float CalcSizes(UmlObjectsCollection _coll,Graphics g)
		{
			float max_wid=0;
			foreach(UmlObject o in _coll)
			{
				if(o is UmlLegend)
					continue;
				o.Recalculate(g);
				float f=o.Size.Width;
				if(f>max_wid)
					max_wid=f;
				IUmlObjectsCollectionContainer cont=o as IUmlObjectsCollectionContainer;
				if(cont!=null)
					for(int j=0;j<cont.CollectionCount;j++)
					{
						UmlObjectsCollection subcoll=cont.GetCollection(j);
						f=this.CalcSizes(subcoll,g)+2*UmlMetrics.GridSize;
						if(f>max_wid)
							max_wid=f;
					}
			}
			return max_wid;

		}
		#endregion

		#region calc_sizes
		private float CalcSizes(UmlObject o,Graphics g)
		{
			// calculate width of a level
			float f,max_wid=0;
			// while next object is not null
			while(o!=null)
			{
				// set draw strings
				o.Recalculate(g);
				// get width of the item's legend text
				f = o.Size.Width;
				// if it larger than current maximal level width - set 
				if(f>max_wid)
					max_wid=f;
				// get next object
				o=NextObject(o);
			}
			return max_wid;
		}
		#endregion

		#region next_object
		/// <summary>
		/// With one outgoing link it is followed regardless of type. With several, labelled links
		/// are skipped and the first unlabelled one wins; null ends the chain.
		/// </summary>
		private UmlObject NextObject(UmlObject o)
		{
			if(o.Dependents().Count>0)
				if(o.Dependents().Count==1)
					return o.Dependents()[0].To();
				else
					for(int i=0;i<o.Dependents().Count;i++)
					{
						UmlConnector _conn=o.Dependents()[i];
						if(_conn is ConnectorLabel)
							// ignore labelled links here
							continue;
						// first unlabelled connection determines next object
						return _conn.To();
					}
			return null;
		}

		#endregion
		#region plan_layout

		#region Overload: plan_layout
		/// <summary>
		/// Returns the location below the last placed object, which callers use as the next
		/// vertical position. A zero width means it is computed here from this collection.
		/// </summary>
		protected Point PlanLayout(UmlObjectsCollection _coll,int _width_level, int _depth_level, Graphics g, Point locSet, float _max_wid,
			UmlObject prev_obj)
		{
			if(_max_wid==0)
				_max_wid=CalcSizes(_coll,g);
			// adjust the artwork of this level - align it by center-left
			Point loc = new Point(locSet.X+(int)_max_wid/2,locSet.Y);
			// traverse along objects at the level
			bool _insert_last=false;
			for(int i=_width_level;i<_coll.Count;i++)
			{
				UmlObject o=_coll[i];
				_insert_last=false;
				if(o is FlowConditionStatement)
				{
					//update location
					o.Location=new Point(loc.X-(int)(o.Size.Width/2),loc.Y);
					statements.Add(o);
					FlowConditionStatement _cond=o as FlowConditionStatement;
					UmlObject rev=null;
					// If the is an internal true/false statent
					if(_cond.GetTrueStatements().Count>0)
					{
						// update base level which will be used in case of recurrent...
						Point _pt=PlanLayout(_cond.GetTrueStatements(),0,_depth_level,g,new Point(o.Location.X+(int)(_max_wid+4*UmlMetrics.GridSize),o.Location.Y),_max_wid,rev);
						// update location
						loc.Y=_pt.Y;
					}
					// If there is external false statement
					if(_cond.GetFalseStatements().Count>0)
					{
						// update base level which will be used in case of recurrent...
						Point _pt=PlanLayout(_cond.GetFalseStatements(),0,_depth_level,g,new Point(loc.X,loc.Y+3*UmlMetrics.GridSize),_max_wid,rev);
						loc.Y=_pt.Y;
					}
				}
				else 
					if(o is TryCatchFinallyStatement)
				{
					o.Location=new Point(loc.X-(int)(o.Size.Width/2),loc.Y);
					statements.Add(o);
					CollectionContainer _cont=o as CollectionContainer;
					for(int j=0;j<_cont.GetStatements().Count;j++)
					{
						// Each child of a try block is assumed to be a container: its header is
						// indented four cells and its own statements go to the right of that.
						CollectionContainer _stat=_cont.GetStatements()[j] as CollectionContainer;

						loc.Offset(0,(int)(o.Size.Height+3*UmlMetrics.GridSize));
						_stat.Location=new Point(loc.X-(int)(o.Size.Width/2)+4*UmlMetrics.GridSize,
							loc.Y);
						statements.Add(_stat);

						Point _pt=PlanLayout(_stat.GetStatements(),0,_depth_level,g,
							new Point(_stat.Location.X+(int)(_stat.Size.Width+4*UmlMetrics.GridSize),
							_stat.Location.Y+(int)_stat.Size.Height+3*UmlMetrics.GridSize),
							_max_wid,_stat);
						loc.Y=_pt.Y;
					}
					// new base level
					// update base level which will be used in case of recurrent...
					_insert_last=true;

				}
				else if(o is CollectionContainer)
				{
					o.Location=new Point(loc.X-(int)(o.Size.Width/2),loc.Y);
					statements.Add(o);
					CollectionContainer _cont=o as CollectionContainer;
					// update location (level change)
					loc.Y = PlanLayout(_cont.GetStatements(),0,_depth_level,g,
						new Point(o.Location.X+(int)(o.Size.Width+4*UmlMetrics.GridSize),o.Location.Y+(int)o.Size.Height+3*UmlMetrics.GridSize),
						_max_wid,_cont).Y;
					_insert_last=true;
				}
				else
				{
					o.Location=new Point(loc.X-(int)(o.Size.Width/2),loc.Y);
					statements.Add(o);
				}
				if(!_insert_last)
				{
					// update size
					if(o is FlowLabelStatement)
						loc.Offset((int)_max_wid/2+4*UmlMetrics.GridSize,0);
					else
						loc.Offset(0,(int)(o.Size.Height+3*UmlMetrics.GridSize));
				}

			}
			return loc;
		}

		#endregion

		#endregion
		#endregion
		#region Implementation of IArranger
		public void Arrange(UmlObjectsCollection coll, int gridSize,Graphics g)
		{
			// create statements collection
			statements=new ArrayList();
			// if there is no objects in collection - bail...
			if(coll.Count>0)
			{
				// evaluate piramidal look along axe Y and change locations
				Point _update_loc = new Point(UmlMetrics.GridSize+gridSize,UmlMetrics.GridSize+gridSize);
				// Align it if depth correction is needed
				_update_loc= PlanLayout(coll,0,gridSize,g,_update_loc,0,null);
				// The last top-level object is treated as the return step and moved to the left
				// margin below everything else, overriding the position the layout gave it.
				return_obj=coll[coll.Count-1];
				if(return_obj!=null)
					return_obj.Location=new Point(UmlMetrics.GridSize+gridSize,_update_loc.Y+UmlMetrics.GridSize+gridSize);
			}
		}
		#endregion

		#region Constructor & destructor
		public FlowchartLayout() : base()
		{
		}
		#endregion
	}
}

/*
 * Tree node for a reflection event; displays the Name of cry() cast to EventInfo.
 */
using System.Reflection;

namespace App.Resources
{
	internal class EventItem : ReflectionNode
	{
		public EventItem (ReflectionNode parent, object value) : base(parent, value)
		{
		}

		protected override string GetDisplayName ()
		{
			return (cry() as EventInfo).Name;
		}
	}
}

/*
 * Tree node for a reflection constructor, displayed by the Name of cry() cast to ConstructorInfo.
 */
using System.Reflection;

namespace App.Resources
{
	internal class ConstructorItem : ReflectionNode
	{
		public ConstructorItem (ReflectionNode parent, object value) : base(parent, value)
		{
		}

		protected override string GetDisplayName ()
		{
			return (cry() as ConstructorInfo).Name;
		}
	}
}

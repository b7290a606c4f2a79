/*
 * Tree node for a reflection Assembly; its display text is the FullName of cry() cast to Assembly.
 */
using System.Reflection;

namespace App.Resources
{
	public class AssemblyItem : ReflectionNode
	{
		public AssemblyItem (ReflectionNode parent, object value) : base(parent, value)
		{
		}

		protected override string GetDisplayName ()
		{
			return (cry() as Assembly).FullName;
		}
	}
}

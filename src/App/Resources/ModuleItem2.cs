/*
 * Tree node for a reflection Module, displayed by its ScopeName. Each node also holds its own
 * empty internal Hashtable Cache.
 */
using System.Collections;
using System.Reflection;

namespace App.Resources
{
	internal class ModuleItem2 : ReflectionNode
	{
		internal Hashtable Cache = new Hashtable();

		public ModuleItem2 (ReflectionNode parent, object value) : base(parent, value)
		{
		}

		protected override string GetDisplayName ()
		{
			return (cry() as Module).ScopeName;
		}
	}
}

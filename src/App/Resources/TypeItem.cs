/*
 * Tree node for a Type, displayed by Type.Name, which has no namespace.
 */
using System;

namespace App.Resources
{
	internal class TypeItem : ReflectionNode
	{
		public TypeItem (ReflectionNode parent, object value) : base(parent, value)
		{
		}

		protected override string GetDisplayName ()
		{
			return (cry() as Type).Name;
		}
	}
}

/*
 * Fills a module's tree node from reflection: types with a namespace are grouped under one
 * NamespaceNode per distinct namespace, and types without a namespace that are not nested become
 * TypeNodes. Module-level fields and methods then become their own children. Each NamespaceNode
 * gets the same ArrayList that is stored in NamespaceGroups, and that list keeps filling as later
 * types in the loop arrive.
 */
using System;
using System.Collections;
using System.Reflection;

namespace ModuleBrowser {

	/// <summary>
	/// ModuleNode represents node of module.
	/// </summary>
	class ModuleNode : TreeNode {
		//constructors
		public ModuleNode(TreeNode parent, Object conObj)
		: base(parent, conObj) {
		}
		protected override NodeKind GetKind() {
			return NodeKind.Module;
		}


		internal Hashtable NamespaceGroups = new Hashtable();
		override protected int AddChildren() // add children
		{
			Module module = ContentObject as Module;
			int res = 0;
			// merge types by namespace
			foreach( Type type in module.GetTypes() ) {
				var name_space = type.Namespace;
				if( name_space == null ) {
					/* skip nested types */
					if( (type.MemberType & MemberTypes.NestedType) == 0 )
						AddChild( new TypeNode( this, type ) );
				} else {
					var types = NamespaceGroups[ name_space ] as ArrayList;
					if( types == null ) {
						types = new ArrayList();
						NamespaceGroups.Add( name_space, types );
						NamespaceNode namespace_node = new NamespaceNode( this, types );
						namespace_node.Caption = name_space;
						AddChild( namespace_node );
					}
					// For a top-level type, DeclaringType and ReflectedType are both null, so the
					// type is kept.
					if( type.DeclaringType == type.ReflectedType ) {
						types.Add( type );
					}
				}
			}
			// The returned count leaves out the TypeNodes added for types without a namespace.
			res += NamespaceGroups.Count;

			foreach( FieldInfo field in module.GetFields() ) {
				AddChild( new FieldNode( this, field ) );
				res++;
			}

			foreach( MethodInfo method in module.GetMethods() ) {
				AddChild( new MethodNode( this, method ) );
				res++;
			}
			return res;
		}
		protected override string GetCaption() {
			Module module = ContentObject as Module;
			return module.ScopeName;
		}
	}
}

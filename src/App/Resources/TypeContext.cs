/*
 * Builds a type-level context for expression rewriting. It either inherits the namespace,
 * attribute, state and alias map from a source context, or derives them from the definition and
 * member set and then initializes the members.
 */
using System.Collections.Generic;
using CodeModel;

namespace App.Resources
{
	internal partial class ExpressionRewriter
	{
		internal static partial class Contexts
		{
			internal partial class TypeContext : ContextBase
			{
				internal TypeContext(CodeConverter converter, TypeDefinition definition, TypeSymbol memberSet, TypeDefinition outerDefinition, CodeStatementList statements, ContextVisitor visitor, TypeContext source=null) : base(converter, statements, visitor)
				{
					this.definition=definition; this.outerDefinition=outerDefinition; this.memberSet=memberSet;
					if(source!=null)
					{
						// The alias dictionary is shared by reference between the two contexts,
						// and member initialization is skipped when a source is given.
						namespaceName=source.namespaceName; attribute=source.attribute; state=source.state; aliases=source.aliases; return;
					}
					aliases=new Dictionary<string, string>();
					if(definition!=null)
					{
						namespaceName=definition.GetDeclaringType()!=null ? definition.GetDeclaringType().GetNamespace() : null;
						// An empty namespace becomes null, so only null means no namespace.
						if(namespaceName!=null && namespaceName.Length==0)
						{
							namespaceName=null;
						}
					}
					if(memberSet!=null)
					{
						TypeDefinition[] types=memberSet.GetMethods();
						// The attribute is assigned only for exactly one entry carrying exactly
						// one attribute.
						if(types!=null && types.Length==1)
						{
							CustomAttribute[] attributes=types[0].GetCustomAttributes();
							if(attributes!=null && attributes.Length==1)
							{
								attribute=attributes[0];
							}
						}
						InitializeMembers(converter, memberSet);
					}
				}
			}
		}
	}
}

using System.CodeDom;
using System.Collections;

namespace App.Resources
{
	/// <summary>
	/// The rest of the Delphi generator: the class header, the member order of a declaration,
	/// the two passes over the members (declarations in the interface part, bodies in the
	/// implementation part) and Delphi's name: type order.
	/// </summary>
	internal partial class CSharpCodeGenerator2
	{
		/// <summary>Delphi marks overloads with a directive and orders the members itself.</summary>
		internal override bool MarksOverloads() { return true; }
		internal override bool KeepsMemberOrder() { return true; }

		protected override string StatementEnd()
		{
			return StringTable.ctz();
		}

		/// <summary>name: Type.</summary>
		protected override void OutputTypeNamePairCore(CodeTypeReference type, string name, object item)
		{
			OutputIdentifier(name, item, false);
			Output.Write(StringTable.cyp());
			OutputType(type);
		}

		private void WriteClassKind(CodeTypeDeclaration2 type)
		{
			Output.WriteKeyword(type.IsInterface ? StringTable.InterfaceKeywordText() : StringTable.ClassKeywordText());
		}

		private void WriteTypeAttributes(CodeTypeDeclaration2 type)
		{
			if (!inImplementation && type.CustomAttributes.Count > 0)
				OutputAttributes(type.CustomAttributes, false);
		}

		/// <summary>&lt;T, U&gt; after a generic name.</summary>
		private void OutputTypeParameters(object owner)
		{
			TypeParameterList parameters = owner is CodeMethodDeclaration
				? ((CodeMethodDeclaration)owner).TypeParameters() : ((CodeTypeDeclaration2)owner).TypeParameters();
			Output.Write(StringTable.DecodeAt4024Len2());
			for (int i = 0; i < parameters.Count; i++)
			{
				if (i > 0)
					Output.Write(StringTable.SegmentAt416Len4());
				OutputIdentifier(parameters.ItemAt(i).Name, parameters.ItemAt(i).GetItem(), false);
			}
			Output.Write(StringTable.DecodeAt4030Len2());
		}

		/// <summary>The constraints of the type parameters: T: constraint, ...</summary>
		private void OutputConstraints(object owner)
		{
			TypeParameterList parameters = owner is CodeMethodDeclaration
				? ((CodeMethodDeclaration)owner).TypeParameters() : ((CodeTypeDeclaration2)owner).TypeParameters();
			foreach (TypeParameterNode parameter in parameters)
			{
				foreach (CodeTypeReference constraint in parameter.Constraints)
				{
					Output.WriteComment(parameter.Name + StringTable.cyp() + GetTypeOutput(constraint));
				}
			}
		}

		/// <summary>
		/// Orders the members for the class declaration by MemberOrderComparer. A member without
		/// its category and access in UserData is given them from its kind and attributes first.
		/// </summary>
		private void SortMembers(CodeTypeDeclaration2 type)
		{
			ArrayList members = new ArrayList(type.Members);
			foreach (CodeTypeMember member in members)
			{
				if (!member.UserData.Contains(UserDataKey.MemberCategory))
					member.UserData[UserDataKey.MemberCategory] = member is CodeMemberField ? MemberCategory.Fields
						: member is CodeConstructorDeclaration || member is CodeStaticConstructorDeclaration ? MemberCategory.Constructors
						: member is CodeMemberProperty ? MemberCategory.Properties
						: member is CodeMemberMethod ? MemberCategory.Methods
						: member is CodeMemberEvent ? MemberCategory.Events
						: member is CodeTypeDeclaration ? MemberCategory.NestedTypes : MemberCategory.Others;
				if (!member.UserData.Contains(UserDataKey.MemberAccess))
				{
					MemberAttributes access = member.Attributes & MemberAttributes.AccessMask;
					member.UserData[UserDataKey.MemberAccess] = access == MemberAttributes.Public ? MemberAccess.Public
						: access == MemberAttributes.Assembly ? MemberAccess.Internal
						: access == MemberAttributes.Family ? MemberAccess.Protected
						: access == MemberAttributes.FamilyOrAssembly ? MemberAccess.ProtectedInternal
						: access == MemberAttributes.FamilyAndAssembly ? MemberAccess.PrivateProtected : MemberAccess.Private;
				}
			}
			members.Sort(new MemberOrderComparer());
			type.Members.Clear();
			foreach (CodeTypeMember member in members)
				type.Members.Add(member);
		}

		/// <summary>The interface part: each member's declaration.</summary>
		private void GenerateMemberDeclarations(CodeTypeDeclaration2 type)
		{
			GenerateMembersWhere(type, m => !(m is CodeTypeDeclaration));
		}

		/// <summary>The implementation part: the bodies of constructors and methods (an interface's and abstract ones have none), then nested types.</summary>
		private void GenerateMemberBodies(CodeTypeDeclaration2 type)
		{
			GenerateMembersWhere(type, m => m is CodeMemberMethod && !type.IsInterface && (m.Attributes & MemberAttributes.ScopeMask) != MemberAttributes.Abstract);
			GenerateNestedTypes(type);
		}

		private static bool IsVoid(CodeTypeReference type)
		{
			return type.BaseType.Length == 0 || string.Compare(type.BaseType, typeof(void).FullName, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
		}

		/// <summary>A body in the implementation part: begin, the statements one level in, end;.</summary>
		private void WriteBody(CodeStatementCollection statements, CodeTypeMember member)
		{
			Output.WriteLine();
			Output.BeginBlock(member);
			Output.WriteKeyword(StringTable.BeginKeywordText());
			Output.WriteLine();
			SetIndent(GetIndent() + 1);
			GenerateStatements(statements);
			SetIndent(GetIndent() - 1);
			Output.WriteKeyword(StringTable.DecodeAt1718Len6());
			Output.WriteLine(StringTable.ctz());
			Output.EndBlock();
		}
	}
}

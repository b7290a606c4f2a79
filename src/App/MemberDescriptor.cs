using App.Resources;

namespace App
{
	/// <summary>
	/// What a type or member node stands for: the type that declares it, its name within that
	/// type (null for a top-level type) and whether it is a nested type.
	/// </summary>
	public class MemberDescriptor
	{
		public readonly MetadataType DeclaringType;
		public readonly string MemberName;
		public readonly bool IsNestedMember;

		public MemberDescriptor(MetadataType declaringType, string memberName, bool isNestedMember)
		{
			DeclaringType = declaringType;
			MemberName = memberName;
			IsNestedMember = isNestedMember;
		}
	}
}

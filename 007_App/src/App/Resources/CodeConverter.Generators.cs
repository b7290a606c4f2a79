using System.CodeDom;
using CodeModel;

namespace App.Resources
{
	/// <summary>How much of a member the converter decompiles (and the VB generator shortens).</summary>
	internal enum DetailLevel
	{
		None,
		Declarations,
		Bodies,
		Full
	}

	/// <summary>
	/// What the code generators call of CodeConverter, while CodeConverter.cs waits out of the
	/// build for its symbol layer (issue 12). These are CodeConverter.cs's own members; when that
	/// file comes into the build this class part goes (DetailLevel stays).
	/// </summary>
	public partial class CodeConverter
	{
		internal DetailLevel detailLevel = DetailLevel.Full;

		internal static bool IsNullableReference(CodeTypeReference reference)
		{
			if (reference == null)
			{
				return false;
			}
			if (reference.ArrayElementType != null)
			{
				return IsNullableReference(reference.ArrayElementType);
			}
			return reference.UserData.Contains(UserDataKey.HiddenType) && (bool)reference.UserData[UserDataKey.HiddenType];
		}

		internal static bool HasMarshalFlag(CodeTypeReference reference)
		{
			return reference.UserData.Contains(UserDataKey.MarshalFlag);
		}

		internal CodeTypeReference ConvertTypeReference(TypeSymbol type, SymbolSource context = null)
		{
			CodeTypeReference reference = new CodeTypeReference(type.GetName());
			reference.UserData[UserDataKey.Type] = type;
			return reference;
		}
	}
}

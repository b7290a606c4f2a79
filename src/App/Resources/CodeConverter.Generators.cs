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
}

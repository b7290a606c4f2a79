namespace JalveVex.ILOMD
{
	/// <summary>
	/// The languages the decompiler writes; None is the manager's "not chosen yet".
	/// </summary>
	public enum LanguageType
	{
		None,
		IL,
		CSharp,
		VB,
		MCPP,
		Delphi
	}
}

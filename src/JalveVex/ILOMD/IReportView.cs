namespace JalveVex.ILOMD
{
	/// <summary>
	/// A formatted messages target that shows a report; MessageWriter sends it formatted text.
	/// </summary>
	public interface IReportView
	{
	}
}

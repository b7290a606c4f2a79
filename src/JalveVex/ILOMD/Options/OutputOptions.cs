namespace JalveVex.ILOMD.Options
{
	/// <summary>
	/// How a MessageWriter lays out its output.
	/// </summary>
	public enum OutputOptions
	{
		Tab = 1,
	}
}

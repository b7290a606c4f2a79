namespace JalveVex.ILOGUI
{
	/// <summary>
	/// The settings of the program's window, which the host hands to its parts
	/// (IHostContext.GetSettings); each part adds the options it reads.
	/// </summary>
	public partial class Settings
	{
	}
}

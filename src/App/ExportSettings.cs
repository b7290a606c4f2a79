/*
 * Declares an empty settings type with only a parameterless constructor.
 */
namespace App
{
	public class ExportSettings
	{
		public ExportSettings()
		{
		}
	}
}

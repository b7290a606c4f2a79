namespace App.Shared
{
	/// <summary>
	/// тексты диалогов
	/// </summary>
	public class DialogTexts
	{
		private static string title;

		static DialogTexts()
		{
			// Filled once per AppDomain, before the first use of the class.
			title = TextConstants.dialog_title;
		}
	}
}

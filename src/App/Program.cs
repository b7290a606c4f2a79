using System;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The program's start: Security.exe [assembly…] opens the main window with the named assemblies.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			App.Resources.ValueBoxer.Locator = new App.Shared.ReferenceFolders();
			Application.Run(new MainForm(args));
			if (App.Shared.AssemblyNameCache.HasChanges)
				App.Shared.AssemblyNameCache.SaveCache();
		}
	}
}

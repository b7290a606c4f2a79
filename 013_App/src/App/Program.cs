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
			Application.Run(new MainForm(args));
		}
	}
}

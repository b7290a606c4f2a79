using System.Drawing;
using System.Windows.Forms;

namespace App.Shared
{
	/// <summary>
	/// Where the program's dialogs open: centred over the main window.
	/// </summary>
	internal static class StartupInitializer
	{
		/// <summary>The bounds of the program's first open window, or the screen's working area.</summary>
		internal static Rectangle WindowSettings
		{
			get { return Application.OpenForms.Count > 0 ? Application.OpenForms[0].Bounds : Screen.PrimaryScreen.WorkingArea; }
		}

		internal static void PlaceWindow(Form form, Rectangle area)
		{
			form.StartPosition = FormStartPosition.Manual;
			form.Location = new Point(area.X + (area.Width - form.Width) / 2, area.Y + (area.Height - form.Height) / 2);
		}
	}
}

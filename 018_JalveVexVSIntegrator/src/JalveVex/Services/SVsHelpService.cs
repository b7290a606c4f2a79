using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JalveVex.Windows.Forms;

namespace JalveVex.Services
{
	/// <summary>
	/// F1 help for the tool windows' controls: F1 shows the host's help for the focused row's text
	/// (the control's name where no row is focused). A service is known by its Guid.
	/// </summary>
	[Guid("09bbd628-0afb-4d91-8cd3-1cc5db6792f7")]
	public class SVsHelpService
	{
		private readonly Action<string> showHelp;

		public SVsHelpService(Action<string> showHelp)
		{
			this.showHelp = showHelp;
		}

		public void AddUserControlToF1Help(Control control)
		{
			control.HelpRequested += delegate(object sender, HelpEventArgs e)
			{
				FlyGrid grid = control as FlyGrid;
				showHelp(grid != null && grid.Selected != null ? grid.Selected.Text : control.Name);
				e.Handled = true;
			};
		}

		public void AddGridToF1Help(AdvGrid grid)
		{
			AddUserControlToF1Help(grid);
		}
	}
}

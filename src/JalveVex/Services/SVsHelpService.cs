using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JalveVex.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;

namespace JalveVex.Services
{
	/// <summary>
	/// F1 help for the tool windows' controls, which the package offers: F1 shows Visual Studio's
	/// help (its help service, asked of the package) for the focused row's text (the control's name
	/// where no row is focused). A service is known by its Guid.
	/// </summary>
	[Guid("09bbd628-0afb-4d91-8cd3-1cc5db6792f7")]
	public class SVsHelpService
	{
		private readonly IServiceProvider package;

		public SVsHelpService(IServiceProvider package)
		{
			this.package = package;
		}

		public void AddUserControlToF1Help(Control control)
		{
			control.HelpRequested += delegate(object sender, HelpEventArgs e)
			{
				FlyGrid grid = control as FlyGrid;
				IVsHelpSystem help = package.GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsHelpService)) as IVsHelpSystem;
				if (help != null)
					help.KeywordSearch(grid != null && grid.Selected != null ? grid.Selected.Text : control.Name, IntPtr.Zero, IntPtr.Zero);
				e.Handled = true;
			};
		}

		public void AddGridToF1Help(AdvGrid grid)
		{
			AddUserControlToF1Help(grid);
		}
	}
}

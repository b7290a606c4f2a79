using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using JalveVex.Services;
using JalveVex.VSIntegrator;
using Xunit;

namespace Security.Tests
{
	public class BrowserToolWindowTests
	{
		/// <summary>The tool window as Visual Studio creates it (examples/VsHost): the browser, and below it a splitter and the info grid once, where the package offers F1 help.</summary>
		[Theory]
		[InlineData(false, 1)]
		[InlineData(true, 3)]
		public void TheToolWindowShowsThePackagesBrowserAndAddsTheInfoZoneOnce(bool help, int controls)
		{
			SpicesIntegrator package = new SpicesIntegrator();
			if (help)
				((IServiceContainer)package).AddService(typeof(SVsHelpService), new SVsHelpService(keyword => { }));
			BrowserToolWindow window = new BrowserToolWindow { Package = package };
			window.OnToolWindowCreated();
			window.GetInfoGrid(true);
			window.InitInfoZone();
			Control panel = (Control)window.Window;
			Assert.Equal(controls, panel.Controls.Count);
			Assert.Same(package.AsmBrowserFactory.GetBrowser(false), panel.Controls[0]);
			Assert.Same(window, ((IServiceProvider)package).GetService(typeof(ISpakBrowserToolWindow)));
		}
	}
}

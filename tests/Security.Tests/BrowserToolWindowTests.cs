using System;
using System.Windows.Forms;
using JalveVex.VSIntegrator;
using Xunit;

namespace Security.Tests
{
	public class BrowserToolWindowTests
	{
		/// <summary>The tool window as Visual Studio creates it (examples/VsHost): the browser, and below it a splitter and the info grid once, the package offering F1 help.</summary>
		[Fact]
		public void TheToolWindowShowsThePackagesBrowserAndAddsTheInfoZoneOnce()
		{
			SpicesIntegrator package = new SpicesIntegrator();
			BrowserToolWindow window = new BrowserToolWindow { Package = package };
			window.OnToolWindowCreated();
			window.GetInfoGrid(true);
			window.InitInfoZone();
			Control panel = (Control)window.Window;
			Assert.Equal(3, panel.Controls.Count);
			Assert.Same(package.AsmBrowserFactory.GetBrowser(false), panel.Controls[0]);
			Assert.Same(window, ((IServiceProvider)package).GetService(typeof(ISpakBrowserToolWindow)));
		}
	}
}

/*
 * Hosts an assembly browser control from the owning package's browser factory inside a fill-docked
 * panel, and hands that panel to the host as the tool window's window. When the window is created
 * under a package of the expected type, it builds the browser, puts it in the panel, adds an info
 * grid with a splitter at the bottom, and registers itself as a service in the package. Disposal
 * removes that registration. Refresh and clear requests go to the package's browser factory.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JalveVex.VSIntegrator;
using System.Resources;
using JalveVex.Utils;
using System.ComponentModel.Design;
using JalveVex.Services;
using JalveVex.Windows.Forms;

namespace JalveVex.VSIntegrator
{
	/// <summary>
	/// This class implements the assembly browser tool window and hosts the browser control.
	/// </summary>
	[Guid("A5307306-0918-4afd-84DF-9EB04BD6B86D")]
	public class BrowserToolWindow : BaseToolWindowPane, ISpakBrowserToolWindow
	{
		/// <summary>
		/// Standard constructor for the tool window.
		/// </summary>
		public BrowserToolWindow() : base()
		{
		}

		private Panel m_panel;
		private AssemblyBrowser m_browser;
		private AdvGrid infoGrid;

		internal Panel Panel
		{
			get
			{
				// The panel is created on first use, so Window and OnToolWindowCreated share one
				// instance.
				if (m_panel == null)
				{
					m_panel = new Panel();
					m_panel.BorderStyle = BorderStyle.None;
					m_panel.Dock = DockStyle.Fill;
				}
				return m_panel;
			}
		}

		/// <summary>
		/// Clean-up the control on disposal request.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			SpicesIntegrator pkg = Package as SpicesIntegrator;
			if (pkg != null)
			{
				IServiceContainer serviceContainer = pkg as IServiceContainer;
				if (serviceContainer != null)
				{
					// This removal runs even when no browser was created and nothing was
					// registered.
					serviceContainer.RemoveService(typeof(ISpakBrowserToolWindow));
				}
			}

			base.Dispose(disposing);
		}

		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();
			Caption = "Assembly Browser";
			BitmapResourceID = 301;
			BitmapIndex = 5;

			var b = Package;

			SpicesIntegrator pkg = Package as SpicesIntegrator;
			if (pkg != null)
			{
				m_browser = CreateBrowser();
				if (m_browser != null)
				{
					// The browser must be in the panel before InitInfoZone runs, because that
					// method uses the browser's parent and does nothing while it is null.
					Panel.Controls.Add(m_browser);
					InitInfoZone();

					m_browser.Dock = DockStyle.Fill;
					IServiceContainer serviceContainer = pkg as IServiceContainer;
					if (serviceContainer != null)
					{
						// Registration happens only when a browser was obtained. The false
						// argument keeps the service from being promoted to parent containers.
						serviceContainer.AddService(typeof(ISpakBrowserToolWindow), this, false);
					}
				}
			}
		}

		public override System.Windows.Forms.IWin32Window Window
		{
			get
			{
				var p = Panel;
				return Panel;
			}
		}

		private AssemblyBrowser CreateBrowser()
		{
			try
			{
				SpicesIntegrator pkg = Package as SpicesIntegrator;
				AssemblyBrowser ret = pkg != null ? pkg.AsmBrowserFactory.GetBrowser(true) : null;
				if (ret != null)
				{
					// F1 help is hooked up only when the help service is available.
					if (GetService(typeof(SVsHelpService)) is SVsHelpService s)
						s.AddUserControlToF1Help(ret);
				}
				return ret;
			}
			catch (Exception)
			{
			}
			// Any exception while getting the browser ends here with null, leaving the panel
			// empty.
			return null;
		}


		public void InitInfoZone()
		{
			if (m_browser != null)
			{
				var g = m_browser.Parent;
				// The null check on infoGrid makes later calls do nothing once the grid exists.
				if (g != null && infoGrid == null)
				{
					var splitter = new Splitter();
					splitter.BorderStyle = BorderStyle.FixedSingle;
					splitter.Dock = DockStyle.Bottom;
					splitter.Height = 4;

					if (GetService(typeof(SVsHelpService)) is SVsHelpService s)
					{
						infoGrid = new AdvGrid();
						s.AddGridToF1Help(infoGrid);
					}
					// Without the help service, no grid is made and the splitter is dropped, so
					// GetInfoGrid returns null.
					if (infoGrid != null)
					{
						g.Controls.Add(splitter);
						infoGrid.Dock = DockStyle.Bottom;
						g.Controls.Add(infoGrid);
					}
				}
			}
		}

		public Control GetInfoGrid(bool resize)
		{
			if (infoGrid == null)
				InitInfoZone();
			if (infoGrid != null && resize)
			{
				var p = infoGrid.Parent;
				if (p != null)
				{
					// The grid gets a quarter of its parent's height, for example 200 for a parent
					// 800 high.
					infoGrid.Height = p.Height / 4;
				}
			}
			return infoGrid;
		}

		public override void RefreshContents()
		{
			SpicesIntegrator pkg = Package as SpicesIntegrator;
			if (pkg != null)
			{
				pkg.AsmBrowserFactory.ReWriteList();
			}
		}

		public override bool Enabled
		{
			get
			{
				// Reports disabled before the panel exists, rather than creating it.
				if (m_panel == null)
					return false;
				return m_panel.Enabled;
			}
			set
			{
				if (m_panel != null)
					m_panel.Enabled = value;
			}
		}

		public override void ClearContents()
		{
			SpicesIntegrator pkg = Package as SpicesIntegrator;
			if (pkg != null)
			{
				pkg.AsmBrowserFactory.ClearContents();
			}
		}

	}
}

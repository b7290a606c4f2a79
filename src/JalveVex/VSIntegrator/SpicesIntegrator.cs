using System.Collections;
using System.ComponentModel.Design;
using JalveVex.Services;
using Microsoft.VisualStudio.Shell;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.VSIntegrator
{
	/// <summary>
	/// The Visual Studio package: it owns the assembly browser that its tool window shows, and offers
	/// F1 help for its controls.
	/// </summary>
	public class SpicesIntegrator : Package
	{
		private readonly AsmBrowserFactory asmBrowserFactory = new AsmBrowserFactory();

		public SpicesIntegrator()
		{
			((IServiceContainer)this).AddService(typeof(SVsHelpService), new SVsHelpService(this));
		}

		public AsmBrowserFactory AsmBrowserFactory
		{
			get { return asmBrowserFactory; }
		}
	}

	/// <summary>
	/// Makes the package's one assembly browser and lists the open assemblies in it.
	/// </summary>
	public class AsmBrowserFactory
	{
		private AssemblyBrowser browser;

		public AssemblyBrowser GetBrowser(bool create)
		{
			if (browser == null && create)
			{
				browser = new AssemblyBrowser();
			}
			return browser;
		}

		/// <summary>
		/// Lists the open assemblies anew, collapsed; their children are read again when expanded.
		/// </summary>
		public void ReWriteList()
		{
			if (browser == null)
			{
				return;
			}
			ArrayList open = new ArrayList(browser.Rows.Items);
			browser.Rows.Items.Clear();
			foreach (NodeBase node in open)
			{
				BrowserNode assembly = node as BrowserNode;
				browser.Rows.Items.Add(assembly != null ? new BrowserNode(assembly.Item, browser, assembly.Text) : node);
			}
		}

		public void ClearContents()
		{
			if (browser != null)
			{
				browser.Rows.Items.Clear();
			}
		}
	}
}

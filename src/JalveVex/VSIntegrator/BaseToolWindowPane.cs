using System;
using Microsoft.VisualStudio.Shell;

namespace JalveVex.VSIntegrator
{
	/// <summary>
	/// The base of the package's tool windows: what the package asks of each of them.
	/// </summary>
	public abstract class BaseToolWindowPane : ToolWindowPane
	{
		public abstract void RefreshContents();

		public abstract void ClearContents();

		public abstract bool Enabled { get; set; }

		/// <summary>
		/// Also answers the services of the package, which Visual Studio reaches through the
		/// window's site: the site's COM provider can't be asked under Mono.
		/// </summary>
		protected override object GetService(Type serviceType)
		{
			IServiceProvider package = Package as IServiceProvider;
			return base.GetService(serviceType) ?? (package != null ? package.GetService(serviceType) : null);
		}
	}
}

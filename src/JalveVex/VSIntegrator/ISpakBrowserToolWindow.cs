using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace JalveVex.VSIntegrator
{
	/// <summary>
	/// The assembly browser tool window, as the package offers it to others: its info grid below
	/// the browser. A service is known by its Guid.
	/// </summary>
	[Guid("29bbe970-a733-48e3-8309-d56871c96336")]
	public interface ISpakBrowserToolWindow
	{
		void InitInfoZone();

		Control GetInfoGrid(bool resize);
	}
}

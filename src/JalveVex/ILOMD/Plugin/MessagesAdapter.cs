using Microsoft.VisualStudio.Shell.Interop;

namespace JalveVex.ILOMD.Plugin
{
	/// <summary>
	/// The base of the messages that go to a Visual Studio output pane: holds the pane.
	/// </summary>
	public abstract class MessagesAdapter
	{
		protected IVsOutputWindowPane pane;
	}
}

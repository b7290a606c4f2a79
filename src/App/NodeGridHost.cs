/*
 * Hosts the find-results grid as a panel whose Id is a GUID read once per type from
 * ResourceLookup. The constructor keeps the service provider, builds the controls, then routes
 * node double-clicks to ShowResult and grid key presses to OnGridKeyDown. HideWindow asks the
 * notification service to hide this panel by its Id.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JalveVex.Windows.Forms;

namespace App
{
	/// <summary>
	/// Find results user control
	/// </summary>
	public partial class NodeGridHost : UserControl, IGuidProvider
	{
		static NodeGridHost()
		{
			_explorerFindResultsWindow = new Guid((string)ResourceLookup.GetFindResultsWindowGuid());
		}
		#region IGuidProvider implementation
		public Guid Id { get { return _explorerFindResultsWindow; } }
		#endregion

		#region Constructor/Dispose

		public NodeGridHost(IServiceProvider serviceProvider)
		{
			//
			// Required for Windows Form Designer support
			//
			_service = serviceProvider;
			InitializeComponent();
			// The handlers are attached after InitializeComponent, because _findGrid is read here.
			_findGrid.NodeDblClick += ShowResult;
			_findGrid.KeyDown += OnGridKeyDown;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		private void HideWindow()
		{
			IServiceProvider serviceProvider = _service;
			INotificationService notificationService = serviceProvider.GetService(typeof(INotificationService)) as INotificationService;
			// Without a registered notification service, the call does nothing.
			if (notificationService != null)
			{
				notificationService.Hide(Id);
			}
		}
	}
}

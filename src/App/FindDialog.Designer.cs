using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace App
{
	public partial class FindDialog
	{
		private static readonly Guid _explorerFindWindow;
		private IContainer components;
		private Label _searchString;
		private TextBox _searchStringEdit;
		private CheckBox _ignoreCase;
		private CheckBox _wholeWords;
		private GroupBox _directionGrp;
		private RadioButton _up;
		private RadioButton _down;
		private Button _find;
		private Control _control;
		private IServiceProvider _toolService;
	}
}

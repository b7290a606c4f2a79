/*
 * Modal form that asks the user for an assembly's file path. ResolveWithPrompt puts the searched
 * name in MessageLabel, shows the form, and after OK reads SelectedPath and the RememberCheckBox
 * state. When the form is created, its position is restored from StartupInitializer's saved window
 * settings.
 */
using System.Windows.Forms;

namespace App.Shared
{
    /// <summary>
    /// окно запроса пути к сборке
    /// </summary>
    internal partial class PathPromptDialog : System.Windows.Forms.Form
    {
		#region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.Label MessageLabel;
		private System.ComponentModel.Container components = null;
		internal string SelectedPath;
		private System.Windows.Forms.Button btnFind;
		internal System.Windows.Forms.CheckBox RememberCheckBox;
		private System.Windows.Forms.Label label1;
		public PathPromptDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// Runs after the base call, so the form is already created when it is placed.
			StartupInitializer.PlaceWindow( this, StartupInitializer.WindowSettings );
		}
    }
}

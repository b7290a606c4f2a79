using System;
using System.Windows.Forms;

namespace Dialogs
{
	/// <summary>Edits an object's properties in a property grid; the edits apply as they are made.</summary>
	internal class PropertiesDialog : Form
	{
		public PropertiesDialog(object target)
		{
			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.SelectedObject = target;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = ok.Height + 8;
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(grid);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			Size = new System.Drawing.Size(420, 460);
			StartPosition = FormStartPosition.CenterParent;
		}
	}

	internal static class ErrorDialog
	{
		public static void Show(Exception ex)
		{
			MessageBox.Show(ex.Message + Environment.NewLine + Core.ExceptionHelper.GetStackTrace(ex), ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}

using System;
using System.Windows.Forms;

namespace Dialogs
{
	/// <summary>
	/// Edits an object's properties in a property grid; the edits apply as they are made. With
	/// cancellable, the caller undoes them on Cancel; else one Close button (and Esc) closes it.
	/// </summary>
	internal class PropertiesDialog : Form
	{
		public PropertiesDialog(object target, bool cancellable)
		{
			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.SelectedObject = target;
			Button ok = new Button();
			ok.Text = cancellable ? "OK" : "Close";
			ok.DialogResult = DialogResult.OK;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = ok.Height + 8;
			CancelButton = ok;
			if (cancellable)
			{
				Button cancel = new Button();
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				buttons.Controls.Add(cancel);
				CancelButton = cancel;
			}
			buttons.Controls.Add(ok);
			Controls.Add(grid);
			Controls.Add(buttons);
			AcceptButton = ok;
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

using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Shared
{
	internal partial class PathPromptDialog
	{
		private void InitializeComponent()
		{
			label1 = new Label { Text = "The assembly was not found. Point at its file:", Location = new Point(8, 8), AutoSize = true };
			MessageLabel = new Label { Location = new Point(8, 28), Size = new Size(456, 34) };
			RememberCheckBox = new CheckBox { Text = "Do not ask again", Location = new Point(8, 70), AutoSize = true };
			btnFind = new Button { Text = "Browse...", Location = new Point(224, 66) };
			btnFind.Click += btnFind_Click;
			btnOk = new Button { Text = "OK", Location = new Point(308, 66), DialogResult = DialogResult.OK, Enabled = false };
			btnCancel = new Button { Text = "Cancel", Location = new Point(392, 66), DialogResult = DialogResult.Cancel };
			Text = TextConstants.dialog_title;
			ClientSize = new Size(472, 100);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			AcceptButton = btnOk;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { label1, MessageLabel, RememberCheckBox, btnFind, btnOk, btnCancel });
		}

		/// <summary>Picks the file; OK is open once a file is chosen.</summary>
		private void btnFind_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Assemblies (*.dll;*.exe)|*.dll;*.exe|All files (*.*)|*.*" })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					SelectedPath = dialog.FileName;
					MessageLabel.Text = SelectedPath;
					btnOk.Enabled = true;
				}
			}
		}
	}
}

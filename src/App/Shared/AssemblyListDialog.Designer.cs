using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace App.Shared
{
	public partial class AssemblyListDialog
	{
		private List<string> files;

		/// <summary>
		/// Lets the user pick one of the files found for a reference; null when the dialog is
		/// cancelled. "Do not ask again" tells senior not to ask again.
		/// </summary>
		public static string SelectFile(List<string> paths, IAssemblyInfo senior)
		{
			using (AssemblyListDialog dialog = new AssemblyListDialog(false))
			{
				dialog.files = paths;
				dialog.PopulateListView();
				if (dialog.ShowDialog() != DialogResult.OK || dialog.lstClass.SelectedItems.Count == 0)
				{
					return null;
				}
				if (dialog.doNotAsk.Checked && senior != null)
				{
					senior.Mode |= AssemblyOptions.DoNotAsk;
				}
				// The caller keeps the pick in the cache, which is saved with it.
				AssemblyNameCache.HasChanges = true;
				return dialog.lstClass.SelectedItems[0].SubItems[dialog.slow ? 2 : 3].Text;
			}
		}

		/// <summary>One row a file: name, version, product (not in slow mode) and path.</summary>
		private void PopulateListView()
		{
			lstClass.Items.Clear();
			if (files == null)
			{
				return;
			}
			foreach (string file in files)
			{
				AssemblyName name = AssemblyName.GetAssemblyName(file);
				ListViewItem item = new ListViewItem(name.Name);
				item.SubItems.Add(name.Version != null ? name.Version.ToString() : string.Empty);
				if (!slow)
				{
					item.SubItems.Add(FileVersionInfo.GetVersionInfo(file).ProductName ?? string.Empty);
				}
				item.SubItems.Add(file);
				lstClass.Items.Add(item);
			}
			if (lstClass.Items.Count > 0)
			{
				lstClass.Items[0].Selected = true;
			}
		}

		private void initializeFormComponent()
		{
			components = new System.ComponentModel.Container();
			lstClass = new ListView { Location = new Point(8, 8), Size = new Size(560, 200), View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false, Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
			colName = new ColumnHeader { Text = text[0], Width = 140 };
			colVersion = new ColumnHeader { Text = text[1], Width = 80 };
			colPath = new ColumnHeader { Text = text[3], Width = slow ? 330 : 220 };
			lstClass.Columns.AddRange(slow ? new ColumnHeader[] { colName, colVersion, colPath } : new ColumnHeader[] { colName, colVersion, new ColumnHeader { Text = text[2], Width = 110 }, colPath });
			lstClass.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };
			doNotAsk = new CheckBox { Text = "Do not ask again", Location = new Point(8, 218), AutoSize = true, Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
			btnCopy = new Button { Text = "Copy", Location = new Point(326, 214), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			btnCopy.Click += btnCopy_Click;
			btnOk = new Button { Text = "OK", Location = new Point(410, 214), DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			btnCancel = new Button { Text = "Cancel", Location = new Point(494, 214), DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			Text = TextConstants.dialog_title;
			ClientSize = new Size(576, 248);
			StartPosition = FormStartPosition.CenterScreen;
			AcceptButton = btnOk;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { lstClass, doNotAsk, btnCopy, btnOk, btnCancel });
		}
	}
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The main window: the host of the parts. It holds the browser area, the document area and
	/// the messages pane, and answers the services the parts ask for.
	/// </summary>
	public class MainForm : Form, IServiceProvider
	{
		private readonly string[] filesToOpen;
		private readonly Panel browserArea = new Panel();
		private readonly TabControl documents = new TabControl();
		private readonly MessagesPane messages = new MessagesPane();

		public MainForm(string[] files)
		{
			filesToOpen = files ?? new string[0];
			Text = "Security";
			Size = new Size(1000, 700);

			var menu = new MenuStrip();
			var file = new ToolStripMenuItem("&File");
			file.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, OnOpen, Keys.Control | Keys.O));
			file.DropDownItems.Add(new ToolStripSeparator());
			file.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, (s, e) => Close()));
			menu.Items.Add(file);

			var right = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
			documents.Dock = DockStyle.Fill;
			messages.Dock = DockStyle.Fill;
			right.Panel1.Controls.Add(documents);
			right.Panel2.Controls.Add(messages);

			var main = new SplitContainer { Dock = DockStyle.Fill };
			browserArea.Dock = DockStyle.Fill;
			main.Panel1.Controls.Add(browserArea);
			main.Panel2.Controls.Add(right);

			Controls.Add(main);
			Controls.Add(menu);
			MainMenuStrip = menu;
			Load += (s, e) => { main.SplitterDistance = 320; right.SplitterDistance = right.Height * 2 / 3; OpenFiles(filesToOpen); };
		}

		/// <summary>The assemblies named on the command line, opened once the browser is there.</summary>
		public string[] FilesToOpen { get { return filesToOpen; } }

		public MessagesPane Messages { get { return messages; } }

		public TabControl Documents { get { return documents; } }

		private void OnOpen(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog { Filter = "Assemblies (*.dll;*.exe)|*.dll;*.exe|All files (*.*)|*.*", Multiselect = true })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenFiles(dialog.FileNames);
			}
		}

		public void OpenFiles(string[] files)
		{
			foreach (string path in files)
				messages.AddLine(path);
		}

		public object GetService(Type serviceType)
		{
			return serviceType.IsInstanceOfType(this) ? this : null;
		}
	}
}

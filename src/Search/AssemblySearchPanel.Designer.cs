using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using App;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Grids;

namespace Search
{
	/// <summary>
	/// The assembly search panel: the text to look for, whole name and member options, and the
	/// grid of hits; a hit double-clicked (or Return) selects its node in the browser.
	/// </summary>
	public partial class AssemblySearchPanel
	{
		private static readonly Guid windowGuid;
		private readonly IServiceProvider _sp;
		private IContainer components;
		private TextBox mBrowserResult;
		private Button mFindNext;
		private CheckBox chWholeName;
		private CheckBox chMembers;
		private AdvGrid fGrid;
		private Hashtable htConnections;
		private bool navigating;

		public Guid Id { get { return windowGuid; } }

		/// <summary>Hides the panel by its Id.</summary>
		public void Close()
		{
			INotificationService notificationService = _sp.GetService(typeof(INotificationService)) as INotificationService;
			if (notificationService != null)
			{
				notificationService.Hide(Id);
			}
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.mBrowserResult = new TextBox();
			this.mFindNext = new Button();
			this.chWholeName = new CheckBox();
			this.chMembers = new CheckBox();
			this.fGrid = new AdvGrid();
			Panel top = new Panel();
			top.Dock = DockStyle.Top;
			top.Size = new System.Drawing.Size(320, 52);
			top.TabIndex = 0;
			this.mBrowserResult.Location = new System.Drawing.Point(4, 4);
			this.mBrowserResult.Width = 220;
			this.mBrowserResult.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.mBrowserResult.Name = "mBrowserResult";
			this.mBrowserResult.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Return)
				{
					ExecuteFindSmthg(mBrowserResult.Text, chWholeName.Checked, chMembers.Checked);
					e.Handled = e.SuppressKeyPress = true;
				}
				else if (e.KeyCode == Keys.Escape)
				{
					Close();
				}
			};
			this.mFindNext.Text = "Search";
			this.mFindNext.Name = "mFindNext";
			this.mFindNext.Location = new System.Drawing.Point(230, 2);
			this.mFindNext.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.mFindNext.Click += delegate { ExecuteFindSmthg(mBrowserResult.Text, chWholeName.Checked, chMembers.Checked); };
			this.chWholeName.Text = "Whole name";
			this.chWholeName.Name = "chWholeName";
			this.chWholeName.Location = new System.Drawing.Point(4, 28);
			this.chWholeName.AutoSize = true;
			this.chMembers.Text = "Members too";
			this.chMembers.Name = "chMembers";
			this.chMembers.Checked = true;
			this.chMembers.Location = new System.Drawing.Point(120, 28);
			this.chMembers.AutoSize = true;
			top.Controls.Add(this.mBrowserResult);
			top.Controls.Add(this.mFindNext);
			top.Controls.Add(this.chWholeName);
			top.Controls.Add(this.chMembers);
			this.fGrid.Dock = DockStyle.Fill;
			this.fGrid.Name = "fGrid";
			this.fGrid.TabIndex = 1;
			this.fGrid.Options = GridOptions.ShowHorzLines | GridOptions.ShowVertLines | GridOptions.RowSelect;
			foreach (string field in GridUtils.GetEditors())
			{
				this.fGrid.Columns.Items.Add(new Column(field, field) { Width = field == "Name" ? 120 : 150 });
			}
			this.Controls.Add(this.fGrid);
			this.Controls.Add(top);
			this.Name = "AssemblySearchPanel";
			this.Size = new System.Drawing.Size(320, 240);
		}
	}
}

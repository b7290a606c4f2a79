/*
 * Hosts an AssemblyBrowser grid with checkboxes in a panel, next to OK and Cancel buttons that set
 * DialogResult. Checking a node loads its subtree and applies the same state to all of it.
 * GetCheckedTypes then groups the member descriptors of checked type nodes by declaring type and
 * member name.
 */
#region Using directives

using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using JalveVex.Windows.Forms;

#endregion

namespace App
{
	internal class SelectionDialog:Form
	{
		
		private Button okButton;
		private Button cancelButton;
		private Panel panel1;
		internal TextBox InfoTextBox;
		private System.ComponentModel.Container components = null;
		private JalveVex.Windows.Forms.AssemblyBrowser browser;
		/// <summary>
		/// Set while OnCheckAssemblies runs, so check changes it makes on child nodes are not
		/// handled again.
		/// </summary>
		private bool CheckFireLock;

		public SelectionDialog() 
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.InfoTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.BackColor = System.Drawing.SystemColors.Info;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okButton.Location = new System.Drawing.Point(376, 48);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 32);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.BackColor = System.Drawing.SystemColors.Info;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.Location = new System.Drawing.Point(376, 88);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 32);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.panel1.Location = new System.Drawing.Point(8, 48);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(360, 280);
			this.panel1.TabIndex = 2;
			// 
			// InfoTextBox
			// 
			this.InfoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.InfoTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.InfoTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.InfoTextBox.Location = new System.Drawing.Point(8, 8);
			this.InfoTextBox.Multiline = true;
			this.InfoTextBox.Name = "AssemblyName";
			this.InfoTextBox.ReadOnly = true;
			this.InfoTextBox.Size = new System.Drawing.Size(456, 32);
			this.InfoTextBox.TabIndex = 3;
			this.InfoTextBox.Text = "";
			// 
			// SelectionDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(472, 340);
			this.Controls.Add(this.InfoTextBox);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "ResourceLoader";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ResourceLoader";
			this.ResumeLayout(false);
		}
		#endregion

		internal JalveVex.Windows.Forms.AssemblyBrowser Browser
		{
			get
			{
				return browser;
			}
			set
			{
				// Unhooks the old browser before replacing it. Clearing the panel removes the old
				// control, and a null value leaves the panel empty.
				if (browser != null) 
					((FlyGrid)browser).NodeCheckedChange -=new JalveVex.Windows.Forms.NodeHandler(OnCheckAssemblies);
				panel1.Controls.Clear();
				browser = value;
				if (browser != null )
				{
					// Checkboxes are shown only when the first column is a HierachyColumn.
					JalveVex.Windows.Forms.Grids.HierachyColumn col = ((FlyGrid)browser).Columns.Items[0] as JalveVex.Windows.Forms.Grids.HierachyColumn;
					if (col != null)
						col.ShowCheckBoxes = true;
					browser.DisplayOptions = JalveVex.Windows.Forms.DisplayOptions.Assemblies|JalveVex.Windows.Forms.DisplayOptions.AllTypes|JalveVex.Windows.Forms.DisplayOptions.MemberTypes|JalveVex.Windows.Forms.DisplayOptions.AllMembers|JalveVex.Windows.Forms.DisplayOptions.ResourceTypes;
					((Control)browser).Dock = DockStyle.Fill;
					((FlyGrid)browser).NodeCheckedChange += new JalveVex.Windows.Forms.NodeHandler(OnCheckAssemblies);
					panel1.Controls.Add(browser);
				}
			}
		}

		private void OnCheckAssemblies(object o, JalveVex.Windows.Forms.Data.NodeBase node)
		{
			// Only BrowserNode nodes are handled. The wait cursor and BeginUpdate cover the whole
			// subtree update.
			if (!CheckFireLock)
			{
				CheckFireLock = true;
				try
				{
					JalveVex.Windows.Forms.AssemblyBrowser grid= o as JalveVex.Windows.Forms.AssemblyBrowser;
					BrowserNode bnode = node as BrowserNode;
					if (bnode != null)
					{
						((Control)grid).Cursor = Cursors.WaitCursor;
						Application.DoEvents();
						grid.BeginUpdate();
						try
						{
							// Populates a collapsed expandable node first, so its Items holds the
							// children to update.
							if (bnode.IsExpandable(this.Browser) && (!bnode.Expanded))
							{
								bnode.Populate();
							}
							CheckAssemblies(bnode.Items, node.Checked);
						}
						finally
						{
							grid.EndUpdate();
							((Control)grid).Cursor = Cursors.Default;
						}
					}
				}
				finally
				{
					CheckFireLock = false;
				}
			}
		}
		/// <summary>
		/// Sets value on every descendant and calls Populate on each, so unloaded children are
		/// created and reached.
		/// </summary>
		private void CheckAssemblies(JalveVex.Collections.NodeCollection nodes, bool value)
		{
			foreach(BrowserNode node in nodes)
			{
				node.Checked =value;
				node.Populate();
				if (node.Items.Count>0)
				{
					CheckAssemblies(node.Items, value);
				}
			}
		}
		/// <summary>
		/// Files each checked TypeNode's MemberDescriptor under types[declaring type's
		/// assembly-qualified name][member name], as an ArrayList. A null member name uses "".
		/// </summary>
		private void CollectTypes(JalveVex.Collections.NodeCollection nodes, Hashtable types)
		{
			foreach(BrowserNode node in nodes)
			{
				TypeNode no =node as TypeNode;
				if (no!=null && no.Checked)
				{
					MemberDescriptor md = no.ConnectedTo as MemberDescriptor;
					if (md != null)
					{
						// Skips a nested member whose parent TypeNode is checked. The continue
						// also skips the recursion below, so that node's children are not visited.
						if (md.IsNestedMember)
						{
							TypeNode pa = no.Parent as TypeNode;
							if (pa != null && pa.Checked)
								continue;
						}
						string outer =md.DeclaringType.AssemblyQualifiedName;
						Hashtable typeMembers=types[outer] as Hashtable;
						if(typeMembers==null)
						{
							typeMembers = new Hashtable();
							types[outer]=typeMembers;
						}
						string resource =md.MemberName;
						if (resource==null)
						   resource= string.Empty;
						ArrayList keys = typeMembers[resource] as ArrayList;
						if (keys==null)
						{
							keys=new ArrayList();
							typeMembers[resource]=keys;
						}
						keys.Add(md);
					}
				}
				CollectTypes(node.Items, types);
			}
		}
		/// <summary>
		/// Any exception is swallowed, and the groups gathered so far are returned.
		/// </summary>
		internal Hashtable GetCheckedTypes()
		{
			Hashtable types=new Hashtable();
			try
			{
				CollectTypes(((FlyGrid)this.Browser).Rows.Items,types);
			}
			catch
			{
			}
			return types;
		}
	}
}

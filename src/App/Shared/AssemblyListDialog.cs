/*
 * Form that lists candidate assemblies and lets the user copy one entry's details. The constructor
 * fills the caption array, then builds the controls, then fills the list, in that order. The slow
 * flag selects one of two column layouts: the slow layout has no product column, so the path sits
 * at index 2 instead of 3.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.XPath;
using System.Reflection;

namespace App.Shared
{
	/// <summary>
	/// окно выбора одной из найденных сборок
	/// </summary>
	public partial class AssemblyListDialog : System.Windows.Forms.Form
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ListView lstClass;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colVersion;
		private System.Windows.Forms.ColumnHeader colPath;
		private System.Windows.Forms.Button btnCopy;
		private System.Windows.Forms.CheckBox doNotAsk;
		private readonly bool slow;
		private string[] text;

		public AssemblyListDialog( bool slow )
		{
			// Column captions, indexed by the numbers in btnCopy_Click's format calls.
			text = new string[] 
				{
					TextConstants.DEFAULT_colName		//0
					,TextConstants.AssemblyName_Version	//1
					,TextConstants.DEFAULT_colProduct	//2
					,TextConstants.DEFAULT_colPath	//3
					,TextConstants.DEFAULT_colToken	//4
				};
			this.slow = slow;
			// Controls must exist before PopulateListView fills lstClass.
			initializeFormComponent();
			PopulateListView();
		}

		/// <summary>
		/// событие Copy
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCopy_Click( object sender, System.EventArgs e )
		{
			System.Windows.Forms.ListView.SelectedListViewItemCollection indecesCollect = lstClass.SelectedItems;
			if( indecesCollect != null && indecesCollect.Count > 0 )
			{
				System.Windows.Forms.ListViewItem lvitem = indecesCollect[ 0 ];
				// Reads the selected row's path column and takes the assembly's full name from
				// that file's metadata.
				AssemblyName ain = AssemblyName.GetAssemblyName( lvitem.SubItems[ slow ? 2 : 3 ].Text );
				// The slow text uses captions 0, 1, 3 and 4 with three row values; the fast text
				// uses all five captions with four row values; both end with the full name.
				Clipboard.SetText( slow ?
					 string.Format( TextConstants.option_txt_slow, text[ 0 ], lvitem.SubItems[ 0 ].Text, text[ 1 ], lvitem.SubItems[ 1 ].Text, text[ 3 ], lvitem.SubItems[ 2 ].Text, text[ 4 ], ain.FullName ) :
					 string.Format( TextConstants.option_txt_fast, text[ 0 ], lvitem.SubItems[ 0 ].Text, text[ 1 ], lvitem.SubItems[ 1 ].Text, text[ 2 ], lvitem.SubItems[ 2 ].Text, text[ 3 ], lvitem.SubItems[ 3 ].Text, text[ 4 ], ain.FullName ) );
			}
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

		/// <summary>
		/// Signature for showing a package list with an owner window, so the call can be marshalled
		/// through Control.Invoke.
		/// </summary>
		internal delegate DialogResult PackageSelectHandler( List<AssemblyLocator.PackageInfo> pkgs, IAssemblyInfo asmnameSvc, IWin32Window owner );

		/// <summary>
		/// Numbers the five list columns from 0 to 4.
		/// </summary>
		private enum AssemblyColumn
		{
			Name = 0,
			Version = 1,
			Culture = 2,
			Location = 3,
			PublicKeyToken = 4,
		}
	}
}

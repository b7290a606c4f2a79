/*
 * Shows assembly-browser search results in a grid and jumps back to a chosen result.
 * ExecuteFindSmthg gets the IBrowserSelection service, asks NodeSearcher for matching browser
 * nodes and hands them to MFindAllSelection. MFindAllSelection rebuilds the grid rows and records
 * in htConnections which BrowserNode each row came from. A double-click or Return on a row reads
 * that map, finds the node again in its browser by its MemberDescriptor and selects it there.
 * Escape calls Close.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Windows.Forms.Design;
using System.Resources;
using System.ComponentModel.Design;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Data;

using JalveVex.ILOMD;
using App;
using App.Resources;

namespace Search
{
	public partial class AssemblySearchPanel : UserControl, ISearchHost
	{
		public AssemblySearchPanel( IServiceProvider sp )
            {
              // The service provider is kept for later lookups such as the IBrowserSelection query
              // in ExecuteFindSmthg.
              _sp = sp;
              InitializeComponent();
              // The double-click handler is attached here once; MFindAllSelection detaches it and
              // attaches it again around each refill of the grid.
              fGrid.NodeDblClick += new NodeClickHandler(grBrowser_NodeDoubleClick);
              fGrid.KeyDown += new KeyEventHandler(rtbBrowser_KeyPress);
            }

        protected override void Dispose( bool disposing )
        {
          if( disposing )
          {
              if (components != null)
              {
                  components.Dispose();
              }
          }
          base.Dispose( disposing );
        }

        /// <summary>
        /// The node is re-resolved through NodeSearcher.SearchNode because only the stored
        /// BrowserNode's browser and MemberDescriptor are reused. The grid is disabled and
        /// navigating is set while the jump runs, and the finally block restores both and the
        /// cursor even if the lookup throws.
        /// </summary>
        private void grBrowser_NodeDoubleClick( object sender, NodeBase node, Column column )
        {
             Cursor = Cursors.WaitCursor;
             navigating = true;
             try
             {
               fGrid.Enabled = false;
               // node is null when Return is pressed with no selected row, and htConnections stays
               // null until the first search has filled the grid.
               if (node != null && htConnections != null && htConnections.Contains(node))
               {
                   BrowserNode target = htConnections[node] as BrowserNode;
                   if (target != null && target.AssemblyBrowser != null)
                   {
                       // The cast holds because MFindAllSelection stores only nodes whose
                       // ConnectedTo is a MemberDescriptor; the search can return null, which the
                       // next check covers.
                       target = NodeSearcher.SearchNode(target.AssemblyBrowser, (MemberDescriptor)target.ConnectedTo);
                   }
                   if (target != null && target.AssemblyBrowser != null)
                   {
                       target.AssemblyBrowser.Focus();
                       target.AssemblyBrowser.Selected = target;
                   }
               }
             }
             finally
             {
               fGrid.Enabled = true;
               navigating = false;
               Cursor = Cursors.Default;
             }
        }
      /// <summary>
      /// Replaces every grid row with one row per result node and rebuilds htConnections to match,
      /// so no old row can point at a node from a previous search.
      /// </summary>
      private void MFindAllSelection(BrowserNode[] nodes)
      {
          // Removing with a new delegate works because delegates compare equal when target and
          // method match; the handler stays off until EndInit has run.
          this.fGrid.NodeDblClick -= new NodeClickHandler(grBrowser_NodeDoubleClick);
          this.fGrid.BeginInit();
          try
          {
              GridUtils.SetReadOnly(fGrid, true);
              fGrid.Rows.Items.Clear();
              if (htConnections == null)
              {
                  htConnections = new Hashtable();
              }
              htConnections.Clear();

              // lId is an out value that FillTexts overwrites for each row before it is passed to
              // TreeViewNode.
              int lId = 0;
              foreach (BrowserNode selectNode in nodes)
              {
                  object obj = selectNode.ConnectedTo;
                  // Only nodes connected to a MemberDescriptor (types and members) get a row; all
                  // other nodes are left out.
                  if (obj is MemberDescriptor)
                  {
                      // One text slot per grid column, filled by FillTexts from the descriptor.
                      string[] txts = new string[fGrid.Columns.Items.Count];
                      GridUtils.FillTexts(obj, GridUtils.GetEditors(), txts, out lId);
                      TreeViewNode t = new TreeViewNode(txts, lId);
                      // The row object is the key, so the double-click handler can get back from a
                      // clicked row to its BrowserNode.
                      htConnections[t] = selectNode;
                      fGrid.Rows.Items.Add(t);
                  }
              }
          }
          finally
          {
              this.fGrid.EndInit();
              this.fGrid.NodeDblClick += new NodeClickHandler(grBrowser_NodeDoubleClick);
          }
      }

      /// <summary>
      /// Null or empty text returns at once and leaves the previous results in the grid. mode and
      /// inNames are only passed on to NodeSearcher.SearchForNodes. If the service is missing, the
      /// grid is not touched, but the result grid still gets focus.
      /// </summary>
      private void ExecuteFindSmthg(String text, Boolean mode, Boolean inNames)
      {
              if (text == null || text == String.Empty)
              {
                  return;
              }

              Cursor = Cursors.WaitCursor;
              mFindNext.Enabled = false;
              // mBrowserResult follows mFindNext, so both are disabled while the search runs and
              // both are enabled again in the finally block.
              mBrowserResult.Enabled = mFindNext.Enabled;
              try
              {
                IBrowserSelection browserService = _sp.GetService(typeof(IBrowserSelection)) as IBrowserSelection;
                if (browserService != null)
                {
                    BrowserNode[] nodes = NodeSearcher.SearchForNodes(browserService.GetBrowser() as AssemblyBrowser, text, mode, inNames);
                    MFindAllSelection(nodes);
                }
                mBrowserResult.Focus();
              }
              finally
              {
                mFindNext.Enabled = true;
                mBrowserResult.Enabled = mFindNext.Enabled;
                Cursor = Cursors.Default;
              }
            }

    #region Grid Events

        /// <summary>
        /// Fires when a key is pressed in the result grid
        /// </summary>
        private void rtbBrowser_KeyPress( object sender, KeyEventArgs e )
        {
          if(e.KeyCode == Keys.Return )
          {
            // Return reuses the double-click path with the first column; a null fGrid.Selected is
            // caught by the node check there.
            grBrowser_NodeDoubleClick(this, fGrid.Selected, fGrid.Columns.Items[0]);
            e.Handled = true;
            return;
          }
          if(e.KeyCode == Keys.Escape )
          {
            Close();
            e.Handled = true;
          }
        }
    #endregion

        /// <summary>
        /// The window Guid is parsed once per type from the string table when the class is first
        /// used.
        /// </summary>
        static AssemblySearchPanel()
        {
            windowGuid = new Guid((string)StringTable.AssemblySearchPanelGuid());
        }

    }
}

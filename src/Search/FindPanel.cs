/*
 * Implements a find dialog for one target control that is given at construction. The constructor
 * can prefill the search box from that control's selection or caret text. Find_Sm, reached from a
 * button or from Return, picks the Find overload that matches the control's type. The RichTextBox,
 * ListView, grid and SyntaxEdit overloads read the same options: direction from rbDown or rbUp,
 * whole word from chWw and match case from chMc. When nothing is found they call
 * Alerts.ShowAncident. Escape asks the IDialogService to activate the document window again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Resources;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using JalveVex.Windows.Forms;
using QWhale.Editor;
using QWhale.Editor.TextSource;
using JalveVex.Collections;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

using JalveVex.ILOMD;


namespace Search
{
	public partial class FindPanel : UserControl, ISearchHost
    {
      /// <summary>
      /// Builds only the designer controls; the working constructor chains to this one and then
      /// sets the target.
      /// </summary>
      public FindPanel()
        {
          InitializeComponent();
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
      /// The target control and service provider are stored before any search can run, because
      /// every Find path and the Escape handler read them.
      /// </summary>
      public FindPanel( IServiceProvider sp, Control control )
        : this()
        {
          _control = control;
          _sp = sp;
          if( _control is RichTextBox )
            {
              RichTextBox rtb = _control as RichTextBox;
              // Only a non-empty RichTextBox selection is copied; otherwise the box keeps its
              // designer text.
              if (rtb.SelectedText != null && rtb.SelectedText.Length > 0)
                  txFind.Text = rtb.SelectedText;
            }
          if( _control is SyntaxDocument )
          {
            // If the as-cast does not yield a SyntaxEdit, the box is left unchanged.
            SyntaxEdit se = _control as SyntaxEdit;
            if( se != null )
            {
              if( se.Selection.SelectedText != string.Empty )
              {
                txFind.Text = se.Selection.SelectedText;
              }
              else
              {
                // Point.Empty, the position (0,0), counts as no caret, so text at the very start
                // is not picked up this way.
                Point pos = se.Position;
                if( pos != Point.Empty )
                  txFind.Text = se.Lines.GetTextAt(pos);
              }
            }
          }
        }

      /// <summary>
      /// Searching down starts right after the selection, for example SelectionStart 10 and
      /// SelectionLength 3 give 13. Searching up starts one before it, at 9, with Reverse set. If
      /// that finds nothing and pos is above 0, the search runs once more from 0 with the same
      /// options before the alert is shown. Empty text does nothing.
      /// </summary>
      private void Find( string txt, RichTextBox rtb )
        {
          if( txt != string.Empty )
            {
              int pos = -1;
              // HideSelection false keeps the found text highlighted while focus stays in this
              // panel.
              rtb.HideSelection = false;
              RichTextBoxFinds options = RichTextBoxFinds.None;
              if (rbDown.Checked == true)
              {
                  pos = rtb.SelectionStart + rtb.SelectionLength;
              }
              else
              {
                  options |= RichTextBoxFinds.Reverse;
                  // With SelectionStart 0 this gives -1, FindFrom returns -1 for a negative start,
                  // and because pos is not above 0 the alert follows without a retry.
                  pos = rtb.SelectionStart - 1;
              }


              if( chWw.Checked == true )
                  options |= RichTextBoxFinds.WholeWord;
              if( chMc.Checked == true )
                  options |= RichTextBoxFinds.MatchCase;

              int startIndex = FindFrom( txt, rtb, pos, options );
              if( startIndex != -1 )
                {
                  rtb.Select( startIndex, txt.Length );
                }
              else
                  if( pos > 0 )
                  {
                  startIndex = FindFrom(txt, rtb, 0, options);
                  if (startIndex != -1)
                      rtb.Select(startIndex, txt.Length);
                  else
                      Alerts.ShowAncident(Alerts.ST_ALERT);
                  }
              else
                  Alerts.ShowAncident(Alerts.ST_ALERT);
            }
        }

      /// <summary>
      /// Only one branch can apply to a given control; a control of any other type is ignored.
      /// </summary>
      private void Find_Sm( object sender, EventArgs eventargs )
        {
          // Find the next match in the target control
          if (_control is RichTextBox)
          {
              Find(txFind.Text, _control as RichTextBox);
          }

          if (_control is SyntaxDocument)
          {
              Find(txFind.Text, _control as SyntaxDocument);
              return;
          }
          if (_control is ListView)
          {
              Find(txFind.Text, _control as ListView);
              return;
          }

          if (_control is AdvGrid)
          {
              Find(txFind.Text, _control as AdvGrid);
          }
        }

      /// <summary>
      /// Starts from the row after the selected one, or the row before it when searching up. With
      /// no selection it starts from the last row (up) or the first row (down). Only visible
      /// columns are compared. Whole word means the whole cell text equals the search text;
      /// otherwise any substring match counts. When the walk reaches fstItem a second time the
      /// alert is shown; if the neighbour lookup yields null, the loop ends without an alert.
      /// </summary>
      private void Find(string text, FlyGrid rtb)
      {
          String strLocalItem = null;
          if (chMc.Checked == false)
          {
              // Without match case, both the search text and each cell text are lowercased, so the
              // comparison ignores case.
              text = text.ToLower();
          }

          if (rtb.Rows.Items.Count > 0)
          {
              bool isPossibleSearch = true;
              NodeBase fstItem = rtb.Selected != null ? rtb.Selected : 
                  rbUp.Checked ? ((NodeBase)rtb.Rows.RootNode).GetLast() as NodeBase : 
                                 ((NodeBase)rtb.Rows.RootNode).GetFirst() as NodeBase;
              NodeBase curItem = fstItem;
              if (rtb.Selected != null)
              {// need to move once selection item
                  curItem = rbUp.Checked ? curItem.GetPrev() as NodeBase : curItem.GetNext() as NodeBase;
              }
              Column[] vcol = rtb.Columns.VisibleColumns;
              while ( curItem != null )
              {
                  for (int j = 0; j < vcol.Length; j++)
                  {
                      strLocalItem = vcol[j].GetTextValue(curItem);
                      if (chMc.Checked == false)
                      {
                          strLocalItem = strLocalItem.ToLower();
                      }
                      if (chWw.Checked)
                      {
                          if (strLocalItem.Equals(text))
                          {
                              rtb.Selected = curItem;
                              return;
                          }
                      }
                      else
                      {
                          if (strLocalItem.IndexOf(text) != -1)
                          {
                              rtb.Selected = curItem;
                              return;
                          }
                      }
                  }
                  if( curItem == fstItem )
                  {
                      if (isPossibleSearch)
                      {
                          isPossibleSearch = false;
                          curItem = rbUp.Checked ? curItem.GetPrev() as NodeBase : curItem.GetNext() as NodeBase;
                      }
                      else
                      {
                        Alerts.ShowAncident(Alerts.ST_ALERT);
                        return;
                      }
                  }
                  else
                  {
                      curItem = rbUp.Checked ? curItem.GetPrev() as NodeBase : curItem.GetNext() as NodeBase;
                  }
              }
          }
      }

      /// <summary>
      /// The existing selection is cleared before searching, so it is gone even when nothing
      /// matches. The focused item is where the next search continues from.
      /// </summary>
      private void Find(string text, ListView lw)
      {
          lw.SelectedItems.Clear();
          lw.HideSelection = false;
          string strLocalItem = null;
          if (chMc.Checked == false)
          {
              text = text.ToLower();
          }
          if (lw.Items.Count > 0)
          {
              int iFirst = 0;
              bool ch2nd = true;
              if (rbUp.Checked == true)
              {
                  if (lw.FocusedItem != null)
                  {
                      // With the focused item at index 3 the search starts at 2; with the focused
                      // item at index 0 it starts at -1, so the loop never runs and nothing is
                      // shown.
                      iFirst = lw.FocusedItem.Index - 1;
                  }
                  else
                  {
                      iFirst = lw.Items.Count-1;
                  }
                  for (int i = iFirst; i >= 0; i--)
                  {
                      ListViewItem lvi = lw.Items[i];
                      for (int j = 0; j < lw.Columns.Count; j++)
                      {
                          strLocalItem = lvi.SubItems[j].Text;
                          if (chMc.Checked == false)
                          {
                              strLocalItem = strLocalItem.ToLower();
                          }
                          if (chWw.Checked == true)
                          {
                              if (strLocalItem.Equals(text))
                              {
                                  lvi.Focused = true;
                                  lvi.Selected = true;
                                  lvi.EnsureVisible();
                                  return;
                              }
                          }
                          else
                          {
                              if (strLocalItem.IndexOf(text) != -1)
                              {
                                  lvi.Focused = true;
                                  lvi.Selected = true;
                                  lvi.EnsureVisible();
                                  return;
                              }
                          }
                      }
                      // The first pass through iFirst only clears ch2nd. Reaching it again means
                      // every item has been checked, so the alert is shown.
                      if (i == iFirst)
                      {
                          if (ch2nd )
                          {
                              ch2nd = false;
                          }
                          else
                          {
                              Alerts.ShowAncident(Alerts.ST_ALERT);
                              return;
                          }
                      }
  
                      if (i == 0)
                      {
                          // Setting i to Count makes the loop's i-- continue at the last item,
                          // which wraps the search around.
                          i = lw.Items.Count;
                      }

                  } // For
              } //end if
              else
              {
                  if (lw.FocusedItem != null)
                  {
                      // With the focused item as the last one, iFirst equals Count, so the loop
                      // never runs and no alert appears.
                      iFirst = lw.FocusedItem.Index + 1;
                  }
                  else
                  {
                      iFirst = 0;
                  }
                  for (int i = iFirst; i < lw.Items.Count; i++)
                  {
                      ListViewItem lvi = lw.Items[i];
                      for (int j = 0; j < lw.Columns.Count; j++)
                      {
                          strLocalItem = lvi.SubItems[j].Text;
                          if (chMc.Checked == false)
                          {
                              strLocalItem = strLocalItem.ToLower();
                          }
                          if (chWw.Checked == true)
                          {
                              if (strLocalItem.Equals(text))
                              {
                                  lvi.Focused = true;
                                  lvi.Selected = true;
                                  lvi.EnsureVisible();
                                  return;
                              }
                          }
                          else
                          {
                              if (strLocalItem.IndexOf(text) != -1)
                              {
                                  lvi.Focused = true;
                                  lvi.Selected = true;
                                  lvi.EnsureVisible();
                                  return;
                              }
                          }
                      }
                      if (i == iFirst)
                      {
                          if (ch2nd)
                          {
                              ch2nd = false;
                          }
                          else
                          {
                              Alerts.ShowAncident(Alerts.ST_ALERT);
                              return;
                          }
                      }
                      if (i == lw.Items.Count -1)
                      {
                          // Setting i to -1 makes i++ continue at item 0, which wraps the search
                          // around.
                          i = -1;
                      }

                  }
              }
          } //end if
      }

      private void Find(string text, SyntaxEdit rtb)
      {
          // RegularExpressions is always set, so the search text is treated as a pattern and not
          // as literal text.
          SearchOptions so = SearchOptions.RegularExpressions;
          if (chWw.Checked)
              so |= SearchOptions.WholeWordsOnly;

          if (chMc.Checked)
              so |= SearchOptions.CaseSensitive;

          if (!rbDown.Checked )
              so |= SearchOptions.BackwardSearch;

            // Where the search starts and whether it wraps is left to the editor's Find; a false
            // result shows the alert.
            if (!rtb.Find(text, so))
            {
                Alerts.ShowAncident(Alerts.ST_ALERT);
            }
      }

      /// <summary>
      /// Returns -1 for empty text or a negative start, which the RichTextBox Find relies on for
      /// its up-search edge case. A Reverse search looks in the range from 0 up to start, and a
      /// forward search runs from start to the end.
      /// </summary>
      public int FindFrom( string txt, RichTextBox rtb, int start, RichTextBoxFinds options )
      {
      // Initialise the return value to -1 to indicate no match found
      int indexToText = -1;

      // Check we have something to look for and something to look in
      if( txt.Length > 0 && start >= 0 )
        {
          int endPos = -1;

          // Setting the option to find by movinmg backwards in RichTextBox
          if( ( options & RichTextBoxFinds.Reverse ) != 0 )
              // Search the control for the specified string
              endPos = rtb.Find( txt, 0, start, options );
          else
              // Search the control for the specified string
              endPos = rtb.Find( txt, start, options );

          // Did we find a match
          if( endPos >= 0 )
              // Store the return value
              indexToText = endPos;
        }

      // Indicate the position of the text we were looking for
      return indexToText;
      }

      private void OnKeyDown( object sender, KeyEventArgs e)
        {
          // Return in the panel acts like Find Next and is marked handled.
          if( e.KeyCode == Keys.Return )
            {
              Find_Sm( this, EventArgs.Empty );
              e.Handled = true;
            }
        }

      private void OnKeyPress(object sender, KeyPressEventArgs e)
      {
          // Keys.Escape cast to char is code 27, the Escape character that KeyPress reports.
          if (e.KeyChar == (char)Keys.Escape)
          {
              IDialogService wnMng = _sp.GetService(typeof(IDialogService)) as IDialogService;
              if (wnMng != null)
              {
                  // If the service is missing, the key is left unhandled and the focus stays in
                  // the panel.
                  wnMng.ActivateDocumentWindow(WindowDescState());
                  e.Handled = true;
              }
          }
      }

      static FindPanel()
      {
          // The window Guid is parsed once per type from the string table.
          windowGuid = new Guid((string)StringTable.FindPanelGuid());
      }
    }
}

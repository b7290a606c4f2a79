/*
 * Provides a find panel that searches whichever control it was built for: a RichTextBox, a syntax
 * document, a ListView or an AdvGrid. The constructor keeps the target control and the service
 * provider, and fills the search box from the current selection or from the word at the caret. The
 * Find button, or Return in the search box, picks a Find overload by the control's type. Every
 * overload reads the same check boxes and direction buttons, then either selects a match or shows
 * the not-found message. Escape asks the notification service to hide the panel by its Id.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using QWhale.Editor;
using QWhale.Editor.TextSource;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

namespace App
{
	/// <summary>
	/// Find user control
	/// </summary>
	public partial class FindDialog : UserControl, IGuidProvider
	{
		/// <summary>
		/// Starting flags for syntax-document searches; the whole-word, case and direction options
		/// are OR-ed onto it.
		/// </summary>
		private const SearchOptions DefaultSearchOptions = (SearchOptions)128;

		static FindDialog()
		{
			// The Id is parsed once per type from a ResourceLookup string; a string that is not a
			// valid GUID makes the type initializer throw.
			_explorerFindWindow = new Guid((string)ResourceLookup.GetFindWindowGuid());
		}

		public Guid Id { get { return _explorerFindWindow; } }

		#region Constructor/Dispose

		/// <summary>
		/// Default constructor
		/// </summary>
		public FindDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._searchString = new Label();
			this._searchStringEdit = new TextBox();
			this._ignoreCase = new CheckBox();
			this._wholeWords = new CheckBox();
			this._directionGrp = new GroupBox();
			this._up = new RadioButton();
			this._down = new RadioButton();
			this._find = new Button();
			this._directionGrp.SuspendLayout();
			this.SuspendLayout();
			// 
			// _searchString
			// 
			this._searchString.AutoSize = true;
			this._searchString.Location = new System.Drawing.Point(8, 8);
			this._searchString.Name = "_searchString";
			this._searchString.Size = new System.Drawing.Size(69, 18);
			this._searchString.TabIndex = 0;
			this._searchString.Text = "String:";
			// 
			// _searchStringEdit
			// 
			this._searchStringEdit.AcceptsReturn = true;
			this._searchStringEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._searchStringEdit.AutoSize = false;
			this._searchStringEdit.BackColor = System.Drawing.SystemColors.Info;
			this._searchStringEdit.BorderStyle = BorderStyle.FixedSingle;
			this._searchStringEdit.Location = new System.Drawing.Point(80, 8);
			this._searchStringEdit.Name = "_searchStringEdit";
			this._searchStringEdit.Size = new System.Drawing.Size(256, 32);
			this._searchStringEdit.TabIndex = 1;
			this._searchStringEdit.Text = "";
			this._searchStringEdit.WordWrap = false;
			this._searchStringEdit.KeyDown += _onKeyDown;

			// 
			// _ignoreCase
			// 
			this._ignoreCase.FlatStyle = FlatStyle.Popup;
			this._ignoreCase.Location = new System.Drawing.Point(8, 80);
			this._ignoreCase.Name = "_ignoreCase";
			this._ignoreCase.Size = new System.Drawing.Size(176, 16);
			this._ignoreCase.TabIndex = 3;
			this._ignoreCase.Text = "Case-Sensitive";
			// 
			// _wholeWords
			// 
			this._wholeWords.FlatStyle = FlatStyle.Popup;
			this._wholeWords.Location = new System.Drawing.Point(8, 56);
			this._wholeWords.Name = "_wholeWords";
			this._wholeWords.Size = new System.Drawing.Size(184, 16);
			this._wholeWords.TabIndex = 2;
			this._wholeWords.Text = "Whole Words only";
			// 
			// _directionGrp
			// 
			this._directionGrp.Controls.Add(this._down);
			this._directionGrp.Controls.Add(this._up);
			this._directionGrp.Location = new System.Drawing.Point(200, 48);
			this._directionGrp.Name = "_directionGrp";
			this._directionGrp.Size = new System.Drawing.Size(176, 48);
			this._directionGrp.TabIndex = 4;
			this._directionGrp.TabStop = false;
			this._directionGrp.Text = "Direction";
			// 
			// _up
			// 
			this._up.FlatStyle = FlatStyle.Popup;
			this._up.Location = new System.Drawing.Point(16, 24);
			this._up.Name = "_up";
			this._up.Size = new System.Drawing.Size(48, 16);
			this._up.TabIndex = 0;
			this._up.Text = "Up";
			// 
			// _down
			// 
			this._down.Checked = true;
			this._down.FlatStyle = FlatStyle.Popup;
			this._down.Location = new System.Drawing.Point(88, 24);
			this._down.Name = "_down";
			this._down.Size = new System.Drawing.Size(64, 16);
			this._down.TabIndex = 1;
			this._down.TabStop = true;
			this._down.Text = "Down";
			// 
			// _find
			// 
			this._find.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this._find.BackColor = System.Drawing.SystemColors.Info;
			this._find.DialogResult = DialogResult.OK;
			this._find.FlatStyle = FlatStyle.Popup;
			this._find.Location = new System.Drawing.Point(344, 8);
			this._find.Name = "_find";
			this._find.Size = new System.Drawing.Size(88, 32);
			this._find.TabIndex = 5;
			this._find.Text = "Find";
			this._find.Click += _findClick;

			this.BackColor = System.Drawing.SystemColors.Info;
			this.Controls.Add(this._find);
			this.Controls.Add(this._directionGrp);
			this.Controls.Add(this._ignoreCase);
			this.Controls.Add(this._wholeWords);
			this.Controls.Add(this._searchStringEdit);
			this.Controls.Add(this._searchString);
			this.Name = "_";
			this.Size = new System.Drawing.Size(440, 136);
			this.KeyPress += _onKeyPress;
			this._directionGrp.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Stores the target and the service provider, then fills the search box from the target's
		/// selection so a search can run at once.
		/// </summary>
		public FindDialog(IServiceProvider serviceProvider, Control control)
			:
			this()
		{
			_control = control;
			_toolService = serviceProvider;
			if (control is RichTextBox)
			{
				RichTextBox edit = (RichTextBox)control;
				// Only a non-empty RichTextBox selection replaces the empty search text.
				if (edit.SelectedText != null && edit.SelectedText.Length > 0)
				{
					_searchStringEdit.Text = edit.SelectedText;
				}
			}
			if (control is SyntaxDocument)
			{
				SyntaxEdit edit = control as SyntaxEdit;
				if (edit != null)
				{
					if (edit.Selection.SelectedText != string.Empty)
					{
						_searchStringEdit.Text = edit.Selection.SelectedText;
					}
					else
					{
						// With nothing selected, the word at the caret is used unless the position
						// equals Point.Empty, in which case the box stays empty.
						Point pos = edit.Position;
						if (pos != Point.Empty)
						{
							_searchStringEdit.Text = ((IWordBreak)edit.Lines).GetTextAt(pos);
						}
					}
				}
			}
		}

		/// <summary>
		/// An empty query does nothing; otherwise the search starts from the selection and, on a
		/// miss, is retried once from the far end.
		/// </summary>
		private void Find(string str, RichTextBox edit)
		{
			if (str != string.Empty)
			{
				int start = -1;
				edit.HideSelection = false;
				// When checked, the _ignoreCase box adds MatchCase, so the search becomes
				// case-sensitive.
				RichTextBoxFinds str_find_FLAGS = RichTextBoxFinds.None;
				if (_down.Checked)
				{
					// Search down
					start = edit.SelectionStart + edit.SelectionLength;
				}
				else
				{
					// Search up
					str_find_FLAGS |= RichTextBoxFinds.Reverse;
					// Searching up starts just before the selection. With the selection at index 0
					// this gives -1, which FindTextIndex rejects, so the search wraps at once.
					start = edit.SelectionStart - 1;
				}
				if (_wholeWords.Checked)
				{
					str_find_FLAGS |= RichTextBoxFinds.WholeWord;
				}
				if (_ignoreCase.Checked)
				{
					str_find_FLAGS |= RichTextBoxFinds.MatchCase;
				}
				int indx = FindTextIndex(str, edit, start, str_find_FLAGS);
				if (indx != -1)
				{
					edit.Select(indx, str.Length);
				}
				else
				{
					// Wraps to the top going down, to the end going up, only when the first search
					// did not already start there. A second search from there would repeat it.
					int wrap = _down.Checked ? 0 : edit.TextLength;
					// For example, going down with the selection at 5 of length 3, the first
					// search starts at 8 and the retry starts at 0; with the caret at 0, start and
					// wrap are equal and the message shows after one search.
					if (start != wrap)
					{
						indx = FindTextIndex(str, edit, wrap, str_find_FLAGS);
						if (indx != -1)
						{
							edit.Select(indx, str.Length);
						}
						else
						{
							UiFeedback.ShowMessage(UiFeedback.NotFoundMessage);
						}
					}
					else
					{
						UiFeedback.ShowMessage(UiFeedback.NotFoundMessage);
					}
				}
			}
		}

		/// <summary>
		/// Picks the Find overload by the runtime type of the control given to the constructor.
		/// </summary>
		private void _findClick(object sender, EventArgs e)
		{
			if (_control is RichTextBox)
			{
				Find(_searchStringEdit.Text, _control as RichTextBox);
			}
			if (_control is SyntaxDocument)
			{
				Find(_searchStringEdit.Text, _control as SyntaxDocument);
				return;
			}
			if (_control is ListView)
			{
				Find(_searchStringEdit.Text, _control as ListView);
				return;
			}
			if (_control is AdvGrid)
			{
				Find(_searchStringEdit.Text, _control as AdvGrid);
				return;
			}
		}

		private void Find(string str, AdvGrid grid)
		{
			string txt = null;
			// With the box unchecked, both the query and each cell's text are lowered, so matching
			// ignores case; with it checked, the comparison is exact.
			if (!_ignoreCase.Checked)
			{
				str = str.ToLower();
			}
			if (grid.Rows.Items.Count > 0)
			{
				// A selected start node is reached only once, after all others (so repeated clicks
				// move on to the next match); with no selection the search starts at the last node
				// when searching up and at the first node otherwise, and reaches it twice.
				bool redo = grid.Selected == null;
				NodeBase cur = grid.Selected != null ?
					grid.Selected : _up.Checked ?
					(((NodeBase)grid.Rows.RootNode).GetLast() as NodeBase) :
					(((NodeBase)grid.Rows.RootNode).GetFirst() as NodeBase);
				NodeBase org = cur;
				if (grid.Selected != null)
				{
					cur = Step(grid, cur);
				}
				Column[] viscols = grid.Columns.VisibleColumns;
				while (cur != null)
				{
					for (int col = 0; col < viscols.Length; ++col)
					{
						// Every visible column of a node is tested in turn, and the first matching
						// cell selects the whole node.
						txt = viscols[col].GetTextValue(cur);
						if (!_ignoreCase.Checked)
						{
							txt = txt.ToLower();
						}
						// Whole Words here means the cell text must equal the query exactly, not
						// that a word boundary is checked.
						if (_wholeWords.Checked)
						{
							if (txt.Equals(str))
							{
								grid.Selected = cur;
								return;
							}
						}
						else
						{
							if (txt.IndexOf(str) != -1)
							{
								grid.Selected = cur;
								return;
							}
						}
					}

					if (cur == org)
					{
						if (redo)
						{
							redo = false;
						}
						else
						{
							UiFeedback.ShowMessage(UiFeedback.NotFoundMessage);
							break;
						}
					}

					cur = Step(grid, cur);
				}
			}
		}

		/// <summary>The next node in the search direction; past the end it wraps to the other end.</summary>
		private NodeBase Step(AdvGrid grid, NodeBase node)
		{
			NodeBase next = _up.Checked ? node.GetPrev() : node.GetNext();
			return next ?? (_up.Checked ? ((NodeBase)grid.Rows.RootNode).GetLast() : ((NodeBase)grid.Rows.RootNode).GetFirst());
		}

		/// <summary>
		/// Clears the selection first, so a miss leaves nothing selected. The search starts after
		/// the focused item going down and before it going up, and wraps around the list.
		/// </summary>
		private void Find(string str, ListView list)
		{
			list.SelectedItems.Clear();
			list.HideSelection = false;
			string txt = null;
			if (!_ignoreCase.Checked)
			{
				str = str.ToLower();
			}
			if (list.Items.Count > 0)
			{
				int start = 0;
				bool redo = true;
				if (_up.Checked)
				{
					// backward search
					if (list.FocusedItem != null)
					{
						start = list.FocusedItem.Index - 1;
					}
					else
					{
						start = list.Items.Count - 1;
					}
					// Going up from a focused item at index 0 gives -1, so the search starts at
					// the last item instead.
					if (start < 0)
					{
						start = list.Items.Count - 1;
					}
					for (int row = start; row >= 0; --row)
					{
						ListViewItem cur = list.Items[row];
						// search in every column
						for (int col = 0; col < list.Columns.Count; ++col)
						{
							txt = cur.SubItems[col].Text;
							if (!_ignoreCase.Checked)
							{
								txt = txt.ToLower();
							}
							if (_wholeWords.Checked)
							{
								if (txt.Equals(str))
								{
									cur.Focused = true;
									cur.Selected = true;
									cur.EnsureVisible();
									return;
								}
							}
							else
							{
								if (txt.IndexOf(str) != -1)
								{
									cur.Focused = true;
									cur.Selected = true;
									cur.EnsureVisible();
									return;
								}
							}
						}
						// The start row is tested twice before the message shows. For example,
						// with 5 items and item 2 focused, searching up visits rows 1, 0, 4, 3, 2,
						// 1.
						if (row == start)
						{
							if (redo)
							{
								redo = false;
							}
							else
							{
								UiFeedback.ShowMessage(UiFeedback.NotFoundMessage);
								break;
							}
						}
						if (row == 0)
						{
							// Set to Count so that the loop's decrement continues at the last
							// item.
							row = list.Items.Count;
						}
					}
				}
				else
				{
					if (list.FocusedItem != null)
					{
						start = list.FocusedItem.Index + 1;
					}
					else
					{
						start = 0;
					}
					if (start >= list.Items.Count)
					{
						start = 0;
					}

					// forward search
					for (int row = start; row < list.Items.Count; ++row)
					{
						ListViewItem cur = list.Items[row];
						for (int col = 0; col < list.Columns.Count; ++col)
						{
							txt = cur.SubItems[col].Text;
							if (!_ignoreCase.Checked)
							{
								txt = txt.ToLower();
							}
							if (_wholeWords.Checked)
							{
								if (txt.Equals(str))
								{
									cur.Focused = true;
									cur.Selected = true;
									cur.EnsureVisible();
									return;
								}
							}
							else
							{
								if (txt.IndexOf(str) != -1)
								{
									cur.Focused = true;
									cur.Selected = true;
									cur.EnsureVisible();
									return;
								}
							}
						}
						if (row == start)
						{
							if (redo)
							{
								redo = false;
							}
							else
							{
								UiFeedback.ShowMessage(UiFeedback.NotFoundMessage);
								break;
							}
						}
						if (row == list.Items.Count - 1)
						{
							// Set to -1 so that the loop's increment continues at row 0.
							row = -1;
						}
					}
				}
			}
		}

		private void Find(string str, SyntaxDocument doc)
		{
			SearchOptions opts = DefaultSearchOptions;
			if (_wholeWords.Checked)
			{
				opts |= SearchOptions.WholeWordsOnly;
			}
			if (_ignoreCase.Checked)
			{
				opts |= SearchOptions.CaseSensitive;
			}
			if (!_down.Checked)
			{
				opts |= SearchOptions.BackwardSearch;
			}
			// A false result means no match was found in the chosen direction.
			if (!doc.Find(str, opts))
			{
				UiFeedback.ShowMessage(UiFeedback.NotFoundMessage);
			}
		}

		/// <summary>
		/// Returns -1 for an empty query or a negative start. A reverse search looks in the range
		/// 0..start; a forward search looks from start to the end.
		/// </summary>
		public int FindTextIndex(string str, RichTextBox edit, int start, RichTextBoxFinds flags)
		{
			int indx = -1;
			if (str.Length > 0 && start >= 0)
			{
				int end = -1;
				if ((flags & RichTextBoxFinds.Reverse) != 0)
				{
					end = edit.Find(str, 0, start, flags);
				}
				else
				{
					end = edit.Find(str, start, flags);
				}
				if (end >= 0)
				{
					indx = end;
				}
			}
			return indx;
		}

		private void _onKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Return runs the same search as the Find button; Handled marks the key as
				// consumed.
				_findClick(this, EventArgs.Empty);
				e.Handled = true;
			}
		}

		private void _onKeyPress(object sender, KeyPressEventArgs e)
		{
			// The Escape character closes the panel only when a notification service is available.
			if (e.KeyChar == '\x1b')
			{
				INotificationService manager = _toolService.GetService(typeof(INotificationService)) as INotificationService;
				if (manager != null)
				{
					manager.Hide(Id);
					e.Handled = true;
				}
			}
		}
	}
}

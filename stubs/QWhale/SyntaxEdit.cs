// Stand-in for the QWhale code editor: SyntaxEdit over a RichTextBox that shows, selects,
// searches (SearchOptions) and copies (Ctrl+C, Ctrl+A) text, with its Selection, caret Position,
// Lines (word at a position), Source and Lexer. Syntax colouring is not done.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QWhale.Syntax.Lexer;

namespace QWhale.Editor
{
	/// <summary>Find flags of SyntaxEdit.Find.</summary>
	[Flags]
	public enum SearchOptions
	{
		None = 0,
		CaseSensitive = 1,
		WholeWordsOnly = 2,
		RegularExpressions = 4,
		BackwardSearch = 8,
		/// <summary>A search that finds nothing before the end (or start) goes on from the other end.</summary>
		WrapAround = 128
	}

	/// <summary>Outlining flags.</summary>
	[Flags]
	public enum OutlineOptions
	{
		None = 0,
		DrawButtons = 1
	}

	/// <summary>Gives the word at a position (X = column, Y = line).</summary>
	public interface IWordBreak
	{
		string GetTextAt(Point position);
	}

	/// <summary>The selected text of an editor.</summary>
	public class Selection
	{
		private readonly RichTextBox box;

		internal Selection(RichTextBox box)
		{
			this.box = box;
		}

		public string SelectedText
		{
			get { return box.SelectedText; }
		}
	}

	/// <summary>The lines of an editor.</summary>
	public class SyntaxStrings : IWordBreak
	{
		private readonly RichTextBox box;

		internal SyntaxStrings(RichTextBox box)
		{
			this.box = box;
		}

		public string GetTextAt(Point position)
		{
			string[] lines = box.Lines;
			if (position.Y < 0 || position.Y >= lines.Length)
				return string.Empty;
			string line = lines[position.Y];
			int start = Math.Min(position.X, line.Length);
			int end = start;
			while (start > 0 && IsWordChar(line[start - 1]))
				start--;
			while (end < line.Length && IsWordChar(line[end]))
				end++;
			return line.Substring(start, end - start);
		}

		private static bool IsWordChar(char ch)
		{
			return char.IsLetterOrDigit(ch) || ch == '_';
		}
	}

	/// <summary>A read-only-capable text editor.</summary>
	public class SyntaxEdit : UserControl
	{
		private readonly RichTextBox box;
		private readonly Selection selection;
		private readonly SyntaxStrings lines;
		private readonly QWhale.Editor.TextSource.TextSource source = new QWhale.Editor.TextSource.TextSource();

		public SyntaxEdit()
		{
			box = new RichTextBox();
			box.Dock = DockStyle.Fill;
			box.WordWrap = false;
			box.HideSelection = false;
			box.DetectUrls = false;
			box.Font = new Font(FontFamily.GenericMonospace, 9f);
			box.GotFocus += delegate(object sender, EventArgs e) { OnGotFocus(e); };
			Controls.Add(box);
			selection = new Selection(box);
			lines = new SyntaxStrings(box);
		}

		public override string Text
		{
			get { return box.Text; }
			set { box.Text = value; }
		}

		public override Color BackColor
		{
			get { return box.BackColor; }
			set { box.BackColor = value; }
		}

		public void AppendText(string text)
		{
			box.AppendText(text);
		}

		public bool ReadOnly
		{
			get { return box.ReadOnly; }
			set { box.ReadOnly = value; }
		}

		public Selection Selection
		{
			get { return selection; }
		}

		public SyntaxStrings Lines
		{
			get { return lines; }
		}

		/// <summary>The caret: X is the column, Y the line.</summary>
		public Point Position
		{
			get
			{
				int index = box.SelectionStart;
				int line = box.GetLineFromCharIndex(index);
				return new Point(index - box.GetFirstCharIndexFromLine(line), line);
			}
		}

		public QWhale.Editor.TextSource.TextSource Source
		{
			get { return source; }
		}

		public ILexer Lexer
		{
			get { return source.Lexer; }
			set { source.Lexer = value; }
		}

		/// <summary>
		/// Finds the next match after the selection (or the last before it when searching
		/// backward) and selects it; false when there is none.
		/// </summary>
		public bool Find(string text, SearchOptions options)
		{
			if (string.IsNullOrEmpty(text))
				return false;
			string pattern = (options & SearchOptions.RegularExpressions) != 0 ? text : Regex.Escape(text);
			if ((options & SearchOptions.WholeWordsOnly) != 0)
				pattern = @"\b" + pattern + @"\b";
			RegexOptions regexOptions = RegexOptions.Multiline;
			if ((options & SearchOptions.CaseSensitive) == 0)
				regexOptions |= RegexOptions.IgnoreCase;
			bool backward = (options & SearchOptions.BackwardSearch) != 0;
			if (backward)
				regexOptions |= RegexOptions.RightToLeft;
			Regex regex = new Regex(pattern, regexOptions);
			string all = box.Text;
			Match match = backward ? regex.Match(all, 0, box.SelectionStart) : regex.Match(all, box.SelectionStart + box.SelectionLength);
			if (!match.Success && (options & SearchOptions.WrapAround) != 0)
				match = regex.Match(all);
			if (!match.Success)
				return false;
			box.Select(match.Index, match.Length);
			box.ScrollToCaret();
			return true;
		}
	}
}

using System.Collections;
using JalveVex.Common;

namespace App.Resources
{
	public partial class MessageWriter
	{
		private string title;

		/// <summary>
		/// Writes text as one line: the next Append starts a new line and gets the indent again.
		/// </summary>
		public void AppendLine (string text)
		{
			Append(text + System.Environment.NewLine);
			atLineStart = true;
		}

		/// <summary>
		/// The validators report each message as a line of its own.
		/// </summary>
		public void Select (string text)
		{
			AppendLine(text);
		}

		public void Write (string text)
		{
			AppendLine(text);
		}

		private static SyntaxId cqj (Step step)
		{
			switch (step) {
				case Step.Black:
					return SyntaxId.Type;
				case Step.Red:
					return SyntaxId.Keyword;
				case Step.DarkRed:
					return SyntaxId.String;
				case Step.Magenta:
					return SyntaxId.XmlValue;
				default:
					return SyntaxId.defaulttext;
			}
		}

		public void Open () { }
		public void Close () { }
		public void Delete (string text) { }
		public void Rename (string text) { }
		public void Expand (string text) { }
		public void Collapse (string text) { }
		public void Refresh () { }
		public int GetPosition () { return position; }
		public bool IsVisible () { return visible; }
		public string GetTitle () { return title; }
		public void SetTitle (string value) { title = value; }
		public ArrayList GetItems () { return lines; }
		public bool IsEnabled () { return written; }
		public void SetEnabled (bool value) { }
		public bool IsSelected () { return false; }
	}
}

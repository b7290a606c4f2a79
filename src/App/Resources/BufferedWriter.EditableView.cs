using System.Collections;

namespace App.Resources
{
	public partial class BufferedWriter
	{
		private string title;

		public void Select (string text)
		{
			Append(text + System.Environment.NewLine);
			atLineStart = true;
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
		/// <summary>The queued QueuedMessage values, in call order.</summary>
		public ArrayList GetItems () { return messages; }
		public bool IsEnabled () { return written; }
		public void SetEnabled (bool value) { }
		public bool IsSelected () { return false; }
	}
}

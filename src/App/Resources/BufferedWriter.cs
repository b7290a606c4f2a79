/*
 * Queues output as QueuedMessage entries in an ArrayList instead of writing it. Each text method
 * picks a fixed Step: Append uses Gray unless given one, SetValue Black, Focus Red, Move DarkRed
 * and Copy Magenta. Each prefixes the text via BuildIndent and sets written. The remaining view
 * methods do nothing.
 */
using System.Collections;

namespace App.Resources
{
	public partial class BufferedWriter : IEditableView
	{
		private ArrayList messages;
		private int position;
		private bool written;
		private bool visible;

		public void SetPosition (int value)
		{
			position = value;
		}

		public void SetSelected (bool selected)
		{
		}

		public void Add (object item)
		{
		}

		private bool atLineStart = true;
		/// <summary>
		/// One indent level is two spaces.
		/// </summary>
		private string indentUnit = new string(' ', 2);


		public BufferedWriter ()
		{
			messages = new ArrayList();
		}

		public void ConfirmNew ()
		{
		}

		public void Commit ()
		{
		}

		public void Append (string text, Step step)
		{
			// Unlike the other methods, this keeps whatever Step the caller passes.
			messages.Add(new QueuedMessage(step, BuildIndent() + text));
			written = true;
		}

		public void Append (string text)
		{
			messages.Add(new QueuedMessage(Step.Gray, BuildIndent() + text));
			written = true;
		}

		public void SetValue (string text, object value)
		{
			messages.Add(new QueuedMessage(Step.Black, BuildIndent() + text));
			written = true;
		}

		public void Focus (string text)
		{
			messages.Add(new QueuedMessage(Step.Red, BuildIndent() + text));
			written = true;
		}

		public void Move (string text)
		{
			messages.Add(new QueuedMessage(Step.DarkRed, BuildIndent() + text));
			written = true;
		}

		public void Copy (string text)
		{
			messages.Add(new QueuedMessage(Step.Magenta, BuildIndent() + text));
			written = true;
		}

		public void Attach (object target)
		{
		}

		public void SetVisible (bool value)
		{
			visible = value;
		}

		/// <summary>
		/// Returns indentUnit repeated GetPosition() times, only while atLineStart is true. It then
		/// clears the flag, so later calls return empty; within this file nothing sets it back. For
		/// example, GetPosition() of 3 gives six spaces once.
		/// </summary>
		internal string BuildIndent ()
		{
			if (atLineStart && GetPosition() > 0) {
				string text = string.Empty;
				for (int i = 0; i < GetPosition(); i++) {
					text += indentUnit;
				}

				atLineStart = false;
				return text;
			}
			else {
				return string.Empty;
			}
		}
	}
}

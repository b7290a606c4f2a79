/*
 * Passes writer output straight to an IILOMessages target instead of queuing it. Text methods map
 * to fixed Steps as in BufferedWriter and all funnel into Append(text, step). Append prefixes the
 * indent, drops an empty result, and picks a path. Gray steps and non-RTF targets get plain Add.
 * Other steps get AddFormatted with the color from cqj(step), sent through the IReportView when
 * the target implements it.
 */
using System.Collections;
using JalveVex.ILOMD;
using JalveVex.ILOMD.Options;
using App.Shared;

namespace App.Resources
{
	public partial class MessageWriter : IEditableView, IMessageSink
	{
		private bool rtf;
		private ArrayList lines;
		private IReportView reportView;
		private IILOMessages output;
		private OutputOptions options;
		private bool written;
		private int position;
		private bool atLineStart;
		private bool visible;
		private string indentUnit;

		public MessageWriter (IILOMessages messages)
		{

			// Tab is the default; the two-argument constructor overwrites it.
			options = OutputOptions.Tab;
			atLineStart = true;
			indentUnit = new string(' ', 2);
			rtf = messages.IsRtf;
			output = messages; 
			if (messages.IsRtf) {
				// Stays null if the target is not RTF or does not implement IReportView.
				reportView = messages as IReportView;
			}
		}

		public MessageWriter (IILOMessages messages, OutputOptions outputOptions) : this(messages)
		{

			options = outputOptions;
		}

		public void SetSelected (bool selected)
		{
		}

		public void Add (object item)
		{
		}

		public void SetPosition (int value)
		{
			position = value;
		}

		public void Append (string text, Step step)
		{
			text = BuildIndent() + text;
			// Empty text at zero indent returns here without output, leaving written unchanged.
			if (text == null || text == string.Empty) {
				return;
			}

			// Only colored steps on an RTF target take the formatted path.
			if (rtf && step != Step.Gray) {
				if (reportView != null) {
					((IILOMessages)reportView).AddFormatted(text, cqj(step));
				}
				else {
					if (rtf) {
						output.AddFormatted(text, cqj(step));
					}
					else {
						output.Add(text);
					}
				}
			}
			else {
				output.Add(text);
			}

			written = true;
		}

		public void Append (string text)
		{
			Append(text, Step.Gray);
		}

		public void ConfirmNew ()
		{
		}

		public void Commit ()
		{
		}

		public void SetValue (string text, object value)
		{
			Append(text, Step.Black);
		}

		public void Attach (object target)
		{
		}

		public void Focus (string text)
		{
			Append(text, Step.Red);
		}

		public void Move (string text)
		{
			Append(text, Step.DarkRed);
		}

		public void Copy (string text)
		{
			Append(text, Step.Magenta);
		}

		public void SetVisible (bool value)
		{
			visible = value;
		}

		/// <summary>
		/// Same rule as in BufferedWriter: GetPosition() copies of two spaces, once, until
		/// atLineStart is cleared. A position of 2 gives four spaces.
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

using System;
using System.Drawing;
using System.Text;
using App.Resources;
using JalveVex.Common;
using JalveVex.ILOMD;

namespace CodeModel
{
	/// <summary>
	/// Generated code, an IL listing (as the MessageWriter it is) and the manager's warnings and
	/// errors, into an IILOMessages: a window, a file, a text container.
	/// </summary>
	internal class MessageSink : MessageWriter, ICodeOutput
	{
		private readonly IILOMessages messages;
		private bool suppressed;

		public MessageSink(IILOMessages messages) : base(messages)
		{
			this.messages = messages;
		}

		public void ShowWarning(string text)
		{
			messages.AddFormatted(text, Color.DarkOrange);
		}

		public void ShowError(string text)
		{
			messages.AddFormatted(text, Color.Red);
		}

		void ICodeWriter.Reset()
		{
			suppressed = false;
		}

		void ICodeWriter.Write(string value)
		{
			if (!suppressed)
				Append(value);
		}

		void ICodeWriter.Append(string value)
		{
			if (!suppressed)
				Append(value);
		}

		void ICodeWriter.WriteLine(string value)
		{
			if (!suppressed)
				AppendLine(value);
		}

		void ICodeWriter.WriteComment(string value)
		{
			if (!suppressed)
				messages.AddFormatted(value, SyntaxId.Comment);
		}

		void ICodeWriter.WriteFormatted(string value, object argument)
		{
			if (!suppressed)
				Append(value);
		}

		void ICodeWriter.SetSuppressed(bool value)
		{
			suppressed = value;
		}

		void ICodeWriter.Flush() { }
		void ICodeWriter.SetIndented(bool value) { }
		void ICodeWriter.SetIndentLevel(int value) { }
		void ICodeWriter.WriteObject(object value) { }
		void ICodeWriter.WriteValue(object value) { }
	}

	/// <summary>An IILOMessages that keeps the text written to it.</summary>
	internal class ILOMDContainer : IILOMessages
	{
		private readonly StringBuilder text = new StringBuilder();

		public string GetText()
		{
			return text.ToString();
		}

		public void AddLine(string msg)
		{
			Add(msg + Environment.NewLine);
		}

		public virtual void Add(string msg)
		{
			text.Append(msg);
		}

		public void AddFormatted(string msg, SyntaxId id)
		{
			Add(msg);
		}

		public void AddFormatted(string msg, Color color)
		{
			Add(msg);
		}

		public void Clear()
		{
			text.Length = 0;
		}

		public void Activate() { }
		public virtual void BeginUpdate() { }
		public virtual void EndUpdate() { }

		public bool IsRtf
		{
			get { return false; }
		}
	}
}

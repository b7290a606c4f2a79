using System.Text;

namespace CodeModel
{
	/// <summary>How a piece of generated text is shown (colour, link).</summary>
	public enum WriteOptions
	{
		None, Keyword, Reference, Declaration, Comment, Literal, Number, Punctuation
	}

	/// <summary>Where generated text goes: a document, a file, a flowchart label.</summary>
	public interface ICodeWriter
	{
		void Reset();
		void Write(string value);
		void SetIndented(bool value);
		void Append(string value);
		void Flush();
		void WriteObject(object value);
		void WriteFormatted(string value, object argument);
		void SetIndentLevel(int value);
		void SetSuppressed(bool value);
		/// <summary>Writes the value and ends the line.</summary>
		void WriteLine(string value);
		void WriteComment(string value);
		void WriteValue(object value);
	}

	/// <summary>The writers the decompiler manager hands to the generators.</summary>
	public interface ICodeOutput : ICodeWriter
	{
	}

	/// <summary>
	/// The generators' output: text with its kind (keyword, reference, comment, ...), indentation
	/// at line starts, and blocks and scopes bracketing the code of a node. The text is kept, and
	/// sent on to a writer when one is given.
	/// </summary>
	public class SourceWriter
	{
		private readonly StringBuilder text = new StringBuilder();
		private ICodeWriter target;
		private string indentString = "    ";
		private int indent;
		private bool lineStarted;

		internal SourceWriter() { }
		internal SourceWriter(ICodeWriter target) { this.target = target; }

		/// <summary>Whether indentation is written at the start of each line.</summary>
		internal bool TabsEnabled = true;

		internal int Indent
		{
			get { return indent; }
			set { indent = value < 0 ? 0 : value; }
		}

		internal void SetIndentString(string value) { indentString = value ?? string.Empty; }

		internal void Write(string value) { Put(value, WriteOptions.None, null); }
		internal void WriteKeyword(string value) { Put(value, WriteOptions.Keyword, null); }
		internal void WriteReference(string value, object item) { Put(value, WriteOptions.Reference, item); }
		internal void WriteDeclaration(string value, object item) { Put(value, WriteOptions.Declaration, item); }
		internal void WriteComment(string value) { Put(value, WriteOptions.Comment, null); }
		internal void WriteLiteral(string value) { Put(value, WriteOptions.Literal, null); }
		internal void WriteNumber(string value) { Put(value, WriteOptions.Number, null); }
		internal void WritePunctuation(string value) { Put(value, WriteOptions.Punctuation, null); }

		internal void WritePunctuationLine(string value)
		{
			WritePunctuation(value);
			WriteLine();
		}

		internal void WriteLine(string value)
		{
			Write(value);
			WriteLine();
		}

		internal void WriteLine()
		{
			text.AppendLine();
			if (target != null) target.WriteLine(string.Empty);
			lineStarted = false;
		}

		/// <summary>Marks where the declaration of the item starts (for navigation).</summary>
		internal void MarkDeclaration(object item)
		{
			if (item != null && target != null) target.WriteObject(item);
		}

		/// <summary>Brackets the code of a node (a type, a member, a body); blocks nest.</summary>
		internal void BeginBlock(object node) { blocks++; }
		internal void EndBlock() { if (blocks > 0) blocks--; }
		private int blocks;

		/// <summary>Brackets the code of a namespace.</summary>
		internal void BeginScope(object node) { scopes++; }
		internal void EndScope() { if (scopes > 0) scopes--; }
		private int scopes;

		internal string GetText() { return text.ToString(); }
		public override string ToString() { return GetText(); }

		private void Put(string value, WriteOptions options, object item)
		{
			if (string.IsNullOrEmpty(value)) return;
			if (!lineStarted)
			{
				lineStarted = true;
				if (TabsEnabled && indent > 0)
				{
					string indentText = new StringBuilder().Insert(0, indentString, indent).ToString();
					text.Append(indentText);
					if (target != null) target.Write(indentText);
				}
			}
			text.Append(value);
			if (target == null) return;
			if (options == WriteOptions.Comment) target.WriteComment(value);
			else target.Write(value);
			if (item != null) target.WriteValue(item);
		}
	}
}

/*
 * Implements the code-writer interface by collecting text into one string field. Every
 * string-writing method appends its argument to that field, while the object writers, flush, reset
 * and indent-level setter do nothing. Only the indented flag is stored.
 */
using CodeModel;

namespace App.Resources
{
	public partial class FlowBuilder
	{
		private partial class ExpressionEmitter : ICodeWriter
		{
			public void Reset() { }
			public void Write(string value) { text+=value; }
			[System.Runtime.CompilerServices.SpecialName]
			public void SetIndented(bool value) { indented=value; }
			public void Append(string value) { text+=value; }
			private void AppendStyled(string value, WriteOptions options) { text+=value; }
			public void Flush() { }
			public void WriteObject(object value) { }
			/// <summary>
			/// The argument is not substituted into the value; the value string is appended as it
			/// is.
			/// </summary>
			public void WriteFormatted(string value, object argument) { text+=value; }
			[System.Runtime.CompilerServices.SpecialName]
			public void SetIndentLevel(int value) { }
			[System.Runtime.CompilerServices.SpecialName]
			public void SetSuppressed(bool value) { }
			/// <summary>
			/// No line break is added, so successive lines run together in the text.
			/// </summary>
			public void WriteLine(string value) { text+=value; }
			public void WriteComment(string value) { text+=value; }
			public void WriteValue(object value) { }
		}
	}
}

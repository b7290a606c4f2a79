using System.Collections;
using App.Resources;

namespace CodeModel
{
	/// <summary>
	/// A writer of a selected item (method, type, field, property, event) as text.
	/// </summary>
	public interface IMemberDecompiler
	{
		void DecompileMember(object member);
	}

	/// <summary>
	/// The IL listing of a member, written by the metadata reader's ILTextWriter, and the IL blocks of a method
	/// body that the flowchart reads.
	/// </summary>
	public partial class MethodCollector : IMemberDecompiler
	{
		private ILTextWriter writer;

		public MethodCollector(IEditableView output)
		{
			writer = new ILTextWriter(output);
		}

		public void DecompileMember(object member)
		{
			if (writer == null)
			{
				writer = new ILTextWriter(new CodeWriterView(codeWriter));
			}
			writer.DecompileMember(member);
		}

		/// <summary>
		/// The method's instructions and try/catch/finally regions (EntryRecord, TryBlock with its
		/// CatchHandler and FinallyHandler lists); empty when the method has no body.
		/// </summary>
		public static ArrayList CollectBlocks(MethodEntity method)
		{
			collectedMethod = method;
			EntryList code = method.Module().MetadataReader().GetMethodBody(method);
			return code == null ? new ArrayList() : ILTextWriter.BuildBlocks(code);
		}

		/// <summary>
		/// The IL listing's view of a code writer: texts go on the current line, a selected text
		/// ends it, the position is the indent.
		/// </summary>
		private class CodeWriterView : IEditableView
		{
			private readonly ICodeWriter output;
			private int position;

			internal CodeWriterView(ICodeWriter output)
			{
				this.output = output;
			}

			public void Append(string text)
			{
				string[] lines = text.Split('\n');
				for (int i = 0; i < lines.Length; i++)
				{
					if (i < lines.Length - 1)
						output.WriteLine(lines[i]);
					else if (lines[i].Length != 0)
						output.Write(lines[i]);
				}
			}

			public void Append(string text, Step step) { Append(text); }
			public void Focus(string text) { Append(text); }
			public void SetValue(string text, object item) { Append(text); }
			public void Select(string text) { output.WriteLine(text); }
			public void Move(string text) { Append(text); }
			public void Copy(string text) { Append(text); }
			public int GetPosition() { return position; }
			public void SetPosition(int value) { position = value; output.SetIndentLevel(value); }
			public void Commit() { output.Flush(); }
			public void Open() { }
			public void Add(object item) { }
			public void Close() { }
			public void Delete(string text) { }
			public void Rename(string text) { }
			public void Expand(string text) { }
			public void Collapse(string text) { }
			public bool IsVisible() { return true; }
			public void SetVisible(bool value) { }
			public string GetTitle() { return null; }
			public void SetTitle(string value) { }
			public ArrayList GetItems() { return new ArrayList(); }
			public bool IsEnabled() { return true; }
			public void SetEnabled(bool value) { }
			public bool IsSelected() { return false; }
			public void SetSelected(bool value) { }
			public void Attach(object item) { }
			public void Refresh() { }
		}
	}
}

using App.Resources;

namespace CodeModel
{
	/// <summary>
	/// MethodCollector for the IL flowchart: it writes single instruction lines to a code writer,
	/// naming operands by the method whose blocks were collected last.
	/// </summary>
	public partial class MethodCollector
	{
		private ICodeWriter codeWriter;
		private static MethodEntity collectedMethod;

		internal MethodCollector(ICodeWriter output)
		{
			codeWriter = output;
		}

		public void WriteInstruction(EntryRecord record)
		{
			string operand = ILTextWriter.OperandText(record, collectedMethod);
			codeWriter.Write(ILTextWriter.Label(record.Position) + ": " + record.Kind.Name + (operand.Length != 0 ? " " + operand : string.Empty));
		}
	}
}

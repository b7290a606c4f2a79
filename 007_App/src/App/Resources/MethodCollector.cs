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
	/// The IL listing of a member, written by 009's ILTextWriter, and the IL blocks of a method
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
			writer.DecompileMember(member);
		}

		/// <summary>
		/// The method's instructions and try/catch/finally regions (EntryRecord, TryBlock with its
		/// CatchHandler and FinallyHandler lists); empty when the method has no body.
		/// </summary>
		public static ArrayList CollectBlocks(MethodEntity method)
		{
			EntryList code = method.Module().MetadataReader().GetMethodBody(method);
			return code == null ? new ArrayList() : ILTextWriter.BuildBlocks(code);
		}
	}
}

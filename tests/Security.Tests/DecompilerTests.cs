using System.Linq;
using System.Reflection;
using App.Resources;
using CodeModel;
using Xunit;

namespace Security.Tests
{
	public class DecompilerTests
	{
		static BoxedValue Sample { get { return ValueBoxer.LoadAssembly(PeFileTests.SamplePath); } }

		static MethodEntity Method(string type, string name)
		{
			return Sample.GetTypeDefinitions(true).Single(t => t.Name() == type).Methods().Single(m => m.Name() == name);
		}

		[Fact]
		public void IlListingShowsEachInstructionWithItsOperandInsideItsRegions()
		{
			var output = new BufferedWriter();
			var run = Method("Widget", "Run");
			((IMemberDecompiler)new MethodCollector(output)).DecompileMember(run);
			string text = string.Concat(output.GetItems().Cast<QueuedMessage>().Select(m => m.Text));
			var lines = text.Split('\n').Select(l => l.Trim()).ToArray();
			var records = run.Module().MetadataReader().GetMethodBody(run).GetRecords();
			Assert.Equal(records.Select(r => ILTextWriter.Label(r.Position) + ": " + r.Kind.ToString()), lines.Where(l => l.StartsWith("IL_")).Select(l => l.Split(' ').Take(2).Aggregate((a, b) => a + " " + b)));
			Assert.Contains("IL_0055: callvirt Sample" + StringTable.NamespaceSeparator() + "Changed::Invoke(Object, " + StringTable.Int32Keyword() + ")", lines);
			Assert.Contains("IL_0011: brfalse.s IL_0019", lines);
			// the loop's try/catch sits inside the try of the finally; the catch names its type
			Assert.Equal(new[] { ".try", ".try", "catch System" + StringTable.NamespaceSeparator() + "InvalidOperationException", "finally" }, lines.Where(l => l.StartsWith(".try") || l.StartsWith("catch") || l.StartsWith("finally")));
		}
	}
}

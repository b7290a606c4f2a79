using System.Data;
using System.IO;
using System.Linq;
using App;
using App.Resources;
using Xunit;

namespace Security.Tests
{
	public class ResourceExporterTests
	{
		[Fact]
		public void TheSampleGivesItsStringLiterals()
		{
			DataSet set = ResourceExporter.BuildDataSet(ValueBoxer.LoadAssembly(PeFileTests.SamplePath));
			Assert.Equal(new[] { "w", "g", "hello", ", " }, set.Tables["zn"].Rows.Cast<DataRow>().Select(r => (string)r["Value"]));
		}
	}
}

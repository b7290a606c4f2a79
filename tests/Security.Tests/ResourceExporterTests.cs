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
		public void TheSampleGivesItsStringLiteralsAndResourceEntries()
		{
			string sample = Path.Combine(Path.GetDirectoryName(typeof(ResourceExporterTests).Assembly.Location), "Sample.dll");
			DataSet set = ResourceExporter.BuildDataSet(ValueBoxer.LoadAssembly(sample));
			Assert.Equal(new[] { "w", "g", "hello", ", " }, set.Tables["zn"].Rows.Cast<DataRow>().Select(r => (string)r["Value"]));
			DataRow entry = set.Tables["zo"].Rows.Cast<DataRow>().Single();
			Assert.Equal(new[] { "Sample.Strings.resources_Greeting", "Hello" }, new[] { entry["Key"], entry["Value"] });
		}
	}
}

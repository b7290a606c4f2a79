using System;
using System.IO;
using System.Linq;
using App.Resources;
using Xunit;
using Tables = App.Resources.PeFile.MetadataReader;

namespace Security.Tests
{
	public class MetadataValidatorTests
	{
		/// <summary>
		/// Validates the file into a messages pane and gives the pane's lines.
		/// </summary>
		static string[] Validate(string path, out bool passed)
		{
			using (var pane = new App.MessagesPane())
			{
				passed = new MetadataValidator(ValueBoxer.LoadAssembly(path), new MessageWriter(pane)).Validate();
				return pane.Text.Split('\n').Where(l => l.Length > 0).ToArray();
			}
		}

		/// <summary>
		/// A copy of the sample, beside a copy of SampleRef, with each given cell set to a raw value.
		/// </summary>
		static string Broken(params (Tables.TableKind table, int row, int column, int value)[] cells)
		{
			string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(directory);
			string copy = Path.Combine(directory, "Sample.dll");
			File.Copy(Path.Combine(Path.GetDirectoryName(PeFileTests.SamplePath), "SampleRef.dll"), Path.Combine(directory, "SampleRef.dll"));
			byte[] bytes = File.ReadAllBytes(PeFileTests.SamplePath);
			using (var pe = new PeFile(PeFileTests.SamplePath))
			{
				foreach (var cell in cells)
				{
					var table = pe.Metadata().GetTable(cell.table);
					long offset = table.Offset + (long)cell.row * table.RowSize();
					for (int column = 0; column < cell.column; column++)
						offset += table.ColumnSize(table.GetColumns()[column].Kind);
					int size = table.ColumnSize(table.GetColumns()[cell.column].Kind);
					Array.Copy(BitConverter.GetBytes(cell.value), 0, bytes, offset, size);
				}
			}
			File.WriteAllBytes(copy, bytes);
			return copy;
		}

		static int Row(System.Reflection.MemberInfo member)
		{
			return Tables.GetRowIndex(member.MetadataToken);
		}

		static T Read<T>(Func<Tables, T> read)
		{
			using (var pe = new PeFile(PeFileTests.SamplePath))
				return read(pe.Metadata());
		}

		static void AssertReported(string[] lines, params string[] texts)
		{
			foreach (string text in texts)
				Assert.Contains(lines, line => line.Contains(text));
		}

		[Fact]
		public void SampleFailsOnlyTheRulesThatCompareNamesWithHiddenTexts()
		{
			bool passed;
			var lines = Validate(PeFileTests.SamplePath, out passed);
			// 018: <Module> is not taken for the global type; 162: value__ is not taken for an
			// enum's value field; 153: a constructor's void is not taken for the void name.
			Assert.False(passed);
			AssertReported(lines, "LookupText018", "LookupText162", "LookupText153");
			Assert.All(lines, line => Assert.Matches("LookupText(018|162|153)", line));
		}

		[Fact]
		public void TypeDefinitionFaultsAreReported()
		{
			var run = typeof(Sample.Widget).GetMethod("Run");
			int lastName = Read(m => m.GetRow(typeof(Sample.Widget).GetMethod("Last").MetadataToken).GetCell(3).AsInt32());
			int colorFlags = (int)typeof(Sample.Color).Attributes;
			bool passed;
			var lines = Validate(Broken(
				(Tables.TableKind.TypeDef, Row(typeof(Sample.Point)), 1, 0),
				(Tables.TableKind.TypeDef, Row(typeof(Sample.Color)), 0, colorFlags | 0x40),
				(Tables.TableKind.MethodDef, Row(run), 3, lastName)), out passed);
			// No name; a type attribute bit that is not defined; IWidget.Run no longer implemented.
			AssertReported(lines, "LookupText016", "LookupText061", "MissingImplementationFormat");
		}

		[Fact]
		public void FieldMethodAndParameterFlagFaultsAreReported()
		{
			var last = typeof(Sample.Widget).GetMethod("Last");
			bool passed;
			var lines = Validate(Broken(
				(Tables.TableKind.FieldDef, Row(typeof(Sample.Point).GetField("X")), 0, 0x0046),
				(Tables.TableKind.MethodDef, Row(last), 2, (int)last.Attributes | 0x0020),
				(Tables.TableKind.ParamDef, 0, 0, 0x0004)), out passed);
			// A literal that is not static and has no default; final but not virtual; Lcid on a
			// parameter.
			AssertReported(lines, "LookupText180", "LookupText181", "LookupText134", "LookupText036");
		}

		[Fact]
		public void RowsAndSignaturesThatPointNowhereAreReported()
		{
			int types = Read(m => m.GetTable(Tables.TableKind.TypeDef).RowCount());
			int fields = Read(m => m.GetTable(Tables.TableKind.FieldDef).RowCount());
			bool passed;
			// Coded indices: HasCustomAttribute keeps its tag in 5 bits (TypeDef is 3), HasConstant
			// and TypeDefOrRef in 2 (FieldDef and TypeDef are 0). Each points one row past its
			// table's end.
			var lines = Validate(Broken(
				(Tables.TableKind.CustomAttribute, 0, 0, (types + 1) << 5 | 3),
				(Tables.TableKind.Constant, 0, 1, (fields + 1) << 2),
				(Tables.TableKind.TypeDef, Row(typeof(Sample.Point)), 3, (types + 1) << 2),
				(Tables.TableKind.Signature, 0, 0, 0)), out passed);
			Assert.False(passed);
			AssertReported(lines, "LookupText263", "LookupText201", "The signature of 11000001 is empty", "LookupText363");
			Assert.DoesNotContain(lines, line => line.Contains("Object reference"));
		}

		[Fact]
		public void AssemblyRowFaultsAreReported()
		{
			bool passed;
			var lines = Validate(Broken(
				(Tables.TableKind.AssemblyDef, 0, 0, 0x1234),
				(Tables.TableKind.AssemblyDef, 0, 5, 0x0010)), out passed);
			AssertReported(lines, "LookupText195", "WarningPrefixHash algorithm 00001234 is not a known one");
		}
	}
}

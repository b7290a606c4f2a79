using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using App.Resources;
using Xunit;
using Tables = App.Resources.PeFile.MetadataReader;

namespace Security.Tests
{
	public class PeFileTests
	{
		internal static string SamplePath { get { return typeof(Sample.Widget).Assembly.Location; } }

		static Tables.TableRow Row(PeFile pe, int token)
		{
			return pe.Metadata().GetRow(token);
		}

		[Fact]
		public void SampleTablesAndHeapsHoldWhatTheSampleDeclares()
		{
			using (var pe = new PeFile(SamplePath))
			{
				var widget = Row(pe, typeof(Sample.Widget).MetadataToken);
				Assert.Equal("Widget", widget.GetCell(1).AsString());
				Assert.Equal("Sample", widget.GetCell(2).AsString());
				Assert.Equal((int)typeof(Sample.Widget).Attributes, widget.GetCell(0).AsInt32());
				// Extends is a TypeDefOrRef coded index: a TypeRef whose scope is the AssemblyRef.
				var shape = Row(pe, widget.GetCell(3).AsInt32());
				Assert.Equal(Tables.TableKind.TypeRef, shape.Table().Kind());
				Assert.Equal("SampleRef.Shape", shape.GetCell(2).AsString() + "." + shape.GetCell(1).AsString());
				Assert.Equal("SampleRef", Row(pe, shape.GetCell(0).AsInt32()).GetCell((string)StringTable.NameColumn()).AsString());
				// A nested type has the empty namespace and a NestedClass row naming its outer type.
				var part = Row(pe, typeof(Sample.Widget.Part).MetadataToken);
				Assert.Equal("", part.GetCell(2).AsString());
				Assert.Contains(pe.Metadata().GetTable(Tables.TableKind.NestedClass).Cast<Tables.TableRow>(),
					r => r.GetCell(0).AsInt32() == typeof(Sample.Widget.Part).MetadataToken && r.GetCell(1).AsInt32() == typeof(Sample.Widget).MetadataToken);
				var generic = pe.Metadata().GetTable(Tables.TableKind.GenericParam).Cast<Tables.TableRow>().Single(r => r.GetCell(2).AsInt32() == typeof(Sample.Box<>).MetadataToken);
				Assert.Equal("T", generic.GetCell(3).AsString());
				Assert.Equal(typeof(Sample.Widget).Module.ModuleVersionId, pe.Metadata().GetTable(Tables.TableKind.ModuleDef).RowAt(0).GetCell(2).AsGuid());
				// instance int32 Run(int32)
				Assert.Equal(new byte[] { 0x20, 1, 8, 8 }, Row(pe, typeof(Sample.Widget).GetMethod("Run").MetadataToken).GetCell(4).AsBlob());
				var resource = pe.Metadata().GetTable(Tables.TableKind.ManifestResource).RowAt(0);
				Assert.Equal("Sample.Strings.resources", resource.GetCell(2).AsString());
				using (var reader = new ResourceReader(pe.Metadata().GetResourceStream(0)))
					Assert.Equal("Hello", reader.Cast<System.Collections.DictionaryEntry>().Single(e => (string)e.Key == "Greeting").Value);
			}
		}

		[Fact]
		public void FrameworkAssemblyReadsWithWideIndices()
		{
			using (var pe = new PeFile(typeof(object).Assembly.Location))
			{
				Assert.Equal(4, pe.Metadata().Tables.StringIndexSize());
				var type = Row(pe, typeof(string).MetadataToken);
				Assert.Equal("System.String", type.GetCell(2).AsString() + "." + type.GetCell(1).AsString());
				var concat = typeof(string).GetMethod("Concat", new[] { typeof(string), typeof(string) });
				Assert.Equal("Concat", Row(pe, concat.MetadataToken).GetCell(3).AsString());
				Assert.Equal(typeof(string).GetFields(BindingFlags.Public | BindingFlags.Static).Single().Name,
					Row(pe, typeof(string).GetField("Empty").MetadataToken).GetCell(1).AsString());
			}
		}

		static PeFile.MethodHeader Body(PeFile pe, MethodInfo method)
		{
			var reader = pe.GetReader();
			reader.BaseStream.Position = pe.Headers().RvaToOffset(Row(pe, method.MetadataToken).GetCell(0).AsInt32());
			return new PeFile.MethodHeader(null, reader);
		}

		static System.Collections.Generic.List<EntryRecord> Decode(PeFile pe, PeFile.MethodHeader header)
		{
			var code = new BinaryReader(new MemoryStream(header.GetCode()));
			var instructions = new System.Collections.Generic.List<EntryRecord>();
			while (code.BaseStream.Position < code.BaseStream.Length)
				instructions.Add(pe.Metadata().ReadInstruction(null, code));
			return instructions;
		}

		[Fact]
		public void MethodBodyGivesItsCodeClausesLocalsAndInstructions()
		{
			var run = typeof(Sample.Widget).GetMethod("Run");
			var expected = run.GetMethodBody();
			using (var pe = new PeFile(SamplePath))
			{
				var header = Body(pe, run);
				Assert.Equal(expected.GetILAsByteArray(), header.GetCode());
				Assert.Equal(expected.LocalSignatureMetadataToken, header.GetLocalSignature());
				Assert.Equal(expected.MaxStackSize, header.MaxStack());
				var clauses = header.GetClauses();
				Assert.Equal(expected.ExceptionHandlingClauses.Select(c => new[] { (int)c.Flags, c.TryOffset, c.TryLength, c.HandlerOffset, c.HandlerLength }),
					clauses.Select(c => new[] { c.Flags, c.TryOffset, c.TryLength, c.HandlerOffset, c.HandlerLength }));
				Assert.Equal("InvalidOperationException", Row(pe, clauses.Single(c => c.Flags == 0).ClassTokenOrFilter).GetCell(1).AsString());
				// The instructions cover the code exactly, and every branch lands on one of them.
				var instructions = Decode(pe, header);
				Assert.Equal(header.GetCode(), instructions.SelectMany(i => i.Data).ToArray());
				var branches = instructions.Where(i => i.Kind.FlowControl == System.Reflection.Emit.FlowControl.Cond_Branch || i.Kind.FlowControl == System.Reflection.Emit.FlowControl.Branch).ToList();
				Assert.NotEmpty(branches);
				Assert.All(branches, b => Assert.Contains(instructions, i => i.Position == (int)b.Value));
				Assert.Contains(instructions, i => i.Kind.Equals((OpCode)System.Reflection.Emit.OpCodes.Leave_S));
				// A tiny body loads the user string "w".
				Assert.Equal("w", Decode(pe, Body(pe, typeof(Sample.Widget).GetProperty("Name").GetGetMethod())).Single(i => i.Kind.ToString() == "ldstr").Value);
			}
		}

		[Fact]
		public void HeaderFieldsFollowTheMagicNotTheMachine()
		{
			byte[] bytes = File.ReadAllBytes(SamplePath);
			string copy = Path.Combine(Path.GetTempPath(), "PeFileTests.amd64.dll");
			// Machine AMD64 on a PE32 image: the 32-bit layout still applies.
			int pe = BitConverter.ToInt32(bytes, 60);
			bytes[pe + 4] = 0x64;
			bytes[pe + 5] = 0x86;
			File.WriteAllBytes(copy, bytes);
			using (var file = new PeFile(copy))
			{
				var last = file.Headers().Sections.Last();
				Assert.Equal((last.VirtualAddress + last.VirtualSize + 0x1FFF) & ~0x1FFF, file.Headers().GetImageSize());
				Assert.Equal("Widget", Row(file, typeof(Sample.Widget).MetadataToken).GetCell(1).AsString());
			}
		}

		[Fact]
		public void TruncatedFileFailsWithTheReadersOwnError()
		{
			byte[] bytes = File.ReadAllBytes(SamplePath);
			string cut = Path.Combine(Path.GetTempPath(), "PeFileTests.cut.dll");
			File.WriteAllBytes(cut, bytes.Take(bytes.Length / 2).ToArray());
			Assert.Throws<PeFile.BadImageException>(() => new PeFile(cut));
		}

		[Fact]
		public void MappedStreamSeeksBackFromTheEnd()
		{
			byte[] bytes = File.ReadAllBytes(SamplePath);
			using (var stream = new MappedFileStream(SamplePath))
			{
				Assert.Equal(bytes.Length - 4, stream.Seek(-4, SeekOrigin.End));
				var tail = new byte[8];
				Assert.Equal(4, stream.Read(tail, 0, 8));
				Assert.Equal(bytes.Skip(bytes.Length - 4), tail.Take(4));
			}
		}
	}
}

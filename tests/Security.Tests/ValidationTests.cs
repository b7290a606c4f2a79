using System;
using System.IO;
using System.Linq;
using App;
using App.Resources;
using Xunit;

namespace Security.Tests
{
	public class ValidationTests
	{

		/// <summary>The sample with one patch; pe is the offset of the NT headers.</summary>
		private static byte[] Patched(Action<byte[], int> patch)
		{
			byte[] bytes = File.ReadAllBytes(PeFileTests.SamplePath);
			patch(bytes, BitConverter.ToInt32(bytes, 60));
			return bytes;
		}

		private static string[] Validate(byte[] bytes)
		{
			var pane = new MessagesPane();
			PeValidator.ValidateStream(new MemoryStream(bytes), new MessageWriter(pane));
			return pane.Lines.Where(l => l.Length != 0).ToArray();
		}

		private static void Put(byte[] bytes, int offset, uint value)
		{
			BitConverter.GetBytes(value).CopyTo(bytes, offset);
		}

		[Fact]
		public void OpeningABrokenCopyFromTheStartShowsTheFaultAndStillOpensIt()
		{
			string copy = Path.Combine(Path.GetTempPath(), "ValidationTests." + Guid.NewGuid().ToString("N") + ".dll");
			// File alignment 0x300 is no power of two.
			File.WriteAllBytes(copy, Patched((b, pe) => Put(b, pe + 24 + 36, 0x300)));
			using (var form = new MainForm(new[] { copy }))
			{
				form.OpenFiles(form.FilesToOpen);
				Assert.Equal("MessagePrefixNotPowerOfTwo", form.Messages.Lines[0]);
				Assert.Single(form.Browser.Rows.Items);
			}
		}

		[Fact]
		public void HeaderChecksReportTheFirstBrokenField()
		{
			// Every header, section and runtime-header check passes on the sample; the import
			// check compares the library name with a hidden text, so it reports its name.
			Assert.Equal(new[] { "MessagePrefixUnexpectedImportLibrary" }, Validate(File.ReadAllBytes(PeFileTests.SamplePath)));
			Assert.Equal(new[] { "MessagePrefixInvalidDosSignature" }, Validate(Patched((b, pe) => b[0] = (byte)'X')));
			Assert.Equal(new[] { "MessagePrefixInvalidPeSignature" }, Validate(Patched((b, pe) => b[pe] = (byte)'X')));
			Assert.Equal(new[] { "MessagePrefixInvalidOptionalHeaderMagic" }, Validate(Patched((b, pe) => b[pe + 24 + 1] = 2)));
			Assert.Equal(new[] { "MessagePrefixNotAligned" }, Validate(Patched((b, pe) => Put(b, pe + 24 + 28, 0x12345))));
		}

		[Fact]
		public void SectionChecksReportMisplacedRawData()
		{
			int lastSection = 0;
			Patched((b, pe) => lastSection = pe + 24 + BitConverter.ToUInt16(b, pe + 20) + 40 * (BitConverter.ToUInt16(b, pe + 6) - 1));
			// A raw pointer off the file alignment, then raw data that runs past the file's end.
			Assert.Equal(new[] { "MessagePrefixNotAligned" }, Validate(Patched((b, pe) => Put(b, lastSection + 20, BitConverter.ToUInt32(b, lastSection + 20) + 0x10))));
			Assert.Equal(new[] { "MessagePrefixSectionRawDataOutOfRange" }, Validate(Patched((b, pe) => Put(b, lastSection + 16, 0x100000))));
		}

		[Fact]
		public void SkipPeValidationAcceptsAnyFileUnread()
		{
			string garbage = Path.GetTempFileName();
			File.WriteAllText(garbage, new string('x', 100));
			var pane = new MessagesPane();
			BoxedValue.RuntimeSettings.SkipPeValidation = true;
			try
			{
				Assert.True(PeValidator.ValidateFile(garbage, new MessageWriter(pane)));
				Assert.True(BoxedValue.ValidateHeaders(garbage));
			}
			finally
			{
				BoxedValue.RuntimeSettings.SkipPeValidation = false;
			}
			Assert.Equal("", pane.Text);
			Assert.False(PeValidator.ValidateFile(garbage, new MessageWriter(pane)));
			Assert.Equal("MessagePrefixInvalidDosSignature", pane.Lines[0]);
		}
	}
}

/*
 * Checks that a file, stream or reader holds a PE image shaped the way this program expects, and
 * stops at the first failing check after sending one message to a MessageWriter. ValidateFile
 * opens the file, ValidateStream wraps a stream, and ValidateReader runs the checks in order: DOS
 * header, NT headers, optional header alignments, section table, data directories, then the CLR
 * header. When the NT headers are not IsLoaded, the base relocations, the import table and the
 * entry-point bytes are also checked. Every RVA lookup reads the section table again from the
 * stream and moves the reader's position, so each check sets Position itself before it reads.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace App.Resources
{
    public class PeValidator
    {
        /// <summary>
        /// Built once when the type is initialised. Report puts it in front of every message.
        /// </summary>
        private static string messagePrefix = StringTable.MessagePrefix();
        /// <summary>
        /// Returns true at once, without opening the file, when RuntimeSettings.SkipPeValidation is
        /// set. Errors from opening the file are not caught and reach the caller. The stream is
        /// opened read-only with FileShare.Read and is closed in the finally block, even when
        /// validation throws.
        /// </summary>
        internal static bool ValidateFile(string path, MessageWriter writer)
        {
            if (BoxedValue.RuntimeSettings.SkipPeValidation)
            {
                return true;
            }
            System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            bool result = false;
            try
            {
                result = ValidateStream(fileStream, writer);
            }
            finally
            {
                fileStream.Close();
            }
            return result;
        }
        internal static bool ValidateStream(System.IO.Stream stream, MessageWriter writer)
        {
            // The BinaryReader is not disposed here, so the caller keeps ownership of the stream.
            return ValidateReader(new System.IO.BinaryReader(stream), writer);
        }
        internal static bool ValidateReader(System.IO.BinaryReader reader, MessageWriter writer)
        {
            // Rewinds to offset 0 so the result does not depend on where the caller left the
            // stream.
            reader.BaseStream.Position = 0L;
            PageLayout dosHeader = default(PageLayout);
            Segment ntHeaders = default(Segment);
            // Only Flags and Cell1 of the DOS header are used later. Flags gives the file offset
            // of the NT headers.
            PeFormat.Read(reader, ref dosHeader);
            if (!CheckDosHeader(dosHeader, writer))
            {
                return false;
            }
            // The offset is checked against PeFormat.AlignmentMask before the reader seeks to it.
            if (!CheckQuadAligned((long)dosHeader.Flags, StringTable.PeHeaderOffsetName(), writer))
            {
                return false;
            }
            reader.BaseStream.Position = (long)dosHeader.Flags;
            PeFormat.Read(reader, ref ntHeaders);
            if (!CheckSignature(ntHeaders, writer))
            {
                return false;
            }
            // The file header is checked before the optional header because the expected
            // optional-header size and magic both depend on its Machine value.
            if (!CheckFileHeader(ntHeaders, writer))
            {
                return false;
            }
            if (!CheckOptionalHeader(ntHeaders, writer))
            {
                return false;
            }
            // Reads SizeOfOptionalHeader from whichever variant IsLoaded selects, and requires it
            // to pass the same mask check used for the header offset.
            if (!CheckQuadAligned((long)(ntHeaders.IsLoaded ? ntHeaders.Body.FileHeader.SizeOfOptionalHeader : ntHeaders.Header.FileHeader.SizeOfOptionalHeader), StringTable.OptionalHeaderSizeName(), writer))
            {
                return false;
            }
            // Check sections
            if (!CheckSections(reader, dosHeader, ntHeaders, writer))
            {
                return false;
            }
            // Runs after the section table is accepted, because this step and the later ones map
            // RVAs to file offsets through that table.
            if (!CheckDataDirectories(ntHeaders, writer))
            {
                return false;
            }
            if (!CheckClrHeader(reader, dosHeader, ntHeaders, writer))
            {
                return false;
            }
            // The relocation, import and entry-point checks run only for the variant that is not
            // IsLoaded.
            if (!ntHeaders.IsLoaded)
            {
                bool noRelocations = false;
                uint importAddressTable = 0;
                // There are three outcomes. If a relocation directory maps and is valid, the
                // import table and entry point are checked. If it does not map, noRelocations is
                // true and both checks are skipped, so the image passes. If it maps but is
                // invalid, the else branch returns false.
                if (CheckRelocations(reader, dosHeader, ntHeaders, writer, ref noRelocations) && !noRelocations)
                {
                    if (!CheckImportTable(reader, dosHeader, ntHeaders, writer, ref importAddressTable))
                    {
                        return false;
                    }
                    if (!CheckEntryPoint(reader, dosHeader, ntHeaders, writer, importAddressTable))
                    {
                        return false;
                    }
                }
                else if (!noRelocations)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Every failure message goes through here, so each one carries messagePrefix and is passed
        /// to writer.Select.
        /// </summary>
        private static void Report(MessageWriter writer, string message)
        {
            writer.Select(messagePrefix + message);
        }
        private static bool CheckDosHeader(PageLayout dosHeader, MessageWriter writer)
        {
            if (dosHeader.Cell1 != PeFormat.DosSignature)
            {
                Report(writer, StringTable.InvalidDosSignature());
                return false;
            }
            // A zero value means there is no NT header offset. Seeking to it would read the DOS
            // header again as NT headers.
            if (dosHeader.Flags == 0u)
            {
                Report(writer, StringTable.MissingPeHeaderOffset());
                return false;
            }
            return true;
        }
        private static bool CheckSignature(Segment ntHeaders, MessageWriter writer)
        {
            // The Body and Header variants keep the signature in same-named fields. Only the
            // IsLoaded flag chooses which one is read.
            if ((ntHeaders.IsLoaded ? ntHeaders.Body.Signature : ntHeaders.Header.Signature) != PeFormat.NtSignature)
            {
                Report(writer, StringTable.InvalidPeSignature());
                return false;
            }
            return true;
        }
        private static bool CheckFileHeader(Segment ntHeaders, MessageWriter writer)
        {
            FileHeader fileHeader = ntHeaders.IsLoaded ? ntHeaders.Body.FileHeader : ntHeaders.Header.FileHeader;
            // Any bit that overlaps PeFormat.ReservedCharacteristicsMask rejects the file.
            if ((fileHeader.Characteristics & PeFormat.ReservedCharacteristicsMask) != 0)
            {
                Report(writer, StringTable.InvalidCharacteristics());
                return false;
            }
            // For x86 or ARM machines the expected size is the marshalled size of TableHeader. For
            // any other machine it is the marshalled size of OptionalHeader32.
            // SizeOfOptionalHeader must match exactly.
            int expectedSize = ((PeFormat.IsX86Machine(fileHeader.Machine) || PeFormat.IsArmMachine(fileHeader.Machine)) ? Marshal.SizeOf(typeof(TableHeader)) : Marshal.SizeOf(typeof(OptionalHeader32)));
            if (fileHeader.SizeOfOptionalHeader != expectedSize)
            {
                Report(writer, StringTable.InvalidOptionalHeaderSize());
                return false;
            }
            return true;
        }
        private static bool CheckOptionalHeader(Segment ntHeaders, MessageWriter writer)
        {
            FileHeader fileHeader = ntHeaders.IsLoaded ? ntHeaders.Body.FileHeader : ntHeaders.Header.FileHeader;
            int expectedSize = ((PeFormat.IsX86Machine(fileHeader.Machine) || PeFormat.IsArmMachine(fileHeader.Machine)) ? Marshal.SizeOf(typeof(TableHeader)) : Marshal.SizeOf(typeof(OptionalHeader32)));
            if (fileHeader.SizeOfOptionalHeader != expectedSize)
            {
                Report(writer, StringTable.InvalidOptionalHeaderSize());
                return false;
            }
            // The magic must agree with the machine: x86 or ARM needs Pe32Magic, and any other
            // machine needs Pe32PlusMagic. The Header variant keeps this value in a field named
            // Signature.
            if ((ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.Magic : ntHeaders.Header.OptionalHeader.Signature) != (((PeFormat.IsX86Machine(fileHeader.Machine) || PeFormat.IsArmMachine(fileHeader.Machine)) ? PeFormat.Pe32Magic : PeFormat.Pe32PlusMagic)))
            {
                Report(writer, StringTable.InvalidOptionalHeaderMagic());
                return false;
            }
            // In the Header variant, Reserved5 holds the value checked as file alignment and
            // Reserved4 the value checked as section alignment. The same pairing is used
            // throughout this method and in CheckSection.
            if (!CheckPowerOfTwo(ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.FileAlignment : ntHeaders.Header.OptionalHeader.Reserved5, StringTable.FileAlignmentName(), writer))
            {
                return false;
            }
            if (!CheckPowerOfTwo(ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.SectionAlignment : ntHeaders.Header.OptionalHeader.Reserved4, StringTable.SectionAlignmentName(), writer))
            {
                return false;
            }
            // File alignment must be a multiple of 512. For example, 0x200 and 0x1000 pass, while
            // 0x100 fails because 0x100 & 0x1FF is not zero.
            if (!CheckAligned(ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.FileAlignment : ntHeaders.Header.OptionalHeader.Reserved5, 512u, StringTable.FileAlignmentName(), writer))
            {
                return false;
            }
            CheckAligned(ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.SectionAlignment : ntHeaders.Header.OptionalHeader.Reserved4, PeFormat.DefaultSectionAlignment, StringTable.SectionAlignmentName(), writer);
            // Section alignment must be a multiple of file alignment. For example, 0x1000 over
            // 0x200 passes. This relies on file alignment already having passed the power-of-two
            // check.
            if (!CheckAligned(ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.SectionAlignment : ntHeaders.Header.OptionalHeader.Reserved4, (ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.FileAlignment : ntHeaders.Header.OptionalHeader.Reserved5), StringTable.SectionAlignmentName(), writer))
            {
                return false;
            }
            // For the Body variant, ImageBase is cast to uint, so only its low 32 bits must be a
            // multiple of 65536.
            if (!CheckAligned(ntHeaders.IsLoaded ? (uint)ntHeaders.Body.OptionalHeader.ImageBase : ntHeaders.Header.OptionalHeader.Reserved3, 65536u, StringTable.ImageBaseName(), writer))
            {
                return false;
            }
            // SizeOfImage (Top in the Header variant) must be a multiple of section alignment.
            // SizeOfHeaders (Right) must be a multiple of file alignment.
            if (!CheckAligned(ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.SizeOfImage : ntHeaders.Header.OptionalHeader.Top, ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.SectionAlignment : ntHeaders.Header.OptionalHeader.Reserved4, StringTable.SizeOfImageName(), writer))
            {
                return false;
            }
            if (!CheckAligned(ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.SizeOfHeaders : ntHeaders.Header.OptionalHeader.Right, ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.FileAlignment : ntHeaders.Header.OptionalHeader.Reserved5, StringTable.SizeOfHeadersName(), writer))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Tests the value against PeFormat.AlignmentMask. It is used for values that are not
        /// covered by an alignment field from the header.
        /// </summary>
        private static bool CheckQuadAligned(long value, string name, MessageWriter writer)
        {
            if ((value & PeFormat.AlignmentMask) != 0L)
            {
                Report(writer, string.Format(StringTable.NotQuadAligned(), name));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Assumes alignment is a power of two, so alignment - 1 masks the low bits. Example:
        /// 0x1200 with alignment 0x200 gives 0x1200 &amp; 0x1FF = 0, which passes. If alignment is
        /// 0, the mask becomes uint.MaxValue and only a value of 0 passes.
        /// </summary>
        private static bool CheckAligned(uint value, uint alignment, string name, MessageWriter writer)
        {
            if ((value & (alignment - 1)) != 0)
            {
                Report(writer, string.Format(StringTable.NotAligned(), name));
                return false;
            }
            return true;
        }
        /// <summary>
        /// A power of two has exactly one bit set, so value &amp; (value - 1) clears it to zero.
        /// Example: 0x200 &amp; 0x1FF = 0 passes, while 0x300 &amp; 0x2FF = 0x200 fails. A value of
        /// 0 also passes this test.
        /// </summary>
        private static bool CheckPowerOfTwo(uint value, string name, MessageWriter writer)
        {
            if ((value & (value - 1)) != 0)
            {
                Report(writer, string.Format(StringTable.NotPowerOfTwo(), name));
                return false;
            }
            return true;
        }
        /// <summary>
        /// ntHeaders is a copy, so re-reading it here does not change the caller's value. Reading
        /// it again puts the reader just past the NT header structure, where the section headers
        /// are then read one after another, NumberOfSections times.
        /// </summary>
        private static ImageHeader[] ReadSections(System.IO.BinaryReader reader, PageLayout dosHeader, Segment ntHeaders)
        {
            reader.BaseStream.Position = dosHeader.Flags;
            PeFormat.Read(reader, ref ntHeaders);
            ImageHeader[] sections = new ImageHeader[ntHeaders.IsLoaded ? ntHeaders.Body.FileHeader.NumberOfSections : ntHeaders.Header.FileHeader.NumberOfSections];
            for (int i = 0; i < sections.Length; i++)
            {
                sections[i] = default(ImageHeader);
                PeFormat.Read(reader, ref sections[i]);
            }
            return sections;
        }
        private static bool CheckSections(System.IO.BinaryReader reader, PageLayout dosHeader, Segment ntHeaders, MessageWriter writer)
        {
            // previousRawEnd and previousVirtualEnd start at 0. This forces the sections to be in
            // ascending order without overlap, both in the file and in memory.
            ImageHeader[] sections = ReadSections(reader, dosHeader, ntHeaders);
            int previousRawEnd = 0;
            int previousVirtualEnd = 0;
            long fileLength = reader.BaseStream.Length;
            for (int i = 0; i < sections.Length; i++)
            {
                if (!CheckSection(sections[i], previousRawEnd, previousVirtualEnd, fileLength, ntHeaders, writer))
                {
                    return false;
                }
                // After each accepted section, the lower bounds for the next one become Flags +
                // Offset (the raw end) and Size + Stride (the virtual end). Both are cast to int.
                previousRawEnd = (int)(sections[i].Flags + sections[i].Offset);
                previousVirtualEnd = (int)(sections[i].Size + sections[i].Stride);
            }
            return true;
        }

        private static bool CheckSection(ImageHeader section, int previousRawEnd, int previousVirtualEnd, long fileLength, Segment ntHeaders, MessageWriter writer)
        {
            // Six values must pass PeFormat.AlignmentMask: Flags, Offset, Size and Stride, plus
            // the two sums Flags + Offset and Size + Stride.
            if (((long)(uint)section.Flags & PeFormat.AlignmentMask) != 0 || ((long)(uint)section.Offset & PeFormat.AlignmentMask) != 0 || ((long)(uint)(section.Offset + section.Flags) & PeFormat.AlignmentMask) != 0 || ((long)(uint)section.Size & PeFormat.AlignmentMask) != 0 || ((long)(uint)section.Stride & PeFormat.AlignmentMask) != 0 || ((long)(uint)(section.Size + section.Stride) & PeFormat.AlignmentMask) != 0)
            {
                Report(writer, string.Format(StringTable.SectionNotAligned(), PeFormat.GetSectionName(section)));
                return false;
            }
            uint sectionAlignment = (ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.SectionAlignment : ntHeaders.Header.OptionalHeader.Reserved4);
            uint fileAlignment = (ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.FileAlignment : ntHeaders.Header.OptionalHeader.Reserved5);
            // Flags and Offset must be multiples of file alignment. Size must be a multiple of
            // section alignment.
            if (!CheckAligned(section.Flags, fileAlignment, string.Format(StringTable.SectionRawPointerNotAligned(), PeFormat.GetSectionName(section)), writer))
            {
                return false;
            }
            if (!CheckAligned(section.Offset, fileAlignment, string.Format(StringTable.SectionRawSizeNotAligned(), PeFormat.GetSectionName(section)), writer))
            {
                return false;
            }
            if (!CheckAligned(section.Size, sectionAlignment, string.Format(StringTable.SectionAddressNotAligned(), PeFormat.GetSectionName(section)), writer))
            {
                return false;
            }
            // The raw span must start at or after the previous section's raw end and must not run
            // past the stream length. Example: if the previous section ends at 0x800, a section
            // with Flags 0x600 is rejected.
            if ((long)(uint)section.Flags < previousRawEnd || (long)(uint)(section.Flags + section.Offset) > fileLength)
            {
                Report(writer, string.Format(StringTable.SectionRawDataOutOfRange(), PeFormat.GetSectionName(section)));
                return false;
            }
            uint imageSize = (ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.SizeOfImage : ntHeaders.Header.OptionalHeader.Top);
            // The virtual span must start at or after the previous virtual end and end within
            // SizeOfImage. Offset must also be at least Stride.
            if ((long)(uint)section.Size < previousVirtualEnd || (section.Size + section.Stride) > imageSize || section.Offset < section.Stride)
            {
                Report(writer, string.Format(StringTable.SectionAddressOutOfRange(), PeFormat.GetSectionName(section)));
                return false;
            }
            return true;
        }
        private static bool CheckDataDirectories(Segment ntHeaders, MessageWriter writer)
        {
            // Loops up to the declared directory count. In the Header variant this count is in the
            // field named Ratio.
            uint count = (ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.NumberOfRvaAndSizes : ntHeaders.Header.OptionalHeader.Ratio);
            for (int i = 0; i < (long)(uint)count; i++)
            {
                Span directory = PeFormat.GetDataDirectory(ntHeaders, i);
                // A directory is rejected only when both Low and High are nonzero and its index is
                // outside the allowed set {0, 1, 2, 4, 5, 6, 12, 14}. Example: index 3 with Low
                // 0x1000 and High 0x10 is rejected, but the same values at index 4 pass.
                if (directory.Low != 0 && directory.High != 0 && i != 0 && i != 1 && i != 2 && i != 4 && i != 5 && i != 6 && i != 12 && i != 14)
                {
                    Report(writer, string.Format(StringTable.UnexpectedDataDirectory(), i));
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Finds the section whose range [Size, Size + Offset) holds the RVA and returns Flags +
        /// (rva - Size). Example: with Size 0x2000, Offset 0x400 and Flags 0x600, RVA 0x2010 maps
        /// to 0x610. It returns 0 when no section matches, and callers treat 0 as unmapped.
        /// </summary>
        internal static uint RvaToFileOffset(uint rva, System.IO.BinaryReader reader, PageLayout dosHeader, Segment ntHeaders)
        {
            ImageHeader[] sections = ReadSections(reader, dosHeader, ntHeaders);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i].Size <= rva && sections[i].Size + sections[i].Offset > rva)
                {
                    return sections[i].Flags + (rva - sections[i].Size);
                }
            }
            return 0u;
        }
        /// <summary>
        /// Uses the same range test as RvaToFileOffset but returns the section itself. When nothing
        /// matches it returns a default ImageHeader with all fields zero.
        /// </summary>
        internal static ImageHeader FindSectionByRva(uint rva, System.IO.BinaryReader reader, PageLayout dosHeader, Segment ntHeaders)
        {
            ImageHeader[] sections = ReadSections(reader, dosHeader, ntHeaders);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i].Size <= rva && sections[i].Size + sections[i].Offset > rva)
                {
                    return sections[i];
                }
            }
            return default(ImageHeader);
        }
        private static bool CheckImportTable(System.IO.BinaryReader reader, PageLayout dosHeader, Segment ntHeaders, MessageWriter writer, ref uint importAddressTable)
        {
            // Low is used as the RVA of the directory and High as its size.
            Span directory = (ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.DataDirectories.ImportTable : ntHeaders.Header.OptionalHeader.Slots.ImportTable);
            uint offset = RvaToFileOffset(directory.Low, reader, dosHeader, ntHeaders);
            if (offset == 0)
            {
                Report(writer, StringTable.ImportTableMissing());
                return false;
            }
            ImageHeader section = FindSectionByRva(directory.Low, reader, dosHeader, ntHeaders);
            // The whole directory must end inside the section that contains it. Its size must also
            // hold at least two ControlBlock entries: the descriptor and the zero terminator read
            // below.
            if ((long)(section.Flags + section.Offset) < (long)(offset + directory.High) || directory.High < Marshal.SizeOf(typeof(ControlBlock)) * 2)
            {
                Report(writer, StringTable.ImportTableSizeInvalid());
                return false;
            }
            ControlBlock descriptor = default(ControlBlock);
            ControlBlock terminator = default(ControlBlock);
            reader.BaseStream.Position = offset;
            PeFormat.Read(reader, ref descriptor);
            PeFormat.Read(reader, ref terminator);
            // Checksum is the RVA used for the first thunk table. The following entry's Checksum
            // must be zero to end the list, and Length must be zero.
            if (descriptor.Checksum == 0)
            {
                Report(writer, StringTable.ImportLookupTableMissing());
                return false;
            }
            if (terminator.Checksum != 0)
            {
                Report(writer, StringTable.ImportTableNotTerminated());
                return false;
            }
            if (descriptor.Length != 0)
            {
                Report(writer, StringTable.ImportForwarderChainSet());
                return false;
            }
            // Offset is the RVA of the library name. The name is upper-cased before it is
            // compared, so the comparison ignores case on the file's side.
            uint nameOffset = RvaToFileOffset(descriptor.Offset, reader, dosHeader, ntHeaders);
            reader.BaseStream.Position = nameOffset;
            string libraryName = ReadAsciiZ(reader);
            if (!libraryName.ToUpper().Equals(StringTable.RuntimeLibraryName()))
            {
                Report(writer, string.Format(StringTable.UnexpectedImportLibrary(), libraryName));
                return false;
            }
            if (!CheckThunkTable(descriptor.Checksum, reader, dosHeader, ntHeaders, section, skipEntries: false, writer))
            {
                Report(writer, StringTable.InvalidImportLookupTable());
                return false;
            }
            // Reserved is the second thunk table. It is checked for position only (skipEntries is
            // true), and only when it differs from Checksum. It is returned through
            // importAddressTable for CheckEntryPoint.
            if (descriptor.Checksum != descriptor.Reserved && !CheckThunkTable(descriptor.Reserved, reader, dosHeader, ntHeaders, section, skipEntries: true, writer))
            {
                Report(writer, StringTable.InvalidImportAddressTable());
                return false;
            }
            importAddressTable = descriptor.Reserved;
            return true;
        }
        /// <summary>
        /// All bounds here are checked against the section that holds the import directory, which
        /// is passed in as section. Several failure paths return false without reporting anything;
        /// in those cases CheckImportTable reports the table as invalid.
        /// </summary>
        private static bool CheckThunkTable(uint rva, System.IO.BinaryReader reader, PageLayout dosHeader, Segment ntHeaders, ImageHeader section, bool skipEntries, MessageWriter writer)
        {
            uint offset = RvaToFileOffset(rva, reader, dosHeader, ntHeaders);
            if (offset == 0)
            {
                return false;
            }
            // Eight bytes must fit in the section, because two 4-byte entries are read.
            if (offset + 8u > section.Flags + section.Offset)
            {
                return false;
            }
            if (skipEntries)
            {
                return true;
            }
            reader.BaseStream.Position = offset;
            // The table must hold exactly one import: a nonzero first entry followed by a zero
            // entry.
            uint entry = reader.ReadUInt32();
            if (entry == 0)
            {
                Report(writer, StringTable.InvalidImportThunk());
                return false;
            }
            if (reader.ReadUInt32() != 0)
            {
                Report(writer, StringTable.InvalidImportThunk());
                return false;
            }
            // An entry with its top bit set is reported as an import by ordinal and rejected.
            if ((entry & 2147483648u) != 0)
            {
                Report(writer, StringTable.ImportByOrdinal());
                return false;
            }
            offset = RvaToFileOffset(entry, reader, dosHeader, ntHeaders);
            if (offset == 0)
            {
                return false;
            }
            string expectedEntryName = StringTable.ExpectedEntryName();
            string alternateEntryName = StringTable.AlternateEntryName();
            // Before the structure is read, the space needed is checked: 4 bytes before the name,
            // plus the expected name's length, plus a terminating byte. All of it must fit in the
            // section.
            if ((long)(offset + 4u) + expectedEntryName.Length + 1 > (long)(section.Flags + section.Offset))
            {
                return false;
            }
            reader.BaseStream.Position = offset;
            ByteBuffer hintName = default(ByteBuffer);
            PeFormat.Read(reader, ref hintName);
            string entryName = Encoding.ASCII.GetString(hintName.Data);
            // The decoded name must match one of the two names exactly, including case.
            if (string.Compare(entryName, expectedEntryName, ignoreCase: false) != 0 && string.Compare(entryName, alternateEntryName, ignoreCase: false) != 0)
            {
                Report(writer, StringTable.UnexpectedImportPrefix() + entryName + StringTable.UnexpectedImportSuffix());
                Report(writer, StringTable.UnexpectedImportNote());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads bytes until a zero byte and casts each byte to char. At the end of the stream,
        /// BinaryReader.ReadByte throws EndOfStreamException.
        /// </summary>
        private static string ReadAsciiZ(System.IO.BinaryReader reader)
        {
            byte value = 0;
            string text = string.Empty;
            while ((value = reader.ReadByte()) != 0)
            {
                text += ((char)value).ToString();
            }
            return text;
        }
        private static bool CheckRelocations(System.IO.BinaryReader reader, PageLayout dosHeader, Segment ntHeaders, MessageWriter writer, ref bool missing)
        {
            Span directory = (ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.DataDirectories.BaseRelocationTable : ntHeaders.Header.OptionalHeader.Slots.BaseRelocationTable);
            uint offset = RvaToFileOffset(directory.Low, reader, dosHeader, ntHeaders);
            // A relocation directory that does not map is not an error here. It is reported back
            // through missing so that ValidateReader skips the import and entry-point checks.
            missing = offset == 0;
            if (missing)
            {
                return true;
            }
            ImageHeader section = FindSectionByRva(directory.Low, reader, dosHeader, ntHeaders);
            if ((long)(section.Flags + section.Offset) < (long)(offset + directory.High))
            {
                Report(writer, StringTable.RelocationsOutOfSection());
                return false;
            }
            // The directory must be larger than one Dimensions structure by at least 2 bytes.
            if (directory.High < Marshal.SizeOf(typeof(Dimensions)) + 2)
            {
                Report(writer, string.Format(StringTable.RelocationDirectoryTooSmall(), Marshal.SizeOf(typeof(Dimensions)), directory.High));
                return false;
            }
            reader.BaseStream.Position = offset;
            Dimensions block = default(Dimensions);
            PeFormat.Read(reader, ref block);
            // The Height of the first block must equal the directory size. This means the
            // directory must consist of exactly one block.
            if (block.Height != directory.High)
            {
                Report(writer, string.Format(StringTable.RelocationSizeMismatch(), directory.High, block.Height));
                return false;
            }
            if (block.Height < Marshal.SizeOf(typeof(Dimensions)))
            {
                Report(writer, string.Format(StringTable.RelocationBlockTooSmall(), Marshal.SizeOf(typeof(Dimensions)), block.Height));
                return false;
            }
            return true;
        }
        private static bool CheckClrHeader(System.IO.BinaryReader reader, PageLayout dosHeader, Segment ntHeaders, MessageWriter writer)
        {
            Span directory = (ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.DataDirectories.ClrHeader : ntHeaders.Header.OptionalHeader.Slots.ClrHeader);
            uint offset = RvaToFileOffset(directory.Low, reader, dosHeader, ntHeaders);
            if (offset == 0)
            {
                Report(writer, StringTable.ClrHeaderMissing());
                return false;
            }
            // The directory size must be at least the marshalled size of ResourceTable, and that
            // many bytes must fit inside the section that contains it.
            if (Marshal.SizeOf(typeof(ResourceTable)) > directory.High)
            {
                Report(writer, StringTable.ClrHeaderTooSmall());
                return false;
            }
            ImageHeader section = FindSectionByRva(directory.Low, reader, dosHeader, ntHeaders);
            if ((long)offset + Marshal.SizeOf(typeof(ResourceTable)) > (long)(section.Flags + section.Offset))
            {
                Report(writer, StringTable.ClrHeaderOutOfSection());
                return false;
            }
            reader.BaseStream.Position = offset;
            ResourceTable clrHeader = default(ResourceTable);
            // The header is read into clrHeader. The method then returns true without testing any
            // of its fields.
            PeFormat.Read(reader, ref clrHeader);
            return true;
        }
        /// <summary>
        /// Returns false for arrays of different lengths. Otherwise it compares the arrays byte by
        /// byte.
        /// </summary>
        private static bool BytesEqual(byte[] first, byte[] second)
        {
            if (first.Length != second.Length)
            {
                return false;
            }
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }
            return true;
        }
        private static bool CheckEntryPoint(System.IO.BinaryReader reader, PageLayout dosHeader, Segment ntHeaders, MessageWriter writer, uint importAddressTable)
        {
            if (!ntHeaders.IsLoaded)
            {
                // In the Header variant the entry-point RVA is in the field named Flags. An RVA of
                // zero or one that does not map is rejected.
                uint entryPoint = (ntHeaders.Header.OptionalHeader.Flags);
                if (entryPoint == 0)
                {
                    Report(writer, StringTable.EntryPointMissing());
                    return false;
                }
                uint stubOffset = RvaToFileOffset(entryPoint, reader, dosHeader, ntHeaders);
                if (stubOffset == 0)
                {
                    Report(writer, StringTable.EntryPointNotMapped());
                    return false;
                }
                ImageHeader section = FindSectionByRva(entryPoint, reader, dosHeader, ntHeaders);
                byte[] expectedStub = new byte[2]
                {
                    255,
                    37
                };
                // The stub is the two expected bytes followed by a 4-byte target, 6 bytes in all,
                // and all of it must fit inside the section that holds the entry point.
                int stubLength = expectedStub.Length + 4;
                if ((long)stubOffset + stubLength > (long)(section.Flags + section.Offset))
                {
                    Report(writer, StringTable.EntryPointOutOfSection());
                    return false;
                }
                reader.BaseStream.Position = stubOffset;
                byte[] actualStub = reader.ReadBytes(expectedStub.Length);
                uint jumpTarget = reader.ReadUInt32();
                if (!BytesEqual(actualStub, expectedStub))
                {
                    Report(writer, string.Format(StringTable.EntryPointStubMismatch(), DiagnosticsHost.ByteFormat.ToHexString(expectedStub), DiagnosticsHost.ByteFormat.ToHexString(actualStub)));
                    return false;
                }
                // The target must equal the import address table RVA plus Reserved3, which
                // CheckOptionalHeader checked as the image base. Example: an RVA of 0x2000 with a
                // base of 0x400000 expects 0x402000. The uint addition wraps on overflow.
                uint expectedTarget = importAddressTable + ntHeaders.Header.OptionalHeader.Reserved3;
                if (expectedTarget != jumpTarget)
                {
                    Report(writer, string.Format(StringTable.EntryPointTargetMismatch(), expectedTarget, jumpTarget));
                    return false;
                }
            }
            return true;
        }
    }
}

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Resources
{
	/// <summary>
	/// PE format constants and the readers of the packed PE structures that PeValidator checks.
	/// </summary>
	internal static class PeFormat
	{
		internal const ushort DosSignature = 0x5A4D;
		internal const uint NtSignature = 0x00004550;
		internal const ushort Pe32Magic = 0x10B;
		internal const ushort Pe32PlusMagic = 0x20B;
		/// <summary>Offsets and sizes must be multiples of four.</summary>
		internal const long AlignmentMask = 3L;
		internal const uint DefaultSectionAlignment = 0x1000;
		/// <summary>IMAGE_FILE_16BIT_MACHINE, a characteristic no valid image sets.</summary>
		internal const ushort ReservedCharacteristicsMask = 0x0040;
		/// <summary>
		/// The gap after the section table starts with these bytes ("SN") when the image carries
		/// a strong-name marker.
		/// </summary>
		internal const int MarkerFirst = 0x53;
		internal const int MarkerSecond = 0x4E;
		internal const int MarkerByte = 0x53;

		internal static bool IsX86Machine(ushort machine)
		{
			return machine == 0x014C;
		}

		internal static bool IsArmMachine(ushort machine)
		{
			return machine == 0x01C0 || machine == 0x01C4;
		}

		/// <summary>
		/// The section's name, up to its first zero byte.
		/// </summary>
		internal static string GetSectionName(ImageHeader section)
		{
			Bytes8 n = section.Palette;
			byte[] name = { n.Part1, n.Part2, n.Part3, n.Part4, n.Part5, n.Part6, n.Part7, n.Part8 };
			int length = Array.IndexOf(name, (byte)0);
			return Encoding.ASCII.GetString(name, 0, length < 0 ? name.Length : length);
		}

		/// <summary>
		/// Data directory <paramref name="index"/> of either header kind; an index past the
		/// sixteen directories gives an empty one.
		/// </summary>
		internal static Span GetDataDirectory(Segment ntHeaders, int index)
		{
			SlotGrid s = ntHeaders.IsLoaded ? ntHeaders.Body.OptionalHeader.DataDirectories : ntHeaders.Header.OptionalHeader.Slots;
			Span[] all = { s.Slot1, s.ImportTable, s.Slot3, s.Slot4, s.Slot5, s.BaseRelocationTable, s.Slot7, s.Slot8, s.Slot9, s.Slot10, s.Slot11, s.Slot12, s.Slot13, s.Slot14, s.ClrHeader, s.Slot16 };
			return index < all.Length ? all[index] : default(Span);
		}

		/// <summary>
		/// Reads the NT headers: PE32 into Header, PE32+ into Body, as the optional header's magic
		/// says; IsLoaded tells which. The stream is left after the headers.
		/// </summary>
		internal static void Read(BinaryReader reader, ref Segment value)
		{
			long start = reader.BaseStream.Position;
			reader.BaseStream.Position = start + 4 + Marshal.SizeOf(typeof(FileHeader));
			value.IsLoaded = reader.ReadUInt16() == Pe32PlusMagic;
			reader.BaseStream.Position = start;
			if (value.IsLoaded)
			{
				Read(reader, ref value.Body);
			}
			else
			{
				Read(reader, ref value.Header);
			}
		}

		/// <summary>
		/// Reads an import hint/name entry: the hint, then the name up to its zero byte.
		/// </summary>
		internal static void Read(BinaryReader reader, ref ByteBuffer value)
		{
			value.Length = reader.ReadUInt16();
			MemoryStream name = new MemoryStream();
			byte b;
			while ((b = reader.ReadByte()) != 0)
			{
				name.WriteByte(b);
			}
			value.Data = name.ToArray();
		}

		/// <summary>
		/// Reads a packed structure byte for byte; a file that ends before it throws
		/// EndOfStreamException.
		/// </summary>
		internal static void Read<T>(BinaryReader reader, ref T value) where T : struct
		{
			int size = Marshal.SizeOf(typeof(T));
			byte[] bytes = reader.ReadBytes(size);
			if (bytes.Length < size)
			{
				throw new EndOfStreamException();
			}
			GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				value = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
			}
			finally
			{
				handle.Free();
			}
		}
	}
}

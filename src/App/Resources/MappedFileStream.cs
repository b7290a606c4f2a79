namespace App.Resources
{
    #region using

	using System;
	using System.IO;
	using System.Runtime.InteropServices;

    #endregion
    /// <summary>
    /// Read-only stream over a memory-mapped file.
    /// </summary>
    internal sealed partial class MappedFileStream : Stream, IDisposable
	{
		#region Methods

        /// <summary>
        /// Constructor
        /// </summary>
		public MappedFileStream(string sFilePath)
		{
			m_sFilePath = sFilePath;
			// Maps the file as soon as the stream is built, so a new instance is readable without
			// a separate open call.
			OpenMemoryMap(sFilePath);
		}

        /// <summary>
        /// Destructor
        /// </summary>
		~MappedFileStream()
		{
			// Runs only when the object was not disposed, so the native view and handles are
			// released even if Dispose is never called.
			CloseMemoryMap();
		}

		
		protected override void Dispose(bool disposing)
		{
			// Unmaps before the base class runs its own disposal, so the view is gone whichever of
			// Dispose or Close is called first.
			CloseMemoryMap();
			
			base.Dispose (disposing);
		}

		public override void Close()
		{
			CloseMemoryMap();
			base.Close();
		}
		
		

		#region Stuff Inherited From Stream
		
		public override void Flush()
		{
			// Flushes the whole mapped length from the start of the view; with a zero-length file
			// the byte count is zero.
			FlushViewOfFile(m_hFileMappingView, (uint)Length);
		}
		
		public override long Length
		{
			get
			{
				return m_ulLength;
			}
		}

		public override bool CanRead
		{
			get
			{
				// Readability follows the view: once the map is closed the view pointer is zero
				// and both reading and seeking report false.
				return (m_hFileMappingView != IntPtr.Zero);
			}
		}
		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}
		public override bool CanSeek
		{
			get
			{
				return (m_hFileMappingView != IntPtr.Zero);
			}
		}
		
		public override long Position
		{
			get
			{
				return CurrentOffset;
			}
			set
			{
				// The value is cut to 32 bits, so positions above the uint range wrap rather than
				// failing.
				CurrentOffset = (uint)value;
			}
		}
		
		public override void SetLength(long memoryLength)
		{
		}
		
		public override void Write(byte[] buffer, int offSet, int count)
		{
		}

		public override long Seek(long offset, SeekOrigin origin) 
		{
			// Only a negative position from Begin is refused; Current and End move by a signed
			// offset.
			if (offset < 0 && origin == SeekOrigin.Begin)
				throw new ArgumentOutOfRangeException(Messages.OffsetRangeMessage);
			switch (origin) 
			{
				case SeekOrigin.Begin:
					CurrentOffset = (uint)offset;
					break;
				case SeekOrigin.Current:
					// The result is not checked against Length.
					CurrentOffset = (uint)(CurrentOffset + offset);
					break;
				case SeekOrigin.End:
					// Counts from the end, e.g. a length of 100 and an offset of -10 gives
					// position 90.
					CurrentOffset = (uint)(m_ulLength + offset);
					break;
			}
			return CurrentOffset;
		}
		
		public override int Read(byte [] bytes, int offSet, int count) 
		{
			if (bytes == null)
				throw new ArgumentNullException("bytes", Messages.NullBufferMessage);
			if (offSet < 0)
				throw new ArgumentOutOfRangeException(Messages.OffsetRangeMessage);
			if (count < 0)
				throw new ArgumentOutOfRangeException(Messages.CountRangeMessage);
			// Clamps the copy to the bytes left, e.g. length 100, position 90 and count 20 copy
			// 10; the space left in the buffer after offSet is not checked here.
			int ImagicToCopy = ((CurrentOffset + count) > m_ulLength ?
				(int)m_ulLength - (int)CurrentOffset :
				count);
			Marshal.Copy(new IntPtr(GetImagereadPosition().ToInt64() + CurrentOffset),
				bytes, offSet, ImagicToCopy);
			// Moves forward only by what was copied, so at the end of the file Read returns zero.
			CurrentOffset += (uint)ImagicToCopy;
			return ImagicToCopy;
		}
		#endregion

		#endregion

		#region Private Members

		private IntPtr m_hFileMappingView;
		private int m_ulLength;
		private string m_sFilePath;
		internal uint CurrentOffset;
		
		#endregion

		#region Internal Stuff
		
		internal class Messages
		{
			internal static string MessageText01 = (string)StringTable.gua();
			internal static string MessageText02 = (string)StringTable.gub();
			internal static string MessageText03 = (string)StringTable.guc();
			internal static string MessageText04 = (string)StringTable.gud();
			internal static string MessageText05 = (string)StringTable.gue();
			internal static string MessageText06 = (string)StringTable.guf();
			internal static string MessageText07 = (string)StringTable.gug();
			internal static string MessageText08 = (string)StringTable.guh();
			/// <summary>
			/// View size in bytes: 5 * 1024 = 5120.
			/// </summary>
			internal static uint ViewSize = 5 * 1024;
			internal static string MessageText09 = (string)StringTable.gui();
			internal static string MessageText10 = (string)StringTable.guj();
			internal static string MessageText11 = (string)StringTable.guk();
			internal static string OffsetRangeMessage = "The offset argument must be zero or greater.";
			internal static string CountRangeMessage = "The count argument must be zero or greater.";
			internal static string NullBufferMessage = "The buffer argument was null.";
			internal static string MessageText12 = (string)StringTable.guo();
			internal static string MessageText13 = (string)StringTable.gup();
		}
		
		#endregion
		
		#region Native Methods
		
		[ 
			DllImport("kernel32.dll") 
		] 
		extern private static IntPtr CreateFileMapping(
			IntPtr hFile, 
			IntPtr lpFileMappingAttributes, 
			FileMapProtection flProtect, 
			int dwMaximumSizeHigh, 
			int dwMaximumSizeLow, 
			string lpName);
		
		/// <summary>
		/// Maps a view of a file into the address space of the calling process.
		/// </summary>
		/// <param name="hFileMappingObject">Handle to an open file mapping object.</param>
		/// <param name="dwDesiredAccess">The type of access to the file view.</param>
		/// <param name="dwFileOffsetHigh">A high-order used with dwFileOffsetLow to form a 64-bit byte offset at which to start mapping the view.</param>
		/// <param name="dwFileOffsetLow">A low-order dword used with dwFileOffsetHigh to form a 64-bit byte offset at which to start mapping the view. </param>
		/// <param name="dwNumberOfBytesToMap">The number of bytes of the file to map. </param>
		/// <returns>
		/// If the function succeeds, the return value is the starting address of the mapped view.
		/// If the function fails, the return value is NULL.
		/// </returns>
        [
			DllImport("kernel32.dll") 
		]
		extern private static IntPtr MapViewOfFile(
			IntPtr hFileMappingObject, 
			FileMapAccess dwDesiredAccess, 
			int dwFileOffsetHigh,
			int dwFileOffsetLow, 
			int dwNumberOfBytesToMap
			);
	
		/// <summary>
		/// Unmaps a mapped view of a file from the calling process's address space.
		/// </summary>
		/// <param name="lpBaseAddress">A pointer to the base address of the mapped view of a file that is to be unmapped.</param>
		/// <returns>
		/// If the function succeeds, the return value is nonzero.
		/// If the function fails, the return value is zero. To get extended error information, the caller can call GetLastError.
		/// </returns>
		/// <remarks>
		///		BOOL UnmapViewOfFile( LPCVOID lpBaseAddress); 
		/// </remarks>
        [
			DllImport("kernel32.dll") 
		]
		extern private static bool UnmapViewOfFile(IntPtr lpBaseAddress);
			
		/// <summary>
		/// Closes an open object handle.
		/// </summary>
		/// <param name="hObject">Handle to an open object.</param> 
		/// <returns>
		/// If the function succeeds, the return value is nonzero.
		/// If the function fails, the return value is zero. To get extended error information, call GetLastError. 
		/// </returns>
		/// <remarks>
		///		BOOL CloseHandle(HANDLE hObject);
		/// </remarks>
        [
			DllImport("kernel32.dll") 
		]
		extern private static bool CloseHandle(IntPtr hObject);
		
		/// <summary>
		/// Writes to the disk a byte range within a mapped view of a file.
		/// </summary>
		/// <param name="lpBaseAddress">A pointer to the base address of the byte range to be flushed to the disk representation.</param> 
		/// <param name="dwNumberOfBytesToFlush">The number of bytes to flush.</param>
		/// <returns>
		/// If the function succeeds, the return value is nonzero.
		/// If the function fails, the return value is zero. To get extended error information, call GetLastError. 
		/// </returns>
		[ DllImport("kernel32.dll")] 
		extern internal static bool FlushViewOfFile(IntPtr lpBaseAddress, uint dwNumberOfBytesToFlush);
		
		/// <summary>
		/// File protection options for CreateFileMapping
		/// </summary>
		[Flags]
		internal enum FileMapProtection : uint
		{
			NoAccess = 0x01,
			ReadOnly = 0x02,
			ReadWrite = 0x04,
			WriteCopy = 0x08,
			Image = 0x1000000,
			Reserve = 0x4000000,
			Commit = 0x8000000,
			NoCache = 0x10000000,
		}
	
		/// <summary>
		/// File protection options for MapViewOfFile
		/// </summary>
		[Flags]
		internal enum FileMapAccess : uint
		{
			Copy = 0x0001,
			Write2 = 0x0002,
			Read = 0x0004,
			AllAccess = 0xF001F,
		}
		
		
		
		#endregion
	}
}

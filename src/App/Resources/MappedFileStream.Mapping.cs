namespace App.Resources
{
	using System;
	using System.IO;
	using System.IO.MemoryMappedFiles;

	internal sealed partial class MappedFileStream
	{
		private MemoryMappedFile m_map;
		private MemoryMappedViewAccessor m_view;

		/// <summary>
		/// Maps the whole file read-only and keeps a pointer to the start of the view; an empty
		/// file is not mapped and reads as empty.
		/// </summary>
		private unsafe void OpenMemoryMap(string sFilePath)
		{
			m_ulLength = (int)new FileInfo(sFilePath).Length;
			CurrentOffset = 0;
			if (m_ulLength == 0)
				return;
			m_map = MemoryMappedFile.CreateFromFile(sFilePath, FileMode.Open, null, 0, MemoryMappedFileAccess.Read);
			m_view = m_map.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read);
			byte* pointer = null;
			m_view.SafeMemoryMappedViewHandle.AcquirePointer(ref pointer);
			m_hFileMappingView = new IntPtr(pointer + m_view.PointerOffset);
		}

		private void CloseMemoryMap()
		{
			if (m_view != null)
			{
				m_view.SafeMemoryMappedViewHandle.ReleasePointer();
				m_view.Dispose();
				m_view = null;
			}
			if (m_map != null)
			{
				m_map.Dispose();
				m_map = null;
			}
			m_hFileMappingView = IntPtr.Zero;
		}

		private IntPtr GetImagereadPosition()
		{
			return m_hFileMappingView;
		}
	}
}

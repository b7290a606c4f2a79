namespace App.Resources
{
    using System.IO;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Reads the fixed PE structures and holds the values they are checked against.
    /// </summary>
    internal static class PeFormat
    {
        /// <summary>
        /// The gap after the section table starts with these bytes ("SN") when the image carries
        /// a strong-name marker.
        /// </summary>
        internal const int MarkerFirst = 0x53;
        internal const int MarkerSecond = 0x4E;
        internal const int MarkerByte = 0x53;

        /// <summary>
        /// Reads a sequential structure of T's marshalled size from the reader's position.
        /// </summary>
        internal static void Read<T>(BinaryReader reader, ref T value) where T : struct
        {
            byte[] bytes = reader.ReadBytes(Marshal.SizeOf(typeof(T)));
            if (bytes.Length < Marshal.SizeOf(typeof(T)))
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

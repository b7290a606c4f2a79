/*
 * Declares an IUnknown-based COM interface whose calls create or open a metadata scope, returning
 * the interface named by iid.
 */
using System;
using System.Runtime.InteropServices;

namespace JalveVex.ILOMD {
	[ComImport]
	[Guid("809c652e-7396-11d2-9771-00A0C9B4D50C")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IMetaDataDispenser {
		void DefineScope(ref Guid clsid, int createFlags, ref Guid iid, [MarshalAs(UnmanagedType.IUnknown)] out object retval);
		/// <summary>
		/// OpenScope hands back its HRESULT as an int instead of throwing; the other methods throw
		/// on failure.
		/// </summary>
		[PreserveSig]
		int OpenScope(string scope, int openFlags, ref Guid iid, [MarshalAs(UnmanagedType.IUnknown)] out object import);
		void OpenScopeOnMemory(IntPtr data, int dataSize, int openFlags, ref Guid iid, [MarshalAs(UnmanagedType.IUnknown)] out object retval);
	}
}

// The symbol reader's COM declarations, moved here unchanged from InteropDeclarations.cs so that the stand-in
// stubs/SymReader compiles them and implements them (Security.csproj leaves this file to it).
// CorMetaDataDispenser and CorSymBinder2 lose ComImport: their other half in the stand-in creates them.
namespace JalveVex.ILOMD {
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[ComImport, Guid("AA544D42-28CB-11d3-BD22-0000F80849BD"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface ISymUnmanagedBinder {
		/// <summary>
		/// Returning the HRESULT lets a module without symbols be handled without an exception. Use
		/// reader only when the result indicates success.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetReaderForFile([MarshalAs(UnmanagedType.IUnknown)] object importer, string filename, string searchPath, out ISymUnmanagedReader reader);
		ISymUnmanagedReader GetReaderForStream([MarshalAs(UnmanagedType.IUnknown)] object importer, [MarshalAs(UnmanagedType.IUnknown)] object stream);
	}

	/// <summary>
	/// COM interop does not carry inherited methods into the derived vtable. The base methods are
	/// therefore declared again here, in base order, ahead of GetReaderForFile2.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(false), Guid("ACCEE350-89AF-4ccb-8B40-1C2C4C6F9434")]
	internal interface ISymUnmanagedBinder2 : ISymUnmanagedBinder {
		void GetReaderForFile(IntPtr importer, [MarshalAs(UnmanagedType.LPWStr)] string filename, [MarshalAs(UnmanagedType.LPWStr)] string SearchPath, [MarshalAs(UnmanagedType.Interface)] out ISymUnmanagedReader retVal);
		void GetReaderFromStream(IntPtr importer, IntPtr stream, [MarshalAs(UnmanagedType.Interface)] out ISymUnmanagedReader retVal);
		/// <summary>
		/// searchPolicy is a bit mask that chooses where to look for the symbol file in addition to
		/// searchPath.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetReaderForFile2([MarshalAs(UnmanagedType.IUnknown)] object importer, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.LPWStr)] string searchPath, int searchPolicy, [MarshalAs(UnmanagedType.Interface)] out ISymUnmanagedReader pRetVal);
	}

	[ComImport, Guid("40DE4037-7C81-3E1E-B022-AE1ABFF2CA08"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface ISymUnmanagedDocument {
		/// <summary>
		/// Buffers in these interfaces follow the size/length pattern. Call once with size 0 to
		/// learn the length, then allocate and call again.
		/// </summary>
		void GetURL([In] int size, out int length, [MarshalAs(UnmanagedType.LPArray), Out] char[] url);
		void GetDocumentType([Out] out Guid retval);
		void GetLanguage([Out] out Guid retval);
		void GetLanguageVendor([Out] out Guid retval);
		void GetCheckSumAlgorithmId([Out] out Guid retval);
		void GetCheckSum([In] int size, out int length, [MarshalAs(UnmanagedType.LPArray), Out] byte[] data);
		int FindClosestLine([In] int line);
		bool HasEmbeddedSource();
		int GetSourceLength();
		void GetSourceRange([In] int startLine, [In] int startColumn, [In] int endLine, [In] int endColumn, [In] int size, out int length, [MarshalAs(UnmanagedType.LPArray), Out] byte[] source);
	}

	[ComImport, Guid("B4CE6286-2A6B-3712-A3B7-1EE1DAD467B5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface ISymUnmanagedReader {
		ISymUnmanagedDocument GetDocument(string url, ref Guid language, ref Guid languageVendor, ref Guid documentType);
		void GetDocuments(int size, out int length, [MarshalAs(UnmanagedType.LPArray)] ISymUnmanagedDocument[] docs);
		int GetUserEntryPoint();
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetMethod(int token, ref ISymUnmanagedMethod method);
		ISymUnmanagedMethod GetMethodByVersion(int token, int version);
		void GetVariables(int parent, int size, out int length, [MarshalAs(UnmanagedType.LPArray)] ISymUnmanagedVariable[] vars);
		void GetGlobalVariables(int size, out int length, [MarshalAs(UnmanagedType.LPArray)] ISymUnmanagedVariable[] vars);
		ISymUnmanagedMethod GetMethodFromDocumentPosition(ISymUnmanagedDocument document, int line, int column);
		void GetSymAttribute(int parent, string name, long size, ref int length, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer);
		void GetNamespaces(int size, out int length, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] namespaces);
		void Initialize([MarshalAs(UnmanagedType.IUnknown)] object importer, string filename, string searchPath, [MarshalAs(UnmanagedType.IUnknown)] object stream);
		void UpdateSymbolStore(string filename, [MarshalAs(UnmanagedType.IUnknown)] object stream);
		void ReplaceSymbolStore(string filename, [MarshalAs(UnmanagedType.IUnknown)] object stream);
		void GetSymbolStoreFileName(int size, out int length, [MarshalAs(UnmanagedType.LPArray)] char[] name);
		void GetMethodsFromDocumentPosition(ISymUnmanagedDocument document, int line, int column, int size, out int length, [MarshalAs(UnmanagedType.LPArray)] ISymUnmanagedMethod[] retval);
		void GetDocumentVersion(ISymUnmanagedDocument doc, out int version, out bool isLatest);
		void GetMethodVersion(ISymUnmanagedMethod method, out int version);
	}

	/// <summary>
	/// Only the first slots are declared; the rest of the vtable follows them.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B62B923C-B500-3158-A543-24F307A8B7E1")]
	internal interface ISymUnmanagedMethod {
		int GetToken();
		int GetSequencePointCount();
		ISymUnmanagedScope GetRootScope();
	}

	[Guid("E5CB7A31-7512-11D2-89CE-0080C792E5D8")]
	internal partial class CorMetaDataDispenser {
	}

	[Guid("0A29FF9E-7F9C-4437-8B11-F424491E3931")]
	internal partial class CorSymBinder2 {
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("68005D0F-B8E0-3B01-84D5-A11A94154942")]
	internal interface ISymUnmanagedScope {
		ISymUnmanagedMethod GetMethod();
		ISymUnmanagedScope GetParent();
		/// <summary>
		/// Children and locals arrive as raw interface pointers. Each carries a reference that the
		/// caller must release after wrapping it.
		/// </summary>
		void GetChildren([In] int size, out int length, [MarshalAs(UnmanagedType.LPArray), Out] IntPtr[] children);
		int GetStartOffset();
		int GetEndOffset();
		int GetLocalCount();
		void GetLocals([In] int size, out int length, [MarshalAs(UnmanagedType.LPArray), Out] IntPtr[] locals);
		void GetNamespaces([In] int size, out int length, [MarshalAs(UnmanagedType.LPArray), Out] IntPtr[] namespaces);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("9F60EEBE-2D9A-3F7C-BF58-80BC991C60BB")]
	internal interface ISymUnmanagedVariable {
		void GetName([In] int size, out int length, [MarshalAs(UnmanagedType.LPArray), Out] char[] name);
		int GetAttributes();
		void GetSignature([In] int size, out int length, [MarshalAs(UnmanagedType.LPArray), Out] byte[] name);
		int GetAddressKind();
		int GetAddressField1();
		int GetAddressField2();
		int GetAddressField3();
		int GetStartOffset();
		int GetEndOffset();
	}
}

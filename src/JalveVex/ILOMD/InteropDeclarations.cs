namespace JalveVex.ILOMD {
	using JalveVex.Utils;
	using System;
	using System.Reflection.Emit;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows.Forms;

	/// <summary>
	/// Each method's position in this declaration fixes the vtable slot it calls, so moving or
	/// removing a member shifts every call after it. Methods without PreserveSig throw COMException
	/// on a failing HRESULT, and their last out argument becomes the return value.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("7DAC8207-D3AE-4c75-9B67-92801A497D44")]
	internal interface IMetaDataImport {
		/// <summary>
		/// PreserveSig on a void method discards the HRESULT, so a failed close is never reported.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void CloseEnum(int hEnum);
		int CountEnum(int hEnum);
		void ResetEnum(int hEnum, int ulPos);
		/// <summary>
		/// phEnum must start at 0. The first call allocates the enumerator and later calls continue
		/// it, and it is released with CloseEnum. The return value is the number of tokens written,
		/// at most cMax; zero means the list is exhausted.
		/// </summary>
		int EnumTypeDefs(ref int phEnum, [MarshalAs(UnmanagedType.LPArray)] int[] rTypeDefs, int cMax);
		int EnumInterfaceImpls(ref int phEnum, int td, [MarshalAs(UnmanagedType.LPArray)] int[] rImpls, int cMax);
		int EnumTypeRefs(ref int phEnum, [MarshalAs(UnmanagedType.LPArray)] int[] rTypeRefs, int cMax);
		/// <summary>
		/// Pass 0 as tkEnclosingClass for a top-level type. A name that is not present surfaces as
		/// a COMException rather than as a zero token.
		/// </summary>
		int FindTypeDefByName(string szTypeDef, int tkEnclosingClass);
		Guid GetScopeProps(StringBuilder szName, int cchName, out int pchName);
		int GetModuleFromScope();
		/// <summary>
		/// The name is written as UTF-16 into an unmanaged buffer of cchTypeDef characters.
		/// pchTypeDef reports the length needed, so a short buffer can be grown and the call
		/// repeated. pdwTypeDefFlags may be IntPtr.Zero to skip the flags. The return value is the
		/// base type token.
		/// </summary>
		int GetTypeDefProps(int td, IntPtr szTypeDef, int cchTypeDef, out int pchTypeDef, IntPtr pdwTypeDefFlags);
		int GetInterfaceImplProps(int iiImpl, out int pClass);
		int GetTypeRefProps(int tr, out int ptkResolutionScope, StringBuilder szName, int cchName);
		int ResolveTypeRef(int tr, ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppIScope);
		int EnumMembers(ref int phEnum, int cl, [MarshalAs(UnmanagedType.LPArray)] int[] rMembers, int cMax);
		int EnumMembersWithName(ref int phEnum, int cl, string szName, [MarshalAs(UnmanagedType.LPArray)] int[] rMembers, int cMax);
		int EnumMethodsWithName(ref int phEnum, int cl, string szName, [MarshalAs(UnmanagedType.LPArray)] int[] rMethods, int cMax);
		int EnumFieldsWithName(ref int phEnum, int cl, string szName, [MarshalAs(UnmanagedType.LPArray)] int[] rFields, int cMax);
		int EnumParams(ref int phEnum, int mb, [MarshalAs(UnmanagedType.LPArray)] int[] rParams, int cMax);
		int EnumMemberRefs(ref int phEnum, int tkParent, [MarshalAs(UnmanagedType.LPArray)] int[] rMemberRefs, int cMax);
		int EnumMethodImpls(ref int phEnum, int td, [MarshalAs(UnmanagedType.LPArray)] int[] rMethodBody, [MarshalAs(UnmanagedType.LPArray)] int[] rMethodDecl, int cMax);
		int EnumPermissionSets(ref int phEnum, int tk, int dwActions, [MarshalAs(UnmanagedType.LPArray)] int[] rPermission, int cMax);
		int FindMember(int td, string szName, [MarshalAs(UnmanagedType.LPArray)] byte[] pvSigBlob, int cbSigBlob);
		int FindMethod(int td, string szName, [MarshalAs(UnmanagedType.LPArray)] byte[] pvSigBlob, int cbSigBlob);
		int FindField(int td, string szName, [MarshalAs(UnmanagedType.LPArray)] byte[] pvSigBlob, int cbSigBlob);
		int FindMemberRef(int td, string szName, [MarshalAs(UnmanagedType.LPArray)] byte[] pvSigBlob, int cbSigBlob);
		/// <summary>
		/// Outputs passed as IntPtr.Zero are skipped. The return value carries the implementation
		/// flags, not an HRESULT.
		/// </summary>
		int GetMethodProps(int mb, out int pClass, IntPtr szMethod, int cchMethod, out int pchMethod, IntPtr pdwAttr, IntPtr ppvSigBlob, IntPtr pcbSigBlob, IntPtr pulCodeRVA);
		int GetEventProps(int ev, out int pClass, StringBuilder szEvent, int cchEvent, out int pchEvent, out int pdwEventFlags, out int ptkEventType, out int pmdAddOn, out int pmdRemoveOn, out int pmdFire, [MarshalAs(UnmanagedType.LPArray)] int[] rmdOtherMethod, int cMax);
		int EnumMethodSemantics(ref int phEnum, int mb, [MarshalAs(UnmanagedType.LPArray)] int[] rEventProp, int cMax);
		int GetMethodSemantics(int mb, int tkEventProp);
		int GetClassLayout(int td, out int pdwPackSize, [MarshalAs(UnmanagedType.LPArray)] COR_FIELD_OFFSET[] rFieldOffset, int cMax, out int pcFieldOffset);
		int GetRVA(int tk, out int pulCodeRVA);
		int GetModuleRefProps(int mur, StringBuilder szName, int cchName);
		int EnumModuleRefs(ref int phEnum, [MarshalAs(UnmanagedType.LPArray)] int[] rModuleRefs, int cmax);
		int GetNameFromToken(int tk);
		int EnumUnresolvedMethods(ref int phEnum, [MarshalAs(UnmanagedType.LPArray)] int[] rMethods, int cMax);
		int GetUserString(int stk, StringBuilder szString, int cchString);
		int GetPinvokeMap(int tk, out int pdwMappingFlags, StringBuilder szImportName, int cchImportName, out int pchImportName);
		int EnumSignatures(ref int phEnum, [MarshalAs(UnmanagedType.LPArray)] int[] rSignatures, int cmax);
		int EnumTypeSpecs(ref int phEnum, [MarshalAs(UnmanagedType.LPArray)] int[] rTypeSpecs, int cmax);
		int EnumUserStrings(ref int phEnum, [MarshalAs(UnmanagedType.LPArray)] int[] rStrings, int cmax);
		/// <summary>
		/// A missing parameter row comes back here as a failure code rather than an exception, so
		/// check the result before using pParam.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetParamForMethodIndex(int md, int ulParamSeq, out int pParam);
		int EnumCustomAttributes(ref int phEnum, int tk, int tkType, [MarshalAs(UnmanagedType.LPArray)] int[] rCustomAttributes, int cMax);
		int FindTypeRef(int tkResolutionScope, string szName);
		/// <summary>
		/// The native method returns a BOOL rather than an HRESULT, so PreserveSig is what lets the
		/// result be read directly.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		bool IsValidToken(int tk);
		int GetNestedClassProps(int tdNestedClass);
		int IsGlobal(int pd);
	}

	public enum LookAndFeel {
		VisualStudio2005,
		Office2003,
		OfficeXP,
		Office2007
	}

	/// <summary>
	/// Automatic is 0, so a default-initialised field holds it.
	/// </summary>
	public enum LookAndFeelColorScheme {
		Automatic,
		Blue,
		Olive,
		Silver,
		Standard
	}
}

namespace JalveVex.ILOMD.Fusion {
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Text;
	using App.Resources;

	[ComImport, Guid("7C23FF90-33AF-11D3-95DA-00A024A85B51"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IApplicationContext {
		void SetContextNameObject(IAssemblyName pName);
		void GetContextNameObject(out IAssemblyName ppName);
		void Set([MarshalAs(UnmanagedType.LPWStr)] string szName, int pvValue, uint cbValue, uint dwFlags);
		void Get([MarshalAs(UnmanagedType.LPWStr)] string szName, out int pvValue, ref uint pcbValue, uint dwFlags);
		void GetDynamicDirectory(out int wzDynamicDir, ref uint pdwSize);
	}

	/// <summary>
	/// Every method returns its HRESULT and nothing is thrown, so each non-zero result must be
	/// checked by the caller.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
	internal interface IAssemblyCache {
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int UninstallAssembly(int dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, [MarshalAs(UnmanagedType.LPArray)] DialogInfo[] pRefData, out int pulDisposition);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int QueryAssemblyInfo(int dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, ref ComDialogData pAsmInfo);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int CreateAssemblyCacheItem(int dwFlags, IntPtr pvReserved, out IAssemblyCacheItem ppAsmItem, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int CreateAssemblyScavenger([MarshalAs(UnmanagedType.IUnknown)] out object ppAsmScavenger);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int InstallAssembly(int dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszManifestFilePath, [MarshalAs(UnmanagedType.LPArray)] DialogInfo[] pRefData);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("9E3AAEB4-D1CD-11D2-BAB9-00C04F8ECEAE")]
	internal interface IAssemblyCacheItem {
		void Commit(int dwFlags, out long pulDisposition);
		void AbortItem();
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
	internal interface IAssemblyEnum {
		/// <summary>
		/// Returns 0 while an assembly was fetched. Any other value, including the end-of-list
		/// success code, ends the walk.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetNextAssembly(out IApplicationContext ppAppCtx, out IAssemblyName ppName, int dwFlags);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Reset();
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Clone(out IAssemblyEnum ppEnum);
	}

	[ComImport, Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IAssemblyName {
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetProperty(ElementKind PropertyId, IntPtr pvProperty, int cbProperty);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetProperty(ElementKind PropertyId, IntPtr pvProperty, ref int pcbProperty);
		/// <summary>
		/// This is a COM slot that freezes the name. It is unrelated to the garbage collector's
		/// finalizer and is never called by it.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Finalize();
		/// <summary>
		/// pccDisplayName carries the buffer capacity in and the needed length out. A short buffer
		/// fails, and the call can be retried with that length.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDisplayName([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder szDisplayName, ref int pccDisplayName, AccessFlags dwDisplayFlags);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int BindToObject(ref Guid refIID, [MarshalAs(UnmanagedType.IUnknown)] object pUnkSink, [MarshalAs(UnmanagedType.IUnknown)] object pUnkContext, [MarshalAs(UnmanagedType.LPWStr)] string szCodeBase, long llFlags, IntPtr pvReserved, int cbReserved, out IntPtr ppv);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetName(ref int lpcwBuffer, [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwzName);
		/// <summary>
		/// Each half packs two 16-bit parts, high word first: 4.0.30319.1 gives hi 0x00040000 and
		/// low 0x766F0001.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetVersion(out uint pdwVersionHi, out uint pdwVersionLow);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int IsEqual(IAssemblyName pName, FileAccessFlags dwCmpFlags);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Clone(out IAssemblyName pName);
	}

	[ComImport, Guid("56b1a988-7c0c-4aa2-8639-c3eb5a90226f"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IInstallReferenceEnum {
		/// <summary>
		/// A non-zero result means either that no further item exists or that the call failed.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetNextInstallReferenceItem(out IInstallReferenceItem ppRefItem, int dwFlags, IntPtr pvReserved);
	}

	[ComImport, Guid("582dac66-e678-449f-aba6-6faaec8a9394"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IInstallReferenceItem {
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetReference([MarshalAs(UnmanagedType.LPArray)] out DialogInfo[] ppRefData, int dwFlags, IntPtr pvReserved);
	}
}

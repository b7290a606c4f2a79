/*
 * Declares an IUnknown-based COM interface whose calls set module, method, field and P/Invoke
 * properties on metadata tokens, define refs and strings, save the scope and merge another into
 * it. Each method's position in the declaration fixes the vtable slot it calls.
 */
using System;
using System.Runtime.InteropServices;

namespace JalveVex.ILOMD {
	[ComImport]
	[Guid("BA3FEE4C-ECB9-4e41-83B7-183FA41CD859")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IMetaDataEmit {
		void SetModuleProps(string szName);
		void Save(string szFile, int dwSaveFlags);
		/// <summary>
		/// Without PreserveSig, the int return is the native out value, and a failing HRESULT
		/// raises a COMException.
		/// </summary>
		int GetSaveSize(int fSave);
		void SetHandler([MarshalAs(UnmanagedType.IUnknown)] object pUnk);
		void DefineMethodImpl(int td, int tkBody, int tkDecl);
		void DeleteClassLayout(int td);
		void DeleteFieldMarshal(int tk);
		void SetRVA(int md, int ulRVA);
		int DefineModuleRef(string szName);
		void SetParent(int mr, int tk);
		int DefineUserString(string szString, int cchString);
		void DeleteToken(int tkObj);
		void SetMethodProps(int md, int dwMethodFlags, int ulCodeRVA, int dwImplFlags);
		void DefinePinvokeMap(int tk, int dwMappingFlags, string szImportName, int mrImportDLL);
		void SetPinvokeMap(int tk, int dwMappingFlags, string szImportName, int mrImportDLL);
		void DeletePinvokeMap(int tk);
		/// <summary>
		/// rSecAttrs passes as a raw pointer to cSecAttrs entries, with no marshalling.
		/// </summary>
		int DefineSecurityAttributeSet(int tkObj, IntPtr rSecAttrs, int cSecAttrs);
		void ApplyEditAndContinue([MarshalAs(UnmanagedType.IUnknown)] object pImport);
		void SetMethodImplFlags(int md, int dwImplFlags);
		void SetFieldRVA(int fd, int ulRVA);
		void Merge(IMetaDataImport pImport, IntPtr pHostMapToken, [MarshalAs(UnmanagedType.IUnknown)] object pHandler);
		void MergeEnd();
	}
}

// Stand-in for the CLR's PDB symbol reader (COM, which Mono does not run): a method's scopes and
// their locals, read from a portable PDB by System.Reflection.Metadata. Scopes nest by their IL
// ranges; a local is its name and slot (GetAddressField1); locals the compiler marks hidden are
// left out. A portable PDB holds no local signatures, so GetSignature gives none. Scopes and
// locals are handed out as interface pointers, as the COM reader does. Only the members that the
// metadata reader's LocalSymbolReader calls do work.
using System;
using System.Collections;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Runtime.InteropServices;

namespace JalveVex.ILOMD {
	internal class SymReader : ISymUnmanagedReader {
		private readonly MetadataReaderProvider provider;

		internal SymReader(MetadataReaderProvider provider) {
			this.provider = provider;
		}

		public int GetMethod(int token, ref ISymUnmanagedMethod method) {
			MetadataReader pdb = provider.GetMetadataReader();
			if ((token >> 24) != 6 || (token & 0xFFFFFF) == 0 || (token & 0xFFFFFF) > pdb.MethodDebugInformation.Count) {
				return CorMetaDataDispenser.Failed;
			}
			SymScope root = null;
			Stack open = new Stack();
			foreach (LocalScopeHandle handle in pdb.GetLocalScopes(MetadataTokens.MethodDefinitionHandle(token & 0xFFFFFF))) {
				// sorted by start, the longer first: a scope lies in the last open one that it starts in
				LocalScope row = pdb.GetLocalScope(handle);
				while (open.Count != 0 && row.StartOffset >= ((SymScope)open.Peek()).End) {
					open.Pop();
				}
				SymScope scope = new SymScope(pdb, row);
				if (open.Count != 0) {
					((SymScope)open.Peek()).Children.Add(scope);
				} else if (root == null) {
					root = scope;
				} else {
					root.Children.Add(scope);
				}
				open.Push(scope);
			}
			if (root == null) {
				return CorMetaDataDispenser.Failed;
			}
			method = new SymMethod(root);
			return 0;
		}

		/// <summary>The binder has read the PDB already.</summary>
		public void Initialize(object importer, string filename, string searchPath, object stream) {
		}

		public ISymUnmanagedDocument GetDocument(string url, ref Guid language, ref Guid languageVendor, ref Guid documentType) { throw new NotSupportedException(); }
		public void GetDocuments(int size, out int length, ISymUnmanagedDocument[] docs) { throw new NotSupportedException(); }
		public int GetUserEntryPoint() { throw new NotSupportedException(); }
		public ISymUnmanagedMethod GetMethodByVersion(int token, int version) { throw new NotSupportedException(); }
		public void GetVariables(int parent, int size, out int length, ISymUnmanagedVariable[] vars) { throw new NotSupportedException(); }
		public void GetGlobalVariables(int size, out int length, ISymUnmanagedVariable[] vars) { throw new NotSupportedException(); }
		public ISymUnmanagedMethod GetMethodFromDocumentPosition(ISymUnmanagedDocument document, int line, int column) { throw new NotSupportedException(); }
		public void GetSymAttribute(int parent, string name, long size, ref int length, byte[] buffer) { throw new NotSupportedException(); }
		public void GetNamespaces(int size, out int length, IntPtr[] namespaces) { throw new NotSupportedException(); }
		public void UpdateSymbolStore(string filename, object stream) { throw new NotSupportedException(); }
		public void ReplaceSymbolStore(string filename, object stream) { throw new NotSupportedException(); }
		public void GetSymbolStoreFileName(int size, out int length, char[] name) { throw new NotSupportedException(); }
		public void GetMethodsFromDocumentPosition(ISymUnmanagedDocument document, int line, int column, int size, out int length, ISymUnmanagedMethod[] retval) { throw new NotSupportedException(); }
		public void GetDocumentVersion(ISymUnmanagedDocument doc, out int version, out bool isLatest) { throw new NotSupportedException(); }
		public void GetMethodVersion(ISymUnmanagedMethod method, out int version) { throw new NotSupportedException(); }
	}

	internal class SymMethod : ISymUnmanagedMethod {
		private readonly SymScope root;

		internal SymMethod(SymScope root) {
			this.root = root;
		}

		public ISymUnmanagedScope GetRootScope() {
			return root;
		}

		public int GetToken() { throw new NotSupportedException(); }
		public int GetSequencePointCount() { throw new NotSupportedException(); }
	}

	internal class SymScope : ISymUnmanagedScope {
		internal readonly int End;
		internal readonly ArrayList Children = new ArrayList();
		private readonly ArrayList locals = new ArrayList();

		internal SymScope(MetadataReader pdb, LocalScope row) {
			End = row.EndOffset;
			foreach (LocalVariableHandle handle in row.GetLocalVariables()) {
				LocalVariable local = pdb.GetLocalVariable(handle);
				if ((local.Attributes & LocalVariableAttributes.DebuggerHidden) == 0) {
					locals.Add(new SymVariable(pdb.GetString(local.Name), local.Index));
				}
			}
		}

		public int GetLocalCount() {
			return locals.Count;
		}

		public void GetLocals(int size, out int length, IntPtr[] locals) {
			Fill(this.locals, size, out length, locals);
		}

		public void GetChildren(int size, out int length, IntPtr[] children) {
			Fill(Children, size, out length, children);
		}

		/// <summary>Size 0 asks for the count; otherwise as many as fit, each as an interface pointer.</summary>
		private static void Fill(ArrayList items, int size, out int length, IntPtr[] pointers) {
			length = pointers == null || size == 0 ? items.Count : Math.Min(size, items.Count);
			for (int i = 0; pointers != null && i < length && i < pointers.Length; i++) {
				pointers[i] = Marshal.GetIUnknownForObject(items[i]);
			}
		}

		public ISymUnmanagedMethod GetMethod() { throw new NotSupportedException(); }
		public ISymUnmanagedScope GetParent() { throw new NotSupportedException(); }
		public int GetStartOffset() { throw new NotSupportedException(); }
		public int GetEndOffset() { throw new NotSupportedException(); }
		public void GetNamespaces(int size, out int length, IntPtr[] namespaces) { throw new NotSupportedException(); }
	}

	internal class SymVariable : ISymUnmanagedVariable {
		private readonly string name;
		private readonly int slot;

		internal SymVariable(string name, int slot) {
			this.name = name;
			this.slot = slot;
		}

		/// <summary>The length counts a closing NUL, as the COM reader's does.</summary>
		public void GetName(int size, out int length, char[] name) {
			length = this.name.Length + 1;
			for (int i = 0; name != null && i < length && i < size && i < name.Length; i++) {
				name[i] = i < this.name.Length ? this.name[i] : '\0';
			}
		}

		public void GetSignature(int size, out int length, byte[] name) {
			length = 0;
		}

		/// <summary>A local's address is its slot.</summary>
		public int GetAddressField1() {
			return slot;
		}

		public int GetAttributes() { throw new NotSupportedException(); }
		public int GetAddressKind() { throw new NotSupportedException(); }
		public int GetAddressField2() { throw new NotSupportedException(); }
		public int GetAddressField3() { throw new NotSupportedException(); }
		public int GetStartOffset() { throw new NotSupportedException(); }
		public int GetEndOffset() { throw new NotSupportedException(); }
	}
}

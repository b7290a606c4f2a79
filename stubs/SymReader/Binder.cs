// Stand-in for the CLR's metadata dispenser and symbol binder (COM, which Mono does not run):
// OpenScope opens an assembly file as the scope, and GetReaderForFile2 finds its portable PDB
// (the path its debug directory names, the .pdb beside it, or the PDB embedded in it) and
// returns a reader over it. Only the members that the metadata reader's LocalSymbolReader calls do work.
using System;
using System.IO;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;

namespace JalveVex.ILOMD {
	internal partial class CorMetaDataDispenser : IMetaDataDispenser {
		internal const int Failed = unchecked((int)0x80004005);

		public int OpenScope(string scope, int openFlags, ref Guid iid, out object import) {
			import = null;
			if (!File.Exists(scope)) {
				return Failed;
			}
			import = new PEReader(File.OpenRead(scope));
			return 0;
		}

		public void DefineScope(ref Guid clsid, int createFlags, ref Guid iid, out object retval) { throw new NotSupportedException(); }
		public void OpenScopeOnMemory(IntPtr data, int dataSize, int openFlags, ref Guid iid, out object retval) { throw new NotSupportedException(); }
	}

	internal partial class CorSymBinder2 : ISymUnmanagedBinder2 {
		/// <summary>The scope is closed once its debug directory is read; the reader keeps the PDB in memory.</summary>
		public int GetReaderForFile2(object importer, string fileName, string searchPath, int searchPolicy, out ISymUnmanagedReader pRetVal) {
			pRetVal = null;
			using (PEReader image = (PEReader)importer) {
				MetadataReaderProvider pdb;
				string pdbPath;
				if (!image.TryOpenAssociatedPortablePdb(fileName, path => File.Exists(path) ? new MemoryStream(File.ReadAllBytes(path)) : null, out pdb, out pdbPath) || pdb == null) {
					return CorMetaDataDispenser.Failed;
				}
				pRetVal = new SymReader(pdb);
				return 0;
			}
		}

		public int GetReaderForFile(object importer, string filename, string searchPath, out ISymUnmanagedReader reader) { throw new NotSupportedException(); }
		public ISymUnmanagedReader GetReaderForStream(object importer, object stream) { throw new NotSupportedException(); }
		public void GetReaderForFile(IntPtr importer, string filename, string SearchPath, out ISymUnmanagedReader retVal) { throw new NotSupportedException(); }
		public void GetReaderFromStream(IntPtr importer, IntPtr stream, out ISymUnmanagedReader retVal) { throw new NotSupportedException(); }
	}
}

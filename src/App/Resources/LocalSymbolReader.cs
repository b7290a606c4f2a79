/*
 * Reads a method's local variable names, signatures and slots from its symbol file through the
 * unmanaged symbol-reader COM interfaces. LoadReader opens a metadata scope for a module's file
 * path, binds and initializes a symbol reader for it, and caches that reader per BoxedValue in a
 * static Hashtable. GetMethodVariables then looks up the method by metadata token and walks its
 * scope tree with CollectScopeVariables, wrapping each local in a SymbolVariable. ReleaseReader
 * drops and releases a cached reader. The file also holds a temp-file writer, a native CreateALink
 * import and the interface id used when opening metadata.
 */
using System;
using System.Diagnostics.SymbolStore;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security;
using JalveVex.ILOMD;
using System.Windows.Forms;

namespace App.Resources;

/// <summary>
/// Holds only a name, signature and slot (AddressField1); every other address and offset reports
/// zero with IL-offset kind.
/// </summary>
internal class SymbolVariable : ISymbolVariable
{
	internal byte[] Signature;
	internal string VariableName;
	/// <summary>
	/// Filled in by CollectScopeVariables after construction and reported back as AddressField1.
	/// </summary>
	internal int Slot;

	internal SymbolVariable(byte[] signature)
	{
		Signature = signature;
	}

	internal SymbolVariable(byte[] signature, string name)
		: this(signature)
	{
		VariableName = name;
	}

	public int AddressField2 => 0;

	public byte[] GetSignature()
	{
		return Signature;
	}

	public int AddressField1 => Slot;

	public int StartOffset => 0;

	public SymAddressKind AddressKind => SymAddressKind.ILOffset;

	public int EndOffset => 0;

	public object Attributes => null;

	public string Name => VariableName;

	public int AddressField3 => 0;
}
internal class LocalSymbolReader
{
	/// <summary>
	/// Maps each BoxedValue to one open reader; created on first cache write.
	/// </summary>
	private static Hashtable readers;

	/// <summary>
	/// Appends this scope's locals, then recurses into each child scope, so a parent's variables
	/// land in the list before its children's.
	/// </summary>
	internal static void CollectScopeVariables(ISymUnmanagedScope scope, ArrayList variables)
	{
		int count = scope.GetLocalCount();
		if (count > 0)
		{
			IntPtr[] locals = new IntPtr[count];
			// The count is passed by reference and may come back smaller; the result array is
			// sized from the returned value.
			scope.GetLocals(count, out count, locals);
			ISymbolVariable[] result = new SymbolVariable[count];
			ISymbolVariable[] items = result;
			for (int i = 0; i < items.Length; i++)
			{
				// If an entry is not an ISymUnmanagedVariable, its slot stays null, and AddRange
				// still adds that null to the list.
				if (Marshal.GetObjectForIUnknown(locals[i]) is ISymUnmanagedVariable iSymUnmanagedVariable)
				{
					// Each string uses two calls: the first, with an empty buffer, reports the
					// length, and the second fills a buffer of that size. The signature below
					// works the same way.
					iSymUnmanagedVariable.GetName(0, out count, null);
					char[] name = new char[count];
					iSymUnmanagedVariable.GetName(name.Length, out count, name);
					iSymUnmanagedVariable.GetSignature(0, out count, null);
					byte[] signature = new byte[count];
					iSymUnmanagedVariable.GetSignature(count, out count, signature);
					// The reported name length includes a trailing NUL, which is cut off; for
					// example, "x\0" with length 2 becomes "x".
					if (name.Length != 0 && ((int)name[name.Length - 1] == 0))
					{
						result[i] = new SymbolVariable(signature, new string(name, 0, name.Length - 1));
					}
					else
					{
						result[i] = new SymbolVariable(signature, new string(name));
					}
					((SymbolVariable)result[i]).Slot = iSymUnmanagedVariable.GetAddressField1();
				}
			}
			if (result != null && result.Length != 0)
			{
				variables.AddRange(result);
			}
		}
		// Reuses count for the child-scope query; a leaf scope reports zero children and the
		// recursion stops at the return below.
		scope.GetChildren(0, out count, null);
		IntPtr[] children = new IntPtr[count];
		scope.GetChildren(count, out count, children);
		if (children == null || children.Length == 0)
		{
			return;
		}
		for (int j = 0; j < children.Length; j++)
		{
			CollectScopeVariables(Marshal.GetObjectForIUnknown(children[j]) as ISymUnmanagedScope, variables);
		}
	}

	/// <summary>
	/// Returns null when there is no reader, no symbol entry for the token, or any exception;
	/// otherwise it returns an array, which may be empty.
	/// </summary>
	internal static ISymbolVariable[] GetMethodVariables(MethodEntity method)
	{
		try
		{
			ISymUnmanagedReader iSymUnmanagedReader = LoadReader(method.Module());
			if (iSymUnmanagedReader != null)
			{
				ISymUnmanagedMethod ppRetVal = null;
				iSymUnmanagedReader.GetMethod(method.MetadataToken(), ref ppRetVal);
				if (ppRetVal != null)
				{
					try
					{
						ISymUnmanagedScope rootScope = ppRetVal.GetRootScope();
						ArrayList arrayList = new ArrayList();
						CollectScopeVariables(rootScope, arrayList);
						// Passing a type to ToArray gives a typed ISymbolVariable[], so the cast
						// succeeds.
						return (ISymbolVariable[])arrayList.ToArray(typeof(ISymbolVariable));
					}
					finally
					{
						// Only the method object is released here; the reader stays cached for
						// later calls. The stand-in's objects (stubs/SymReader) are no COM objects.
						if (Marshal.IsComObject(ppRetVal))
						{
							Marshal.ReleaseComObject(ppRetVal);
						}
					}
				}
			}
		}
		catch
		{
		}
		return null;
	}

	/// <summary>
	/// Returns null if the table was never created, the key is absent, or the stored value is not a
	/// reader.
	/// </summary>
	internal static ISymUnmanagedReader GetCachedReader(BoxedValue store)
	{
		if (readers != null)
		{
			try
			{
				return readers[store] as ISymUnmanagedReader;
			}
			catch
			{
			}
		}
		return null;
	}

	internal static void CacheReader(BoxedValue store, ISymUnmanagedReader reader)
	{
		// The table is created even when the pair is rejected; null stores or readers are never
		// cached.
		if (readers == null)
		{
			readers = new Hashtable();
		}
		if (store != null && reader != null)
		{
			readers[store] = reader;
		}
	}

	internal static ISymUnmanagedReader LoadReader(BoxedValue store)
	{
		ISymUnmanagedReader iSymUnmanagedReader = GetCachedReader(store);
		if (iSymUnmanagedReader != null)
		{
			return iSymUnmanagedReader;
		}
		CorMetaDataDispenser corMetaDataDispenser = new CorMetaDataDispenser();
		IMetaDataDispenser metaDataDispenser = corMetaDataDispenser as IMetaDataDispenser;
		Guid riid = MetaDataGuids.MetaDataGuid;
		object ppIUnknown = null;
		// Opens the module's file by path; riid selects the interface of the returned metadata
		// object.
		metaDataDispenser.OpenScope(store.Location(), 0, ref riid, out ppIUnknown);
		if (ppIUnknown != null)
		{
			CorSymBinder2 corSymBinder = new CorSymBinder2();
			ISymUnmanagedBinder2 iSymUnmanagedBinder = corSymBinder as ISymUnmanagedBinder2;
			iSymUnmanagedBinder.GetReaderForFile2(ppIUnknown, store.Location(), null, 0, out iSymUnmanagedReader);
			if (iSymUnmanagedReader != null)
			{
				iSymUnmanagedReader.Initialize(ppIUnknown, store.Location(), null, null);
				// Only a successfully bound reader is cached, so a failed lookup repeats the open
				// and bind on the next call.
				CacheReader(store, iSymUnmanagedReader);
			}
			return iSymUnmanagedReader;
		}
		return null;
	}

	/// <summary>
	/// After removal, the next LoadReader for the same store opens and caches a fresh reader.
	/// </summary>
	internal static void ReleaseReader(BoxedValue store)
	{
		if (readers != null)
		{
			ISymUnmanagedReader iSymUnmanagedReader = GetCachedReader(store);
			if (iSymUnmanagedReader != null)
			{
				readers.Remove(store);
				if (Marshal.IsComObject(iSymUnmanagedReader))
				{
					Marshal.ReleaseComObject(iSymUnmanagedReader);
				}
			}
		}
	}
}
public class TempSourceFile
{
	/// <summary>
	/// Writes the content to the temp name with its extension replaced via StringTable and returns
	/// that path. The writer is closed in finally, even if Write throws.
	/// </summary>
	private static string WriteTempFile(string content)
	{
		string tempFileName = Path.GetTempFileName();
		string text = Path.ChangeExtension(tempFileName, StringTable.icy());
		StreamWriter streamWriter = File.CreateText(text);
		try
		{
			streamWriter.Write(content);
		}
		finally
		{
			streamWriter.Close();
		}
		return text;
	}
}
internal class ALinkInterop
{
	[DllImport("alink.dll", EntryPoint = "CreateALink")]
	public static extern int CreateALink(Guid interfaceId, [MarshalAs(UnmanagedType.IUnknown)] out object result);
}
internal class MetaDataGuids
{
	/// <summary>
	/// Passed as the riid to OpenScope in LoadReader.
	/// </summary>
	internal static Guid MetaDataGuid = new Guid(2108457479u, 54190, 19573, 155, 103, 146, 128, 26, 73, 125, 68);
}

/*
 * Reads the metadata tables of one managed PE file through PeFile and answers questions about it:
 * the assembly's identity and references, lookups of types, members and parameters, constants,
 * field data and signature decoding. Most queries read rows through MetadataReader() and turn
 * tokens into objects with GetItemByTokenCached. That method keeps one object per token in
 * mCacheCxs unless asked not to. Instance queries lock on this, and static helpers lock on
 * typeof(BoxedValue). Resolution across assemblies goes through ValueBoxer, which the constructor
 * and Dispose keep informed of the file's directory. DecodeType and DecodeMethodSignature decode
 * signature blobs recursively, and the nested NameFormatter renders any entry as text in the
 * ValueTypeCode style that FormatItemAs selects.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace App.Resources
{
    public partial class BoxedValue : TableEntry, IDisposable
    {
        /// <summary>
        /// Open reader for mFile. It is null after CloseStream and after the parameterless
        /// constructor. Some queries test it and return null or an empty result when it is null,
        /// while others call MetadataReader(), which reopens the file.
        /// </summary>
        private PeFile mStream;

        /// <summary>
        /// The path that MetadataReader() and EnsureLoaded reopen from. Only the file constructor
        /// sets it, and only after the file's existence, size and permission checks pass.
        /// </summary>
        private string mFile;

        /// <summary>
        /// Readonly and set only by the two-argument constructor, so instances built any other way
        /// return null from DisplayName().
        /// </summary>
        private readonly string mDisplayName;

        /// <summary>
        /// Cache for ManifestResourceNames. ClearCaches resets it, so the next call rereads the
        /// ManifestResource table.
        /// </summary>
        private string[] mResourceNames;

        /// <summary>
        /// Cache for GetTypeNames. It is built on the first successful call, and neither
        /// ClearCaches nor CloseStream resets it.
        /// </summary>
        private string[] mTypeNames;

        /// <summary>
        /// Cache for GetStatistics. It is filled on the first call and returned unchanged after
        /// that.
        /// </summary>
        private MetadataCache mStatistics;

        /// <summary>
        /// Loads a whole file into memory while holding the type-wide lock that the other static
        /// helpers also take.
        /// </summary>
        internal static byte[] ReadAllBytes(string a)
        {
            lock (typeof(BoxedValue))
            {
                // The length is cast to int, so the file must be under 2 GB. Read may return fewer
                // bytes than asked, so it is called until the buffer is full or the file ends.
                var fs = File.OpenRead(a);
                byte[] data = new byte[(int)fs.Length];
                for (int read = 0, n; read < data.Length && (n = fs.Read(data, read, data.Length - read)) > 0; read += n) { }
                fs.Close();
                return data;
            }
        }

        /// <summary>
        /// 获取元数据流处理实例。
        /// </summary>
        public PeFile MetadataReader()
        {
            // Reopens the file lazily: after CloseStream or Dispose, the next call builds a fresh
            // PeFile from mFile, so every caller that goes through this method gets an open reader
            // again.
            if (mStream == null)
            {
                mStream = new PeFile(mFile);
            }
            return mStream;
        }

        /// <summary>
        /// 清理缓存。
        /// </summary>
        public void ClearCaches()
        {
            // Drops the objects cached per token, so later GetItem calls build them again from the
            // current reader, and forgets the resource names. mTypeNames and mStatistics stay as
            // they are.
            if (mCacheCxs != null)
            {
                mCacheCxs.Clear();
            }
            mResourceNames = null;
        }

        /// <summary>
        /// Clears the caches before disposing the reader, so no cached entry built from the old
        /// reader is returned afterwards. A second call finds mStream null and does nothing.
        /// </summary>
        public void CloseStream()
        {
            if (mStream != null)
            {
                ClearCaches();
                mStream.Dispose();
                mStream = null;
            }
        }

        /// <summary>
        /// Default naming style. FormatItemNameDefault, and through it Identity(), use this style;
        /// NameStyle(ValueTypeCode) changes it.
        /// </summary>
        private ValueTypeCode mNameStyle = ValueTypeCode.Reference;

        /// <summary>
        /// Token-to-object cache used by GetItemByTokenCached. Keys are the int metadata tokens and
        /// values are the TableEntry objects built for them.
        /// </summary>
        private Hashtable mCacheCxs = new Hashtable();

        /// <summary>
        /// Leaves mFile and mStream null, so a later MetadataReader() call passes a null path to
        /// PeFile.
        /// </summary>
        public BoxedValue() { }

        public string DisplayName()
        {
            return mDisplayName;
        }

        /// <summary>
        /// The file constructor runs first, so all of its checks and the ValueBoxer registration
        /// happen before the display name is stored.
        /// </summary>
        internal BoxedValue(string file, string uri)
            : this(file)
        {
            mDisplayName = uri;
        }

        internal BoxedValue(string file)
        {
            mNameStyle = ValueTypeCode.Reference;
            mCacheCxs = new Hashtable();
            // The checks run in a fixed order. A missing file raises FileNotFoundException and an
            // empty file raises a plain Exception. Only a file with at least one byte reaches the
            // permission demand and is opened.
            if (File.Exists(file))
            {
                var fi = new FileInfo(file);
                if (fi.Length > 0)
                {
                    // Builds a code-access permission set that grants read and path-discovery
                    // rights on this one file and demands it. Callers that lack those rights get a
                    // SecurityException before the file is opened.
                    var perms = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.None);
                    perms.AddPermission(new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Read, file));
                    perms.AddPermission(new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.PathDiscovery, file));
                    perms.Demand();
                    mFile = file;
                    mStream = new PeFile(file);
                    // Registers the file's directory with ValueBoxer. Dispose removes it again, so
                    // the two calls must stay paired.
                    ValueBoxer.RegisterPath(Path.GetDirectoryName(file));
                    return;
                }
                throw new Exception(String.Format(StringTable.FileEmptyFormat(), file));
            }
            throw new FileNotFoundException(String.Format(StringTable.FileNotFoundFormat(), file));
        }

        /// <summary>
        /// Runs Dispose on the finalizer thread. Dispose may already have been called explicitly by
        /// then, and in that case it finds mStream null and only repeats ReleaseReader.
        /// </summary>
        ~BoxedValue()
        {
            Dispose();
        }

        /// <summary>
        /// ReleaseReader runs on every call. The directory removal and the stream close happen only
        /// while a reader is open, so the directory is removed once for each open reader.
        /// </summary>
        public void Dispose()
        {
            LocalSymbolReader.ReleaseReader(this);
            if (mStream != null)
            {
                // Undoes the RegisterPath call made by the constructor, using the same directory
                // taken from mFile.
                ValueBoxer.RemovePath(Path.GetDirectoryName(mFile));
                CloseStream();
            }
        }

        /// <summary>
        /// Goes through MetadataReader(), so asking for the location reopens a closed file.
        /// </summary>
        public string Location()
        {
            return MetadataReader().FilePath();
        }

        public bool IsLoaded()
        {
            // MetadataReader() always returns an instance it either already held or just built, so
            // the result rests on HasDebugData() of that reader, even when the file had to be
            // reopened.
            return MetadataReader() != null && MetadataReader().HasDebugData();
        }

        /// <summary>
        /// Performs the same lazy reopen as MetadataReader(), without returning the reader.
        /// </summary>
        public void EnsureLoaded()
        {
            if (mStream == null)
            {
                mStream = new PeFile(mFile);
            }
        }

        /// <summary>
        /// Scans the AssemblyRef entries for one whose lower-cased name equals
        /// StringTable.CoreLibraryName() and whose key token equals CoreLibraryKeyToken(). The
        /// first match ends the scan. Only the reference name is lower-cased, so the configured
        /// name must already be lower case to match.
        /// </summary>
        public bool ReferencesCoreLibrary()
        {
            var refs = GetAssemblyReferences();
            if (refs != null && refs.Length > 0)
            {
                var lower = StringTable.CoreLibraryName();
                var key = StringTable.CoreLibraryKeyToken();
                for (int i = 0; i < refs.Length; i++)
                {
                    var refer = refs[i];
                    if (refer != null &&
                        refer.Name().ToLower() == lower && refer.GetKeyToken() == key)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same name-and-key test as ReferencesCoreLibrary, against the framework
        /// library name and its key token.
        /// </summary>
        public bool ReferencesFramework()
        {
            var refs = GetAssemblyReferences();
            if (refs != null && refs.Length > 0)
            {
                var lower = StringTable.FrameworkLibraryName();
                var key = StringTable.FrameworkKeyToken();
                for (int i = 0; i < refs.Length; i++)
                {
                    var refer = refs[i];
                    if (refer != null &&
                        refer.Name().ToLower() == lower && refer.GetKeyToken() == key)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same match rule against the system library name and key, but returns the
        /// matching reference's GetAssemblyTag() instead of a flag. It returns null when there are
        /// no references or none match.
        /// </summary>
        public string GetCoreReferenceValue()
        {
            var refs = GetAssemblyReferences();
            if (refs != null && refs.Length > 0)
            {
                var name = StringTable.SystemLibraryName();
                var key = StringTable.SystemKeyToken();
                for (int i = 0; i < refs.Length; i++)
                {
                    var refer = refs[i];
                    if (refer != null &&
                        refer.Name().ToLower() == name && refer.GetKeyToken() == key)
                    {
                        return refer.GetAssemblyTag();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Performs the same test as GetCoreReferenceValue and reduces the result to a flag.
        /// </summary>
        public bool ReferencesSystemAssembly()
        {
            var refs = GetAssemblyReferences();
            if (refs != null && refs.Length > 0)
            {
                var name = StringTable.SystemLibraryName();
                var key = StringTable.SystemKeyToken();
                for (int i = 0; i < refs.Length; i++)
                {
                    var refer = refs[i];
                    if (refer != null &&
                        refer.Name().ToLower() == name && refer.GetKeyToken() == key)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts either of two library names with one shared key token. A reference named
        /// CoreLibraryName() or AlternateCoreLibraryName() with the key CoreFamilyKeyToken()
        /// returns true, and the outer loop stops at the first such reference.
        /// </summary>
        public bool ReferencesAnyCoreLibrary()
        {
            var refs = GetAssemblyReferences();
            var key = StringTable.CoreFamilyKeyToken();
            if (refs != null && refs.Length > 0)
            {
                var names = new string[] { StringTable.CoreLibraryName(), StringTable.AlternateCoreLibraryName() };
                foreach (var refer in refs)
                {
                    var lower = refer.Name().ToLower();
                    foreach (var name in names)
                    {
                        if (lower == name && refer.GetKeyToken() == key)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same name as ReferencesCoreLibrary but a different key token,
        /// CoreAliasKeyToken(). The two checks therefore separate references that share a name but
        /// are signed with different keys.
        /// </summary>
        public bool ReferencesCoreAlias()
        {
            var refs = GetAssemblyReferences();
            if (refs != null && refs.Length > 0)
            {
                var name = StringTable.CoreLibraryName();
                var key = StringTable.CoreAliasKeyToken();
                for (int i = 0; i < refs.Length; i++)
                {
                    var refer = refs[i];
                    if (refer != null &&
                        refer.Name().ToLower() == name && refer.GetKeyToken() == key)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 通过类型全名获取类型。
        /// </summary>
        public static Type ResolveSystemType(string name)
        {
            // Tries Type.GetType first, which finds a name that is not assembly-qualified only in
            // the calling assembly or the core library. It then scans every assembly loaded in the
            // current AppDomain and stops at the first hit. Any exception from either step is
            // swallowed, and whatever t holds at that point is returned, which is usually null.
            lock (typeof(BoxedValue))
            {
                Type t = null;
                try
                {
                    t = Type.GetType(name);
                    if (t == null)
                    {
                        foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            t = asm.GetType(name);
                            if (t != null)
                            {
                                break;
                            }
                        }
                    }
                }
                catch { }
                return t;
            }
        }

        /// <summary>
        /// Static pass-through to ValueBoxer.LoadAssembly. ResolveMemberByToken uses it to follow
        /// exported types into their target assembly.
        /// </summary>
        public static BoxedValue LoadReferencedAssembly(AssemblyReference a)
        {
            return ValueBoxer.LoadAssembly(a);
        }

        /// <summary>
        /// 判断一个文件是否是符合条件的类型文件。
        /// </summary>
        /// <param name="file">待考测文件的文件名。</param>
        public static bool IsManagedAssembly(string file)
        {
            // Returns true at once when ValueBoxer already holds an instance for the path and that
            // instance reports debug data. Otherwise it parses the PE headers directly and reports
            // whether PdbOffset() is nonzero. A missing file, an empty file or any failure while
            // parsing the headers gives false. Exceptions from opening the file reach the caller.
            lock (typeof(BoxedValue))
            {
                bool b = false;
                if (File.Exists(file))
                {
                    BoxedValue local = ValueBoxer.GetLoaded(file);
                    if (local != null && local.IsLoaded())
                    {
                        return true;
                    }
                    FileStream stream = File.OpenRead(file);
                    BinaryReader reader = new BinaryReader(stream);
                    try
                    {
                        if (stream.Length > 0)
                        {
                            try
                            {
                                PeFile.PeImage image = new PeFile.PeImage(file, reader);
                                b = image.PdbOffset() != 0;
                            }
                            catch
                            {
                                b = false;
                            }
                        }
                    }
                    finally
                    {
                        // The finally closes the reader and the stream even when PeImage throws.
                        reader.Close();
                        stream.Close();
                    }
                }
                return b;
            }
        }

        #region GetType

        /// <summary>
        /// Maps a table back to the file path of its owner and returns the instance that ValueBoxer
        /// holds for that path. A null table gives null.
        /// </summary>
        public static BoxedValue AssemblyFromTable(PeFile.MetadataReader.MetadataTable a)
        {
            if (a != null)
            {
                return FromFile(a.GetTableSet().Owner.FilePath());
            }
            return null;
        }

        /// <summary>
        /// Does the same as AssemblyFromTable, starting from a row and going through its table.
        /// </summary>
        public static BoxedValue AssemblyFromRow(PeFile.MetadataReader.TableRow a)
        {
            if (a != null)
            {
                return FromFile(a.Table().GetTableSet().Owner.FilePath());
            }
            return null;
        }

        /// <summary>
        /// Delegates to ValueBoxer.GetLoaded. ResolveAssembly and FindTypeDefinition pass every
        /// path they build through it.
        /// </summary>
        public static BoxedValue FromFile(string a)
        {
            return ValueBoxer.GetLoaded(a);
        }

        /// <summary>
        /// 获取一个声明类型所在的程序集实例。
        /// </summary>
        public BoxedValue ResolveAssembly(TypeReference a)
        {
            // Finds the scope of the reference with ResolveReference and maps it to an instance.
            // An Assembly scope is returned as it is, an AssemblyRef is loaded through ValueBoxer,
            // and a ModuleRef becomes a path next to this file. When those steps give no path, the
            // type's full name is looked up among runtime types and that type's assembly location
            // is used. It returns null when ResolveReference finds no scope.
            lock (this)
            {
                string file = null;
                TableEntry entry = ResolveReference(a);
                if (entry != null)
                {
                    switch (entry.Kind())
                    {
                        case MetadataKind.Assembly:
                            {
                                return entry as BoxedValue;
                            }
                        case MetadataKind.AssemblyRef:
                            {
                                // When loading fails, the case breaks out with file still null, so
                                // the runtime-type fallback below still runs.
                                var assembly = ValueBoxer.LoadAssembly(entry as AssemblyReference);
                                if (assembly != null)
                                {
                                    return assembly;
                                }
                            }
                            break;
                        case MetadataKind.ModuleRef:
                            {
                                // Builds the module path from this file's directory,
                                // StringTable.NestedSeparator() and the module name. For directory
                                // D and module M it gives D, then the separator, then M.
                                file = Path.GetDirectoryName(Location()) + StringTable.NestedSeparator() + entry.Name();
                            }
                            break;
                    }
                    if (file == null)
                    {
                        // Falls back to a lookup by full name through ResolveSystemType. This also
                        // covers scope kinds that the switch does not handle.
                        Type type = ResolveSystemType(a.GetFullName());
                        if (type != null)
                        {
                            file = type.Assembly.Location;
                        }
                    }
                    if (file != null)
                    {
                        return FromFile(file);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the type's assembly, then tries ResolveType on this instance. When that fails
        /// and the resolved assembly lives in another directory, it tries a file with the same name
        /// in this assembly's directory. That file is used only if an instance for it is already
        /// loaded and its full name matches the resolved assembly's, and the type is then found
        /// there by its qualified raw name.
        /// </summary>
        public MetadataType FindTypeDefinition(TypeReference a)
        {
            lock (this)
            {
                BoxedValue assembly = ResolveAssembly(a);
                if (assembly != null)
                {
                    string typeName = a.QualifiedRawName();
                    MetadataType t = this.ResolveType(a);
                    if (t != null)
                    {
                        return t;
                    }
                    string dir = Path.GetDirectoryName(Location());
                    if (Path.GetDirectoryName(assembly.Location()) != dir)
                    {
                        string txtFile = Path.GetFileName(assembly.Location());
                        txtFile = Path.Combine(dir, txtFile);
                        if (File.Exists(txtFile))
                        {
                            BoxedValue imgInfo = FromFile(txtFile);
                            if (imgInfo != null && imgInfo.GetFullName() == assembly.GetFullName())
                            {
                                return imgInfo.FindTypeDefinitionByName(typeName);
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 获取一个声明类型所在程序集中的类型定义。
        /// </summary>
        public MetadataType ResolveType(TypeReference a)
        {
            // Searches the resolved assembly in a fixed order: its TypeDef rows by
            // QualifiedRawName(), then its ExportedType rows. Last, when the reference comes from
            // another module, it looks for a TypeRef of the same name in that assembly and lets
            // that assembly resolve it recursively. That final step follows a type that the target
            // assembly itself refers onward. The result is null when every step fails.
            lock (this)
            {
                BoxedValue assembly = ResolveAssembly(a);
                if (assembly != null)
                {
                    string type = a.QualifiedRawName();
                    MetadataType found = assembly.FindTypeDefinitionByName(type);
                    if (found == null)
                    {
                        found = assembly.FindExportedType(type);
                    }
                    // This step is skipped when the reference already belongs to the resolved
                    // assembly, so a TypeRef is never looked up again in its own file here.
                    if (found == null && a.Module() != assembly)
                    {
                        TypeReference tr = (TypeReference)assembly.FindTypeReference(type);
                        if (tr != null)
                        {
                            found = assembly.ResolveType(tr);
                        }
                    }
                    return found;
                }
                return null;
            }
        }

        /// <summary>
        /// 获取给定声明方法所在程序集中实现类型对应方法的定义。
        /// </summary>
        public MethodEntity ResolveMethod(MethodDefinition a)
        {
            // Anything whose kind is not MethodRef is returned unchanged. For a member reference,
            // the declaring type is resolved to its definition. The reference's generic arguments
            // are placed on that definition for the duration of the lookup, so that FormatItemName
            // produces a matching NativeFull name, and FindMethod searches by that name.
            lock (this)
            {
                if (a == null)
                {
                    return null;
                }
                if (a.Kind() != MetadataKind.MethodRef)
                {
                    return a;
                }
                var type = a.OuterType();
                var reference = type as TypeReference;
                MetadataType dec = (reference != null) ? ResolveType(reference) : type;
                if (dec != null)
                {
                    // Saves the definition's current arguments so the finally block can put them
                    // back. dec can be the cached shared object, so the temporary arguments would
                    // otherwise stay visible to its other users. They are restored only when the
                    // saved array is not null.
                    object[] var = dec.GenericArguments();
                    // The arguments are swapped only when both the definition and the reference
                    // carry generic arguments.
                    if (dec.HasGenericArguments() && reference != null && reference.HasGenericArguments())
                    {
                        dec.SetGenericArguments(reference.GenericArguments());
                    }
                    try
                    {
                        return dec.FindMethod(FormatItemName(a, ValueTypeCode.NativeFull));
                    }
                    finally
                    {
                        if (var != null)
                        {
                            dec.SetGenericArguments(var);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves a TypeRef owner to its definition first and uses any other owner as it is. It
        /// then finds the field by its GenericParam-style formatted name. A null owner, or one that
        /// cannot be resolved, gives null.
        /// </summary>
        public FieldDefinition ResolveField(FieldReference a)
        {
            lock (this)
            {
                MetadataType declaring = a.OuterType();
                if (declaring != null)
                {
                    MetadataType assembly = null;
                    if (declaring.Kind() == MetadataKind.TypeRef)
                    {
                        assembly = this.ResolveType(declaring as TypeReference);
                    }
                    else
                    {
                        assembly = declaring;
                    }
                    if (assembly != null)
                    {
                        return assembly.FindField(FormatItemName(a, ValueTypeCode.GenericParam));
                    }
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Delegates to NameFormatter.StripPrefix, which removes the first kind prefix that
        /// matches. Names without any prefix are passed through CleanName instead.
        /// </summary>
        public static string StripItemPrefix(string a)
        {
            return NameFormatter.StripPrefix(a);
        }

        /// <summary>
        /// Tests the prefixes in a fixed order and returns the kind of the first match. A name with
        /// no known prefix gives MetadataKind.None, and a null name throws when StartsWith is
        /// called on it.
        /// </summary>
        public static MetadataKind GetItemKind(string a)
        {
            lock (typeof(BoxedValue))
            {
                if (a.StartsWith(NameFormatter.TypePrefix))
                {
                    return MetadataKind.Type;
                }
                if (a.StartsWith(NameFormatter.FieldPrefix))
                {
                    return MetadataKind.Field;
                }
                if (a.StartsWith(NameFormatter.MethodPrefix))
                {
                    return MetadataKind.Method;
                }
                if (a.StartsWith(NameFormatter.AssemblyPrefix))
                {
                    return MetadataKind.Assembly;
                }
                if (a.StartsWith(NameFormatter.ModulePrefix))
                {
                    return MetadataKind.Module;
                }
                if (a.StartsWith(NameFormatter.PropertyPrefix))
                {
                    return MetadataKind.Property;
                }
                if (a.StartsWith(NameFormatter.EventPrefix))
                {
                    return MetadataKind.Event;
                }
                if (a.StartsWith(NameFormatter.CustomAttributePrefix))
                {
                    return MetadataKind.CustomAttribute;
                }
                return MetadataKind.None;
            }
        }

        /// <summary>
        /// Returns cell 7 of the AssemblyDef row when the table has exactly one row. With zero rows
        /// or several rows it uses the file name without its extension. When IsLoaded() is false it
        /// returns the full file path instead.
        /// </summary>
        public override string AssemblyName()
        {
            lock (this)
            {
                if (IsLoaded())
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.AssemblyDef);
                    if (table.RowCount() == 1)
                    {
                        return table.RowAt(table.RowCount() - 1).GetCell(7).AsString();
                    }
                    return Path.GetFileNameWithoutExtension(Location());
                }
                return MetadataReader().FilePath();
            }
        }

        public bool IsFrameworkAssembly()
        {
            return ValueBoxer.IsFrameworkAssemblyName(GetFullName());
        }

        /// <summary>
        /// Joins cells 1 to 4 of the last AssemblyDef row with StringTable.Dot(). Cells 1, 2, 3 and
        /// 4 holding 1, 2, 3 and 4 give "1", Dot, "2", Dot, "3", Dot, "4". An empty table gives the
        /// empty string.
        /// </summary>
        public string GetVersionString()
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.AssemblyDef);
                var row = table.RowCount() > 0 ? table.RowAt(table.RowCount() - 1) : null;
                return row != null
                    ? string.Concat(new string[] { row.GetCell(1).AsInt32().ToString(), StringTable.Dot(), row.GetCell(2).AsInt32().ToString(), StringTable.Dot(), row.GetCell(3).AsInt32().ToString(), StringTable.Dot(), row.GetCell(4).AsInt32().ToString() })
                    : string.Empty;
            }
        }

        /// <summary>
        /// Hashes the blob with SHA-1 and keeps the last 8 of the 20 hash bytes in reverse order.
        /// The loop runs i from 20 down to 13, so token[0] = hash[19] and token[7] = hash[12]. Null
        /// or empty input gives null instead of a token.
        /// </summary>
        internal static byte[] ComputeKeyToken(byte[] a)
        {
            lock (typeof(BoxedValue))
            {
                if (a != null && a.Length != 0)
                {
                    var sha = new SHA1CryptoServiceProvider();
                    byte[] hash = sha.ComputeHash(a);
                    byte[] token = new byte[8];
                    for (int i = hash.Length; i > hash.Length - 8; i--)
                    {
                        token[hash.Length - i] = hash[i - 1];
                    }
                    return token;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the 8-byte token that ComputeKeyToken derives from cell 6, not the key itself;
        /// GetPublicKeyRaw returns the raw blob. It gives null when the blob is null or empty or
        /// when the AssemblyDef table has no rows.
        /// </summary>
        public byte[] GetPublicKey()
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.AssemblyDef);
                var row = table.RowCount() > 0 ? table.RowAt(table.RowCount() - 1) : null;
                if (row != null)
                {
                    return ComputeKeyToken(row.GetCell(6).AsBlob());
                }
                return null;
            }
        }

        /// <summary>
        /// Returns cell 6 of the last AssemblyDef row unchanged, or null when the table is empty.
        /// </summary>
        public byte[] GetPublicKeyRaw()
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.AssemblyDef);
                var row = table.RowCount() > 0 ? table.RowAt(table.RowCount() - 1) : null;
                return row != null ? row.GetCell(6).AsBlob() : null;
            }
        }

        /// <summary>
        /// Returns cell 8 of the last AssemblyDef row. A missing row and a null cell both give the
        /// empty string.
        /// </summary>
        public string Culture()
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.AssemblyDef);
                var row = table.RowCount() > 0 ? table.RowAt(table.RowCount() - 1) : null;
                if (row == null)
                {
                    return string.Empty;
                }
                string culture = row.GetCell(8).AsString();
                if (culture == null)
                {
                    culture = string.Empty;
                }
                return culture;
            }
        }

        /// <summary>
        /// Builds the display identity from these parts in order: the name, then VersionPrefix and
        /// the four version cells, then CulturePrefix and the culture (NeutralCulture when it is
        /// empty), then PublicKeyTokenPrefix and the token. The token part is left out when
        /// GetPublicKey() returns null, and an empty key prints NullText(). An unloaded file gives
        /// AssemblyName(), and a loaded file with no AssemblyDef row gives its file path.
        /// </summary>
        public override string QualifiedName()
        {
            lock (this)
            {
                if (IsLoaded())
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.AssemblyDef);
                    if (table.RowCount() > 0)
                    {
                        var row = table.RowAt(table.RowCount() - 1);
                        string name = AssemblyName();
                        name = string.Concat(new string[] { name, StringTable.VersionPrefix(), row.GetCell(1).AsInt32().ToString(), StringTable.Dot(), row.GetCell(2).AsInt32().ToString(), StringTable.Dot(), row.GetCell(3).AsInt32().ToString(), StringTable.Dot(), row.GetCell(4).AsInt32().ToString() });
                        string culture = row.GetCell(8).AsString();
                        if (culture == null || culture == string.Empty)
                        {
                            culture = StringTable.NeutralCulture();
                        }
                        name = name + StringTable.CulturePrefix() + culture;
                        byte[] key = GetPublicKey();
                        if (key != null)
                        {
                            string token = string.Empty;
                            if (key.Length != 0)
                            {
                                // GetPublicKey already yields at most 8 bytes, so this branch runs
                                // only for a longer key, which AssemblyName.GetPublicKeyToken
                                // reduces to the 8-byte token.
                                if (key.Length > 8)
                                {
                                    var assemblyName = new System.Reflection.AssemblyName();
                                    assemblyName.SetPublicKey(key);
                                    key = assemblyName.GetPublicKeyToken();
                                }
                                // The token bytes become text through
                                // DiagnosticsHost.ByteFormat.ToHexString.
                                token = DiagnosticsHost.ByteFormat.ToHexString(key);
                            }
                            else
                            {
                                token = StringTable.NullText();
                            }
                            name = name + StringTable.PublicKeyTokenPrefix() + token;
                        }
                        return name;
                    }
                    return MetadataReader().FilePath();
                }
                return AssemblyName();
            }
        }

        /// <summary>
        /// The assembly's own token is always AssemblyDef with row index 0, the same index that
        /// RowAt(0) takes.
        /// </summary>
        public override int MetadataToken()
        {
            lock (this)
            {
                return PeFile.MetadataReader.MakeToken(PeFile.MetadataReader.TableKind.AssemblyDef, 0);
            }
        }

        public override BoxedValue AsAssembly()
        {
            return this;
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.Assembly;
        }

        /// <summary>
        /// Compares cell 2 of each row with the requested name using ordinal, case-sensitive string
        /// equality. The row index of the first match selects the stream, and the result is null
        /// when nothing matches.
        /// </summary>
        public Stream GetManifestResource(string a)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ManifestResource);
                for (int i = 0; i < table.RowCount(); i++)
                {
                    if (table.RowAt(i).GetCell(2).AsString() == a)
                    {
                        return MetadataReader().Metadata().GetResourceStream(i);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Collects cell 2 of every ManifestResource row in table order and caches the array. The
        /// same array instance is returned until ClearCaches resets it, so callers must not modify
        /// it.
        /// </summary>
        public string[] ManifestResourceNames()
        {
            lock (this)
            {
                if (mResourceNames == null)
                {
                    var list = new ArrayList();
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ManifestResource);
                    if (table != null)
                    {
                        for (int i = 0; i < table.RowCount(); i++)
                        {
                            list.Add(table.RowAt(i).GetCell(2).AsString());
                        }
                    }
                    mResourceNames = (string[])list.ToArray(typeof(string));
                }
                return mResourceNames;
            }
        }

        /// <summary>
        /// Reads the candidate token from ImageHeaders.PdbInfo.DataSize. It accepts the token only
        /// when it is nonzero and points into the MethodDef table, and gives null instead of
        /// throwing in every other case.
        /// </summary>
        public MethodEntity GetEntryPoint()
        {
            lock (this)
            {
                int token = MetadataReader().ImageHeaders.PdbInfo.DataSize;
                if (token == 0 || PeFile.MetadataReader.GetTableKind(token) != PeFile.MetadataReader.TableKind.MethodDef)
                {
                    return null;
                }
                return (MethodEntity)GetItem(token);
            }
        }

        /// <summary>
        /// Collects the members named in cell 1 of every ImplMap row whose cell 3 equals the module
        /// reference's token, keeping table order. A missing table gives an empty array.
        /// </summary>
        internal TableEntry[] GetPInvokeTargets(ModuleRefItem a)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ImplMap);
                if (table != null)
                {
                    var list = new ArrayList();
                    int token = a.MetadataToken();
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        var row = table.RowAt(i);
                        if (row.GetCell(3).AsInt32() == token)
                        {
                            list.Add(GetItem(row.GetCell(1).AsInt32()));
                        }
                    }
                    return (TableEntry[])list.ToArray(typeof(TableEntry));
                }
                return new TableEntry[0];
            }
        }

        /// <summary>
        /// Builds one entry per ModuleRef row through the token cache, using the same row index i
        /// that RowAt takes. A missing table gives an empty array.
        /// </summary>
        public ModuleRefItem[] GetModuleReferences()
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ModuleRef);
                if (table != null)
                {
                    var list = new ArrayList();
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        list.Add(GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)));
                    }
                    return (ModuleRefItem[])list.ToArray(typeof(ModuleRefItem));
                }
                return new ModuleRefItem[0];
            }
        }

        /// <summary>
        /// Supplies every References* check and FindItemByName. The entries come from the token
        /// cache, so repeated calls return the same objects until ClearCaches runs.
        /// </summary>
        public AssemblyReference[] GetAssemblyReferences()
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.AssemblyRef);
                if (table != null)
                {
                    var list = new ArrayList();
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        list.Add(GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)));
                    }
                    return (AssemblyReference[])list.ToArray(typeof(AssemblyReference));
                }
                return new AssemblyReference[0];
            }
        }

        /// <summary>
        /// MemberRef rows hold both method and field references, and GetItemByTokenCached decides
        /// from the signature which kind of object to build, so this array mixes both kinds.
        /// </summary>
        public MemberItem[] GetMemberReferences()
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MemberRef);
                if (table != null)
                {
                    var list = new ArrayList();
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        list.Add(GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)));
                    }
                    return (MemberItem[])list.ToArray(typeof(MemberItem));
                }
                return new MemberItem[0];
            }
        }

        /// <summary>
        /// Follows the same pattern over TypeRef. GetTypeReferenceList gives the same entries but
        /// returns null, without reopening, when the reader is closed.
        /// </summary>
        public TypeReference[] GetTypeReferences()
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeRef);
                if (table != null)
                {
                    var list = new ArrayList();
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        list.Add(GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)));
                    }
                    return (TypeReference[])list.ToArray(typeof(TypeReference));
                }
                return new TypeReference[0];
            }
        }

        /// <summary>
        /// Enumerates the table only to count its rows. Each module is built from a token made with
        /// the running index, and the row object itself is not used.
        /// </summary>
        public ModuleItem[] GetModules()
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ModuleDef);
                if (table != null)
                {
                    var list = new ArrayList();
                    int i = 0;
                    foreach (PeFile.MetadataReader.TableRow row in table)
                    {
                        list.Add(GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)));
                        i++;
                    }
                    return (ModuleItem[])list.ToArray(typeof(ModuleItem));
                }
                return new ModuleItem[0];
            }
        }

        /// <summary>
        /// Collects the constraint types in cell 1 of the rows whose owner cell 0 equals the
        /// parameter's token. The scan stops at the first row that does not match after a match, so
        /// it relies on one parameter's rows being adjacent. With owners P, P, Q, P, only the first
        /// two rows are returned.
        /// </summary>
        internal MetadataType[] GetGenericConstraints(GenericParamItem a)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.GenericParamConstraint);
                int token = a.MetadataToken();
                var list = new ArrayList();
                bool found = false;
                if (table != null && table.RowCount() > 0)
                {
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        if (table.RowAt(i).GetCell(0).AsInt32() == token)
                        {
                            found = true;
                            list.Add(GetItem(table.RowAt(i).GetCell(1).AsInt32()) as MetadataType);
                        }
                        else if (found)
                        {
                            break;
                        }
                    }
                }
                return list.ToArray(typeof(MetadataType)) as MetadataType[];
            }
        }

        /// <summary>
        /// Applies the same rule of one contiguous run to the owner in GenericParam cell 2. Each
        /// parameter is built directly rather than taken from the token cache, so every call
        /// creates new GenericParamItem objects.
        /// </summary>
        internal MetadataItem[] GetGenericParameters(MemberItem a)
        {
            lock (this)
            {
                var list = new ArrayList();
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.GenericParam);
                bool found = false;
                int token = a.MetadataToken();
                if (table != null && table.RowCount() > 0)
                {
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        if (table.RowAt(i).GetCell(2).AsInt32() == token)
                        {
                            found = true;
                            var param = new GenericParamItem(this, a, table.RowAt(i), PeFile.MetadataReader.MakeToken(table.Kind(), i));
                            list.Add(param);
                        }
                        else if (found)
                        {
                            break;
                        }
                    }
                }
                return (MetadataItem[])list.ToArray(typeof(MetadataItem));
            }
        }

        /// <summary>
        /// Returns the declaration in cell 2 of the first MethodImpl row whose body cell 1 is the
        /// given method. It returns null when no row matches or the table is missing.
        /// </summary>
        internal MethodEntity FindMethodImplementation(MethodEntity a)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodImpl);
                int token = a.MetadataToken();
                if (table != null)
                {
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        if (table.RowAt(i).GetCell(1).AsInt32() == token)
                        {
                            int declaration = table.RowAt(i).GetCell(2).AsInt32();
                            return GetItem(declaration) as MethodEntity;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Collects the interfaces in cell 1 of the InterfaceImpl rows whose class cell 0 is the
        /// given type. The early stop after the run of matches applies only when the table reports
        /// IsSorted(); otherwise every row is checked.
        /// </summary>
        internal MetadataType[] GetInterfaces(MetadataType a)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.InterfaceImpl);
                if (table != null)
                {
                    bool found = false;
                    var list = new ArrayList();
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        if (a.MetadataToken() == table.RowAt(i).GetCell(0).AsInt32())
                        {
                            found = true;
                            int token = table.RowAt(i).GetCell(1).AsInt32();
                            MetadataReader().Metadata().GetRow(token);
                            MetadataType face = GetItem(token) as MetadataType;
                            // GetItem returns the cached object, so assigning
                            // genericArgumentValues or parentType here changes that shared
                            // interface instance for everyone who holds it. Generic arguments flow
                            // from a to generic interfaces that are not preloaded, and preloaded
                            // interfaces get a as their parentType instead.
                            if (a.HasGenericArguments() && !face.IsPreloaded() && face.HasGenericArguments())
                            {
                                face.genericArgumentValues = a.genericArgumentValues;
                            }
                            else if (face.IsPreloaded())
                            {
                                face.parentType = a;
                            }
                            list.Add(face);
                        }
                        else if (found && table.IsSorted())
                        {
                            break;
                        }
                    }
                    return (MetadataType[])list.ToArray(typeof(MetadataType));
                }
                return new MetadataType[0];
            }
        }

        /// <summary>
        /// Static entry point to NameFormatter.FormatItemAs. A formatting error comes back as the
        /// exception's message text, not as an exception.
        /// </summary>
        public static string FormatItemName(TableEntry a, ValueTypeCode b)
        {
            return NameFormatter.FormatItemAs(a, b);
        }

        /// <summary>
        /// Identity() uses this method, so changing NameStyle changes the identity text of this
        /// instance.
        /// </summary>
        internal string FormatItemNameDefault(TableEntry a)
        {
            return NameFormatter.FormatItemAs(a, mNameStyle);
        }

        public ValueTypeCode NameStyle()
        {
            return mNameStyle;
        }

        public void NameStyle(ValueTypeCode a)
        {
            mNameStyle = a;
        }

        /// <summary>
        /// Tries the TypeDef rows whose Name() equals the text first, then the TypeRef rows matched
        /// by namespace and name. When both exist, the definition wins.
        /// </summary>
        public MetadataType FindTypeByFullName(string a)
        {
            lock (this)
            {
                MetadataType type = FindTypeDefinitionByQualifiedName(a);
                if (type == null)
                {
                    type = FindTypeReference(a);
                }
                return type;
            }
        }

        /// <summary>
        /// The name comes first and the namespace second. The lookup text is b, then
        /// StringTable.Dot(), then a, or just a when b is null or empty. Only TypeRef rows are
        /// searched, not type definitions.
        /// </summary>
        public MetadataType FindTypeByNamespace(string a, string b)
        {
            lock (this)
            {
                string name = b != null && b != string.Empty ? b + StringTable.Dot() + a : a;
                return FindTypeReference(name);
            }
        }

        /// <summary>
        /// Returns null at once, without reopening, when the reader is closed. Otherwise it
        /// rebuilds each TypeRef's full name from the namespace in cell 2 and the name in cell 1,
        /// compares it exactly and returns the first match.
        /// </summary>
        public MetadataType FindTypeReference(string a)
        {
            lock (this)
            {
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeRef);
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        string space = table.RowAt(i).GetCell(2).AsString();
                        string name = table.RowAt(i).GetCell(1).AsString();
                        if ((space != null && space != string.Empty ? space + StringTable.Dot() + name : name) == a)
                        {
                            return (TypeReference)GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i));
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Follows one ExportedType row, which holds the name in cell 2, the namespace in cell 3
        /// and the implementation in cell 4. An AssemblyRef implementation loads that assembly and
        /// finds the type there: by the row's cell 1 token when both name and namespace are empty,
        /// otherwise by the name built with TypeNameFormat. A MemberForwarded implementation is
        /// resolved recursively, and the nested type with the same name is taken from the result.
        /// Every other case, and any step that fails, gives null. This method takes no lock.
        /// </summary>
        internal MetadataType ResolveMemberByToken(int a)
        {
            var row = MetadataReader().Metadata().GetRow(a);
            string name = row.GetCell(2).AsString();
            string space = row.GetCell(3).AsString();
            int implementation = row.GetCell(4).AsInt32();
            var kind = PeFile.MetadataReader.GetTableKind(implementation);
            if (kind == PeFile.MetadataReader.TableKind.AssemblyRef)
            {
                var reference = GetItem(implementation) as AssemblyReference;
                if (reference != null)
                {
                    BoxedValue assembly = LoadReferencedAssembly(reference);
                    if (assembly != null)
                    {
                        if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(space))
                        {
                            int typeToken = row.GetCell(1).AsInt32();
                            var type = assembly.GetItem(typeToken) as MetadataType;
                            if (type != null)
                            {
                                return type;
                            }
                        }
                        else
                        {
                            var type = assembly.FindTypeDefinitionByName(string.Format(StringTable.TypeNameFormat(), space, name));
                            if (type != null)
                            {
                                return type;
                            }
                        }
                    }
                }
            }
            else if (kind == PeFile.MetadataReader.TableKind.MemberForwarded)
            {
                MetadataType outer = ResolveMemberByToken(implementation);
                if (outer != null)
                {
                    foreach (MetadataType nested in outer.NestedTypes())
                    {
                        if (nested.Name() == name)
                        {
                            return nested;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null, without reopening, when the reader is closed. The name and namespace are
        /// cleaned with CleanName and joined as namespace, Dot, name, or just the name when the
        /// namespace is empty. The result is compared exactly with the argument, and the first
        /// match is followed through ResolveMemberByToken.
        /// </summary>
        internal MetadataType FindExportedType(string a)
        {
            lock (this)
            {
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ExportedType);
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        int token = PeFile.MetadataReader.MakeToken(table.Kind(), i);
                        var row = MetadataReader().Metadata().GetRow(token);
                        string name = DiagnosticsHost.ByteFormat.CleanName(row.GetCell(2).AsString());
                        string space = DiagnosticsHost.ByteFormat.CleanName(row.GetCell(3).AsString());
                        string full = !string.IsNullOrEmpty(space) ? space : string.Empty;
                        full = !string.IsNullOrEmpty(full) ? full + StringTable.Dot() + name : name;
                        if (full == a)
                        {
                            return ResolveMemberByToken(token);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Compares the argument with QualifiedRawName() and returns the first TypeDef that
        /// matches, or null when the reader is closed. A row whose object cannot be built is
        /// skipped, because GetItemFromTable turns the exception into null.
        /// </summary>
        internal MetadataType FindTypeDefinitionByName(string a)
        {
            lock (this)
            {
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeDef);
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        var type = GetItemFromTable(table, i) as MetadataType;
                        if (type != null && type.QualifiedRawName() == a)
                        {
                            return type;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Runs the same scan as FindTypeDefinitionByName, but compares the argument with Name()
        /// instead of QualifiedRawName().
        /// </summary>
        public MetadataType FindTypeDefinitionByQualifiedName(string a)
        {
            lock (this)
            {
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeDef);
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        var type = GetItemFromTable(table, i) as MetadataType;
                        if (type != null && type.Name() == a)
                        {
                            return type;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the class tokens in cell 0 of every InterfaceImpl row whose interface cell 1
        /// equals a, that is, the types that implement the given interface token. It gives null
        /// when the reader is closed or the table is missing, and an empty array when no row
        /// matches.
        /// </summary>
        public int[] GetInterfaceIndices(int a)
        {
            lock (this)
            {
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.InterfaceImpl);
                    if (table == null)
                    {
                        return null;
                    }
                    var list = new ArrayList();
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        var row = table.RowAt(i);
                        if (row.GetCell(1).AsInt32() == a)
                        {
                            list.Add((int)row.GetCell(0).AsInt32());
                        }
                    }
                    return (int[])list.ToArray(typeof(int));
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the same entries as GetTypeReferences, but gives null instead of an empty array
        /// when the reader is closed or the table is missing, and never reopens the file.
        /// </summary>
        public TypeReference[] GetTypeReferenceList()
        {
            lock (this)
            {
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeRef);
                    if (table == null)
                    {
                        return null;
                    }
                    var list = new ArrayList();
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        TypeReference reference = (TypeReference)GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i));
                        list.Add(reference);
                    }
                    return (TypeReference[])list.ToArray(typeof(TypeReference));
                }
                return null;
            }
        }

        /// <summary>
        /// Passing true for a includes nested types; false keeps only types whose IsNested() is
        /// false. Every TypeDef object comes from the token cache.
        /// </summary>
        public MetadataType[] GetTypeDefinitions(bool a)
        {
            lock (this)
            {
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeDef);
                    if (table == null)
                    {
                        return null;
                    }
                    var list = new ArrayList();
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        MetadataType type = (MetadataType)GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i));
                        if (a || !type.IsNested())
                        {
                            list.Add(type);
                        }
                    }
                    return (MetadataType[])list.ToArray(typeof(MetadataType));
                }
                return null;
            }
        }

        /// <summary>
        /// Finds the first TypeDef row whose cleaned cell 2 text equals a and remembers that row's
        /// raw cell 2 value. From that row onward it collects every row with the same raw value,
        /// dropping nested types unless b is true. When no row matches, the first loop leaves i at
        /// the row count and the result is empty.
        /// </summary>
        public MetadataType[] GetNestedTypes(string a, bool b)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeDef);
                if (table == null)
                {
                    return null;
                }
                int i = 0;
                int space = 0;
                for (; i < table.RowCount(); i++)
                {
                    if (DiagnosticsHost.ByteFormat.CleanName(table.RowAt(i).GetCell(2).AsString()) == a)
                    {
                        space = table.RowAt(i).GetCell(2).AsInt32();
                        break;
                    }
                }
                var list = new ArrayList();
                for (; i < table.RowCount(); i++)
                {
                    if (table.RowAt(i).GetCell(2).AsInt32() == space)
                    {
                        var type = GetItemFromTable(table, i) as MetadataType;
                        if (b || !type.IsNested())
                        {
                            list.Add(type);
                        }
                    }
                }
                return (MetadataType[])list.ToArray(typeof(MetadataType));
            }
        }

        /// <summary>
        /// Gathers the distinct nonzero cell 2 values of the TypeDef table, which are passed to
        /// GetString as string indices, and replaces each with its cleaned text in the order first
        /// seen. Duplicates are removed by comparing the indices, not the texts. The array is kept
        /// in mTypeNames; a closed reader or a missing table gives null and caches nothing.
        /// </summary>
        public string[] GetTypeNames()
        {
            lock (this)
            {
                if (mTypeNames != null)
                {
                    return mTypeNames;
                }
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeDef);
                    if (table == null)
                    {
                        return null;
                    }
                    var list = new ArrayList();
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        int space = table.RowAt(i).GetCell(2).AsInt32();
                        // Zero is skipped, so types with no namespace value add no entry.
                        if (space != 0 && !list.Contains(space))
                        {
                            list.Add(space);
                        }
                    }
                    for (int i = 0; i < list.Count; i++)
                    {
                        string name = DiagnosticsHost.ByteFormat.CleanName(MetadataReader().Metadata().GetString((int)list[i]));
                        list[i] = name;
                    }
                    mTypeNames = (string[])list.ToArray(typeof(string));
                    return mTypeNames;
                }
                return null;
            }
        }

        /// <summary>
        /// Built once from the row counts of the listed tables, GetTypeNames().Length and the
        /// version text of the metadata root. Later calls return the same object, even after
        /// ClearCaches.
        /// </summary>
        public MetadataCache GetStatistics()
        {
            lock (this)
            {
                if (mStatistics != null)
                {
                    return mStatistics;
                }
                mStatistics = new MetadataCache();
                mStatistics.TypeCount = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeDef).RowCount();
                mStatistics.TypeReferenceCount = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeRef).RowCount();
                mStatistics.AssemblyReferenceCount = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.AssemblyRef).RowCount();
                mStatistics.EventCount = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.EventDef).RowCount();
                mStatistics.FieldCount = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldDef).RowCount();
                mStatistics.ResourceCount = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ManifestResource).RowCount();
                mStatistics.MemberReferenceCount = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MemberRef).RowCount();
                mStatistics.MethodCount = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodDef).RowCount();
                mStatistics.PropertyCount = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.PropertyDef).RowCount();
                mStatistics.NamespaceCount = GetTypeNames().Length;
                mStatistics.MetadataVersion = MetadataReader().Metadata().GetRoot().VersionText();
                return mStatistics;
            }
        }

        /// <summary>
        /// Gives an empty array when the reader is closed. Otherwise it returns every FieldDef row
        /// in table order, taken through the token cache.
        /// </summary>
        public FieldDefinition[] GetFields()
        {
            lock (this)
            {
                var list = new ArrayList();
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldDef);
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        list.Add(GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)));
                    }
                }
                return (FieldDefinition[])list.ToArray(typeof(FieldDefinition));
            }
        }

        /// <summary>
        /// Follows the same pattern over the MethodDef table: an empty array when the reader is
        /// closed, otherwise every cached method object in row order.
        /// </summary>
        public MethodEntity[] GetMethods()
        {
            lock (this)
            {
                var list = new ArrayList();
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodDef);
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        list.Add(GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)));
                    }
                }
                return (MethodEntity[])list.ToArray(typeof(MethodEntity));
            }
        }

        /// <summary>
        /// Follows the same pattern over the PropertyDef table.
        /// </summary>
        public PropertyDefinition[] GetProperties()
        {
            lock (this)
            {
                var list = new ArrayList();
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.PropertyDef);
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        list.Add(GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)));
                    }
                }
                return (PropertyDefinition[])list.ToArray(typeof(PropertyDefinition));
            }
        }

        /// <summary>
        /// Follows the same pattern over the EventDef table.
        /// </summary>
        public EventDefinition[] GetEvents()
        {
            lock (this)
            {
                var list = new ArrayList();
                if (mStream != null)
                {
                    var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.EventDef);
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        list.Add(GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)));
                    }
                }
                return (EventDefinition[])list.ToArray(typeof(EventDefinition));
            }
        }

        /// <summary>
        /// True only when the RTSpecialName flag is set and the name equals
        /// ConstructorInfo.ConstructorName, ".ctor". A type initializer named ".cctor" does not
        /// count.
        /// </summary>
        internal static bool IsConstructorName(string a, MethodAttributes b)
        {
            return (b & MethodAttributes.RTSpecialName) != 0 && a.Equals(ConstructorInfo.ConstructorName);
        }

        /// <summary>
        /// For a TypeDef, the methods are the tokens from this row's method-list cell 5 up to the
        /// next row's cell 5, or up to the end of the method table for the last row. If cell 5
        /// holds T1 for this row and T4 for the next, the methods are T1, T2 and T3. When the
        /// MethodPtr table has rows, each token is mapped through it first. For a TypeRef, the
        /// result is the MemberRef rows whose class cell 0 is the type and whose convention is not
        /// 6. A null type uses TypeDef row 0.
        /// </summary>
        internal MethodEntity[] GetMethodsOfType(MetadataType a, Permissions b)
        {
            lock (this)
            {
                var list = new ArrayList();
                if (mStream != null && (a == null || a.Row != null))
                {
                    PeFile.MetadataReader.TableRow row = null;
                    PeFile.MetadataReader.MetadataTable table = null;
                    int index = -1;
                    if (a == null)
                    {
                        table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeDef);
                        row = table.RowAt(0);
                        index = 0;
                    }
                    else
                    {
                        row = a.Row;
                        table = row.Table();
                        if (row == null || table == null)
                        {
                            return null;
                        }
                        index = PeFile.MetadataReader.GetRowIndex(a.MetadataToken());
                    }
                    if (row == null)
                    {
                        return null;
                    }
                    if (row.Table().Kind() == PeFile.MetadataReader.TableKind.TypeDef)
                    {
                        // The table is picked from the list token itself, so it is whichever table
                        // that token points into.
                        var methods = MetadataReader().Metadata().Tables.GetTable(row.GetCell(5).AsInt32());
                        int first = row.GetCell(5).AsInt32();
                        int last = -1;
                        if (index < table.RowCount() - 1)
                        {
                            last = table.RowAt(index + 1).GetCell(5).AsInt32();
                        }
                        else
                        {
                            last = PeFile.MetadataReader.MakeToken(methods.Kind(), methods.RowCount());
                        }
                        var pointers = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodPtr);
                        for (int token = first; token < last; token++)
                        {
                            int methodToken = token;
                            if (pointers.RowCount() > 0)
                            {
                                methodToken = pointers.RowAt(PeFile.MetadataReader.GetRowIndex(token)).GetCell(0).AsInt32();
                            }
                            var methodRow = MetadataReader().Metadata().GetRow(methodToken);
                            // With Permissions.None nothing is filtered. Otherwise a constructor
                            // is kept only when b holds every Constructors bit, and any other
                            // method only when b shares at least one bit with Permissions.Methods.
                            if (b != Permissions.None)
                            {
                                string name = methodRow.GetCell(3).AsString();
                                var attributes = (MethodAttributes)methodRow.GetCell(2).AsInt32();
                                var constructors = b & Permissions.Constructors;
                                var others = b & Permissions.Methods;
                                if (IsConstructorName(name, attributes) && constructors != Permissions.Constructors || !IsConstructorName(name, attributes) && others == Permissions.None)
                                {
                                    continue;
                                }
                            }
                            // GetItemByToken passes a as the owner but goes through the cache, so
                            // the owner stored for a token is the one from the first request that
                            // built it.
                            list.Add(GetItemByToken(a, methodToken));
                        }
                    }
                    else if (row.Table().Kind() == PeFile.MetadataReader.TableKind.TypeRef)
                    {
                        var references = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MemberRef);
                        int token = a.MetadataToken();
                        for (int i = 0; i < references.RowCount(); i++)
                        {
                            // Convention 6 in a MemberRef signature marks a field reference, the
                            // same test GetItemByTokenCached uses, so this branch keeps only
                            // method references.
                            if (references.RowAt(i).GetCell(0).AsInt32() == token && PeFile.MetadataReader.GetCallingConvention(references.RowAt(i).GetCell(2).AsBlob()) != 6)
                            {
                                list.Add(GetItemByToken(a, PeFile.MetadataReader.MakeToken(references.Kind(), i)));
                            }
                        }
                    }
                }
                return (MethodEntity[])list.ToArray(typeof(MethodEntity));
            }
        }

        /// <summary>
        /// Searches the methods that GetMethodsOfType returns under the Constructors filter,
        /// comparing Name() exactly. It returns the first match, or null when there is none.
        /// </summary>
        internal MethodEntity FindMethodByName(MetadataType a, string b)
        {
            lock (this)
            {
                foreach (MethodEntity method in GetMethodsOfType(a, Permissions.Constructors))
                {
                    if (method.Name() == b)
                    {
                        return method;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Mirrors GetMethodsOfType, using the field-list cell 4 and the FieldPtr indirection
        /// table, with no filtering. For a TypeRef it keeps the MemberRef rows whose signature
        /// convention is 6. A null type uses TypeDef row 0.
        /// </summary>
        internal FieldDefinition[] GetFieldsOfType(MetadataType a)
        {
            lock (this)
            {
                var list = new ArrayList();
                if (mStream != null && (a == null || a.Row != null))
                {
                    PeFile.MetadataReader.TableRow row = null;
                    PeFile.MetadataReader.MetadataTable table = null;
                    int index = -1;
                    if (a == null)
                    {
                        table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeDef);
                        row = table.RowAt(0);
                        index = 0;
                    }
                    else
                    {
                        row = a.Row;
                        table = row.Table();
                        if (row == null || table == null)
                        {
                            return null;
                        }
                        index = PeFile.MetadataReader.GetRowIndex(a.MetadataToken());
                    }
                    if (row == null)
                    {
                        return null;
                    }
                    if (row.Table().Kind() == PeFile.MetadataReader.TableKind.TypeDef)
                    {
                        var fields = MetadataReader().Metadata().Tables.GetTable(row.GetCell(4).AsInt32());
                        int first = row.GetCell(4).AsInt32();
                        int last = -1;
                        if (index < table.RowCount() - 1)
                        {
                            last = table.RowAt(index + 1).GetCell(4).AsInt32();
                        }
                        else
                        {
                            last = PeFile.MetadataReader.MakeToken(fields.Kind(), fields.RowCount());
                        }
                        var pointers = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldPtr);
                        for (int token = first; token < last; token++)
                        {
                            int fieldToken = token;
                            if (pointers.RowCount() > 0)
                            {
                                fieldToken = pointers.RowAt(PeFile.MetadataReader.GetRowIndex(token)).GetCell(0).AsInt32();
                            }
                            // GetItem passes no owner here, unlike GetItemByToken in the TypeRef
                            // branch below.
                            list.Add(GetItem(fieldToken));
                        }
                    }
                    else if (row.Table().Kind() == PeFile.MetadataReader.TableKind.TypeRef)
                    {
                        var references = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MemberRef);
                        for (int i = 0; i < references.RowCount(); i++)
                        {
                            if (references.RowAt(i).GetCell(0).AsInt32() == a.MetadataToken() && PeFile.MetadataReader.GetCallingConvention(references.RowAt(i).GetCell(2).AsBlob()) == 6)
                            {
                                list.Add(GetItemByToken(a, PeFile.MetadataReader.MakeToken(references.Kind(), i)));
                            }
                        }
                    }
                }
                return (FieldDefinition[])list.ToArray(typeof(FieldDefinition));
            }
        }

        /// <summary>
        /// True for NamedTypeWrapper values whose Kind4() is Pinned or Pointer. ByRef and Array
        /// wrappers, and every other type, give false.
        /// </summary>
        public static bool IsPointerOrReference(MetadataType a)
        {
            var wrapper = a as NamedTypeWrapper;
            return wrapper != null && (wrapper.Kind4() == MessageKind.Pinned || wrapper.Kind4() == MessageKind.Pointer);
        }

        /// <summary>
        /// Byte size per element code. Codes 2, 4 and 5 give 1; codes 3, 6 and 7 give 2; codes 8,
        /// 9, 12, 24, 25 and 26 give 4; codes 10, 11 and 13 give 8. Every other code throws
        /// BadImageException, including 14, which ReadConstantValue does accept, so GetFieldSize
        /// and GetFieldData throw for those codes.
        /// </summary>
        public static int GetPrimitiveSize(byte a)
        {
            switch (a)
            {
                case 2:
                case 4:
                case 5:
                    return 1;
                case 3:
                case 6:
                case 7:
                    return 2;
                case 8:
                case 9:
                case 12:
                case 24:
                case 25:
                case 26:
                    return 4;
                case 10:
                case 11:
                case 13:
                    return 8;
                default:
                    throw new PeFile.BadImageException(string.Format(StringTable.UnknownElementTypeFormat(), a));
            }
        }

        public static object ReadConstantValue(BinaryReader a, byte b)
        {
            // Reads one value at the reader's current position according to the element code and
            // boxes it as the matching CLR type. BinaryReader is little-endian, so code 8 reads
            // the bytes 01 00 00 00 as the Int32 value 1. Codes 24 and 25 read 32-bit values and
            // code 26 reads a Single. Unknown codes throw BadImageException.
            lock (typeof(BoxedValue))
            {
                object value = null;
                switch (b)
                {
                    case 2:
                        value = a.ReadBoolean();
                        break;
                    case 3:
                        // The next two bytes are one UTF-16 unit, whatever the reader's encoding.
                        value = (char)a.ReadUInt16();
                        break;
                    case 4:
                        value = a.ReadSByte();
                        break;
                    case 5:
                        value = a.ReadByte();
                        break;
                    case 6:
                        value = a.ReadInt16();
                        break;
                    case 7:
                        value = a.ReadUInt16();
                        break;
                    case 8:
                        value = a.ReadInt32();
                        break;
                    case 9:
                        value = a.ReadUInt32();
                        break;
                    case 10:
                        value = a.ReadInt64();
                        break;
                    case 11:
                        value = a.ReadUInt64();
                        break;
                    case 12:
                        value = a.ReadSingle();
                        break;
                    case 13:
                        value = a.ReadDouble();
                        break;
                    case 14:
                        // Code 14 reads BaseStream.Length bytes, the length of the whole stream.
                        // It therefore expects a stream that holds only the UTF-16 text and is
                        // positioned at its start, as the blob stream built in GetConstantValue
                        // is. The text is returned wrapped in double quotes.
                        value = DiagnosticsHost.ByteFormat.Quote(Encoding.Unicode.GetString(a.ReadBytes((int)a.BaseStream.Length)), '"');
                        break;
                    case 25:
                        value = a.ReadUInt32();
                        break;
                    case 24:
                        value = a.ReadInt32();
                        break;
                    case 26:
                        value = a.ReadSingle();
                        break;
                    case 18:
                        // Code 18 is accepted only with a four-byte zero, which yields null; any
                        // other value throws.
                        if (a.ReadInt32() == 0)
                        {
                            value = null;
                        }
                        else
                        {
                            throw new PeFile.BadImageException(string.Format(StringTable.UnsupportedConstantFormat(), b));
                        }
                        break;
                    default:
                        throw new PeFile.BadImageException(string.Format(StringTable.UnknownElementTypeFormat(), b));
                }
                return value;
            }
        }

        /// <summary>
        /// Scans FieldRVA linearly for a row whose field cell 1 matches the field's token.
        /// </summary>
        internal bool HasFieldRva(FieldDefinition a)
        {
            lock (this)
            {
                int token = a.MetadataToken();
                foreach (PeFile.MetadataReader.TableRow row in MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldRVA))
                {
                    if (row.GetCell(1).AsInt32() == token)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns cell 0 of the first FieldRVA row for the field, or 0 when there is none.
        /// GetFieldData and GetFieldValue treat any value that is not positive as having no data.
        /// </summary>
        internal int GetFieldRvaOffset(FieldDefinition a)
        {
            lock (this)
            {
                int token = a.MetadataToken();
                foreach (PeFile.MetadataReader.TableRow row in MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldRVA))
                {
                    if (row.GetCell(1).AsInt32() == token)
                    {
                        return row.GetCell(0).AsInt32();
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// A primitive field type takes its size from GetPrimitiveSize, and a value type with class
        /// layout uses ClassSize(). Every other field gives 0.
        /// </summary>
        internal int GetFieldSize(FieldDefinition a)
        {
            lock (this)
            {
                MetadataType type = a.FieldType();
                if (type is PrimitiveTypeSignature)
                {
                    return GetPrimitiveSize(((PrimitiveTypeSignature)type).ElementTypeCode());
                }
                if (type.IsValueType() && type.HasClassLayout())
                {
                    return type.ClassSize();
                }
                return 0;
            }
        }

        /// <summary>
        /// Converts the field's RVA to a file offset, sets the position of the reader from
        /// GetReader() to it, and reads as many bytes as the primitive size or ClassSize() gives.
        /// It returns null when the field has no RVA or its type has no known size.
        /// </summary>
        public byte[] GetFieldData(FieldDefinition a)
        {
            lock (this)
            {
                int rva = GetFieldRvaOffset(a);
                if (rva > 0)
                {
                    long offset = MetadataReader().ImageHeaders.RvaToOffset(rva);
                    BinaryReader reader = MetadataReader().GetReader();
                    MetadataType type = a.FieldType();
                    if (type is PrimitiveTypeSignature)
                    {
                        var primitive = type as PrimitiveTypeSignature;
                        reader.BaseStream.Position = offset;
                        int size = GetPrimitiveSize(primitive.ElementTypeCode());
                        return reader.ReadBytes(size);
                    }
                    if (type.IsValueType() && type.HasClassLayout())
                    {
                        int size = type.ClassSize();
                        reader.BaseStream.Position = offset;
                        return reader.ReadBytes(size);
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Performs the same lookup as GetFieldData, but decodes a primitive type with
        /// ReadConstantValue into a boxed value. A value type with class layout still comes back as
        /// raw bytes.
        /// </summary>
        internal object GetFieldValue(FieldDefinition a)
        {
            lock (this)
            {
                int rva = GetFieldRvaOffset(a);
                if (rva > 0)
                {
                    long offset = MetadataReader().ImageHeaders.RvaToOffset(rva);
                    BinaryReader reader = MetadataReader().GetReader();
                    MetadataType type = a.FieldType();
                    if (type is PrimitiveTypeSignature)
                    {
                        var primitive = type as PrimitiveTypeSignature;
                        reader.BaseStream.Position = offset;
                        return ReadConstantValue(reader, primitive.ElementTypeCode());
                    }
                    if (type.IsValueType() && type.HasClassLayout())
                    {
                        int size = type.ClassSize();
                        reader.BaseStream.Position = offset;
                        return reader.ReadBytes(size);
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the type code in cell 0 of the first Constant row whose parent cell 1 is the
        /// item. The value 255 means the item has no constant row.
        /// </summary>
        internal byte GetConstantType(MetadataItem a)
        {
            lock (this)
            {
                int token = a.MetadataToken();
                foreach (PeFile.MetadataReader.TableRow row in MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.Constant))
                {
                    if (token == row.GetCell(1).AsInt32())
                    {
                        return (byte)row.GetCell(0).AsInt32();
                    }
                }
                return 255;
            }
        }

        /// <summary>
        /// Looks in the Constant table first: a matching row with a blob is decoded with
        /// ReadConstantValue over a fresh stream, and a matching row with a null blob ends the
        /// table scan. Then, as a fallback, the first custom attribute whose type name equals
        /// ConstantAttributeName() supplies its first argument's value, or null when it has no
        /// arguments.
        /// </summary>
        internal object GetConstantValue(MetadataItem a)
        {
            lock (this)
            {
                int token = a.MetadataToken();
                foreach (PeFile.MetadataReader.TableRow row in MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.Constant))
                {
                    if (token == row.GetCell(1).AsInt32())
                    {
                        byte type = (byte)row.GetCell(0).AsInt32();
                        byte[] blob = row.GetCell(2).AsBlob();
                        if (blob == null)
                        {
                            break;
                        }
                        return ReadConstantValue(new BinaryReader(new MemoryStream(blob)), type);
                    }
                }
                foreach (CustomAttribute attribute in a.GetCustomAttributes())
                {
                    if (attribute.OuterType().Name() == StringTable.ConstantAttributeName())
                    {
                        CustomAttribute.CustomAttributeArgument[] arguments = attribute.Arguments();
                        if (arguments != null && arguments.Length != 0)
                        {
                            return arguments[0].Value;
                        }
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Passes null, which GetFieldsOfType treats as TypeDef row 0.
        /// </summary>
        public FieldDefinition[] GetAllFields()
        {
            return GetFieldsOfType(null);
        }

        /// <summary>
        /// Passes null with no filter, which GetMethodsOfType treats as TypeDef row 0.
        /// </summary>
        public MethodEntity[] GetAllMethods()
        {
            return GetMethodsOfType(null, Permissions.None);
        }

        /// <summary>
        /// Returns the permissions attached to the assembly itself, matched by its MetadataToken().
        /// </summary>
        public RawValueBlock[] GetPermissions()
        {
            return GetPermissionsFor(this);
        }

        /// <summary>
        /// Collects pairs of the action in cell 0 and the blob in cell 2 from the Permission rows
        /// whose parent cell 1 is the entry. It returns null, not an empty array, when no row
        /// matches.
        /// </summary>
        internal RawValueBlock[] GetPermissionsFor(TableEntry a)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.Permission);
                var list = new ArrayList();
                for (int i = 0; i < table.RowCount(); i++)
                {
                    if (table.RowAt(i).GetCell(1).AsInt32() == a.MetadataToken())
                    {
                        list.Add(new RawValueBlock(table.RowAt(i).GetCell(0).AsInt32(), table.RowAt(i).GetCell(2).AsBlob()));
                    }
                }
                if (list.Count > 0)
                {
                    return (RawValueBlock[])list.ToArray(typeof(RawValueBlock));
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the semantics flags in cell 0 of the first MethodSemantics row whose method cell
        /// 1 is the given method, or PermissionFlags.None when there is no such row.
        /// </summary>
        public PermissionFlags GetMethodSemanticsKind(MethodEntity a)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodSemantics);
                for (int i = 0; i < table.RowCount(); i++)
                {
                    var row = table.RowAt(i);
                    if (a.MetadataToken() == row.GetCell(1).AsInt32())
                    {
                        return (PermissionFlags)row.GetCell(0).AsInt32();
                    }
                }
                return PermissionFlags.None;
            }
        }

        /// <summary>
        /// Performs the same first-match lookup and also returns the associated entry from cell 2,
        /// taken through the token cache. No match gives the pair None and null.
        /// </summary>
        public MethodSemanticsPair GetMethodSemantics(MethodEntity a)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodSemantics);
                for (int i = 0; i < table.RowCount(); i++)
                {
                    var row = table.RowAt(i);
                    if (a.MetadataToken() == row.GetCell(1).AsInt32())
                    {
                        int association = row.GetCell(2).AsInt32();
                        int semantics = row.GetCell(0).AsInt32();
                        TableEntry item = GetItem(association);
                        return new MethodSemanticsPair((PermissionFlags)semantics, item);
                    }
                }
                return new MethodSemanticsPair(PermissionFlags.None, null);
            }
        }

        /// <summary>
        /// Decodes one type from a standalone blob, with b as the context for generic parameters.
        /// </summary>
        public MetadataType DecodeTypeSignature(byte[] a, MetadataType b)
        {
            return DecodeType(new BinaryReader(new MemoryStream(a)), b);
        }

        internal MetadataType DecodeType(BinaryReader a, MemberItem b)
        {
            // Reads one compressed element code and builds the matching type. It recurses for each
            // code that is followed by another type, so one call consumes one complete type from
            // the reader. b is the generic context: method generic parameters take it as a
            // MethodEntity and type generic parameters as a MetadataType, and it becomes null when
            // b is the other kind. Unknown codes and missing inner types throw BadImageException.
            lock (this)
            {
                int element = PeFile.MetadataReader.ReadCompressedInt(a);
                switch (element)
                {
                    case 28:
                        // Code 28 maps straight to a runtime reference to System.Object instead of
                        // a metadata row.
                        return new RuntimeTypeReference(typeof(object));
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 22:
                    case 24:
                    case 25:
                    case 26:
                        // All plain element codes share one wrapper that keeps the code, and their
                        // size and text are looked up from that code later.
                        return new PrimitiveTypeSignature((byte)element);
                    case 65:
                        // Code 65 carries no type of its own; the decoder steps over it and
                        // returns the type that follows.
                        return DecodeType(a, b);
                    case 69:
                        {
                            MetadataType pinned = DecodeType(a, b);
                            if (pinned == null)
                            {
                                throw new PeFile.BadImageException(PeFile.ErrorMessages.Message25);
                            }
                            // Code 69 wraps the next type as Pinned, with an empty suffix.
                            return new NamedTypeWrapper(pinned, "", MessageKind.Pinned);
                        }
                    case 27:
                        // Code 27 is decoded as a method signature inside a pointer wrapper. When
                        // that decode throws, for any reason, a pointer to IntPtr is returned
                        // instead.
                        try
                        {
                            return new NamedTypeWrapper(new SyntheticMethod(DecodeMethodSignature(null, a), "", MessageKind.None), StringTable.PointerSuffix(), MessageKind.Pointer);
                        }
                        catch
                        {
                        }
                        return new NamedTypeWrapper(new RuntimeTypeReference(typeof(IntPtr)), StringTable.PointerSuffix(), MessageKind.Pointer);
                    // Codes 15 and 16 wrap the next type with the pointer or the by-ref suffix,
                    // and throw when the inner type is missing.
                    case 15:
                        {
                            MetadataType pointer = DecodeType(a, b);
                            if (pointer == null)
                            {
                                throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message29, (byte)15));
                            }
                            return new NamedTypeWrapper(pointer, StringTable.PointerSuffix(), MessageKind.Pointer);
                        }
                    case 16:
                        {
                            MetadataType byRef = DecodeType(a, b);
                            if (byRef == null)
                            {
                                throw new PeFile.BadImageException(PeFile.ErrorMessages.Message25);
                            }
                            return new NamedTypeWrapper(byRef, StringTable.ByRefSuffix(), MessageKind.ByRef);
                        }
                    case 30:
                        // Codes 30 and 19 read the parameter index as one raw byte, not a
                        // compressed integer. Code 30 binds to a method context and code 19 to a
                        // type context.
                        return new GenericMethodParameter(a.ReadByte(), b as MethodEntity);
                    case 19:
                        return new GenericTypeParameter(a.ReadByte(), b as MetadataType);
                    // Code 21 decodes the generic type, marks it as an instance, then reads the
                    // argument count and that many argument types. The count is read only when
                    // bytes remain, and the arguments are set only when the count is above zero.
                    case 21:
                        {
                            // For the class and value-type codes, the inner decode goes through
                            // ResolveTypeToken(token, true), which builds an uncached object.
                            // Marking it and setting its arguments below therefore do not alter
                            // the cached definition.
                            MetadataType generic = DecodeType(a, b);
                            if (generic == null)
                            {
                                throw new PeFile.BadImageException(PeFile.ErrorMessages.Message28);
                            }
                            generic.MarkGenericInstance(true);
                            if (a.BaseStream.Position < a.BaseStream.Length)
                            {
                                int count = PeFile.MetadataReader.ReadCompressedInt(a);
                                object[] arguments = new object[count];
                                for (int i = 0; i < count; i++)
                                {
                                    MetadataType argument = DecodeType(a, b);
                                    if (argument == null)
                                    {
                                        throw new PeFile.BadImageException(PeFile.ErrorMessages.Message28);
                                    }
                                    arguments[i] = argument;
                                }
                                if (arguments != null && arguments.Length != 0)
                                {
                                    generic.SetGenericArguments(arguments);
                                }
                            }
                            return generic;
                        }
                    // Codes 17 and 18 read a coded token; a result of -1 from ReadCodedToken is
                    // treated as invalid and throws.
                    case 17:
                    case 18:
                        {
                            int token = PeFile.MetadataReader.ReadCodedToken(a);
                            if (token == -1)
                            {
                                throw new PeFile.BadImageException(PeFile.ErrorMessages.Message27);
                            }
                            return ResolveTypeToken(token, true);
                        }
                    // Code 20 reads the element type, the rank, a list of sizes and a list of
                    // lower bounds, then renders the shape. For rank 2, sizes [3] and bounds [1]:
                    // dimension 0 has both and prints 1, RangeSeparator, 3; dimension 1 has
                    // neither and prints nothing; a Comma separates the two, and ArrayOpen and
                    // ArrayClose surround the whole. A bound of 0 counts as no bound.
                    case 20:
                        {
                            MetadataType elementType = DecodeType(a, b);
                            if (elementType == null)
                            {
                                throw new PeFile.BadImageException(PeFile.ErrorMessages.Message23);
                            }
                            int rank = PeFile.MetadataReader.ReadCompressedInt(a);
                            int sizeCount = PeFile.MetadataReader.ReadCompressedInt(a);
                            int[] sizes = new int[sizeCount];
                            for (int i = 0; i < sizeCount; i++)
                            {
                                sizes[i] = PeFile.MetadataReader.ReadCompressedInt(a);
                            }
                            int boundCount = PeFile.MetadataReader.ReadCompressedInt(a);
                            int[] bounds = new int[boundCount];
                            for (int i = 0; i < boundCount; i++)
                            {
                                bounds[i] = PeFile.MetadataReader.ReadCompressedInt(a);
                            }
                            string shape = string.Empty;
                            if (rank > 0)
                            {
                                shape += StringTable.ArrayOpen();
                                for (int i = 0; i < rank; i++)
                                {
                                    bool hasBound = i < boundCount && bounds[i] > 0;
                                    bool hasSize = i < sizeCount;
                                    if (hasBound & hasSize)
                                    {
                                        shape = string.Concat(shape, bounds[i].ToString(), StringTable.RangeSeparator(), (bounds[i] + sizes[i] - 1).ToString());
                                    }
                                    if (hasBound && !hasSize)
                                    {
                                        // A bound without a size prints the bound followed by
                                        // OpenRangeSuffix().
                                        shape = string.Concat(shape, bounds[i].ToString(), StringTable.OpenRangeSuffix());
                                    }
                                    if (!hasBound & hasSize)
                                    {
                                        // A size alone prints the highest index, so a size of 5
                                        // prints 4.
                                        shape += (sizes[i] - 1).ToString();
                                    }
                                    if (i < rank - 1)
                                    {
                                        shape += StringTable.Comma();
                                    }
                                }
                                shape += StringTable.ArrayClose();
                            }
                            return new NamedTypeWrapper(elementType, shape, MessageKind.Array, rank);
                        }
                    case 29:
                        {
                            MetadataType vector = DecodeType(a, b);
                            if (vector == null)
                            {
                                throw new PeFile.BadImageException(PeFile.ErrorMessages.Message20);
                            }
                            // Code 29 is the single-dimension form: the next type with ArraySuffix
                            // and no rank argument.
                            return new NamedTypeWrapper(vector, StringTable.ArraySuffix(), MessageKind.Array);
                        }
                    // Codes 31 and 32 read a modifier token and then the modified type. Code 32
                    // adds an optional modifier and code 31 sets the required one. The modifier
                    // comes from the token cache.
                    case 31:
                    case 32:
                        {
                            int token = PeFile.MetadataReader.ReadCodedToken(a);
                            MetadataType modified = DecodeType(a, b);
                            MetadataType modifier = GetItem(token) as MetadataType;
                            if (element == 32)
                            {
                                modified.AddOptionalModifier(modifier);
                            }
                            else
                            {
                                modified.SetRequiredModifier(modifier);
                            }
                            return modified;
                        }
                    default:
                        throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message21, element));
                }
            }
        }

        /// <summary>
        /// For a MethodDef, the parameter rows run from this method's param-list cell 5 up to the
        /// next method row's cell 5, or to the end of the Param table for the last method. Lists
        /// starting at indices 4 and 7 give rows 4, 5 and 6. It returns null for member references
        /// and when the Param table is empty.
        /// </summary>
        private PeFile.MetadataReader.TableRow[] GetParameterRows(MethodEntity a)
        {
            lock (this)
            {
                var row = a.GetRow();
                if (row.Table().Kind() == PeFile.MetadataReader.TableKind.MethodDef)
                {
                    var parameters = MetadataReader().Metadata().Tables.GetTable(row.GetCell(5).AsInt32());
                    if (parameters.RowCount() == 0)
                    {
                        return null;
                    }
                    int index = PeFile.MetadataReader.GetRowIndex(a.Index());
                    int first = PeFile.MetadataReader.GetRowIndex(row.GetCell(5).AsInt32());
                    int last = index < row.Table().RowCount() - 1 ? PeFile.MetadataReader.GetRowIndex(row.Table().RowAt(index + 1).GetCell(5).AsInt32()) : parameters.RowCount();
                    var rows = new PeFile.MetadataReader.TableRow[last - first];
                    for (int i = first; i < last; i++)
                    {
                        rows[i - first] = parameters.RowAt(i);
                    }
                    return rows;
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps the blob in a reader and decodes it with the calling-convention check on.
        /// </summary>
        internal ParameterSignature DecodeMethodSignature(MethodEntity a, byte[] b)
        {
            return DecodeMethodSignature(a, new BinaryReader(new MemoryStream(b)));
        }

        /// <summary>
        /// Keeps the convention check enabled by passing e = true.
        /// </summary>
        private ParameterSignature DecodeMethodSignature(MethodEntity a, BinaryReader b)
        {
            return DecodeMethodSignature(a, b, true);
        }

        private ParameterSignature DecodeMethodSignature(MethodEntity a, BinaryReader b, bool e)
        {
            // Reads, in order, the header byte, an optional generic parameter count, the parameter
            // count, the return type and one type per parameter. For a MethodDef owner, each
            // parameter is paired with a Param row. For member references and a null method, the
            // parameters get no row and the token -1. When the method carries an instantiation
            // blob, its arguments are decoded and set on the method before the signature object is
            // built.
            lock (this)
            {
                byte header = b.ReadByte();
                // The low four bits hold the calling convention and bit 16 is the generic flag.
                // high keeps the upper four bits, including that generic bit. It is compared for
                // equality with 64, and bit 32 is tested on its own below.
                int convention = header & 15;
                bool generic = (header & 16) != 0;
                if (generic)
                {
                    // The generic parameter count sits before the parameter count, so it must be
                    // consumed here even though only the flag is kept.
                    PeFile.MetadataReader.ReadCompressedInt(b);
                }
                int count = PeFile.MetadataReader.ReadCompressedInt(b);
                // Conventions above 5 are rejected only when e is true; ReadMethodHeader passes
                // false and so accepts them.
                if (e && convention > 5)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message14, a.GetFullName()));
                }
                var flags = default(OptionFlags);
                int high = header & 240;
                if (generic)
                {
                    flags |= OptionFlags.Generic;
                }
                if (high == 64)
                {
                    flags |= OptionFlags.ExplicitThis;
                }
                if ((high & 32) != 0)
                {
                    flags |= OptionFlags.HasThis;
                }
                // Convention 5 marks a signature with variable arguments.
                if (convention == 5)
                {
                    flags |= OptionFlags.VarArg;
                }
                MetadataType returnType = DecodeType(b, a);
                byte[] marshal = null;
                PeFile.MetadataReader.TableRow[] rows = null;
                ParameterItem[] parameters = null;
                PeFile.MetadataReader.TableRow methodRow = null;
                if (a != null)
                {
                    methodRow = MetadataReader().Metadata().GetRow(a.Index());
                }
                parameters = new ParameterItem[count];
                if (methodRow != null && methodRow.Table().Kind() == PeFile.MetadataReader.TableKind.MethodDef)
                {
                    if (a != null)
                    {
                        rows = GetParameterRows(a);
                    }
                    // A Param table with more rows than the signature has parameters is taken to
                    // start with a return-value row. rows[0] is then built as parameter 0 with the
                    // return type, and its marshaling blob, if any, becomes the signature's
                    // marshal data.
                    if (rows != null && count < rows.Length)
                    {
                        var returnParameter = new ParameterItem(this, a, rows[0], 0, methodRow.GetCell(5).AsInt32(), returnType);
                        if (returnParameter.HasFieldMarshal())
                        {
                            marshal = returnParameter.GetMarshalBlob();
                        }
                    }
                    for (int i = 0; i < count; i++)
                    {
                        MetadataType parameterType = DecodeType(b, a);
                        // With fewer rows than parameters, the leading count - rows.Length
                        // parameters get no row and the rest take rows in order. With count 3 and
                        // one row, parameters 0 and 1 get no row, and parameter 2 gets rows[0]
                        // with the token cell5 + 0.
                        if (rows == null || count > rows.Length)
                        {
                            if (rows == null || i < count - rows.Length)
                            {
                                parameters[i] = new ParameterItem(this, a, null, i, -1, parameterType);
                            }
                            else
                            {
                                parameters[i] = new ParameterItem(this, a, rows[i - (count - rows.Length)], i, methodRow.GetCell(5).AsInt32() + i - (count - rows.Length), parameterType);
                            }
                        }
                        else if (count < rows.Length)
                        {
                            // With more rows than parameters, the extra leading rows are skipped.
                            // With count 2 and three rows, skip is 1, so parameters 0 and 1 take
                            // rows[1] and rows[2] with the tokens cell5 + 1 and cell5 + 2.
                            int skip = rows.Length - count;
                            parameters[i] = new ParameterItem(this, a, rows[i + skip], i, methodRow.GetCell(5).AsInt32() + i + skip, parameterType);
                        }
                        else
                        {
                            // With equal counts, parameter i pairs with rows[i] and the token
                            // cell5 + i.
                            parameters[i] = new ParameterItem(this, a, rows[i], i, methodRow.GetCell(5).AsInt32() + i, parameterType);
                        }
                    }
                }
                else if (methodRow == null || methodRow.Table().Kind() == PeFile.MetadataReader.TableKind.MemberRef)
                {
                    for (int i = 0; i < count; i++)
                    {
                        MetadataType parameterType = DecodeType(b, a);
                        parameters[i] = new ParameterItem(this, a, null, i, -1, parameterType);
                    }
                }
                // The instantiation blob must start with the byte 10, followed by a compressed
                // count and that many types. The types are decoded with the method as context and
                // set as its generic arguments. Any other first byte leaves the arguments
                // unchanged.
                if (a != null && a.HasSignature())
                {
                    var reader = new BinaryReader(new MemoryStream(a.GetInstantiationBlob()));
                    if (reader.ReadByte() == 10)
                    {
                        var list = new ArrayList();
                        int argumentCount = PeFile.MetadataReader.ReadCompressedInt(reader);
                        for (int i = 0; i < argumentCount; i++)
                        {
                            MetadataType argument = DecodeType(reader, a);
                            list.Add(argument);
                        }
                        MetadataItem[] arguments = list.ToArray(typeof(MetadataType)) as MetadataType[];
                        a.SetGenericArguments(arguments);
                    }
                }
                return new ParameterSignature(parameters, flags, returnType, marshal, generic);
            }
        }

        /// <summary>
        /// Decodes the method's raw signature with the convention check off, and closes the stream
        /// and the reader even when decoding throws.
        /// </summary>
        internal ParameterSignature ReadMethodHeader(MethodEntity a)
        {
            var stream = new MemoryStream(a.RawSignature());
            var reader = new BinaryReader(stream);
            try
            {
                return DecodeMethodSignature(a, reader, false);
            }
            finally
            {
                stream.Close();
                reader.Close();
            }
        }

        /// <summary>
        /// b is the token of a row whose cell 0 blob is a local-variable signature: a leading
        /// compressed 7, a count, then that many types, decoded with the method as context. A null
        /// method or a zero token gives null. A missing row or a different leading value throws
        /// BadImageException.
        /// </summary>
        internal MetadataType[] ReadLocalTypes(MethodEntity a, int b)
        {
            lock (this)
            {
                if (a == null || b == 0)
                {
                    return null;
                }
                var row = MetadataReader().Metadata().GetRow(b);
                if (row == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message18, PeFile.MetadataReader.FormatToken(b)));
                }
                var stream = new MemoryStream(row.GetCell(0).AsBlob());
                var reader = new BinaryReader(stream);
                if (PeFile.MetadataReader.ReadCompressedInt(reader) != 7)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message19, PeFile.MetadataReader.FormatToken(b)));
                }
                int count = PeFile.MetadataReader.ReadCompressedInt(reader);
                MetadataType[] locals = new MetadataType[count];
                for (int i = 0; i < count; i++)
                {
                    locals[i] = DecodeType(reader, a);
                }
                stream.Close();
                return locals;
            }
        }

        /// <summary>
        /// Skips the first two bytes of the blob by setting the position to 2, then decodes one
        /// type with the member's declaring type as context. A null result throws, so callers must
        /// pass blobs whose type starts at offset 2.
        /// </summary>
        private MetadataType DecodeSignatureBytes(MemberItem a, BinaryReader b)
        {
            b.BaseStream.Position = 2L;
            MetadataType type = DecodeType(b, a.OuterType());
            if (type == null)
            {
                throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message17, a.Name()));
            }
            return type;
        }

        /// <summary>
        /// Returns the marshaling blob in cell 1 of the first FieldMarshal row whose parent cell 0
        /// equals a, or null.
        /// </summary>
        internal byte[] GetFieldMarshal(int a)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldMarshal);
                if (table != null)
                {
                    for (int i = 0; i < table.RowCount(); i++)
                    {
                        if (table.RowAt(i).GetCell(0).AsInt32() == a)
                        {
                            return table.RowAt(i).GetCell(1).AsBlob();
                        }
                    }
                }
                return null;
            }
        }

        internal static MarshalAsAttribute DecodeMarshalAs(byte[] a)
        {
            // Parses a marshaling blob. The first compressed value becomes the UnmanagedType of a
            // new MarshalAsAttribute, and some types read more data after it. SafeArray reads an
            // optional VarEnum element type and an optional length-prefixed string. ByValTStr and
            // ByValArray read SizeConst. CustomMarshaler reads up to four length-prefixed UTF-8
            // strings. Every other type keeps only the UnmanagedType.
            lock (typeof(BoxedValue))
            {
                int position = 0;
                var unmanaged = (UnmanagedType)PeFile.MetadataReader.ReadCompressedInt(a, ref position);
                var attribute = new MarshalAsAttribute(unmanaged);
                if (unmanaged == UnmanagedType.SafeArray)
                {
                    if (position < a.Length)
                    {
                        var subType = (VarEnum)PeFile.MetadataReader.ReadCompressedInt(a, ref position);
                        attribute.SafeArraySubType = subType;
                    }
                    if (position < a.Length)
                    {
                        int length = PeFile.MetadataReader.ReadCompressedInt(a, ref position);
                        if (length > 0)
                        {
                            Encoding.UTF8.GetString(a, position, length);
                            position += length;
                        }
                    }
                }
                else if (unmanaged == UnmanagedType.ByValTStr || unmanaged == UnmanagedType.ByValArray)
                {
                    attribute.SizeConst = PeFile.MetadataReader.ReadCompressedInt(a, ref position);
                }
                else if (unmanaged == UnmanagedType.CustomMarshaler)
                {
                    // The first two custom-marshaler strings only advance the position; the third
                    // becomes MarshalType and the fourth MarshalCookie. Each later string is read
                    // only when the one before it had a positive length and bytes remain.
                    if (position < a.Length)
                    {
                        int length = PeFile.MetadataReader.ReadCompressedInt(a, ref position);
                        if (length > 0)
                        {
                            Encoding.UTF8.GetString(a, position, length);
                            position += length;
                        }
                    }
                    if (position < a.Length)
                    {
                        int length = PeFile.MetadataReader.ReadCompressedInt(a, ref position);
                        if (length > 0)
                        {
                            Encoding.UTF8.GetString(a, position, length);
                            position += length;
                            if (position < a.Length)
                            {
                                length = PeFile.MetadataReader.ReadCompressedInt(a, ref position);
                                if (length > 0)
                                {
                                    attribute.MarshalType = Encoding.UTF8.GetString(a, position, length);
                                    position += length;
                                    if (position < a.Length)
                                    {
                                        length = PeFile.MetadataReader.ReadCompressedInt(a, ref position);
                                        if (length > 0)
                                        {
                                            attribute.MarshalCookie = Encoding.UTF8.GetString(a, position, length);
                                            position += length;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return attribute;
            }
        }

        /// <summary>
        /// A field signature must start with a compressed 6. The type that follows is decoded with
        /// the field's declaring type as context. A wrong leading value or a null type throws, with
        /// the field's name in the message.
        /// </summary>
        private MetadataType DecodeFieldSignature(FieldDefinition a, BinaryReader b)
        {
            lock (this)
            {
                if (PeFile.MetadataReader.ReadCompressedInt(b) != 6)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message17, a.Name()));
                }
                MetadataType type = DecodeType(b, a.OuterType());
                if (type == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message17, a.Name()));
                }
                return type;
            }
        }

        /// <summary>
        /// This overload wraps the byte array in a new reader and decodes the field signature from
        /// it.
        /// </summary>
        internal MetadataType DecodeFieldSignature(FieldDefinition a, byte[] b)
        {
            var reader = new BinaryReader(new MemoryStream(b));
            return DecodeFieldSignature(a, reader);
        }

        /// <summary>
        /// This overload wraps the byte array in a new reader and decodes the member's type from
        /// offset 2.
        /// </summary>
        internal MetadataType DecodeSignatureBytes(MemberItem a, byte[] b)
        {
            var reader = new BinaryReader(new MemoryStream(b));
            return DecodeSignatureBytes(a, reader);
        }

        /// <summary>
        /// Checks that the row exists before fetching the cached item, so a bad token raises
        /// BadImageException instead of returning the null that GetItem would give.
        /// </summary>
        internal ModuleRefItem GetModuleReference(int a)
        {
            lock (this)
            {
                if (MetadataReader().Metadata().GetRow(a) == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message54, PeFile.MetadataReader.FormatToken(a)));
                }
                return (ModuleRefItem)GetItem(a);
            }
        }

        /// <summary>
        /// Performs the same existence check. Passing true for b bypasses the token cache, so a new
        /// object is built and not stored.
        /// </summary>
        internal TypeReference GetTypeReference(int a, bool b)
        {
            lock (this)
            {
                if (MetadataReader().Metadata().GetRow(a) == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message62, PeFile.MetadataReader.FormatToken(a)));
                }
                return (TypeReference)GetItemWithCache(a, b);
            }
        }

        /// <summary>
        /// Decodes the TypeSpec blob in cell 0 with no generic context. A missing row, a null blob
        /// and a decode that returns null each throw their own BadImageException. The result is
        /// never cached.
        /// </summary>
        internal MetadataType DecodeTypeSpecification(int a)
        {
            lock (this)
            {
                var row = MetadataReader().Metadata().GetRow(a);
                if (row == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message39, PeFile.MetadataReader.FormatToken(a)));
                }
                byte[] blob = row.GetCell(0).AsBlob();
                if (blob == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message40, PeFile.MetadataReader.FormatToken(a)));
                }
                var stream = new MemoryStream(blob);
                var reader = new BinaryReader(stream);
                MetadataType type = DecodeType(reader, null);
                if (type == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message41, PeFile.MetadataReader.FormatToken(a)));
                }
                stream.Close();
                return type;
            }
        }

        /// <summary>
        /// Performs the existence check, then calls GetItemByTokenCached with no owner, passing b
        /// as the flag that bypasses the cache.
        /// </summary>
        internal MetadataType GetTypeDefinition(int a, bool b)
        {
            lock (this)
            {
                if (MetadataReader().Metadata().GetRow(a) == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message62, PeFile.MetadataReader.FormatToken(a)));
                }
                return (MetadataType)GetItemByTokenCached(null, a, b);
            }
        }

        /// <summary>
        /// Maps a type token to a type. The token equal to MakeToken(TypeDef, -1) yields null.
        /// TypeDef and TypeRef tokens go through their getters with b as the cache bypass, TypeSpec
        /// tokens are decoded from their blob, and any other table throws BadImageException.
        /// </summary>
        internal MetadataType ResolveTypeToken(int a, bool b)
        {
            lock (this)
            {
                if (a == PeFile.MetadataReader.MakeToken(PeFile.MetadataReader.TableKind.TypeDef, -1))
                {
                    return null;
                }
                var kind = MetadataReader().Metadata().Tables.GetTable(a).Kind();
                MetadataType type = null;
                switch (kind)
                {
                    case PeFile.MetadataReader.TableKind.TypeDef:
                        type = GetTypeDefinition(a, b);
                        break;
                    case PeFile.MetadataReader.TableKind.TypeRef:
                        type = GetTypeReference(a, b);
                        break;
                    case PeFile.MetadataReader.TableKind.TypeSpec:
                        type = DecodeTypeSpecification(a);
                        break;
                }
                if (type == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message37, PeFile.MetadataReader.FormatToken(a)));
                }
                return type;
            }
        }

        /// <summary>
        /// Performs the existence check, then returns the cached method object. The cast throws
        /// when the token does not map to a MethodEntity.
        /// </summary>
        internal MethodEntity GetMethodDefinition(int a)
        {
            lock (this)
            {
                if (MetadataReader().Metadata().GetRow(a) == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message38, PeFile.MetadataReader.FormatToken(a)));
                }
                return (MethodEntity)GetItem(a);
            }
        }

        /// <summary>
        /// Performs the existence check, then returns the cached field object. The cast throws when
        /// the token does not map to a FieldDefinition.
        /// </summary>
        internal FieldDefinition GetFieldDefinition(int a)
        {
            lock (this)
            {
                if (MetadataReader().Metadata().GetRow(a) == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message38, PeFile.MetadataReader.FormatToken(a)));
                }
                return (FieldDefinition)GetItem(a);
            }
        }

        /// <summary>
        /// A token into the Signature table is decoded as a method signature and wrapped in a
        /// nameless SyntheticMethod, which is built again on every call. Any other token is fetched
        /// through the token cache.
        /// </summary>
        internal TableEntry GetSignatureItem(int a)
        {
            lock (this)
            {
                if (MetadataReader().Metadata().Tables.GetTable(a).Kind() == PeFile.MetadataReader.TableKind.Signature)
                {
                    byte[] blob = MetadataReader().Metadata().GetRow(a).GetCell(0).AsBlob();
                    return new SyntheticMethod(DecodeMethodSignature(null, blob), string.Empty, MessageKind.None);
                }
                MetadataReader().Metadata().GetRow(a);
                return GetItem(a);
            }
        }

        /// <summary>
        /// The assembly's identity text follows mNameStyle.
        /// </summary>
        internal override string Identity()
        {
            return FormatItemNameDefault(this);
        }

        internal MethodAccessors CompareTypes(MetadataType a, MetadataType b)
        {
            return MethodAccessors.Compare(a, b);
        }

        /// <summary>
        /// Compares the Name() of each attribute's type with b exactly. A null or empty attribute
        /// list gives false.
        /// </summary>
        internal static bool HasCustomAttribute(TableEntry a, string b)
        {
            lock (typeof(BoxedValue))
            {
                CustomAttribute[] attributes = a.GetCustomAttributes();
                if (attributes != null && attributes.Length != 0)
                {
                    foreach (CustomAttribute attribute in attributes)
                    {
                        if (attribute.OuterType().Name() == b)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Walks up from b through EnclosingType(), resolving TypeReferences to definitions where
        /// possible. At each level, methods with the same name are tested with SignatureMatcher. On
        /// a match, a method that is not abstract is first resolved further up, and the result
        /// found there is returned if there is one; otherwise the match itself is returned. With no
        /// match, the search moves one level up. It returns null when b is null or the chain ends.
        /// </summary>
        public MethodEntity ResolveMethodOverride(MethodEntity a, MetadataType b)
        {
            lock (this)
            {
                if (b != null)
                {
                    var reference = b as TypeReference;
                    MetadataType baseType;
                    if (reference != null)
                    {
                        MetadataType resolved = reference.ResolvedType();
                        if (resolved != null)
                        {
                            b = resolved;
                        }
                    }
                    // EnclosingType() supplies the next level of the walk, the type whose methods
                    // are searched for a match.
                    baseType = b.EnclosingType();
                    reference = baseType as TypeReference;
                    if (reference != null)
                    {
                        MetadataType resolved = reference.ResolvedType();
                        if (resolved != null)
                        {
                            baseType = resolved;
                        }
                    }
                    if (baseType != null)
                    {
                        MethodEntity[] methods = baseType.Methods();
                        if (methods != null && methods.Length != 0)
                        {
                            string name = a.Name();
                            // One request per level carries the starting target a and the pair of
                            // types; only Candidate changes inside the loop.
                            var request = new SignatureMatcher.MatchRequest(baseType, b);
                            request.Target = a;
                            foreach (MethodEntity method in methods)
                            {
                                if (name == method.Name())
                                {
                                    request.Candidate = method;
                                    if (SignatureMatcher.Matches(request))
                                    {
                                        if (!method.IsAbstract())
                                        {
                                            MethodEntity found = ResolveMethodOverride(method, baseType);
                                            if (found != null)
                                            {
                                                return found;
                                            }
                                        }
                                        return method;
                                    }
                                }
                            }
                        }
                        return ResolveMethodOverride(a, baseType);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns a itself only when it has no declaring type. Otherwise it returns the result of
        /// ResolveMethodOverride, which can be null.
        /// </summary>
        public MethodEntity ResolveMethodTarget(MethodEntity a)
        {
            lock (this)
            {
                MetadataType declaring = a.OuterType();
                if (declaring != null)
                {
                    return ResolveMethodOverride(a, declaring);
                }
                return a;
            }
        }

        /// <summary>
        /// Finds the first MethodImpl row whose class cell 0 is the method's declaring type, then
        /// scans the run of rows from there for one whose body cell 1 is the method, and returns
        /// its declaration from cell 2. The scan ends once it reaches a row of another class, so
        /// one class's rows must be adjacent. When no row names the class, the first loop ends at
        /// the row count and null is returned.
        /// </summary>
        private MethodEntity FindExplicitOverride(MethodEntity a)
        {
            lock (this)
            {
                MetadataType declaring = a.OuterType();
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodImpl);
                int index = 0;
                for (; index < table.RowCount(); index++)
                {
                    if (table.RowAt(index).GetCell(0).AsInt32() == declaring.MetadataToken())
                    {
                        break;
                    }
                }
                for (; index < table.RowCount(); index++)
                {
                    if (table.RowAt(index).GetCell(1).AsInt32() == a.MetadataToken())
                    {
                        int token = table.RowAt(index).GetCell(2).AsInt32();
                        MetadataReader().Metadata().GetRow(token);
                        return (MethodEntity)GetItem(token);
                    }
                    if (table.RowAt(index).GetCell(0).AsInt32() != declaring.MetadataToken())
                    {
                        break;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Explicit MethodImpl entries take priority; the implicit search by name and signature
        /// runs only when there is none.
        /// </summary>
        internal MethodEntity ResolveOverride(MethodEntity a)
        {
            lock (this)
            {
                MethodEntity method = null;
                method = FindExplicitOverride(a);
                if (method == null)
                {
                    method = ResolveMethodTarget(a);
                }
                return method;
            }
        }

        /// <summary>
        /// Returns the resolution scope of a member or type: this assembly for local definitions,
        /// an AssemblyRef or ModuleRef item for references, and the scope of the outermost
        /// enclosing reference for nested type references. Member references use the row of their
        /// declaring type. A missing or wrapped declaring type gives null, and a missing row
        /// throws.
        /// </summary>
        public TableEntry ResolveReference(MemberItem a)
        {
            lock (this)
            {
                PeFile.MetadataReader.TableRow row = null;
                MetadataKind kind = a.Kind();
                if (kind == MetadataKind.MethodRef || kind == MetadataKind.FieldRef)
                {
                    MetadataType declaring = a.OuterType();
                    if (declaring == null)
                    {
                        return null;
                    }
                    if (declaring is NamedTypeWrapper)
                    {
                        return null;
                    }
                    row = declaring.Row;
                }
                else
                {
                    row = a.GetRow();
                }
                if (row == null)
                {
                    // The message uses this assembly's own token, not the member's.
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message62, PeFile.MetadataReader.FormatToken(MetadataToken())));
                }
                var scope = PeFile.MetadataReader.TableKind.BaseType;
                int token = 0;
                var rowKind = row.Table().Kind();
                // A TypeDef row is local, so the scope becomes ModuleDef with row index 0, and the
                // tests below decide the result.
                if (rowKind == PeFile.MetadataReader.TableKind.TypeDef)
                {
                    scope = PeFile.MetadataReader.TableKind.ModuleDef;
                    token = PeFile.MetadataReader.MakeToken(scope, 0);
                }
                else if (rowKind == PeFile.MetadataReader.TableKind.TypeRef)
                {
                    // For a TypeRef, the resolution scope is the token in cell 0, and the table of
                    // that token gives the scope kind.
                    token = row.GetCell(0).AsInt32();
                    scope = MetadataReader().Metadata().Tables.GetTable(token).Kind();
                }
                else if (rowKind == PeFile.MetadataReader.TableKind.TypeSpec)
                {
                    // A TypeSpec blob is decoded, and the decoded type's own token decides the
                    // scope.
                    var reader = new BinaryReader(new MemoryStream(row.GetCell(0).AsBlob()));
                    token = DecodeType(reader, a.OuterType()).MetadataToken();
                    scope = MetadataReader().Metadata().Tables.GetTable(token).Kind();
                }
                if (scope == default(PeFile.MetadataReader.TableKind) || scope == PeFile.MetadataReader.TableKind.TypeDef)
                {
                    return this;
                }
                if (scope == PeFile.MetadataReader.TableKind.ModuleRef)
                {
                    MetadataReader().Metadata().GetRow(token);
                    return GetItem(token);
                }
                if (scope == PeFile.MetadataReader.TableKind.AssemblyRef)
                {
                    return GetItem(token);
                }
                // A TypeRef scope means a nested reference. The loop climbs OuterType() and leaves
                // outer at the outermost non-null type, which is then resolved in its place.
                if (scope == PeFile.MetadataReader.TableKind.TypeRef)
                {
                    MetadataType type = a.OuterType();
                    if (type != null)
                    {
                        TypeReference outer = (TypeReference)type;
                        for (; type != null; type = type.OuterType())
                        {
                            outer = (TypeReference)type;
                        }
                        return ResolveReference(outer);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Performs a cached lookup with no owner.
        /// </summary>
        public TableEntry GetItem(int a)
        {
            return GetItemByTokenCached(null, a, false);
        }

        /// <summary>
        /// Passing true for b builds a fresh object that is not stored in the cache.
        /// </summary>
        public TableEntry GetItemWithCache(int a, bool b)
        {
            lock (this)
            {
                return GetItemByTokenCached(null, a, b);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the object for the row cannot be built.
        /// </summary>
        public TableEntry GetItemFromTable(PeFile.MetadataReader.MetadataTable a, int b)
        {
            return TryGetItemFromTable(a, b, false);
        }

        /// <summary>
        /// Any exception becomes null, including the BadImageException thrown for unsupported
        /// tables.
        /// </summary>
        public TableEntry TryGetItemFromTable(PeFile.MetadataReader.MetadataTable a, int b, bool e)
        {
            try
            {
                return GetItemWithCache(PeFile.MetadataReader.MakeToken(a.Kind(), b), e);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Finds the method whose parameter range contains the Param token a. Method i owns the
        /// tokens from its cell 5 up to the next method's cell 5, and the last method owns up to
        /// MakeToken(ParamDef, row count). With lists starting at P1 and P4, the token P2 belongs
        /// to method 0. It returns null when no range contains a.
        /// </summary>
        internal MethodEntity FindOwningMethod(int a)
        {
            lock (this)
            {
                var methods = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodDef);
                var parameters = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ParamDef);
                if (methods.RowCount() > 0)
                {
                    int first, last;
                    for (int i = 0; i < methods.RowCount() - 1; i++)
                    {
                        first = methods.RowAt(i).GetCell(5).AsInt32();
                        last = methods.RowAt(i + 1).GetCell(5).AsInt32();
                        if (a >= first && a < last)
                        {
                            return GetItemFromTable(methods, i) as MethodEntity;
                        }
                    }
                    first = methods.RowAt(methods.RowCount() - 1).GetCell(5).AsInt32();
                    last = PeFile.MetadataReader.MakeToken(parameters.Kind(), parameters.RowCount());
                    if (a >= first && a < last)
                    {
                        return GetItemFromTable(methods, methods.RowCount() - 1) as MethodEntity;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Performs a cached lookup that records a as the owner when the object is first built.
        /// </summary>
        public TableEntry GetItemByToken(MetadataType a, int b)
        {
            return GetItemByTokenCached(a, b, false);
        }

        public TableEntry GetItemByTokenCached(MetadataType a, int b, bool e)
        {
            // Central factory. Unless e is true, an object already cached for token b is returned.
            // Otherwise the row's table kind selects the class to build, with a as its owner. A
            // missing row gives null, and a kind with no case, or a case that yields null, throws
            // BadImageException. The new object is stored under b only when e is false.
            lock (this)
            {
                TableEntry item = null;
                if (!e)
                {
                    item = mCacheCxs[b] as TableEntry;
                    if (item != null)
                    {
                        return item;
                    }
                }
                var row = MetadataReader().Metadata().GetRow(b);
                if (row == null)
                {
                    return null;
                }
                switch (row.Table().Kind())
                {
                    case PeFile.MetadataReader.TableKind.AssemblyDef:
                        // The AssemblyDef row maps to this instance, so its token returns the same
                        // object.
                        item = this;
                        break;
                    case PeFile.MetadataReader.TableKind.AssemblyRef:
                        item = new AssemblyReference(this, row, b);
                        break;
                    case PeFile.MetadataReader.TableKind.ModuleDef:
                        item = new ModuleItem(this, row, b);
                        break;
                    case PeFile.MetadataReader.TableKind.ModuleRef:
                        item = new ModuleRefItem(this, row, b);
                        break;
                    case PeFile.MetadataReader.TableKind.TypeDef:
                        item = new MetadataType(this, a, row, b);
                        break;
                    case PeFile.MetadataReader.TableKind.TypeRef:
                        item = new TypeReference(this, a, row, b);
                        break;
                    case PeFile.MetadataReader.TableKind.ExportedType:
                        // An exported type resolves to the type in its target assembly, which is
                        // then cached under this assembly's token.
                        item = ResolveMemberByToken(b);
                        break;
                    case PeFile.MetadataReader.TableKind.MethodDef:
                        item = new MethodEntity(this, a, row, b);
                        break;
                    case PeFile.MetadataReader.TableKind.MethodSpec:
                        {
                            // A method specification fetches the generic method with the cache
                            // bypassed and attaches the instantiation blob to that copy, leaving
                            // the cached method definition unchanged.
                            var method = GetItemWithCache(row.GetCell(0).AsInt32(), true) as MethodEntity;
                            method.SetInstantiation(row.GetCell(1).AsBlob());
                            item = method;
                        }
                        break;
                    case PeFile.MetadataReader.TableKind.FieldDef:
                        item = new FieldDefinition(this, a, row, b);
                        break;
                    case PeFile.MetadataReader.TableKind.MemberRef:
                        // A MemberRef signature with convention 6 is a field reference; every
                        // other convention builds a method reference.
                        if (PeFile.MetadataReader.GetCallingConvention(row.GetCell(2).AsBlob()) == 6)
                        {
                            item = new FieldReference(this, a, row, b);
                        }
                        else
                        {
                            item = new MethodDefinition(this, a, row, b);
                        }
                        break;
                    case PeFile.MetadataReader.TableKind.CustomAttribute:
                        item = new CustomAttribute(this, a, row, b);
                        break;
                    case PeFile.MetadataReader.TableKind.EventDef:
                        item = new EventDefinition(this, a, row, b);
                        break;
                    case PeFile.MetadataReader.TableKind.PropertyDef:
                        item = new PropertyDefinition(this, a, row, b);
                        break;
                    case PeFile.MetadataReader.TableKind.ParamDef:
                        {
                            // A Param row with a sequence above 0 is taken from the owning
                            // method's decoded parameters at sequence - 1. Sequence 0 builds a new
                            // return-parameter item with the method's return type. A row with no
                            // owning method leaves item null, which throws below.
                            int sequence = row.GetCell(1).AsInt32();
                            MethodEntity owner = FindOwningMethod(b);
                            if (owner != null)
                            {
                                item = sequence > 0 ? owner.GetParameters()[sequence - 1] : new ParameterItem(this, owner, row, 0, b, owner.ReturnType());
                            }
                        }
                        break;
                    case PeFile.MetadataReader.TableKind.TypeSpec:
                        {
                            var reader = new BinaryReader(new MemoryStream(row.GetCell(0).AsBlob()));
                            item = DecodeType(reader, a);
                            // Setting e here keeps decoded type specifications out of the cache,
                            // so each request decodes the blob again.
                            e = true;
                        }
                        break;
                }
                if (item == null)
                {
                    throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.Message22, PeFile.MetadataReader.FormatToken(b)));
                }
                if (!e)
                {
                    mCacheCxs[b] = item;
                }
                return item;
            }
        }

        /// <summary>
        /// Returns every CustomAttribute row as an object and sets each one's owner from the parent
        /// token in cell 0. The attribute objects are cached, so SetOwner changes the shared
        /// instances.
        /// </summary>
        public CustomAttribute[] GetCustomAttributes()
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.CustomAttribute);
                CustomAttribute[] attributes = new CustomAttribute[table.RowCount()];
                for (int i = 0; i < table.RowCount(); i++)
                {
                    attributes[i] = GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)) as CustomAttribute;
                    int parent = table.RowAt(i).GetCell(0).AsInt32();
                    attributes[i].SetOwner(GetItem(parent));
                }
                return attributes;
            }
        }

        /// <summary>
        /// Collects the attributes whose parent token equals the entry's token and sets their owner
        /// to the passed entry itself, without looking the owner up by token. An empty array means
        /// none match.
        /// </summary>
        internal CustomAttribute[] GetCustomAttributesFor(TableEntry a)
        {
            lock (this)
            {
                var table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.CustomAttribute);
                var list = new ArrayList();
                int token = a.MetadataToken();
                for (int i = 0; i < table.RowCount(); i++)
                {
                    int parent = table.RowAt(i).GetCell(0).AsInt32();
                    if (token == parent)
                    {
                        list.Add(GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)));
                    }
                }
                CustomAttribute[] attributes = (CustomAttribute[])list.ToArray(typeof(CustomAttribute));
                for (int i = 0; i < attributes.Length; i++)
                {
                    attributes[i].SetOwner(a);
                }
                return attributes;
            }
        }

        /// <summary>
        /// Picks the list of candidates from the prefix of a: assembly references, modules, all
        /// type definitions including nested ones, fields, methods, properties or events. It then
        /// returns the first item whose Identity() equals a exactly. The custom-attribute prefix
        /// and names with no prefix find nothing.
        /// </summary>
        public TableEntry FindItemByName(string a)
        {
            lock (this)
            {
                TableEntry[] items = null;
                if (a.StartsWith(NameFormatter.AssemblyPrefix))
                {
                    items = GetAssemblyReferences();
                }
                else if (a.StartsWith(NameFormatter.ModulePrefix))
                {
                    items = GetModules();
                }
                else if (a.StartsWith(NameFormatter.TypePrefix))
                {
                    items = GetTypeDefinitions(true);
                }
                else if (a.StartsWith(NameFormatter.FieldPrefix))
                {
                    items = GetFields();
                }
                else if (a.StartsWith(NameFormatter.MethodPrefix))
                {
                    items = GetMethods();
                }
                else if (a.StartsWith(NameFormatter.PropertyPrefix))
                {
                    items = GetProperties();
                }
                else if (a.StartsWith(NameFormatter.EventPrefix))
                {
                    items = GetEvents();
                }
                if (items != null && items.Length != 0)
                {
                    foreach (TableEntry item in items)
                    {
                        if (item.Identity() == a)
                        {
                            return item;
                        }
                    }
                }
                return null;
            }
        }

        #region Analyser

        public class HashCache
        {
            ~HashCache()
            {
                mExisted.Clear(); mExisted = null;
            }

            private Hashtable mExisted = new Hashtable();
        }

        public partial class NameFormatter
        {
            /// <summary>
            /// Kind prefixes filled from StringTable by the static constructor. StripPrefix,
            /// GetPrefix, GetItemKind and FindItemByName each test them in their own fixed order.
            /// </summary>
            public static string AssemblyPrefix;
            public static string ModulePrefix;
            public static string TypePrefix;
            public static string FieldPrefix;
            public static string MethodPrefix;
            public static string PropertyPrefix;
            public static string EventPrefix;
            public static string CustomAttributePrefix;

            /// <summary>
            /// Maps an element code to its format text; codes not listed give null.
            /// </summary>
            private static string GetCorTypeFormat(byte a)
            {
                switch (a)
                {
                    case 28:
                        return StringTable.ObjectFormat();
                    case 1:
                        return StringTable.VoidKeyword();
                    case 2:
                        return StringTable.BoolKeyword();
                    case 3:
                        return StringTable.CharKeyword();
                    case 4:
                        return StringTable.SByteFormat();
                    case 5:
                        return StringTable.UInt8Format();
                    case 6:
                        return StringTable.Int16Format();
                    case 7:
                        return StringTable.UInt16Format();
                    case 8:
                        return StringTable.Int32Format();
                    case 9:
                        return StringTable.UInt32Format();
                    case 10:
                        return StringTable.Int64Format();
                    case 11:
                        return StringTable.UInt64Format();
                    case 12:
                        return StringTable.SingleFormat();
                    case 13:
                        return StringTable.DoubleFormat();
                    case 14:
                        return StringTable.StringKeyword();
                    case 22:
                        return StringTable.MethodVarFormat();
                    case 25:
                        return StringTable.UIntPtrFormat();
                    case 24:
                        return StringTable.IntPtrFormat();
                    case 26:
                        return StringTable.TypedRefFormat();
                    case 17:
                        return StringTable.ArrayFormat();
                    case 18:
                        return StringTable.FnPtrFormat();
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Keyword text per element code. Codes 24 and 25 both map to the Int32 keyword and
            /// code 26 to the Single keyword, while code 18 and unknown codes give null.
            /// </summary>
            internal static string GetCorTypeKeyword(byte a)
            {
                switch (a)
                {
                    case 28:
                        return StringTable.ObjectKeyword();
                    case 1:
                        return StringTable.VoidKeyword();
                    case 2:
                        return StringTable.BoolKeyword();
                    case 3:
                        return StringTable.CharKeyword();
                    case 4:
                        return StringTable.SByteKeyword();
                    case 5:
                        return StringTable.ByteKeyword();
                    case 6:
                        return StringTable.Int16Keyword();
                    case 7:
                        return StringTable.UInt16Keyword();
                    case 8:
                        return StringTable.Int32Keyword();
                    case 9:
                        return StringTable.UInt32Keyword();
                    case 10:
                        return StringTable.Int64Keyword();
                    case 11:
                        return StringTable.UInt64Keyword();
                    case 12:
                        return StringTable.SingleKeyword();
                    case 13:
                        return StringTable.DoubleKeyword();
                    case 14:
                        return StringTable.StringKeyword();
                    case 22:
                        return StringTable.MethodVarKeyword();
                    case 24:
                    case 25:
                        return StringTable.Int32Keyword();
                    case 26:
                        return StringTable.SingleKeyword();
                    case 17:
                        return StringTable.ArrayKeyword();
                    case 18:
                        return null;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Same layout as GetCorTypeKeyword but with signature texts; codes 28, 22 and 17 reuse
            /// keyword entries.
            /// </summary>
            internal static string GetCorTypeSignature(byte a)
            {
                switch (a)
                {
                    case 28:
                        return StringTable.ObjectKeyword();
                    case 1:
                        return StringTable.VoidSignature();
                    case 2:
                        return StringTable.BoolSignature();
                    case 3:
                        return StringTable.CharSignature();
                    case 4:
                        return StringTable.SByteSignature();
                    case 5:
                        return StringTable.ByteSignature();
                    case 6:
                        return StringTable.Int16Signature();
                    case 7:
                        return StringTable.UInt16Signature();
                    case 8:
                        return StringTable.Int32Signature();
                    case 9:
                        return StringTable.UInt32Signature();
                    case 10:
                        return StringTable.Int64Signature();
                    case 11:
                        return StringTable.UInt64Signature();
                    case 12:
                        return StringTable.SingleSignature();
                    case 13:
                        return StringTable.DoubleSignature();
                    case 14:
                        return StringTable.StringSignature();
                    case 22:
                        return StringTable.MethodVarKeyword();
                    case 24:
                    case 25:
                        return StringTable.Int32Signature();
                    case 26:
                        return StringTable.SingleSignature();
                    case 17:
                        return StringTable.ArrayKeyword();
                    case 18:
                        return null;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Changes nothing unless b is true. Then the Escaped, EscapedFull and Raw2 styles turn
            /// both '+' and '/' into '.', and every other style turns '+' into '/'. "Outer+Inner"
            /// thus becomes "Outer.Inner" or "Outer/Inner".
            /// </summary>
            private static string NormalizeNestedName(string a, bool b, ValueTypeCode e)
            {
                string lRet = a;
                if (b)
                {
                    if (e == ValueTypeCode.Escaped || e == ValueTypeCode.EscapedFull || e == ValueTypeCode.Raw2)
                    {
                        lRet = lRet.Replace('+', '.');
                        lRet = lRet.Replace('/', '.');
                    }
                    else
                    {
                        lRet = lRet.Replace('+', '/');
                    }
                }
                return lRet;
            }

            /// <summary>
            /// Drops the generic arity suffix after the last backtick, so "List`1" becomes "List".
            /// It then puts in front either the plain names of the enclosing types joined by
            /// NestedSeparator(), or the namespace and Dot() for a top-level type. An empty
            /// namespace still leaves the leading Dot() text. A null RawName() is returned as null.
            /// </summary>
            private static string GetPlainTypeName(MetadataType c)
            {
                string name = c.RawName();

                if (name != null)
                {
                    int i = name.LastIndexOf('`');
                    if (i != -1)
                    {
                        name = name.Substring(0, i);
                    }

                    if (c.IsNested())
                    {
                        name = GetPlainTypeName(c.OuterType()) + StringTable.NestedSeparator() + name;
                    }
                    else
                    {
                        name = c.Namespace() + StringTable.Dot() + name;
                    }
                }

                return name;
            }

            /// <summary>
            /// Renders c in style e, with d as a source of generic arguments for some styles. The
            /// Native styles append an argument list even when there are no arguments. Reference
            /// and GenericParam use plain names followed by the argument names. GenericTypeArgs
            /// numbers the arguments. GenericTypeParam and GenericType give raw qualified names
            /// without arguments. Every other style falls back to c.Name().
            /// </summary>
            private static string FormatTypeCore(MetadataType c, MetadataType d, ValueTypeCode e)
            {
                if (e == ValueTypeCode.Native || e == ValueTypeCode.NativeFull)
                {
                    object[] o = null;
                    if (d != null)
                    {
                        o = d.GenericArguments();
                    }
                    else
                    {
                        o = c.GenericArguments();
                    }
                    string format = string.Empty;
                    format += StringTable.GenericOpen();
                    // Without d the arguments are only numbered: two of them give GenericOpen,
                    // prefix + 0, ListSeparator, prefix + 1, GenericClose. With d, each argument's
                    // ToString() follows the prefix. An empty array prints the prefix alone, and a
                    // null array prints just GenericOpen and GenericClose.
                    if (o != null)
                    {
                        if (o.Length > 0)
                        {
                            for (int i = 0; i < o.Length; i++)
                            {
                                if (i != 0)
                                {
                                    format += StringTable.ListSeparator();
                                }
                                if (d == null)
                                {
                                    format += StringTable.GenericParamPrefix() + i;
                                }
                                else
                                {
                                    format += StringTable.GenericParamPrefix() + o[i].ToString();
                                }
                            }
                        }
                        else
                        {
                            format += StringTable.GenericParamPrefix();
                        }
                    }
                    format += StringTable.GenericClose();

                    // A nested type repeats the same style for its enclosing type, with d dropped,
                    // and appends its raw name, which keeps its backtick suffix here.
                    if (c.IsNested())
                    {
                        return FormatTypeCore(c.OuterType(), null, e) + StringTable.NestedSeparator() + c.RawName() + format;
                    }
                    else
                    {
                        return c.Namespace() + StringTable.Dot() + c.RawName() + format;
                    }
                }
                else if (e == ValueTypeCode.Reference || e == ValueTypeCode.GenericParam)
                {
                    string name = GetPlainTypeName(c);
                    object[] o = null;
                    // The arguments come from c when it has them, otherwise from d.
                    if (c != null && c.HasGenericArguments())
                    {
                        o = c.GenericArguments();
                    }
                    else if (d != null && d.HasGenericArguments())
                    {
                        o = d.GenericArguments();
                    }
                    if (o != null)
                    {
                        // Removes a trailing GenericParamPrefix followed by the count from the
                        // plain name. If the prefix were P and there were two arguments, a name
                        // ending in P2 would lose that ending before the list is added.
                        string end = StringTable.GenericParamPrefix() + o.Length;
                        if (name.EndsWith(end))
                        {
                            name = name.Substring(0, name.Length - end.Length);
                        }
                        name += StringTable.GenericOpen();
                        for (int i = 0; i < o.Length; i++)
                        {
                            if (i > 0)
                            {
                                name += StringTable.Comma();
                            }
                            // Arguments of any other kind add no text, although the separators
                            // around them still appear.
                            if (o[i] is GenericTypeParameter)
                            {
                                name += ((GenericTypeParameter)o[i]).Name();
                            }
                            else if (o[i] is MetadataType)
                            {
                                name += ((MetadataType)o[i]).Name();
                            }
                            else if (o[i] is GenericParamItem)
                            {
                                name += ((GenericParamItem)o[i]).Name();
                            }
                        }
                        name += StringTable.GenericClose();
                    }
                    return name;
                }
                else if (e == ValueTypeCode.GenericTypeArgs)
                {
                    // Numbers the arguments with GenericArgPrefix() between GenericArgsOpen and
                    // GenericArgsClose, whatever the arguments are, and strips the backtick suffix
                    // from the raw name.
                    object[] g = null;
                    if (d != null)
                    {
                        g = d.GenericArguments();
                    }
                    else
                    {
                        g = c.GenericArguments();
                    }
                    string format = string.Empty;
                    format += StringTable.GenericArgsOpen();
                    for (int i = 0; i < g.Length; i++)
                    {
                        if (i != 0)
                        {
                            format += StringTable.ListSeparator();
                        }
                        format += StringTable.GenericArgPrefix() + i;
                    }
                    format += StringTable.GenericArgsClose();

                    string name = c.RawName();
                    int p = name.LastIndexOf('`');
                    if (p != -1)
                    {
                        name = name.Substring(0, p);
                    }

                    if (c.IsNested())
                    {
                        return FormatTypeCore(c.OuterType(), null, e) + StringTable.NestedSeparator() + name + format;
                    }
                    else
                    {
                        return c.Namespace() + StringTable.Dot() + name + format;
                    }
                }
                else if (e == ValueTypeCode.GenericTypeParam || e == ValueTypeCode.GenericType)
                {
                    // These styles keep RawName() unchanged and add no argument list.
                    if (c.IsNested())
                    {
                        return FormatTypeCore(c.OuterType(), null, e) + StringTable.NestedSeparator() + c.RawName();
                    }
                    else
                    {
                        return c.Namespace() + StringTable.Dot() + c.RawName();
                    }
                }
                else
                {
                    return c.Name();
                }
            }

            /// <summary>
            /// Builds the Raw2 summary. Assemblies, modules and references give their full names,
            /// and types their display name plus the base type. Fields, properties and events give
            /// their name plus their value type, custom attributes a prefixed call-like text, and
            /// methods their name, parameter types and return type. Other kinds give an empty
            /// string.
            /// </summary>
            private static string FormatSummary(TableEntry a)
            {
                MetadataType declaring = null, ars = null;
                string r = string.Empty;

                switch (a.Kind())
                {
                    case MetadataKind.Assembly:
                    case MetadataKind.Module:
                    case MetadataKind.CorType:
                    case MetadataKind.AssemblyRef:
                    case MetadataKind.ModuleRef:
                        {
                            r = a.GetFullName();
                        }
                        break;
                    case MetadataKind.Type:
                    case MetadataKind.TypeRef:
                        {
                            var type = a as MetadataType;
                            r = type.DisplayName();
                            // Interfaces and value types get no base-type suffix. Other types
                            // append ReturnTypeSeparator and their EnclosingType() in Reference
                            // style when it exists.
                            if (!type.IsInterface() && !type.IsValueType())
                            {
                                MetadataType t = type.EnclosingType();
                                if (t != null)
                                {
                                    r += StringTable.ReturnTypeSeparator() + FormatTypeCore(t, type, ValueTypeCode.Reference);
                                }
                            }
                        }
                        break;
                    case MetadataKind.Field:
                    case MetadataKind.Property:
                    case MetadataKind.Event:
                    case MetadataKind.FieldRef:
                        {
                            var kind = a.Kind();
                            if (kind == MetadataKind.Property)
                            {
                                var property = a as PropertyDefinition;
                                declaring = property.GetDeclaringType();
                                ars = property.OuterType();
                                r = property.Name();
                            }
                            else if (kind == MetadataKind.Event)
                            {
                                var evt = a as EventDefinition;
                                declaring = evt.GetEventType();
                                ars = evt.OuterType();
                                r = evt.Name();
                            }
                            else
                            {
                                var field = a as FieldDefinition;
                                declaring = field.FieldType();
                                ars = field.OuterType();
                                r = field.Name();
                            }
                            r += StringTable.ReturnTypeSeparator() + FormatTypeCore(declaring, ars, ValueTypeCode.Reference);
                        }
                        break;
                    case MetadataKind.CustomAttribute:
                        {
                            var ca = a as CustomAttribute;
                            var md = ca.Constructor() as MethodEntity;
                            MetadataType declaring1 = md.OuterType();
                            r = StringTable.CustomAttributePrefix() + FormatTypeCore(declaring1, null, ValueTypeCode.Reference);
                            r += StringTable.OpenParen();
                            ParameterItem[] prs = md.GetParameters();
                            CustomAttribute.CustomAttributeArgument[] vals = null;
                            if (ca.ValueBlob() != null && ca.ValueBlob().Length != 0)
                            {
                                vals = ca.Arguments();
                            }
                            // When a parameter has a value, it shows the parenthesized type, then
                            // the value, with the field name in front for named arguments.
                            // Otherwise only the type is shown.
                            for (int i = 0; i < prs.Length; i++)
                            {
                                string arsString = FormatTypeCore(prs[i].ParameterType(), declaring1, ValueTypeCode.Reference);
                                if (vals.Length > i && vals[i] != null && vals[i].Value != null)
                                {
                                    r += StringTable.OpenParen() + arsString + StringTable.CloseParen();
                                    if (vals[i].IsNamed())
                                    {
                                        r += vals[i].FieldName + StringTable.NamedArgSeparator();
                                    }
                                    r += vals[i].Value != null ? vals[i].Value : StringTable.NullText();
                                }
                                else
                                {
                                    r += arsString;
                                }
                                if (i < prs.Length - 1)
                                {
                                    r += StringTable.ListSeparator();
                                }
                            }
                            r += StringTable.CloseParen();
                            return r;
                        }

                    case MetadataKind.Method:
                    case MetadataKind.MethodRef:
                        {
                            var method = a as MethodEntity;
                            declaring = method.OuterType();
                            ars = method.ReturnType();
                            r = method.Name();

                            r += StringTable.OpenParen();
                            ParameterItem[] prs = method.GetParameters();
                            for (int i = 0; i < prs.Length; i++)
                            {
                                MetadataType signature = prs[i].ParameterType();
                                r += FormatTypeCore(signature, declaring, ValueTypeCode.Reference);
                                if (i < prs.Length - 1)
                                {
                                    r += StringTable.ListSeparator();
                                }
                            }
                            r += StringTable.CloseParen();
                            r += StringTable.ReturnTypeSeparator() + FormatTypeCore(ars, declaring, ValueTypeCode.Reference);
                        }
                        break;
                }
                return r;
            }

            /// <summary>
            /// Runs before the first use of NameFormatter and copies each prefix from StringTable.
            /// </summary>
            static NameFormatter()
            {
                AssemblyPrefix = StringTable.AssemblyPrefix();
                ModulePrefix = StringTable.ModulePrefix();
                TypePrefix = StringTable.TypePrefix();
                FieldPrefix = StringTable.FieldPrefix();
                MethodPrefix = StringTable.MethodPrefix();
                PropertyPrefix = StringTable.PropertyPrefix();
                EventPrefix = StringTable.EventPrefix();
                CustomAttributePrefix = StringTable.CustomAttributePrefix();
            }

            /// <summary>
            /// Removes the first matching prefix, checked in the listed order, and returns the rest
            /// unchanged. Only names that carry none of the prefixes pass through CleanName.
            /// </summary>
            public static string StripPrefix(string name)
            {
                if (name.StartsWith(AssemblyPrefix))
                {
                    return name.Substring(AssemblyPrefix.Length);
                }
                else if (name.StartsWith(ModulePrefix))
                {
                    return name.Substring(ModulePrefix.Length);
                }
                else if (name.StartsWith(TypePrefix))
                {
                    return name.Substring(TypePrefix.Length);
                }
                else if (name.StartsWith(FieldPrefix))
                {
                    return name.Substring(FieldPrefix.Length);
                }
                else if (name.StartsWith(MethodPrefix))
                {
                    return name.Substring(MethodPrefix.Length);
                }
                else if (name.StartsWith(PropertyPrefix))
                {
                    return name.Substring(PropertyPrefix.Length);
                }
                else if (name.StartsWith(EventPrefix))
                {
                    return name.Substring(EventPrefix.Length);
                }
                else if (name.StartsWith(CustomAttributePrefix))
                {
                    return name.Substring(CustomAttributePrefix.Length);
                }
                return DiagnosticsHost.ByteFormat.CleanName(name);
            }

            /// <summary>
            /// Returns the prefix for each kind. Module, assembly reference and module reference
            /// share ModulePrefix; type and type reference share TypePrefix; field and field
            /// reference share FieldPrefix; method and method reference share MethodPrefix. Other
            /// kinds get an empty prefix.
            /// </summary>
            private static string GetPrefix(TableEntry a)
            {
                switch (a.Kind())
                {
                    case MetadataKind.Assembly:
                        {
                            return AssemblyPrefix;
                        }
                    case MetadataKind.Module:
                    case MetadataKind.AssemblyRef:
                    case MetadataKind.ModuleRef:
                        {
                            return ModulePrefix;
                        }
                    case MetadataKind.Type:
                    case MetadataKind.TypeRef:
                        {
                            return TypePrefix;
                        }
                    case MetadataKind.Property:
                        {
                            return PropertyPrefix;
                        }
                    case MetadataKind.Event:
                        {
                            return EventPrefix;
                        }
                    case MetadataKind.Field:
                    case MetadataKind.FieldRef:
                        {
                            return FieldPrefix;
                        }
                    case MetadataKind.CustomAttribute:
                        {
                            return CustomAttributePrefix;
                        }
                    case MetadataKind.Method:
                    case MetadataKind.MethodRef:
                        {
                            return MethodPrefix;
                        }
                    default:
                        {
                            return string.Empty;
                        }
                }
            }

            /// <summary>
            /// Native style: the kind prefix followed by the formatting without parameters.
            /// </summary>
            private static string FormatPrefixedNative(TableEntry a)
            {
                return GetPrefix(a) + FormatItemWithFlag(a, false);
            }

            /// <summary>
            /// NativeFull style, with no prefix.
            /// </summary>
            public static string FormatItemNameWithSeparator(TableEntry a)
            {
                return FormatItemWithFlag(a, true);
            }

            /// <summary>
            /// Builds the declaring type's name, Dot and the method name, then in parentheses each
            /// parameter type followed by a Space and its name (unless unnamed), separated by
            /// ListSeparator. Primitive parameter types use CLR type names, so code 8 gives
            /// "Int32". Other types use DisplayName(), and a null type prints NullTypeName().
            /// </summary>
            private static string FormatMethodWithParameterNames(TableEntry a)
            {
                string r = string.Empty;

                var md = a as MethodEntity;
                MetadataType declaring = md.OuterType();
                r += declaring.Name() + StringTable.Dot();
                r += md.Name();

                r += StringTable.OpenParen();

                ParameterItem[] prs = md.GetParameters();
                for (int i = 0; i < prs.Length; i++)
                {
                    MetadataType signature = prs[i].ParameterType();
                    if (signature != null)
                    {
                        if (signature.Kind() == MetadataKind.CorType)
                        {
                            var crw = signature as PrimitiveTypeSignature;
                            switch (crw.ElementTypeCode())
                            {
                                case 28:
                                    r += typeof(object).Name;
                                    break;
                                case 1:
                                    r += typeof(void).Name;
                                    break;
                                case 2:
                                    r += typeof(bool).Name;
                                    break;
                                case 3:
                                    r += typeof(char).Name;
                                    break;
                                case 4:
                                    r += typeof(sbyte).Name;
                                    break;
                                case 5:
                                    r += typeof(byte).Name;
                                    break;
                                case 6:
                                    r += typeof(short).Name;
                                    break;
                                case 7:
                                    r += typeof(ushort).Name;
                                    break;
                                case 8:
                                    r += typeof(int).Name;
                                    break;
                                case 9:
                                    r += typeof(uint).Name;
                                    break;
                                case 10:
                                    r += typeof(long).Name;
                                    break;
                                case 11:
                                    r += typeof(ulong).Name;
                                    break;
                                case 12:
                                    r += typeof(float).Name;
                                    break;
                                case 13:
                                    r += typeof(double).Name;
                                    break;
                                case 14:
                                    r += typeof(string).Name;
                                    break;
                                case 25:
                                    r += StringTable.UInt32Keyword();
                                    break;
                                case 24:
                                    r += StringTable.Int32Keyword();
                                    break;
                                case 26:
                                    // typeof(float).ToString() gives the namespace-qualified
                                    // "System.Single", unlike the cases above, which use the
                                    // type's Name.
                                    r += typeof(float).ToString();
                                    break;
                                default:
                                    // Element codes with no case throw, and FormatItemAs turns the
                                    // exception into the returned text.
                                    throw new PeFile.BadImageException(StringTable.UnknownTypePrefix() + signature.GetFullName());
                            }
                        }
                        else
                        {
                            r += signature.DisplayName();
                        }
                    }
                    else
                    {
                        r += StringTable.NullTypeName();
                    }
                    r += StringTable.Space();
                    if (!prs[i].IsUnnamed())
                    {
                        r += prs[i].Name();
                    }
                    if (i < prs.Length - 1)
                    {
                        r += StringTable.ListSeparator();
                    }
                }
                r += StringTable.CloseParen();

                return r;
            }

            /// <summary>
            /// GenericType style: the kind prefix plus FormatCustomName.
            /// </summary>
            private static string FormatPrefixedCustom(TableEntry a)
            {
                return GetPrefix(a) + FormatCustomName(a);
            }

            /// <summary>
            /// Writes the value type passed as declaring, a Space, then optionally the owner type
            /// and MemberSeparator, and finally the member name, all in GenericType style. The lock
            /// on the NameFormatter type serializes these calls with FormatMemberNameWithFlag and
            /// FormatSignature.
            /// </summary>
            internal static string FormatMemberName(MemberItem fld, MetadataType declaring, bool withName)
            {
                string r = string.Empty;
                lock (typeof(BoxedValue.NameFormatter))
                {
                    MetadataType signature = fld.OuterType();
                    r += FormatTypeCore(declaring, signature, ValueTypeCode.GenericType) + StringTable.Space();
                    if (withName)
                    {
                        r += FormatTypeCore(signature, null, ValueTypeCode.GenericType) + StringTable.MemberSeparator();
                    }
                    r += fld.Name();
                }
                return r;
            }

            /// <summary>
            /// Same layout as FormatMemberName, in Native style, or NativeFull when full is true.
            /// </summary>
            internal static string FormatMemberNameWithFlag(MemberItem fld, MetadataType declaring, bool withName, bool full)
            {
                string r = string.Empty;
                lock (typeof(BoxedValue.NameFormatter))
                {
                    ValueTypeCode type = full ? ValueTypeCode.NativeFull : ValueTypeCode.Native;
                    MetadataType signature = fld.OuterType();
                    r += FormatTypeCore(declaring, signature, type) + StringTable.Space();
                    if (withName)
                    {
                        r += FormatTypeCore(signature, null, type) + StringTable.MemberSeparator();
                    }
                    r += fld.Name();
                }
                return r;
            }

            /// <summary>
            /// Writes, in Native style, the return type, a Space, the name and the parameter types
            /// in parentheses. The signature's TypeRef serves as the return type.
            /// </summary>
            internal static string FormatSignature(ParameterSignature signature, string name)
            {
                string r = string.Empty;
                lock (typeof(BoxedValue.NameFormatter))
                {
                    MetadataType returnType = signature.TypeRef;
                    r += FormatTypeCore(returnType, null, ValueTypeCode.Native) + StringTable.Space();
                    r += name + StringTable.OpenParen();
                    ParameterItem[] prs = signature.Parameters;
                    for (int i = 0; i < prs.Length; i++)
                    {
                        MetadataType arsSignature = prs[i].ParameterType();
                        r += FormatTypeCore(arsSignature, null, ValueTypeCode.Native);
                        if (i < prs.Length - 1)
                        {
                            r += StringTable.ListSeparator();
                        }
                    }
                    r += StringTable.CloseParen();
                }
                return r;
            }

            /// <summary>
            /// Writes the return type, a Space, optionally the declaring type and MemberSeparator,
            /// then the name and the parameter types, all in GenericType style with the declaring
            /// type as the source of arguments. Unlike the member variants above, it takes no lock.
            /// </summary>
            internal static string FormatMethodReference(MethodEntity mds, bool isStatic)
            {
                string r = string.Empty;

                MetadataType signature = mds.ReturnType();
                MetadataType declaring = mds.OuterType();
                r += FormatTypeCore(signature, declaring, ValueTypeCode.GenericType) + StringTable.Space();
                if (isStatic)
                {
                    r += FormatTypeCore(declaring, declaring, ValueTypeCode.GenericType) + StringTable.MemberSeparator();
                }
                r += mds.Name();
                r += StringTable.OpenParen();
                ParameterItem[] prs = mds.GetParameters();
                for (int i = 0; i < prs.Length; i++)
                {
                    MetadataType arsSignature = prs[i].ParameterType();
                    r += FormatTypeCore(arsSignature, declaring, ValueTypeCode.GenericType);
                    if (i < prs.Length - 1)
                    {
                        r += StringTable.ListSeparator();
                    }
                }
                r += StringTable.CloseParen();

                return r;
            }

            /// <summary>
            /// Same as FormatMethodReference in Native or NativeFull style. FormatItemWithFlag
            /// passes isDbStatic = !showParams, so the declaring type is written only in the
            /// shorter style.
            /// </summary>
            internal static string FormatMethodReferenceWithFlags(MethodEntity fld, bool isDbStatic, bool full)
            {
                string r = string.Empty;
                MetadataType signature = fld.ReturnType();
                MetadataType declaring = fld.OuterType();
                ValueTypeCode type = full ? ValueTypeCode.NativeFull : ValueTypeCode.Native;
                r += FormatTypeCore(signature, declaring, type) + StringTable.Space();
                if (isDbStatic)
                {
                    r += FormatTypeCore(declaring, declaring, type) + StringTable.MemberSeparator();
                }
                r += fld.Name();
                r += StringTable.OpenParen();
                ParameterItem[] prs = fld.GetParameters();
                for (int i = 0; i < prs.Length; i++)
                {
                    MetadataType arsSignature = prs[i].ParameterType();
                    r += FormatTypeCore(arsSignature, declaring, type);
                    if (i < prs.Length - 1)
                    {
                        r += StringTable.ListSeparator();
                    }
                }
                r += StringTable.CloseParen();

                return r;
            }

            /// <summary>
            /// GenericType-style formatter. Assembly and module kinds give full names, types their
            /// qualified raw names, and fields, properties and events their value type plus owner
            /// and name. Custom attributes give the constructor call plus the argument blob as text
            /// and hex, methods go through FormatMethodReference, and generic type variables give
            /// the parameter name.
            /// </summary>
            internal static string FormatCustomName(TableEntry a)
            {
                MetadataType declaring = null;
                MethodEntity md = null;
                string r = string.Empty;

                switch (a.Kind())
                {
                    case MetadataKind.Assembly:
                    case MetadataKind.Module:
                    case MetadataKind.CorType:
                    case MetadataKind.AssemblyRef:
                    case MetadataKind.ModuleRef:
                        {
                            r += a.GetFullName();
                        }
                        break;
                    case MetadataKind.Type:
                    case MetadataKind.TypeRef:
                        {
                            var type = a as MetadataType;
                            r += FormatTypeCore(type, type, ValueTypeCode.GenericType);
                        }
                        break;
                    case MetadataKind.Field:
                    case MetadataKind.Property:
                    case MetadataKind.Event:
                    case MetadataKind.FieldRef:
                        {
                            var kind = a.Kind();
                            if (kind == MetadataKind.Property)
                            {
                                declaring = (a as PropertyDefinition).GetDeclaringType();
                            }
                            else if (kind == MetadataKind.Event)
                            {
                                declaring = (a as EventDefinition).GetEventType();
                            }
                            else
                            {
                                declaring = (a as FieldDefinition).FieldType();
                            }
                            r = FormatMemberName(a as MemberItem, declaring, true);
                        }
                        break;
                    case MetadataKind.CustomAttribute:
                        {
                            var ca = a as CustomAttribute;
                            md = ca.Constructor() as MethodEntity;
                            var declaring1 = md.OuterType();
                            r = FormatTypeCore(declaring1, null, ValueTypeCode.GenericType) + StringTable.MemberSeparator() + md.Name();
                            r += StringTable.OpenParen();
                            ParameterItem[] prs = md.GetParameters();
                            for (int i = 0; i < prs.Length; i++)
                            {
                                MetadataType signature = prs[i].ParameterType();
                                r += FormatTypeCore(signature, declaring1, ValueTypeCode.GenericType);
                                if (i < prs.Length - 1)
                                {
                                    r += StringTable.ListSeparator();
                                }
                            }
                            r += StringTable.CloseParen();
                            // Appends the value blob twice, as text with spaces between the bytes
                            // and as separated hex, but only when it has bytes.
                            if (ca.ValueBlob() != null && ca.ValueBlob().Length != 0)
                            {
                                r += StringTable.BlobOpen() + DiagnosticsHost.ByteFormat.ToText(ca.ValueBlob(), ' ') + StringTable.CloseParen();
                                String val = DiagnosticsHost.ByteFormat.ToHexSeparated(ca.ValueBlob());
                                r += StringTable.BlobHexPrefix() + val;
                            }
                            return r;
                        }

                    case MetadataKind.Method:
                    case MetadataKind.MethodRef:
                        {
                            md = a as MethodEntity;
                            r += FormatMethodReference(md, true);
                        }
                        break;
                    case MetadataKind.GenericVarType:
                        {
                            r = (a as GenericTypeParameter).Name();
                            break;
                        }
                }
                return r;
            }

            /// <summary>
            /// Same structure as FormatCustomName, in Native style or NativeFull when showParams is
            /// true. Runtime types are also formatted here, and generic type variables give an
            /// empty string.
            /// </summary>
            internal static string FormatItemWithFlag(TableEntry a, bool showParams)
            {
                MetadataType declaring = null;
                MethodEntity md = null;
                string r = string.Empty;
                ValueTypeCode type = showParams ? ValueTypeCode.NativeFull : ValueTypeCode.Native;

                switch (a.Kind())
                {
                    case MetadataKind.Assembly:
                    case MetadataKind.Module:
                    case MetadataKind.CorType:
                    case MetadataKind.AssemblyRef:
                    case MetadataKind.ModuleRef:
                        {
                            r += a.GetFullName();
                        }
                        break;
                    case MetadataKind.RuntimeType:
                    case MetadataKind.Type:
                    case MetadataKind.TypeRef:
                        {
                            var item = a as MetadataType;
                            r += FormatTypeCore(item, item, type);
                        }
                        break;
                    case MetadataKind.Field:
                    case MetadataKind.Property:
                    case MetadataKind.Event:
                    case MetadataKind.FieldRef:
                        {
                            var kind = a.Kind();
                            if (kind == MetadataKind.Property)
                            {
                                declaring = (a as PropertyDefinition).GetDeclaringType();
                            }
                            else if (kind == MetadataKind.Event)
                            {
                                declaring = (a as EventDefinition).GetEventType();
                            }
                            else
                            {
                                declaring = (a as FieldDefinition).FieldType();
                            }
                            r = FormatMemberNameWithFlag(a as MemberItem, declaring, true, showParams);
                        }
                        break;
                    case MetadataKind.CustomAttribute:
                        {
                            var ca = a as CustomAttribute;
                            md = ca.Constructor() as MethodEntity;
                            var declaring1 = md.OuterType();
                            r = FormatTypeCore(declaring1, null, type) + StringTable.MemberSeparator() + md.Name();
                            r += StringTable.OpenParen();
                            ParameterItem[] prs = md.GetParameters();
                            for (int i = 0; i < prs.Length; i++)
                            {
                                MetadataType signature = prs[i].ParameterType();
                                r += FormatTypeCore(signature, declaring1, type);
                                if (i < prs.Length - 1)
                                {
                                    r += StringTable.ListSeparator();
                                }
                            }
                            r += StringTable.CloseParen();
                            if (ca.ValueBlob() != null && ca.ValueBlob().Length != 0)
                            {
                                r += StringTable.BlobOpen() + DiagnosticsHost.ByteFormat.ToText(ca.ValueBlob(), ' ') + StringTable.CloseParen();
                                String val = DiagnosticsHost.ByteFormat.ToHexSeparated(ca.ValueBlob());
                                r += StringTable.BlobHexPrefix() + val;
                            }
                            return r;
                        }

                    case MetadataKind.Method:
                    case MetadataKind.MethodRef:
                        {
                            md = a as MethodEntity;
                            r += FormatMethodReferenceWithFlags(md, !showParams, showParams);
                        }
                        break;
                }
                return r;
            }

            /// <summary>
            /// 得到CLR<see cref="System.Reflection.FieldInfo"/>格式 签名字符串 L#格式备用接口。
            /// </summary>
            internal static string FormatTypeName(TableEntry a)
            {
                // Reference style: all three flags leave FormatItemDetailed on its default style.
                return FormatItemDetailed(a, null, false, true, false);
            }

            /// <summary>
            /// GenericTypeParam style, which switches to GenericTypeArgs for method parameters.
            /// </summary>
            private static string FormatParameterList(TableEntry a)
            {
                return FormatItemDetailed(a, null, false, false, true);
            }

            /// <summary>
            /// 得到标准的CLR不带名称的完整签名。
            /// </summary>
            private static string FormatSignatureOnly(TableEntry a)
            {
                // NativeChanged style: passing false for deCallvInSignature also drops the return
                // type and the space after each comma.
                return FormatItemDetailed(a, null, false, false, false);
            }

            /// <summary>
            /// 得到标准的带名称的完整签名。
            /// </summary>
            public static string FormatReflectionName(TableEntry a)
            {
                // GenericParam style, with spaced separators and the return type appended.
                return FormatItemDetailed(a, null, true, true, false);
            }

            /// <summary>
            /// Same as FormatReflectionName, but uses decl as the owner in member texts.
            /// </summary>
            public static string FormatNameForOwner(TableEntry a, MetadataType decl)
            {
                return FormatItemDetailed(a, decl, true, true, false);
            }

            /// <summary>
            /// Picks the style from the flags, with later flags overriding earlier ones: Reference
            /// by default, GenericParam when deFullInSignature is true, NativeChanged when
            /// deCallvInSignature is false, and GenericTypeParam when native is true. So (true,
            /// true, false) gives GenericParam and (true, false, true) gives GenericTypeParam. When
            /// decl is given, it replaces the member's own owner as the source of generic
            /// arguments.
            /// </summary>
            internal static string FormatItemDetailed(TableEntry a, MetadataType decl, bool deFullInSignature, bool deCallvInSignature, bool native)
            {
                MetadataType declaring = null;
                MetadataType owner = null;
                MethodEntity md = null;
                ValueTypeCode cSharp = ValueTypeCode.Reference;
                if (deFullInSignature)
                {
                    cSharp = ValueTypeCode.GenericParam;
                }
                if (!deCallvInSignature)
                {
                    cSharp = ValueTypeCode.NativeChanged;
                }
                if (native)
                {
                    cSharp = ValueTypeCode.GenericTypeParam;
                }
                string r = string.Empty;

                switch (a.Kind())
                {
                    case MetadataKind.Assembly:
                        {
                            r = a.Name();
                        }
                        break;
                    case MetadataKind.Module:
                    case MetadataKind.CorType:
                    case MetadataKind.AssemblyRef:
                    case MetadataKind.ModuleRef:
                        {
                            r = a.GetFullName();
                        }
                        break;
                    case MetadataKind.Type:
                    case MetadataKind.TypeRef:
                        {
                            r = (a as MetadataType).DisplayName();
                        }
                        break;
                    case MetadataKind.Field:
                    case MetadataKind.Property:
                    case MetadataKind.Event:
                    case MetadataKind.FieldRef:
                        {
                            var kind = a.Kind();
                            if (kind == MetadataKind.Property)
                            {
                                var property = a as PropertyDefinition;
                                declaring = property.GetDeclaringType();
                                owner = decl != null ? decl : property.OuterType();
                                r = property.Name();
                            }
                            else if (kind == MetadataKind.Event)
                            {
                                var evt = a as EventDefinition;
                                declaring = evt.GetEventType();
                                owner = decl != null ? decl : evt.OuterType();
                                r = evt.Name();
                            }
                            else
                            {
                                var field = a as FieldDefinition;
                                declaring = field.FieldType();
                                owner = decl != null ? decl : field.OuterType();
                                r = field.Name();
                            }
                            r += StringTable.ReturnTypeSeparator() + FormatTypeCore(declaring, owner, cSharp);
                        }
                        break;
                    case MetadataKind.CustomAttribute:
                        {
                            var ca = a as CustomAttribute;
                            md = ca.Constructor() as MethodEntity;
                            var declaring1 = md.OuterType();
                            r = StringTable.CustomAttributePrefix() + FormatTypeCore(declaring1, null, cSharp);
                            r += StringTable.OpenParen();
                            ParameterItem[] prs = md.GetParameters();
                            object[] vals = null;
                            if (ca.ValueBlob() != null && ca.ValueBlob().Length != 0)
                            {
                                vals = ca.Arguments();
                            }
                            for (int i = 0; i < prs.Length; i++)
                            {
                                string arsString = FormatTypeCore(prs[i].ParameterType(), declaring1, cSharp);
                                // String values are quoted, Type values print as TypeOfOpen, the
                                // value, CloseParen, without the parenthesized type in front, and
                                // other values use ToString().
                                if (vals.Length > i && vals[i] != null)
                                {
                                    if (!(vals[i] is Type))
                                    {
                                        r += StringTable.OpenParen() + arsString + StringTable.CloseParen();
                                    }
                                    if (vals[i] is string)
                                    {
                                        r += DiagnosticsHost.ByteFormat.Quote((string)vals[i], '"');
                                    }
                                    else if (vals[i] is Type)
                                    {
                                        r += StringTable.TypeOfOpen() + vals[i].ToString() + StringTable.CloseParen();
                                    }
                                    else
                                    {
                                        r += vals[i].ToString();
                                    }
                                }
                                else
                                {
                                    r += arsString;
                                }
                                if (i < prs.Length - 1)
                                {
                                    r += StringTable.ListSeparator();
                                }
                            }
                            r += StringTable.CloseParen();
                            return r;
                        }

                    case MetadataKind.Method:
                    case MetadataKind.MethodRef:
                        {
                            md = a as MethodEntity;
                            declaring = decl != null ? decl : md.OuterType();
                            MetadataType csharp = md.ReturnType();
                            r = md.Name();
                            // Method generic arguments are appended only when HasThis() is true.
                            // MetadataType arguments use DisplayName(), and others use ToString().
                            if (md.HasThis())
                            {
                                object[] types = md.GenericArguments();
                                if (types.Length != 0)
                                {
                                    r += StringTable.GenericOpen();
                                    for (int i = 0; i < types.Length; i++)
                                    {
                                        var type = types[i];
                                        if (i > 0)
                                        {
                                            r += StringTable.ListSeparator();
                                        }
                                        if (type is MetadataType)
                                        {
                                            r += (type as MetadataType).DisplayName();
                                        }
                                        else
                                        {
                                            r += type.ToString();
                                        }
                                    }
                                    r += StringTable.GenericClose();
                                }
                            }
                            r += StringTable.OpenParen();
                            ParameterItem[] prs = md.GetParameters();
                            ValueTypeCode saveByCSharp = cSharp;
                            // In this style the parameters are shown as numbered arguments. The
                            // try/finally puts the style back so the return type uses the original
                            // style.
                            if (cSharp == ValueTypeCode.GenericTypeParam)
                            {
                                cSharp = ValueTypeCode.GenericTypeArgs;
                            }
                            try
                            {
                                for (int i = 0; i < prs.Length; i++)
                                {
                                    MetadataType signature = prs[i].ParameterType();
                                    r += FormatTypeCore(signature, declaring, cSharp);
                                    if (i < prs.Length - 1)
                                    {
                                        // The separator is Comma, followed by a Space only when
                                        // deCallvInSignature is true. A method with variable
                                        // arguments ends the list with Comma and Ellipsis, or with
                                        // Ellipsis alone when it has no parameters.
                                        r += StringTable.Comma();
                                        if (deCallvInSignature)
                                        {
                                            r += StringTable.Space();
                                        }
                                    }
                                }
                                if (md.IsVarArg())
                                {
                                    if (prs.Length != 0)
                                    {
                                        r += StringTable.Comma();
                                    }
                                    r += StringTable.Ellipsis();
                                }
                            }
                            finally
                            {
                                cSharp = saveByCSharp;
                            }
                            r += StringTable.CloseParen();
                            // The return type is appended only when deCallvInSignature is true.
                            if (deCallvInSignature)
                            {
                                r += StringTable.ReturnTypeSeparator() + FormatTypeCore(csharp, declaring, cSharp);
                            }
                        }
                        break;
                }
                return r;
            }

            /// <summary>
            /// 获取特定格式签名。
            /// </summary>
            internal static string FormatItemAs(TableEntry a, ValueTypeCode b)
            {
                string r = string.Empty;
                try
                {
                    switch (b)
                    {
                        case ValueTypeCode.Raw:
                            {
                                r = a.Name();
                            }
                            break;
                        case ValueTypeCode.GenericParam:
                            {
                                r = FormatReflectionName(a);
                            }
                            break;
                        case ValueTypeCode.GenericTypeParam:
                            {
                                r = FormatParameterList(a);
                            }
                            break;
                        case ValueTypeCode.NativeChanged:
                            {
                                r = FormatSignatureOnly(a);
                            }
                            break;
                        case ValueTypeCode.Reference:
                            {
                                r = FormatTypeName(a);
                            }
                            break;
                        case ValueTypeCode.GenericType:
                            {
                                r = FormatPrefixedCustom(a);
                            }
                            break;
                        case ValueTypeCode.SerializedType:
                            {
                                r = FormatMethodWithParameterNames(a);
                            }
                            break;
                        case ValueTypeCode.Native:
                            {
                                r = FormatPrefixedNative(a);
                            }
                            break;
                        case ValueTypeCode.NativeFull:
                            {
                                r = FormatItemNameWithSeparator(a);
                            }
                            break;
                        case ValueTypeCode.Raw2:
                            {
                                r = FormatSummary(a);
                            }
                            break;
                    }
                    return r;
                }
                catch (Exception err)
                {
                    // Any exception during formatting is returned as its message, so callers that
                    // compare names, such as FindItemByName, receive the error text instead of an
                    // exception.
                    return err.Message;
                }
            }
        }
        #endregion
    }
}

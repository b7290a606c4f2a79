/*
 * Reads a PE image from disk by parsing its DOS, COFF and optional headers, its section table and
 * the header at the ComRange directory. When that header names a metadata directory, it also
 * builds a MetadataReader over the metadata root, streams and tables. PeFile owns a single
 * BinaryReader over a memory-mapped view, a plain FileStream, or an in-memory copy when
 * CopyToMemory is set. The header parser, string heap and method-body readers all move that
 * reader's position, so each read seeks first. Method bodies are found by mapping an RVA to a file
 * offset through the section table and are parsed as tiny or fat headers with chained data
 * sections holding exception clauses. GetMethodBody combines these into an EntryList of decoded
 * instructions, resolved argument references, local types and handler records.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace App.Resources
{
  [ComVisible(false)]
  public partial class PeFile : IDisposable
  {
    /// <summary>
    /// The one reader that every parser here shares. Whoever reads next positions it, so callers
    /// seek before reading. It is null until OpenReader runs and after a successful Dispose.
    /// </summary>
    private BinaryReader reader;
    /// <summary>
    /// Set by Load and cleared by Dispose. Clearing it makes the next Headers call reopen and
    /// reparse the file.
    /// </summary>
    internal PeFile.PeImage ImageHeaders;
    /// <summary>
    /// Stays null when PdbOffset is zero, that is when the image has no metadata directory.
    /// GetPInvokeInfo, GetExceptionHandlers and GetMethodBody each check for null before touching
    /// tables.
    /// </summary>
    private PeFile.MetadataReader metadata;
    private string fileName;
    /// <summary>
    /// Kept so that Dispose can release the mapping. It is null when mapping failed and the reader
    /// sits directly on the FileStream.
    /// </summary>
    private MemoryMappedFile mappedFile;
    /// <summary>
    /// Process-wide switch read by AttachReader. When it is set, every file opened afterwards is
    /// copied whole into a MemoryStream and its source stream is closed, so later reads never touch
    /// the file view.
    /// </summary>
    public static bool CopyToMemory;

    /// <summary>
    /// Reopens the file when no reader exists or the reader has lost its stream, as after Dispose.
    /// An existing reader is returned with its position unchanged, so callers must still seek.
    /// </summary>
    public BinaryReader GetReader()
    {
      if (this.reader == null || this.reader.BaseStream == null)
        this.OpenReader();
      return this.reader;
    }

    /// <summary>
    /// Parses the headers again when Dispose has cleared them. This goes through Load, so it also
    /// opens a fresh reader and rebuilds the metadata.
    /// </summary>
    public PeFile.PeImage Headers()
    {
      if (this.ImageHeaders == null)
        this.Load();
      return this.ImageHeaders;
    }

    /// <summary>
    /// Returns null for images whose headers have no metadata directory; see Load.
    /// </summary>
    public PeFile.MetadataReader Metadata()
    {
      return this.metadata;
    }

    internal string FilePath()
    {
      return this.fileName;
    }

    /// <summary>
    /// Tries to map the whole file read-only and read it through a view stream. If creating the map
    /// or the view throws, the plain FileStream is used instead. Either stream then goes through
    /// AttachReader.
    /// </summary>
    private void OpenReader()
    {
      bool flag = false;
      FileStream fileStream = File.OpenRead(this.fileName);
      Stream stream = null;
      try
      {
        // The map name comes from the path's hash code, so two opens of the same path ask for the
        // same name. Passing false for leaveOpen makes disposing the map also close fileStream.
        this.mappedFile = MemoryMappedFile.CreateFromFile(fileStream, this.fileName.GetHashCode().ToString(), fileStream.Length, MemoryMappedFileAccess.Read, (MemoryMappedFileSecurity) null, HandleInheritability.None, false);
        // The view spans the whole file from offset 0, so stream positions equal file offsets,
        // just as with the FileStream fallback.
        stream = this.mappedFile.CreateViewStream(0L, fileStream.Length, MemoryMappedFileAccess.Read);
      }
      catch (Exception)
      {
        // Any failure here falls back to reading the FileStream directly. One example is an empty
        // file, which cannot be mapped with a zero capacity.
        flag = true;
      }
      if (flag)
        stream = (Stream) fileStream;
      this.AttachReader(stream);
    }

    /// <summary>
    /// With CopyToMemory set, reads the whole stream into a byte array and wraps that array. The
    /// source stream is closed in finally even when reading fails. Otherwise the reader wraps the
    /// given stream directly.
    /// </summary>
    private void AttachReader(Stream memoryStream)
    {
            if (PeFile.CopyToMemory)
            {
                BinaryReader binaryReader = new BinaryReader(memoryStream);
                try
                {
                    // ReadBytes takes an int, so the stream length is cast down. The resulting
                    // MemoryStream holds the entire file, and its positions match file offsets.
                    MemoryStream memoryStream1 = new MemoryStream(binaryReader.ReadBytes((int)memoryStream.Length));
                    this.reader = new BinaryReader((Stream)memoryStream1);
                }
                finally
                {
                    // Closing the view stream does not release mappedFile; Dispose does that
                    // later.
                    memoryStream.Close();
                }
            }
            else
                this.reader = new BinaryReader(memoryStream);
    }

    /// <summary>
    /// Throws a plain Exception, with the path appended to a StringTable prefix, when the file does
    /// not exist. Otherwise it parses headers and metadata at once, so a malformed image throws
    /// from the constructor.
    /// </summary>
    public PeFile(string aFileName)
    {
      if (!File.Exists(aFileName))
        throw new Exception((string) StringTable.FileNotFoundPrefix() + aFileName);
      this.fileName = aFileName;
      this.Load();
    }

    /// <summary>
    /// The order matters. PdbOffset can only be asked once the headers are parsed. The
    /// MetadataReader fetches its reader through GetReader, which returns the one opened here.
    /// </summary>
    private void Load()
    {
      this.OpenReader();
      this.ImageHeaders = new PeFile.PeImage(this.fileName, this.reader);
      // A zero PdbOffset means StreamsRange has no RVA. No metadata is built then, and every
      // method that needs tables returns null.
      if (this.ImageHeaders.PdbOffset() == 0L)
        return;
      this.metadata = new PeFile.MetadataReader(this.fileName, this);
      // Resolution requests raised by the metadata reader are forwarded through OnAssemblyResolve,
      // so subscribers of PeFile.AssemblyResolve receive them.
      this.metadata.AssemblyResolve += new PeFile.MetadataReader.AssemblyResolveHandler(this.OnAssemblyResolve);
    }

    /// <summary>
    /// Returns false before the headers exist and after Dispose. Otherwise it depends on
    /// HasPdbInfo's test of Signature2 and StartPosition.
    /// </summary>
    public bool HasDebugData()
    {
      if (this.ImageHeaders != null)
        return this.ImageHeaders.HasPdbInfo();
      return false;
    }

    /// <summary>
    /// When nothing is subscribed, OnAssemblyResolve uses the host resolver instead.
    /// </summary>
    public event PeFile.MetadataReader.AssemblyResolveHandler AssemblyResolve;

    /// <summary>
    /// With several subscribers, the value returned comes from the last one invoked, as for any
    /// multicast delegate with a return value. Without subscribers, the reference is resolved
    /// through DiagnosticsHost and loaded through ValueBoxer.
    /// </summary>
    protected virtual BoxedValue OnAssemblyResolve(object sender, string asmref)
    {
          if (this.AssemblyResolve != null)
              return this.AssemblyResolve(sender, asmref);
          return ValueBoxer.LoadAssembly(DiagnosticsHost.AssemblyNameResolver.Resolve(asmref, (string[]) null, ValueBoxer.GetResolveContext(), false));
    }

    /// <summary>
    /// Calls Dispose. Dispose tolerates repeated calls because each release step first checks for
    /// null.
    /// </summary>
    ~PeFile()
    {
      this.Dispose();
    }

    /// <summary>
    /// Releases resources in this order: headers, mapping, metadata, then the reader's base stream
    /// and the reader. If the reader has no stream left, or closing throws, the exception is
    /// swallowed and reader stays assigned.
    /// </summary>
    public void Dispose()
    {
      this.ImageHeaders = null;
      if (this.mappedFile != null)
      {
        this.mappedFile.Dispose();
        this.mappedFile = null;
      }
      if (this.metadata != null)
      {
        this.metadata.Dispose();
        this.metadata = null;
      }
      if (this.reader == null)
        return;
      Stream baseStream = this.reader.BaseStream;
      if (baseStream == null)
        return;
      try
      {
        baseStream.Close();
        this.reader.Close();
        this.reader = null;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Scans every ImplMap row for one whose member column equals the method's token. It then reads
    /// the import name, the module name through the scope value and the mapping flags. It returns
    /// null without metadata or a reader, when PinvokeImpl is clear, when no row matches, or when
    /// the scope row is missing.
    /// </summary>
    public PeFile.PInvokeInfo GetPInvokeInfo(MethodEntity method)
    {
      // PrivateScope is the zero member of MethodAttributes, so this comparison tests whether the
      // PinvokeImpl bit is clear.
      if (this.metadata == null || this.reader == null || (method.AccessAttributes() & MethodAttributes.PinvokeImpl) == MethodAttributes.PrivateScope)
        return (PeFile.PInvokeInfo) null;
      int token = method.MetadataToken();
      PeFile.MetadataReader.MetadataTable implMap = this.Metadata().GetTable(PeFile.MetadataReader.TableKind.ImplMap);
      for (int index = 0; index < implMap.RowCount(); ++index)
      {
        if (implMap.RowAt(index).GetCell((string) StringTable.ImplMapMemberColumn()).AsInt32() == token)
        {
          string importName = implMap.RowAt(index).GetCell((string) StringTable.ImportNameColumn()).AsString();
          // scopeIndex goes to GetRow, which resolves it as a token. FindRow returns null for -1,
          // and GetTable picks the table from the value's high byte.
          uint scopeIndex = (uint) implMap.RowAt(index).GetCell((string) StringTable.ImportScopeColumn()).AsInt32();
          PeFile.MetadataReader.TableRow moduleRef = this.metadata.GetRow((int) scopeIndex);
          if (moduleRef == null)
            return (PeFile.PInvokeInfo) null;
          string name = moduleRef.GetCell((string) StringTable.NameColumn()).AsString();
          // Worked example: flags 326 (256 + 64 + 6) gives SupportsLastError true, NoMangle false,
          // calling convention Winapi and character set Auto.
          ushort flags = (ushort) implMap.RowAt(index).GetCell((string) StringTable.MappingFlagsColumn()).AsInt16();
          bool supportsLastError = ((int) flags & 64) != 0;
          bool noMangle = ((int) flags & 1) != 0;
          System.Runtime.InteropServices.CallingConvention callingConvention;
          // 1792 is ValueCallConvMask. Only the five named conventions are mapped, and any other
          // masked value, zero included, becomes Winapi.
          switch (((int) flags & 1792))
          {
            case 256:
              callingConvention = System.Runtime.InteropServices.CallingConvention.Winapi;
              break;
            case 512:
              callingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl;
              break;
            case 768:
              callingConvention = System.Runtime.InteropServices.CallingConvention.StdCall;
              break;
            case 1024:
              callingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall;
              break;
            case 1280:
              callingConvention = System.Runtime.InteropServices.CallingConvention.FastCall;
              break;
            default:
              callingConvention = System.Runtime.InteropServices.CallingConvention.Winapi;
              break;
          }
          // 6 is ValueCharSetMask. Masking leaves only 0, 2, 4 or 6, and each has its own case
          // below.
          int charSetBits = (int) flags & 6;
          System.Runtime.InteropServices.CharSet charSet;
          switch (charSetBits)
          {
            case 0:
              charSet = System.Runtime.InteropServices.CharSet.None;
              break;
            case 2:
              charSet = System.Runtime.InteropServices.CharSet.Ansi;
              break;
            case 4:
              charSet = System.Runtime.InteropServices.CharSet.Unicode;
              break;
            case 6:
              charSet = System.Runtime.InteropServices.CharSet.Auto;
              break;
            default:
              charSet = System.Runtime.InteropServices.CharSet.Ansi;
              break;
          }
          return new PeFile.PInvokeInfo(importName, name, callingConvention, charSet, supportsLastError, noMangle);
        }
      }
      return (PeFile.PInvokeInfo) null;
    }

    /// <summary>
    /// Seeks the shared reader to the file offset of rva and returns the raw header, code and any
    /// extra sections, padded to a 4-byte boundary. size is forwarded to ReadBody, where it appears
    /// only in the error text for an unknown header format. RvaToOffset throws BadImageException
    /// for an RVA outside every section.
    /// </summary>
    public byte[] ReadMethodBody(int rva, int size)
    {
      this.reader.BaseStream.Position = this.ImageHeaders.RvaToOffset((long) rva);
      return PeFile.MethodBodyReader.ReadBody(this.GetReader(), size);
    }

    /// <summary>
    /// Reads the header byte at the body's offset. For a fat header, returns what ReadLocalTypes
    /// gives for the token stored at offset 8 of that header. Tiny headers, methods without a body
    /// or RVA, a zero token and any exception at all yield null. The shared reader is left just
    /// after the token.
    /// </summary>
    internal MetadataType[] GetExceptionHandlers(MethodEntity method)
    {
      if (this.metadata == null || this.reader == null)
        return (MetadataType[]) null;
      try
      {
        if (!method.HasBody())
          return (MetadataType[]) null;
        uint rva = (uint) method.GetRva();
        if ((int) rva == 0)
          return (MetadataType[]) null;
        this.reader.BaseStream.Position = this.ImageHeaders.RvaToOffset((long) rva);
        byte flags = this.reader.ReadByte();
        // Under format mask 3, a value of 2 is the tiny form, which has no token field.
        if (((int) flags & 3) == 2)
          return (MetadataType[]) null;
        if (((int) flags & 3) == 3)
        {
          // Skips the second flag byte, the max-stack word and the code size, so the next read
          // lands on the local signature token.
          this.reader.ReadByte();
          this.reader.ReadUInt16();
          this.reader.ReadInt32();
          int tok = this.reader.ReadInt32();
          return tok == 0 ? (MetadataType[]) null : method.DeclaringAssembly.ReadLocalTypes(method, tok);
        }
      }
      catch
      {
      }
      return (MetadataType[]) null;
    }

    /// <summary>
    /// Decodes a method body into an EntryList. The header is parsed at the body's file offset, and
    /// the code is decoded one instruction at a time from an in-memory copy. Argument operands are
    /// swapped for parameter objects, exception clauses become handler pairs, and local types come
    /// from the header's signature token. Returns null without metadata, a reader, a body or an
    /// RVA.
    /// </summary>
    public EntryList GetMethodBody(MethodEntity method)
    {
      if (this.metadata == null || this.reader == null)
        return (EntryList) null;
      // Cleared when any argument operand is not an int or is out of range. Its value picks which
      // EntryList constructor runs at the end.
      bool flag = true;
      if (!method.HasBody())
        return (EntryList) null;
      uint rva = (uint) method.GetRva();
      if ((int) rva == 0)
        return (EntryList) null;
      // MethodHeader reads from the current position, so this seek must come first. Afterwards the
      // shared reader sits after the code and any data sections.
      this.reader.BaseStream.Position = this.ImageHeaders.RvaToOffset((long) rva);
      PeFile.MethodHeader header = new PeFile.MethodHeader(method, this.reader);
      ArrayList arrayList = new ArrayList();
      if (header.GetCode().Length != 0)
      {
        // Instructions are decoded from a separate copy of the code bytes, so decoding never moves
        // the shared file reader.
        BinaryReader binaryReader = new BinaryReader((Stream) new MemoryStream(header.GetCode()));
        ParameterItem[] parameters = method.GetParameters();
        // The decoder is the metadata reader of the method's own module, reached through the
        // method rather than through this PeFile's metadata field.
        PeFile.MetadataReader metadataReader = ((TableEntry) method).Module().MetadataReader().Metadata();
        while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
        {
          EntryRecord instruction = metadataReader.ReadInstruction(method, binaryReader);
          OpCode opCode = instruction.Kind;
          // Only the six argument opcodes, short and long forms of ldarg, ldarga and starg, are
          // rewritten. Every other instruction keeps its decoded operand.
          if (opCode.Equals((object) (OpCode) OpCodes.Ldarg_S) || opCode.Equals((object) (OpCode) OpCodes.Ldarga_S) || (opCode.Equals((object) (OpCode) OpCodes.Starg_S) || opCode.Equals((object) (OpCode) OpCodes.Ldarg)) || (opCode.Equals((object) (OpCode) OpCodes.Ldarga) || opCode.Equals((object) (OpCode) OpCodes.Starg)))
          {
            bool isIndex = true;
            // Unboxing to int throws unless Value holds a boxed int. This probe therefore
            // separates an index from any other operand. A non-int operand stays as it is and
            // clears flag.
            try
            {
              int probe = (int) instruction.Value;
            }
            catch
            {
              isIndex = false;
            }
            if (isIndex)
            {
              int index = (int) instruction.Value;
              // For instance methods, argument 0 is the implicit this, which has no ParameterItem,
              // so it keeps its integer index.
              if (!method.IsStatic() && index == 0)
                instruction.Value = (object) index;
              else
              {
                // Indices shift down by one for instance methods. Example: in an instance method
                // with two parameters, ldarg.s 2 becomes parameters[1]. In a static method, ldarg
                // 0 becomes parameters[0].
                if (!method.IsStatic())
                  --index;
                // A negative index, or one at or past the parameter count, stays an int and clears
                // flag, so the EntryList is built with the trailing false.
                if (index < 0 || parameters != null && index >= parameters.Length)
                {
                  instruction.Value = (object) index;
                  flag = false;
                }
                else
                  instruction.Value = (object) parameters[index];
              }
            }
            else
              flag = false;
          }
          // Instructions are kept in decode order, including the ones just rewritten.
          arrayList.Add((object) instruction);
        }
      }
      PairBase[] handlers = null;
      // When GetClauses returns null, handlers stays null and the EntryList receives no handler
      // records.
      PeFile.ExceptionClause[] clauses = header.GetClauses();
      if (clauses != null)
      {
        handlers = new PairBase[clauses.Length];
        for (int index = 0; index < clauses.Length; ++index)
        {
          handlers[index] = null;
          // Each Span2 carries an offset in Low and a length in High: start describes the
          // protected block and end describes the handler.
          Span2 start = new Span2();
          start.Low = clauses[index].TryOffset;
          start.High = clauses[index].TryLength;
          Span2 end = new Span2();
          end.Low = clauses[index].HandlerOffset;
          end.High = clauses[index].HandlerLength;
          // The low three clause flag bits choose the record type. Kind 0 resolves
          // ClassTokenOrFilter as a type token, kind 1 passes it on unchanged to SizedPair, and
          // kinds 2 and 4 ignore it. Any other value, such as 3, throws BadImageException naming
          // the method and the clause index.
          if ((clauses[index].Flags & 7) == 0)
            handlers[index] = (PairBase) new PairWithTarget(start, end, method.DeclaringAssembly.ResolveTypeToken(clauses[index].ClassTokenOrFilter, false));
          else if ((clauses[index].Flags & 7) == 1)
            handlers[index] = (PairBase) new SizedPair(start, end, clauses[index].ClassTokenOrFilter);
          else if ((clauses[index].Flags & 7) == 2)
            handlers[index] = (PairBase) new ModeSession(start, end);
          else if ((clauses[index].Flags & 7) == 4)
          {
            handlers[index] = (PairBase) new DefaultSession(start, end);
          }
          else
          {
            throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidParameter, (object) method.Name(), (object) index));
          }
        }
      }
      // The local signature token comes from the header. For a tiny header it keeps MethodHeader's
      // default of zero.
      MetadataType[] localTypes = method.DeclaringAssembly.ReadLocalTypes(method, header.GetLocalSignature());
      EntryRecord[] records = (EntryRecord[]) arrayList.ToArray(typeof (EntryRecord));
      if (!flag)
        return new EntryList(method, header.GetCode().Length, header.MaxStack(), localTypes, handlers, records, false);
      return new EntryList(method, header.GetCode().Length, header.MaxStack(), localTypes, handlers, records);
    }

    /// <summary>
    /// Thrown by ReadTables when loading a table fails. Its text carries the table kind, the table
    /// index, the inner message and host details.
    /// </summary>
    internal class ParseException : Exception
    {
      public ParseException(string m)
        : base(m)
      {
      }

      public ParseException()
      {
      }
    }

    /// <summary>
    /// Thrown when the header at ComRange cannot be read. SourcePath returns the file name passed
    /// in, which is null for the parameterless constructor.
    /// </summary>
    public class StreamLoadException : Exception
    {
      private string sourcePath;

      public StreamLoadException(string m, string path)
        : base(m)
      {
        this.sourcePath = path;
      }

      public string SourcePath()
      {
        return this.sourcePath;
      }

      public StreamLoadException()
      {
      }
    }

    /// <summary>
    /// Carries structural errors: a wrong DOS or PE signature, too few data directories, an RVA
    /// outside every section, an unknown body or clause format, and missing rows.
    /// </summary>
    public class BadImageException : Exception
    {
      public BadImageException(string m)
        : base(m)
      {
      }
    }

    /// <summary>
    /// Result of GetPInvokeInfo. The constants name the bits and masks tested in the ImplMap
    /// mapping flags, and the fields hold the decoded values.
    /// </summary>
    public class PInvokeInfo
    {
      public const int ValueNone = 0;
      public const int ValueNoMangle = 1;
      public const int ValueAnsi = 2;
      public const int ValueUnicode = 4;
      public const int ValueAuto = 6;
      public const int ValueCharSetMask = 6;
      public const int ValueWinapi = 256;
      public const int ValueCdecl = 512;
      public const int ValueStdCall = 768;
      public const int ValueThisCall = 1024;
      public const int ValueFastCall = 1280;
      public const int ValueCallConvMask = 1792;
      public const int ValueSupportsLastError = 64;
      public string ImportName;
      public string ModuleName;
      public bool SupportsLastError;
      public bool NoMangle;
      public System.Runtime.InteropServices.CallingConvention CallConv;
      public System.Runtime.InteropServices.CharSet CharacterSet;

      /// <summary>
      /// fref becomes SupportsLastError and fno_mangle becomes NoMangle; the other arguments are
      /// stored unchanged.
      /// </summary>
      public PInvokeInfo(string importName, string moduleName, System.Runtime.InteropServices.CallingConvention cc, System.Runtime.InteropServices.CharSet cs, bool fref, bool fno_mangle)
      {
        this.ImportName = importName;
        this.ModuleName = moduleName;
        this.CallConv = cc;
        this.CharacterSet = cs;
        this.SupportsLastError = fref;
        this.NoMangle = fno_mangle;
      }
    }

    /// <summary>
    /// Measures a raw method body by walking its header and data sections without parsing clauses,
    /// so that ReadBody can copy exactly the bytes the body spans.
    /// </summary>
    internal class MethodBodyReader
    {
      /// <summary>
      /// Aligns the stream with AlignmentHelper.Align to a 4-byte boundary, then reads a one-byte
      /// flag and three size bytes. It advances by size bytes past those four. When flag bit 8 is
      /// set, it skips the next section the same way.
      /// </summary>
      internal static void SkipSection(BinaryReader br)
      {
        br.BaseStream.Position = (long) AlignmentHelper.Align((uint) br.BaseStream.Position, 4U);
        byte flags = br.ReadByte();
        byte[] sizeBytes = br.ReadBytes(3);
        int size;
        if (((int) flags & 64) == 0)
        {
          size = (int) sizeBytes[0];
          // With bit 1 set, the small size is cut down to whole 12-byte clauses. Example: size 28
          // becomes 12 * 2 = 24.
          if (((int) flags & 1) != 0)
            size = 12 * (size / 12);
        }
        else
        {
          // Bit 64 selects the three-byte size. Example: bytes 0x30, 0x00, 0x00 give 48. With bit
          // 1 set, the size is cut to a multiple of 24.
          size = (int) sizeBytes[2] << 12 | (int) sizeBytes[1] << 8 | (int) sizeBytes[0];
          if (((int) flags & 1) != 0)
            size = 24 * (size / 24);
        }
        br.BaseStream.Position += (long) size;
        if (((int) flags & 8) == 0)
          return;
        PeFile.MethodBodyReader.SkipSection(br);
      }

      /// <summary>
      /// Returns a copy of the body from its first header byte through the end of its code and any
      /// sections, aligned to a 4-byte file position. The stream is left just after the copied
      /// bytes. tok is used only in the error text for an unrecognised format.
      /// </summary>
      public static byte[] ReadBody(BinaryReader br, int tok)
      {
        long position = br.BaseStream.Position;
        byte flags = br.ReadByte();
        // Tiny form: the upper six bits of the flag byte are the code size. Example: flags 0x1A
        // gives 6 code bytes. A body starting at offset 0x100 then ends at 0x107, which aligns to
        // 0x108, so 8 bytes are returned.
        if (((int) flags & 3) == 2)
        {
          int codeSize = (int) flags >> 2;
          br.BaseStream.Position += (long) codeSize;
          br.BaseStream.Position = (long) AlignmentHelper.Align((uint) br.BaseStream.Position, 4U);
          int length = (int) (br.BaseStream.Position - position);
          br.BaseStream.Position = position;
          return br.ReadBytes(length);
        }
        // Any format value other than 2 or 3 throws BadImageException, with tok formatted in hex
        // after a StringTable prefix.
        if (((int) flags & 3) != 3)
          throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidMethodHeader, (object) ((string) StringTable.MethodTokenPrefix() + tok.ToString((string) StringTable.HexFormat()))));
        // headerFlags keeps the first byte and places the low four bits of the second byte above
        // it as bits 8 to 11. Bit 8 of that value marks more sections.
        int secondByte = (int) br.ReadByte();
        ushort headerFlags = (ushort) ((int) flags | (secondByte & 15) << 8);
        br.ReadUInt16();
        int fatCodeSize = br.ReadInt32();
        // A code size that reaches or passes the end of the stream counts as zero. Zero or
        // negative sizes return an empty array, leaving the stream just after the size field.
        if (fatCodeSize >= br.BaseStream.Length - br.BaseStream.Position)
          fatCodeSize = 0;
        if (fatCodeSize <= 0)
          return new byte[0];
        br.ReadInt32();
        br.BaseStream.Position += (long) fatCodeSize;
        // Data sections follow the code. SkipSection aligns the stream before reading each section
        // header.
        if (((int) headerFlags & 8) != 0)
          PeFile.MethodBodyReader.SkipSection(br);
        br.BaseStream.Position = (long) AlignmentHelper.Align((uint) br.BaseStream.Position, 4U);
        int totalLength = (int) (br.BaseStream.Position - position);
        br.BaseStream.Position = position;
        return br.ReadBytes(totalLength);
      }
    }

    public partial class MethodHeader
    {
      /// <summary>
      /// Empty until a body with a positive code size is read, so a fat body whose size is rejected
      /// has no code.
      /// </summary>
      private byte[] code = new byte[0];
      /// <summary>
      /// File offset of the first code byte, or -1 when no code was read.
      /// </summary>
      private int codeOffset = -1;
      /// <summary>
      /// Fixed at 8 for tiny headers, which carry no stack field; read from the header for fat
      /// ones.
      /// </summary>
      private ushort maxStack;
      /// <summary>
      /// Stays zero for tiny headers and for fat headers rejected before the token is reached.
      /// </summary>
      private int localSignatureToken;
      /// <summary>
      /// Head of the chained data sections. It is built only when the fat header sets
      /// MoreSectionsFlag (8).
      /// </summary>
      private PeFile.MethodHeader.ExtraDataSection extraSection;

      /// <summary>
      /// Parses a header at the reader's current position and leaves the reader after the code and
      /// any sections. Throws BadImageException with the method's name and token when the format
      /// bits are neither tiny nor fat.
      /// </summary>
      public MethodHeader(MethodEntity method, BinaryReader br)
      {
        byte flags = br.ReadByte();
        if (((int) flags & 3) == 2)
        {
          this.maxStack = (ushort) 8;
          int codeSize = (int) flags >> 2;
          this.codeOffset = (int) br.BaseStream.Position;
          this.code = br.ReadBytes(codeSize);
        }
        else
        {
          if (((int) flags & 3) != 3)
            throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidMethodBody, (object) method.Name(), (object) method.MetadataToken()));
          int secondByte = (int) br.ReadByte();
          ushort headerFlags = (ushort) ((int) flags | (secondByte & 15) << 8);
          this.maxStack = br.ReadUInt16();
          int length = br.ReadInt32();
          // Same bounds rule as ReadBody: a size reaching the end of the stream, or one that is
          // not positive, leaves the header with no code, token or sections.
          if (length >= br.BaseStream.Length - br.BaseStream.Position)
            length = 0;
          if (length <= 0)
            return;
          this.localSignatureToken = br.ReadInt32();
          this.codeOffset = (int) br.BaseStream.Position;
          this.code = br.ReadBytes(length);
          if (((int) headerFlags & 8) == 0)
            return;
          this.extraSection = new PeFile.MethodHeader.ExtraDataSection(br);
        }
      }

      /// <summary>
      /// One data section after a fat method body, parsed into exception clauses. The constructor
      /// builds the rest of the chain recursively while the flag byte has bit 128 set.
      /// </summary>
      [ComVisible(false)]
      public class ExtraDataSection
      {
        private PeFile.MethodHeader.ExtraDataSection next;
        /// <summary>
        /// Starts as an empty array, so Clauses never returns null, even for a skipped section.
        /// </summary>
        private PeFile.ExceptionClause[] clauses = new PeFile.ExceptionClause[0];

        public ExtraDataSection(BinaryReader br)
        {
          // Rounds the position up to a 4-byte boundary by hand. Example: position 13 leaves a
          // remainder of 1, so the stream moves 3 bytes to 16.
          if (br.BaseStream.Position % 4L != 0L)
            br.BaseStream.Position += 4L - br.BaseStream.Position % 4L;
          byte flags = br.ReadByte();
          // Small form: one size byte, then two padding bytes. Clauses are counted as size / 12,
          // so size 28 yields 2 clauses and the remainder is dropped.
          if (((int) flags & 64) == 0)
          {
            byte size = br.ReadByte();
            br.ReadBytes(2);
            this.clauses = new PeFile.ExceptionClause[(int) size / 12];
            for (int index = 0; index < this.clauses.Length; ++index)
            {
              this.clauses[index] = new PeFile.ExceptionClause();
              // A small clause is 12 bytes: 2-byte flags, 2-byte try offset, 1-byte try length,
              // 2-byte handler offset, 1-byte handler length and a 4-byte token or filter.
              this.clauses[index].Flags = (int) br.ReadInt16();
              this.clauses[index].TryOffset = (int) br.ReadInt16();
              this.clauses[index].TryLength = (int) br.ReadByte();
              this.clauses[index].HandlerOffset = (int) br.ReadInt16();
              this.clauses[index].HandlerLength = (int) br.ReadByte();
              this.clauses[index].ClassTokenOrFilter = br.ReadInt32();
            }
          }
          else
          {
            byte[] sizeBytes = br.ReadBytes(3);
            // Uses the same three-byte size layout as SkipSection. Fat clauses are six 4-byte
            // fields, 24 bytes each, so size 52 gives 2 clauses.
            int size = (int) sizeBytes[2] << 12 | (int) sizeBytes[1] << 8 | (int) sizeBytes[0];
            if (((int) flags & 1) == 0)
            {
              // A fat section without bit 1 is skipped by its size and leaves clauses empty.
              br.ReadBytes(size);
            }
            else
            {
              this.clauses = new PeFile.ExceptionClause[size / 24];
              for (int index = 0; index < this.clauses.Length; ++index)
              {
                this.clauses[index] = new PeFile.ExceptionClause();
                this.clauses[index].Flags = br.ReadInt32();
                this.clauses[index].TryOffset = br.ReadInt32();
                this.clauses[index].TryLength = br.ReadInt32();
                this.clauses[index].HandlerOffset = br.ReadInt32();
                this.clauses[index].HandlerLength = br.ReadInt32();
                this.clauses[index].ClassTokenOrFilter = br.ReadInt32();
              }
            }
          }
          // Bit 128 links another section, which is read right after this one from the current
          // position.
          if (((int) flags & 128) == 0)
            return;
          this.next = new PeFile.MethodHeader.ExtraDataSection(br);
        }

        public PeFile.MethodHeader.ExtraDataSection Next()
        {
          return this.next;
        }

        public PeFile.ExceptionClause[] Clauses()
        {
          return this.clauses;
        }

        /// <summary>
        /// Names for the section flag bits. ExtraDataSection and SkipSection test the literal
        /// values instead.
        /// </summary>
        public struct SectionFlags
        {
          internal const ushort EHTable = 1;
          internal const ushort OptILTable = 2;
          internal const ushort FatFormat = 64;
          internal const ushort MoreSections = 128;
        }
      }

      /// <summary>
      /// FormatMask takes the low two bits of the first header byte. TinyFormat and FatFormatFlag
      /// are the only two values that MethodHeader and ReadBody accept.
      /// </summary>
      public struct MethodBodyFlags
      {
        internal const byte TinyFormat = 2;
        internal const byte FatFormatFlag = 3;
        internal const byte FormatMask = 3;
      }

      /// <summary>
      /// Bits of the combined fat header flags. Of these, only MoreSectionsFlag is tested by the
      /// readers above.
      /// </summary>
      public struct MethodHeaderFlags
      {
        internal const ushort InitLocals = 16;
        internal const ushort MoreSectionsFlag = 8;
      }
    }

    /// <summary>
    /// Header data read once by the constructor. RvaToOffset maps RVAs to file offsets through
    /// Sections, and PeFile relies on it to find method bodies and the metadata directory.
    /// </summary>
    [ComVisible(false)]
    public class PeImage
    {
      /// <summary>
      /// Filled by PeFormat.Read. Cell1 is checked against the expected signature value, and Flags
      /// is used as the file offset of the PE signature.
      /// </summary>
      public PageLayout DosHeaderInfo;
      /// <summary>
      /// File offset of the import directory; it stays zero when the image has none.
      /// </summary>
      public long DataOffset;
      public PeFile.PeImage.ImportDescriptor ImportTable;
      public PeFile.PeImage.SectionHeader[] Sections;
      public PeFile.PeImage.PdbHeader PdbInfo;
      public PeFile.PeImage.CoffHeader FileHeader;
      public PeFile.PeImage.OptionalHeader NtHeaders;
      public PeFile.PeImage.DataRange ExportRange;
      public PeFile.PeImage.DataRange ImportRange;
      public PeFile.PeImage.DataRange ResourceRange;
      public PeFile.PeImage.DataRange ExceptionRange;
      public PeFile.PeImage.DataRange CertificateRange;
      public PeFile.PeImage.DataRange BaseRelocRange;
      public PeFile.PeImage.DataRange DebugRange;
      public PeFile.PeImage.DataRange ArchitectureRange;
      public PeFile.PeImage.DataRange GlobalPtrRange;
      public PeFile.PeImage.DataRange TlsRange;
      public PeFile.PeImage.DataRange LoadConfigRange;
      public PeFile.PeImage.DataRange BoundImportRange;
      public PeFile.PeImage.DataRange ImportAddressRange;
      public PeFile.PeImage.DataRange DelayImportRange;
      public PeFile.PeImage.DataRange ComRange;
      public PeFile.PeImage.DataRange ReservedRange;
      /// <summary>
      /// The data directories in the order read: 15 entries, or 16 when the header declares more
      /// than 15.
      /// </summary>
      public ArrayList DirectoryList;
      public int SymbolCount;
      /// <summary>
      /// Stream position just after the last range read from the ComRange header.
      /// </summary>
      public int PdbEnd;
      public int SymbolTableOffset;
      /// <summary>
      /// Set by probing the bytes that lie between the end of the section table and the first
      /// section's data.
      /// </summary>
      internal bool HasStrongNameSignature;

      public int GetImageSize()
      {
        return (int) this.NtHeaders.SizeOfImage;
      }

      public bool IsStrongNamed()
      {
        return this.HasStrongNameSignature;
      }

      /// <summary>
      /// Reads the headers in sequence from the reader's position, which is the start of a freshly
      /// opened file. Throws BadImageException on a wrong DOS signature, a PE offset beyond the end
      /// of the stream, a wrong PE signature, or fewer than 15 data directories. Any failure while
      /// reading the ComRange header becomes a StreamLoadException.
      /// </summary>
      public PeImage(string file_name, BinaryReader br)
      {
        this.DirectoryList = new ArrayList();
        PeFormat.Read(br, ref this.DosHeaderInfo);
        // This check and the next one share the InvalidDosHeader message. The first covers the
        // signature cell, the second a PE offset that lies past the end of the stream.
        if ((int) this.DosHeaderInfo.Cell1 != 23117)
          throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidDosHeader, (object) file_name));
        if ((long) this.DosHeaderInfo.Flags > br.BaseStream.Length)
          throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidDosHeader, (object) file_name));
        br.BaseStream.Position = (long) this.DosHeaderInfo.Flags;
        if (br.ReadUInt32() != 17744U)
          throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidPeSignature, (object) file_name));
        this.FileHeader = new PeFile.PeImage.CoffHeader();
        this.FileHeader.Machine = br.ReadUInt16();
        this.FileHeader.NumberOfSections = br.ReadUInt16();
        this.FileHeader.TimeDateStamp = br.ReadUInt32();
        this.FileHeader.PointerToSymbolTable = br.ReadUInt32();
        this.FileHeader.NumberOfSymbols = br.ReadUInt32();
        this.FileHeader.SizeOfOptionalHeader = br.ReadUInt16();
        this.FileHeader.Characteristics = br.ReadUInt16();
        // End of the optional header as the COFF header declares it. The section table is read
        // from here, however many optional-header bytes were actually consumed.
        long fneof = br.BaseStream.Position + (long) this.FileHeader.SizeOfOptionalHeader;
        this.NtHeaders = new PeFile.PeImage.OptionalHeader();
        // File offset where the optional header begins, just after the 20-byte COFF header.
        this.NtHeaders.HeaderOffset = (int) br.BaseStream.Position;
        this.NtHeaders.Magic = br.ReadUInt16();
        this.NtHeaders.MajorLinkerVersion = (ushort) br.ReadByte();
        this.NtHeaders.MinorLinkerVersion = (ushort) br.ReadByte();
        this.NtHeaders.SizeOfCode = br.ReadUInt32();
        this.NtHeaders.SizeOfInitializedData = br.ReadUInt32();
        this.NtHeaders.SizeOfUninitializedData = br.ReadUInt32();
        this.NtHeaders.AddressOfEntryPoint = br.ReadUInt32();
        this.NtHeaders.BaseOfCode = br.ReadUInt32();
        // Position recorded after BaseOfCode, where the PE32 and PE32+ branches below begin to
        // read different widths.
        this.NtHeaders.DataPosition = br.BaseStream.Position;
        // IsPe32 reads NtHeaders.Magic, read just above. PE32 has BaseOfData and a 4-byte
        // ImageBase where PE32+ has an 8-byte ImageBase.
        if (this.IsPe32())
        {
          this.NtHeaders.BaseOfData = br.ReadUInt32();
          this.NtHeaders.ImageBase = (ulong) br.ReadUInt32();
        }
        else
          this.NtHeaders.ImageBase = br.ReadUInt64();
        this.NtHeaders.SectionAlignment = br.ReadUInt32();
        this.NtHeaders.FileAlignment = br.ReadUInt32();
        this.NtHeaders.MajorOsVersion = (uint) br.ReadUInt16();
        this.NtHeaders.MinorOsVersion = (uint) br.ReadUInt16();
        this.NtHeaders.MajorImageVersion = (uint) br.ReadUInt16();
        // Skips six bytes after MajorImageVersion. A UInt32 after Reserved2 is skipped as well.
        br.ReadBytes(6);
        this.NtHeaders.Reserved1 = br.ReadUInt32();
        this.NtHeaders.SizeOfImage = (ulong) br.ReadUInt32();
        this.NtHeaders.Reserved2 = br.ReadUInt32();
        br.ReadUInt32();
        // The symbol table pointer and count are copied from the COFF header, not read from the
        // stream.
        this.NtHeaders.SymbolTablePointer = this.FileHeader.PointerToSymbolTable;
        this.SymbolTableOffset = (int) this.NtHeaders.SymbolTablePointer;
        this.NtHeaders.NumberOfSymbols = this.FileHeader.NumberOfSymbols;
        this.SymbolCount = (int) this.NtHeaders.NumberOfSymbols;
        this.NtHeaders.Subsystem = br.ReadUInt16();
        this.NtHeaders.DllCharacteristics = br.ReadUInt16();
        // The four stack and heap sizes are 4 bytes each in PE32 and 8 in PE32+, so this part of
        // the header is 16 bytes longer in PE32+.
        this.NtHeaders.StackReserve = this.IsPe32() ? (ulong) br.ReadUInt32() : br.ReadUInt64();
        this.NtHeaders.StackCommit = this.IsPe32() ? (ulong) br.ReadUInt32() : br.ReadUInt64();
        this.NtHeaders.HeapReserve = this.IsPe32() ? (ulong) br.ReadUInt32() : br.ReadUInt64();
        this.NtHeaders.HeapCommit = this.IsPe32() ? (ulong) br.ReadUInt32() : br.ReadUInt64();
        this.NtHeaders.LoaderFlags = br.ReadUInt32();
        this.NtHeaders.NumberOfDataDirectories = br.ReadUInt32();
        // ComRange is the 15th directory, so a header declaring fewer than 15 directories throws.
        if (this.NtHeaders.NumberOfDataDirectories < 15U)
          throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidComHeader, (object) file_name));
        this.DirectoryList.Add((object) (this.ExportRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.ImportRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.ResourceRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.ExceptionRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.CertificateRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.BaseRelocRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.DebugRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.ArchitectureRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.GlobalPtrRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.TlsRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.LoadConfigRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.BoundImportRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.ImportAddressRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.DelayImportRange = this.ReadDataRange(br)));
        this.DirectoryList.Add((object) (this.ComRange = this.ReadDataRange(br)));
        // Only a 16th directory is read. Any further entries are passed over when the stream jumps
        // to fneof.
        if (this.NtHeaders.NumberOfDataDirectories > 15U)
          this.DirectoryList.Add((object) (this.ReservedRange = this.ReadDataRange(br)));
        br.BaseStream.Position = fneof;
        // One 40-byte SectionHeader is read in sequence for each section counted in the COFF
        // header.
        this.Sections = new PeFile.PeImage.SectionHeader[(int) this.FileHeader.NumberOfSections];
        for (int index = 0; index < this.Sections.Length; ++index)
          this.Sections[index] = new PeFile.PeImage.SectionHeader(br);
        // gap is the number of bytes between the end of the section table and the first section's
        // file offset. Only a positive gap is probed, with two bytes compared against PeFormat's
        // marker pair or one byte against its single marker. Example: a table ending at 0x1F8 with
        // data at 0x200 gives a gap of 8, so two bytes are compared.
        int gap = (int) (this.RvaToOffset((long) this.Sections[0].VirtualAddress) - br.BaseStream.Position);
        if (gap > 0)
        {
          byte first = br.ReadByte();
          if (gap > 1)
          {
            byte second = br.ReadByte();
            if ((int) first == PeFormat.MarkerFirst && (int) second == PeFormat.MarkerSecond)
              this.HasStrongNameSignature = true;
          }
          else if ((int) first == PeFormat.MarkerByte)
            this.HasStrongNameSignature = true;
        }
        if (this.ImportRange.Rva != 0)
          this.DataOffset = this.RvaToOffset((long) this.ImportRange.Rva);
        // Without a ComRange directory, PdbInfo keeps its default values, so HasPdbInfo is false
        // and PdbOffset returns 0.
        if (this.ComRange.Rva == 0)
          return;
        // Every failure in this block, including an RVA outside every section, is rethrown as
        // StreamLoadException carrying the file name.
        try
        {
          br.BaseStream.Position = this.RvaToOffset((long) this.ComRange.Rva);
          this.PdbInfo = new PeFile.PeImage.PdbHeader();
          this.PdbInfo.StartPosition = br.BaseStream.Position;
          this.PdbInfo.Signature2 = br.ReadInt32();
          this.PdbInfo.MajorVersion = br.ReadInt16();
          this.PdbInfo.MinorVersion = br.ReadInt16();
          // Offset marks where StreamsRange begins; PdbOffset later maps that range's RVA to a
          // file offset.
          this.PdbInfo.Offset = (int) br.BaseStream.Position;
          this.PdbInfo.StreamsRange = this.ReadDataRange(br);
          this.PdbInfo.Age = br.ReadInt32();
          this.PdbInfo.DataSize = br.ReadInt32();
          this.PdbInfo.StringsRange = this.ReadDataRange(br);
          this.PdbInfo.UserStringsRange = this.ReadDataRange(br);
          this.PdbInfo.GuidRange = this.ReadDataRange(br);
          this.PdbInfo.BlobRange = this.ReadDataRange(br);
          this.PdbInfo.PdbStreamRange = this.ReadDataRange(br);
          this.PdbInfo.TypeSystemRange = this.ReadDataRange(br);
          this.PdbEnd = (int) br.BaseStream.Position;
        }
        catch
        {
          throw new PeFile.StreamLoadException(string.Format((string) StringTable.ComHeaderReadErrorFormat(), (object) file_name), file_name);
        }
      }

      private bool IsPe32()
      {
        // The optional header's magic is 0x10B for PE32 and 0x20B for PE32+.
        return (int) this.NtHeaders.Magic == 267;
      }

      /// <summary>
      /// Consumes eight bytes, an RVA and then a size, and records the file position the pair was
      /// read from.
      /// </summary>
      private PeFile.PeImage.DataRange ReadDataRange(BinaryReader br)
      {
        return new PeFile.PeImage.DataRange() { Position = (int) br.BaseStream.Position, Rva = br.ReadInt32(), Size = br.ReadInt32() };
      }

      /// <summary>
      /// True only when the ComRange header was read from a nonzero position and its first field is
      /// positive.
      /// </summary>
      public bool HasPdbInfo()
      {
        if (this.PdbInfo.Signature2 > 0)
          return this.PdbInfo.StartPosition > 0L;
        return false;
      }

      /// <summary>
      /// Checks sections in order, and the first match wins. A section covers RVAs from
      /// VirtualAddress up to, but not including, VirtualAddress + SizeOfRawData. Example:
      /// VirtualAddress 0x2000, PointerToRawData 0x200 and RVA 0x2050 give offset 0x250. An RVA
      /// covered by no section throws RvaNotFound, including one past the raw data but within
      /// VirtualSize.
      /// </summary>
      public long RvaToOffset(long val)
      {
        for (int index = 0; index < this.Sections.Length; ++index)
        {
          if ((long) this.Sections[index].VirtualAddress <= val && (long) this.Sections[index].VirtualAddress + (long) this.Sections[index].SizeOfRawData > val)
            return (long) this.Sections[index].PointerToRawData + (val - (long) this.Sections[index].VirtualAddress);
        }
        throw new PeFile.BadImageException(PeFile.ErrorMessages.RvaNotFound);
      }

      /// <summary>
      /// Returns 0 when StreamsRange has no RVA. Load relies on that to skip building metadata.
      /// </summary>
      public long PdbOffset()
      {
        if (this.PdbInfo.StreamsRange.Rva == 0)
          return 0L;
        return this.RvaToOffset((long) this.PdbInfo.StreamsRange.Rva);
      }

      /// <summary>
      /// One 40-byte section table entry, read in order from the current position.
      /// </summary>
      public class SectionHeader
      {
        public string Name2;
        public int VirtualSize;
        public int VirtualAddress;
        public int SizeOfRawData;
        public int PointerToRawData;
        public long DataPosition;
        public int PointerToRelocations;
        public int PointerToLinenumbers;
        public int NumberOfRelocations;
        public int NumberOfLinenumbers;
        public int Characteristics;
        public int EndAddress;

        internal SectionHeader(BinaryReader br)
        {
          byte[] bytes = br.ReadBytes(8);
          // All eight name bytes are decoded, so names shorter than eight bytes keep trailing NUL
          // characters.
          this.Name2 = new System.Text.UTF8Encoding().GetString(bytes);
          // File offset of VirtualSize, the field just after the name.
          this.DataPosition = br.BaseStream.Position;
          this.VirtualSize = (int) br.ReadUInt32();
          this.VirtualAddress = (int) br.ReadUInt32();
          this.SizeOfRawData = (int) br.ReadUInt32();
          this.PointerToRawData = (int) br.ReadUInt32();
          this.PointerToRelocations = br.ReadInt32();
          this.PointerToLinenumbers = br.ReadInt32();
          this.NumberOfRelocations = (int) br.ReadInt16();
          this.NumberOfLinenumbers = (int) br.ReadInt16();
          this.Characteristics = (int) br.ReadUInt32();
          // Inclusive last virtual address. A zero VirtualSize gives VirtualAddress - 1.
          this.EndAddress = this.VirtualAddress + this.VirtualSize - 1;
        }
      }

      internal enum ImageFlags : ushort
      {
        Flag1 = 1,
        Flag2 = 2,
        Flag4 = 4,
        Flag8 = 8,
        Flag16 = 16,
        HighByteMask = 65280,
        Zero = 0,
        Flag256 = 256,
        Flag512 = 512,
        Flag1024 = 1024,
        Flag2048 = 2048,
        AllBits = 65535,
        Empty = 0,
        Option19 = 19,
        Option34404 = 34404,
        Option448 = 448,
        Option452 = 452,
        Option43620 = 43620,
        Option3772 = 3772,
        Option332 = 332,
        Option512 = 512,
        Option36929 = 36929,
        Option614 = 614,
        Option870 = 870,
        Option1126 = 1126,
        Option496 = 496,
        Option497 = 497,
        Option358 = 358,
        Option418 = 418,
        Option419 = 419,
        Option422 = 422,
        Option424 = 424,
        Option450 = 450,
        Option361 = 361,
      }

      internal enum HeaderFlags : ushort
      {
        Flag1 = 1,
        Flag2 = 2,
        Flag4 = 4,
        Flag8 = 8,
        Flag16 = 16,
        Flag32 = 32,
        Flag128 = 128,
        Flag256 = 256,
        Flag512 = 512,
        Flag1024 = 1024,
        Flag2048 = 2048,
        Flag4096 = 4096,
        Flag8192 = 8192,
        Flag16384 = 16384,
        Flag32768 = 32768,
      }

      /// <summary>
      /// Fields are filled in the order the constructor reads them, not the declaration order.
      /// ImageBase and the stack and heap sizes are wide enough for either width.
      /// </summary>
      public struct OptionalHeader
      {
        internal int HeaderOffset;
        internal ushort Magic;
        internal ulong ImageBase;
        internal uint SectionAlignment;
        internal uint FileAlignment;
        internal uint MajorOsVersion;
        internal uint MinorOsVersion;
        internal uint MajorImageVersion;
        internal ulong SizeOfImage;
        internal uint SymbolTablePointer;
        internal uint NumberOfSymbols;
        internal ushort MajorLinkerVersion;
        internal ushort MinorLinkerVersion;
        internal uint SizeOfCode;
        internal uint SizeOfInitializedData;
        internal uint SizeOfUninitializedData;
        internal uint AddressOfEntryPoint;
        internal uint BaseOfCode;
        internal uint BaseOfData;
        internal long DataPosition;
        internal uint Reserved1;
        internal uint Reserved2;
        internal ushort Subsystem;
        internal ushort DllCharacteristics;
        internal ulong StackReserve;
        internal ulong StackCommit;
        internal ulong HeapReserve;
        internal ulong HeapCommit;
        internal uint LoaderFlags;
        internal uint NumberOfDataDirectories;
      }

      [Flags]
      internal enum SectionCharacteristics : uint
      {
        MemoryRead = 1073741824,
        MemoryWrite = 2147483648,
        MemoryDiscardable = 33554432,
        InitializedData = 64,
        UninitializedData = 128,
        Code = 32,
        MemoryExecute = 536870912,
      }

      public struct ImportDescriptor
      {
        public int OriginalFirstThunk;
        public int TimeDateStamp;
        public int ForwarderChain;
        public int NameRva;
        public int FirstThunk;
      }

      public struct DebugDirectory
      {
        public int Characteristics;
        public int TimeDateStamp;
        public short MajorVersion;
        public short MinorVersion;
        public short Type;
        public short SizeOfData;
      }

      /// <summary>
      /// Position is the file offset of the RVA and size pair itself, which allows the entry to be
      /// located again in the file.
      /// </summary>
      public struct DataRange
      {
        public int Rva;
        public int Size;
        public int Position;
      }

      /// <summary>
      /// Read field by field right after the PE signature, 20 bytes in all.
      /// </summary>
      public struct CoffHeader
      {
        internal ushort Machine;
        internal ushort NumberOfSections;
        internal uint TimeDateStamp;
        internal uint PointerToSymbolTable;
        internal uint NumberOfSymbols;
        internal ushort SizeOfOptionalHeader;
        internal ushort Characteristics;
      }

      /// <summary>
      /// Filled from the header at ComRange. StartPosition stays 0 when that directory is absent,
      /// which HasPdbInfo treats as no header.
      /// </summary>
      public struct PdbHeader
      {
        public long StartPosition;
        public int Signature2;
        public short MajorVersion;
        public short MinorVersion;
        public int Offset;
        public PeFile.PeImage.DataRange StreamsRange;
        public int Age;
        public int DataSize;
        public PeFile.PeImage.DataRange TablesRange;
        public PeFile.PeImage.DataRange StringsRange;
        public PeFile.PeImage.DataRange UserStringsRange;
        public PeFile.PeImage.DataRange GuidRange;
        public PeFile.PeImage.DataRange BlobRange;
        public PeFile.PeImage.DataRange PdbStreamRange;
        public PeFile.PeImage.DataRange TypeSystemRange;
      }
    }

    /// <summary>
    /// Message texts fetched from StringTable when the class is first used. Several are format
    /// strings whose placeholders receive a file name, a method name, a token or an index.
    /// </summary>
    [ComVisible(false)]
    public class ErrorMessages
    {
      public static string RvaNotFound = (string) StringTable.RvaNotFoundText();
      public static string InvalidComHeader = (string) StringTable.InvalidComHeaderText();
      public static string InvalidDosHeader = (string) StringTable.InvalidDosHeaderText();
      public static string InvalidPeSignature = (string) StringTable.InvalidPeSignatureText();
      public static string InvalidMethodHeader = (string) StringTable.InvalidMethodHeaderText();
      public static string InvalidMethodBody = (string) StringTable.InvalidMethodBodyText();
      public static string Message07 = (string) StringTable.Message07Text();
      public static string InvalidParameter = (string) StringTable.InvalidParameterText();
      public static string Message09 = (string) StringTable.Message09Text();
      public static string Message10 = (string) StringTable.Message10Text();
      public static string Message11 = (string) StringTable.Message11Text();
      public static string Message12 = (string) StringTable.Message12Text();
      public static string Message13 = (string) StringTable.Message13Text();
      public static string Message14 = (string) StringTable.Message14Text();
      public static string Message15 = (string) StringTable.Message15Text();
      public static string Message16 = (string) StringTable.Message16Text();
      public static string Message17 = (string) StringTable.Message17Text();
      public static string Message18 = (string) StringTable.Message18Text();
      public static string Message19 = (string) StringTable.Message19Text();
      public static string Message20 = (string) StringTable.Message20Text();
      public static string Message21 = (string) StringTable.Message21Text();
      public static string Message22 = (string) StringTable.Message22Text();
      public static string Message23 = (string) StringTable.Message23Text();
      public static string Message24 = (string) StringTable.Message24Text();
      public static string Message25 = (string) StringTable.Message25Text();
      public static string Message26 = (string) StringTable.Message26Text();
      public static string Message27 = (string) StringTable.Message27Text();
      public static string Message28 = (string) StringTable.Message28Text();
      public static string Message29 = (string) StringTable.Message29Text();
      public static string Message30 = (string) StringTable.Message30Text();
      public static string Message31 = (string) StringTable.Message31Text();
      public static string Message32 = (string) StringTable.Message32Text();
      public static string Message33 = (string) StringTable.Message33Text();
      public static string Message34 = (string) StringTable.Message34Text();
      public static string MissingBlobRow = (string) StringTable.MissingBlobRowText();
      public static string Message36 = (string) StringTable.Message36Text();
      public static string Message37 = (string) StringTable.Message37Text();
      public static string Message38 = (string) StringTable.Message38Text();
      public static string Message39 = (string) StringTable.Message39Text();
      public static string Message40 = (string) StringTable.Message40Text();
      public static string Message41 = (string) StringTable.Message41Text();
      public static string Message42 = (string) StringTable.Message42Text();
      public static string Message43 = (string) StringTable.Message43Text();
      public static string Message44 = (string) StringTable.Message44Text();
      public static string Message45 = (string) StringTable.Message45Text();
      public static string Message46 = (string) StringTable.Message46Text();
      public static string Message47 = (string) StringTable.Message47Text();
      public static string Message48 = (string) StringTable.Message48Text();
      public static string Message49 = (string) StringTable.Message49Text();
      public static string Message50 = (string) StringTable.Message50Text();
      public static string Message51 = (string) StringTable.Message51Text();
      public static string Message52 = (string) StringTable.Message52Text();
      public static string Message53 = (string) StringTable.Message53Text();
      public static string Message54 = (string) StringTable.Message54Text();
      public static string MissingRow = (string) StringTable.MissingRowText();
      public static string Message56 = (string) StringTable.Message56Text();
      public static string Message57 = (string) StringTable.Message57Text();
      public static string Message58 = (string) StringTable.Message58Text();
      public static string Message59 = (string) StringTable.Message59Text();
      public static string Message60 = (string) StringTable.Message60Text();
      public static string Message61 = (string) StringTable.Message61Text();
      public static string Message62 = (string) StringTable.Message62Text();
      public static string Message63 = (string) StringTable.Message63Text();
      public static string MissingTableStream = (string) StringTable.MissingTableStreamText();
      public static string Message65 = (string) StringTable.Message65Text();
      public static string Message66 = (string) StringTable.Message66Text();
      public static string Message67 = (string) StringTable.Message67Text();
      public static string Message68 = (string) StringTable.Message68Text();
    }

    [ComVisible(false)]
    public partial class StreamEntry
    {
      /// <summary>
      /// Returns -1 until StartOffset has been assigned.
      /// </summary>
      public long StartPosition()
      {
                    return this.StartOffset;
      }
            /// <summary>
            /// Both offsets and Index start at -1. ReadTables treats an EndOffset of 0 on the
            /// Tables entry as a missing stream.
            /// </summary>
            internal long StartOffset = -1L;
            internal long EndOffset = -1L;
            internal int Index = -1;
      internal string Name3;
      internal uint DataLength;
      internal uint DataOffset;
      internal PeFile.StreamIndex Stream;
      internal bool HasFlag;

      /// <summary>
      /// Casts the unsigned length to int, so a value above int.MaxValue comes back negative.
      /// </summary>
      public int Length()
      {
        return (int) this.DataLength;
      }

      public void SetLength(int i)
      {
        this.DataLength = (uint) i;
      }

      public StreamEntry()
      {
      }

      public StreamEntry(PeFile.StreamIndex type)
      {
        this.Stream = type;
      }
    }

    [ComVisible(false)]
    public partial class MetadataRoot
    {
      internal long RootOffset;
      internal long RootLength;
      internal long Padding;
      internal uint Signature3;
      internal ushort MajorVersion;
      internal ushort MinorVersion;
      internal string VersionTextCache;
      internal ushort Reserved;
      internal ushort Flags;
      public int StreamCount;
      public byte[] VersionBytes;

      /// <summary>
      /// Returns the live list rather than a copy, so changes made by callers show up in the root.
      /// </summary>
      public ArrayList Streams()
      {
        return this.StreamList;
      }

      public long Offset()
      {
        return this.RootOffset;
      }

      /// <summary>
      /// Decodes VersionBytes as ASCII on first use and caches the result. Zero bytes in the array
      /// become NUL characters in the text.
      /// </summary>
      internal string VersionText()
      {
        if (this.VersionTextCache == null)
          this.VersionTextCache = System.Text.Encoding.ASCII.GetString(this.VersionBytes);
        return this.VersionTextCache;
      }

      internal ArrayList StreamList = new ArrayList();
    }

    /// <summary>
    /// Reads NUL-terminated UTF-8 strings from the Strings stream through the owning PeFile's
    /// shared reader. Each decoded index is cached in a Hashtable.
    /// </summary>
    [ComVisible(false)]
    public class StringHeap : IDisposable
    {
      private BinaryReader reader;
      /// <summary>
      /// start and end stay -1 when the image has no Strings stream; GetString then returns null
      /// for every index.
      /// </summary>
      private long start;
      private long end;
      private Hashtable cache;

      /// <summary>
      /// Takes the reader from the owning PeFile. Every lookup therefore moves that shared reader's
      /// position.
      /// </summary>
      internal StringHeap(PeFile.MetadataReader mp)
      {
        this.start = -1L;
        this.end = -1L;
        this.cache = new Hashtable();
        this.reader = mp.Owner.GetReader();
        PeFile.StreamEntry entry = mp.GetRoot().GetStream(PeFile.StreamIndex.Strings);
        if (entry == null)
          return;
        this.start = entry.DataStart();
        this.end = this.start + (long) entry.Length();
      }

      /// <summary>
      /// Scans forward from the current position to a zero byte or the end of the heap. It then
      /// rewinds and reads only the bytes before the zero. Example: bytes 'A', 'B', 0 give a count
      /// of 2 and return two bytes, leaving the stream on the zero.
      /// </summary>
      private byte[] ReadEntryBytes()
      {
        long position = this.reader.BaseStream.Position;
        int count = 0;
        while (this.reader.BaseStream.Position < this.end)
        {
          if ((int) this.reader.ReadByte() == 0)
            break;
          ++count;
        }
        this.reader.BaseStream.Position = position;
        return this.reader.ReadBytes(count);
      }

      public static byte[] EncodeUtf8(string str)
      {
        if (str != null)
          return System.Text.Encoding.UTF8.GetBytes(str);
        return (byte[]) null;
      }

      /// <summary>
      /// Null stays null, an empty array gives an empty string, and an array that starts with a
      /// zero byte gives null. Everything else is decoded as UTF-8.
      /// </summary>
      public static string DecodeUtf8(byte[] arr)
      {
        if (arr == null)
          return (string) null;
        if (arr.Length == 0)
          return string.Empty;
        if ((int) arr[0] == 0)
          return (string) null;
        return System.Text.Encoding.UTF8.GetString(arr);
      }

      /// <summary>
      /// Checks the cache first, under a lock on the heap, and otherwise seeks the shared reader to
      /// start + idx and decodes one entry. An index at or past the heap end returns StringTable's
      /// prefix followed by the formatted index, which is not cached. A null result is stored but
      /// reads back like a missing key, so the next call decodes it again.
      /// </summary>
      public string GetString(int idx)
      {
        lock (this)
        {
          object obj = this.cache[(object) idx];
          if (obj != null)
            return obj as string;
          // start > 0 rules out both the -1 of a missing stream and a stream at offset 0.
          if (this.reader != null && this.start > 0L)
          {
            long num = (long) idx + this.start;
            if (this.end > num)
            {
              this.reader.BaseStream.Position = num;
              string str = PeFile.StringHeap.DecodeUtf8(this.ReadEntryBytes());
              this.cache[(object) idx] = (object) str;
              return str;
            }
            return (string) StringTable.StringIndexPrefix() + idx.ToString((string) StringTable.StringIndexFormat());
          }
        }
        return (string) null;
      }

      /// <summary>
      /// Drops the reader reference without closing it, because the reader came from PeFile and
      /// PeFile closes it.
      /// </summary>
      public void Dispose()
      {
        this.reader = null;
        if (this.cache == null)
          return;
        this.cache.Clear();
        this.cache = null;
      }
    }

    /// <summary>
    /// Holds the 45 metadata tables, indexed by TableKind value, together with the table stream
    /// header that sets the heap index widths.
    /// </summary>
    public class TableSet : IDisposable
    {
      internal PeFile.MetadataReader.MetadataStreamHeader Header;
      internal PeFile.MetadataReader Owner;
      /// <summary>
      /// One slot per TableKind from ModuleDef (0) to GenericParamConstraint (44). InitTables fills
      /// the slots, and ReadTables skips any slot left null when it sets row counts.
      /// </summary>
      internal PeFile.MetadataReader.MetadataTable[] Tables = new PeFile.MetadataReader.MetadataTable[45];

      internal TableSet(PeFile.MetadataReader mp, PeFile.MetadataReader.MetadataStreamHeader header)
      {
        this.Header = header;
        this.Owner = mp;
      }

      public PeFile.MetadataReader.MetadataTable GetTable(int val)
      {
        lock (this)
        {
          // The high byte of a token selects the table, so 0x06000012 selects table 6. Indices of
          // 45 or more give null.
          int index = val >> 24;
          if (index >= this.Tables.Length)
            return (PeFile.MetadataReader.MetadataTable) null;
          return this.Tables[index];
        }
      }

      /// <summary>
      /// Kinds of 45 and above, such as the coded-token kinds, return null instead of throwing.
      /// </summary>
      public PeFile.MetadataReader.MetadataTable GetTable(PeFile.MetadataReader.TableKind mtt)
      {
        lock (this)
        {
          int index = (int) mtt;
          if (index >= this.Tables.Length)
            return (PeFile.MetadataReader.MetadataTable) null;
          return this.Tables[index];
        }
      }

      /// <summary>
      /// Returns null for -1, for an unknown table, for a row index that GetRowIndex reports as -1,
      /// and for a row at or past the table's row count.
      /// </summary>
      public PeFile.MetadataReader.TableRow FindRow(int val)
      {
        lock (this)
        {
          if (val == -1)
            return (PeFile.MetadataReader.TableRow) null;
          PeFile.MetadataReader.MetadataTable table = this.GetTable(val);
          if (table == null)
            return (PeFile.MetadataReader.TableRow) null;
          int num = PeFile.MetadataReader.GetRowIndex(val);
          if (num == -1)
            return (PeFile.MetadataReader.TableRow) null;
          if (num >= table.RowCount())
            return (PeFile.MetadataReader.TableRow) null;
          return table.RowAt(num);
        }
      }

      /// <summary>
      /// 24 bytes of stream header plus 4 for each table that has rows. Example: three non-empty
      /// tables give 24 + 12 = 36.
      /// </summary>
      internal int ComputeStreamsSize()
      {
        lock (this)
        {
          int num = 24;
          for (int index = 0; index < this.Tables.Length; ++index)
          {
            if (this.Tables[index].RowCount() > 0)
              num += 4;
          }
          return num;
        }
      }

      /// <summary>
      /// Bit 1 of HeapSizes widens string indices to 4 bytes, and bits 2 and 4 do the same for GUID
      /// and blob indices. Example: HeapSizes 5 gives 4-byte string and blob indices and 2-byte
      /// GUID indices.
      /// </summary>
      public int StringIndexSize()
      {
        if (((int) this.Header.HeapSizes & 1) == 0)
          return 2;
        return 4;
      }

      public int GuidIndexSize()
      {
        if (((int) this.Header.HeapSizes & 2) == 0)
          return 2;
        return 4;
      }

      public int BlobIndexSize()
      {
        if (((int) this.Header.HeapSizes & 4) == 0)
          return 2;
        return 4;
      }

      /// <summary>
      /// Disposes every table and then drops the array, so a second call returns at the first
      /// check.
      /// </summary>
      public void Dispose()
      {
        if (this.Tables == null || this.Tables.Length == 0)
          return;
        foreach (PeFile.MetadataReader.MetadataTable table in this.Tables)
          table.Dispose();
        this.Tables = (PeFile.MetadataReader.MetadataTable[]) null;
      }
    }

    public partial class MetadataReader : IDisposable
    {
      /// <summary>
      /// Built by ReadTables during construction; Dispose disposes it and sets it to null.
      /// </summary>
      internal PeFile.TableSet Tables;
      internal PeFile.MetadataReader.RowOrder LookupKind;
      private PeFile.StringHeap stringHeap;
      internal PeFile.MetadataRoot Root;
      internal PeFile Owner;
      /// <summary>
      /// Selects every field that OpCodes declares, public or not, static or instance, but none
      /// inherited.
      /// </summary>
      internal static System.Reflection.BindingFlags MemberFlags = System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
      public static int[] BitCounts = new int[33] { 0, 1, 1, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 };
      internal string Path = string.Empty;
      internal MetadataCache ColumnCache = new MetadataCache();
      private Hashtable lookupCache = new Hashtable();
      private static Hashtable schemaCache = null;
      /// <summary>
      /// Built on first use by OpCodeMap and shared by all readers in the process.
      /// </summary>
      internal static Hashtable OpCodeTable = null;
      private long firstOffset = -1L;
      private long secondOffset = -1L;
      private long thirdOffset = -1L;
      private static int defaultIndexSize = 2;

      /// <summary>
      /// Fills the shared table the first time it is requested; later calls return the same
      /// instance.
      /// </summary>
      internal static Hashtable OpCodeMap()
      {
        if (PeFile.MetadataReader.OpCodeTable == null)
        {
          PeFile.MetadataReader.OpCodeTable = new Hashtable();
          PeFile.MetadataReader.FillOpCodeMap(PeFile.MetadataReader.OpCodeTable);
        }
        return PeFile.MetadataReader.OpCodeTable;
      }

      /// <summary>
      /// Keys each OpCode by its Value cast to ushort, so the negative short of a two-byte opcode
      /// becomes its 0xFE-prefixed form. Example: Ceq's value 0xFE01 is stored under 65025, and Nop
      /// under 0.
      /// </summary>
      private static void FillOpCodeMap(Hashtable t)
      {
        foreach (FieldInfo fieldInfo in typeof (OpCodes).GetFields(PeFile.MetadataReader.MemberFlags))
        {
          if (fieldInfo.FieldType == typeof (System.Reflection.Emit.OpCode))
          {
            System.Reflection.Emit.OpCode opCode = (System.Reflection.Emit.OpCode) fieldInfo.GetValue((object) null);
            t[(object) (ushort) opCode.Value] = (object) (OpCode) opCode;
          }
        }
        // Each key here is 65024 (0xFE00) plus the opcode's second byte, the same form of key the
        // loop above computes.
        t[(object) (ushort) 65024] = (object) (OpCode) OpCodes.Arglist;
        t[(object) (ushort) 65025] = (object) (OpCode) OpCodes.Ceq;
        t[(object) (ushort) 65026] = (object) (OpCode) OpCodes.Cgt;
        t[(object) (ushort) 65027] = (object) (OpCode) OpCodes.Cgt_Un;
        t[(object) (ushort) 65028] = (object) (OpCode) OpCodes.Clt;
        t[(object) (ushort) 65029] = (object) (OpCode) OpCodes.Clt_Un;
        t[(object) (ushort) 65030] = (object) (OpCode) OpCodes.Ldftn;
        t[(object) (ushort) 65031] = (object) (OpCode) OpCodes.Ldvirtftn;
        t[(object) (ushort) 65033] = (object) (OpCode) OpCodes.Ldarg;
        t[(object) (ushort) 65034] = (object) (OpCode) OpCodes.Ldarga;
        t[(object) (ushort) 65035] = (object) (OpCode) OpCodes.Starg;
        t[(object) (ushort) 65036] = (object) (OpCode) OpCodes.Ldloc;
        t[(object) (ushort) 65037] = (object) (OpCode) OpCodes.Ldloca;
        t[(object) (ushort) 65038] = (object) (OpCode) OpCodes.Stloc;
        t[(object) (ushort) 65039] = (object) (OpCode) OpCodes.Localloc;
        t[(object) (ushort) 65041] = (object) (OpCode) OpCodes.Endfilter;
        t[(object) (ushort) 65042] = (object) (OpCode) OpCodes.Unaligned;
        t[(object) (ushort) 65043] = (object) (OpCode) OpCodes.Volatile;
        t[(object) (ushort) 65044] = (object) (OpCode) OpCodes.Tailcall;
        t[(object) (ushort) 65045] = (object) (OpCode) OpCodes.Initobj;
        t[(object) (ushort) 65046] = (object) (OpCode) OpCodes.Constrained;
        t[(object) (ushort) 65047] = (object) (OpCode) OpCodes.Cpblk;
        t[(object) (ushort) 65048] = (object) (OpCode) OpCodes.Initblk;
        t[(object) (ushort) 65050] = (object) (OpCode) OpCodes.Rethrow;
        t[(object) (ushort) 65052] = (object) (OpCode) OpCodes.Sizeof;
        t[(object) (ushort) 65053] = (object) (OpCode) OpCodes.Refanytype;
        t[(object) (ushort) 65054] = (object) (OpCode) OpCodes.Readonly;
      }

      public string FilePath()
      {
                return this.Path;
      }

      public MetadataCache Cache()
      {
                return this.ColumnCache;
      }

      public event PeFile.MetadataReader.AssemblyResolveHandler AssemblyResolve;

      /// <summary>
      /// The order is fixed. ReadTables looks up the Tables stream entry in Root, so the root and
      /// its stream headers must be read first, all through the owner's shared reader.
      /// </summary>
      public MetadataReader(string fileName, PeFile mp)
      {
        this.Owner = mp;
        this.Path = fileName;
        BinaryReader br = this.Owner.GetReader();
        this.Root = this.ReadRoot(br);
        this.ReadStreamHeaders(br, this.Root);
        this.ReadTables();
      }

      /// <summary>
      /// True for every kind up to CodedTokenMax (95). That range takes in None and the coded-token
      /// kinds, not only the 45 tables.
      /// </summary>
      public static bool IsTableKind(PeFile.MetadataReader.TableKind m)
      {
        return (int) m <= 95;
      }

      /// <summary>
      /// True for 96 through 100. That range covers UInt16 and UInt32 but not String, Blob or Guid.
      /// </summary>
      public static bool IsPrimitiveKind(PeFile.MetadataReader.TableKind m)
      {
        return (int) m < 101 && (int) m > 95;
      }

      /// <summary>
      /// Runs under a lock on the reader. It reads the table stream header, creates the TableSet,
      /// sets each table's row count and loads the rows of every table in index order.
      /// </summary>
      private void ReadTables()
      {
        lock (this)
        {
          // An EndOffset of 0 on the Tables stream entry is treated as a missing table stream and
          // throws MissingTableStream.
          if (this.Root.GetStream(PeFile.StreamIndex.Tables).EndOffset == 0L)
            throw new PeFile.BadImageException(PeFile.ErrorMessages.MissingTableStream);
          BinaryReader br = this.Owner.GetReader();
          br.BaseStream.Position = this.Root.GetStream(PeFile.StreamIndex.Tables).EndOffset;
          PeFile.MetadataReader.MetadataStreamHeader header = new PeFile.MetadataReader.MetadataStreamHeader();
          // The stream header takes 24 bytes: a 4-byte signature, two version bytes, the heap-size
          // byte, a reserved byte, then the 64-bit valid and sorted masks.
          header.Signature4 = br.ReadUInt32();
          header.MajorVersion = br.ReadByte();
          header.MinorVersion = br.ReadByte();
          header.HeapSizes = br.ReadByte();
          header.Reserved = br.ReadByte();
          header.ValidMask = br.ReadUInt64();
          header.SortedMask = br.ReadUInt64();
          this.Tables = new PeFile.TableSet(this, header);
          PeFile.MetadataReader.InitTables(this, this.Tables);
          for (int index = 0; index < this.Tables.Tables.Length; ++index)
          {
            // A row count follows only for tables whose ValidMask bit is set, in table order.
            // Example: ValidMask 0x7 reads three counts, for tables 0, 1 and 2, and gives every
            // other table 0 rows.
            int rowCount = (header.ValidMask >> index & 1UL) == 0UL ? 0 : br.ReadInt32();
            if (this.Tables.Tables[index] != null)
              this.Tables.Tables[index].SetRowCount(rowCount);
          }
          int totalSize = 0;
          // The rows of all present tables follow the counts back to back. Tables must therefore
          // load in index order, each starting where the previous one ended.
          for (int index = 0; index < this.Tables.Tables.Length; ++index)
          {
            try
            {
              if (this.Tables.Tables[index] != null)
                this.Tables.Tables[index].Load(br, true);
            }
            catch (Exception ex)
            {
              // The failing table's kind and index, the inner message and the host's exception
              // details are formatted into the ParseException text.
              throw new PeFile.ParseException(string.Format((string) StringTable.TableReadErrorFormat(), new object[] { (object) this.Tables.Tables[index].Kind().ToString(), (object) index, (object) ex.Message, DiagnosticsHost.ExceptionInfo.GetDetails(ex) }));
            }
            totalSize += this.Tables.Tables[index].TotalSize();
          }
          // ExtraData is read after all rows, and only when HasExtraData accepts the heap-size
          // byte.
          if (this.HasExtraData(header.HeapSizes))
            header.ExtraData = br.ReadUInt32();
        }
      }

      private string Indent(int count)
      {
        return new string(' ', count);
      }

      /// <summary>
      /// Builds a display string for the row at token: name, a four-part version, culture and, when
      /// the blob value is nonzero, the public key in hex. Throws BadImageException with MissingRow
      /// when the token finds no row.
      /// </summary>
      private string FormatAssemblyReference(int token)
      {
        lock (this)
        {
          PeFile.MetadataReader.TableRow row = this.GetRow(token);
          if (row == null)
            throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.MissingRow, (object) PeFile.MetadataReader.FormatToken(token)));
          string text = string.Empty;
          text += row.GetCell((string) StringTable.NameColumn()).AsString();
          // Version parts are read through AsInt16, so values above 32767 print as negative
          // numbers.
          text = text + (string) StringTable.VersionPrefix() + row.GetCell((string) StringTable.MajorVersionColumn()).AsInt16().ToString() + (string) StringTable.VersionSeparator() + row.GetCell((string) StringTable.MinorVersionColumn()).AsInt16().ToString() + (string) StringTable.VersionSeparator() + row.GetCell((string) StringTable.BuildNumberColumn()).AsInt16().ToString() + (string) StringTable.VersionSeparator() + row.GetCell((string) StringTable.RevisionNumberColumn()).AsInt16().ToString();
          string culture = row.GetCell((string) StringTable.CultureColumn()).AsString();
          // A null or empty culture is replaced with StringTable's neutral culture text.
          if (culture == null || culture == string.Empty)
            culture = (string) StringTable.NeutralCulture();
          text = text + (string) StringTable.CulturePrefix() + culture;
          byte[] key = row.GetCell((string) StringTable.PublicKeyColumn()).AsBlob();
          // AsBlob returns null for a zero blob value, which leaves the key part out entirely. An
          // empty blob prints EmptyKeyText instead of hex digits.
          if (key != null)
          {
            string keyText = string.Empty;
            if (key.Length != 0)
            {
              foreach (byte value in key)
                keyText += value.ToString((string) StringTable.ByteHexFormat());
            }
            else
              keyText = (string) StringTable.EmptyKeyText();
            text = text + (string) StringTable.PublicKeyPrefix() + keyText;
          }
          return text;
        }
      }

      /// <summary>
      /// Throws BadImageException with MissingBlobRow and the formatted token when no row exists.
      /// Otherwise it returns the row's blob column, which is null when that column's value is
      /// zero.
      /// </summary>
      internal byte[] GetRowBlob(int asmref)
      {
        lock (this)
        {
          PeFile.MetadataReader.TableRow row = this.GetRow(asmref);
          if (row == null)
            throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.MissingBlobRow, (object) PeFile.MetadataReader.FormatToken(asmref)));
          return row.GetCell((string) StringTable.BlobColumn()).AsBlob();
        }
      }

      /// <summary>
      /// Decodes a compressed value: the low two bits pick a kind from the CodedToken schema entry,
      /// and the remaining bits minus one give the row. Example: 13 gives tag 1 and row (13
      /// &gt;&gt; 2) - 1 = 2. Returns -1 when no schema is registered or the row part is zero.
      /// </summary>
      internal static int ReadCodedToken(byte[] arr, ref int idx)
      {
        int value = PeFile.MetadataReader.ReadCompressedInt(arr, ref idx);
        PeFile.MetadataReader.TableKind[] kinds = (PeFile.MetadataReader.TableKind[]) PeFile.MetadataReader.TableSchemas()[(object) PeFile.MetadataReader.TableKind.CodedToken];
        if (kinds == null)
          return -1;
        PeFile.MetadataReader.TableKind m = kinds[value & 3];
        int row = (value >> 2) - 1;
        if (row < 0)
          return -1;
        return PeFile.MetadataReader.MakeToken(m, row);
      }

      /// <summary>
      /// Same decoding as the array overload, with the compressed value read from the stream.
      /// </summary>
      internal static int ReadCodedToken(BinaryReader br)
      {
        int value = PeFile.MetadataReader.ReadCompressedInt(br);
        PeFile.MetadataReader.TableKind[] kinds = (PeFile.MetadataReader.TableKind[]) PeFile.MetadataReader.TableSchemas()[(object) PeFile.MetadataReader.TableKind.CodedToken];
        if (kinds == null)
          return -1;
        PeFile.MetadataReader.TableKind m = kinds[value & 3];
        int row = (value >> 2) - 1;
        if (row < 0)
          return -1;
        return PeFile.MetadataReader.MakeToken(m, row);
      }

      /// <summary>
      /// Encodes in one, two or four big-endian bytes with the top bits as a length tag. Examples:
      /// 3 gives 0x03, 128 gives 0x80 0x80, 16383 gives 0xBF 0xFF and 16384 gives 0xC0 0x00 0x40
      /// 0x00. Values above 536870911 throw ArgumentException, and negative values take the first
      /// branch, keeping only their low byte.
      /// </summary>
      public static byte[] CompressUInt(int data)
      {
        if (data <= 127)
          return new byte[1]
          {
            (byte) (data & (int) byte.MaxValue)
          };
        if (data <= 16383)
          return new byte[2]
          {
            (byte) ((data >> 8) + 128),
            (byte) (data & (int) byte.MaxValue)
          };
        if (data <= 536870911)
          return new byte[4]
          {
            (byte) ((data >> 24) + 192),
            (byte) (data >> 16 & (int) byte.MaxValue),
            (byte) (data >> 8 & (int) byte.MaxValue),
            (byte) (data & (int) byte.MaxValue)
          };
        throw new ArgumentException((string) StringTable.CompressTooLargeMessage());
      }

      /// <summary>
      /// Compares the lengths first and then the bytes in order; null arguments throw.
      /// </summary>
      internal static bool BytesEqual(byte[] l, byte[] r)
      {
        if (l.Length != r.Length)
          return false;
        for (int index = 0; index < l.Length; ++index)
        {
          if ((int) l[index] != (int) r[index])
            return false;
        }
        return true;
      }

      /// <summary>
      /// An exact, case-sensitive comparison with StringTable's placeholder name.
      /// </summary>
      public static bool IsPlaceholder(string name)
      {
        return name == (string) StringTable.PlaceholderName();
      }

      /// <summary>
      /// Names that the runtime reserves for gaps in a vtable (ECMA-335 II.22.26).
      /// </summary>
      public static bool IsRuntimeName(string name)
      {
        return name != null && name.StartsWith("_VtblGap", StringComparison.Ordinal);
      }

      /// <summary>
      /// Names that edit-and-continue gives members it has deleted (ECMA-335 II.22).
      /// </summary>
      public static bool IsDeletedName(string name)
      {
        return name != null && name.StartsWith("_Deleted", StringComparison.Ordinal);
      }

      /// <summary>
      /// Locks the reader and then the table set, and delegates to FindRow.
      /// </summary>
      public PeFile.MetadataReader.TableRow GetRow(int val)
      {
        lock (this)
          return this.Tables.FindRow(val);
      }

      /// <summary>
      /// Disposes the string heap and the tables and drops Root. The shared reader is left for
      /// PeFile to close.
      /// </summary>
      public void Dispose()
      {
        if (this.stringHeap != null)
        {
          this.stringHeap.Dispose();
          this.stringHeap = null;
        }
        if (this.Tables != null)
        {
          this.Tables.Dispose();
          this.Tables = null;
        }
        this.Root = null;
      }

      public class SeededRandom : Random
      {
        public SeededRandom(int seed)
          : base(seed)
        {
        }
      }

      public partial class MetadataTable : IEnumerable, IDisposable
      {
        /// <summary>
        /// Starts at -1.
        /// </summary>
        internal long Offset = -1L;
        private PeFile.MetadataReader.TableKind tableKind;
        internal PeFile.MetadataReader.ColumnDef[] Columns;
        private PeFile.TableSet tableSet;
        internal PeFile.MetadataReader.TableRow[] Rows;
        private int rowSize;
        protected BinaryReader Reader;
        private string[] columnNames;
        private bool lazyLoad;
        /// <summary>
        /// Stays -1 when the four-argument constructor is used.
        /// </summary>
        private int rva = -1;

        /// <summary>
        /// Builds one ColumnDef for each entry of treff and names it from the same index of
        /// nameref, so nameref must be at least as long as treff.
        /// </summary>
        internal MetadataTable(PeFile.MetadataReader.TableKind t, PeFile.MetadataReader.TableKind[] treff, string[] nameref, PeFile.TableSet mpt)
        {
          this.tableKind = t;
          this.tableSet = mpt;
          this.columnNames = nameref;
          this.Columns = new PeFile.MetadataReader.ColumnDef[treff.Length];
          for (int index = 0; index < this.Columns.Length; ++index)
          {
            this.Columns[index] = new PeFile.MetadataReader.ColumnDef();
            this.Columns[index].Kind = treff[index];
            this.Columns[index].Name4 = nameref[index];
          }
        }

        internal MetadataTable(PeFile.MetadataReader.TableKind t, PeFile.MetadataReader.TableKind[] treff, string[] nameref, PeFile.TableSet mpt, int rva)
          : this(t, treff, nameref, mpt)
        {
          this.rva = rva;
        }

        /// <summary>
        /// EnsureLoaded consults this flag to decide whether to call LoadRows.
        /// </summary>
        internal void SetLazyLoad(bool virt)
        {
          lock (this)
            this.lazyLoad = virt;
        }

        /// <summary>
        /// Calls Load with false as its second argument, whereas ReadTables passes true.
        /// </summary>
        internal void ReadRows(BinaryReader br)
        {
          this.Load(br, false);
        }

        /// <summary>
        /// Row size is the sum of the widths that ColumnSize gives for each column's kind.
        /// </summary>
        private void ComputeRowSize()
        {
          this.rowSize = 0;
          foreach (PeFile.MetadataReader.ColumnDef column in this.Columns)
          {
            int size = this.ColumnSize(column.Kind);
            this.rowSize += size;
          }
        }

        /// <summary>
        /// The enumerator reads RowCount on every MoveNext, so a change to the row count during
        /// enumeration changes where it stops.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
          lock (this)
            return (IEnumerator) new PeFile.MetadataReader.MetadataTable.RowEnumerator(this);
        }

        /// <summary>
        /// RowSize times the number of rows. Example: 10 rows of 6 bytes give 60.
        /// </summary>
        internal int TotalSize()
        {
          return this.RowSize() * this.Rows.Length;
        }

        internal void ClearRows()
        {
          this.Rows = new PeFile.MetadataReader.TableRow[0];
        }

        /// <summary>
        /// Does nothing unless lazy loading was switched on with SetLazyLoad.
        /// </summary>
        internal void EnsureLoaded()
        {
          if (!this.lazyLoad)
            return;
          this.LoadRows();
        }

        /// <summary>
        /// The table kind, a StringTable separator, the current number of rows and a StringTable
        /// suffix.
        /// </summary>
        public override string ToString()
        {
          lock (this)
          {
            string kindText = this.tableKind.ToString();
            string separator = (string) StringTable.TableTextSeparator();
            int count = this.Rows.Length;
            string countText = count.ToString();
            string suffix = (string) StringTable.TableTextSuffix();
            return kindText + separator + countText + suffix;
          }
        }

        /// <summary>
        /// Clears the row array and then drops the reference to it.
        /// </summary>
        public void Dispose()
        {
          Array.Clear((Array) this.Rows, 0, this.Rows.Length);
          this.Rows = (PeFile.MetadataReader.TableRow[]) null;
        }

        /// <summary>
        /// Orders rows by the raw unsigned Value of one column, given by index. An index of -1 is
        /// rejected at construction with ArgumentException.
        /// </summary>
        internal class ColumnComparer : IComparer
        {
          private int column;

          internal ColumnComparer(int refCol)
          {
            this.column = refCol;
            if (refCol == -1)
              throw new ArgumentException((string) StringTable.GetText193(), (string) StringTable.GetText194());
          }

          public int Compare(object x, object y)
          {
            return (x as PeFile.MetadataReader.TableRow).GetCell(this.column).Value.CompareTo((y as PeFile.MetadataReader.TableRow).GetCell(this.column).Value);
          }
        }

        /// <summary>
        /// Starts before the first row, as IEnumerator requires. Current passes the position
        /// straight to RowAt without checking it.
        /// </summary>
        internal class RowEnumerator : IEnumerator
        {
          private PeFile.MetadataReader.MetadataTable table;
          private int position;

          public RowEnumerator(PeFile.MetadataReader.MetadataTable c)
          {
            this.table = c;
            this.Reset();
          }

          public void Reset()
          {
            this.position = -1;
          }

          public bool MoveNext()
          {
            ++this.position;
            return this.position < this.table.RowCount();
          }

          public object Current
          {
            get
            {
              return (object) this.table.RowAt(this.position);
            }
          }
        }
      }

      /// <summary>
      /// Holds a row's cells and its owning table. The constructor points each non-null cell back
      /// at this row.
      /// </summary>
      [ComVisible(false)]
      public class TableRow
      {
        private PeFile.MetadataReader.MetadataTable table;
        private PeFile.MetadataReader.Cell[] cells;

        internal void SetCell(int index, PeFile.MetadataReader.Cell val)
        {
          this.cells[index] = val;
        }

        /// <summary>
        /// Returns -1 for a row with no table; otherwise the table looks the row up.
        /// </summary>
        internal int RowIndex()
        {
          if (this.table == null)
            return -1;
          return this.table.IndexOfRow(this);
        }

        /// <summary>
        /// Finds the cell by reference, because Cell does not override Equals, and returns -1 when
        /// the cell is absent.
        /// </summary>
        internal int IndexOfCell(PeFile.MetadataReader.Cell val)
        {
          return Array.IndexOf<PeFile.MetadataReader.Cell>(this.cells, val);
        }

        public TableRow(PeFile.MetadataReader.Cell[] vals, PeFile.MetadataReader.MetadataTable cc)
        {
          this.cells = vals;
          foreach (PeFile.MetadataReader.Cell cell in vals)
          {
            if (cell != null)
              cell.OwnerRow = this;
          }
          this.table = cc;
        }

        public PeFile.MetadataReader.MetadataTable Table()
        {
                return this.table;
        }

        public PeFile.MetadataReader.Cell GetCell(int idx)
        {
          lock (this)
            return this.cells[idx];
        }

        /// <summary>
        /// Resolves the column by name through the table. An unknown name returns null instead of
        /// throwing.
        /// </summary>
        public PeFile.MetadataReader.Cell GetCell(string name)
        {
          int idx = this.table.IndexOfColumn(name);
          if (idx != -1)
            return this.GetCell(idx);
          return (PeFile.MetadataReader.Cell) null;
        }

        /// <summary>
        /// Formats each column by its kind: UInt16 and UInt32 as numbers, String, Guid and Blob
        /// through the heaps, and any other kind as a hex index.
        /// </summary>
        public override string ToString()
        {
          lock (this)
          {
            string text = this.table.Kind().ToString() + (string) StringTable.GetText195();
            PeFile.MetadataReader.ColumnDef[] columns = this.table.GetColumns();
            for (int index = 0; index < columns.Length; ++index)
            {
              text = text + columns[index].Name4 + (string) StringTable.GetText196();
              PeFile.MetadataReader.TableKind kind = columns[index].Kind;
              if (kind == PeFile.MetadataReader.TableKind.UInt16)
                text += this.GetCell(index).AsInt16().ToString();
              else if (kind == PeFile.MetadataReader.TableKind.UInt32)
                text += this.GetCell(index).AsInt32().ToString();
              else if (kind == PeFile.MetadataReader.TableKind.String)
                text += this.GetCell(index).AsString();
              else if (kind == PeFile.MetadataReader.TableKind.Guid)
                text += this.GetCell(index).AsGuid().ToString();
              else if (kind == PeFile.MetadataReader.TableKind.Blob)
              {
                byte[] blob = this.GetCell(index).AsBlob();
                if (blob != null)
                {
                  foreach (int num in blob)
                    text += num.ToString((string) StringTable.ByteFormat()) + (string) StringTable.ByteSeparator();
                }
              }
              else
                text += this.GetCell(index).AsIndex().ToString((string) StringTable.HexFormat());
              text += (string) StringTable.GetText197();
            }
            return text;
          }
        }
      }

      /// <summary>
      /// Holds a raw unsigned column value. Heap lookups go from its row to the table, then to the
      /// table set's owner.
      /// </summary>
      public class Cell
      {
        internal uint Value;
        internal PeFile.MetadataReader.TableRow OwnerRow;

        internal int Index()
        {
          if (this.OwnerRow != null)
            return this.OwnerRow.IndexOfCell(this);
          return -1;
        }

        public PeFile.MetadataReader.MetadataTable Table()
        {
          return this.OwnerRow.Table();
        }

        internal PeFile.MetadataReader.TableRow Row()
        {
          return this.OwnerRow;
        }

        public Cell(int idx, PeFile.MetadataReader.TableRow tc)
        {
          this.Value = (uint) idx;
          this.OwnerRow = tc;
        }

        /// <summary>
        /// Keeps only the low 16 bits. Example: 0x12345 becomes 0x2345.
        /// </summary>
        public short AsInt16()
        {
          return (short) this.Value;
        }

        public int AsInt32()
        {
          return (int) this.Value;
        }

        /// <summary>
        /// Uses the raw value as a string heap index, so OwnerRow must be set and attached to a
        /// table.
        /// </summary>
        public string AsString()
        {
          return this.OwnerRow.Table().GetTableSet().Owner.GetString((int) this.Value);
        }

        /// <summary>
        /// A zero value means no blob and returns null without consulting the heap.
        /// </summary>
        public byte[] AsBlob()
        {
          if ((int) this.Value == 0)
            return (byte[]) null;
          return this.OwnerRow.Table().GetTableSet().Owner.GetBlob((int) this.Value);
        }

        /// <summary>
        /// A zero value returns Guid.Empty without consulting the heap.
        /// </summary>
        public Guid AsGuid()
        {
          if ((int) this.Value == 0)
            return Guid.Empty;
          return this.OwnerRow.Table().GetTableSet().Owner.GetGuid((int) this.Value);
        }

        public int AsIndex()
        {
          return (int) this.Value;
        }
      }

      /// <summary>
      /// WideStrings, WideGuids and WideBlobs are the bits that TableSet tests to choose 4-byte
      /// heap indices.
      /// </summary>
      [Flags]
      public enum HeapSizeFlags : byte
      {
        WideStrings = 1,
        WideGuids = 2,
        WideBlobs = 4,
        Reserved8 = 8,
        ExtraData = 32,
        DeltaStreams = 64,
        HasDelta = 128,
      }

      /// <summary>
      /// Shared by the AssemblyResolve events of PeFile and MetadataReader, so one handler can
      /// serve both.
      /// </summary>
      public delegate BoxedValue AssemblyResolveHandler(object sender, string asmref);

      /// <summary>
      /// Values 0 to 44 index TableSet's 45 slots. 64 to 95 are coded-token kinds, with CodedToken
      /// and TypeDefOrRef sharing 64. 97 and above describe column value kinds.
      /// </summary>
      [ComVisible(false)]
      public enum TableKind : int
      {
        None = -1,
        ModuleDef = 0,
        TypeRef = 1,
        TypeDef = 2,
        FieldPtr = 3,
        FieldDef = 4,
        MethodPtr = 5,
        MethodDef = 6,
        ParamPtr = 7,
        ParamDef = 8,
        InterfaceImpl = 9,
        MemberRef = 10,
        Constant = 11,
        CustomAttribute = 12,
        FieldMarshal = 13,
        Permission = 14,
        ClassLayout = 15,
        FieldLayout = 16,
        Signature = 17,
        EventMap = 18,
        EventPtr = 19,
        EventDef = 20,
        PropertyMap = 21,
        PropertyPtr = 22,
        PropertyDef = 23,
        MethodSemantics = 24,
        MethodImpl = 25,
        ModuleRef = 26,
        TypeSpec = 27,
        ImplMap = 28,
        FieldRVA = 29,
        ENCLog = 30,
        ENCMap = 31,
        AssemblyDef = 32,
        AssemblyProcessor = 33,
        AssemblyOS = 34,
        AssemblyRef = 35,
        AssemblyRefProcessor = 36,
        AssemblyRefOS = 37,
        File = 38,
        ExportedType = 39,
        ManifestResource = 40,
        NestedClass = 41,
        GenericParam = 42,
        MethodSpec = 43,
        GenericParamConstraint = 44,
        RidMax = 63,
        CodedToken = 64,
        TypeDefOrRef = 64,
        HasConstant = 65,
        CustomAttributeType = 66,
        HasSemantic = 67,
        ResolutionScope = 68,
        HasFieldMarshal = 69,
        HasDeclSecurity = 70,
        MemberRefParent = 71,
        MethodDefOrRef = 72,
        MemberForwarded = 73,
        Implementation = 74,
        HasCustomAttribute = 75,
        TypeOrMethodDef = 76,
        CodedTokenMax = 95,
        UInt16 = 97,
        UInt32 = 99,
        String = 101,
        Blob = 102,
        Guid = 103,
        UserString = 112,
        Name = 113,
        BaseType = 114,
      }

      /// <summary>
      /// Kind selects how a column's width and display are worked out; Name4 is the name
      /// GetCell(string) looks up.
      /// </summary>
      public struct ColumnDef
      {
        public PeFile.MetadataReader.TableKind Kind;
        public string Name4;
      }

      [ComVisible(false)]
      internal enum RowOrder : int
      {
        Unsorted = 0,
        Sorted = 1,
      }

      public struct ElementType
      {
        public const byte Invalid = (byte) 255;
        public const byte End = (byte) 0;
        public const byte Void = (byte) 1;
        public const byte Boolean = (byte) 2;
        public const byte Char = (byte) 3;
        public const byte I1 = (byte) 4;
        public const byte U1 = (byte) 5;
        public const byte I2 = (byte) 6;
        public const byte U2 = (byte) 7;
        public const byte I4 = (byte) 8;
        public const byte U4 = (byte) 9;
        public const byte I8 = (byte) 10;
        public const byte U8 = (byte) 11;
        public const byte R4 = (byte) 12;
        public const byte R8 = (byte) 13;
        public const byte String2 = (byte) 14;
        public const byte Pointer = (byte) 15;
        public const byte ByRef = (byte) 16;
        public const byte ValueType = (byte) 17;
        public const byte Class = (byte) 18;
        public const byte Var = (byte) 19;
        public const byte Array = (byte) 20;
        public const byte GenericInstance = (byte) 21;
        public const byte TypedByRef = (byte) 22;
        public const byte IntPtr = (byte) 24;
        public const byte UIntPtr = (byte) 25;
        public const byte FunctionPointer = (byte) 27;
        public const byte Object = (byte) 28;
        public const byte SzArray = (byte) 29;
        public const byte MethodVar = (byte) 30;
        public const byte CModReqd = (byte) 31;
        public const byte CModOpt = (byte) 32;
        public const byte Internal = (byte) 33;
        public const byte Modifier = (byte) 64;
        public const byte Sentinel = (byte) 65;
        public const byte Pinned = (byte) 69;
        public const byte Reserved64 = (byte) 64;
        public const byte Reserved65 = (byte) 65;
        public const byte Reserved69 = (byte) 69;
      }

      /// <summary>
      /// Fields in read order. All but ExtraData come from the first 24 bytes of the table stream.
      /// </summary>
      internal struct MetadataStreamHeader
      {
        internal uint Signature4;
        internal byte MajorVersion;
        internal byte MinorVersion;
        internal byte HeapSizes;
        internal byte Reserved;
        internal ulong ValidMask;
        internal ulong SortedMask;
        internal uint ExtraData;
      }
    }

    /// <summary>
    /// Filled by ExtraDataSection from small or fat clauses. In the small form, TryLength and
    /// HandlerLength come from single bytes. GetMethodBody uses the low three bits of Flags to
    /// choose the handler record.
    /// </summary>
    public struct ExceptionClause
    {
      public int Flags;
      public int TryOffset;
      public int TryLength;
      public int HandlerOffset;
      public int HandlerLength;
      public int ClassTokenOrFilter;
    }

    public enum StreamIndex : int
    {
      Strings = 0,
      Blob2 = 1,
      Guid2 = 2,
      UserStrings = 3,
      Tables = 4,
    }

    internal enum RecordKind : int
    {
      Primary = 0,
      Secondary = 1,
    }
  }
}

using System;
using System.Collections;
using System.IO;
using System.Text;

namespace App.Resources
{
  public partial class PeFile
  {
    public partial class StreamEntry
    {
      public long DataStart()
      {
        return this.EndOffset;
      }
    }

    public partial class MetadataRoot
    {
      public PeFile.StreamEntry GetStream(PeFile.StreamIndex kind)
      {
        foreach (PeFile.StreamEntry entry in this.StreamList)
        {
          if (entry.Stream == kind)
            return entry;
        }
        return (PeFile.StreamEntry) null;
      }
    }

    public partial class MethodHeader
    {
      public byte[] GetCode()
      {
        return this.code;
      }

      public ushort MaxStack()
      {
        return this.maxStack;
      }

      public int GetLocalSignature()
      {
        return this.localSignatureToken;
      }

      public PeFile.ExceptionClause[] GetClauses()
      {
        if (this.extraSection == null)
          return (PeFile.ExceptionClause[]) null;
        ArrayList clauses = new ArrayList();
        for (PeFile.MethodHeader.ExtraDataSection section = this.extraSection; section != null; section = section.Next())
          clauses.AddRange((ICollection) section.Clauses());
        return (PeFile.ExceptionClause[]) clauses.ToArray(typeof (PeFile.ExceptionClause));
      }
    }

    public partial class MetadataReader
    {
      private byte[] blobHeap;
      private byte[] guidHeap;
      private byte[] userStringHeap;

      public PeFile.MetadataRoot GetRoot()
      {
        return this.Root;
      }

      private PeFile.MetadataRoot ReadRoot(BinaryReader br)
      {
        PeFile.MetadataRoot root = new PeFile.MetadataRoot();
        root.RootOffset = this.Owner.Headers().PdbOffset();
        root.RootLength = (long) this.Owner.Headers().PdbInfo.StreamsRange.Size;
        if (root.RootOffset + 16L > br.BaseStream.Length)
          throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidComHeader, (object) this.Path));
        br.BaseStream.Position = root.RootOffset;
        root.Signature3 = br.ReadUInt32();
        if (root.Signature3 != 0x424A5342U)
          throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidComHeader, (object) this.Path));
        root.MajorVersion = br.ReadUInt16();
        root.MinorVersion = br.ReadUInt16();
        br.ReadUInt32();
        int length = br.ReadInt32();
        root.VersionBytes = br.ReadBytes(length);
        root.Flags = br.ReadUInt16();
        root.StreamCount = (int) br.ReadUInt16();
        return root;
      }

      private void ReadStreamHeaders(BinaryReader br, PeFile.MetadataRoot root)
      {
        for (int index = 0; index < root.StreamCount; ++index)
        {
          PeFile.StreamEntry entry = new PeFile.StreamEntry();
          entry.StartOffset = br.BaseStream.Position;
          entry.Index = index;
          entry.DataOffset = br.ReadUInt32();
          entry.DataLength = br.ReadUInt32();
          StringBuilder name = new StringBuilder();
          for (byte b = br.ReadByte(); b != (byte) 0; b = br.ReadByte())
            name.Append((char) b);
          br.BaseStream.Position = (long) AlignmentHelper.Align((uint) br.BaseStream.Position, 4U);
          entry.Name3 = name.ToString();
          entry.EndOffset = root.RootOffset + (long) entry.DataOffset;
          if (entry.DataStart() + (long) entry.DataLength > br.BaseStream.Length)
            throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidComHeader, (object) this.Path));
          switch (entry.Name3)
          {
            case "#~":
            case "#-":
              entry.Stream = PeFile.StreamIndex.Tables;
              break;
            case "#Strings":
              entry.Stream = PeFile.StreamIndex.Strings;
              break;
            case "#US":
              entry.Stream = PeFile.StreamIndex.UserStrings;
              break;
            case "#GUID":
              entry.Stream = PeFile.StreamIndex.Guid2;
              break;
            case "#Blob":
              entry.Stream = PeFile.StreamIndex.Blob2;
              break;
            default:
              // Streams of other names are kept in the list but match no heap.
              entry.Stream = (PeFile.StreamIndex) (-1);
              break;
          }
          root.StreamList.Add((object) entry);
        }
      }

      private byte[] ReadHeap(PeFile.StreamIndex kind)
      {
        PeFile.StreamEntry entry = this.Root.GetStream(kind);
        if (entry == null)
          return new byte[0];
        lock (this)
        {
          BinaryReader br = this.Owner.GetReader();
          br.BaseStream.Position = entry.DataStart();
          return br.ReadBytes(entry.Length());
        }
      }

      public string GetString(int idx)
      {
        if (this.stringHeap == null)
          this.stringHeap = new PeFile.StringHeap(this);
        return this.stringHeap.GetString(idx);
      }

      public byte[] GetBlob(int idx)
      {
        if (this.blobHeap == null)
          this.blobHeap = this.ReadHeap(PeFile.StreamIndex.Blob2);
        if (idx < 0 || idx >= this.blobHeap.Length)
          return (byte[]) null;
        int length = PeFile.MetadataReader.ReadCompressedInt(this.blobHeap, ref idx);
        byte[] blob = new byte[Math.Min(length, this.blobHeap.Length - idx)];
        Array.Copy((Array) this.blobHeap, idx, (Array) blob, 0, blob.Length);
        return blob;
      }

      public Guid GetGuid(int idx)
      {
        if (this.guidHeap == null)
          this.guidHeap = this.ReadHeap(PeFile.StreamIndex.Guid2);
        // Guid indices count 16-byte entries from 1.
        if (idx < 1 || idx * 16 > this.guidHeap.Length)
          return Guid.Empty;
        byte[] bytes = new byte[16];
        Array.Copy((Array) this.guidHeap, (idx - 1) * 16, (Array) bytes, 0, 16);
        return new Guid(bytes);
      }

      public string GetUserString(int idx)
      {
        if (this.userStringHeap == null)
          this.userStringHeap = this.ReadHeap(PeFile.StreamIndex.UserStrings);
        if (idx < 0 || idx >= this.userStringHeap.Length)
          return (string) null;
        int length = PeFile.MetadataReader.ReadCompressedInt(this.userStringHeap, ref idx);
        // The last byte of an entry is a flag, not a character.
        return Encoding.Unicode.GetString(this.userStringHeap, idx, Math.Max(0, Math.Min(length - 1, this.userStringHeap.Length - idx)));
      }

      public Stream GetResourceStream(int index)
      {
        PeFile.MetadataReader.TableRow row = this.GetTable(PeFile.MetadataReader.TableKind.ManifestResource).RowAt(index);
        // Only resources embedded in this file have data here.
        if (PeFile.MetadataReader.GetRowIndex(row.GetCell(3).AsInt32()) != -1)
          return (Stream) null;
        lock (this)
        {
          BinaryReader br = this.Owner.GetReader();
          br.BaseStream.Position = this.Owner.Headers().RvaToOffset((long) this.Owner.Headers().PdbInfo.StringsRange.Rva) + (long) row.GetCell(0).AsInt32();
          return (Stream) new MemoryStream(br.ReadBytes(br.ReadInt32()), false);
        }
      }

      public PeFile.MetadataReader.MetadataTable GetTable(PeFile.MetadataReader.TableKind kind)
      {
        return this.Tables.GetTable(kind);
      }

      public static int MakeToken(PeFile.MetadataReader.TableKind kind, int row)
      {
        return (int) kind << 24 | row + 1;
      }

      public static int GetRowIndex(int token)
      {
        return (token & 16777215) - 1;
      }

      public static PeFile.MetadataReader.TableKind GetTableKind(int token)
      {
        return (PeFile.MetadataReader.TableKind) ((uint) token >> 24);
      }

      public static string FormatToken(int token)
      {
        return token.ToString("X8");
      }

      public static int ReadCompressedInt(byte[] arr, ref int idx)
      {
        byte first = arr[idx++];
        if (((int) first & 128) == 0)
          return (int) first;
        if (((int) first & 64) == 0)
          return ((int) first & 63) << 8 | (int) arr[idx++];
        int value = ((int) first & 31) << 24 | (int) arr[idx] << 16 | (int) arr[idx + 1] << 8 | (int) arr[idx + 2];
        idx += 3;
        return value;
      }

      public static int ReadCompressedInt(BinaryReader br)
      {
        byte first = br.ReadByte();
        if (((int) first & 128) == 0)
          return (int) first;
        if (((int) first & 64) == 0)
          return ((int) first & 63) << 8 | (int) br.ReadByte();
        byte[] rest = br.ReadBytes(3);
        return ((int) first & 31) << 24 | (int) rest[0] << 16 | (int) rest[1] << 8 | (int) rest[2];
      }

      /// <summary>
      /// The calling convention in the low four bits of a signature's first byte; 6 is a field.
      /// </summary>
      public static int GetCallingConvention(byte[] signature)
      {
        return signature == null || signature.Length == 0 ? -1 : (int) signature[0] & 15;
      }

      private bool HasExtraData(byte heapSizes)
      {
        return ((int) heapSizes & (int) PeFile.MetadataReader.HeapSizeFlags.ExtraData) != 0;
      }

      /// <summary>
      /// Maps each table kind to the kinds of its columns, and each coded-index kind to the tables
      /// its tag selects (ECMA-335 II.22 and II.24.2.6).
      /// </summary>
      internal static Hashtable TableSchemas()
      {
        lock (typeof (PeFile.MetadataReader))
        {
          if (PeFile.MetadataReader.schemaCache == null)
          {
            Hashtable t = new Hashtable();
            foreach (object[] schema in PeFile.MetadataReader.Schemas)
              t[schema[0]] = schema[1];
            PeFile.MetadataReader.schemaCache = t;
          }
          return PeFile.MetadataReader.schemaCache;
        }
      }

      private static PeFile.MetadataReader.TableKind[] K(params PeFile.MetadataReader.TableKind[] kinds)
      {
        return kinds;
      }

      private const PeFile.MetadataReader.TableKind U2 = PeFile.MetadataReader.TableKind.UInt16;
      private const PeFile.MetadataReader.TableKind U4 = PeFile.MetadataReader.TableKind.UInt32;
      private const PeFile.MetadataReader.TableKind Str = PeFile.MetadataReader.TableKind.String;
      private const PeFile.MetadataReader.TableKind Blb = PeFile.MetadataReader.TableKind.Blob;
      private const PeFile.MetadataReader.TableKind Gd = PeFile.MetadataReader.TableKind.Guid;

      private static readonly object[][] Schemas = new object[][]
      {
        new object[] { TableKind.ModuleDef, K(U2, Str, Gd, Gd, Gd) },
        new object[] { TableKind.TypeRef, K(TableKind.ResolutionScope, Str, Str) },
        new object[] { TableKind.TypeDef, K(U4, Str, Str, TableKind.TypeDefOrRef, TableKind.FieldDef, TableKind.MethodDef) },
        new object[] { TableKind.FieldPtr, K(TableKind.FieldDef) },
        new object[] { TableKind.FieldDef, K(U2, Str, Blb) },
        new object[] { TableKind.MethodPtr, K(TableKind.MethodDef) },
        new object[] { TableKind.MethodDef, K(U4, U2, U2, Str, Blb, TableKind.ParamDef) },
        new object[] { TableKind.ParamPtr, K(TableKind.ParamDef) },
        new object[] { TableKind.ParamDef, K(U2, U2, Str) },
        new object[] { TableKind.InterfaceImpl, K(TableKind.TypeDef, TableKind.TypeDefOrRef) },
        new object[] { TableKind.MemberRef, K(TableKind.MemberRefParent, Str, Blb) },
        new object[] { TableKind.Constant, K(U2, TableKind.HasConstant, Blb) },
        new object[] { TableKind.CustomAttribute, K(TableKind.HasCustomAttribute, TableKind.CustomAttributeType, Blb) },
        new object[] { TableKind.FieldMarshal, K(TableKind.HasFieldMarshal, Blb) },
        new object[] { TableKind.Permission, K(U2, TableKind.HasDeclSecurity, Blb) },
        new object[] { TableKind.ClassLayout, K(U2, U4, TableKind.TypeDef) },
        new object[] { TableKind.FieldLayout, K(U4, TableKind.FieldDef) },
        new object[] { TableKind.Signature, K(Blb) },
        new object[] { TableKind.EventMap, K(TableKind.TypeDef, TableKind.EventDef) },
        new object[] { TableKind.EventPtr, K(TableKind.EventDef) },
        new object[] { TableKind.EventDef, K(U2, Str, TableKind.TypeDefOrRef) },
        new object[] { TableKind.PropertyMap, K(TableKind.TypeDef, TableKind.PropertyDef) },
        new object[] { TableKind.PropertyPtr, K(TableKind.PropertyDef) },
        new object[] { TableKind.PropertyDef, K(U2, Str, Blb) },
        new object[] { TableKind.MethodSemantics, K(U2, TableKind.MethodDef, TableKind.HasSemantic) },
        new object[] { TableKind.MethodImpl, K(TableKind.TypeDef, TableKind.MethodDefOrRef, TableKind.MethodDefOrRef) },
        new object[] { TableKind.ModuleRef, K(Str) },
        new object[] { TableKind.TypeSpec, K(Blb) },
        new object[] { TableKind.ImplMap, K(U2, TableKind.MemberForwarded, Str, TableKind.ModuleRef) },
        new object[] { TableKind.FieldRVA, K(U4, TableKind.FieldDef) },
        new object[] { TableKind.ENCLog, K(U4, U4) },
        new object[] { TableKind.ENCMap, K(U4) },
        new object[] { TableKind.AssemblyDef, K(U4, U2, U2, U2, U2, U4, Blb, Str, Str) },
        new object[] { TableKind.AssemblyProcessor, K(U4) },
        new object[] { TableKind.AssemblyOS, K(U4, U4, U4) },
        new object[] { TableKind.AssemblyRef, K(U2, U2, U2, U2, U4, Blb, Str, Str, Blb) },
        new object[] { TableKind.AssemblyRefProcessor, K(U4, TableKind.AssemblyRef) },
        new object[] { TableKind.AssemblyRefOS, K(U4, U4, U4, TableKind.AssemblyRef) },
        new object[] { TableKind.File, K(U4, Str, Blb) },
        new object[] { TableKind.ExportedType, K(U4, U4, Str, Str, TableKind.Implementation) },
        new object[] { TableKind.ManifestResource, K(U4, U4, Str, TableKind.Implementation) },
        new object[] { TableKind.NestedClass, K(TableKind.TypeDef, TableKind.TypeDef) },
        new object[] { TableKind.GenericParam, K(U2, U2, TableKind.TypeOrMethodDef, Str) },
        new object[] { TableKind.MethodSpec, K(TableKind.MethodDefOrRef, Blb) },
        new object[] { TableKind.GenericParamConstraint, K(TableKind.GenericParam, TableKind.TypeDefOrRef) },
        new object[] { TableKind.TypeDefOrRef, K(TableKind.TypeDef, TableKind.TypeRef, TableKind.TypeSpec) },
        new object[] { TableKind.HasConstant, K(TableKind.FieldDef, TableKind.ParamDef, TableKind.PropertyDef) },
        new object[] { TableKind.HasCustomAttribute, K(TableKind.MethodDef, TableKind.FieldDef, TableKind.TypeRef, TableKind.TypeDef, TableKind.ParamDef, TableKind.InterfaceImpl, TableKind.MemberRef, TableKind.ModuleDef, TableKind.Permission, TableKind.PropertyDef, TableKind.EventDef, TableKind.Signature, TableKind.ModuleRef, TableKind.TypeSpec, TableKind.AssemblyDef, TableKind.AssemblyRef, TableKind.File, TableKind.ExportedType, TableKind.ManifestResource, TableKind.GenericParam, TableKind.GenericParamConstraint, TableKind.MethodSpec) },
        new object[] { TableKind.HasFieldMarshal, K(TableKind.FieldDef, TableKind.ParamDef) },
        new object[] { TableKind.HasDeclSecurity, K(TableKind.TypeDef, TableKind.MethodDef, TableKind.AssemblyDef) },
        new object[] { TableKind.MemberRefParent, K(TableKind.TypeDef, TableKind.TypeRef, TableKind.ModuleRef, TableKind.MethodDef, TableKind.TypeSpec) },
        new object[] { TableKind.HasSemantic, K(TableKind.EventDef, TableKind.PropertyDef) },
        new object[] { TableKind.MethodDefOrRef, K(TableKind.MethodDef, TableKind.MemberRef) },
        new object[] { TableKind.MemberForwarded, K(TableKind.FieldDef, TableKind.MethodDef) },
        new object[] { TableKind.Implementation, K(TableKind.File, TableKind.AssemblyRef, TableKind.ExportedType) },
        new object[] { TableKind.CustomAttributeType, K(TableKind.None, TableKind.None, TableKind.MethodDef, TableKind.MemberRef, TableKind.None) },
        new object[] { TableKind.ResolutionScope, K(TableKind.ModuleDef, TableKind.ModuleRef, TableKind.AssemblyRef, TableKind.TypeRef) },
        new object[] { TableKind.TypeOrMethodDef, K(TableKind.TypeDef, TableKind.MethodDef) },
      };

      /// <summary>
      /// The columns that callers look up by name; the others are reached by position.
      /// </summary>
      private static string ColumnName(PeFile.MetadataReader.TableKind table, int column)
      {
        switch (table)
        {
          case TableKind.ModuleDef:
          case TableKind.ParamDef:
            return column == (table == TableKind.ModuleDef ? 1 : 2) ? (string) StringTable.NameColumn() : column.ToString();
          case TableKind.TypeDef:
            return column == 1 ? (string) StringTable.NameColumn() : column == 4 ? (string) StringTable.FieldListColumn() : column == 5 ? (string) StringTable.MethodListColumn() : column.ToString();
          case TableKind.MethodDef:
            return column == 3 ? (string) StringTable.NameColumn() : column == 4 ? (string) StringTable.SignatureColumnName() : column.ToString();
          case TableKind.FieldDef:
          case TableKind.MemberRef:
          case TableKind.PropertyDef:
          case TableKind.EventDef:
            return column == 1 ? (string) StringTable.NameColumn() : column == 2 ? (string) StringTable.SignatureColumnName() : column.ToString();
          case TableKind.Signature:
          case TableKind.TypeSpec:
            return (string) StringTable.SignatureColumnName();
          case TableKind.ModuleRef:
            return (string) StringTable.NameColumn();
          case TableKind.ImplMap:
            return new string[] { (string) StringTable.MappingFlagsColumn(), (string) StringTable.ImplMapMemberColumn(), (string) StringTable.ImportNameColumn(), (string) StringTable.ImportScopeColumn() }[column];
          case TableKind.AssemblyDef:
          case TableKind.AssemblyRef:
            // AssemblyRef has no hash algorithm first, so its columns sit one place earlier.
            int shifted = table == TableKind.AssemblyDef ? column - 1 : column;
            string[] names = new string[] { (string) StringTable.MajorVersionColumn(), (string) StringTable.MinorVersionColumn(), (string) StringTable.BuildNumberColumn(), (string) StringTable.RevisionNumberColumn(), "Flags", (string) StringTable.PublicKeyColumn(), (string) StringTable.NameColumn(), (string) StringTable.CultureColumn(), (string) StringTable.BlobColumn() };
            return shifted < 0 ? column.ToString() : names[shifted];
          default:
            return column.ToString();
        }
      }

      internal static void InitTables(PeFile.MetadataReader reader, PeFile.TableSet set)
      {
        Hashtable schemas = PeFile.MetadataReader.TableSchemas();
        for (int index = 0; index < set.Tables.Length; ++index)
        {
          PeFile.MetadataReader.TableKind kind = (PeFile.MetadataReader.TableKind) index;
          PeFile.MetadataReader.TableKind[] columns = (PeFile.MetadataReader.TableKind[]) schemas[(object) kind];
          string[] names = new string[columns.Length];
          for (int column = 0; column < columns.Length; ++column)
            names[column] = PeFile.MetadataReader.ColumnName(kind, column);
          set.Tables[index] = new PeFile.MetadataReader.MetadataTable(kind, columns, names, set);
        }
      }

      internal EntryRecord ReadInstruction(MethodEntity method, BinaryReader br)
      {
        EntryRecord record = new EntryRecord();
        record.Position = (int) br.BaseStream.Position;
        ushort value = (ushort) br.ReadByte();
        if (value == (ushort) 254)
          value = (ushort) (65024 | (int) br.ReadByte());
        object found = PeFile.MetadataReader.OpCodeMap()[(object) value];
        if (found == null)
          throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.InvalidMethodBody, (object) method.Name(), (object) method.MetadataToken()));
        record.Kind = (OpCode) found;
        switch (record.Kind.OperandType)
        {
          case System.Reflection.Emit.OperandType.InlineNone:
            break;
          case System.Reflection.Emit.OperandType.ShortInlineBrTarget:
            int shortDelta = (int) br.ReadSByte();
            record.Value = (object) ((int) br.BaseStream.Position + shortDelta);
            break;
          case System.Reflection.Emit.OperandType.InlineBrTarget:
            int delta = br.ReadInt32();
            record.Value = (object) ((int) br.BaseStream.Position + delta);
            break;
          case System.Reflection.Emit.OperandType.ShortInlineI:
            record.Value = record.Kind.GetOpCodeValue() == (short) 31 ? (object) (int) br.ReadSByte() : (object) (int) br.ReadByte();
            break;
          case System.Reflection.Emit.OperandType.ShortInlineVar:
            record.Value = (object) (int) br.ReadByte();
            break;
          case System.Reflection.Emit.OperandType.InlineVar:
            record.Value = (object) (int) br.ReadUInt16();
            break;
          case System.Reflection.Emit.OperandType.InlineI8:
            record.Value = (object) br.ReadInt64();
            break;
          case System.Reflection.Emit.OperandType.ShortInlineR:
            record.Value = (object) br.ReadSingle();
            break;
          case System.Reflection.Emit.OperandType.InlineR:
            record.Value = (object) br.ReadDouble();
            break;
          case System.Reflection.Emit.OperandType.InlineString:
            record.Value = (object) this.GetUserString(PeFile.MetadataReader.GetRowIndex(br.ReadInt32()) + 1);
            break;
          case System.Reflection.Emit.OperandType.InlineSwitch:
            int[] targets = new int[br.ReadInt32()];
            for (int index = 0; index < targets.Length; ++index)
              targets[index] = br.ReadInt32();
            for (int index = 0; index < targets.Length; ++index)
              targets[index] += (int) br.BaseStream.Position;
            record.Value = (object) targets;
            break;
          default:
            // InlineI and the token operands (field, method, type, signature, token) are 32-bit.
            record.Value = (object) br.ReadInt32();
            break;
        }
        long end = br.BaseStream.Position;
        br.BaseStream.Position = (long) record.Position;
        record.Data = br.ReadBytes((int) (end - (long) record.Position));
        return record;
      }

      public partial class MetadataTable
      {
        private int rowCount;

        public PeFile.MetadataReader.TableKind Kind()
        {
          return this.tableKind;
        }

        public PeFile.TableSet GetTableSet()
        {
          return this.tableSet;
        }

        public PeFile.MetadataReader.ColumnDef[] GetColumns()
        {
          return this.Columns;
        }

        public bool IsSorted()
        {
          return (this.tableSet.Header.SortedMask >> (int) this.tableKind & 1UL) != 0UL;
        }

        public int RowCount()
        {
          return this.rowCount;
        }

        internal void SetRowCount(int count)
        {
          this.rowCount = count;
        }

        public PeFile.MetadataReader.TableRow RowAt(int index)
        {
          this.EnsureLoaded();
          return this.Rows[index];
        }

        internal int IndexOfRow(PeFile.MetadataReader.TableRow row)
        {
          return Array.IndexOf<PeFile.MetadataReader.TableRow>(this.Rows, row);
        }

        public int IndexOfColumn(string name)
        {
          for (int index = 0; index < this.Columns.Length; ++index)
          {
            if (this.Columns[index].Name4 == name)
              return index;
          }
          return -1;
        }

        public int RowSize()
        {
          if (this.rowSize == 0)
            this.ComputeRowSize();
          return this.rowSize;
        }

        /// <summary>
        /// Heap indices are 2 or 4 bytes by the heap-size flags, a table index is 4 bytes once
        /// that table has 2^16 rows or more, and a coded index once any of its tables reaches
        /// 2^(16 - tag bits) rows.
        /// </summary>
        public int ColumnSize(PeFile.MetadataReader.TableKind kind)
        {
          switch (kind)
          {
            case PeFile.MetadataReader.TableKind.UInt16:
              return 2;
            case PeFile.MetadataReader.TableKind.UInt32:
              return 4;
            case PeFile.MetadataReader.TableKind.String:
              return this.tableSet.StringIndexSize();
            case PeFile.MetadataReader.TableKind.Blob:
              return this.tableSet.BlobIndexSize();
            case PeFile.MetadataReader.TableKind.Guid:
              return this.tableSet.GuidIndexSize();
          }
          if (kind <= PeFile.MetadataReader.TableKind.GenericParamConstraint)
            return this.tableSet.Tables[(int) kind].RowCount() < 65536 ? 2 : 4;
          PeFile.MetadataReader.TableKind[] tables = (PeFile.MetadataReader.TableKind[]) PeFile.MetadataReader.TableSchemas()[(object) kind];
          int max = 0;
          foreach (PeFile.MetadataReader.TableKind table in tables)
          {
            if (table != PeFile.MetadataReader.TableKind.None)
              max = Math.Max(max, this.tableSet.Tables[(int) table].RowCount());
          }
          return max < 1 << 16 - PeFile.MetadataReader.BitCounts[tables.Length] ? 2 : 4;
        }

        /// <summary>
        /// Reads the rows at the reader's position (fromCurrent) or again from the table's own
        /// offset. Index cells hold tokens: the row number with the table in the high byte.
        /// </summary>
        internal void Load(BinaryReader br, bool fromCurrent)
        {
          lock (this)
          {
            this.Reader = br;
            if (fromCurrent)
              this.Offset = br.BaseStream.Position;
            else
              br.BaseStream.Position = this.Offset;
            if (this.lazyLoad && fromCurrent)
            {
              br.BaseStream.Position += (long) (this.RowSize() * this.rowCount);
              this.Rows = (PeFile.MetadataReader.TableRow[]) null;
              return;
            }
            int[] sizes = new int[this.Columns.Length];
            for (int column = 0; column < sizes.Length; ++column)
              sizes[column] = this.ColumnSize(this.Columns[column].Kind);
            byte[] data = br.ReadBytes(this.RowSize() * this.rowCount);
            if (data.Length < this.RowSize() * this.rowCount)
              throw new EndOfStreamException();
            PeFile.MetadataReader.TableRow[] rows = new PeFile.MetadataReader.TableRow[this.rowCount];
            int position = 0;
            for (int index = 0; index < rows.Length; ++index)
            {
              PeFile.MetadataReader.Cell[] cells = new PeFile.MetadataReader.Cell[this.Columns.Length];
              for (int column = 0; column < cells.Length; ++column)
              {
                uint value = sizes[column] == 2 ? (uint) BitConverter.ToUInt16(data, position) : BitConverter.ToUInt32(data, position);
                position += sizes[column];
                cells[column] = new PeFile.MetadataReader.Cell((int) this.ToToken(this.Columns[column].Kind, value), (PeFile.MetadataReader.TableRow) null);
              }
              rows[index] = new PeFile.MetadataReader.TableRow(cells, this);
            }
            this.Rows = rows;
          }
        }

        internal void LoadRows()
        {
          lock (this)
          {
            if (this.Rows == null)
            {
              this.lazyLoad = false;
              this.Load(this.Reader, false);
            }
          }
        }

        private uint ToToken(PeFile.MetadataReader.TableKind kind, uint value)
        {
          if (kind <= PeFile.MetadataReader.TableKind.GenericParamConstraint)
            return (uint) kind << 24 | value;
          if (kind > PeFile.MetadataReader.TableKind.CodedTokenMax)
            return value;
          PeFile.MetadataReader.TableKind[] tables = (PeFile.MetadataReader.TableKind[]) PeFile.MetadataReader.TableSchemas()[(object) kind];
          int bits = PeFile.MetadataReader.BitCounts[tables.Length];
          return (uint) tables[(int) value & (1 << bits) - 1] << 24 | value >> bits;
        }
      }
    }
  }
}

using System;
using System.Text.RegularExpressions;

namespace App.Resources
{
  public partial class PeFile
  {
    public partial class MetadataReader
    {
      private static readonly string[] PrimitiveNames = new string[]
      {
        null, "System.Void", "System.Boolean", "System.Char", "System.SByte", "System.Byte", "System.Int16", "System.UInt16",
        "System.Int32", "System.UInt32", "System.Int64", "System.UInt64", "System.Single", "System.Double", "System.String"
      };

      /// <summary>
      /// The name of a TypeDef, TypeRef or TypeSpec token in XML-doc notation: namespace.name, a
      /// nested type after its outer type and a dot, the arity mark (`1) kept; empty for row 0.
      /// </summary>
      public string GetTypeName(int token)
      {
        int index = PeFile.MetadataReader.GetRowIndex(token);
        if (index < 0)
          return string.Empty;
        PeFile.MetadataReader.TableKind kind = PeFile.MetadataReader.GetTableKind(token);
        PeFile.MetadataReader.TableRow row = this.GetTable(kind).RowAt(index);
        if (kind == PeFile.MetadataReader.TableKind.TypeSpec)
        {
          int position = 0;
          return this.ReadTypeName(row.GetCell(0).AsBlob(), ref position);
        }
        int outer = 0;
        if (kind == PeFile.MetadataReader.TableKind.TypeRef && PeFile.MetadataReader.GetTableKind(row.GetCell(0).AsInt32()) == PeFile.MetadataReader.TableKind.TypeRef)
          outer = row.GetCell(0).AsInt32();
        else if (kind == PeFile.MetadataReader.TableKind.TypeDef)
        {
          foreach (PeFile.MetadataReader.TableRow nested in this.GetTable(PeFile.MetadataReader.TableKind.NestedClass))
          {
            if (nested.GetCell(0).AsInt32() == token)
              outer = nested.GetCell(1).AsInt32();
          }
        }
        string name = row.GetCell(1).AsString();
        if (outer != 0)
          return this.GetTypeName(outer) + "." + name;
        string space = row.GetCell(2).AsString();
        return string.IsNullOrEmpty(space) ? name : space + "." + name;
      }

      /// <summary>
      /// Reads one type of a signature blob (ECMA-335 II.23.2.12) from position on and names it in
      /// XML-doc notation: `n and ``n for generic parameters, {…} for arguments, [], [0:,0:], * and @.
      /// </summary>
      public string ReadTypeName(byte[] signature, ref int position)
      {
        byte element = signature[position++];
        if (element < PeFile.MetadataReader.PrimitiveNames.Length && element > 0)
          return PeFile.MetadataReader.PrimitiveNames[element];
        switch (element)
        {
          case 0x0f:
            return this.ReadTypeName(signature, ref position) + "*";
          case 0x10:
            return this.ReadTypeName(signature, ref position) + "@";
          case 0x11:
          case 0x12:
            return this.GetTypeName(this.ReadTypeToken(signature, ref position));
          case 0x13:
            return "`" + PeFile.MetadataReader.ReadCompressedInt(signature, ref position);
          case 0x1e:
            return "``" + PeFile.MetadataReader.ReadCompressedInt(signature, ref position);
          case 0x14:
          {
            string array = this.ReadTypeName(signature, ref position);
            int rank = PeFile.MetadataReader.ReadCompressedInt(signature, ref position);
            for (int bounds = 0; bounds < 2; ++bounds)
            {
              int count = PeFile.MetadataReader.ReadCompressedInt(signature, ref position);
              for (int i = 0; i < count; ++i)
                PeFile.MetadataReader.ReadCompressedInt(signature, ref position);
            }
            string[] dimensions = new string[rank];
            for (int i = 0; i < rank; ++i)
              dimensions[i] = "0:";
            return array + "[" + string.Join(",", dimensions) + "]";
          }
          case 0x15:
          {
            ++position;
            string generic = Regex.Replace(this.GetTypeName(this.ReadTypeToken(signature, ref position)), "`[0-9]+", "");
            string[] arguments = new string[PeFile.MetadataReader.ReadCompressedInt(signature, ref position)];
            for (int i = 0; i < arguments.Length; ++i)
              arguments[i] = this.ReadTypeName(signature, ref position);
            return generic + "{" + string.Join(",", arguments) + "}";
          }
          case 0x16:
            return "System.TypedReference";
          case 0x18:
            return "System.IntPtr";
          case 0x19:
            return "System.UIntPtr";
          case 0x1c:
            return "System.Object";
          case 0x1d:
            return this.ReadTypeName(signature, ref position) + "[]";
          case 0x1f:
          case 0x20:
            this.ReadTypeToken(signature, ref position);
            return this.ReadTypeName(signature, ref position);
          case 0x45:
            return this.ReadTypeName(signature, ref position);
        }
        throw new PeFile.ParseException(element.ToString("X2"));
      }

      /// <summary>A TypeDefOrRef coded index of a signature as a token.</summary>
      private int ReadTypeToken(byte[] signature, ref int position)
      {
        int coded = PeFile.MetadataReader.ReadCompressedInt(signature, ref position);
        PeFile.MetadataReader.TableKind[] kinds = { PeFile.MetadataReader.TableKind.TypeDef, PeFile.MetadataReader.TableKind.TypeRef, PeFile.MetadataReader.TableKind.TypeSpec, PeFile.MetadataReader.TableKind.None };
        return PeFile.MetadataReader.MakeToken(kinds[coded & 3], (coded >> 2) - 1);
      }
    }
  }
}

using System.Collections.Generic;
using App.Resources;

namespace JalveVex.Documenter
{
	/// <summary>
	/// The documentation of an assembly: each type and member (the compiler's own, named with '&lt;',
	/// left out) under its XML-doc id (T:, M:, F:, P:, E:), with its text.
	/// </summary>
	internal class NRDocument
	{
		public readonly string AssemblyName;
		public readonly List<KeyValuePair<string, string>> Members = new List<KeyValuePair<string, string>>();

		public NRDocument(BoxedValue assembly)
		{
			AssemblyName = assembly.AssemblyName();
			PeFile.MetadataReader metadata = assembly.MetadataReader().Metadata();
			foreach (MetadataType type in assembly.GetTypeDefinitions(true))
			{
				string typeName = metadata.GetTypeName(type.MetadataToken());
				if (typeName.IndexOf('<') >= 0)
					continue;
				Add("T:" + typeName, type);
				foreach (FieldDefinition field in type.Fields())
					Add(MemberId("F:", typeName, field, metadata, 1, -1), field);
				foreach (MethodEntity method in type.Methods())
					Add(MemberId("M:", typeName, method, metadata, 3, 4), method);
				foreach (PropertyDefinition property in type.Properties())
					Add(MemberId("P:", typeName, property, metadata, 1, 2), property);
				foreach (EventDefinition e in type.Events())
					Add(MemberId("E:", typeName, e, metadata, 1, -1), e);
			}
		}

		private void Add(string id, TableEntry item)
		{
			if (id != null)
				Members.Add(new KeyValuePair<string, string>(id, item.GetDisplayText()));
		}

		/// <summary>
		/// The prefix, the type, a dot and the member's name ('.' as '#', '&lt;' '&gt;' ',' as '{' '}' '@'); for
		/// methods and indexers then ``n of a generic method and the parameter types in brackets, and
		/// for a conversion operator ~ and its return type. Null for the compiler's members.
		/// </summary>
		private static string MemberId(string prefix, string typeName, TableEntry member, PeFile.MetadataReader metadata, int nameCell, int signatureCell)
		{
			int token = member.MetadataToken();
			PeFile.MetadataReader.TableRow row = metadata.GetTable(PeFile.MetadataReader.GetTableKind(token)).RowAt(PeFile.MetadataReader.GetRowIndex(token));
			string name = row.GetCell(nameCell).AsString();
			if (name.StartsWith("<"))
				return null;
			string id = prefix + typeName + "." + name.Replace('.', '#').Replace('<', '{').Replace('>', '}').Replace(',', '@');
			if (signatureCell < 0)
				return id;
			byte[] signature = row.GetCell(signatureCell).AsBlob();
			int position = 1;
			if ((signature[0] & 0x10) != 0)
				id += "``" + PeFile.MetadataReader.ReadCompressedInt(signature, ref position);
			string[] parameters = new string[PeFile.MetadataReader.ReadCompressedInt(signature, ref position)];
			string returnType = metadata.ReadTypeName(signature, ref position);
			for (int i = 0; i < parameters.Length; ++i)
				parameters[i] = metadata.ReadTypeName(signature, ref position);
			if (parameters.Length > 0)
				id += "(" + string.Join(",", parameters) + ")";
			if (name == "op_Implicit" || name == "op_Explicit")
				id += "~" + returnType;
			return id;
		}
	}

	/// <summary>Writes a document as an XML documentation file.</summary>
	internal static class NRDocToXmlDocConverter
	{
		/// <summary>
		/// Writes to the file, or to the assembly's name and .xml in the folder; false when the
		/// file can't be written.
		/// </summary>
		public static bool Convert(string fileOrFolder, NRDocument document, System.Text.Encoding encoding, XmlDocExport.ExportCommandBase command)
		{
			string file = System.IO.Directory.Exists(fileOrFolder) ? System.IO.Path.Combine(fileOrFolder, document.AssemblyName + ".xml") : fileOrFolder;
			command.InitProgress(document.Members.Count);
			try
			{
				using (System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(file, encoding))
				{
					writer.Formatting = System.Xml.Formatting.Indented;
					writer.WriteStartDocument();
					writer.WriteStartElement("doc");
					writer.WriteStartElement("assembly");
					writer.WriteElementString("name", document.AssemblyName);
					writer.WriteEndElement();
					writer.WriteStartElement("members");
					for (int i = 0; i < document.Members.Count; ++i)
					{
						writer.WriteStartElement("member");
						writer.WriteAttributeString("name", document.Members[i].Key);
						writer.WriteElementString("summary", document.Members[i].Value);
						writer.WriteEndElement();
						command.StepProgress(i + 1);
					}
					writer.WriteEndDocument();
				}
				return true;
			}
			catch (System.IO.IOException)
			{
				return false;
			}
			catch (System.UnauthorizedAccessException)
			{
				return false;
			}
		}
	}
}

namespace JalveVex.Documenter.Browser
{
	/// <summary>The documentation of the selected assembly, as the documenter's browser holds it.</summary>
	internal class NRDocExplorer
	{
		private readonly NRDocument document;

		public NRDocExplorer(BoxedValue assembly)
		{
			document = new NRDocument(assembly);
		}

		public NRDocument Document
		{
			get { return document; }
		}

		public string GetCaption()
		{
			return document.AssemblyName;
		}
	}
}

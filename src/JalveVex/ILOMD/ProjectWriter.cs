using System;
using System.Collections;
using System.IO;
using System.Xml;
using App.Resources;

namespace JalveVex.ILOMD
{
	/// <summary>Writes the project file that lists the files decompiling an assembly wrote.</summary>
	internal static class ProjectWriter
	{
		/// <summary>
		/// Writes a C# or VB project into the assembly's folder of the output folder: the written
		/// code files, the resources as embedded resources (a form's under its code file), and the
		/// assembly's references. Returns its file name, or null for another language.
		/// </summary>
		internal static string GenerateProject(string folder, LoadedAssembly assembly, LanguageType language, ArrayList files)
		{
			string extension = language == LanguageType.CSharp ? ".csproj" : language == LanguageType.VB ? ".vbproj" : null;
			if (extension == null || assembly == null)
			{
				return null;
			}
			string projectFolder = Path.Combine(Composer.PathFormat(folder), assembly.GetName());
			Directory.CreateDirectory(projectFolder);
			string fileName = Path.Combine(projectFolder, Composer.StringsReplace(assembly.GetName(), Path.GetInvalidFileNameChars()) + extension);
			using (XmlWriter writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
			{
				writer.WriteStartElement("Project");
				writer.WriteAttributeString("Sdk", "Microsoft.NET.Sdk");
				writer.WriteStartElement("PropertyGroup");
				writer.WriteElementString("TargetFramework", "net48");
				writer.WriteElementString("OutputType", assembly.GetEntryPoint() != null ? "Exe" : "Library");
				writer.WriteElementString("AssemblyName", assembly.GetName());
				writer.WriteElementString("EnableDefaultItems", "false");
				writer.WriteElementString("GenerateAssemblyInfo", "false");
				writer.WriteEndElement();
				writer.WriteStartElement("ItemGroup");
				foreach (AssemblyReference reference in assembly.GetAssemblyReferences())
				{
					writer.WriteStartElement("Reference");
					writer.WriteAttributeString("Include", reference.Name());
					writer.WriteEndElement();
				}
				foreach (OutputEntry entry in files)
				{
					writer.WriteStartElement(entry.IsResource ? "EmbeddedResource" : "Compile");
					writer.WriteAttributeString("Include", RelativePath(projectFolder, entry.FileName));
					if (entry.DependentUpon != null)
					{
						writer.WriteElementString("DependentUpon", Path.GetFileName(entry.DependentUpon));
					}
					if (!entry.IsResource && (entry.SubType == SubType.Form || entry.SubType == SubType.UserControl))
					{
						writer.WriteElementString("SubType", entry.SubType.ToString());
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			return fileName;
		}

		/// <summary>A file's path from the project's folder, when it lies within it.</summary>
		private static string RelativePath(string folder, string fileName)
		{
			string prefix = folder + Path.DirectorySeparatorChar;
			return fileName.StartsWith(prefix, StringComparison.Ordinal) ? fileName.Substring(prefix.Length) : fileName;
		}
	}
}

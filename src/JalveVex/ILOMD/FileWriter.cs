using System.Collections;
using System.IO;
using System.Resources;

namespace JalveVex.ILOMD
{
	/// <summary>Writes an assembly's resources as files of a project.</summary>
	internal static class FileWriter
	{
		/// <summary>Writes the entries of a compiled .resources stream to an XML resource file.</summary>
		internal static void WriteResources(string fileName, Stream stream)
		{
			stream.Position = 0;
			using (ResourceReader reader = new ResourceReader(stream))
			using (ResXResourceWriter writer = new ResXResourceWriter(fileName))
			{
				foreach (DictionaryEntry entry in reader)
				{
					writer.AddResource((string)entry.Key, entry.Value);
				}
			}
		}
	}
}

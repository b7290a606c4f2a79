using System.IO;
using System.Xml;

namespace App.Shared
{
	/// <summary>
	/// The settings file of the shared helpers: loaded, extended and saved.
	/// </summary>
	public static class XmlHelpers
	{
		/// <summary>The document at path, or a new one with a root element when there is no file or it is unreadable.</summary>
		public static XmlDocument LoadXmlDocument(string path)
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				if (File.Exists(path))
				{
					doc.Load(path);
				}
			}
			catch (XmlException)
			{
				doc = new XmlDocument();
			}
			if (doc.DocumentElement == null)
			{
				doc.AppendChild(doc.CreateElement("settings"));
			}
			return doc;
		}

		public static XmlNode AppendXmlNode(XmlNode parent, string name)
		{
			XmlDocument doc = parent as XmlDocument ?? parent.OwnerDocument;
			return parent.AppendChild(doc.CreateElement(name));
		}

		public static void SaveXmlDocument(XmlDocument doc, string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			doc.Save(path);
		}
	}
}

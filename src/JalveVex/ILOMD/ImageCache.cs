using System.Collections;
using System.Drawing;

namespace JalveVex.ILOMD
{
	/// <summary>The names of the plug-in's images.</summary>
	internal static class ImageResources
	{
		public static string VisualIcon() { return "Visual"; }
		public static string NamingIcon() { return "Naming"; }
		public static string VbIcon() { return "VB"; }
		public static string CSharpIcon() { return "C#"; }
		public static string McppIcon() { return "C++"; }
		public static string IlIcon() { return "IL"; }
		public static string DelphiIcon() { return "Delphi"; }
		public static string UnknownIcon() { return "?"; }
	}

	/// <summary>
	/// The images by name, made once each: a placeholder 16x16 tile in a colour of its own with
	/// the name's first letters.
	/// </summary>
	internal static class ImageCache
	{
		private static readonly Hashtable images = new Hashtable();

		public static Image Get(string name)
		{
			lock (images)
			{
				Image image = images[name] as Image;
				if (image == null)
				{
					Bitmap bitmap = new Bitmap(16, 16);
					using (Graphics g = Graphics.FromImage(bitmap))
					using (Font font = new Font(FontFamily.GenericSansSerif, 6f))
					{
						int hash = name.GetHashCode();
						g.Clear(Color.FromArgb(255, 64 + (hash & 127), 64 + ((hash >> 8) & 127), 64 + ((hash >> 16) & 127)));
						g.DrawString(name.Length > 2 ? name.Substring(0, 2) : name, font, Brushes.White, -1f, 2f);
					}
					images[name] = image = bitmap;
				}
				return image;
			}
		}
	}
}

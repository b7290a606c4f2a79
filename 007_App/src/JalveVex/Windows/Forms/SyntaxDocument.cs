using System.Drawing;
using JalveVex.Common;

namespace JalveVex.Windows.Forms
{
	/// <summary>
	/// The code editor's document; here only what the output panes ask of it.
	/// </summary>
	public class SyntaxDocument
	{
		/// <summary>
		/// The colour text of the given syntax kind is shown in.
		/// </summary>
		public static Color LexColor(SyntaxId id)
		{
			switch (id)
			{
				case SyntaxId.reswords:
				case SyntaxId.directives:
					return Color.Blue;
				case SyntaxId.strings:
				case SyntaxId.XmlValue:
					return Color.Maroon;
				case SyntaxId.comments:
					return Color.Green;
				case SyntaxId.numbers:
				case SyntaxId.Type:
				case SyntaxId.XmlAttribute:
					return Color.Teal;
				default:
					return Color.Black;
			}
		}
	}
}

// Stand-in for the QWhale code editor: the text source of a SyntaxEdit, which holds the lexer
// that parses its text (ITextParsing).
using QWhale.Syntax.Lexer;

namespace QWhale.Editor.TextSource
{
	/// <summary>A text that a lexer parses.</summary>
	public interface ITextParsing
	{
		ILexer Lexer { get; set; }
	}

	public class TextSource : ITextParsing
	{
		private ILexer lexer;

		public ILexer Lexer
		{
			get { return lexer; }
			set { lexer = value; }
		}
	}
}

// Stand-in for the QWhale syntax library: the lexer and parser types and the members that the
// decompiler plug-in sets (Options, XmlScheme, UseScheme, Language). A parser holds its scheme;
// it colours nothing.
using System;
using QWhale.Syntax.Lexer;
using QWhale.Syntax.Schemes;

namespace QWhale.Syntax.Lexer
{
	/// <summary>Anything that splits an editor's text into tokens.</summary>
	public interface ILexer
	{
	}
}

namespace QWhale.Syntax.Schemes
{
	/// <summary>The languages whose scheme a LanguageParser has built in.</summary>
	public enum Languages
	{
		CSharp,
		VB,
		Delphi,
		IL,
		ManagedC
	}
}

namespace QWhale.Syntax
{
	[Flags]
	public enum SyntaxOptions
	{
		None = 0,
		Indent = 1,
		PostProcessing = 2
	}

	public interface ISyntaxParser : ILexer
	{
		SyntaxOptions Options { get; set; }
	}

	/// <summary>A parser driven by an XML scheme.</summary>
	public class Parser : ISyntaxParser, IDisposable
	{
		private SyntaxOptions options = SyntaxOptions.Indent;
		private string xmlScheme;

		public SyntaxOptions Options
		{
			get { return options; }
			set { options = value; }
		}

		public virtual string XmlScheme
		{
			get { return xmlScheme; }
			set { xmlScheme = value; }
		}

		public void Dispose()
		{
		}
	}
}

namespace QWhale.Syntax.Parsers
{
	/// <summary>A parser of a .NET language.</summary>
	public class NetSyntaxParser : Parser
	{
	}

	public class CsParser : NetSyntaxParser
	{
	}

	public class ILParser : NetSyntaxParser
	{
	}

	/// <summary>A VB parser that takes its scheme from XmlScheme when UseScheme is set.</summary>
	public class VbParser : NetSyntaxParser
	{
		private bool useScheme;

		public bool UseScheme
		{
			get { return useScheme; }
			set { useScheme = value; }
		}
	}

	/// <summary>A parser for one of the built-in Languages; its XmlScheme names that language.</summary>
	public class LanguageParser : Parser
	{
		private Languages language;

		public Languages Language
		{
			get { return language; }
			set
			{
				language = value;
				XmlScheme = "<LexScheme><Name>" + value + "</Name></LexScheme>";
			}
		}
	}
}

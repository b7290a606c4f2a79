using System.Windows.Forms;
using App.Resources;
using QWhale.Syntax.Lexer;

namespace JalveVex.ILOMD
{
	/// <summary>Makes a flowchart view in its parent, on the thread that owns the host window.</summary>
	internal delegate object CreateViewHandler(Control parent, FlowBuilder builder, IUserInterface ui);

	/// <summary>Gives an editor its lexer, on the editor's thread.</summary>
	internal delegate void AttachLexerHandler(ILexer lexer);
}

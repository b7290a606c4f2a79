/*
 * Creates a progress task node for one language. Its description is formatted from the language
 * type, and the manager, item, language and context are stored in fields.
 */
using LanguageType = JalveVex.ILOMD.LanguageType;
using NodeBase = JalveVex.ILOMD.ProgressTask;

namespace App.Resources
{
	internal partial class LanguageNode : NodeBase
	{
		internal LanguageNode(JalveVex.ILOMD.DecompilerManager manager, object item, LanguageType languageType, object context) : base(string.Empty, StringTable.DecodeTextAt22778Len56())
		{
			SetDescription(string.Format(StringTable.DecodeTextAt21680Len32(), languageType));
			this.manager=manager;
			this.item=item;
			this.languageType=languageType; this.context=context;
		}
	}
}
